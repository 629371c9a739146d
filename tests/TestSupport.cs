using System.Reflection;
using dk.zenlalin.common;
using Xunit;

// The client keeps process-wide state (whoami, client id, configuration file): tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace tests
{
    public static class TestSupport
    {
        /// <summary>Sets (or clears, with null) the whoami result GatewayClient caches for the process.</summary>
        public static void SetWhoami(GatewayClient.WhoamiResult whoami) =>
            typeof(GatewayClient).GetField("_whoami", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, whoami);

        /// <summary>Makes a gateway network ("gw" at http://gateway.test/) the current one.</summary>
        public static void UseGatewayNetwork(string publicBaseUrl = null) =>
            SetWhoami(new GatewayClient.WhoamiResult(true, 200, new GatewayClient.WhoamiResultNetworks("gw",
                new[] { new Network("gw", "Gateway", NetworkType.GATEWAY_SERVICE, "http://gateway.test/") }), publicBaseUrl));
    }
}
