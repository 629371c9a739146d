/*
 * Immutable record of a prompt's texts, button labels, confirm URL and timeout in seconds, where
 * every value may be null.
 */
namespace dk.zenlalin.common
{
    public record NagScreen(
        string? SenderId,
        string? Title,
        string? Text,
        string? ConfirmButtonLabel,
        string? RejectButtonLabel,
        string? Identifier,
        string? ConfirmButtonURL,
        int? TimeoutSeconds
    );
}
