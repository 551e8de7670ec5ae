// Stand-in for the remote endpoints that the Payments part calls: payable services and their forms,
// invoices (details, receipt, PDF, e-mail), regions, card, wallet and MIA payments with the bank's pages
// under /bank/, saved cards, history, templates, banks, enrollments, salary providers and vouchers.
// State: Data/payments.json. A seeded string "today-N" (or "today-N:format") is the date N days from the start.
// Saved cards are the Shared part's list (Data/shared.json "cards", served by SharedEndpoints with the
// legal-person fees), so that Profile and Payments see the same cards; a new card paid with is added there.
using System.Globalization;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace ZALREVIA.Backend.Endpoints;

public static class PaymentsEndpoints
{
    // OrderStatus as the client numbers it: Active, PartiallyPaid, Paid, ...
    const int Active = 0, PartiallyPaid = 1, Paid = 2;

    // PaymentStatus as the client numbers it: OK, FAILED, CREATED, PENDING, DECLINED, ...
    const int ResultOk = 0, ResultCreated = 2, ResultPending = 3, ResultDeclined = 4;

    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    public static void MapPayments(this WebApplication app, DataStore store, Auth auth)
    {
        var data = store["payments"];
        ResolveDates(data);

        JsonArray A(string name) => data[name].AsArray();
        JsonArray Cards() => store["shared"]["cards"].AsArray();
        string Idnp(HttpContext c) => auth.SessionOf(c).Idnp;
        IResult Locked(Func<IResult> work) { lock (store.Sync) return work(); }
        int Next() { var n = (int)data["nextNumber"]; data["nextNumber"] = n + 1; return n; }
        JsonNode Service(string id) => A("services").FirstOrDefault(s => Same(Str(s["ServiceID"]), id));
        JsonNode Invoice(string key) => string.IsNullOrEmpty(key) ? null
            : A("invoices").FirstOrDefault(i => Str(i["InvoiceID"]) == key || Str(i["OrderKey"]) == key) ?? MyDataEndpoints.FiscalInvoice(store, key);
        JsonNode Mine(string list, HttpContext c, Func<JsonNode, bool> match) =>
            A(list).FirstOrDefault(n => Str(n["Idnp"]) == Idnp(c) && match(n));
        IEnumerable<JsonNode> AllMine(string list, HttpContext c) => A(list).Where(n => Str(n["Idnp"]) == Idnp(c));
        string Callback(HttpRequest r) => app.Configuration["ZalreviaPaymentCallbackUrl"] ?? Base(r) + "/callback/payment";

        // The service as the client's ServiceModel and ServiceDetailsModel read it.
        JsonNode ServiceView(JsonNode s) => Without(s, "Props", "Beneficiaries", "CustomizedData");

        // The invoice as InvoiceDetailsModel reads it; each line gets its payee's account.
        JsonNode InvoiceView(JsonNode inv)
        {
            var view = Without(inv, "PaidBy", "PaymentProvider");
            var service = Service(Str(inv["ServiceID"]));
            view["ServiceIcon"] = Str(service?["Icon"]) ?? "";
            view["AllowPartialPayments"] = Bool(service?["AllowPartialPayments"]);
            view["AllowAdvancePayments"] = Bool(service?["AllowAdvancedPayments"]);
            foreach (var line in view["Lines"].AsArray())
            {
                var payee = service?["Beneficiaries"].AsArray().FirstOrDefault(b => Str(b["Key"]) == Str(line["LineID"]));
                line["Properties"] = new JsonArray();
                line["DestinationAccount"] = new JsonObject
                {
                    ["BankCode"] = Str(payee?["BankCode"]),
                    ["BankAccount"] = Str(payee?["BankAccount"]),
                    ["BeneficiaryName"] = Str(payee?["Value"]) ?? Str(line["Reason"]),
                    ["TreasuryAccount"] = Str(payee?["BankAccount"]),
                    ["TreasuryAccountName"] = Str(payee?["Value"]),
                };
            }
            return view;
        }

        // The receipt of a paid invoice, as InvoiceConfirmationModel reads it.
        JsonNode Confirmation(JsonNode inv)
        {
            var view = InvoiceView(inv);
            var properties = new JsonArray(view["Properties"].AsArray()
                .Select(p => (JsonNode)new JsonObject { ["Name"] = Str(p["Name"]), ["DisplayName"] = Str(p["DisplayName"]), ["Value"] = Str(p["Value"]), ["Type"] = Str(p["Type"]) })
                .ToArray());
            properties.Add(new JsonObject { ["Name"] = "PaymentProvider", ["DisplayName"] = "Prestatorul de plăți", ["Value"] = Str(inv["PaymentProvider"]), ["Type"] = "string" });
            return new JsonObject
            {
                ["ServiceID"] = Str(view["ServiceID"]), ["OrderKey"] = Str(view["OrderKey"]), ["Reason"] = Str(view["Reason"]),
                ["Currency"] = (int?)Service(Str(inv["ServiceID"]))?["Currency"] ?? 498,
                ["CustomerType"] = Str(view["CustomerType"]), ["CustomerID"] = Str(view["CustomerID"]), ["CustomerName"] = Str(view["CustomerName"]),
                ["Lines"] = view["Lines"].DeepClone(), ["Properties"] = properties, ["InvoiceID"] = Str(view["InvoiceID"]),
                ["IsServiceProviderInformed"] = true, ["PaidAt"] = Str(view["PaidAt"]), ["PaymentID"] = Str(view["PaymentID"]),
                ["TotalAmount"] = Dec(view["TotalAmount"]), ["ServiceIcon"] = Str(view["ServiceIcon"]),
            };
        }

        void MarkPaid(JsonNode inv, string idnp, string provider, string paymentId)
        {
            inv["Status"] = Paid;
            inv["PaidAt"] = Now();
            inv["TotalAmountDue"] = 0;
            inv["PaymentID"] = paymentId;
            inv["PaidBy"] = idnp;
            inv["PaymentProvider"] = provider;
            inv["IsServiceProviderInformed"] = true;
        }

        // A template made from a payment's request, as the client's PaymentTemplate reads it.
        void SaveTemplate(JsonNode tx)
        {
            var body = tx["Request"];
            var id = Next().ToString(Inv);
            var selected = F(body, "customSelectedItems") as JsonArray;
            A("templates").Add(new JsonObject
            {
                ["Id"] = id, ["Idnp"] = Str(tx["Idnp"]), ["TransactionId"] = Str(tx["TransactionID"]), ["Amount"] = Dec(tx["Amount"]),
                ["ClientIPAddress"] = Str(F(body, "clientIPAddress")), ["InvoiceId"] = Str(tx["InvoiceID"]), ["OrderKey"] = Str(tx["OrderKey"]),
                ["ServiceId"] = Str(F(body, "serviceId")), ["ServiceProviderName"] = Str(F(body, "serviceProviderName")),
                ["ServiceName"] = Str(F(body, "serviceName")), ["ServiceIcon"] = Str(F(body, "serviceIcon")),
                ["TemplateName"] = Str(F(body, "templateName")) ?? Str(F(body, "serviceName")),
                ["LocalityName"] = Str(F(body, "localityName")), ["RegionName"] = Str(F(body, "regionName")),
                ["CustomSelectedItems"] = new JsonArray((selected ?? new JsonArray())
                    .Select(s => (JsonNode)new JsonObject { ["Type"] = Str(F(s, "type")), ["Value"] = Str(F(s, "value")) }).ToArray()).ToJsonString(),
                ["InvoiceProperties"] = TemplateProperties(F(body, "invoiceProperties"), id, Next),
                ["ServiceOrders"] = ServiceOrders(F(body, "serviceOrders"), Next),
                ["CreatedAt"] = Now(),
            });
        }

        // The bank's answer: pays the invoice, saves a new card and a template when asked.
        void Complete(JsonNode tx)
        {
            if (Str(tx["Status"]) != "CREATED")
                return;
            var inv = Invoice(Str(tx["InvoiceID"]));
            if (inv == null || (int)inv["Status"] == Paid)
            {
                tx["Status"] = "DECLINED";
                return;
            }
            if (Str(tx["Kind"]) == "newcard")
            {
                var card = new JsonObject
                {
                    ["id"] = Guid.NewGuid().ToString(), ["idnp"] = Str(tx["Idnp"]), ["cardId"] = "biller-" + Str(tx["TransactionID"])[..6],
                    ["cardNumber"] = (Bool(tx["IsMdCard"]) ? "411111" : "535110") + "******" + Random.Shared.Next(1000, 9999).ToString(Inv),
                    ["cardType"] = Bool(tx["IsMdCard"]) ? 1 : 2, ["createdAt"] = Now(), ["isMDCard"] = Bool(tx["IsMdCard"]),
                };
                Cards().Add(card);
                tx["CardNumber"] = Str(card["cardNumber"]);
            }
            MarkPaid(inv, Str(tx["Idnp"]), Str(tx["Kind"]) == "wallet" ? "MAIB (Google Pay / Apple Pay)" : "MAIB", Str(tx["TransactionID"]));
            tx["Status"] = "OK";
            tx["Rrn"] = Random.Shared.NextInt64(100000000000, 999999999999).ToString(Inv);
            tx["ApprovalCode"] = Random.Shared.Next(100000, 999999).ToString(Inv);
            if (Bool(tx["SaveAsTemplate"]))
                SaveTemplate(tx);
        }

        // One-click, new-card and wallet payments: a transaction that the bank's page completes.
        IResult StartPayment(JsonNode body, HttpContext c, string kind)
        {
            var inv = Invoice(Str(F(body, "invoiceId"))) ?? Invoice(Str(F(body, "orderKey")));
            if (inv == null)
                return Error(404, "Factura nu a fost găsită");
            if ((int)inv["Status"] is not (Active or PartiallyPaid))
                return Error(409, "Factura nu mai poate fi achitată");
            if (Dec(F(body, "amount")) <= 0)
                return Error(400, "Suma de plată lipsește");
            JsonNode card = null;
            if (kind == "oneclick" && (card = Cards().FirstOrDefault(k => Str(k["idnp"]) == Idnp(c) && Str(k["cardId"]) == Str(F(body, "clientId")))) == null)
                return Error(400, "Cardul nu este salvat");
            var id = Guid.NewGuid().ToString("N");
            A("transactions").Add(new JsonObject
            {
                ["TransactionID"] = id, ["Idnp"] = Idnp(c), ["Kind"] = kind, ["Status"] = "CREATED",
                ["InvoiceID"] = Str(inv["InvoiceID"]), ["OrderKey"] = Str(inv["OrderKey"]), ["Amount"] = Dec(F(body, "amount")),
                ["CardNumber"] = Str(card?["cardNumber"]), ["IsMdCard"] = Bool(F(body, "IsMdCard")),
                ["SaveAsTemplate"] = Bool(F(body, "saveAsTemplate")), ["CreatedAt"] = Now(), ["Request"] = body.DeepClone(),
            });
            var page = kind == "newcard" ? "/bank/3ds" : "/bank/pay";
            return Results.Json(new JsonObject { ["TransactionID"] = id, ["PaymentUrl"] = $"{Base(c.Request)}{page}?transactionId={id}", ["Status"] = "CREATED" });
        }

        // ---- Services and their forms
        app.MapGet("/v1/services", (HttpRequest r) => Locked(() =>
            Page(A("services").Where(s => Matches(r.Query["Name"], s["Name"])).Select(ServiceView), r))).RequireToken(auth);

        app.MapGet("/v1/services/{serviceId}", (string serviceId) => Locked(() =>
            Service(serviceId) is { } s ? Results.Json(ServiceView(s)) : Error(404, "Serviciul nu există"))).RequireToken(auth);

        app.MapGet("/v1/services/props", (HttpRequest r) => Locked(() =>
            Service(r.Query["ServiceID"]) is { } s
                ? Results.Json(new JsonArray(s["Props"].AsArray().Select((p, i) => (JsonNode)new JsonObject
                {
                    ["DisplayName"] = Str(p["DisplayName"]), ["DisplayOrder"] = i + 1, ["DisplayOrderSpecified"] = true,
                    ["Id"] = Str(p["Id"]), ["IsVisible"] = true, ["IsVisibleSpecified"] = true, ["Modifiable"] = true, ["ModifiableSpecified"] = true,
                    ["Name"] = Str(p["Name"]), ["Required"] = p["Required"] == null || Bool(p["Required"]), ["RequiredSpecified"] = true,
                    ["Type"] = Str(p["Type"]), ["Value"] = Str(p["Value"]), ["PropId"] = Str(p["Id"]),
                }).ToArray()))
                : Error(404, "Serviciul nu există"))).RequireToken(auth);

        app.MapGet("/v1/services/beneficiaries", (HttpRequest r) => Locked(() =>
            Service(r.Query["ServiceID"]) is { } s
                ? Results.Json(new JsonArray(s["Beneficiaries"].AsArray()
                    .Select(b => (JsonNode)new JsonObject { ["Key"] = Str(b["Key"]), ["Value"] = Str(b["Value"]) }).ToArray()))
                : Error(404, "Serviciul nu există"))).RequireToken(auth);

        app.MapGet("/v1/invoices/customizeddata", (HttpRequest r) => Locked(() =>
            Service(r.Query["ServiceID"]) is { } s
                ? Results.Json(new JsonArray((s["CustomizedData"]?.AsArray() ?? new JsonArray()).Select((d, i) => (JsonNode)new JsonObject
                {
                    ["Id"] = (i + 1).ToString(Inv), ["PropId"] = (i + 1).ToString(Inv), ["Name"] = Str(d["Type"]), ["DisplayName"] = Str(d["Value"]),
                    ["DisplayOrder"] = i + 1, ["IsVisible"] = true, ["Modifiable"] = true, ["Required"] = true,
                    ["Type"] = Str(d["Type"]), ["Value"] = Str(d["Value"]),
                }).ToArray()))
                : Error(404, "Serviciul nu există"))).RequireToken(auth);

        // ---- Invoices
        app.MapPost("/v1/invoices", (JsonNode body, HttpContext c) => Locked(() =>
        {
            var service = Service(Str(F(body, "serviceID")));
            if (service == null)
                return Error(404, "Serviciul nu există");
            var amount = Dec(F(body, "amount"));
            if (amount <= 0)
                return Error(400, "Suma trebuie să fie mai mare decât zero");
            var props = (F(body, "orderProperties") as JsonArray ?? new JsonArray()).ToList();
            if (props.FirstOrDefault(p => Bool(F(p, "required")) && string.IsNullOrWhiteSpace(Str(F(p, "value")))) is { } missing)
                return Error(400, $"Câmpul „{Str(F(missing, "displayName"))}” este obligatoriu");
            var payees = service["Beneficiaries"].AsArray();
            var orderKey = Str(F(body, "orderKey"));
            var payee = string.IsNullOrEmpty(orderKey) ? payees.First() : payees.FirstOrDefault(b => Str(b["Key"]) == orderKey);
            if (payee == null)
                return Error(400, "Beneficiarul nu aparține serviciului");
            string ValueOf(params string[] types) => Str(F(props.FirstOrDefault(p => types.Contains(Str(F(p, "type")))), "value"));
            var n = Next();
            var invoice = new JsonObject
            {
                ["InvoiceID"] = $"{DateTime.Today.Year}{n:D6}", ["OrderKey"] = $"{Str(service["ServiceID"])}-{n:D6}",
                ["ServiceID"] = Str(service["ServiceID"]), ["Reason"] = Str(service["Name"]["Romanian"]), ["Status"] = Active,
                ["IssuedAt"] = Now(), ["DueDate"] = DateTime.Today.AddDays(30).ToString("yyyy-MM-ddT23:59:59", Inv),
                ["TotalAmount"] = amount, ["TotalAmountDue"] = amount, ["Currency"] = "MDL",
                ["CustomerType"] = ValueOf("CustomerType") ?? "1", ["CustomerID"] = ValueOf("upid", "idn", "fiscalCode") ?? Idnp(c),
                ["CustomerName"] = ValueOf("CustomerName", "Name"), ["IsServiceProviderInformed"] = false,
                ["Properties"] = new JsonArray(props.Select(p => (JsonNode)new JsonObject
                {
                    ["Name"] = Str(F(p, "name")), ["DisplayName"] = Str(F(p, "displayName")), ["Value"] = Str(F(p, "value")),
                    ["IsVisible"] = Bool(F(p, "isVisible")), ["Modifiable"] = Bool(F(p, "modifiable")), ["Required"] = Bool(F(p, "required")),
                    ["Type"] = Str(F(p, "type")),
                }).ToArray()),
                ["Lines"] = new JsonArray(new JsonObject { ["LineID"] = Str(payee["Key"]), ["Reason"] = Str(payee["Value"]), ["Amount"] = amount }),
            };
            // Several payees: one line each, with its own amount.
            var orders = (F(body, "serviceOrders") as JsonArray ?? new JsonArray()).ToList();
            if (orders.Count > 1)
            {
                if (orders.Any(o => payees.All(b => Str(b["Key"]) != Str(F(o, "serviceId")))) || orders.Sum(o => Dec(F(o, "amount"))) != amount)
                    return Error(400, "Sumele pe beneficiari nu corespund facturii");
                invoice["Lines"] = new JsonArray(orders.Select(o => (JsonNode)new JsonObject
                {
                    ["LineID"] = Str(F(o, "serviceId")), ["Amount"] = Dec(F(o, "amount")),
                    ["Reason"] = Str(payees.First(b => Str(b["Key"]) == Str(F(o, "serviceId")))["Value"]),
                }).ToArray());
            }
            A("invoices").Add(invoice);
            return Results.Json(new JsonObject { ["generateOrderResult"] = Str(invoice["OrderKey"]) });
        })).RequireToken(auth);

        app.MapGet("/v1/invoices/{id}", (string id) => Locked(() =>
            Invoice(id) is { } inv ? Results.Json(InvoiceView(inv)) : Error(404, "Factura nu a fost găsită"))).RequireToken(auth);

        JsonNode InvoiceOfService(JsonNode body)
        {
            var inv = Invoice(Str(F(body, "orderKey")));
            var serviceId = Str(F(body, "serviceId"));
            return inv != null && (string.IsNullOrEmpty(serviceId) || Same(Str(inv["ServiceID"]), serviceId)) ? inv : null;
        }

        app.MapPost("/v1/invoice-confirmation", (JsonNode body) => Locked(() =>
            InvoiceOfService(body) is { } inv && (int)inv["Status"] == Paid
                ? Results.Json(new JsonArray(Confirmation(inv)))
                : Error(404, "Chitanța nu a fost găsită"))).RequireToken(auth);

        app.MapPost("/v1/invoice-details-by-service", (JsonNode body) => Locked(() =>
            InvoiceOfService(body) is { } inv ? Results.Json(new JsonArray(InvoiceView(inv))) : Error(404, "Factura nu a fost găsită"))).RequireToken(auth);

        app.MapGet("/v1/invoices/download", (HttpRequest r) => Locked(() =>
        {
            var inv = InvoiceOfService(new JsonObject { ["orderKey"] = (string)r.Query["orderKey"], ["serviceId"] = (string)r.Query["serviceId"] });
            if (inv == null)
                return Error(404, "Factura nu a fost găsită");
            var view = InvoiceView(inv);
            return Results.File(Pdf(view, Str(inv["PaymentProvider"]), Str(Service(Str(inv["ServiceID"]))?["ServiceProviderName"]?["Romanian"])),
                "application/pdf", $"invoice_{Str(inv["OrderKey"])}.pdf");
        })).RequireToken(auth);

        // The e-mail is kept in the stand-in's outbox ("outbox" in the state) with the PDF's name.
        app.MapPost("/v1/invoices/email", (JsonNode body, HttpContext c) => Locked(() =>
        {
            var inv = InvoiceOfService(body);
            var to = Str(F(body, "emailAddress"));
            if (inv == null)
                return Error(404, "Factura nu a fost găsită");
            if (to == null || !Regex.IsMatch(to, @"^[^@\s]+@[^@\s]+\.[^@\s]+$"))
                return Error(400, "Adresa de e-mail nu este validă");
            A("outbox").Add(new JsonObject
            {
                ["From"] = Idnp(c), ["To"] = to, ["Subject"] = $"Nota de plată nr. {Str(inv["InvoiceID"])}",
                ["Attachment"] = $"invoice_{Str(inv["OrderKey"])}.pdf", ["OrderKey"] = Str(inv["OrderKey"]), ["SentAt"] = Now(),
            });
            return Results.Json(true);
        })).RequireToken(auth);

        // ---- Regions and localities
        app.MapGet("/v1/regions", (HttpRequest r) => Locked(() =>
            Page(A("regions").Where(x => Matches(r.Query["Name"], x["Name"])).Select(LocalityView), r))).RequireToken(auth);

        app.MapGet("/v1/localitites", (HttpRequest r) => Locked(() =>
            Results.Json(new JsonArray(A("localities").Where(x => Str(x["ParentId"]) == r.Query["regionId"])
                .OrderBy(x => Str(x["Name"]), StringComparer.InvariantCultureIgnoreCase).Select(LocalityView).ToArray())))).RequireToken(auth);

        // ---- Payments
        app.MapPost("/v1/payments/oneclick-payment", (JsonNode body, HttpContext c) => Locked(() => StartPayment(body, c, "oneclick"))).RequireToken(auth);
        app.MapPost("/v1/payments/savecard-debit", (JsonNode body, HttpContext c) => Locked(() => StartPayment(body, c, "newcard"))).RequireToken(auth);
        app.MapPost("/v1/wallet-payments", (JsonNode body, HttpContext c) => Locked(() => StartPayment(body, c, "wallet"))).RequireToken(auth);

        // A card payment's transaction, or (MIA) the invoice whose number stands for the transaction, or
        // a card that Profile saves (Shared's "cardTransactions": 200 once entered, 409 while pending).
        app.MapPost("/v1/payments/status", (JsonNode body, HttpContext c) => Locked(() =>
        {
            var id = Str(F(body, "transactionId"));
            var tx = Mine("transactions", c, t => Str(t["TransactionID"]) == id);
            if (tx == null && store["shared"]["cardTransactions"].AsArray()
                    .FirstOrDefault(t => Str(t["transactionId"]) == id && Str(t["idnp"]) == Idnp(c)) is { } saving)
                return Str(saving["status"]) == "Completed"
                    ? Results.Json(new JsonObject { ["Result"] = ResultOk, ["ResultPs"] = "FINISHED", ["ResultCode"] = "000", ["MrchTrabsactionId"] = id })
                    : Results.Json(new JsonObject { ["Result"] = ResultCreated, ["ResultPs"] = "ACTIVE", ["MrchTrabsactionId"] = id }, statusCode: 409);
            if (tx == null)
            {
                var inv = Invoice(id);
                if (inv == null)
                    return Error(404, "Tranzacția nu a fost găsită");
                var paid = (int)inv["Status"] == Paid;
                return Results.Json(new JsonObject
                {
                    ["Result"] = paid ? ResultOk : ResultPending, ["ResultPs"] = paid ? "FINISHED" : "ACTIVE", ["ResultCode"] = paid ? "000" : null,
                    ["MrchTrabsactionId"] = Str(inv["PaymentID"]),
                });
            }
            var status = Str(tx["Status"]);
            return Results.Json(new JsonObject
            {
                ["Result"] = status switch { "OK" => ResultOk, "DECLINED" => ResultDeclined, _ => ResultCreated },
                ["ResultPs"] = status == "CREATED" ? "ACTIVE" : "FINISHED",
                ["ResultCode"] = status == "OK" ? "000" : null,
                ["ThreeDSecure"] = status != "OK" ? null : Str(tx["Kind"]) == "newcard" ? "AUTHENTICATED" : "NOTPARTICIPATED",
                ["Rrn"] = Str(tx["Rrn"]), ["ApprovalCode"] = Str(tx["ApprovalCode"]), ["CardNumber"] = Str(tx["CardNumber"]),
                ["MrchTrabsactionId"] = id,
            });
        })).RequireToken(auth);

        app.MapGet("/v1/ips-payments/mia", (HttpRequest r, HttpContext c) => Locked(() =>
        {
            var inv = Invoice(r.Query["invoiceId"]);
            if (inv == null)
                return Error(404, "Factura nu a fost găsită");
            if ((int)inv["Status"] is not (Active or PartiallyPaid))
                return Error(409, "Factura nu mai poate fi achitată");
            var uuid = Guid.NewGuid();
            A("miaQrs").Add(new JsonObject { ["Uuid"] = uuid.ToString(), ["InvoiceID"] = Str(inv["InvoiceID"]), ["Idnp"] = Idnp(c) });
            return Results.Json(new JsonObject { ["QrHeaderUuid"] = uuid.ToString(), ["QrAsText"] = $"{Base(r)}/bank/mia?qr={uuid}" });
        })).RequireToken(auth);

        // ---- The bank's pages (a browser opens them: no token)
        JsonNode Tx(HttpRequest r) => A("transactions").FirstOrDefault(t => Str(t["TransactionID"]) == r.Query["transactionId"]);

        app.MapGet("/bank/pay", (HttpRequest r) => Locked(() =>
        {
            if (Tx(r) is not { } tx)
                return Html(404, "Tranzacție necunoscută", "<p>Tranzacția nu există.</p>");
            Complete(tx);
            return Results.Redirect(Callback(r));
        }));

        app.MapGet("/bank/3ds", (HttpRequest r) => Locked(() =>
        {
            if (Tx(r) is not { } tx || Str(tx["Status"]) != "CREATED")
                return Html(404, "Tranzacție necunoscută", "<p>Tranzacția nu există sau a fost deja procesată.</p>");
            var id = WebUtility.UrlEncode(Str(tx["TransactionID"]));
            return Html(200, "3-D Secure", $"<p>Plata facturii nr. {Enc(Str(tx["InvoiceID"]))}: <b>{Dec(tx["Amount"]).ToString("0.00", Inv)} MDL</b></p>"
                + "<p>Confirmați plata cu noul card. Cardul va fi salvat pentru plățile următoare.</p>"
                + $"<p><a href=\"/bank/3ds/confirm?transactionId={id}\">Confirmă plata</a></p>"
                + $"<p><a href=\"/bank/3ds/decline?transactionId={id}\">Anulează</a></p>");
        }));

        app.MapGet("/bank/3ds/confirm", (HttpRequest r) => Locked(() =>
        {
            if (Tx(r) is not { } tx)
                return Html(404, "Tranzacție necunoscută", "<p>Tranzacția nu există.</p>");
            Complete(tx);
            return Results.Redirect(Callback(r));
        }));

        app.MapGet("/bank/3ds/decline", (HttpRequest r) => Locked(() =>
        {
            if (Tx(r) is not { } tx)
                return Html(404, "Tranzacție necunoscută", "<p>Tranzacția nu există.</p>");
            if (Str(tx["Status"]) == "CREATED")
                tx["Status"] = "DECLINED";
            return Results.Redirect(Callback(r));
        }));

        JsonNode Qr(HttpRequest r) => A("miaQrs").FirstOrDefault(q => Str(q["Uuid"]) == r.Query["qr"]);

        app.MapGet("/bank/mia", (HttpRequest r) => Locked(() =>
        {
            if (Qr(r) is not { } qr || Invoice(Str(qr["InvoiceID"])) is not { } inv)
                return Html(404, "Cod QR necunoscut", "<p>Codul QR nu există.</p>");
            if ((int)inv["Status"] == Paid)
                return Html(200, "Plată instant MIA", "<p>Factura este deja achitată. Reveniți în aplicație.</p>");
            return Html(200, "Plată instant MIA", $"<p>{Enc(Str(inv["Reason"]))}, factura nr. {Enc(Str(inv["InvoiceID"]))}: <b>{Dec(inv["TotalAmountDue"]).ToString("0.00", Inv)} MDL</b></p>"
                + $"<p><a href=\"/bank/mia/confirm?qr={WebUtility.UrlEncode(Str(qr["Uuid"]))}\">Confirmă plata</a></p>");
        }));

        app.MapGet("/bank/mia/confirm", (HttpRequest r) => Locked(() =>
        {
            if (Qr(r) is not { } qr || Invoice(Str(qr["InvoiceID"])) is not { } inv)
                return Html(404, "Cod QR necunoscut", "<p>Codul QR nu există.</p>");
            if ((int)inv["Status"] != Paid)
                MarkPaid(inv, Str(qr["Idnp"]), "MIA", "mia-" + Str(qr["Uuid"]));
            return Html(200, "Plată instant MIA", "<p>Plata a fost efectuată. Reveniți în aplicație.</p>");
        }));

        // ---- History
        app.MapGet("/v1/payments/payins", (HttpRequest r, HttpContext c) => Locked(() =>
            Page(History(AllMine("payins", c), r, p => Str(p["PaidDate"]) ?? Str(p["ImportDate"]),
                p => new[] { p["ServiceName"], p["OrderKey"], p["PayoutID"], p["PaidAtBank"] }).Select(p => p.DeepClone()), r))).RequireToken(auth);

        app.MapGet("/v1/payments/payouts", (HttpRequest r, HttpContext c) => Locked(() =>
        {
            var paid = A("invoices").Where(i => Str(i["PaidBy"]) == Idnp(c) && (int)i["Status"] is Paid or PartiallyPaid);
            return Page(History(paid, r, i => Str(i["PaidAt"]),
                i => new[] { i["Reason"], i["OrderKey"], i["InvoiceID"], Service(Str(i["ServiceID"]))?["Name"]?["Romanian"] }).Select(i =>
            {
                var view = InvoiceView(i);
                return (JsonNode)new JsonObject
                {
                    ["CreditIBAN"] = Str(view["Lines"][0]["DestinationAccount"]["BankAccount"]), ["DateOfPayment"] = Str(i["PaidAt"]),
                    ["MPayReference"] = Str(i["InvoiceID"]), ["OrderKey"] = Str(i["OrderKey"]), ["PaymentID"] = Str(i["PaymentID"]),
                    ["PaymentProvider"] = Str(i["PaymentProvider"]), ["PaymentStatus"] = (int)i["Status"] == Paid ? "Paid" : "PartiallyPaid",
                    ["Reason"] = Str(i["Reason"]), ["SapiConfirmedDate"] = Str(i["PaidAt"]), ["ServiceID"] = Str(i["ServiceID"]),
                    ["ServiceIcon"] = Str(view["ServiceIcon"]), ["TotalAmount"] = Dec(i["TotalAmount"]),
                };
            }), r);
        })).RequireToken(auth);

        // ---- Templates
        app.MapGet("/v1/payments/templates", (HttpContext c) => Locked(() =>
            Results.Json(new JsonArray(AllMine("templates", c).OrderByDescending(t => Str(t["CreatedAt"]), StringComparer.Ordinal)
                .Select(t => t.DeepClone()).ToArray())))).RequireToken(auth);

        app.MapGet("/v1/payments/templates/{id}", (string id, HttpContext c) => Locked(() =>
            Mine("templates", c, t => Str(t["Id"]) == id) is { } t ? Results.Json(t.DeepClone()) : Error(404, "Șablonul nu există"))).RequireToken(auth);

        // The client deletes a template with a POST to its address.
        app.MapPost("/v1/payments/templates/{id}", (string id, HttpContext c) => Locked(() =>
        {
            if (Mine("templates", c, t => Str(t["Id"]) == id) is not { } t)
                return Error(404, "Șablonul nu există");
            A("templates").Remove(t);
            return Results.Json(true);
        })).RequireToken(auth);

        app.MapPost("/v1/payments/update-templates/{id}", (string id, JsonNode body, HttpContext c) => Locked(() =>
        {
            if (Mine("templates", c, t => Str(t["Id"]) == id) is not { } t)
                return Error(404, "Șablonul nu există");
            if (!string.IsNullOrWhiteSpace(Str(F(body, "templateName"))))
                t["TemplateName"] = Str(F(body, "templateName"));
            if (F(body, "amount") != null)
                t["Amount"] = Dec(F(body, "amount"));
            if (F(body, "invoiceProperties") is JsonArray props)
                t["InvoiceProperties"] = TemplateProperties(props, id, Next);
            if (F(body, "serviceOrders") is JsonArray orders)
                t["ServiceOrders"] = ServiceOrders(orders, Next);
            if (Str(F(body, "customSelectedItems")) is { } selected && selected != "null")
                t["CustomSelectedItems"] = selected;
            return Results.Json(t.DeepClone());
        })).RequireToken(auth);

        // ---- Banks, payin services, accounts, enrollments, salary providers
        app.MapGet("/v1/banks", (HttpRequest r) => Locked(() => Page(A("banks").Select(b => b.DeepClone()), r))).RequireToken(auth);

        app.MapGet("/v1/banks/search", (HttpRequest r) => Locked(() =>
            Page(A("banks").Where(b => Matches(r.Query["Query"], b["Name"])).Select(b => b.DeepClone()), r))).RequireToken(auth);

        app.MapGet("/v1/services/payin", (HttpRequest r) => Locked(() => Page(A("payinServices").Select(p => p.DeepClone()), r))).RequireToken(auth);

        app.MapGet("/v1/services/payin/search", (HttpRequest r) => Locked(() =>
            Page(A("payinServices").Where(p => Matches(r.Query["Query"], p["Name"]) || Matches(r.Query["Query"], p["Code"])).Select(p => p.DeepClone()), r))).RequireToken(auth);

        app.MapGet("/v1/bank-accounts", (HttpContext c) => Locked(() =>
            Results.Json(new JsonArray(AllMine("bankAccounts", c).Select(b => Without(b, "Idnp")).ToArray())))).RequireToken(auth);

        app.MapGet("/v1/salary-providers", () => Locked(() => Results.Json(A("salaryProviders").DeepClone()))).RequireToken(auth);

        app.MapGet("/v1/enrollments", (HttpRequest r, HttpContext c) => Locked(() =>
            Page(AllMine("enrollments", c).OrderByDescending(e => Str(e["RecordDate"]), StringComparer.Ordinal)
                .Select(e => Without(e, "Id", "Idnp", "PaymentProviderId")), r))).RequireToken(auth);

        // By its number, or by the code of the service it receives.
        app.MapGet("/v1/enrollments/{id}", (string id, HttpContext c) => Locked(() =>
            Mine("enrollments", c, e => Str(e["Id"]) == id || Str(e["ServiceCode"]) == id) is { } e
                ? Results.Json(new JsonObject
                {
                    ["Id"] = (int)e["Id"], ["Idnp"] = Str(e["Idnp"]), ["ServiceCode"] = Str(e["ServiceCode"]), ["Iban"] = Str(e["Iban"]),
                    ["PaymentProviderId"] = (int)e["PaymentProviderId"], ["Date"] = Str(e["RecordDate"]),
                })
                : Error(404, "Asocierea nu există"))).RequireToken(auth);

        // Points one service at an account: a new association, or the old one moved to the new account.
        IResult Enroll(HttpContext c, JsonNode item, string parentCode, string parentName, Func<JsonNode, string> codeOf)
        {
            var iban = Str(F(item, "iban"));
            var account = Mine("bankAccounts", c, b => Str(b["Number"]) == iban);
            if (account == null)
                return Error(400, "Contul nu vă aparține");
            if (parentCode != "CNAS" && Str(account["Type"]) != "2259")
                return Error(400, "Salariul se poate primi doar pe un cont de card");
            var bank = F(item, "bank");
            foreach (var service in F(item, "services") as JsonArray ?? new JsonArray())
            {
                var code = codeOf(service);
                var old = Mine("enrollments", c, e => Str(e["ParentCode"]) == parentCode && Str(e["ServiceCode"]) == code);
                var enrollment = old ?? new JsonObject { ["Id"] = Next(), ["Idnp"] = Idnp(c) };
                enrollment["BankName"] = Str(F(bank, "name")) is { } name && name != "Unknown" ? name : Str(account["BankName"]);
                enrollment["PaymentProviderId"] = (int?)Int(F(bank, "id")) ?? 0;
                enrollment["Iban"] = iban;
                enrollment["RecordDate"] = Now();
                enrollment["ServiceCode"] = code;
                enrollment["ServiceName"] = Str(F(service, "name"));
                enrollment["ParentCode"] = parentCode;
                enrollment["ParentName"] = parentName;
                if (old == null)
                    A("enrollments").Add(enrollment);
            }
            return null;
        }

        app.MapPost("/v1/enrollments", (JsonNode body, HttpContext c) => Locked(() =>
        {
            foreach (var item in body as JsonArray ?? new JsonArray(body.DeepClone()))
                if (Enroll(c, item, "CNAS", "Casa Națională de Asigurări Sociale", s => Str(F(s, "serviceCode"))) is { } error)
                    return error;
            return Results.Json(true);
        })).RequireToken(auth);

        app.MapPost("/v1/associates-salary-to-card", (JsonNode body, HttpContext c) => Locked(() =>
        {
            var code = Str(F(body, "provider"));
            var provider = A("salaryProviders").FirstOrDefault(p => Str(p["Code"]) == code || Str(p["Name"]) == code);
            if (provider == null)
                return Error(404, "Angajatorul nu a fost găsit");
            return Enroll(c, body, Str(provider["Code"]), Str(provider["Name"]), s => Str(F(s, "serviceCode"))) ?? Results.Json(true);
        })).RequireToken(auth);

        IResult Unenroll(HttpContext c, Func<JsonNode, bool> match)
        {
            var gone = AllMine("enrollments", c).Where(match).ToList();
            if (gone.Count == 0)
                return Error(404, "Asocierea nu există");
            gone.ForEach(e => A("enrollments").Remove(e));
            return Results.Json(true);
        }

        app.MapPost("/v1/remove-salary-from-card", (JsonNode body, HttpContext c) => Locked(() =>
        {
            var codes = (F(body, "services") as JsonArray ?? new JsonArray()).Select(s => Str(F(s, "serviceCode"))).ToList();
            return Unenroll(c, e => Str(e["ParentCode"]) == Str(F(body, "provider")) && Str(e["Iban"]) == Str(F(body, "iban"))
                && codes.Contains(Str(e["ServiceCode"])));
        })).RequireToken(auth);

        app.MapPost("/v1/enrollments/remove-association", (JsonNode body, HttpContext c) => Locked(() =>
        {
            var codes = (F(body, "bankAssociations") as JsonArray ?? new JsonArray())
                .SelectMany(a => F(a, "services") as JsonArray ?? new JsonArray()).Select(s => Str(F(s, "serviceCode"))).ToList();
            return Unenroll(c, e => Str(e["ParentCode"]) == "CNAS" && codes.Contains(Str(e["ServiceCode"])));
        })).RequireToken(auth);

        // ---- Vouchers: the client asks by the citizen's IDNP; the voucher's own code works too.
        app.MapGet("/v1/vouchers/{voucher}/value", (string voucher, HttpContext c) => Locked(() =>
            Mine("vouchers", c, v => Str(v["Idnp"]) == voucher || Str(v["Code"]) == voucher) is { } v
                ? Results.Json(new JsonObject { ["Date"] = Str(v["Date"]), ["Value"] = Dec(v["Value"]) })
                : Error(404, "Nu aveți un voucher cultural"))).RequireToken(auth);
    }

