using dk.gov.oiosi.client.ui.UIMessageStore;

namespace dk.gov.oiosi.client.ui.Folders
{
    /// <summary>
    /// The folder the user selected.
    /// </summary>
    public delegate void FolderSelectedEventHandler(UIFolder folder);

    /// <summary>
    /// Something in which the user selects a folder, e.g. the folder tree.
    /// </summary>
    public interface IFolderSelector
    {
        event FolderSelectedEventHandler FolderSelected;
    }
}
