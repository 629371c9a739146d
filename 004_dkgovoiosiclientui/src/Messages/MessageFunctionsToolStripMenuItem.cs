using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using dk.gov.oiosi.client.ui.Errors;
using dk.gov.oiosi.client.ui.UIMessageStore;

namespace dk.gov.oiosi.client.ui.Messages
{
    /// <summary>
    /// The "Funktioner" menu: send, show, delete and print the selected messages. Each item is
    /// enabled when every selected message allows its action.
    /// </summary>
    public class MessageFunctionsToolStripMenuItem : ToolStripMenuItem
    {
        private readonly ToolStripMenuItem _sendMenuItem;
        private readonly ToolStripMenuItem _showMenuItem;
        private readonly ToolStripMenuItem _deleteMenuItem;
        private readonly ToolStripMenuItem _printMenuItem;
        private readonly List<UIMessage> _selectedMessages = new List<UIMessage>();
        private Actions _actions;
        private AllowsChanges _allowsChanges;

        public MessageFunctionsToolStripMenuItem()
        {
            _sendMenuItem = CreateItem("Afsend", icons.icon_afsend, (actions, messages) => actions.Send(messages));
            _showMenuItem = CreateItem("Vis", icons.icon_vis, (actions, messages) => actions.Show(messages));
            _deleteMenuItem = CreateItem("Slet", icons.icon_slet, (actions, messages) => actions.Delete(messages));
            _printMenuItem = CreateItem("Udskriv", icons.icon_udskriv, (actions, messages) => actions.Print(messages));
            DropDownItems.AddRange(new ToolStripItem[] { _sendMenuItem, _showMenuItem, _deleteMenuItem, _printMenuItem });
        }

        private ToolStripMenuItem CreateItem(string text, Image image, Action<Actions, IEnumerable<UIMessage>> action)
        {
            var item = new ToolStripMenuItem(text, image) { Enabled = false };
            item.Click += (sender, e) =>
            {
                try
                {
                    action(_actions, new List<UIMessage>(_selectedMessages));
                }
                catch (Exception ex)
                {
                    ErrorWindow.ShowBlockingErrorWindow(ex);
                }
            };
            return item;
        }

        public void SetActions(Actions actions)
        {
            _actions = actions;
        }

        public void SetMessageSelector(IMessageSelector messageSelector)
        {
            messageSelector.MessagesSelected += messages =>
            {
                _selectedMessages.Clear();
                _selectedMessages.AddRange(messages);
            };
            _allowsChanges = new AllowsChanges(messageSelector);
            _allowsChanges.AllowsUpdated += OnAllowsUpdated;
        }

        private void OnAllowsUpdated(AllowsChanges changes)
        {
            _sendMenuItem.Enabled = changes.AllowSend;
            _showMenuItem.Enabled = changes.AllowShow;
            _deleteMenuItem.Enabled = changes.AllowDelete;
            _printMenuItem.Enabled = changes.AllowPrint;
        }
    }
}
