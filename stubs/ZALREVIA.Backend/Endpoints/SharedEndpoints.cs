// Stand-in for the remote endpoints that the Shared part calls.
namespace ZALREVIA.Backend.Endpoints;

public static class SharedEndpoints
{
    public static void MapShared(this WebApplication app, DataStore store, Auth auth)
    {
    }
}
