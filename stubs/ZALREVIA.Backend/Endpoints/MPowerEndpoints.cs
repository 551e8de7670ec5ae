// Stand-in for the remote endpoints that the MPower part calls (the user's contexts, powers of
// attorney granted and received, their types, drafts, actions, lookup by code, the PDF) and for the
// MSign page that signs an action and returns to the app's callback address.
using System.Globalization;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace ZALREVIA.Backend.Endpoints;

public static class MPowerEndpoints
{
    // "state" as kept: 1 draft, 2 awaiting the authorized party's acceptance, 3 emitted, 6 revoked,
    // 14 awaiting signature. An emitted power reads as 4 before it starts, 5 while suspended and
    // 7 once expired. The client groups 1 as draft, 2 and 14 as on hold, 3 and 4 as valid.
    // Actions arrive as PowerAction + 1: 1 emit, 2 revoke, 3 suspend.
    // Enums sent as numbers: relativeState 0 granted, 1 received; a lookup by code sends status
    // 1 valid, 2 invalid, 3 on hold, 4 draft and type 0 giving, 1 receiving.
    const int Draft = 1, AwaitingAcceptance = 2, Emitted = 3, StartsLater = 4, Suspended = 5, Revoked = 6, Expired = 7, AwaitingSignature = 14;

