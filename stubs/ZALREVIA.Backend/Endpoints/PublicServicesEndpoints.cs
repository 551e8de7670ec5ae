// Stand-in for the remote endpoints that the PublicServices part calls: the public services
// catalogue (ServiciiPubliceUrl, /rsspa-api/...) from Data/publicservices.json, and the citizen's
// submitted requests with their result documents (ZalreviaBaseUrl, /v1/fod/...).
using System.Globalization;
using System.Text;
using System.Text.Json.Nodes;

namespace ZALREVIA.Backend.Endpoints;

public static class PublicServicesEndpoints
{
    public static void MapPublicServices(this WebApplication app, DataStore store, Auth auth)
    {
        var root = store["publicservices"];
        JsonArray Categories() => root["categories"].AsArray();
        JsonArray Services() => root["services"].AsArray();

        // A service is offered to the beneficiaries its flags name (G2C citizens, G2B business...);
        // the query may list several, comma-separated.
        static bool For(JsonNode service, string beneficiaries) =>
            (beneficiaries ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                .Any(b => (bool?)service["beneficiaryTypes"]?[b.ToUpperInvariant()] == true);

        // The categories holding at least one service for the beneficiaries, in catalogue order.
        app.MapGet("/rsspa-api/catalog/categories-by-beneficiary", (string beneficiaries) =>
            Results.Json(new JsonArray(Categories()
                .Where(c => Services().Any(s => (string)s["categoryId"] == (string)c["id"] && For(s, beneficiaries)))
                .OrderBy(c => (int)c["order"])
                .Select(c => (JsonNode)new JsonObject
                {
                    ["id"] = (string)c["id"],
                    ["order"] = (int)c["order"],
                    ["name"] = c["name"].DeepClone(),
                    ["description"] = c["description"].DeepClone(),
                    ["parentId"] = null,
                    ["iconClass"] = (string)c["iconClass"],
                    ["image"] = (string)c["image"],
                }).ToArray())));

        // One category: its subcategories and services for the beneficiaries, electronic ones first.
        app.MapGet("/rsspa-api/catalog/categories-by-beneficiary/{categoryId}", (string categoryId, string beneficiaries) =>
        {
            var category = Categories().FirstOrDefault(c => (string)c["id"] == categoryId);
            if (category == null)
                return Results.NotFound();
            var services = Services().Where(s => (string)s["categoryId"] == categoryId && For(s, beneficiaries)).ToList();
            return Results.Json(new JsonObject
            {
                ["category"] = new JsonObject { ["title"] = category["name"].DeepClone(), ["description"] = category["description"].DeepClone() },
                ["subcategories"] = new JsonArray(category["subcategories"].AsArray()
                    .Where(sub => services.Any(s => (string)s["subcategoryId"] == (string)sub["id"]))
                    .Select(sub => sub.DeepClone()).ToArray()),
                ["publicServices"] = new JsonArray(services
                    .OrderByDescending(s => (bool)s["eService"])
                    .Select(s => (JsonNode)new JsonObject
                    {
                        ["id"] = (string)s["id"],
                        ["code"] = (string)s["code"],
                        ["title"] = s["title"].DeepClone(),
                        ["description"] = s["description"].DeepClone(),
                        ["eService"] = (bool)s["eService"],
                    }).ToArray()),
            });
        });

        app.MapGet("/rsspa-api/public-service/code/{code}", (string code) =>
        {
            var service = Services().FirstOrDefault(s => string.Equals((string)s["code"], code, StringComparison.OrdinalIgnoreCase));
            // The services the dashboard's shortcuts open (Data/shared.json) belong to the same catalogue.
            if (service == null)
                return store["shared"]["publicServices"].AsArray().FirstOrDefault(s => (string)s["code"] == code) is { } shortcut
                    ? Results.Json(shortcut.DeepClone()) : Results.NotFound();
            var category = Categories().First(c => (string)c["id"] == (string)service["categoryId"]);
            var subcategory = category["subcategories"].AsArray().FirstOrDefault(s => (string)s["id"] == (string)service["subcategoryId"]);
            JsonNode Node(string id, string parentId, JsonNode title, int order, string icon, int type) => new JsonObject
            {
                ["id"] = id, ["parentId"] = parentId, ["title"] = title.DeepClone(), ["order"] = order, ["iconClass"] = icon, ["type"] = type,
            };
            var details = new JsonObject
            {
                ["id"] = (string)service["id"],
                ["code"] = (string)service["code"],
                ["title"] = service["title"].DeepClone(),
                ["objective"] = service["objective"].DeepClone(),
                ["complaintsProcess"] = service["complaintsProcess"].DeepClone(),
                ["sanctionsAndPenalties"] = service["sanctionsAndPenalties"].DeepClone(),
                ["documents"] = new JsonArray(service["documents"].AsArray().Select(d =>
                {
                    var copy = d.DeepClone();
                    copy["publicServiceCode"] = (string)service["code"];
                    return copy;
                }).ToArray()),
                ["categories"] = new JsonArray(Node((string)category["id"], null, category["name"], (int)category["order"], (string)category["iconClass"], 1)),
                ["steps"] = service["steps"].DeepClone(),
                ["subcategories"] = subcategory == null ? new JsonArray()
                    : new JsonArray(Node((string)subcategory["id"], (string)category["id"], subcategory["title"], 1, (string)category["iconClass"], 2)),
                // The other services of the same subcategory.
                ["publicServices"] = new JsonArray(Services()
                    .Where(s => (string)s["subcategoryId"] == (string)service["subcategoryId"] && s != service)
                    .Select((s, i) => Node((string)s["id"], (string)s["subcategoryId"], s["title"], i + 1, (string)s["iconClass"], 3)).ToArray()),
                ["costs"] = service["costs"].DeepClone(),
                ["events"] = service["events"].DeepClone(),
            };
            foreach (var flag in new[] { "hasDraft", "showAppointment", "providedByCups", "allowsMPower", "allowsMDelivery" })
                details[flag] = (bool)service[flag];
            return Results.Json(details);
        });

        // Services whose title, description, code or provider holds every word of the term, in any
        // language, ignoring case and diacritics; an empty term finds nothing.
        app.MapGet("/rsspa-api/search/public-info", (string term) =>
        {
            var words = Fold(term).Split(' ', StringSplitOptions.RemoveEmptyEntries);
            var found = words.Length == 0 ? new List<JsonNode>() : Services().Where(s =>
            {
                var text = Fold(string.Join(' ', new[] { "title", "description", "ownerOrganization" }
                    .SelectMany(f => new[] { "ro", "ru", "en" }.Select(l => (string)s[f]?[l])).Append((string)s["code"])));
                return words.All(text.Contains);
            }).ToList();
            return Results.Json(new JsonObject
            {
                ["items"] = new JsonArray(found.Select(s =>
                {
                    var item = new JsonObject();
                    foreach (var f in new[] { "id", "code", "title", "description", "type", "typeInt", "iconClass", "ownerOrganization", "eService", "isDisabled", "beneficiaryTypes", "payments" })
                        item[f] = s[f]?.DeepClone();
                    return (JsonNode)item;
                }).ToArray()),
                ["totalCount"] = found.Count,
            });
        });

        // The requests of the signed-in citizen, or of the company whose role is selected, grouped by
        // the authority that provides the service.
        IEnumerable<JsonNode> Requests(HttpContext ctx)
        {
            var session = auth.SessionOf(ctx);
            var context = session.Idno ?? session.Idnp;
            return (root["requests"][session.Idnp] as JsonArray ?? new JsonArray()).Where(r => (string)r["contextIdnx"] == context);
        }

        JsonNode Service(JsonNode request) => Services().First(s => (string)s["id"] == (string)request["serviceId"]);

        app.MapGet("/v1/fod/GetRequestFullLists", (HttpContext ctx) =>
        {
            lock (store.Sync)
            {
                var groups = Requests(ctx)
                    .OrderByDescending(r => (string)r["submittedAt"])
                    .GroupBy(r => (string)Service(r)["ownerOrganization"]["ro"])
                    .Select(g => (JsonNode)new JsonObject
                    {
                        ["name"] = g.Key,
                        ["totalItems"] = g.Count(),
                        ["items"] = new JsonArray(g.Select(r => (JsonNode)new JsonObject
                        {
                            ["id"] = (string)r["id"],
                            ["orderNumber"] = (string)r["orderNumber"],
                            ["serviceName"] = (string)Service(r)["title"]["ro"],
                            ["status"] = (int)r["status"],
                            ["statusName"] = (string)root["requestStatuses"][((int)r["status"]).ToString(CultureInfo.InvariantCulture)],
                            ["estimateResponseDate"] = r["estimateResponseDate"]?.DeepClone(),
                            ["serviceRequestResponseDataId"] = r["serviceRequestResponseDataId"]?.DeepClone(),
                            ["contextName"] = (string)r["contextName"],
                            ["hasDocument"] = (int)r["status"] == Finished,
                            ["serviceId"] = (string)r["serviceId"],
                        }).ToArray()),
                    }).ToArray();
                return Results.Json(new JsonArray(groups));
            }
        }).RequireToken(auth);

        // The result document of a finished request, as a one-page PDF.
        app.MapGet("/v1/fod/DownloadPDF", (HttpContext ctx, string serviceId, string requestId) =>
        {
            JsonNode request, service;
            lock (store.Sync)
            {
                request = Requests(ctx).FirstOrDefault(r => (string)r["id"] == requestId && (string)r["serviceId"] == serviceId);
                if (request == null || (int)request["status"] != Finished)
                    return Results.NotFound();
                service = Service(request);
            }
            var pdf = Pdf(new[]
            {
                (string)service["ownerOrganization"]["ro"],
                "",
                (string)service["title"]["ro"],
                "",
                "Numarul cererii: " + (string)request["orderNumber"],
                "Beneficiar: " + (string)request["contextName"] + " (" + (string)request["contextIdnx"] + ")",
                "Data depunerii: " + DateTime.Parse((string)request["submittedAt"], CultureInfo.InvariantCulture).ToString("dd.MM.yyyy"),
                "Data eliberarii: " + DateTime.Parse((string)request["estimateResponseDate"], CultureInfo.InvariantCulture).ToString("dd.MM.yyyy"),
                "Identificatorul raspunsului: " + (string)request["serviceRequestResponseDataId"],
                "",
                "Cererea a fost examinata si solutionata.",
            });
            return Results.File(pdf, "application/pdf", $"{requestId}.pdf");
        }).RequireToken(auth);
    }

    /// <summary>
    /// The request status whose result document can be downloaded.
    /// </summary>
    const int Finished = 4;

    /// <summary>
    /// Lower case without diacritics ("Pașaport" and "pasaport" match), spaces collapsed.
    /// </summary>
    static string Fold(string text)
    {
        var plain = MPowerEndpoints.Plain((text ?? "").Trim().ToLowerInvariant());
        return string.Join(' ', plain.Split(' ', StringSplitOptions.RemoveEmptyEntries));
    }

    /// <summary>
    /// A one-page PDF 1.4 with the lines in Helvetica (diacritics dropped, as the standard font's
    /// encoding lacks some Romanian letters).
    /// </summary>
    static byte[] Pdf(IEnumerable<string> lines)
    {
        var text = new StringBuilder("BT /F1 12 Tf 56 780 Td 16 TL\n");
        foreach (var line in lines)
            text.Append('(').Append(PdfDocument.Text(line)).Append(") Tj T*\n");
        text.Append("ET");
        return PdfDocument.OnePage(text);
    }
}
