// Stands in for the outside dk.gov.oiosi library (namespace dk.gov.oiosi.uddi), which no registry serves.
// The UDDI registry itself is not rebuilt: the lookup client answers from data/receivers.xml in the program's folder,
// each receiver's endpoint path resolved against the GATEWAY_BASEURL environment variable (the stub server).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using dk.gov.oiosi.addressing;
using dk.gov.oiosi.security;

namespace dk.gov.oiosi.uddi
{
    public enum EndpointAddressTypeCode
    {
        OIOSI_V1_HTTP
    }

    /// <summary>A UDDI key ("uddi:&lt;guid&gt;").</summary>
    public class UddiId
    {
        public UddiId(Guid id)
        {
            Id = id;
        }

        public Guid Id { get; }

        public override string ToString() => "uddi:" + Id.ToString("D");
    }

    public static class IdentifierUtility
    {
        /// <summary>Reads "uddi:&lt;guid&gt;" or a bare guid; anything else throws.</summary>
        public static UddiId GetUddiIDFromString(string text)
        {
            if (text == null)
                throw new ArgumentNullException(nameof(text), "E-REF09015: the text is null");
            string value = text.Trim();
            if (value.StartsWith("uddi:", StringComparison.OrdinalIgnoreCase))
                value = value.Substring("uddi:".Length);
            return new UddiId(Guid.Parse(value));
        }
    }

    public class LookupParameters
    {
        public LookupParameters(Identifier endpointKey, UddiId serviceContractTModel, List<EndpointAddressTypeCode> endpointAddressTypeCodes)
            : this(endpointKey, serviceContractTModel, new List<UddiId>(), endpointAddressTypeCodes)
        {
        }

        public LookupParameters(Identifier endpointKey, UddiId serviceContractTModel, List<UddiId> profileTModels, List<EndpointAddressTypeCode> endpointAddressTypeCodes)
        {
            EndpointKey = endpointKey;
            ServiceContractTModel = serviceContractTModel;
            ProfileTModels = profileTModels;
            EndpointAddressTypeCodes = endpointAddressTypeCodes;
        }

        public Identifier EndpointKey { get; }
        public UddiId ServiceContractTModel { get; }
        public List<UddiId> ProfileTModels { get; }
        public List<EndpointAddressTypeCode> EndpointAddressTypeCodes { get; }
    }

    public class UddiLookupResponse
    {
        public UddiLookupResponse(EndpointAddress endpointAddress, CertificateSubject certificateSubjectSerialNumber,
            DateTime activationDate, DateTime expirationDate)
        {
            EndpointAddress = endpointAddress;
            CertificateSubjectSerialNumber = certificateSubjectSerialNumber;
            ActivationDate = activationDate;
            ExpirationDate = expirationDate;
        }

        public EndpointAddress EndpointAddress { get; }
        public CertificateSubject CertificateSubjectSerialNumber { get; }
        public DateTime ActivationDate { get; }
        public DateTime ExpirationDate { get; }
    }

    public interface IUddiLookupClient
    {
        List<UddiLookupResponse> Lookup(LookupParameters lookupParameters);
    }

    public class RegistryLookupClientFactory
    {
        public IUddiLookupClient CreateUddiLookupClient()
        {
            return new ReceiverFileLookupClient(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "receivers.xml"));
        }
    }

    /// <summary>Answers lookups from the receivers file: endpoint key (and its key type when both sides give one),
    /// one of the receiver's service contract tModels, one of its profile tModels when profiles are asked for, and the address type.</summary>
    internal class ReceiverFileLookupClient : IUddiLookupClient
    {
        private readonly string receiversFile;

        public ReceiverFileLookupClient(string receiversFile)
        {
            this.receiversFile = receiversFile;
        }

        public List<UddiLookupResponse> Lookup(LookupParameters lookupParameters)
        {
            string baseUrl = Environment.GetEnvironmentVariable("GATEWAY_BASEURL");
            if (string.IsNullOrEmpty(baseUrl))
                throw new InvalidOperationException("E-REF09009: GATEWAY_BASEURL is not set: the receivers' endpoints cannot be resolved.");

            var result = new List<UddiLookupResponse>();
            if (!lookupParameters.EndpointAddressTypeCodes.Contains(EndpointAddressTypeCode.OIOSI_V1_HTTP))
                return result;

            foreach (XElement receiver in XElement.Load(receiversFile).Elements("Receiver"))
            {
                XElement key = receiver.Element("EndpointKey");
                string keyType = (string)key.Attribute("KeyType") ?? "";
                if (key.Value.Trim() != lookupParameters.EndpointKey.Value)
                    continue;
                if (keyType != "" && !string.IsNullOrEmpty(lookupParameters.EndpointKey.KeyTypeCode)
                    && !string.Equals(keyType, lookupParameters.EndpointKey.KeyTypeCode, StringComparison.OrdinalIgnoreCase))
                    continue;
                if (!receiver.Elements("ServiceContractTModel").Any(
                        c => IdentifierUtility.GetUddiIDFromString(c.Value).Id == lookupParameters.ServiceContractTModel.Id))
                    continue;
                if (lookupParameters.ProfileTModels.Count > 0 && !receiver.Elements("ProfileTModel")
                        .Select(p => IdentifierUtility.GetUddiIDFromString(p.Value).Id)
                        .Any(id => lookupParameters.ProfileTModels.Any(p => p.Id == id)))
                    continue;

                result.Add(new UddiLookupResponse(
                    new EndpointAddressHttp(new Uri(new Uri(baseUrl), ((string)receiver.Element("EndpointPath")).Trim())),
                    new CertificateSubject("SERIALNUMBER=" + ((string)receiver.Element("CertificateSubjectSerialNumber")).Trim()),
                    DateTime.Parse((string)receiver.Element("ActivationDate"), CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal),
                    DateTime.Parse((string)receiver.Element("ExpirationDate"), CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal)));
            }
            return result;
        }
    }
}
