// Stand-in for the remote endpoints that the EAppointments part calls.
namespace ZALREVIA.Backend.Endpoints;

public static class EAppointmentsEndpoints
{
    public static void MapEAppointments(this WebApplication app, DataStore store, Auth auth)
    {
    }
}
