using System.Linq;
using dk.zenlalin.common;

namespace dk.zenlalin.edelivery
{
    public static class NetworkHelper
    {
        /// <summary>
        /// The network whose key is whoami's DefaultNetworkKey. Throws when whoami is not ensured
        /// or names no such network.
        /// </summary>
        public static Network CurrentNetwork => Network.Networks.First(network => network.Key == GatewayClient.Whoami.Networks.DefaultNetworkKey);
    }
}
