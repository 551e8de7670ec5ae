// Stand-in for the remote endpoints that the MyData part calls: the state registers' records of the
// signed-in citizen (Data/mydata.json, "persons" keyed by IDNP), filtered by the periods the client
// sends, plus the pension estimate and the fiscal debts' payment steps.
using System.Globalization;
using System.Text.Json.Nodes;

namespace ZALREVIA.Backend.Endpoints;

public static class MyDataEndpoints
{
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
    static readonly NumberFormatInfo Lei = new() { NumberGroupSeparator = " ", NumberDecimalSeparator = "," };

    public record PreprocessBody(string PersonalCode, string MPayOrderKey, List<string> BankAccounts);
    public record DebtPaymentBody(string PersonalCode, string MPayOrderKey, string EcoCode);

    public static void MapMyData(this WebApplication app, DataStore store, Auth auth)
    {
        var root = store["mydata"];

        // The seeded records of the token's citizen; a citizen with none gets an empty record set.
        JsonObject Person(HttpContext ctx) =>
            root["persons"][auth.SessionOf(ctx).Idnp] as JsonObject ?? new JsonObject();

        // A list answer as DataResult<T>: { data, updatedAt }. forceUpdate=True re-reads the
        // register, so that section's updatedAt becomes now.
        IResult Data(HttpContext ctx, JsonObject person, string section, JsonNode data)
        {
            lock (store.Sync)
            {
                if (Flag(ctx, "forceUpdate"))
                {
                    person["refreshedAt"] ??= new JsonObject();
                    person["refreshedAt"][section] = DateTime.Now.ToString("s", Inv);
                }
                var updatedAt = (string)person["refreshedAt"]?[section] ?? (string)person["updatedAt"];
                return Results.Json(new JsonObject { ["data"] = data, ["updatedAt"] = updatedAt });
            }
        }

        JsonArray Copy(JsonObject person, string name, Func<JsonNode, bool> keep = null, Func<JsonNode, DateTime> order = null)
        {
            lock (store.Sync)
            {
                var items = (person[name] as JsonArray ?? new JsonArray()).Where(n => keep == null || keep(n));
                if (order != null)
                    items = items.OrderByDescending(order);
                return new JsonArray(items.Select(n => n.DeepClone()).ToArray());
            }
        }

        app.MapGet("/v2/social-security", (HttpContext ctx) =>
        {
            var person = Person(ctx);
            var (from, to) = Period(ctx);
            // A monthly record counts when its month overlaps the asked period.
            var records = Copy(person, "socialSecurity", r =>
            {
                var start = new DateTime((int)r["year"], (int)r["month"], 1);
                return start.AddMonths(1).AddTicks(-1) >= from && start <= to;
            }, r => new DateTime((int)r["year"], (int)r["month"], 1));
            foreach (var r in records)
            {
                r["period"] = $"{(int)r["month"]:00}.{(int)r["year"]}";
                r["displayAmount"] = ((decimal)r["calculatedContributions"]).ToString("N2", Lei) + " MDL";
            }
            return Data(ctx, person, "socialSecurity", records);
        }).RequireToken(auth);

        app.MapGet("/v2/pension-quantum", (HttpContext ctx) =>
        {
            var q = ctx.Request.Query;
            if (!double.TryParse(q["CompletedContributionPriod"], NumberStyles.Float, Inv, out var until1999)
                || !double.TryParse(q["PotentialContributionPeriod"], NumberStyles.Float, Inv, out var potential)
                || !int.TryParse(q["PotentialMonthlyIncome"], NumberStyles.Integer, Inv, out var potentialIncome))
                return Results.BadRequest();
            var person = Person(ctx);
            if (until1999 < 0 || potential < 0 || potentialIncome < 0)
                return Results.Json(new JsonObject { ["errorCode"] = 2, ["errorText"] = "Datele introduse nu sunt valide: valorile nu pot fi negative." });
            if (person["birthDate"] == null)
                return Results.Json(new JsonObject { ["errorCode"] = 3, ["errorText"] = "Nu există date despre contribuțiile Dvs. la bugetul asigurărilor sociale." });

            // Insured months after 1999: the older months the register summarises, then one month per
            // recorded (year, month) with the incomes of all employers of that month added up.
            double before, beforeIncome;
            Dictionary<(int, int), double> months;
            lock (store.Sync)
            {
                before = (double)person["pension"]["monthsAfter1999BeforeRecords"];
                beforeIncome = (double)person["pension"]["averageIncomeBeforeRecords"];
                months = (person["socialSecurity"] as JsonArray ?? new JsonArray())
                    .GroupBy(r => ((int)r["year"], (int)r["month"]))
                    .ToDictionary(g => g.Key, g => g.Sum(r => (double)r["insuredIncome"]));
            }
            var insuredMonths = before + months.Count + potential * 12;
            var average = insuredMonths == 0 ? 0
                : (before * beforeIncome + months.Values.Sum() + potential * 12 * potentialIncome) / insuredMonths;
            var after1999 = Math.Round((before + months.Count) / 12, 2);
            var total = Math.Round(until1999 + after1999 + potential, 2);
            var result = new JsonObject
            {
                ["errorCode"] = 0,
                ["errorText"] = null,
                ["pensionDate"] = DateTime.Parse((string)person["birthDate"], Inv).AddYears(RetirementAge).ToString("s", Inv),
                ["totalContributionPeriod"] = total,
                ["averageMonthlyIncome"] = Math.Round(average, 2),
                ["contributionPeriod"] = after1999,
                // The old-age pension: 1.35 % of the average insured income for each year of contributions.
                ["pensionQuantum"] = Math.Round(0.0135 * average * total, 2),
            };
            if (total < MinimumContributionYears)
            {
                result["errorCode"] = 1;
                result["errorText"] = $"Stagiul total de cotizare ({total.ToString("0.##", Inv)} ani) este mai mic decât stagiul minim de {MinimumContributionYears} ani necesar pentru pensia pentru limită de vârstă.";
                result["pensionQuantum"] = 0;
            }
            return Results.Json(result);
        }).RequireToken(auth);

        app.MapGet("/v2/fiscal-situation/consolidated-fiscal-situation", (HttpContext ctx) =>
        {
            var person = Person(ctx);
            Settle(store, person);
            var data = new JsonObject();
            foreach (var text in ctx.Request.Query["Years"])
            {
                if (!int.TryParse(text, NumberStyles.Integer, Inv, out var year))
                    return Results.BadRequest();
                lock (store.Sync)
                    data[text] = FiscalYear(person, year);
            }
            return Data(ctx, person, "fiscal", data);
        }).RequireToken(auth);

        app.MapGet("/v1/fiscal-situation/get-debt-invoice", (HttpContext ctx) =>
        {
            var person = Person(ctx);
            Settle(store, person);
            lock (store.Sync)
            {
                var debts = UnpaidTaxes(person).Select(t => t.Tax)
                    .GroupBy(t => ((int)t["budgetCode"], (int)t["ecoCode"]))
                    .Select(g => (JsonNode)new JsonObject
                    {
                        ["budgetCode"] = g.Key.Item1,
                        ["ecoCode"] = g.Key.Item2,
                        ["ecoCodeSpecified"] = true,
                        ["debtRegions"] = new JsonArray(g.GroupBy(t => (string)t["cuatmCode"]).Select(r => (JsonNode)new JsonObject
                        {
                            ["cuatmCode"] = r.Key,
                            ["debtObligations"] = new JsonArray(r.SelectMany(Obligations)
                                .GroupBy(o => (o.Type, o.Iban))
                                .Select(o => (JsonNode)new JsonObject
                                {
                                    ["obligationType"] = o.Key.Type,
                                    ["debtSum"] = o.Sum(d => d.Sum),
                                    ["iban"] = o.Key.Iban,
                                }).ToArray()),
                        }).ToArray()),
                        ["totalDebt"] = g.Sum(TaxDebt),
                    }).ToArray();
                return Results.Json(new JsonObject
                {
                    ["mPayOrderKey"] = DebtInvoiceKey(auth.SessionOf(ctx).Idnp, person),
                    ["debts"] = new JsonArray(debts),
                });
            }
        }).RequireToken(auth);

        // Prepares the MPay order for the chosen treasury accounts of the current debt invoice: the
        // order (its key, items and amount) is kept in fiscal.orders for the payment to settle.
        app.MapPost("/v1/fiscal-situation/get-preprocess-debt-invoice", (HttpContext ctx, PreprocessBody body) =>
        {
            var session = auth.SessionOf(ctx);
            if (body == null || body.BankAccounts == null)
                return Results.BadRequest();
            if (!string.IsNullOrEmpty(body.PersonalCode) && body.PersonalCode != session.Idnp)
                return Results.StatusCode(StatusCodes.Status403Forbidden);
            var person = Person(ctx);
            lock (store.Sync)
            {
                if (body.MPayOrderKey != DebtInvoiceKey(session.Idnp, person))
                    return Results.Json(new JsonObject { ["mPayOrderKey"] = body.MPayOrderKey, ["isReadyMpay"] = false });
                var items = UnpaidTaxes(person)
                    .Where(t => body.BankAccounts.Contains((string)t.Tax["iban"]))
                    .Select(t => (JsonNode)new JsonObject
                    {
                        ["year"] = t.Year,
                        ["ecoCode"] = (int)t.Tax["ecoCode"],
                        ["iban"] = (string)t.Tax["iban"],
                        ["amount"] = TaxDebt(t.Tax),
                        ["paid"] = false,
                    }).ToArray();
                if (items.Length == 0)
                    return Results.Json(new JsonObject { ["mPayOrderKey"] = body.MPayOrderKey, ["isReadyMpay"] = false });
                var orders = person["fiscal"]["orders"].AsArray();
                var key = $"MF{DateTime.Now:yyyyMMdd}{orders.Count + 1:000000}";
                orders.Add(new JsonObject
                {
                    ["mPayOrderKey"] = key,
                    ["debtInvoiceKey"] = body.MPayOrderKey,
                    ["amount"] = items.Sum(i => (decimal)i["amount"]),
                    ["status"] = "pending",
                    ["items"] = new JsonArray(items),
                    ["ecoCodes"] = new JsonArray(),
                });
                return Results.Json(new JsonObject { ["mPayOrderKey"] = key, ["isReadyMpay"] = true });
            }
        }).RequireToken(auth);

        // Adds one economic code of the debts to a prepared order: the order's taxes of that code are
        // what its payment (in the Payments screens, as an MPay invoice) settles.
        app.MapPost("/v1/fiscal-situation/add-debt-payment", (HttpContext ctx, DebtPaymentBody body) =>
        {
            var session = auth.SessionOf(ctx);
            if (body == null || !int.TryParse(body.EcoCode, NumberStyles.Integer, Inv, out var ecoCode))
                return Results.BadRequest();
            if (!string.IsNullOrEmpty(body.PersonalCode) && body.PersonalCode != session.Idnp)
                return Results.StatusCode(StatusCodes.Status403Forbidden);
            var person = Person(ctx);
            lock (store.Sync)
            {
                var order = (person["fiscal"]?["orders"] as JsonArray ?? new JsonArray())
                    .FirstOrDefault(o => (string)o["mPayOrderKey"] == body.MPayOrderKey);
                if (order == null)
                    return Results.NotFound();
                if ((string)order["status"] != "pending" || !order["items"].AsArray().Any(i => (int)i["ecoCode"] == ecoCode))
                    return Results.BadRequest();
                var ecoCodes = order["ecoCodes"].AsArray();
                if (!ecoCodes.Any(c => (int)c == ecoCode))
                    ecoCodes.Add(ecoCode);
                return Results.Json(new JsonObject
                {
                    ["mPayOrderKey"] = body.MPayOrderKey,
                    ["ecoCodes"] = ecoCodes.DeepClone(),
                    ["subjectId"] = session.Idnp,
                });
            }
        }).RequireToken(auth);

        app.MapGet("/v2/real-estate", (HttpContext ctx) =>
        {
            var person = Person(ctx);
            var items = Copy(person, "realEstate");
            foreach (var item in items)
                item["hasInterdictionsText"] = (bool)item["hasInterdictions"] ? "Da" : "Nu";
            return Data(ctx, person, "realEstate", items);
        }).RequireToken(auth);

        app.MapGet("/v2/vehicles", (HttpContext ctx) =>
        {
            var person = Person(ctx);
            var items = Copy(person, "vehicles");
            // The technical inspection is valid until its end date.
            foreach (var report in items.Select(v => v["technicalVerificationReport"]).Where(r => r != null))
                report["isAvailable"] = Date(report["to"]) >= DateTime.Now;
            return Data(ctx, person, "vehicles", items);
        }).RequireToken(auth);

        app.MapGet("/v2/border-crossing", (HttpContext ctx) =>
        {
            var person = Person(ctx);
            var (from, to) = Period(ctx);
            return Data(ctx, person, "borderCrossings",
                Copy(person, "borderCrossings", c => Date(c["crossingDate"]) >= from && Date(c["crossingDate"]) <= to, c => Date(c["crossingDate"])));
        }).RequireToken(auth);

        app.MapGet("/v2/pledges", (HttpContext ctx) => Data(ctx, Person(ctx), "pledges", Copy(Person(ctx), "pledges"))).RequireToken(auth);

        app.MapGet("/v2/permits", (HttpContext ctx) =>
        {
            var person = Person(ctx);
            var items = Copy(person, "permits");
            foreach (var permit in items)
            {
                var expired = Date(permit["validTo"]) < DateTime.Today;
                permit["isExpired"] = expired;
                permit["status"] = expired ? "Expirat" : "Valabil";
            }
            return Data(ctx, person, "permits", items);
        }).RequireToken(auth);

        app.MapGet("/v2/dossiers", (HttpContext ctx) => Data(ctx, Person(ctx), "dossiers", Copy(Person(ctx), "dossiers"))).RequireToken(auth);

        app.MapGet("/v2/businesses", (HttpContext ctx) => Data(ctx, Person(ctx), "businesses", Copy(Person(ctx), "businesses"))).RequireToken(auth);

        // Minor children only; each with its vaccine doses and whether every dose of the national
        // calendar due by its age was given.
        app.MapGet("/v2/children", (HttpContext ctx) =>
        {
            var person = Person(ctx);
            var children = Copy(person, "children", c => Date(c["birthDate"]).AddYears(18) > DateTime.Today);
            foreach (var child in children)
            {
                var born = Date(child["birthDate"]);
                var doses = child["medicalStatus"]["vaccines"].AsArray();
                child["fullname"] = $"{child["firstname"]} {child["lastname"]}";
                child["isVaccinated"] = root["vaccinationCalendar"].AsArray()
                    .Where(d => born.AddMonths((int)d["ageMonths"]) <= DateTime.Today)
                    .All(d => doses.Any(v => (string)v["vaccineName"] == (string)d["vaccineName"] && (int)v["vaccineDoses"] == (int)d["dose"]));
                // An identity document past its expiry date has the register's status 9 (expired).
                foreach (var document in child["identityDocuments"].AsArray())
                    if (Date(document["expirationDate"]) < DateTime.Today)
                        document["status"] = 9;
            }
            return Data(ctx, person, "children", children);
        }).RequireToken(auth);

        app.MapGet("/v2/contraventions", (HttpContext ctx) =>
        {
            var person = Person(ctx);
            var (from, to) = Period(ctx);
            var items = Copy(person, "contraventions", c => Date(c["date"]) >= from && Date(c["date"]) <= to, c => Date(c["date"]));
            foreach (var fine in items)
            {
                // Half of the fine settles it when paid within 72 hours of the report.
                var amount = (decimal)fine["amount"];
                var paid = (decimal)fine["paidAmount"];
                var halfDeadline = Date(fine["date"]).AddHours(72);
                var isPaid = paid >= amount || (paid >= amount / 2 && fine["paymentDate"] != null && Date(fine["paymentDate"]) <= halfDeadline);
                fine["isPaid"] = isPaid;
                fine["status"] = isPaid ? "Achitată" : "Neachitată";
                fine["amountDue"] = isPaid ? 0m : (DateTime.Now <= halfDeadline ? amount / 2 : amount) - paid;
                fine["halfAmountDeadline"] = halfDeadline.ToString("s", Inv);
            }
            return Data(ctx, person, "contraventions", items);
        }).RequireToken(auth);

        // Inspections of one of the citizen's companies in a year: performed ones have ended,
        // planned ones are in that year's control plan.
        IResult Controls(HttpContext ctx, bool planned)
        {
            var q = ctx.Request.Query;
            if (!int.TryParse(q["Year"], NumberStyles.Integer, Inv, out var year))
                return Results.BadRequest();
            var idno = (string)q["IDNO"];
            var person = Person(ctx);
            lock (store.Sync)
            {
                var business = (person["businesses"] as JsonArray ?? new JsonArray()).FirstOrDefault(b => (string)b["idno"] == idno);
                if (business == null)
                    return Results.StatusCode(StatusCodes.Status403Forbidden);
                var items = root["controls"].AsArray()
                    .Where(c => (string)c["idno"] == idno && Date(c["startDate"]).Year == year)
                    .Where(c => planned ? (bool)c["planned"] : Date(c["endDate"]) < DateTime.Today)
                    .OrderBy(c => Date(c["startDate"]))
                    .Select(c =>
                    {
                        var copy = c.DeepClone();
                        copy["companyName"] = (string)business["name"];
                        copy["performed"] = Date(c["endDate"]) < DateTime.Today;
                        return copy;
                    }).ToArray();
                person["refreshedAt"] ??= new JsonObject();
                if (Flag(ctx, "ForceUpdate"))
                    person["refreshedAt"]["controls"] = DateTime.Now.ToString("s", Inv);
                return Results.Json(new JsonObject
                {
                    ["data"] = new JsonArray(items),
                    ["updatedAt"] = (string)person["refreshedAt"]["controls"] ?? (string)person["updatedAt"],
                });
            }
        }

        app.MapGet("/v2/performed-controls", (HttpContext ctx) => Controls(ctx, false)).RequireToken(auth);
        app.MapGet("/v2/planned-controls", (HttpContext ctx) => Controls(ctx, true)).RequireToken(auth);
    }

