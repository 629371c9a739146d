namespace dk.zenlalin.common;

/// <summary>
///  Unsuccessful attempt will return a 400 HTTP response with a JSON body.
/// </summary>
/// <param name="HasBeenSent">Whether message was successfully sent or not.</param>
/// <param name="ResponseStatusCode">Response status code.</param>
/// <param name="ResponseBody">Inbound AS4 signal message's BodyString. This may contain the document by some receiving parties.</param>
/// <param name="ErrorMessage">Error message if any error could be found during execution and no status message was received from the receiver.</param>
/// <param name="MessageUuid">Unique message identifier of the document sent.</param>
public record SendDocumentAS4Response(bool HasBeenSent, int ResponseStatusCode, string? ResponseBody, string? ErrorMessage, string? MessageUuid);
