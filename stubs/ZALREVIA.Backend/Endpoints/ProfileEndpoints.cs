// Stand-in for the remote endpoints that the Profile part calls.
namespace ZALREVIA.Backend.Endpoints;

public static class ProfileEndpoints
{
    public static void MapProfile(this WebApplication app, DataStore store, Auth auth)
    {
    }
}
