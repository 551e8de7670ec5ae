// Stand-in for the remote endpoints that the Payments part calls.
namespace ZALREVIA.Backend.Endpoints;

public static class PaymentsEndpoints
{
    public static void MapPayments(this WebApplication app, DataStore store, Auth auth)
    {
    }
}