    /// <summary>
    /// A template's fields from the property list that a payment or a template update sends.
    /// </summary>
    static JsonArray TemplateProperties(JsonNode props, string templateId, Func<int> next) =>
        new((props as JsonArray ?? new JsonArray()).Select(p => (JsonNode)new JsonObject
        {
            ["Id"] = Int(F(p, "id")) is > 0 and var id ? id : next(), ["PropId"] = Str(F(p, "propId")), ["PaymentTemplateId"] = templateId,
            ["DisplayName"] = Str(F(p, "displayName")), ["DisplayOrder"] = Int(F(p, "displayOrder")), ["DisplayOrderSpecified"] = Bool(F(p, "displayOrderSpecified")),
            ["IsVisible"] = Bool(F(p, "isVisible")), ["IsVisibleSpecified"] = Bool(F(p, "isVisibleSpecified")),
            ["Modifiable"] = Bool(F(p, "modifiable")), ["ModifiableSpecified"] = Bool(F(p, "modifiableSpecified")),
            ["Name"] = Str(F(p, "name")), ["Required"] = Bool(F(p, "required")), ["RequiredSpecified"] = Bool(F(p, "requiredSpecified")),
            ["Type"] = Str(F(p, "type")), ["Value"] = Str(F(p, "value")), ["CreatedAt"] = Now(),
        }).ToArray());