    /// <summary>
    /// The MPay invoice of a prepared fiscal order, for the Payments endpoints, which know invoices
    /// by key: made (once) from the order's taxes of the economic codes added to it. Call it under
    /// store.Sync; null when no pending order has that key.
    /// </summary>
    public static JsonNode FiscalInvoice(DataStore store, string key)
    {
        foreach (var (idnp, person) in store["mydata"]["persons"].AsObject())
        {
            var order = (person["fiscal"]?["orders"] as JsonArray ?? new JsonArray()).FirstOrDefault(o => (string)o["mPayOrderKey"] == key);
            if (order == null || (string)order["status"] != "pending")
                continue;
            var ecoCodes = order["ecoCodes"].AsArray().Select(c => (int)c).ToList();
            var lines = order["items"].AsArray().Where(i => ecoCodes.Contains((int)i["ecoCode"])).Select(i => (JsonNode)new JsonObject
            {
                ["LineID"] = (string)i["iban"],
                ["Reason"] = $"{TaxName(person, i)} ({(int)i["year"]})",
                ["Amount"] = (decimal)i["amount"],
            }).ToArray();
            if (lines.Length == 0)
                return null;
            var total = lines.Sum(l => (decimal)l["Amount"]);
            var invoice = new JsonObject
            {
                ["InvoiceID"] = key, ["OrderKey"] = key, ["ServiceID"] = "SFS-DEBT", ["Reason"] = "Achitarea datoriilor fiscale",
                ["Status"] = 0, ["IssuedAt"] = DateTime.Now.ToString("s", Inv), ["DueDate"] = DateTime.Today.AddDays(30).ToString("s", Inv),
                ["TotalAmount"] = total, ["TotalAmountDue"] = total, ["Currency"] = "MDL",
                ["CustomerType"] = "1", ["CustomerID"] = idnp, ["CustomerName"] = (string)store["citizen"]["idnp"] == idnp ? $"{store["citizen"]["firstName"]} {store["citizen"]["lastName"]}" : "",
                ["Properties"] = new JsonArray(new JsonObject { ["Name"] = "idnp", ["DisplayName"] = "IDNP", ["Value"] = idnp, ["Type"] = "upid" }),
                ["Lines"] = new JsonArray(lines),
            };
            store["payments"]["invoices"].AsArray().Add(invoice);
            return invoice;
        }
        return null;
    }

