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
    }
}
