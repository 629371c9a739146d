using System.Collections.Generic;
using System.Linq;

namespace dk.zenlalin.common
{
    /// <summary>
    /// A network the gateway serves, as whoami reports it. SubNetworks is null when the network
    /// has none.
    /// </summary>
    public record Network(
        string? Key,
        string? Label,
        NetworkType NetworkType,
        string? BaseURL
    )
    {
        public IReadOnlyCollection<Network>? SubNetworks { get; set; }

        /// <summary>
        /// Every network of the whoami result, sub-networks included. Throws
        /// WhoamiResultNotEnsured before EnsureWhoami has succeeded.
        /// </summary>
        public static IEnumerable<Network> Networks => GatewayClient.Whoami.Networks.Networks.SelectMany(WithSubNetworks);

        private static IEnumerable<Network> WithSubNetworks(Network network) =>
            new[] { network }.Concat(network.SubNetworks?.SelectMany(WithSubNetworks) ?? Enumerable.Empty<Network>());
    }
}
