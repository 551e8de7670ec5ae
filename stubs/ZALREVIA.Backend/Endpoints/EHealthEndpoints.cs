// Stand-in for the remote endpoints that the EHealth part calls.
namespace ZALREVIA.Backend.Endpoints;

public static class EHealthEndpoints
{
    public static void MapEHealth(this WebApplication app, DataStore store, Auth auth)
    {
    }
}