    static JsonArray ServiceOrders(JsonNode orders, Func<int> next) =>
        new((orders as JsonArray ?? new JsonArray()).Select(o => (JsonNode)new JsonObject
        {
            ["Id"] = Int(F(o, "id")) is > 0 and var id ? id : next(), ["ServiceId"] = Str(F(o, "serviceId")),
            ["ServiceName"] = Str(F(o, "serviceName")), ["Amount"] = Dec(F(o, "amount")),
        }).ToArray());

    /// <summary>
    /// Filters by the client's Query text and From/To dates ("yyyy-MM-dd HH:mm:ss"), newest first.
    /// </summary>
    static IEnumerable<JsonNode> History(IEnumerable<JsonNode> items, HttpRequest r, Func<JsonNode, string> dateOf, Func<JsonNode, JsonNode[]> texts)
    {
        DateTime? Bound(string key) => DateTime.TryParse(r.Query[key], Inv, DateTimeStyles.None, out var d) ? d : null;
        var from = Bound("From");
        var to = Bound("To");
        return items
            .Where(i => texts(i).Any(t => Matches(r.Query["Query"], t)))
            .Where(i => DateTime.TryParse(dateOf(i), Inv, DateTimeStyles.None, out var d) && (from == null || d >= from) && (to == null || d <= to))
            .OrderByDescending(dateOf, StringComparer.Ordinal);
    }

