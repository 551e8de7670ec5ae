/*
 * Carries an access and a refresh token together with the user's name and identifier. Every
 * property starts null.
 */
namespace ZALREVIA.Shared.Models.API.Authentication;

public class AuthenticationTokensModel
{
    public string AccessToken { get; set; }
    public string RefreshToken { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string UserIdentifier { get; set; }
}
