// Stand-in for the remote endpoints that the Compensation part calls: the energy compensation
// claims of the citizen's companies (Data/compensation.json), checked against the companies'
// eligibility and bank accounts in Data/citizen.json.
using System.Globalization;
using System.Text.Json.Nodes;

namespace ZALREVIA.Backend.Endpoints;

public static class CompensationEndpoints
{
    public record InvoiceRef(string CustomerNumber, string InvoiceNumber);
    public record FileBody(string FileName, string FileType, string FileContent);
    public record CustomInvoiceBody(string InvoiceNumber, string CustomerNumber, DateTime IssueDate, double Amount, string VoltageType, string Provider, FileBody File);
    public record ClaimBody(string RequestorFirstName, string RequestorLastName, string RequestorCompanyName, string RequestorIdnp,
        string RequestorIdno, string RequestorEmail, string RequestorPhone, bool RequestorConsent, DateTime RequestedDate, bool OtherAid,
        string AidAmount, string Iban, string BankCode, List<CustomInvoiceBody> CustomInvoices, List<InvoiceRef> DefaultInvoices);
    public record StatusFilter(List<string> IdnoList);
    public record StatusBody(int Page, int PageSize, int SortDirection, string Keyword, List<string> SearchableColumns, StatusFilter Filter);

    /// <summary>
    /// A rejected claim (status 4) frees its invoices for a new claim.
    /// </summary>
    const int Registered = 1, Rejected = 4;

    static readonly string[] TextColumns = { "requestNumber", "requestorCompanyName", "iban" };

