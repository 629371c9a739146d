/*
 * Immutable request that carries a base URL, a UBL document and a network key.
 */
namespace dk.zenlalin.common
{
    public record GatewayPeekDocumentRequest(
        string BaseURL,
        string UblDocument,
        string NetworkKey
    );
}
