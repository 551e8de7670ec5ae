/*
 * Authentication contract. Authenticate returns a success flag paired with a string.
 */
namespace ZALREVIA.Shared.Interfaces;

public interface IAuthenticationService
{
    Task<bool> IsAuthenticated();

    Task<Tuple<bool, string>> Authenticate();

    Task<bool> EnsureFreshAccessToken();
}
