/*
 * Pairs a refresh token with a user identifier. Both default to empty strings, not null.
 */
namespace ZALREVIA.Shared.Models.API.Authentication;

public class RefreshTokenRequest
{
    public string RefreshToken { get; set; } = string.Empty;
    public string NameIdentifier { get; set; } = string.Empty;
}