    public static void MapMPower(this WebApplication app, DataStore store, Auth auth)
    {
        var db = store["mpower"];
        SeedDates.Resolve(db);
        var powers = db["powers"].AsArray();
        var requests = db["signRequests"].AsArray();

        JsonNode TypeOf(JsonNode power) => db["types"].AsArray().FirstOrDefault(t => (int)t["value"] == (int)power["authorizationTypeId"]);
        string Me(HttpContext ctx) => auth.SessionOf(ctx) is { } s ? s.Idno ?? s.Idnp : null;
        bool IsParty(JsonNode p, string me) => (string)p["authorizingContextIdn"] == me
            || (string)p["authorizedIdn"] == me && (int)p["state"] is not (Draft or AwaitingSignature);
        JsonNode Find(int id, string me) => powers.FirstOrDefault(p => (int)p["id"] == id && IsParty(p, me));
        bool Pending(JsonNode p) => requests.Any(r => !(bool)r["applied"] && r["items"].AsArray().Any(i => (int)i["id"] == (int)p["id"]));
        JsonObject View(JsonNode p, string me) => PowerView(p, TypeOf(p), me, Pending(p));

        string NameOf(string idn)
        {
            var citizen = auth.Citizen;
            if ((string)citizen["idnp"] == idn)
                return $"{citizen["firstName"]} {citizen["lastName"]}";
            var company = citizen["companies"]?.AsArray().FirstOrDefault(c => (string)c["idno"] == idn);
            if (company != null)
                return (string)company["name"];
            return (string)db["persons"].AsArray().FirstOrDefault(p => (string)p["idn"] == idn)?["name"];
        }

        app.MapGet("/v1/mpower/me", (HttpContext ctx) =>
        {
            var session = auth.SessionOf(ctx);
            var citizen = auth.Citizen;
            var own = (string)citizen["idnp"] == session.Idnp;
            var contexts = new JsonArray { Context(session.Idnp, session.Idnp, NameOf(session.Idnp), false) };
            foreach (var company in own ? citizen["companies"]?.AsArray() ?? new JsonArray() : new JsonArray())
                contexts.Add(Context((string)company["idno"], session.Idnp, (string)company["name"], true));
            return Json(new JsonObject
            {
                ["isAuthenticated"] = true,
                ["isAdmin"] = false,
                ["currentContextId"] = "ctx-" + (session.Idno ?? session.Idnp),
                ["user"] = new JsonObject
                {
                    ["firstName"] = own ? (string)citizen["firstName"] : null,
                    ["lastName"] = own ? (string)citizen["lastName"] : null,
                    ["userName"] = session.Idnp,
                    ["userIdnp"] = session.Idnp,
                    ["contexts"] = contexts,
                },
                ["acceptedTermsAndConditions"] = true,
            });
        }).RequireToken(auth);

        app.MapGet("/v1/mpower/authorization/list", (HttpContext ctx) =>
        {
            var me = Me(ctx);
            lock (store.Sync)
                return Json(new JsonArray(powers.Where(p => IsParty(p, me))
                    .OrderByDescending(p => (string)p["createDate"])
                    .Select(p => (JsonNode)View(p, me)).ToArray()));
        }).RequireToken(auth);

        app.MapGet("/v1/mpower/authorization", (HttpContext ctx, int id) =>
        {
            lock (store.Sync)
                return Find(id, Me(ctx)) is { } p
                    ? Json(Envelope(View(p, Me(ctx))))
                    : Failure("Împuternicirea nu a fost găsită.", 404);
        }).RequireToken(auth);

        app.MapDelete("/v1/mpower/authorization", (HttpContext ctx, int id) =>
        {
            lock (store.Sync)
            {
                var p = Find(id, Me(ctx));
                if (p == null || (string)p["authorizingContextIdn"] != Me(ctx))
                    return Failure("Împuternicirea nu a fost găsită.", 404);
                if ((int)p["state"] is not (Draft or AwaitingSignature))
                    return Failure("Se pot șterge doar împuternicirile neemise.", 400);
                powers.Remove(p);
                foreach (var r in requests.Where(r => r["items"].AsArray().Any(i => (int)i["id"] == id)).ToList())
                    requests.Remove(r);
                return Json(Envelope(null));
            }
        }).RequireToken(auth);

        app.MapGet("/v1/mpower/authorization/export", (HttpContext ctx, int id, int? timeZoneOffset) =>
        {
            lock (store.Sync)
            {
                if (Find(id, Me(ctx)) is not { } p)
                    return Failure("Împuternicirea nu a fost găsită.", 404);
                var now = DateTime.UtcNow.AddMinutes(timeZoneOffset ?? 0);
                return Results.File(Pdf(PdfLines(View(p, Me(ctx)), TypeOf(p), now, timeZoneOffset ?? 0)), "application/pdf", $"imputernicire_{p["code"]}.pdf");
            }
        }).RequireToken(auth);

        app.MapGet("/v1/mpower/authorization-by-code", (HttpContext ctx, string code) =>
        {
            var wanted = (code ?? "").Replace(" ", "").ToUpperInvariant();
            lock (store.Sync)
            {
                var p = powers.FirstOrDefault(p => (string)p["code"] == wanted && (int)p["state"] is not (Draft or AwaitingSignature));
                if (p == null)
                    return Failure("Codul nu a fost găsit.", 404);
                var view = View(p, Me(ctx));
                var state = (int)view["state"];
                return Json(Envelope(new JsonObject
                {
                    ["stateData"] = view["stateData"]?.DeepClone(),
                    ["authorization"] = new JsonObject
                    {
                        ["code"] = view["code"]?.DeepClone(),
                        ["authorizingContextIdn"] = view["authorizingContextIdn"]?.DeepClone(),
                        ["authorizingContextName"] = view["authorizingContextName"]?.DeepClone(),
                        ["authorizedIdn"] = view["authorizedIdn"]?.DeepClone(),
                        ["authorizedName"] = view["authorizedName"]?.DeepClone(),
                        ["authorizationTypeName"] = view["authorizationTypeName"]?.DeepClone(),
                        ["freeFormText"] = view["freeFormText"]?.DeepClone(),
                        ["requiresAuthorizingConfirmation"] = (bool)TypeOf(p)["requiresAcceptance"],
                        ["actualValidFrom"] = view["actualValidFrom"]?.DeepClone(),
                        ["actualValidTo"] = view["actualValidTo"]?.DeepClone(),
                        ["customFieldValues"] = new JsonArray(view["customFieldValues"].AsArray()
                            .Where(f => (bool)f["isPublic"]).Select(f => f.DeepClone()).ToArray()),
                        ["status"] = state switch { Draft => 4, AwaitingAcceptance or AwaitingSignature => 3, Emitted or StartsLater => 1, _ => 2 },
                        ["type"] = (string)p["authorizedIdn"] == Me(ctx) ? 1 : 0,
                    },
                    ["showAuthorizationData"] = true,
                    ["authorizingNotConfirmed"] = state == AwaitingAcceptance,
                    ["idnIsRequired"] = false,
                }));
            }
        }).RequireToken(auth);

        app.MapGet("/v1/mpower/authorization-type/select-values", (string query) =>
        {
            var wanted = Fold(query ?? "");
            return Json(new JsonArray(db["types"].AsArray()
                .Where(t => Fold((string)t["label"]).Contains(wanted))
                .OrderBy(t => Fold((string)t["label"]) == wanted ? 0 : 1)
                .Select(t => (JsonNode)ShortView(t)).ToArray()));
        }).RequireToken(auth);

        app.MapGet("/v1/mpower/authorization/new", (HttpContext ctx, int authorizationTypeId) =>
        {
            var type = db["types"].AsArray().FirstOrDefault(t => (int)t["value"] == authorizationTypeId);
            if (type == null)
                return Failure("Tipul împuternicirii nu a fost găsit.", 404);
            var session = auth.SessionOf(ctx);
            var me = Me(ctx);
            return Json(Envelope(new JsonObject
            {
                ["options"] = new JsonObject
                {
                    ["serviceProviderName"] = (string)type["serviceProviderName"],
                    ["isDelegateAuthorization"] = false,
                    ["authorizationTemplate"] = (string)type["authorizationTemplate"],
                    ["publicRegisterName"] = type["publicRegisterName"]?.DeepClone(),
                    ["isFreeForm"] = (bool)type["isFreeForm"],
                    ["templates"] = new JsonArray(),
                    ["authorizationTypeCustomFields"] = type["customFields"].DeepClone(),
                    ["authorizationTypeInformationalFields"] = new JsonArray(),
                    ["authorizationTypeCosignerFields"] = new JsonArray(),
                    ["authorizedPersonTypes"] = type["allowedPersonType"].DeepClone(),
                    ["authorizingPersonTypes"] = new JsonArray(1, 2),
                    ["canEditAuthorizing"] = false,
                    ["serviceProviderType"] = (int)type["serviceProviderType"],
                    ["authorizingContext"] = session.Idno == null ? 1 : 2,
                },
                ["authorization"] = new JsonObject
                {
                    ["id"] = 0,
                    ["authorizingIdn"] = session.Idnp,
                    ["authorizingName"] = NameOf(session.Idnp),
                    ["authorizingContextIdn"] = me,
                    ["authorizingContextName"] = NameOf(me),
                    ["serviceProviderId"] = (int)type["serviceProviderId"],
                    ["serviceProviderCategoryName"] = (string)type["serviceProviderCategoryName"],
                    ["serviceProviderType"] = (int)type["serviceProviderType"],
                    ["authorizedIsLegal"] = false,
                    ["validFrom"] = Stamp(DateTime.Today),
                    ["validTo"] = Stamp(DateTime.Today.AddMonths(1)),
                    ["authorizationTypeId"] = authorizationTypeId,
                    ["authorizationValidityPeriod"] = 1,
                    ["customFieldValues"] = new JsonArray(type["customFields"].AsArray().Select(f => (JsonNode)new JsonObject
                    {
                        ["id"] = 0, ["authorizationTypeCustomFieldId"] = (int)f["id"], ["value"] = null, ["label"] = null,
                    }).ToArray()),
                    ["informationalFieldValues"] = new JsonArray(),
                    ["cosignersFieldValues"] = new JsonArray(),
                    ["delegateAuthorizations"] = new JsonArray(),
                    ["partialEdit"] = false,
                },
            }));
        }).RequireToken(auth);

        app.MapPost("/v1/mpower/authorization", async (HttpContext ctx) =>
        {
            var body = await ReadBody(ctx);
            var session = auth.SessionOf(ctx);
            var me = Me(ctx);
            var type = db["types"].AsArray().FirstOrDefault(t => (int)t["value"] == Int(body?["authorizationTypeId"]));
            if (type == null)
                return Failure("Tipul împuternicirii nu a fost găsit.", 400);
            var authorizedIdn = Text(body["AuthorizedIdn"])?.Trim();
            var legal = Bool(body["authorizedIsLegal"]);
            var from = Wall(Text(body["ValidFrom"])) ?? DateTime.Today;
            var to = Wall(Text(body["ValidTo"])) ?? from.AddMonths(1);
            if (authorizedIdn == null || !Regex.IsMatch(authorizedIdn, @"^\d{13}$"))
                return Failure(legal ? "IDNO-ul persoanei împuternicite nu este valid." : "IDNP-ul persoanei împuternicite nu este valid.", 400);
            if (authorizedIdn == me || authorizedIdn == session.Idnp)
                return Failure("Nu vă puteți împuternici pe dumneavoastră.", 400);
            if (!type["allowedPersonType"].AsArray().Any(t => (int)t == (legal ? 2 : 1)))
                return Failure("Tipul persoanei împuternicite nu este permis pentru acest tip de împuternicire.", 400);
            if (to.Date <= from.Date || to.Date < DateTime.Today)
                return Failure("Data de sfârșit trebuie să fie ulterioară datei de început și datei de azi.", 400);
            var text = Text(body["mentions"]) ?? Text(body["freeFormText"]);
            if ((bool)type["isFreeForm"] && string.IsNullOrWhiteSpace(text))
                return Failure("Textul împuternicirii este obligatoriu.", 400);

            var values = new JsonArray();
            foreach (var field in type["customFields"].AsArray())
            {
                var sent = body["customFieldValues"]?.AsArray().FirstOrDefault(v =>
                    Int(v["authorizationTypeCustomFieldId"]) == (int)field["id"] || Text(v["label"]) == (string)field["name"]);
                values.Add(new JsonObject
                {
                    ["name"] = (string)field["name"],
                    ["value"] = Text(sent?["value"]) ?? "null",
                    ["type"] = (int)field["type"],
                    ["showedLength"] = (int)field["showedLength"],
                    ["paddingLevel"] = (int)field["paddingLevel"],
                    ["isPublic"] = (bool)field["isPublic"],
                    ["label"] = null,
                });
            }

            var sentName = string.Join(" ", new[] { Text(body["authorizedName"]), Text(body["authorizedLastName"]) }.Where(s => !string.IsNullOrWhiteSpace(s)));
            lock (store.Sync)
            {
                var id = Int(body["id"]);
                var power = id != 0 ? Find(id, me) : null;
                if (id != 0 && (power == null || (string)power["authorizingContextIdn"] != me || (int)power["state"] != Draft))
                    return Failure("Se pot modifica doar proiectele proprii.", 400);
                if (power == null)
                {
                    power = new JsonObject
                    {
                        ["id"] = powers.Select(p => (int)p["id"]).DefaultIfEmpty(0).Max() + 1,
                        ["code"] = NewCode(powers),
                        ["createDate"] = Stamp(DateTime.Now),
                        ["emittedDate"] = null,
                        ["state"] = Draft,
                        ["suspendations"] = new JsonArray(),
                        ["actions"] = new JsonArray(),
                    };
                    powers.Add(power);
                }
                power["authorizationTypeId"] = (int)type["value"];
                power["authorizingContextIdn"] = me;
                power["authorizingContextName"] = NameOf(me);
                power["authorizingName"] = NameOf(session.Idnp);
                power["createdBy"] = NameOf(session.Idnp);
                power["authorizingPartyType"] = session.Idno == null ? 1 : 2;
                power["authorizedIdn"] = authorizedIdn;
                power["authorizedName"] = sentName.Length > 0 ? sentName : NameOf(authorizedIdn);
                power["authorizedPartyType"] = legal ? 2 : 1;
                power["validFrom"] = Stamp(from.Date);
                power["validTo"] = Stamp(to.Date);
                power["updateDate"] = id != 0 ? Stamp(DateTime.Now) : null;
                power["mentions"] = Text(body["mentions"]);
                power["freeFormText"] = Text(body["freeFormText"]);
                power["customFieldValues"] = values;
                return Json(Envelope(new JsonObject { ["id"] = (int)power["id"] }));
            }
        }).RequireToken(auth);

        app.MapPost("/v1/mpower/authorization/actions", async (HttpContext ctx) =>
        {
            var body = await ReadBody(ctx) as JsonArray;
            var me = Me(ctx);
            if (body == null || body.Count == 0)
                return Problem("Nu a fost indicată nicio acțiune.");
            lock (store.Sync)
            {
                var items = new JsonArray();
                foreach (var item in body)
                {
                    var p = Find(Int(item["id"]), me);
                    if (p == null || (string)p["authorizingContextIdn"] != me)
                        return Problem("Împuternicirea nu a fost găsită.", 404);
                    var state = (int)View(p, me)["state"];
                    var fromDate = Wall(Text(item["fromDate"])) ?? DateTime.Now;
                    var toDate = Wall(Text(item["toDate"])) ?? fromDate;
                    var reason = Text(item["reason"]) ?? "";
                    var error = Int(item["action"]) switch
                    {
                        1 when state is not (Draft or AwaitingSignature) => "Împuternicirea a fost deja emisă.",
                        1 => MissingField(p, TypeOf(p)),
                        2 when state is not (AwaitingAcceptance or Emitted or StartsLater or Suspended) => "Împuternicirea nu poate fi revocată.",
                        2 when reason.Trim().Length == 0 => "Indicați motivul revocării.",
                        3 when state is not (Emitted or StartsLater) => "Împuternicirea nu poate fi suspendată.",
                        3 when reason.Trim().Length == 0 => "Indicați motivul suspendării.",
                        3 when fromDate.Date < DateTime.Today || toDate.Date < fromDate.Date => "Perioada suspendării nu este validă.",
                        3 when toDate.Date > DateTime.Parse((string)p["validTo"], CultureInfo.InvariantCulture) => "Suspendarea depășește termenul împuternicirii.",
                        1 or 2 or 3 => null,
                        _ => "Acțiune necunoscută.",
                    };
                    if (error != null)
                        return Problem(error);
                    items.Add(new JsonObject
                    {
                        ["id"] = (int)p["id"], ["action"] = Int(item["action"]), ["fromDate"] = Stamp(fromDate), ["toDate"] = Stamp(toDate), ["reason"] = reason,
                    });
                }
                // A new request replaces the unsigned ones of the same powers, so "sign again" starts afresh.
                var ids = items.Select(i => (int)i["id"]).ToHashSet();
                foreach (var old in requests.Where(r => !(bool)r["applied"] && r["items"].AsArray().Any(i => ids.Contains((int)i["id"]))).ToList())
                    requests.Remove(old);
                foreach (var i in items.Where(i => (int)i["action"] == 1))
                    Find((int)i["id"], me)["state"] = AwaitingSignature;
                var requestId = Guid.NewGuid().ToString("N");
                requests.Add(new JsonObject
                {
                    ["id"] = requestId, ["signer"] = auth.SessionOf(ctx).Idnp, ["context"] = me, ["items"] = items,
                    ["signed"] = false, ["refused"] = false, ["applied"] = false, ["signDate"] = null,
                });
                return Json(new JsonObject { ["data"] = requestId, ["success"] = true, ["messages"] = new JsonArray() });
            }
        }).RequireToken(auth);

        app.MapGet("/v1/mpower/signature/{requestId}/apply", (HttpContext ctx, string requestId) =>
        {
            lock (store.Sync)
            {
                var request = requests.FirstOrDefault(r => (string)r["id"] == requestId && (string)r["context"] == Me(ctx));
                if (request == null)
                    return Failure("Cererea de semnare nu a fost găsită.", 404);
                var signed = (bool)request["signed"];
                if (!(bool)request["applied"] && (signed || (bool)request["refused"]))
                {
                    foreach (var item in request["items"].AsArray())
                    {
                        if (powers.FirstOrDefault(p => (int)p["id"] == (int)item["id"]) is { } p)
                            Apply(p, TypeOf(p), item, signed, (string)request["signDate"]);
                    }
                    request["applied"] = true;
                }
                var first = powers.FirstOrDefault(p => (int)p["id"] == (int)request["items"][0]["id"]);
                return Json(Envelope(new JsonObject
                {
                    ["signed"] = signed,
                    ["status"] = first == null ? 0 : (int)View(first, Me(ctx))["state"],
                    ["signDate"] = request["signDate"]?.DeepClone() ?? "0001-01-01T00:00:00",
                }));
            }
        }).RequireToken(auth);

        // The page lists each action of the request and offers plain Semnează and Anulează links,
        // and following one records the outcome straight away with no signing step, unlike MSign,
        // which has the signer apply an electronic signature before returning to the callback.
        app.MapGet("/msign/sign/{id}", (HttpContext ctx, string id, string returnUrl) =>
        {
            lock (store.Sync)
            {
                var request = requests.FirstOrDefault(r => (string)r["id"] == id);
                if (request == null)
                    return Page("MSign", "<p>Cererea de semnare nu a fost găsită.</p>", 404);
                var list = string.Concat(request["items"].AsArray().Select(i =>
                {
                    var p = powers.FirstOrDefault(p => (int)p["id"] == (int)i["id"]);
                    var what = (int)i["action"] switch { 1 => "Emiterea", 2 => "Revocarea", _ => "Suspendarea" };
                    return $"<li>{what} împuternicirii {Html((string)p?["code"])}: "
                        + $"{Html(p == null ? "" : (string)TypeOf(p)["label"])}</li>";
                }));
                var link = $"{ctx.Request.Scheme}://{ctx.Request.Host}/msign/sign/{Uri.EscapeDataString(id)}/";
                var back = string.IsNullOrEmpty(returnUrl) ? "" : "?returnUrl=" + Uri.EscapeDataString(returnUrl);
                return Page("MSign", $"<h1>Semnarea documentului</h1><ul>{list}</ul>"
                    + $"<p><a href=\"{Html(link + "confirm" + back)}\">Semnează</a></p>"
                    + $"<p><a href=\"{Html(link + "cancel" + back)}\">Anulează</a></p>");
            }
        });

        app.MapGet("/msign/sign/{id}/{choice}", (HttpContext ctx, string id, string choice, string returnUrl) =>
        {
            lock (store.Sync)
            {
                var request = requests.FirstOrDefault(r => (string)r["id"] == id);
                if (request == null || choice is not ("confirm" or "cancel"))
                    return Page("MSign", "<p>Cererea de semnare nu a fost găsită.</p>", 404);
                if (!(bool)request["signed"] && !(bool)request["refused"])
                {
                    request["signed"] = choice == "confirm";
                    request["refused"] = choice == "cancel";
                    request["signDate"] = choice == "confirm" ? Stamp(DateTime.Now) : null;
                }
            }
            return Results.Redirect(string.IsNullOrEmpty(returnUrl) ? $"{ctx.Request.Scheme}://{ctx.Request.Host}/callback/epower" : returnUrl);
        });

        app.MapGet("/callback/epower", () => Page("MSign", "<p>Semnarea s-a încheiat. Reveniți în aplicație.</p>"));
    }

