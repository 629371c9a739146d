/*
 * Bundles four strings into one immutable request value.
 */
namespace dk.zenlalin.common
{
    /// <summary>
    /// Positional record, so two requests are equal when all four strings match.
    /// </summary>
    public record GatewaySendDocumentRequest(string BaseURL, string UblDocument, string DocumentId, string NetworkKey);
}