    /// <summary>
    /// One page as PaginatedList reads it. Without PageSize (or with 0) the page holds every item.
    /// </summary>
    static IResult Page(IEnumerable<JsonNode> items, HttpRequest r)
    {
        var all = items.ToList();
        var size = int.TryParse(r.Query["PageSize"], out var s) && s > 0 ? s : Math.Max(all.Count, 1);
        var number = int.TryParse(r.Query["PageNumber"], out var n) && n > 0 ? n : 1;
        var pages = (all.Count + size - 1) / size;
        string Link(int page) => page < 1 || page > pages ? null
            : r.Path + "?" + string.Join("&", r.Query.Where(q => q.Key != "PageNumber").Select(q => $"{q.Key}={q.Value}").Append($"PageNumber={page}"));
        return Results.Json(new JsonObject
        {
            ["PageNumber"] = number, ["PageSize"] = size, ["FirstPage"] = Link(1), ["LastPage"] = Link(pages),
            ["TotalPages"] = pages, ["TotalRecords"] = all.Count, ["NextPage"] = Link(number + 1), ["PreviousPage"] = Link(number - 1),
            ["Data"] = new JsonArray(all.Skip((number - 1) * size).Take(size).ToArray()),
        });
    }

    static JsonNode LocalityView(JsonNode l) => new JsonObject
    {
        ["LocalityId"] = (int)l["LocalityId"], ["LocalityIdSpecified"] = true, ["Name"] = Str(l["Name"]),
        ["ParentId"] = (int?)l["ParentId"] ?? 0, ["ParentIdSpecified"] = l["ParentId"] != null, ["StatisticCode"] = Str(l["StatisticCode"]),
    };

