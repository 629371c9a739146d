/*
 * Tests GatewayClient against Flurl's HttpTest, which intercepts Flurl calls while it is alive,
 * answers them from its queue in order, and logs the calls for the ShouldHaveCalled checks. The
 * tests cover whoami with its retries and the network list it sets up, peek and send posts with
 * gzipped bodies and their query parameters, and the refusal of a blank send argument before any
 * request is made. They also cover client event logging and the user-facing texts built from peek
 * and send results.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using dk.zenlalin.common;
using dk.zenlalin.edelivery;
using Flurl.Http;
using Flurl.Http.Testing;
using Xunit;

namespace tests
{
    /// <summary>The gateway client's jobs; Flurl's HttpTest answers in the gateway's place.</summary>
    public class GatewayClientTests
    {
        [Fact]
        public async Task WhoamiRetriesThreeTimesThenTakesItsStatusFromTheHttpAnswer()
        {
            // With no whoami set, EnsureWhoami has to ask the gateway, which the four calls
            // counted at the end confirm.
            TestSupport.SetWhoami(null);
            Environment.SetEnvironmentVariable("GATEWAY_BASEURL", "http://gateway.test/any/path");
            using var http = new HttpTest();
            // Three queued 500 answers: the first EnsureWhoami uses up all three tries and then
            // throws InvalidOperationException.
            http.RespondWith("down", 500).RespondWith("down", 500).RespondWith("down", 500);
            await Assert.ThrowsAsync<InvalidOperationException>(() => GatewayClient.EnsureWhoami(CancellationToken.None));

            // The JSON body says Authenticated true and StatusCode 200 while the HTTP status is
            // 401. The asserts expect false and 401, so the client takes both values from the HTTP
            // answer, not from the body.
            http.RespondWithJson(new
            {
                Authenticated = true,
                StatusCode = 200,
                PublicBaseURL = "http://public.test/",
                Networks = new
                {
                    DefaultNetworkKey = "gw",
                    Networks = new[] { new { Key = "gw", Label = "Gateway", NetworkType = "GATEWAY_SERVICE", BaseURL = "http://gateway.test/", SubNetworks = new[] { new { Key = "rasp", NetworkType = "RASP_LOCAL" } } } }
                }
            }, 401);
            var whoami = await GatewayClient.EnsureWhoami(CancellationToken.None);

            Assert.False(whoami.Authenticated);
            Assert.Equal(401, whoami.StatusCode);
            // DefaultNetworkKey "gw" becomes the current network. The nested sub-network "rasp" is
            // listed in Network.Networks, with its type string parsed to the enum.
            Assert.Equal("gw", NetworkHelper.CurrentNetwork.Key);
            Assert.Equal(NetworkType.RASP_LOCAL, Network.Networks.Single(n => n.Key == "rasp").NetworkType);
            // Times(4) counts the three failed tries plus the one that answered, and each carries
            // the same session and client id headers.
            http.ShouldHaveCalled("http://gateway.test/api/whoami").WithVerb(HttpMethod.Get)
                .WithHeader("X-SessionId", GatewayClient.SessionId).WithHeader("X-ClientId", GatewayClient.GetClientId()).Times(4);
        }

        [Fact]
        public void PeekAndSendPostGzippedDocumentsAndAcceptTheGatewaysErrorStatuses()
        {
            using var http = new HttpTest();
            string body = null;
            // BeforeCall gunzips each request body before it is sent and keeps it, so body always
            // holds the last request's document.
            http.Settings.BeforeCall = call => body = TestSupport.Gunzip(call.HttpRequestMessage.Content.ReadAsByteArrayAsync().Result);
            // The answers are used in order: 400 for the peek, 500 for the send, and 404 for the
            // last peek. The client returns results for 400 and 500 and throws only on the 404.
            http.RespondWithJson(new { StatusCode = 400, CanBeSent = false, LocalizedResponseString = "Afvist" }, 400)
                .RespondWithJson(new { StatusCode = 500, HasBeenSent = false, PublicId = "p1" }, 500)
                .RespondWith("missing", 404);

            var peek = GatewayClient.PeekDocument(new GatewayPeekDocumentRequest("http://gw.test/x", "<Invoice/>", "net1"));
            Assert.Equal("<Invoice/>", body);
            Assert.Equal("Afvist", peek.LocalizedResponseString);
            http.ShouldHaveCalled("http://gw.test/api/peek-document?networkKey=net1").WithVerb(HttpMethod.Post).WithHeader("Content-Encoding", "gzip");

            // Send puts the document id in d, URL-encoded ("doc 1" becomes doc%201), and the
            // network in a parameter named network, not networkKey as peek uses.
            var send = GatewayClient.SendDocument(new GatewaySendDocumentRequest("http://gw.test/", "<Invoice/>", "doc 1", "net1"));
            Assert.Equal("p1", send.PublicId);
            http.ShouldHaveCalled("http://gw.test/api/send-document?d=doc%201&network=net1");

            // A blank network key (" ") is left out of the query. The synchronous PeekDocument
            // surfaces the 404's FlurlHttpException inside an AggregateException.
            var refused = Assert.Throws<AggregateException>(() => GatewayClient.PeekDocument(new GatewayPeekDocumentRequest("http://gw.test/", "<Invoice/>", " ")));
            Assert.IsType<FlurlHttpException>(refused.InnerException);
            http.ShouldHaveCalled("http://gw.test/api/peek-document").WithoutQueryParam("networkKey");
        }

        /// <summary>
        /// Each row blanks one argument, either empty or a space, and expects an
        /// ArgumentNullException whose message names that argument.
        /// </summary>
        [Theory]
        [InlineData(" ", "<a/>", "d", "n", "BaseURL")]
        [InlineData("http://gw.test/", "", "d", "n", "UblDocument")]
        [InlineData("http://gw.test/", "<a/>", " ", "n", "DocumentId")]
        [InlineData("http://gw.test/", "<a/>", "d", "", "NetworkKey")]
        public async Task SendRefusesABlankArgument(string baseUrl, string document, string documentId, string networkKey, string name)
        {
            using var http = new HttpTest();
            var e = await Assert.ThrowsAsync<ArgumentNullException>(() => GatewayClient.SendDocumentAsync(new GatewaySendDocumentRequest(baseUrl, document, documentId, networkKey), CancellationToken.None));
            Assert.Contains(name, e.Message);
            // HttpTest is live here, so this proves the argument check happens before any request
            // is made.
            http.ShouldNotHaveMadeACall();
        }

        [Fact]
        public async Task LogClientEventPostsGzippedJsonAndExpectsAccepted()
        {
            using var http = new HttpTest();
            string body = null;
            http.Settings.BeforeCall = call => body = TestSupport.Gunzip(call.HttpRequestMessage.Content.ReadAsByteArrayAsync().Result);
            // The first call gets 202 and succeeds; the second gets 400, and the test expects
            // FlurlHttpException for it.
            http.RespondWithJson(new { }, 202).RespondWithJson(new { }, 400);
            var payload = new GatewayClient.LogClientEventPayload("http://gw.test/x", "s1", "c1",
                new GatewayClient.LogClientEventPayloadEventType(GatewayClient.LogClientEventPayloadEventTypeType.NAGSCREEN_REJECT, "sender-1"));

            await GatewayClient.LogClientEventAsync(payload, CancellationToken.None);
            http.ShouldHaveCalled("http://gw.test/api/log-client-event").WithContentType("application/json").WithHeader("Content-Encoding", "gzip");
            // The gzipped JSON body must deserialize back to a payload equal to the one sent.
            Assert.Equal(payload, Newtonsoft.Json.JsonConvert.DeserializeObject<GatewayClient.LogClientEventPayload>(body));
            await Assert.ThrowsAsync<FlurlHttpException>(() => GatewayClient.LogClientEventAsync(payload, CancellationToken.None));
        }

        [Fact]
        public void ResultsSerializeToTheTextsShownToTheUser()
        {
            // The send text shows the type and key as "GATEWAY_SERVICE##net1" and the fourth
            // argument as the C2 message UUID.
            var network = new GatewayNetwork("GATEWAY_SERVICE", "net1", "NemHandel", "uuid-1");
            var peek = GatewayClient.SerializePeekResult(new GatewayPeekDocumentResult(400, false, "Afvist", "REFUSED", null, null, null, null));
            // The expected layout puts the localized string first, false as "Kan sende: Nej", then
            // the HTTP status and the status string, with "Extra: null" printed for a missing
            // value.
            Assert.Equal("DOKUMENTINFORMATIONER:\n  Afvist\n  Kan sende: Nej\n\n \nTEKNISKE DETALJER:\n  HTTP: 400\n  Status: REFUSED\n  Extra: null", peek);

            var send = GatewayClient.SerializeSendResult(new GatewaySendDocumentResult(200, true, "OK", "Sendt", null, network, "p1", null));
            Assert.Contains("  Afsendt: Ja\n  Netværk: NemHandel (GATEWAY_SERVICE##net1)\n  C2 besked UUID: uuid-1\n  Offentligt ID: p1\n", send);
            Assert.Equal("https://gw.example/public-document-log/p1", Formatters.FormatSentMessagePublicUrl("p1", "https://gw.example/some/path"));
            Assert.Null(Formatters.FormatSentMessagePublicUrl("p1", " "));
        }
    }
}
