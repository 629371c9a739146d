// Stands in for the outside dk.gov.oiosi library (namespace dk.gov.oiosi.addressing), which no registry serves.
using System;
using dk.gov.oiosi.uddi;

namespace dk.gov.oiosi.addressing
{
    /// <summary>An endpoint key (e.g. a GLN number) with its scheme/type code.</summary>
    public class Identifier
    {
        public Identifier(string keyTypeCode, string value)
        {
            KeyTypeCode = keyTypeCode;
            Value = value;
        }

        public string KeyTypeCode { get; }

        public string Value { get; }

        public override string ToString() => Value;
    }

    public abstract class EndpointAddress
    {
        public abstract EndpointAddressTypeCode EndpointAddressTypeCode { get; }

        public abstract Uri GetAsUri();
    }

    public class EndpointAddressHttp : EndpointAddress
    {
        private readonly Uri uri;

        public EndpointAddressHttp(Uri uri)
        {
            this.uri = uri;
        }

        public override EndpointAddressTypeCode EndpointAddressTypeCode => EndpointAddressTypeCode.OIOSI_V1_HTTP;

        public override Uri GetAsUri() => uri;
    }
}
