using System.Collections.Generic;

namespace dk.zenlalin.common;

/// <summary>
/// A Peppol participant registered with the SMP server, and the documents it takes.
/// </summary>
/// <param name="ParticipantId">The Peppol participant id.</param>
/// <param name="DocumentIds">The document type ids the participant is registered for.</param>
public record AS4ServiceGroup(string? ParticipantId, IEnumerable<string>? DocumentIds);
