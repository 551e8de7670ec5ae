// Stand-in for the remote endpoints that the Compensation part calls.
namespace ZALREVIA.Backend.Endpoints;

public static class CompensationEndpoints
{
    public static void MapCompensation(this WebApplication app, DataStore store, Auth auth)
    {
    }
}