    public static void MapCompensation(this WebApplication app, DataStore store, Auth auth)
    {
        var root = store["compensation"];
        JsonArray Applications() => root["applications"].AsArray();

        // The companies of the token's citizen (Data/citizen.json).
        IEnumerable<JsonNode> Companies(HttpContext ctx) =>
            (string)auth.Citizen["idnp"] == auth.SessionOf(ctx).Idnp
                ? auth.Citizen["companies"]?.AsArray() ?? new JsonArray()
                : Enumerable.Empty<JsonNode>();

        JsonNode Company(HttpContext ctx, string idno) => Companies(ctx).FirstOrDefault(c => (string)c["idno"] == idno);

        // The claims of the asked companies that are the citizen's, filtered by the keyword in the
        // searchable columns (all text columns when none is named), sorted by date (0 ascending,
        // 1 descending) and paged.
        app.MapPost("/v1/fod/verify-request-status", (HttpContext ctx, StatusBody body) =>
        {
            if (body == null || body.PageSize <= 0 || body.Page < 0)
                return Results.BadRequest();
            var idnos = (body.Filter?.IdnoList ?? new List<string>()).Where(i => Company(ctx, i) != null).ToHashSet();
            var named = (body.SearchableColumns ?? new List<string>())
                .Select(c => TextColumns.FirstOrDefault(t => string.Equals(t, c?.Trim(), StringComparison.OrdinalIgnoreCase)))
                .Where(c => c != null).ToArray();
            var columns = named.Length > 0 ? named : TextColumns;
            lock (store.Sync)
            {
                var found = Applications()
                    .Where(a => idnos.Contains((string)a["requestorIdno"]))
                    .Where(a => string.IsNullOrWhiteSpace(body.Keyword)
                        || columns.Any(c => ((string)a[c] ?? "").Contains(body.Keyword.Trim(), StringComparison.OrdinalIgnoreCase)));
                found = body.SortDirection == 1
                    ? found.OrderByDescending(a => DateTime.Parse((string)a["requestedDate"], CultureInfo.InvariantCulture))
                    : found.OrderBy(a => DateTime.Parse((string)a["requestedDate"], CultureInfo.InvariantCulture));
                var all = found.ToList();
                return Results.Json(new JsonObject
                {
                    ["items"] = new JsonArray(all.Skip(body.Page * body.PageSize).Take(body.PageSize).Select(a => (JsonNode)new JsonObject
                    {
                        ["requestNumber"] = (string)a["requestNumber"],
                        ["requestorCompanyName"] = (string)a["requestorCompanyName"],
                        ["iban"] = (string)a["iban"],
                        ["status"] = (int)a["status"],
                        ["statusName"] = (string)root["statuses"][((int)a["status"]).ToString(CultureInfo.InvariantCulture)],
                        ["statusReason"] = (string)a["statusReason"],
                        ["requestedDate"] = (string)a["requestedDate"],
                        ["calculatedCompensation"] = (decimal)a["calculatedCompensation"],
                        ["invoices"] = a["invoices"].DeepClone(),
                    }).ToArray()),
                    ["total"] = all.Count,
                });
            }
        }).RequireToken(auth);

        app.MapGet("/v1/fod/get-bank-accounts", (HttpContext ctx, string idno) =>
        {
            var company = Company(ctx, idno);
            return company == null
                ? Results.StatusCode(StatusCodes.Status403Forbidden)
                : Results.Json(company["bankAccounts"]?.DeepClone() ?? new JsonArray());
        }).RequireToken(auth);

        // Files a claim for an eligible company of the citizen; the compensation is the invoices'
        // consumption (kWh) times the provider's rate for the voltage.
        app.MapPost("/v1/fod/create-request", (HttpContext ctx, ClaimBody body) =>
        {
            if (body == null)
                return Results.BadRequest();
            IResult Refuse(string error, string message, IEnumerable<string> invoices = null) =>
                Results.Json(new JsonObject
                {
                    ["success"] = false,
                    ["message"] = message,
                    ["error"] = error,
                    ["invoices"] = new JsonArray((invoices ?? Enumerable.Empty<string>()).Select(i => (JsonNode)i).ToArray()),
                }, statusCode: StatusCodes.Status400BadRequest);

            if (!body.RequestorConsent)
                return Refuse("RequestorConsent_Error", "Lipsește acordul solicitantului.");
            var company = Company(ctx, body.RequestorIdno);
            if (company == null || (bool?)company["compensation"]?["eligible"] != true)
                return Refuse("NotEligibleError_Error", "Întreprinderea nu este eligibilă pentru compensație.");
            if (string.IsNullOrWhiteSpace(body.Iban))
                return Refuse("IBAN field required", "Contul IBAN este obligatoriu.");
            if (string.IsNullOrWhiteSpace(body.BankCode))
                return Refuse("BankCode field required", "Codul băncii este obligatoriu.");

            var defaults = body.DefaultInvoices ?? new List<InvoiceRef>();
            var customs = body.CustomInvoices ?? new List<CustomInvoiceBody>();
            var offered = company["compensation"]["invoices"]?.AsArray() ?? new JsonArray();
            var invalid = defaults.Where(d => !offered.Any(o => (string)o["invoiceNumber"] == d.InvoiceNumber && (string)o["customerNumber"] == d.CustomerNumber))
                .Select(d => d.InvoiceNumber).ToList();
            if (invalid.Count > 0)
                return Refuse("Invalid_Default_Invoice", "Factura nu figurează printre facturile întreprinderii.", invalid);
            var numbers = defaults.Select(d => d.InvoiceNumber).Concat(customs.Select(c => c.InvoiceNumber)).ToList();
            if (numbers.Count == 0)
                return Refuse("NoInvoices_Error", "Cererea nu conține nicio factură.");
            var repeated = numbers.GroupBy(n => n?.Trim(), StringComparer.OrdinalIgnoreCase).Where(g => g.Count() > 1).Select(g => g.Key).ToList();
            if (repeated.Count > 0)
                return Refuse("DuplicateInvoiceNumber_Error", "Aceeași factură este indicată de mai multe ori.", repeated);
            var period = root["period"];
            var from = DateTime.Parse((string)period["from"], CultureInfo.InvariantCulture);
            var to = DateTime.Parse((string)period["to"], CultureInfo.InvariantCulture);
            var outside = customs.Where(c => c.IssueDate < from || c.IssueDate > to).Select(c => c.InvoiceNumber).ToList();
            if (outside.Count > 0)
                return Refuse("Invalid_Time_Range", $"Factura nu este emisă în perioada {from:dd.MM.yyyy} - {to:dd.MM.yyyy}.", outside);

            decimal? Rate(string provider, string voltage) => (decimal?)root["tariffs"].AsArray().FirstOrDefault(t =>
                string.Equals((string)t["provider"], provider?.Trim(), StringComparison.OrdinalIgnoreCase)
                && string.Equals((string)t["voltageType"], voltage?.Trim(), StringComparison.OrdinalIgnoreCase))?["compensationPerKwh"];
            var unpriced = customs.Where(c => Rate(c.Provider, c.VoltageType) == null).Select(c => c.InvoiceNumber).ToList();
            if (unpriced.Count > 0)
                return Refuse("Provider or Tariff not found", "Furnizorul sau tariful nu a fost găsit.", unpriced);

            lock (store.Sync)
            {
                var claimed = Applications().Where(a => (int)a["status"] != Rejected)
                    .SelectMany(a => a["invoices"].AsArray()).Select(i => (string)i["invoiceNumber"])
                    .Intersect(numbers, StringComparer.OrdinalIgnoreCase).ToList();
                if (claimed.Count > 0)
                    return Refuse("UniqueInvoiceNumber_Error", "Factura a fost deja inclusă într-o altă cerere.", claimed);

                var compensation = customs.Sum(c => (decimal)c.Amount * Rate(c.Provider, c.VoltageType).Value)
                    + defaults.Sum(d => root["providerInvoices"].AsArray().Where(p => (string)p["invoiceNumber"] == d.InvoiceNumber)
                        .Sum(p => (decimal)p["quantity"] * (Rate((string)p["provider"], (string)p["voltageType"]) ?? 0)));
                var sequence = Applications().Select(a => int.Parse(((string)a["requestNumber"])[^6..], CultureInfo.InvariantCulture)).DefaultIfEmpty().Max() + 1;
                var number = $"CMP-{DateTime.Now.Year}-{sequence:000000}";
                Applications().Add(new JsonObject
                {
                    ["requestNumber"] = number,
                    ["requestorIdnp"] = auth.SessionOf(ctx).Idnp,
                    ["requestorIdno"] = body.RequestorIdno,
                    ["requestorCompanyName"] = (string)company["name"],
                    ["requestorFirstName"] = body.RequestorFirstName,
                    ["requestorLastName"] = body.RequestorLastName,
                    ["requestorEmail"] = body.RequestorEmail,
                    ["requestorPhone"] = body.RequestorPhone,
                    ["otherAid"] = body.OtherAid,
                    ["aidAmount"] = body.AidAmount,
                    ["iban"] = body.Iban.Trim(),
                    ["bankCode"] = body.BankCode.Trim(),
                    ["status"] = Registered,
                    ["statusReason"] = null,
                    ["requestedDate"] = (body.RequestedDate == default ? DateTime.Now : body.RequestedDate).ToString("s", CultureInfo.InvariantCulture),
                    ["calculatedCompensation"] = Math.Round(compensation, 2),
                    ["invoices"] = new JsonArray(defaults.Select(d => (JsonNode)new JsonObject { ["customerNumber"] = d.CustomerNumber, ["invoiceNumber"] = d.InvoiceNumber })
                        .Concat(customs.Select(c => (JsonNode)new JsonObject { ["customerNumber"] = c.CustomerNumber, ["invoiceNumber"] = c.InvoiceNumber })).ToArray()),
                    ["files"] = new JsonArray(customs.Where(c => c.File?.FileName != null).Select(c => (JsonNode)new JsonObject
                    {
                        ["invoiceNumber"] = c.InvoiceNumber, ["fileName"] = c.File.FileName, ["fileType"] = c.File.FileType,
                    }).ToArray()),
                });
                return Results.Json(new JsonObject
                {
                    ["success"] = true,
                    ["message"] = $"Cererea {number} a fost înregistrată.",
                    ["error"] = null,
                    ["invoices"] = new JsonArray(numbers.Select(n => (JsonNode)n).ToArray()),
                });
            }
        }).RequireToken(auth);
    }
}
