/*
 * Positional record for a gateway network, in which all four values may be null.
 */
namespace dk.zenlalin.common
{
    public record GatewayNetwork(
        string? NetworkType,
        string? NetworkKey,
        string? Label,
        string? MessageUuid
    );
}