    static string TaxName(JsonNode person, JsonNode item) =>
        (string)person["fiscal"]["years"][((int)item["year"]).ToString(Inv)]["taxes"].AsArray()
            .First(t => (int)t["ecoCode"] == (int)item["ecoCode"] && (string)t["iban"] == (string)item["iban"])["name"];

    /// <summary>
    /// Settles the orders whose MPay invoice was paid: their taxes of the added economic codes
    /// become paid, so the debt invoice and the fiscal years show them settled.
    /// </summary>
    static void Settle(DataStore store, JsonNode person)
    {
        lock (store.Sync)
        {
            foreach (var order in person["fiscal"]?["orders"] as JsonArray ?? new JsonArray())
            {
                var invoice = store["payments"]["invoices"].AsArray().FirstOrDefault(i => (string)i["OrderKey"] == (string)order["mPayOrderKey"]);
                if ((string)order["status"] != "pending" || invoice == null || (int)invoice["Status"] != 2)
                    continue;
                var ecoCodes = order["ecoCodes"].AsArray().Select(c => (int)c).ToList();
                foreach (var item in order["items"].AsArray().Where(i => ecoCodes.Contains((int)i["ecoCode"])))
                {
                    var tax = person["fiscal"]["years"][((int)item["year"]).ToString(Inv)]["taxes"].AsArray()
                        .First(t => (int)t["ecoCode"] == (int)item["ecoCode"] && (string)t["iban"] == (string)item["iban"]);
                    tax["paid"] = (decimal)tax["calculated"];
                    tax["penalty"] = 0m;
                    item["paid"] = true;
                    person["fiscal"]["payments"].AsArray().Add(new JsonObject
                    {
                        ["mPayOrderKey"] = (string)order["mPayOrderKey"],
                        ["year"] = (int)item["year"],
                        ["ecoCode"] = (int)item["ecoCode"],
                        ["amount"] = (decimal)item["amount"],
                        ["paidAt"] = (string)invoice["PaidAt"],
                    });
                }
                order["status"] = "paid";
                person["fiscal"]["debtInvoiceVersion"] = (int)person["fiscal"]["debtInvoiceVersion"] + 1;
            }
        }
    }

