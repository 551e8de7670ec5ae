// Stand-in for the remote endpoints that the MyData part calls.
namespace ZALREVIA.Backend.Endpoints;

public static class MyDataEndpoints
{
    public static void MapMyData(this WebApplication app, DataStore store, Auth auth)
    {
    }
}
