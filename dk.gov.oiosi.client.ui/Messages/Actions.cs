using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using dk.gov.oiosi.client.ui.UIMessageStore;

namespace dk.gov.oiosi.client.ui.Messages
{
    /// <summary>
    /// Runs user commands on selections of messages and keeps one open viewer per message id.
    /// </summary>
    public class Actions
    {
        private readonly Dictionary<Guid, MessageViewer> openMessageViewers;

        public Actions()
        {
            openMessageViewers = new Dictionary<Guid, MessageViewer>();
        }

        public void Delete(IEnumerable<UIMessage> messages)
        {
            // Copied first because deleting or sending can change the source collection while it
            // is being iterated.
            foreach (var message in new List<UIMessage>(messages))
            {
                if (message.AllowDelete)
                    message.Delete();
            }
        }

        public void Send(IEnumerable<UIMessage> messages)
        {
            foreach (var message in new List<UIMessage>(messages))
            {
                if (message.AllowSend)
                    message.Send();
            }
        }

        public void Show(IEnumerable<UIMessage> messages)
        {
            foreach (var message in new List<UIMessage>(messages))
            {
                // Check for special permissions to be placed in UIMessage
                if (!message.AllowShow) continue;

                // Check if the viewer is already shown.
                // If it is, bring it to front, 
                // otherwise create a new viewer to populate
                if (openMessageViewers.TryGetValue(message.Id, out var viewer) &&
                    !viewer.IsDisposed)
                {
                    viewer.BringToFront();
                }
                else
                {
                    viewer = new MessageViewer();
                    // Populate the payload xml to the viewer so that it can display the message
                    viewer.Populate(message);
                    openMessageViewers[message.Id] = viewer;
                    viewer.Show();
                }
            }
        }

        public void Print(IEnumerable<UIMessage> messages)
        {
            foreach (var message in new List<UIMessage>(messages))
            {
                // Check for special permissions to be placed in UIMessage
                if (message.AllowPrint)
                {
                    // Print viewers are not tracked, so each print opens a new window.
                    var viewer = new MessageViewer();
                    viewer.Populate(message);
                    viewer.EnablePrintMode();
                    viewer.Show();
                }
            }
        }

        public void Reparse(IEnumerable<UIMessage> messages)
        {
            // A snapshot is taken because reparsing removes and re-adds messages in the store.
            foreach (var message in messages.ToImmutableArray())
            {
                message.Reparse();
            }
        }
    }
}
