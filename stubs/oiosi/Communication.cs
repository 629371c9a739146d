// Stands in for the outside dk.gov.oiosi library (namespace dk.gov.oiosi.communication), which no registry serves.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using dk.gov.oiosi.security.oces;

namespace dk.gov.oiosi.communication
{
    public class OiosiMessage
    {
        public OiosiMessage(XmlDocument messageXml)
        {
            MessageXml = messageXml;
        }

        public XmlDocument MessageXml { get; }
    }

    /// <summary>The sender's certificate (signs) and the receiver's certificate (the endpoint's).</summary>
    public class Credentials
    {
        public Credentials(OcesX509Certificate clientCertificate, OcesX509Certificate serverCertificate)
        {
            ClientCertificate = clientCertificate;
            ServerCertificate = serverCertificate;
        }

        public OcesX509Certificate ClientCertificate { get; }

        public OcesX509Certificate ServerCertificate { get; }
    }

    public class SendPolicy
    {
    }

    public class Request
    {
        public Request(Uri requestUri, Credentials credentials, SendPolicy policy)
        {
            RequestUri = requestUri;
            Credentials = credentials;
        }

        public Uri RequestUri { get; }

        public Credentials Credentials { get; }
    }

    /// <summary>The answer to a request: the properties the exchange produced (e.g. its signature validation proof).</summary>
    public class Response
    {
        private readonly List<object> properties;

        public Response(params object[] properties)
        {
            this.properties = properties.ToList();
        }

        public T GetProperty<T>()
        {
            foreach (object property in properties)
            {
                if (property is T value)
                    return value;
            }
            throw new KeyNotFoundException("E-REF09002: The response holds no property of type " + typeof(T).FullName + ".");
        }
    }
}
