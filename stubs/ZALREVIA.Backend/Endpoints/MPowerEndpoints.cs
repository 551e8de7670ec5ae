// Stand-in for the remote endpoints that the MPower part calls.
namespace ZALREVIA.Backend.Endpoints;

public static class MPowerEndpoints
{
    public static void MapMPower(this WebApplication app, DataStore store, Auth auth)
    {
    }
}