    /// <summary>
    /// Carries out a signed action on the power, or undoes an emit that the signer refused.
    /// </summary>
    static void Apply(JsonNode power, JsonNode type, JsonNode item, bool signed, string signDate)
    {
        var action = (int)item["action"];
        if (!signed)
        {
            if (action == 1)
                power["state"] = Draft;
            return;
        }
        switch (action)
        {
            case 1:
                power["state"] = (bool)type["requiresAcceptance"] ? AwaitingAcceptance : Emitted;
                power["emittedDate"] = signDate;
                break;
            case 2:
                power["state"] = Revoked;
                power["validationReasonDate"] = signDate;
                power["invalidReason"] = (string)item["reason"];
                break;
            case 3:
                var list = power["suspendations"].AsArray();
                list.Add(new JsonObject
                {
                    ["id"] = list.Count + 1, ["fromDate"] = Stamp(DateTime.Parse((string)item["fromDate"]).Date),
                    ["toDate"] = Stamp(DateTime.Parse((string)item["toDate"]).Date), ["reason"] = (string)item["reason"],
                });
                break;
        }
        power["updateDate"] = signDate;
        power["actions"].AsArray().Add(new JsonObject { ["action"] = action, ["actionDate"] = signDate, ["reason"] = (string)item["reason"] });
    }

