using System.Collections.Generic;

namespace dk.zenlalin.common;

/// <summary>
/// Represents the response model for a peek document operation.
/// </summary>
/// <param name="Status">The status of the response, e.g., success or failure message.</param>
/// <param name="Error">The error message, if any, describing the failure.</param>
/// <param name="MatchingServiceGroups">Filters from the SMP Server which Peppol Participant and Document Id match the peeked document.</param>
/// <param name="DocumentDetails"> The peeked document with its details.</param>
/// <param name="SmpParticipantUrl">The URL of the participant in the SMP.</param>
/// <param name="SmpServiceGroups">All of the SMP Service Groups, i.e., Peppol Participants, and their respective documents, which are registered with the SMP Server you use via this AS4 Gateway.</param>
/// <param name="Extra">Additional data attached to the response.</param>
/// <param name="Metadata">The metadata associated with the response. This is identical to the response headers.</param>
public record AS4PeekDocumentResponse(string? Status, string? Error, IEnumerable<AS4ServiceGroup>? MatchingServiceGroups, AS4DocumentDetails? DocumentDetails, string? SmpParticipantUrl, IEnumerable<AS4ServiceGroup>? SmpServiceGroups, object? Extra, AS4PeekDocumentResponseMetadata? Metadata);
