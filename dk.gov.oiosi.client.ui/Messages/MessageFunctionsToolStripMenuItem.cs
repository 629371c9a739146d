using System.Windows.Forms;

namespace dk.gov.oiosi.client.ui.Messages
{
    /// <summary>
    /// The "Funktioner" menu: send, show, delete and print the selected messages. Each item is
    /// enabled when every selected message allows its action.
    /// </summary>
    public class MessageFunctionsToolStripMenuItem : ToolStripMenuItem
    {
        private readonly MessageActionItems _items = new MessageActionItems(
            new ToolStripMenuItem("Afsend", icons.icon_afsend),
            new ToolStripMenuItem("Vis", icons.icon_vis),
            new ToolStripMenuItem("Slet", icons.icon_slet),
            new ToolStripMenuItem("Udskriv", icons.icon_udskriv));

        public MessageFunctionsToolStripMenuItem()
        {
            DropDownItems.AddRange(_items.Items);
        }

        public void SetActions(Actions actions)
        {
            _items.SetActions(actions);
        }

        public void SetMessageSelector(IMessageSelector messageSelector)
        {
            _items.SetMessageSelector(messageSelector);
        }
    }
}