    static string MissingField(JsonNode power, JsonNode type)
    {
        var missing = type["customFields"].AsArray().FirstOrDefault(f => (bool)f["isMandatory"]
            && !power["customFieldValues"].AsArray().Any(v => (string)v["name"] == (string)f["name"] && (string)v["value"] is { Length: > 0 } s && s != "null"));
        if (missing != null)
            return $"Câmpul „{missing["name"]}” este obligatoriu.";
        if (DateTime.Parse((string)power["validTo"], CultureInfo.InvariantCulture) < DateTime.Today)
            return "Termenul împuternicirii a trecut.";
        return null;
    }

    /// <summary>
    /// The power as the client's Power and PowerDetails read it, seen by the context "me".
    /// </summary>
    static JsonObject PowerView(JsonNode p, JsonNode type, string me, bool pending)
    {
        var today = DateTime.Today;
        var from = DateTime.Parse((string)p["validFrom"], CultureInfo.InvariantCulture);
        var to = DateTime.Parse((string)p["validTo"], CultureInfo.InvariantCulture);
        var suspension = p["suspendations"].AsArray().FirstOrDefault(s =>
            DateTime.Parse((string)s["fromDate"]) <= today && today <= DateTime.Parse((string)s["toDate"]));
        var state = (int)p["state"] switch
        {
            Emitted when to < today => Expired,
            Emitted when suspension != null => Suspended,
            Emitted when from > today => StartsLater,
            var s => s,
        };
        var granted = (string)p["authorizingContextIdn"] == me;
        var actualTo = state == Revoked ? (string)p["validationReasonDate"] : (string)p["validTo"];
        var emitted = (string)p["emittedDate"];
        return new JsonObject
        {
            ["id"] = (int)p["id"],
            ["code"] = (string)p["code"],
            ["authorizingName"] = (string)p["authorizingName"],
            ["authorizingPartyType"] = (int)p["authorizingPartyType"],
            ["authorizingContextIdn"] = (string)p["authorizingContextIdn"],
            ["authorizingContextName"] = (string)p["authorizingContextName"],
            ["authorizedIdn"] = (string)p["authorizedIdn"],
            ["authorizedName"] = (string)p["authorizedName"],
            ["authorizedPersonType"] = (int)p["authorizedPartyType"],
            ["authorizedPartyType"] = (int)p["authorizedPartyType"],
            ["authorizationTypeName"] = (string)type["label"],
            ["authorizationTypeCode"] = (string)type["authorizationTypeCode"],
            ["authorizationTypeDescription"] = (string)type["authorizationTypeDescription"],
            ["authorizationTypeTemplate"] = (string)type["authorizationTemplate"],
            ["serviceProviderName"] = (string)type["serviceProviderName"],
            ["serviceProviderIdno"] = (string)type["serviceProviderIdno"],
            ["publicRegisterName"] = type["publicRegisterName"]?.DeepClone(),
            ["createdBy"] = (string)p["createdBy"],
            ["emittingPersonFullName"] = (string)p["createdBy"],
            ["emittingPersonIdnp"] = (int)p["authorizingPartyType"] == 1 ? (string)p["authorizingContextIdn"] : null,
            ["status"] = state,
            ["state"] = state,
            ["stateData"] = new JsonObject
            {
                ["state"] = state,
                ["fromDate"] = suspension != null && state == Suspended ? (string)suspension["fromDate"] : (string)p["validFrom"],
                ["toDate"] = suspension != null && state == Suspended ? (string)suspension["toDate"] : actualTo,
                ["isValid"] = state is Emitted or StartsLater,
                ["actionPending"] = pending,
                ["relativeState"] = granted ? 0 : 1,
            },
            ["isValid"] = state is Emitted or StartsLater,
            ["isFreeForm"] = (bool)type["isFreeForm"],
            ["validFrom"] = (string)p["validFrom"],
            ["validTo"] = (string)p["validTo"],
            ["actualValidFrom"] = (string)p["validFrom"],
            ["actualValidTo"] = actualTo,
            ["authorizationValidityPeriod"] = Math.Max(1, (to.Year - from.Year) * 12 + to.Month - from.Month),
            ["createDate"] = (string)p["createDate"],
            ["updateDate"] = (string)p["updateDate"],
            ["emittedDate"] = emitted,
            ["validationReason"] = state == Revoked ? 1 : 0,
            ["validationReasonDate"] = (string)p["validationReasonDate"] ?? "0001-01-01T00:00:00",
            ["invalidReason"] = (string)p["invalidReason"],
            ["hasCosigners"] = false,
            ["hasAuthenticator"] = false,
            ["canDelete"] = granted && state is (Draft or AwaitingSignature),
            ["canEdit"] = granted && state == Draft,
            ["canActivate"] = granted && state is (Draft or AwaitingSignature),
            ["canRevoke"] = granted && state is (AwaitingAcceptance or Emitted or StartsLater or Suspended),
            ["canSuspend"] = granted && state is (Emitted or StartsLater),
            ["canCancelSuspend"] = granted && state == Suspended,
            ["canAccept"] = !granted && state == AwaitingAcceptance,
            ["canReject"] = !granted && state == AwaitingAcceptance,
            ["canDisclaim"] = !granted && state is (Emitted or StartsLater or Suspended),
            ["canConfirm"] = false,
            ["mentions"] = (string)p["mentions"],
            ["freeFormText"] = (string)p["freeFormText"],
            ["customFieldValues"] = p["customFieldValues"].DeepClone(),
            ["informationalFieldValues"] = new JsonArray(),
            ["suspendations"] = p["suspendations"].DeepClone(),
            ["cosigners"] = new JsonArray(),
            ["signatures"] = emitted == null ? new JsonArray() : new JsonArray(new JsonObject
            {
                ["type"] = 1, ["idn"] = (string)p["authorizingContextIdn"], ["name"] = (string)p["createdBy"], ["lastName"] = null,
                ["signed"] = true, ["status"] = 1, ["statusChangeDate"] = emitted, ["signDate"] = emitted,
            }),
            ["actions"] = p["actions"].DeepClone(),
        };
    }

