// Stand-in for the MSign sign-in and the token refresh.
namespace ZALREVIA.Backend.Endpoints;

public static class AuthEndpoints
{
    public static void MapAuth(this WebApplication app, Auth auth)
    {
    }
}
