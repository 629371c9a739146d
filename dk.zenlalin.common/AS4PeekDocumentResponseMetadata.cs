namespace dk.zenlalin.common;

/// <summary>
/// Represents the response metadata for a document.
/// </summary>
/// <param name="Name">The name of the document response metadata.</param>
/// <param name="DocumentTypeName">The name of the document type.</param>
/// <param name="DocumentNamespace">The namespace associated with the document.</param>
/// <param name="Destination">The destination of the document.</param>
/// <param name="DestinationEndpointKey">The destination endpoint key of the AS4 gateway that receives the document.</param>
/// <param name="Sender">By default, this is the sender's Peppol Participant ID.</param>
/// <param name="SenderEndpointKey">By default, this is the sender's Endpoint ID that registered through the EvteMex AS4 Portal.</param>
/// <param name="ProfileId">The Peppol Document Profile Id associated with the document.</param>
/// <param name="DocumentId">The unique identifier of the document.</param>
public record AS4PeekDocumentResponseMetadata(string? Name, string? DocumentTypeName, string? DocumentNamespace, string? Destination, string? DestinationEndpointKey, string? Sender, string? SenderEndpointKey, string? ProfileId, string? DocumentId);
