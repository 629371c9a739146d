using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using dk.gov.oiosi.client.ui.Errors;
using dk.gov.oiosi.client.ui.UIMessageStore;

namespace dk.gov.oiosi.client.ui.Messages
{
    /// <summary>
    /// The toolbar above the message list: send, show, delete and print the selected messages.
    /// Each button is enabled when every selected message allows its action.
    /// </summary>
    public class MessageToolStrip : ToolStrip
    {
        private readonly ToolStripButton _sendButton;
        private readonly ToolStripButton _showButton;
        private readonly ToolStripButton _deleteButton;
        private readonly ToolStripButton _printButton;
        private readonly List<UIMessage> _selectedMessages = new List<UIMessage>();
        private Actions _actions;
        private AllowsChanges _allowsChanges;

        public MessageToolStrip()
        {
            _sendButton = CreateButton("Afsend", icons.icon_afsend, (actions, messages) => actions.Send(messages));
            _showButton = CreateButton("Vis", icons.icon_vis, (actions, messages) => actions.Show(messages));
            _deleteButton = CreateButton("Slet", icons.icon_slet, (actions, messages) => actions.Delete(messages));
            _printButton = CreateButton("Udskriv", icons.icon_udskriv, (actions, messages) => actions.Print(messages));
            Items.AddRange(new ToolStripItem[] { _sendButton, _showButton, _deleteButton, _printButton });
            GripStyle = ToolStripGripStyle.Hidden;
        }

        private ToolStripButton CreateButton(string text, Image image, Action<Actions, IEnumerable<UIMessage>> action)
        {
            var button = new ToolStripButton(text, image) { Enabled = false, DisplayStyle = ToolStripItemDisplayStyle.ImageAndText };
            button.Click += (sender, e) =>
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
            return button;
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
            _sendButton.Enabled = changes.AllowSend;
            _showButton.Enabled = changes.AllowShow;
            _deleteButton.Enabled = changes.AllowDelete;
            _printButton.Enabled = changes.AllowPrint;
        }
    }
}
