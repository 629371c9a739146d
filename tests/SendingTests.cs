/*
 * Tests SendingProcessHandler on a message store kept in a temporary folder. Messages move between
 * the Outbox, Sending, Signed and Returned groups, and the tests poll a message's group to see
 * where a send ended. The gateway network is served by Flurl's HttpTest. The certificate network
 * is served by a local GatewayServer, with a send certificate imported by certmgr. The constructor
 * points the process-wide configuration file into the folder and saves short resend limits before
 * it opens the store. Dispose puts back everything the tests change in the process and the user's
 * certificate store.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Xml;
using dk.gov.oiosi.client.configuration;
using dk.gov.oiosi.client.Dispatching;
using dk.gov.oiosi.client.MessageStore.PersistentStore.FileSystem;
using dk.gov.oiosi.client.MessageStore.PersistentStore.FileSystem.IO;
using dk.gov.oiosi.client.MessageStore.RASP;
using dk.gov.oiosi.client.ui.Configuration;
using dk.gov.oiosi.configuration;
using dk.gov.oiosi.extension.wcf.EmailTransport;
using dk.gov.oiosi.security.lookup;
using dk.zenlalin.common;
using dk.zenlalin.gateway.stub;
using Flurl.Http.Testing;
using Xunit;

namespace tests
{
    /// <summary>Sending a stored invoice through SendingProcessHandler, with the store in a temporary folder.</summary>
    public class SendingTests : IDisposable
    {
        /// <summary>
        /// A fresh GUID in the folder name keeps runs from sharing store or configuration files.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "sending-tests-" + Guid.NewGuid().ToString("N"));
        private FileSystemMessageStore<RaspMetadata> store;
        private GatewayServer server;
        private string gateway;
        /// <summary>
        /// Read before the constructor replaces it, so that Dispose can restore the process-wide
        /// path.
        /// </summary>
        private readonly string configurationFile = ConfigurationHandler.ConfigurationFile;
        private X509Certificate2 sendCertificate;

        public SendingTests()
        {
            ConfigurationHandler.ConfigurationFile = Path.Combine(root, "Configuration.xml");
            // A MaxResendCount of 2 with intervals of 1 and 2 seconds keeps the resend test short;
            // the one-hour Timeout is the limit that the theory crosses with hoursAgo set to 2.
            ConfigurationHandler.SaveConfigurationSection(new SendingProcessConfiguration
            {
                MaxResendCount = 2, ResendingIntervalInitialInSeconds = 1, MaxResendingIntervalInSeconds = 2, Timeout = TimeSpan.FromHours(1)
            });
            OpenStore();
        }

        public void Dispose()
        {
            // The server exists only after UseRasp has run, hence the null check.
            server?.Stop();
            TestSupport.SetWhoami(null);
            Environment.SetEnvironmentVariable("GATEWAY_BASEURL", null);
            Environment.SetEnvironmentVariable("GATEWAY_DEFAULT_NETWORK", null);
            ConfigurationHandler.ConfigurationFile = configurationFile;
            Directory.Delete(root, true);
            // A certificate is present only when UseRasp imported one, and it is removed by value
            // from the CurrentUser My store.
            if (sendCertificate != null)
            {
                var certificates = new X509Store(StoreName.My, StoreLocation.CurrentUser);
                certificates.Open(OpenFlags.ReadWrite);
                certificates.Remove(sendCertificate);
                certificates.Close();
            }
        }

        [Fact]
        public void GatewayService_AcceptedDocument_EndsSignedWithPublicId()
        {
            using var http = new HttpTest();
            var network = new GatewayNetwork("GATEWAY_SERVICE", "gw", "Gateway", null);
            // The two peek answers are given out in turn: the first names a network and lets the
            // first message be sent, and the second names none, for the second message.
            http.ForCallsTo("*/api/peek-document*").RespondWithJson(new GatewayPeekDocumentResult(200, true, "Kan sendes", "OK", null, network, null, null))
                .RespondWithJson(new GatewayPeekDocumentResult(200, true, "Kan sendes", "OK", null, null, null, null));
            http.ForCallsTo("*/api/send-document*").RespondWithJson(new GatewaySendDocumentResult(200, true, "SENT", "Sendt", null, network, "PUB-42", null));
            // Sets the cached whoami so that "gw" is the current network without any whoami call.
            TestSupport.UseGatewayNetwork();
            var message = Insert("Outbox");

            Handler().Send(message.Id);

            // WaitUntilLeft gives up after 60 seconds without failing; the asserts that follow
            // show whether the message left Sending.
            WaitUntilLeft("Sending", message);
            Assert.Equal(Group("Signed"), message.Group);
            Assert.True(File.Exists(Path.Combine(Group("Signed"), message.Id + ".xml")));
            Assert.Equal("PUB-42", message.Data.GetPublicId());
            // The document number "A00095678" comes from the last argument of RaspMetadata in
            // Insert, and "gw" comes from the network named in the peek.
            http.ShouldHaveCalled("*/api/send-document*").WithQueryParam("d", "A00095678").WithQueryParam("network", "gw");

            // A peek that allows sending but names no network: nothing is sent, and the message is returned.
            var withoutNetwork = Insert("Outbox");
            Handler().Send(withoutNetwork.Id);
            WaitUntilLeft("Sending", withoutNetwork);
            Assert.Equal(Group("Returned"), withoutNetwork.Group);
            // Still one call in total, the first message's, so the second message was returned
            // without a send.
            http.ShouldHaveCalled("*/api/send-document*").Times(1);
        }

        [Fact]
        public void RaspLocal_ReceiverInRegistry_EndsSignedWithProof()
        {
            // With no argument, the receivers' endpoints are served by the GatewayServer itself.
            UseRasp();
            var message = Insert("Outbox");

            Handler().Send(message.Id);

            WaitUntilLeft("Sending", message);
            AssertSignedWithProof(message);
        }

        [Fact]
        public void RaspLocal_UnreachableReceiver_IsResentUntilMaxResendCountThenReturned()
        {
            // Starting and at once stopping a listener on port 0 leaves a free port that nothing
            // listens on, so every connection to it fails.
            var closed = new TcpListener(IPAddress.Loopback, 0);
            closed.Start();
            closed.Stop();
            UseRasp("http://127.0.0.1:" + ((IPEndPoint)closed.LocalEndpoint).Port + "/");
            var message = Insert("Outbox");

            Handler().Send(message.Id);

            WaitUntilLeft("Sending", message);
            Assert.Equal(Group("Returned"), message.Group);
            // With MaxResendCount 2 the message records 3 attempts before it is returned.
            Assert.Equal(3u, message.Data.ResendAttempts);
            Assert.StartsWith("E-REF04021", message.Data.ErrorMessage);
        }

        [Theory]
        [InlineData(3, 0, "E-REF04021")] // resent more often than MaxResendCount (2)
        [InlineData(0, 2, "E-REF04022")] // sent off longer ago than Timeout (1 hour)
        public void ResumedMessage_OverTheLimits_IsReturned(uint resendAttempts, int hoursAgo, string errorCode)
        {
            TestSupport.UseGatewayNetwork();
            // The message is put straight into Sending with its counters changed, so Start finds
            // it as a send to resume.
            var message = Insert("Sending", data =>
            {
                data.ResendAttempts = resendAttempts;
                // A hoursAgo of 0 makes TimeSend the current time, well inside the one-hour
                // Timeout.
                data.TimeSend = DateTime.Now.AddHours(-hoursAgo);
            });

            // The asserts follow Start with no wait, so the limit check and the return must both
            // happen within Start.
            Handler().Start();

            Assert.Equal(Group("Returned"), message.Group);
            Assert.StartsWith(errorCode, message.Data.ErrorMessage);
            Assert.NotEqual(default(DateTime), message.Data.TimeSendCompleted);
        }

        [Fact]
        public void Stop_DuringSend_HibernatesAndTheNextStartSendsIt()
        {
            // A receiver that takes the connection and never answers keeps the send in progress.
            var silentReceiver = new TcpListener(IPAddress.Loopback, 0);
            silentReceiver.Start();
            UseRasp("http://127.0.0.1:" + ((IPEndPoint)silentReceiver.LocalEndpoint).Port + "/");
            var message = Insert("Outbox");
            var handler = Handler();
            handler.Send(message.Id);
            // Socket.Poll takes microseconds, so this waits up to 60 seconds for a pending
            // connection; true means the handler has reached the receiver and is waiting for its
            // answer.
            Assert.True(silentReceiver.Server.Poll(60 * 1000 * 1000, SelectMode.SelectRead));

            handler.Stop();
            silentReceiver.Stop();

            Assert.Equal(Group("Sending"), message.Group);
            Assert.Equal("I dvale", message.Data.MessageStatus);

            // Restart: a new store reads the folder, and the new handler's Start resumes the message.
            OpenStore();
            // UseRasp left the base URL on the silent receiver, so it is pointed back at the
            // GatewayServer for the resumed send to succeed.
            Environment.SetEnvironmentVariable("GATEWAY_BASEURL", gateway);
            Handler().Start();

            // The old metadata object belongs to the stopped store, so the message is looked up
            // again in the new one.
            var resumed = Assert.Single(store.GetMessages(candidate => candidate.Id == message.Id));
            WaitUntilLeft("Sending", resumed);
            AssertSignedWithProof(resumed);
        }

        private void AssertSignedWithProof(IFileSystemMetadata<RaspMetadata> message)
        {
            // ErrorMessage is used as the failure text, so a message that did not end in Signed
            // shows why.
            Assert.True(message.Group == Group("Signed"), message.Data.ErrorMessage);
            var proof = message.Data.SignatureValidationProof;
            Assert.NotNull(proof);
            Assert.True(proof.ValidSignature && proof.UnchangedMessage && proof.ValidCertificate);
            // CVR:11111111 is expected in the subject of the certificate from sender.pfx.
            Assert.Contains("CVR:11111111", proof.CertificateSubject);
        }

        /// <summary>
        /// The result callback does nothing; the tests read the outcome from the message's group
        /// and metadata.
        /// </summary>
        private SendingProcessHandler Handler() =>
            new SendingProcessHandler(store, Group("Sending"), Group("Signed"), Group("Returned"), (process, result, nagScreen) => { });

        private string Group(string name) => Path.Combine(store.RootGroup.FullName, name);

        private void OpenStore()
        {
            store = new FileSystemMessageStore<RaspMetadata>(new DirectoryInfo(Path.Combine(root, "store")), new IOLayer(), null);
            // The four groups are created under the root on every open, including when the folder
            // is opened again in the Stop test.
            foreach (string name in new[] { "Outbox", "Sending", "Signed", "Returned" })
                store.InsertGroup(store.RootGroup.FullName, name);
        }

        private IFileSystemMetadata<RaspMetadata> Insert(string group, Action<RaspMetadata> change = null)
        {
            var document = new XmlDocument();
            document.Load(TestSupport.Sample("Invoice1.xml"));
            // The last argument, "A00095678", is the document number that the gateway test expects
            // in the send call.
            var data = new RaspMetadata("Invoice1", "Invoice", Guid.Empty, document.DocumentElement.NamespaceURI, 0,
                "Kunde Nord A/S", "Leverandør A/S", "5798000000001", "5798000000099", "", "A00095678");
            // The change is applied before the metadata wraps the data, so the stored message
            // already carries the changed values.
            change?.Invoke(data);
            var metadata = new FileSystemMetadata<RaspMetadata>(Guid.NewGuid(), "Invoice1", Group(group), data);
            store.Insert(document, metadata);
            return metadata;
        }

        private void WaitUntilLeft(string group, IFileSystemMetadata<RaspMetadata> message)
        {
            var until = DateTime.Now.AddSeconds(60);
            // Polls every 100 ms for up to 60 seconds.
            while (message.Group == Group(group) && DateTime.Now < until)
                Thread.Sleep(100);
        }

        /// <summary>
        /// The certificate network as the program sets it up: the gateway stand-in on a free port (whoami from its
        /// networks, the certificate network made the default), the program's default configuration, and a send certificate
        /// (with its key) imported into Mono's store by certmgr. The receivers' endpoints are under receiverBaseUrl.
        /// </summary>
        private void UseRasp(string receiverBaseUrl = null)
        {
            // Starting and stopping a listener on port 0 gives the GatewayServer a free port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            gateway = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            server = new GatewayServer(gateway, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "networks.json"));
            server.Start();
            Environment.SetEnvironmentVariable("GATEWAY_BASEURL", gateway);
            Environment.SetEnvironmentVariable("GATEWAY_DEFAULT_NETWORK", "rasp");
            // Clearing the cached whoami makes EnsureWhoami fetch it from the new server, with
            // "rasp" as the default network.
            TestSupport.SetWhoami(null);
            GatewayClient.EnsureWhoami(CancellationToken.None).Wait();
            // The base URL is changed only after whoami is fetched, so the gateway is reached for
            // whoami while receivers are reached at receiverBaseUrl.
            Environment.SetEnvironmentVariable("GATEWAY_BASEURL", receiverBaseUrl ?? gateway);

            new SetupDefaultConfiguration(null).SetupAllSections();

            string pfx = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "sending", "sender.pfx");
            // certmgr runs twice on sender.pfx with the password "test": "-add" for the
            // certificate and "-importKey" for its private key.
            foreach (string command in new[] { "-add", "-importKey" })
            {
                using var certmgr = Process.Start(new ProcessStartInfo("certmgr", command + " -c -p test My \"" + pfx + "\"")
                {
                    UseShellExecute = false, RedirectStandardOutput = true
                });
                // The output is read to the end before WaitForExit, so the process cannot block on
                // a full output pipe.
                certmgr.StandardOutput.ReadToEnd();
                certmgr.WaitForExit();
            }
            // The certificate is loaded here for its serial number and so that Dispose can remove
            // it again.
            sendCertificate = new X509Certificate2(pfx, "test");
            ConfigurationHandler.SaveConfigurationSection(new EmailTransportUserConfig
            {
                SendCertificate = new CertificateStoreIdentification(StoreLocation.CurrentUser, StoreName.My, sendCertificate.SerialNumber)
            });
        }
    }
}
