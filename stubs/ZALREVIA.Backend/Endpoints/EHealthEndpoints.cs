// Stand-in for the remote endpoints that the EHealth part calls: the signed-in citizen's health
// insurance and family doctor (Data/ehealth.json). The children and their vaccines are MyData's.
using System.Globalization;
using System.Text.Json.Nodes;

namespace ZALREVIA.Backend.Endpoints;

public static class EHealthEndpoints
{
    public static void MapEHealth(this WebApplication app, DataStore store, Auth auth)
    {
        var root = store["ehealth"];

        // Insured while one of the person's policies covers today (an open "to" runs on); a person
        // the register does not hold has an unknown status (null).
        app.MapGet("/v1/ehealth/insurance-status", (HttpContext ctx) =>
        {
            lock (store.Sync)
            {
                var person = root["insurance"][auth.SessionOf(ctx).Idnp];
                bool? insured = person == null ? null : person["policies"].AsArray().Any(p =>
                    DateTime.Parse((string)p["from"], CultureInfo.InvariantCulture) <= DateTime.Today
                    && (p["to"] == null || DateTime.Parse((string)p["to"], CultureInfo.InvariantCulture) >= DateTime.Today));
                return Results.Json(new JsonObject
                {
                    ["insured"] = insured,
                    ["familyDoctor"] = person?["familyDoctor"]?.DeepClone(),
                });
            }
        }).RequireToken(auth);
    }
}
