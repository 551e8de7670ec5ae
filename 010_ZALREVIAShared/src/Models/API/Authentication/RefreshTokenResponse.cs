/*
 * Carries an access token with a user identifier. Both default to empty strings.
 */
namespace ZALREVIA.Shared.Models.API.Authentication;

public class RefreshTokenResponse
{
    public string AccessToken { get; set; } = string.Empty;
    public string NameIdentifier { get; set; } = string.Empty;
}