    static JsonObject ShortView(JsonNode type)
    {
        var view = type.DeepClone().AsObject();
        foreach (var key in new[] { "customFields", "authorizationTemplate", "authorizationTypeCode", "authorizationTypeDescription", "publicRegisterName" })
            view.Remove(key);
        return view;
    }

    static JsonObject Context(string idn, string idnp, string name, bool legal) => new()
    {
        ["id"] = "ctx-" + idn,
        ["isLegal"] = legal,
        ["idn"] = idn,
        ["idnp"] = idnp,
        ["role"] = legal ? "Administrator" : "Persoană fizică",
        ["name"] = name,
        ["description"] = legal ? "Reprezentant legal" : null,
        ["authorization"] = null,
        ["isDelegate"] = false,
        ["isAuthorizationContext"] = true,
        ["canHaveTemplates"] = true,
        ["isConsul"] = false,
    };

    static IEnumerable<string> PdfLines(JsonObject view, JsonNode type, DateTime now, int offset)
    {
        string Day(JsonNode n) => n == null ? "-" : DateTime.Parse((string)n).ToString("dd.MM.yyyy");
        var code = (string)view["code"];
        var status = (int)view["state"] switch
        {
            Draft => "Proiect", AwaitingAcceptance => "In asteptarea acceptarii", Emitted => "Activa",
            StartsLater => "Emisa, intra in vigoare la data de inceput", Suspended => "Suspendata", Revoked => "Revocata",
            Expired => "Expirata", _ => "In asteptarea semnarii",
        };
        var template = ((string)type["authorizationTemplate"])
            .Replace("{authorizingName}", (string)view["authorizingContextName"]).Replace("{authorizingIdn}", (string)view["authorizingContextIdn"])
            .Replace("{authorizedName}", (string)view["authorizedName"]).Replace("{authorizedIdn}", (string)view["authorizedIdn"])
            .Replace("{validFrom}", Day(view["validFrom"])).Replace("{validTo}", Day(view["validTo"]));
        var lines = new List<string>
        {
            "IMPUTERNICIRE",
            "",
            $"Cod de verificare: {code[..4]} {code[4..8]} {code[8..12]} {code[12..]}",
            $"Tipul: {view["authorizationTypeName"]}",
            $"Prestatorul de servicii: {view["serviceProviderName"]}",
            $"Autorizator: {view["authorizingContextName"]}, IDN {view["authorizingContextIdn"]}",
            $"Imputernicit: {view["authorizedName"]}, IDN {view["authorizedIdn"]}",
            $"Valabila: {Day(view["actualValidFrom"])} - {Day(view["actualValidTo"])}",
            $"Statut: {status}",
            "",
        };
        lines.AddRange(Wrap(template));
        foreach (var field in view["customFieldValues"].AsArray().Where(f => (string)f["value"] != "null"))
            lines.AddRange(Wrap((int)field["type"] switch
            {
                4 => $"{field["name"]}: {(bool.TryParse((string)field["value"], out var yes) && yes ? "Da" : "Nu")}",
                5 => (string)field["name"],
                _ => $"{field["name"]}: {field["value"]}",
            }));
        foreach (var text in new[] { (string)view["mentions"], (string)view["freeFormText"] }.Where(t => !string.IsNullOrWhiteSpace(t)))
            lines.AddRange(Wrap("Mentiuni: " + text));
        foreach (var s in view["suspendations"].AsArray())
            lines.AddRange(Wrap($"Suspendata {Day(s["fromDate"])} - {Day(s["toDate"])}: {s["reason"]}"));
        if (view["invalidReason"] != null)
            lines.AddRange(Wrap($"Revocata la {Day(view["validationReasonDate"])}: {view["invalidReason"]}"));
        lines.Add("");
        lines.Add($"Generat la {now:dd.MM.yyyy HH:mm} (UTC{(offset < 0 ? "-" : "+")}{TimeSpan.FromMinutes(Math.Abs(offset)):hh\\:mm})");
        return lines.Take(52);
    }

