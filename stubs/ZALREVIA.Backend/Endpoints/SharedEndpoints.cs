// Stand-in for the remote endpoints that the Shared part calls (its Networking/Services and the
// dashboard), on the state seeded from Data/shared.json and Data/citizen.json.
using System.Globalization;
using System.Text.Json.Nodes;
using static ZALREVIA.Backend.Endpoints.MPowerEndpoints;

namespace ZALREVIA.Backend.Endpoints;

public static class SharedEndpoints
{
    /// <summary>
    /// Routes that another part's code calls too (saved cards, legal-person fees): mapped with this
    /// order so that the owning part's file, if it maps the same route, answers instead, with no ambiguity.
    /// </summary>
    const int Fallback = 1;

    public static void MapShared(this WebApplication app, DataStore store, Auth auth)
    {
        var shared = store["shared"];
        var citizen = store["citizen"];
        JsonArray List(string name) => shared[name].AsArray();

        // The access history is seeded as days before the start, so "the last month" always holds some.
        foreach (var entry in List("historyAccess"))
        {
            entry["time"] = DateTime.Now.Date.AddDays(-(int)entry["daysAgo"]).AddHours(10).ToString("s");
            entry.AsObject().Remove("daysAgo");
        }

        JsonObject CompanyOf(Auth.Session session, string idno) =>
            (string)citizen["idnp"] == session.Idnp
                ? citizen["companies"].AsArray().FirstOrDefault(c => (string)c["idno"] == idno)?.AsObject()
                : null;

        // Contacts: the citizen's e-mail and telephone.
        app.MapGet("/v1/profile/contacts", (HttpContext ctx) =>
        {
            var contacts = new JsonArray();
            if ((string)citizen["idnp"] == auth.SessionOf(ctx).Idnp)
            {
                contacts.Add(new JsonObject { ["contact"] = (string)citizen["email"], ["contactType"] = "Email", ["verification"] = (bool)citizen["emailVerified"] });
                contacts.Add(new JsonObject { ["contact"] = (string)citizen["phone"], ["contactType"] = "Telephone", ["verification"] = (bool)citizen["phoneVerified"] });
            }
            return Json(contacts);
        }).RequireToken(auth);

        // Inbox: newest first, searched by SearchBy, paged by PageNumber (from 1) and PageSize.
        app.MapGet("/v1/profile/messages", (HttpContext ctx, int? PageNumber, int? PageSize, string SearchBy) =>
        {
            var idnp = auth.SessionOf(ctx).Idnp;
            lock (store.Sync)
            {
                IEnumerable<JsonNode> found = List("messages")
                    .Where(m => (string)m["userId"] == idnp)
                    .Where(m => string.IsNullOrWhiteSpace(SearchBy)
                        || new[] { "subject", "serviceName", "body" }.Any(k => Has((string)m[k], SearchBy)))
                    .OrderByDescending(m => Date(m["createdAt"]));
                if (PageNumber != null)
                {
                    var size = PageSize is > 0 ? PageSize.Value : 10;
                    found = found.Skip((Math.Max(PageNumber.Value, 1) - 1) * size).Take(size);
                }
                return Json(new JsonArray(found.Select(m =>
                {
                    var item = m.DeepClone().AsObject();
                    item.Remove("body");
                    item.Remove("attachements");
                    return (JsonNode)item;
                }).ToArray()));
            }
        }).RequireToken(auth);

        JsonNode MessageOf(HttpContext ctx, string id) =>
            List("messages").FirstOrDefault(m => (string)m["messageId"] == id && (string)m["userId"] == auth.SessionOf(ctx).Idnp);

        app.MapGet("/v1/profile/messages/{id}", (HttpContext ctx, string id) =>
        {
            lock (store.Sync)
                return MessageOf(ctx, id) is { } message ? Json(message) : Results.NotFound();
        }).RequireToken(auth);

        app.MapPost("/v1/profile/messages/read/{id}", (HttpContext ctx, string id) =>
        {
            lock (store.Sync)
            {
                if (MessageOf(ctx, id) is not { } message)
                    return Results.NotFound();
                message["read"] = true;
                message["lastUpdatedAt"] = DateTime.UtcNow.ToString("s");
                message["lastUpdatedBy"] = auth.SessionOf(ctx).Idnp;
                return Results.Ok(true);
            }
        }).RequireToken(auth);

        // The client deletes a message with a POST to the message's own path.
        app.MapPost("/v1/profile/messages/{id}", (HttpContext ctx, string id) =>
        {
            lock (store.Sync)
                return MessageOf(ctx, id) is { } message && List("messages").Remove(message) ? Results.Ok(true) : Results.NotFound();
        }).RequireToken(auth);

        // Qualified electronic signatures issued in [From, To]; validity and status worked out now.
        JsonNode Signature(JsonNode s)
        {
            var item = s.DeepClone().AsObject();
            var revoked = (bool)item["revoked"];
            item.Remove("revoked");
            var valid = !revoked && Date(item["expirationDate"]) > DateTime.Now;
            item["valability"] = valid;
            item["status"] = revoked ? "Revocată" : valid ? "Valabilă" : "Expirată";
            return item;
        }

        app.MapGet("/v1/profile/electronic-signatures", (string From, string To) =>
        {
            lock (store.Sync)
                return Json(new JsonArray(List("signatures")
                    .Where(s => InPeriod(Date(s["issueDate"]), From, To))
                    .OrderByDescending(s => Date(s["issueDate"]))
                    .Select(Signature).ToArray()));
        }).RequireToken(auth);

        app.MapGet("/v1/profile/electronic-signatures/{serial}", (string serial) =>
        {
            lock (store.Sync)
                return List("signatures").FirstOrDefault(s => (string)s["certificateSerialNumber"] == serial) is { } s
                    ? Json(Signature(s)) : Results.NotFound();
        }).RequireToken(auth);

        // Frequently asked questions: public.
        app.MapGet("/v1/profile/faq", () =>
        {
            lock (store.Sync)
                return Json(List("faq"));
        });

        // Who accessed the citizen's data, newest first, within [From, To].
        app.MapGet("/v1/profile/history-access", (string From, string To) =>
        {
            lock (store.Sync)
                return Json(new JsonArray(List("historyAccess")
                    .Where(h => InPeriod(Date(h["time"]), From, To))
                    .OrderByDescending(h => Date(h["time"]))
                    .Select(h => h.DeepClone()).ToArray()));
        }).RequireToken(auth);

        app.MapGet("/v1/profile/history-access/{id}", (string id) =>
        {
            lock (store.Sync)
                return List("historyAccess").FirstOrDefault(h => (string)h["id"] == id) is { } h ? Json(h) : Results.NotFound();
        }).RequireToken(auth);

        // A problem report is kept in shared["reports"]; it may come from a visitor not signed in
        // (the client then sends the e-mail "Unknown").
        app.MapPost("/v1/profile/report", (HttpContext ctx, JsonObject body) =>
        {
            var type = (int?)body?["typeOfProblem"];
            if (type is not (>= 0 and <= 5) || string.IsNullOrWhiteSpace((string)body["subject"]))
                return Results.BadRequest();
            lock (store.Sync)
            {
                var report = body.DeepClone().AsObject();
                report["id"] = Guid.NewGuid().ToString();
                report["idnp"] = auth.SessionOf(ctx)?.Idnp;
                report["receivedAt"] = DateTime.Now.ToString("s");
                List("reports").Add(report);
                return Json(new JsonObject { ["id"] = report["id"].DeepClone() });
            }
        });

        // Dashboard banners: those running now, the latest started first. Public.
        app.MapGet("/v1/banners", () =>
        {
            lock (store.Sync)
                return Json(new JsonArray(List("banners")
                    .Where(b => Date(b["startDate"]) <= DateTime.Now && DateTime.Now <= Date(b["endDate"]))
                    .OrderByDescending(b => Date(b["startDate"]))
                    .Select(b => b.DeepClone()).ToArray()));
        });

        // Saved cards of the signed-in citizen.
        app.MapGet("/v1/payments/saved-cards", (HttpContext ctx) =>
        {
            var idnp = auth.SessionOf(ctx).Idnp;
            lock (store.Sync)
                return Json(new JsonArray(List("cards").Where(c => (string)c["idnp"] == idnp).Select(c => c.DeepClone()).ToArray()));
        }).RequireToken(auth).WithOrder(Fallback);

        app.MapPost("/v1/saved-card/delete", (HttpContext ctx, JsonObject body) =>
        {
            var idnp = auth.SessionOf(ctx).Idnp;
            lock (store.Sync)
            {
                var card = List("cards").FirstOrDefault(c => (string)c["idnp"] == idnp
                    && (string)c["cardId"] == (string)body?["billerClientID"] && (string)c["cardNumber"] == (string)body?["cardNumber"]);
                return card != null && List("cards").Remove(card) ? Results.Ok(true) : Results.NotFound();
            }
        }).RequireToken(auth);

        // Saving a card without a debit: a transaction whose PaymentUrl is the bank's card page.
        app.MapPost("/v1/payments/savecard-no-debit", (HttpContext ctx, JsonObject body) =>
        {
            var id = Guid.NewGuid().ToString();
            lock (store.Sync)
                List("cardTransactions").Add(new JsonObject
                {
                    ["transactionId"] = id,
                    ["idnp"] = auth.SessionOf(ctx).Idnp,
                    ["isMdCard"] = (bool?)body?["IsMdCard"] ?? true,
                    ["status"] = "Pending",
                });
            return Json(new JsonObject
            {
                ["TransactionID"] = id,
                ["PaymentUrl"] = $"{ctx.Request.Scheme}://{ctx.Request.Host}/gateway/card/{id}",
                ["Status"] = "Pending",
            });
        }).RequireToken(auth);

        // Stand-in for the bank's card page: it offers a test card (a Moldovan Visa, or an
        // international Mastercard) to enter; entering it (cardNumber) saves it for the
        // transaction's citizen, and both ways out go back to the app's callback address.
        app.MapGet("/gateway/card/{transactionId}", (HttpContext ctx, string transactionId, string cardNumber) =>
        {
            var callback = app.Configuration["ZalreviaPaymentCallbackUrl"] ?? $"{ctx.Request.Scheme}://{ctx.Request.Host}/callback/payment";
            lock (store.Sync)
            {
                var transaction = List("cardTransactions").FirstOrDefault(t => (string)t["transactionId"] == transactionId);
                if (transaction == null || (string)transaction["status"] != "Pending")
                    return Results.NotFound();
                var offered = (bool)transaction["isMdCard"] ? "4111 1111 1111 1111" : "5555 5555 5555 4444";
                if (cardNumber == null)
                    return Results.Content("<html><head><title>Salvarea cardului</title></head><body>"
                        + $"<form method=\"get\"><p>Numărul cardului: {offered}</p><input type=\"hidden\" name=\"cardNumber\" value=\"{offered}\">"
                        + $"<button type=\"submit\">Salvează cardul</button></form><p><a href=\"{callback}\">Anulează</a></p></body></html>",
                        "text/html; charset=utf-8");
                cardNumber = cardNumber.Replace(" ", "");
                if (cardNumber.Length < 12 || !cardNumber.All(char.IsDigit))
                    return Results.BadRequest();
                transaction["status"] = "Completed";
                List("cards").Add(new JsonObject
                {
                    ["id"] = Guid.NewGuid().ToString(),
                    ["idnp"] = (string)transaction["idnp"],
                    ["cardId"] = "biller-" + transactionId[..6],
                    ["cardNumber"] = cardNumber[..6] + new string('*', cardNumber.Length - 10) + cardNumber[^4..],
                    ["cardType"] = cardNumber[0] switch { '4' => 1, '5' or '2' => 2, '3' => 3, '6' => 4, _ => 0 },
                    ["createdAt"] = DateTime.Now.ToString("s"),
                });
                return Results.Redirect(callback);
            }
        });

        app.MapGet("/v1/legal-person-fees", () =>
        {
            lock (store.Sync)
                return Json(shared["legalPersonFees"]);
        }).RequireToken(auth).WithOrder(Fallback);

        // Compensation: which of the posted companies (the citizen's own) may ask for it, with the
        // invoices not yet claimed in a request.
        JsonArray OpenInvoices(JsonObject company) => new(company["compensation"]["invoices"].AsArray()
            .Where(i => !List("compensationRequests").Any(r => (string)r["requestorIdno"] == (string)company["idno"]
                && r["invoices"].AsArray().Any(x => (string)x["invoiceNumber"] == (string)i["invoiceNumber"])))
            .Select(i => i.DeepClone()).ToArray());

        app.MapPost("/v1/fod/verify-companies-eligibility", (HttpContext ctx, List<string> idnos) =>
        {
            var session = auth.SessionOf(ctx);
            lock (store.Sync)
                return Json(new JsonArray((idnos ?? new()).Distinct()
                    .Select(idno => CompanyOf(session, idno))
                    .Where(c => c != null && (bool)c["compensation"]["eligible"])
                    .Select(c => (JsonNode)new JsonObject
                    {
                        ["idno"] = (string)c["idno"],
                        ["askForAdditionalAid"] = (bool)c["compensation"]["askForAdditionalAid"],
                        // Without the invoices already in a claim of the Compensation part that is not rejected (4).
                        ["invoices"] = new JsonArray(OpenInvoices(c).Where(i => !store["compensation"]["applications"].AsArray()
                            .Any(a => (int)a["status"] != 4 && a["invoices"].AsArray().Any(x => (string)x["invoiceNumber"] == (string)i["invoiceNumber"])))
                            .Select(i => i.DeepClone()).ToArray()),
                    }).ToArray()));
        }).RequireToken(auth);
    }

    static DateTime Date(JsonNode node) =>
        DateTime.Parse((string)node, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);

    static bool Has(string text, string part) =>
        text != null && CultureInfo.InvariantCulture.CompareInfo.IndexOf(text, part.Trim(),
            CompareOptions.IgnoreCase | CompareOptions.IgnoreNonSpace) >= 0;

    /// <summary>
    /// From and To as the client sends them ("yyyy-MM-dd HH:mm:ss"); a missing bound is open.
    /// </summary>
    static bool InPeriod(DateTime time, string from, string to) =>
        (string.IsNullOrEmpty(from) || time >= DateTime.Parse(from, CultureInfo.InvariantCulture))
        && (string.IsNullOrEmpty(to) || time <= DateTime.Parse(to, CultureInfo.InvariantCulture));
}
