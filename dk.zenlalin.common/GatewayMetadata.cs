namespace dk.zenlalin.common
{
    /// <summary>
    /// The document metadata the gateway read from a peeked or sent document. Every member may be
    /// null.
    /// </summary>
    public record GatewayMetadata(
        string? Name,
        string? DocumentTypeName,
        string? DocumentNamespace,
        string? Destination,
        string? DestinationEndpointKey,
        string? Sender,
        string? SenderEndpointKey,
        string? ProfileId,
        string? DocumentId
    );
}
