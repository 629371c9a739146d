namespace dk.zenlalin.common;

/// <summary>
/// The profile id of a document retrieved through an AS4 gateway.
/// </summary>
/// <param name="Id">The profile id.</param>
/// <param name="SchemeId">The scheme of the profile id.</param>
public record AS4DocumentDetailsProfileId(string? Id, string? SchemeId);
