using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using dk.zenlalin.common;
using dk.zenlalin.edelivery;
using Flurl.Http.Testing;
using Newtonsoft.Json;
using Xunit;
using static tests.TestSupport;
using EventType = dk.zenlalin.common.GatewayClient.LogClientEventPayloadEventTypeType;

namespace tests
{
    /// <summary>
    /// Nag screens: sending a document whose peek answer carries a nag screen shows it
    /// through MessageStore's handler; closing it reports the reason to the gateway and keeps the
    /// whitelist, seen on the next send of another document.
    /// </summary>
    public class NagDialogTests : UiStoreTest
    {
        [Theory]
        [InlineData(NagDialogCloseReason.ClickedConfirm, EventType.NAGSCREEN_CONFIRM, false)]
        [InlineData(NagDialogCloseReason.ClickedReject, EventType.NAGSCREEN_REJECT, true)]
        [InlineData(NagDialogCloseReason.Timeout, EventType.NAGSCREEN_TIMEOUT, false)]
        public void ClosingReportsTheReasonAndOnlyRejectShowsTheScreenAgain(NagDialogCloseReason reason, EventType expected, bool shownAgain)
        {
            // No confirm URL: opening one is not part of this check.
            var nagScreen = new NagScreen("5798000000099", "Licens", "Klienten har ingen licens.", "Køb licens", "Ikke nu",
                Guid.NewGuid().ToString(), null, reason == NagDialogCloseReason.Timeout ? 1 : (int?)null);
            using var http = new HttpTest();
            CaptureEvents(http);
            http.ForCallsTo("*/api/peek-document*").RespondWithJson(
                new GatewayPeekDocumentResult(400, false, "Ingen licens", "LICENSE_REQUIRED", null, null, null, nagScreen), 400);
            RunOnSta(() =>
            {
                var store = StartStore();
                var shown = 0;
                var labels = new string[0];
                var closer = new Timer { Interval = 100 };
                closer.Tick += (sender, e) =>
                {
                    var dialog = Application.OpenForms.OfType<NagDialog>().FirstOrDefault(d => d.Visible && d.Tag == null);
                    if (dialog == null) return;
                    dialog.Tag = "seen";
                    shown++;
                    labels = dialog.Controls.OfType<Label>().Select(l => l.Text).ToArray();
                    var label = reason == NagDialogCloseReason.ClickedConfirm ? "Køb licens" : reason == NagDialogCloseReason.ClickedReject ? "Ikke nu" : null;
                    dialog.Controls.OfType<Panel>().SelectMany(p => p.Controls.OfType<Button>()).SingleOrDefault(b => b.Text == label)?.PerformClick();
                };
                closer.Start();

                Insert(store, "Invoice1.xml").Send();
                Assert.True(PumpUntil(() => Events().Contains(expected) && Events().Contains(EventType.SHOW_NAGSCREEN)));
                Assert.Equal(1, shown);
                Assert.Equal(new[] { "Klienten har ingen licens.", "Licens" }, labels);

                Insert(store, "Invoice2.xml").Send();
                Assert.True(PumpUntil(() => Peeks() == 2 && (!shownAgain || Events().Count(e => e == expected) == 2)));
                PumpUntil(() => false, 2);
                Assert.Equal(shownAgain ? 2 : 1, shown);
                closer.Stop();
                store.Stop();
            });
        }

        private readonly List<EventType> _events = new List<EventType>();

        private static int Peeks() => HttpTest.Current.CallLog.Count(c => c.Request.Url.Path.EndsWith("/api/peek-document"));

        private EventType[] Events()
        {
            lock (_events) return _events.ToArray();
        }

        /// <summary>
        /// Keeps the event types sent to the gateway (the payload leaves out the default type,
        /// SHOW_NAGSCREEN). The body is read before the call, since the call disposes it.
        /// </summary>
        private void CaptureEvents(HttpTest http) => http.Configure(settings => settings.BeforeCall = call =>
        {
            if (!call.Request.Url.Path.EndsWith("/api/log-client-event")) return;
            var payload = JsonConvert.DeserializeObject<GatewayClient.LogClientEventPayload>(Gunzip(call.HttpRequestMessage.Content.ReadAsByteArrayAsync().Result));
            lock (_events) _events.Add(payload.EventType.Type);
        });
    }
}
