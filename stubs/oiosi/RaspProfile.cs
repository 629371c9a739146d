// Stands in for the outside dk.gov.oiosi library (namespaces dk.gov.oiosi.raspProfile and dk.gov.oiosi.raspProfile.communication),
// which no registry serves. The receiver's endpoint is served by the gateway stand-in (stubs/gateway), which answers
// with the bytes it received; the signature validation proof is computed from that exchange and the two certificates.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using dk.gov.oiosi.communication;
using dk.gov.oiosi.security;

namespace dk.gov.oiosi.raspProfile
{
    /// <summary>Maps a document's profile id (its name) to the profile's UDDI tModel.</summary>
    public class ProfileMappingCollectionConfig
    {
        public List<ProfileMapping> ProfileMappings { get; set; } = new List<ProfileMapping>();

        public bool ContainsProfileMappingByName(string name)
        {
            return ProfileMappings.Any(m => m.Name == name);
        }

        public ProfileMapping GetMapping(string name)
        {
            return ProfileMappings.FirstOrDefault(m => m.Name == name)
                ?? throw new KeyNotFoundException("E-REF09003: No profile mapping named " + name + ".");
        }
    }

    public class ProfileMapping
    {
        public string Name { get; set; }
        public string TModelGuid { get; set; }
    }
}

namespace dk.gov.oiosi.raspProfile.communication
{
    public interface IRaspRequest
    {
        void GetResponse(OiosiMessage message, string messageId, out Response response);

        void Abort();
    }

    /// <summary>Delivers a document by HTTP POST to the receiver's endpoint and proves what came of it.</summary>
    public class RaspRequest : IRaspRequest
    {
        private readonly Request request;
        private volatile HttpWebRequest webRequest;

        public RaspRequest(Request request)
        {
            this.request = request ?? throw new ArgumentNullException(nameof(request), "E-REF09013: the request is null");
        }

        public void GetResponse(OiosiMessage message, string messageId, out Response response)
        {
            X509Certificate2 sender = request.Credentials.ClientCertificate?.Certificate;
            X509Certificate2 receiver = request.Credentials.ServerCertificate.Certificate;

            // The document travels encrypted for the receiver: an AES key wrapped with the receiver's public key.
            byte[] sent;
            using (var stream = new MemoryStream())
            using (Aes aes = Aes.Create())
            using (RSA receiverKey = receiver.GetRSAPublicKey())
            {
                byte[] wrappedKey = receiverKey.Encrypt(aes.Key, RSAEncryptionPadding.OaepSHA1);
                stream.Write(wrappedKey, 0, wrappedKey.Length);
                stream.Write(aes.IV, 0, aes.IV.Length);
                using (var crypto = new CryptoStream(stream, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    message.MessageXml.Save(crypto);
                sent = stream.ToArray();
            }
            byte[] signature = null;
            if (sender != null && sender.HasPrivateKey)
            {
                using (RSA key = sender.GetRSAPrivateKey())
                    signature = key?.SignData(sent, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            }

            var web = (HttpWebRequest)WebRequest.Create(request.RequestUri);
            web.Method = "POST";
            web.ContentType = "application/octet-stream";
            web.Headers["MessageId"] = messageId;
            if (signature != null)
                web.Headers["Signature"] = Convert.ToBase64String(signature);
            webRequest = web;

            byte[] received;
            try
            {
                using (Stream body = web.GetRequestStream())
                    body.Write(sent, 0, sent.Length);

                using (var answer = (HttpWebResponse)web.GetResponse())
                using (Stream answerBody = answer.GetResponseStream())
                using (var copy = new MemoryStream())
                {
                    answerBody.CopyTo(copy);
                    received = copy.ToArray();
                }
            }
            catch (WebException e) when (e.Status == WebExceptionStatus.Timeout)
            {
                // A request that timed out is a TimeoutException, which the sending process treats as resendable.
                throw new TimeoutException("E-REF09004: " + e.Message, e);
            }
            catch (WebException e) when (e.Status == WebExceptionStatus.ConnectFailure)
            {
                // An endpoint that cannot be reached is reported as WCF does, which the sending process also resends.
                throw new System.ServiceModel.EndpointNotFoundException("E-REF09005: " + e.Message, e);
            }

            bool validSignature = false;
            if (signature != null)
            {
                using (RSA key = sender.GetRSAPublicKey())
                    validSignature = key.VerifyData(received, signature, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            }

            DateTime now = DateTime.Now;
            var proof = new SignatureValidationProof
            {
                CertificateSubject = receiver.Subject,
                EncryptedMessage = true,
                TimeStamp = now,
                UnchangedMessage = received.SequenceEqual(sent),
                ValidCertificate = new[] { sender, receiver }.All(c => c != null && c.NotBefore <= now && now <= c.NotAfter),
                ValidSignature = validSignature
            };
            proof.SetCompleted();
            response = new Response(proof);
        }

        public void Abort()
        {
            webRequest?.Abort();
        }
    }
}
