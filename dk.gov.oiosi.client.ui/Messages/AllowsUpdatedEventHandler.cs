namespace dk.gov.oiosi.client.ui.Messages
{
    /// <summary>
    /// The actions allowed on the current selection were worked out again.
    /// </summary>
    public delegate void AllowsUpdatedEventHandler(AllowsChanges changes);
}
