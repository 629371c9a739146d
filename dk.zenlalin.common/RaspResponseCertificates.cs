/*
 * Positional record holding three certificate name strings, compared by value and stored without
 * validation.
 */
namespace dk.zenlalin.common;

public record RaspResponseCertificates (string SenderCertificateIssuer, string EndpointCertificateSubject, string EndpointCertificateIssuer);