    static IEnumerable<string> Wrap(string text)
    {
        var line = new StringBuilder();
        foreach (var word in text.Split(' ', StringSplitOptions.RemoveEmptyEntries))
        {
            if (line.Length > 0 && line.Length + word.Length >= 90)
            {
                yield return line.ToString();
                line.Clear();
            }
            line.Append(line.Length > 0 ? " " : "").Append(word);
        }
        yield return line.ToString();
    }

    /// <summary>
    /// A one-page PDF 1.4 in Helvetica; letters outside ASCII lose their diacritics.
    /// </summary>
    static byte[] Pdf(IEnumerable<string> lines)
    {
        var content = new StringBuilder("BT /F1 16 Tf 50 790 Td 15 TL\n");
        var first = true;
        foreach (var line in lines)
        {
            content.Append('(').Append(PdfDocument.Text(line)).Append(") Tj T*\n");
            if (first)
                content.Append("/F1 11 Tf\n");
            first = false;
        }
        content.Append("ET");
        return PdfDocument.OnePage(content);
    }

    static string NewCode(JsonArray powers)
    {
        const string letters = "ABCDEFGHJKLMNPQRSTUVWXYZ0123456789";
        string code;
        do
            code = string.Concat(Enumerable.Range(0, 16).Select(_ => letters[Random.Shared.Next(letters.Length)]));
        while (powers.Any(p => (string)p["code"] == code));
        return code;
    }

