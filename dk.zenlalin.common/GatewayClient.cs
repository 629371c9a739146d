/*
 * Sends documents to an HTTP gateway and reads the caller's account data back from it, with
 * blocking and async forms of the peek and send calls. Every request carries the same session,
 * client and license headers. Peek, send and event bodies are gzip-compressed before upload. The
 * client id and license value are looked up once and cached in static fields. The whoami data must
 * be loaded with EnsureWhoami before the Whoami property can be read.
 */
using System;
using Flurl.Http;
using Newtonsoft.Json;
using System.Net;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.Versioning;
using System.Net.Http;
using System.Net.Http.Headers;
using Microsoft.Win32;
using System.IO;
using System.Net.Security;
using System.IO.Compression;
using System.Threading.Tasks;
using System.Diagnostics;
using System.Threading;
using Flurl;
using System.Dynamic;
using Microsoft.CSharp.RuntimeBinder;

namespace dk.zenlalin.common
{
    public static class GatewayClient
    {
        private const string API_KEY = "<API_KEY>";

        /// <summary>
        /// Microseconds since the Unix epoch, fixed once when the class is first used, so every
        /// request from one process shares it. For example, 1.5 seconds after the epoch gives 1500
        /// ms × 1000, so the value is "Ses_1500000".
        /// </summary>
        public static readonly string SessionId = "Ses_" + (ulong) ((DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds * 1000);
        /// <summary>
        /// Filled the first time GetClientId resolves an id, and reused for the rest of the
        /// process.
        /// </summary>
        private static string _clientId;
        private static string _licenseHeader;
        /// <summary>
        /// Used only for client-event bodies. Properties equal to their default, such as null
        /// strings or an enum member whose value is 0, are left out of the JSON.
        /// </summary>
        private static readonly JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings
        {
            DefaultValueHandling = DefaultValueHandling.Ignore,
            Formatting = Newtonsoft.Json.Formatting.Indented
        };
        private static readonly Dictionary<string, string> CommonHeaders = new Dictionary<string, string> { { "Accept-Encoding", "gzip" }, { "User-Agent", UserAgent.DetermineUserAgent() } };
        /// <summary>
        /// Copies CommonHeaders and adds the headers for a gzip body, so uploads send both sets.
        /// </summary>
        private static readonly Dictionary<string, string> GzipCompressedContentCommonHeaders = new Dictionary<string, string>(CommonHeaders) { { "Content-Encoding", "gzip" }, { "Content-Type", "application/octet-stream" } };

        /// <summary>
        /// Returns the cached id if there is one. Otherwise it reads the id stored in the current
        /// user's registry, and if none is found it creates a new GUID and stores it there.
        /// </summary>
        public static string GetClientId()
        {
            if (_clientId != null && !String.IsNullOrWhiteSpace(_clientId))
            {
                return _clientId;
            }

            try
            {
                // A missing key gives null and a missing value gives an empty string. Both fall
                // through to create a new id, and any error while reading is swallowed.
                using (var key = Registry.CurrentUser.OpenSubKey(@"Software\Zenlalin\Klient"))
                {
                    if ((string)(key?.GetValue("ClientId", String.Empty)) is string clientIdCandidate)
                    {
                        if (!String.IsNullOrWhiteSpace(clientIdCandidate))
                        {
                            Trace.WriteLine($"Found existing ClientId: {clientIdCandidate}");
                            // The ?? keeps any id already cached rather than replacing it.
                            return _clientId ?? (_clientId = clientIdCandidate);
                        }
                    }
                }
            }
            catch
            {
                // ignored
            }

            var newClientId = Guid.NewGuid().ToString();
            try
            {
                // The key is opened for writing if it exists, and created otherwise.
                using (var key = Registry.CurrentUser.OpenSubKey(@"Software\Zenlalin\Klient", true) ?? Registry.CurrentUser.CreateSubKey(@"Software\Zenlalin\Klient", true))
                {
                    key.SetValue("ClientId", newClientId, RegistryValueKind.String);
                    Trace.WriteLine($"Stored new ClientId: {newClientId}");
                }
            }
            catch (Exception ex)
            {
                // If the write fails, the new id is still cached and returned below, so it holds
                // only for this process, and a later process makes a different one.
                Trace.TraceError(ex.Message);
                Trace.TraceError(ex.StackTrace);
            }

            return _clientId ?? (_clientId = newClientId);
        }

        /// <summary>
        /// A null result from License is not cached, so the lookup runs again on the next call.
        /// </summary>
        private static string DetermineLicenseHeader() => _licenseHeader ?? (_licenseHeader = RegistryChecker.License());

        /// <summary>
        /// Blocks the calling thread until the async call finishes. A failure surfaces from Wait as
        /// an AggregateException that wraps the original exception.
        /// </summary>
        public static GatewayPeekDocumentResult PeekDocument(GatewayPeekDocumentRequest request)
        {
            Task<GatewayPeekDocumentResult> task = Task.Run(async () => await PeekDocumentAsync(request, CancellationToken.None));
            task.Wait();
            return task.Result;
        }

        /// <summary>
        /// Encodes the text with StreamWriter's default UTF-8 encoding and gzips it in memory.
        /// </summary>
        private static byte[] StringToGzippedBytes(string input)
        {
            using var output = new MemoryStream();
            using var writer = new StreamWriter(new GZipStream(output, CompressionMode.Compress));
            writer.Write(input);
            // Closing the writer also closes the GZipStream, which writes the gzip footer. Reading
            // the bytes before this would give a truncated archive.
            writer.Close();
            return output.ToArray();
        }

        public static async Task<GatewayPeekDocumentResult> PeekDocumentAsync(GatewayPeekDocumentRequest request,
            CancellationToken cancellationToken)
        {
            if (request == null) throw new ArgumentNullException(nameof(request));
            // The property name is passed as the exception message, and the parameter name is left
            // null.
            if (string.IsNullOrWhiteSpace(request.BaseURL)) throw new ArgumentNullException(null, nameof(request.BaseURL));
            if (string.IsNullOrWhiteSpace(request.UblDocument)) throw new ArgumentNullException(null, nameof(request.UblDocument));

            using var content = new ByteArrayContent(StringToGzippedBytes(request.UblDocument));
            // RemovePath drops any path from BaseURL, so the endpoint is built from the host root.
            // A blank NetworkKey becomes null, and the query parameter is then removed. Responses
            // of 400 and 500 are read as result JSON instead of throwing, while other non-success
            // codes throw. The timeout is just under five minutes.
            return await request.BaseURL.RemovePath()
                .AppendPathSegments("api", "peek-document")
                .SetQueryParam("networkKey", string.IsNullOrWhiteSpace(request.NetworkKey) ? null : request.NetworkKey,
                    false, Flurl.NullValueHandling.Remove)
                .WithHeaders(GzipCompressedContentCommonHeaders)
                .WithHeader("X-SessionId", SessionId)
                .WithHeader("X-ClientId", GetClientId())
                .WithHeader("X-License", DetermineLicenseHeader())
                .WithTimeout(TimeSpan.FromSeconds(295))
                .AllowHttpStatus(HttpStatusCode.OK, HttpStatusCode.BadRequest, HttpStatusCode.InternalServerError)
                .PostAsync(content, cancellationToken, HttpCompletionOption.ResponseContentRead)
                .ReceiveJson<GatewayPeekDocumentResult>();
        }

        /// <summary>
        /// Blocking wrapper with the same behaviour as PeekDocument.
        /// </summary>
        public static GatewaySendDocumentResult SendDocument(GatewaySendDocumentRequest request)
        {
            Task<GatewaySendDocumentResult> task =
                Task.Run(async () => await SendDocumentAsync(request, CancellationToken.None));
            task.Wait();
            return task.Result;
        }

        /// <summary>
        /// Unlike peek, send needs DocumentId and NetworkKey, which go in the query as d and
        /// network. The timeout is just under ten minutes.
        /// </summary>
        public static async Task<GatewaySendDocumentResult> SendDocumentAsync(GatewaySendDocumentRequest request,
            CancellationToken cancellationToken)
        {
            if (request == null) throw new ArgumentNullException(nameof(request));
            if (string.IsNullOrWhiteSpace(request.BaseURL)) throw new ArgumentNullException(null, nameof(request.BaseURL));
            if (string.IsNullOrWhiteSpace(request.UblDocument)) throw new ArgumentNullException(null, nameof(request.UblDocument));
            if (string.IsNullOrWhiteSpace(request.DocumentId)) throw new ArgumentNullException(null, nameof(request.DocumentId));
            if (string.IsNullOrWhiteSpace(request.NetworkKey)) throw new ArgumentNullException(null, nameof(request.NetworkKey));

            using var content = new ByteArrayContent(StringToGzippedBytes(request.UblDocument));
            return await request.BaseURL.RemovePath()
                .AppendPathSegments("api", "send-document")
                .SetQueryParams(new { d = request.DocumentId, network = request.NetworkKey }, Flurl.NullValueHandling.Remove)
                .WithHeaders(GzipCompressedContentCommonHeaders)
                .WithHeader("X-SessionId", SessionId)
                .WithHeader("X-ClientId", GetClientId())
                .WithHeader("X-License", DetermineLicenseHeader())
                .WithTimeout(TimeSpan.FromSeconds(595))
                .AllowHttpStatus(HttpStatusCode.OK, HttpStatusCode.BadRequest, HttpStatusCode.InternalServerError)
                .PostAsync(content, cancellationToken, HttpCompletionOption.ResponseContentRead)
                .ReceiveJson<GatewaySendDocumentResult>();
        }

        /// <summary>
        /// Builds a multi-line text report. When Network is null, its line becomes an empty string,
        /// but Join still adds the separator, so an empty line is left in its place. A null Extra
        /// is written as "null".
        /// </summary>
        public static string SerializePeekResult(GatewayPeekDocumentResult result)
        {
            return string.Join(
                "\n",
                "DOKUMENTINFORMATIONER:",
                $"  {result.LocalizedResponseString}",
                $"  Kan sende: {(result.CanBeSent ? "Ja" : "Nej")}",
                result.Network == null
                    ? String.Empty
                    : $"  Netværk: {result.Network.Label} ({result.Network.NetworkType}##{result.Network.NetworkKey})",
                " ",
                "TEKNISKE DETALJER:",
                $"  HTTP: {result.StatusCode}",
                $"  Status: {result.TechnicalStatus}",
                $"  Extra: {JsonConvert.SerializeObject(result.Extra)}");
        }

        /// <summary>
        /// Reading Whoami throws WhoamiResultNotEnsured until EnsureWhoami has completed. The
        /// result is null when the public base URL is blank. Otherwise it is that URL's host root
        /// followed by public-document-log and the id.
        /// </summary>
        private static string PublicReceiptURL(string publicId)
        {
            var publicBaseURL = Whoami.PublicBaseURL;
            return !string.IsNullOrWhiteSpace(publicBaseURL) && !string.IsNullOrWhiteSpace(Whoami.PublicBaseURL) ? new Uri(publicBaseURL).RemovePath().AppendPathSegments("public-document-log", publicId).ToString() : null;
        }

        /// <summary>
        /// Same layout as SerializePeekResult. The message UUID line is empty when either Network
        /// or its MessageUuid is null, and the public id line is empty when the id is blank.
        /// </summary>
        public static string SerializeSendResult(GatewaySendDocumentResult result)
        {
            return string.Join(
                "\n",
                "AFSENDELSESINFORMATIONER:",
                $"  {result.LocalizedResponseMessage}",
                $"  Afsendt: {(result.HasBeenSent ? "Ja" : "Nej")}",
                result.Network == null
                    ? String.Empty
                    : $"  Netværk: {result.Network.Label} ({result.Network.NetworkType}##{result.Network.NetworkKey})",
                result.Network?.MessageUuid == null
                    ? String.Empty
                    : $"  C2 besked UUID: {result.Network.MessageUuid}",
                string.IsNullOrWhiteSpace(result.PublicId) ? string.Empty : $"  Offentligt ID: {result.PublicId}",
                " ",
                "TEKNISKE DETALJER:",
                $"  HTTP: {result.StatusCode}",
                $"  Status: {result.TechnicalStatus}",
                $"  Extra: {JsonConvert.SerializeObject(result.Extra)}");
        }

        /// <summary>
        /// Authenticated and StatusCode are overwritten from the HTTP response after the JSON is
        /// read, so their values in the JSON body are not used.
        /// </summary>
        public record WhoamiResult(bool Authenticated, int StatusCode, WhoamiResultNetworks Networks, string PublicBaseURL);
        public record WhoamiResultNetworks(string DefaultNetworkKey, IReadOnlyCollection<Network> Networks);

        /// <summary>
        /// The base URL comes from the GATEWAY_BASEURL environment variable when it is set, and
        /// from the built-in default otherwise.
        /// </summary>
        private static async Task<WhoamiResult> GetWhoamiAsync(CancellationToken cancellationToken)
        {
            // AllowAnyHttpStatus keeps non-success responses from throwing, so a rejected license
            // still produces a result.
            var response = await (Environment.GetEnvironmentVariable("GATEWAY_BASEURL") ?? "https://nemhandel-prod.gateway.example/").RemovePath()
                .AppendPathSegments("api", "whoami")
                .AllowAnyHttpStatus()
                .WithHeaders(CommonHeaders)
                .WithHeader("X-SessionId", SessionId)
                .WithHeader("X-ClientId", GetClientId())
                .WithHeader("X-License", DetermineLicenseHeader())
                .GetAsync(cancellationToken, HttpCompletionOption.ResponseContentRead);

            var whoami = await response.GetJsonAsync<WhoamiResult>();
            // Authenticated is true only for 2xx codes. For example, a 401 reply gives
            // Authenticated false and StatusCode 401, and the body's fields are still kept.
            return whoami with
            {
                Authenticated = response.StatusCode is >= 200 and < 300,
                StatusCode = response.StatusCode,
                Networks = whoami.Networks with
                {
                    Networks = whoami.Networks.Networks.Select(ProcessNetwork).ToList().AsReadOnly()
                }
            };
        }

        /// <summary>
        /// Returns a copy made with the record's with expression and rebuilds SubNetworks
        /// recursively into read-only lists. A null SubNetworks stays null, and the deserialized
        /// instance is not changed.
        /// </summary>
        private static Network ProcessNetwork(Network network)
        {
            var n = network with { BaseURL = network.BaseURL };
            n.SubNetworks = network.SubNetworks?.Select(ProcessNetwork).ToList().AsReadOnly();

            return n;
        }

        /// <summary>
        /// Fails with WhoamiResultNotEnsured until EnsureWhoami has stored a result.
        /// </summary>
        public static WhoamiResult Whoami =>
            _whoami ?? throw new WhoamiResultNotEnsured("_whoami did not get initialized with EnsureWhoami before calling this getter");

        /// <summary>
        /// Returns the cached result at once when it is present. Otherwise it tries the request at
        /// most three times, one second apart, and throws InvalidOperationException after the third
        /// failure.
        /// </summary>
        public static async Task<WhoamiResult> EnsureWhoami(CancellationToken cancellationToken)
        {
            if (_whoami != null) return _whoami;

            var attempt = 0;
            while (attempt < 3)
            {
                try
                {
                    // Every exception is caught and counted, including one from cancellation,
                    // until the attempts run out.
                    return _whoami ??= await GetWhoamiAsync(cancellationToken);
                }
                catch (Exception) when (attempt < 3)
                {
                    attempt++;
                    // Thread.Sleep blocks the current thread for the pause rather than yielding
                    // it.
                    Thread.Sleep(1000);
                }
            }
            throw new InvalidOperationException("Error handling whoami data");
        }

        public enum LogClientEventPayloadEventTypeType
        {
            SHOW_NAGSCREEN,
            NAGSCREEN_CONFIRM,
            NAGSCREEN_REJECT,
            NAGSCREEN_TIMEOUT
        }

        /// <summary>
        /// SenderId travels with the event kind inside the event payload.
        /// </summary>
        public record LogClientEventPayloadEventType(LogClientEventPayloadEventTypeType Type, string SenderId);
        /// <summary>
        /// BaseURL chooses the server the event is posted to, while SessionId and ClientId are sent
        /// in the body as well as in the headers.
        /// </summary>
        public record LogClientEventPayload(string BaseURL, string SessionId, string ClientId, LogClientEventPayloadEventType EventType);
        /// <summary>
        /// Set once by EnsureWhoami, and never cleared afterwards.
        /// </summary>
        private static WhoamiResult _whoami;

        /// <summary>
        /// Posts the gzipped JSON event. A non-success status throws, and the parsed reply is
        /// discarded.
        /// </summary>
        public static async Task LogClientEventAsync(LogClientEventPayload eventPayload, CancellationToken cancellationToken)
        {
            var body = JsonConvert.SerializeObject(eventPayload, jsonSerializerSettings);
            Trace.WriteLine("LogClientEventAsync: " + body);
            var requestContent = new ByteArrayContent(StringToGzippedBytes(body));
            try
            {
                // Content-Type is set again here after the common headers, so the JSON content
                // type replaces application/octet-stream.
                await eventPayload.BaseURL.RemovePath()
                    .AppendPathSegments("api", "log-client-event")
                    .WithHeaders(GzipCompressedContentCommonHeaders)
                    .WithHeader("X-SessionId", SessionId)
                    .WithHeader("X-ClientId", GetClientId())
                    .WithHeader("X-License", DetermineLicenseHeader())
                    .WithHeader("Content-Type", "application/json")
                    .WithTimeout(TimeSpan.FromSeconds(595))
                    .AllowHttpStatus(HttpStatusCode.Accepted)
                    .PostAsync(requestContent, cancellationToken, HttpCompletionOption.ResponseContentRead)
                    .ReceiveJson<GatewaySendDocumentResult>();
            }
            finally
            {
                // Runs whether the post succeeds or throws, so the request content is always
                // released.
                requestContent?.Dispose();
            }
        }

        /// <summary>
        /// Derives from NullReferenceException, so handlers written for that type also catch it.
        /// </summary>
        public class WhoamiResultNotEnsured : NullReferenceException
        {
            public WhoamiResultNotEnsured(string message): base(message)
            { }
        }
    }
}