    /// <summary>
    /// Whether the text (or any language of a LocalizedObject) holds the query, ignoring case and diacritics.
    /// </summary>
    static bool Matches(string query, JsonNode text) =>
        string.IsNullOrWhiteSpace(query)
        || (text is JsonObject o ? o.Select(p => Str(p.Value)) : new[] { Str(text) })
            .Any(t => t != null && MPowerEndpoints.Fold(t).Contains(MPowerEndpoints.Fold(query.Trim())));

    static bool Same(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// A field of a request body, whatever the case the client wrote its name in.
    /// </summary>
    static JsonNode F(JsonNode node, string name) =>
        (node as JsonObject)?.FirstOrDefault(p => string.Equals(p.Key, name, StringComparison.OrdinalIgnoreCase)).Value;

    static string Str(JsonNode n) => n is JsonValue v ? (v.TryGetValue<string>(out var s) ? s : v.ToJsonString()) : null;

    static decimal Dec(JsonNode n) =>
        n is JsonValue v && v.TryGetValue<decimal>(out var d) ? d
        : decimal.TryParse(Str(n), NumberStyles.Number, Inv, out d) ? d : 0;

    static int? Int(JsonNode n) => int.TryParse(Str(n), NumberStyles.Integer, Inv, out var i) ? i : null;

    static bool Bool(JsonNode n) => n is JsonValue v && (v.TryGetValue<bool>(out var b) ? b : Str(n) == "true");

    static string Now() => DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss", Inv);

    static string Base(HttpRequest r) => $"{r.Scheme}://{r.Host}";

    static JsonNode Without(JsonNode node, params string[] names)
    {
        var copy = node.DeepClone().AsObject();
        foreach (var name in names)
            copy.Remove(name);
        return copy;
    }

    static IResult Error(int status, string message) => Results.Json(new JsonObject { ["message"] = message }, statusCode: status);

    static string Enc(string text) => WebUtility.HtmlEncode(text);

    static IResult Html(int status, string title, string body) => MPowerEndpoints.Page(Enc(title), $"<h1>{Enc(title)}</h1>{body}", status);

    /// <summary>
    /// Replaces each seeded "today-N" or "today-N:format" string by that date.
    /// </summary>
    static void ResolveDates(JsonNode node)
    {
        var children = node is JsonObject o ? o.Select(p => p.Value) : node as JsonArray ?? Enumerable.Empty<JsonNode>();
        foreach (var child in children.ToList())
        {
            if (child is JsonValue v && v.TryGetValue<string>(out var s) && Regex.Match(s, @"^today([+-]\d+)(?::(.+))?$") is { Success: true } m)
                child.ReplaceWith(DateTime.Today.AddDays(int.Parse(m.Groups[1].Value, Inv)).AddHours(10)
                    .ToString(m.Groups[2].Success ? m.Groups[2].Value : "yyyy-MM-ddTHH:mm:ss", Inv));
            else if (child != null)
                ResolveDates(child);
        }
    }

    /// <summary>
    /// The invoice (or, once paid, its receipt) as a one-page PDF in Helvetica; diacritics are dropped,
    /// as the standard font's encoding lacks them.
    /// </summary>
    static byte[] Pdf(JsonNode inv, string provider, string serviceProvider)
    {
        var paid = (int)inv["Status"] == Paid;
        var lines = new List<(int Size, string Text)>
        {
            (16, paid ? "Chitanta de plata" : "Nota de plata"),
            (11, ""),
            (11, $"Nr. factura: {Str(inv["InvoiceID"])}"),
            (11, $"Cheia comenzii: {Str(inv["OrderKey"])}"),
            (11, $"Serviciul: {Str(inv["Reason"])}"),
            (11, $"Prestatorul: {serviceProvider}"),
            (11, $"Platitor: {Str(inv["CustomerName"])} ({Str(inv["CustomerID"])})"),
            (11, $"Emisa la: {Str(inv["IssuedAt"])?.Replace('T', ' ')}"),
        };
        if (paid)
            lines.Add((11, $"Achitata la: {Str(inv["PaidAt"])?.Replace('T', ' ')} prin {provider}, plata {Str(inv["PaymentID"])}"));
        lines.Add((11, ""));
        foreach (var line in inv["Lines"].AsArray())
            lines.Add((11, $"{Str(line["Reason"])} ({Str(line["DestinationAccount"]?["BankAccount"])}): {Dec(line["Amount"]).ToString("0.00", Inv)} {Str(inv["Currency"])}"));
        foreach (var property in inv["Properties"].AsArray())
            lines.Add((11, $"{Str(property["DisplayName"])}: {Str(property["Value"])}"));
        lines.Add((11, ""));
        lines.Add((13, $"Total: {Dec(inv["TotalAmount"]).ToString("0.00", Inv)} {Str(inv["Currency"])}"));

        var content = new StringBuilder("BT\n50 790 Td\n");
        foreach (var (size, text) in lines)
            content.Append($"/F1 {size} Tf ({PdfDocument.Text(text ?? "")}) Tj 0 -{size + 8} Td\n");
        content.Append("ET");
        return PdfDocument.OnePage(content);
    }
}
