// Stands in for the document gateway (its licence, whoami, peek-document, send-document and client-event
// services) and for the receiver endpoint of the certificate-based network. The real licence server is not
// rebuilt: this one never accepts a licence (whoami 401, peek and send 400).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml;
using dk.zenlalin.common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace dk.zenlalin.gateway.stub
{
    public class GatewayServer
    {
        private readonly string prefix;
        private readonly string networksFile;
        private readonly HttpListener listener = new HttpListener();
        private Thread loop;

        public GatewayServer(string prefix, string networksFile)
        {
            this.prefix = prefix;
            this.networksFile = networksFile;
            listener.Prefixes.Add(prefix);
        }

        public void Start()
        {
            listener.Start();
            loop = new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = listener.GetContext(); }
                    catch (Exception) { break; }
                    ThreadPool.QueueUserWorkItem(_ => Handle(context));
                }
            }) { IsBackground = true, Name = "gateway stand-in" };
            loop.Start();
        }

        public void Stop()
        {
            listener.Stop();
            listener.Close();
        }

        private void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            string path = request.Url.AbsolutePath.TrimEnd('/');
            int status;
            try
            {
                byte[] body = ReadBody(request);
                if (request.HttpMethod == "GET" && path == "/api/whoami")
                    status = Respond(context, 401, Json(Whoami()));
                else if (request.HttpMethod == "GET" && path == "/api/latest-version")
                    status = Respond(context, 200, (string)LoadData()["latestVersion"], "text/plain; charset=utf-8");
                else if (request.HttpMethod == "POST" && path == "/api/peek-document")
                    status = Respond(context, 400, Json(Peek(request, body)));
                else if (request.HttpMethod == "POST" && path == "/api/send-document")
                    status = Respond(context, 400, Json(Send(request, body)));
                else if (request.HttpMethod == "POST" && path == "/api/log-client-event")
                {
                    Log("client event: " + Encoding.UTF8.GetString(body));
                    status = Respond(context, 202, Json(new GatewaySendDocumentResult(202, false, "EVENT_LOGGED", "Hændelsen er registreret", null, null, null, null)));
                }
                else if (request.HttpMethod == "POST" && path.StartsWith("/rasp/receive/", StringComparison.Ordinal))
                {
                    // The receiver of the certificate network: takes the delivered document and answers with it.
                    Log("received for " + path.Substring("/rasp/receive/".Length) + ": " + body.Length + " bytes");
                    status = Respond(context, 200, body, request.ContentType ?? "application/octet-stream");
                }
                else
                    status = Respond(context, 404, "Not found", "text/plain");
            }
            catch (Exception e)
            {
                Log("error: " + e);
                status = Respond(context, 500, e.Message, "text/plain");
            }
            Log($"{request.HttpMethod} {request.Url.PathAndQuery} -> {status} (client {request.Headers["X-ClientId"]}, licence {(string.IsNullOrEmpty(request.Headers["X-License"]) ? "none" : "given")})");
        }

        private JObject LoadData()
        {
            // The port placeholder lets every network's BaseURL point at this server.
            return JObject.Parse(File.ReadAllText(networksFile).Replace("{port}", new Uri(prefix).Port.ToString()));
        }

        private List<Network> Networks(JObject data) => data["networks"].ToObject<List<Network>>();

        private GatewayClient.WhoamiResult Whoami()
        {
            var data = LoadData();
            string defaultKey = Environment.GetEnvironmentVariable("GATEWAY_DEFAULT_NETWORK") ?? (string)data["defaultNetworkKey"];
            return new GatewayClient.WhoamiResult(false, 401, new GatewayClient.WhoamiResultNetworks(defaultKey, Networks(data)), prefix);
        }

        private GatewayNetwork FindNetwork(string key)
        {
            var network = Networks(LoadData()).FirstOrDefault(n => n.Key == key);
            return network == null ? null : new GatewayNetwork(network.NetworkType.ToString(), network.Key, network.Label, null);
        }

        private static string LicenceText(HttpListenerRequest request) =>
            string.IsNullOrEmpty(request.Headers["X-License"])
                ? "Klienten har ingen licens til at sende gennem gatewayen."
                : "Klientens licens blev afvist af gatewayen.";

        private GatewayPeekDocumentResult Peek(HttpListenerRequest request, byte[] body)
        {
            var metadata = ReadMetadata(body);
            var nagScreen = new NagScreen(metadata?.SenderEndpointKey, "Licens mangler",
                LicenceText(request) + " Køb en licens for at sende dokumenter gennem gatewayen.",
                "Køb licens", "Senere", "licence-refused", prefix + "licens", 30);
            return new GatewayPeekDocumentResult(400, false, LicenceText(request) + " Dokumentet kan ikke sendes.", "LICENSE_REFUSED",
                metadata, FindNetwork(request.QueryString["networkKey"]), new { documentBytes = body.Length }, nagScreen);
        }

        private GatewaySendDocumentResult Send(HttpListenerRequest request, byte[] body)
        {
            return new GatewaySendDocumentResult(400, false, "LICENSE_REFUSED", LicenceText(request) + " Dokumentet er ikke sendt.",
                ReadMetadata(body), FindNetwork(request.QueryString["network"]), null, new { documentId = request.QueryString["d"], documentBytes = body.Length });
        }

        /// <summary>What the gateway reads from an OIOUBL document; null when the body is no XML.</summary>
        private static GatewayMetadata ReadMetadata(byte[] body)
        {
            var document = new XmlDocument();
            try { document.LoadXml(Encoding.UTF8.GetString(body)); }
            catch (XmlException) { return null; }
            string Value(string xpath) => document.SelectSingleNode(xpath)?.InnerText;
            const string supplier = "/*/*[local-name()='AccountingSupplierParty']//*[local-name()='Party']";
            const string customer = "/*/*[local-name()='AccountingCustomerParty']//*[local-name()='Party']";
            var root = document.DocumentElement;
            return new GatewayMetadata(root.LocalName, root.LocalName, root.NamespaceURI,
                Value(customer + "/*[local-name()='PartyName']/*[local-name()='Name']"), Value(customer + "/*[local-name()='EndpointID']"),
                Value(supplier + "/*[local-name()='PartyName']/*[local-name()='Name']"), Value(supplier + "/*[local-name()='EndpointID']"),
                Value("/*/*[local-name()='ProfileID']"), Value("/*/*[local-name()='ID']"));
        }

        private static byte[] ReadBody(HttpListenerRequest request)
        {
            var buffer = new MemoryStream();
            request.InputStream.CopyTo(buffer);
            byte[] bytes = buffer.ToArray();
            // The client gzips its bodies; the certificate network's deliveries come plain: look at the bytes.
            if (bytes.Length > 2 && bytes[0] == 0x1f && bytes[1] == 0x8b)
            {
                using var gzip = new GZipStream(new MemoryStream(bytes), CompressionMode.Decompress);
                var plain = new MemoryStream();
                gzip.CopyTo(plain);
                bytes = plain.ToArray();
            }
            return bytes;
        }

        private static string Json(object value) => JsonConvert.SerializeObject(value, Newtonsoft.Json.Formatting.Indented);

        private static int Respond(HttpListenerContext context, int status, string body, string contentType = "application/json; charset=utf-8") =>
            Respond(context, status, Encoding.UTF8.GetBytes(body ?? ""), contentType);

        private static int Respond(HttpListenerContext context, int status, byte[] body, string contentType)
        {
            context.Response.StatusCode = status;
            context.Response.ContentType = contentType;
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
            return status;
        }

        private static void Log(string line)
        {
            Console.WriteLine(DateTime.Now.ToString("HH:mm:ss") + " " + line);
        }
    }
}
