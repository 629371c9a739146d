/*
 * Positional record of four lookup result strings, compared by value, with nothing checked for
 * null.
 */
namespace dk.zenlalin.common;

public record RaspResponseUddiLookup ( string EndpointIdentifier, string EndpointUrl, string CertificateSubject, string ServiceContactEmail);