    internal static string Fold(string text) => Plain(text).ToLowerInvariant();

    static JsonObject Envelope(JsonNode data) => new() { ["success"] = true, ["messages"] = new JsonArray(), ["data"] = data };

    /// <summary>
    /// The error body that NewPowerService reads: the first messages[].messageText.
    /// </summary>
    static IResult Failure(string message, int status) => Json(new JsonObject
    {
        ["success"] = false, ["messages"] = new JsonArray(new JsonObject { ["messageText"] = message }), ["data"] = null,
    }, status);

    /// <summary>
    /// The error body that PowerDetailsService.LaunchAction reads: "title".
    /// </summary>
    static IResult Problem(string title, int status = 400) => Json(new JsonObject { ["title"] = title, ["status"] = status }, status);

    static string Html(string text) => (text ?? "").Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;");

    internal static IResult Page(string title, string body, int status = 200) => Results.Text(
        $"<!DOCTYPE html><html lang=\"ro\"><head><meta charset=\"utf-8\"><title>{title}</title></head><body>{body}</body></html>",
        "text/html; charset=utf-8", statusCode: status);

    static readonly JsonSerializerOptions Options = new() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    /// <summary>
    /// JSON with letters such as ă and ș written as they are: NewPowerService strips backslashes
    /// from an error body before parsing it, which would break \u escapes.
    /// </summary>
    internal static IResult Json(JsonNode node, int status = 200) =>
        Results.Text(node?.ToJsonString(Options) ?? "null", "application/json; charset=utf-8", statusCode: status);

