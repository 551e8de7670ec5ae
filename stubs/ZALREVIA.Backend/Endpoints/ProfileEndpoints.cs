// Stand-in for the remote endpoints that the Profile part calls beyond Shared's services (served in
// SharedEndpoints.cs): marking an inbox message unread again, on the messages of Data/shared.json.
namespace ZALREVIA.Backend.Endpoints;

public static class ProfileEndpoints
{
    public static void MapProfile(this WebApplication app, DataStore store, Auth auth)
    {
        app.MapPost("/v1/profile/messages/unread/{id}", (HttpContext ctx, string id) =>
        {
            var idnp = auth.SessionOf(ctx).Idnp;
            lock (store.Sync)
            {
                var message = store["shared"]["messages"].AsArray()
                    .FirstOrDefault(m => (string)m["messageId"] == id && (string)m["userId"] == idnp);
                if (message == null)
                    return Results.NotFound();
                message["read"] = false;
                message["lastUpdatedAt"] = DateTime.UtcNow.ToString("s");
                message["lastUpdatedBy"] = idnp;
                return Results.Ok(true);
            }
        }).RequireToken(auth);
    }
}
