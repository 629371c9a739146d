/*
 * Immutable send outcome shaped like the peek result, with HasBeenSent and PublicId in place of
 * CanBeSent and NagScreen.
 */
namespace dk.zenlalin.common
{
    public record GatewaySendDocumentResult(
        int StatusCode,
        bool HasBeenSent,
        string? TechnicalStatus,
        string? LocalizedResponseMessage,
        GatewayMetadata Metadata,
        GatewayNetwork Network,
        string? PublicId,
        object? Extra
    );
}
