// Stand-in for the remote endpoints that the PublicServices part calls.
namespace ZALREVIA.Backend.Endpoints;

public static class PublicServicesEndpoints
{
    public static void MapPublicServices(this WebApplication app, DataStore store, Auth auth)
    {
    }
}
