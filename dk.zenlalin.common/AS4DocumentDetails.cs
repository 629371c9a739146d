namespace dk.zenlalin.common;

/// <summary>
/// Represents the details of a document retrieved through an AS4 gateway.
/// </summary>
/// <param name="Sender">The sender of the document.</param>
/// <param name="Recipient">The recipient of the document.</param>
public record AS4DocumentDetails(string? Id, string? UblVersionId, AS4DocumentDetailsActor? Sender, AS4DocumentDetailsActor? Recipient, string? DocumentType, string? DocumentTypeUrn, string? CustomizationId, AS4DocumentDetailsProfileId? ProfileId);