    const int RetirementAge = 63;
    const int MinimumContributionYears = 15;

    static bool Flag(HttpContext ctx, string name) =>
        bool.TryParse(ctx.Request.Query[name], out var value) && value;

    static DateTime Date(JsonNode node) => DateTime.Parse((string)node, Inv);

    /// <summary>
    /// The From/To of the query ("yyyy-MM-dd" or "yyyy-MM-dd HH:mm:ss"); a bare To date covers its
    /// whole day, and a missing bound leaves that side open.
    /// </summary>
    static (DateTime, DateTime) Period(HttpContext ctx)
    {
        var q = ctx.Request.Query;
        var from = DateTime.TryParse(q["From"], Inv, DateTimeStyles.None, out var f) ? f : DateTime.MinValue;
        var to = DateTime.TryParse(q["To"], Inv, DateTimeStyles.None, out var t) ? t : DateTime.MaxValue;
        if (to != DateTime.MaxValue && to.TimeOfDay == TimeSpan.Zero)
            to = to.AddDays(1).AddTicks(-1);
        return (from, to);
    }

    static decimal TaxDebt(JsonNode tax) =>
        Math.Max(0, (decimal)tax["calculated"] - (decimal)tax["paid"]) + (decimal)tax["penalty"];

    static IEnumerable<(int Year, JsonNode Tax)> UnpaidTaxes(JsonNode person) =>
        (person["fiscal"]?["years"] as JsonObject ?? new JsonObject())
            .SelectMany(y => y.Value["taxes"].AsArray().Select(t => (int.Parse(y.Key, Inv), t)))
            .Where(t => TaxDebt(t.Item2) > 0);

