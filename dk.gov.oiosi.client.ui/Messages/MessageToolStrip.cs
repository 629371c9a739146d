using System.Windows.Forms;

namespace dk.gov.oiosi.client.ui.Messages
{
    /// <summary>
    /// The toolbar above the message list: send, show, delete and print the selected messages.
    /// Each button is enabled when every selected message allows its action.
    /// </summary>
    public class MessageToolStrip : ToolStrip
    {
        private readonly MessageActionItems _items = new MessageActionItems(
            new ToolStripButton("Afsend", icons.icon_afsend) { DisplayStyle = ToolStripItemDisplayStyle.ImageAndText },
            new ToolStripButton("Vis", icons.icon_vis) { DisplayStyle = ToolStripItemDisplayStyle.ImageAndText },
            new ToolStripButton("Slet", icons.icon_slet) { DisplayStyle = ToolStripItemDisplayStyle.ImageAndText },
            new ToolStripButton("Udskriv", icons.icon_udskriv) { DisplayStyle = ToolStripItemDisplayStyle.ImageAndText });

        public MessageToolStrip()
        {
            Items.AddRange(_items.Items);
            GripStyle = ToolStripGripStyle.Hidden;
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