    internal static async Task<JsonNode> ReadBody(HttpContext ctx)
    {
        try
        {
            return await JsonNode.ParseAsync(ctx.Request.Body, new JsonNodeOptions { PropertyNameCaseInsensitive = true });
        }
        catch (JsonException)
        {
            return null;
        }
    }

    internal static string Text(JsonNode node) => node is JsonValue value
        ? value.GetValueKind() == JsonValueKind.String ? value.GetValue<string>() : value.ToJsonString()
        : null;

    internal static int Int(JsonNode node) => int.TryParse(Text(node), out var n) ? n : 0;

    internal static bool Bool(JsonNode node) => bool.TryParse(Text(node), out var b) && b;

    /// <summary>
    /// The wall-clock time of an ISO date, whatever offset it was written with.
    /// </summary>
    internal static DateTime? Wall(string text) =>
        DateTimeOffset.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out var date) ? date.DateTime : null;

    internal static string Stamp(DateTime date) => date.ToString("yyyy-MM-dd'T'HH:mm:ss", CultureInfo.InvariantCulture);

    /// <summary>
    /// The text without diacritics ("Pașaport" reads "Pasaport"), for searches and PDFs.
    /// </summary>
    internal static string Plain(string text) => new(text.Normalize(NormalizationForm.FormD)
        .Where(c => CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark).ToArray());
}

/// <summary>
/// Seed values written "@d+N" or "@d-N", optionally followed by a time such as "T10:30:00", are read
/// as that many days from the day the stand-in starts, so the seed never goes stale.
/// </summary>
internal static class SeedDates
{
    static readonly Regex Token = new(@"^@d([+-]\d+)(.*)$");

    public static void Resolve(JsonNode node)
    {
        var children = node switch
        {
            JsonObject o => o.Select(kv => (Key: (object)kv.Key, kv.Value)).ToList(),
            JsonArray a => a.Select((v, i) => (Key: (object)i, Value: v)).ToList(),
            _ => [],
        };
        foreach (var (key, value) in children)
        {
            if (value is JsonValue v && v.GetValueKind() == JsonValueKind.String && Token.Match(v.GetValue<string>()) is { Success: true } m)
            {
                var date = DateTime.Today.AddDays(int.Parse(m.Groups[1].Value)).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)
                    + (m.Groups[2].Value.Length > 0 ? m.Groups[2].Value : "T00:00:00");
                if (key is string k) node[k] = date; else node[(int)key] = date;
            }
            else if (value != null)
                Resolve(value);
        }
    }
}
