namespace dk.zenlalin.common;

/// <summary>
/// A party of a document retrieved through an AS4 gateway.
/// </summary>
/// <param name="Id">The party's endpoint id.</param>
/// <param name="SchemeId">The scheme of the endpoint id.</param>
/// <param name="Name">The party's name.</param>
public record AS4DocumentDetailsActor(string? Id, string? SchemeId, string? Name);
