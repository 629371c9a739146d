/*
 * Immutable peek outcome in which Metadata and Network are non-nullable, while Extra is an untyped
 * object and NagScreen may be null.
 */
namespace dk.zenlalin.common
{
    public record GatewayPeekDocumentResult(
        int StatusCode,
        bool CanBeSent,
        string? LocalizedResponseString,
        string? TechnicalStatus,
        GatewayMetadata Metadata,
        GatewayNetwork Network,
        object? Extra,
        NagScreen? NagScreen
    );
}