    /// <summary>
    /// The tax still due (obligation type 1) and the late-payment increase (type 2) of one tax.
    /// </summary>
    static IEnumerable<(int Type, decimal Sum, string Iban)> Obligations(JsonNode tax)
    {
        var principal = Math.Max(0, (decimal)tax["calculated"] - (decimal)tax["paid"]);
        if (principal > 0)
            yield return (1, principal, (string)tax["iban"]);
        if ((decimal)tax["penalty"] > 0)
            yield return (2, (decimal)tax["penalty"], (string)tax["iban"]);
    }

    /// <summary>
    /// The key of the debt invoice; it changes whenever a payment changes the debts.
    /// </summary>
    static string DebtInvoiceKey(string idnp, JsonNode person) =>
        $"DI{idnp}-{(int?)person["fiscal"]?["debtInvoiceVersion"] ?? 0}";

    /// <summary>
    /// One year of the consolidated fiscal situation, with totals worked out from its incomes and
    /// taxes; a year without records gives zeros.
    /// </summary>
    static JsonObject FiscalYear(JsonNode person, int year)
    {
        var seed = person["fiscal"]?["years"]?[year.ToString(Inv)];
        var incomes = seed?["incomes"] as JsonArray ?? new JsonArray();
        var taxes = seed?["taxes"] as JsonArray ?? new JsonArray();
        return new JsonObject
        {
            ["year"] = year,
            ["incomings"] = incomes.Sum(i => (decimal)i["amount"]),
            ["taxesCalculated"] = taxes.Sum(t => (decimal)t["calculated"]),
            ["taxesPaid"] = taxes.Sum(t => (decimal)t["paid"]),
            ["debts"] = taxes.Sum(TaxDebt),
            ["incomes"] = incomes.DeepClone(),
            ["taxes"] = new JsonArray(taxes.Select(t => (JsonNode)new JsonObject
            {
                ["ecoCode"] = (int)t["ecoCode"],
                ["name"] = (string)t["name"],
                ["calculated"] = (decimal)t["calculated"],
                ["paid"] = (decimal)t["paid"],
                ["debt"] = TaxDebt(t),
            }).ToArray()),
        };
    }
}
