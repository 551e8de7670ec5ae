// Stand-in for the remote endpoints that the EAppointments part calls: institutions with their
// locations and services, each service's calendar with the slots already taken, the citizen's
// appointments (book, confirm, cancel), and the public services agency's (ASP) providers, services,
// branches, free days and hours and bookings.
using System.Globalization;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using static ZALREVIA.Backend.Endpoints.MPowerEndpoints;

namespace ZALREVIA.Backend.Endpoints;

public static class EAppointmentsEndpoints
{
    // Appointment status: 0 awaiting confirmation, 1 confirmed, 2 rescheduled, 3 cancelled, 4 done;
    // the client lets 0-2 be cancelled. Slot times are wall-clock times written with "Z", as the
    // client sends and reads them; ASP times are written without an offset.
    static readonly string[] StatusNames = ["Neconfirmată", "Confirmată", "Reprogramată", "Anulată", "Finalizată"];

    public static void MapEAppointments(this WebApplication app, DataStore store, Auth auth)
    {
        var db = store["eappointments"];
        SeedDates.Resolve(db);
        var appointments = db["appointments"].AsArray();
        var asp = db["asp"];
        var aspAppointments = asp["appointments"].AsArray();

        JsonNode Location(string id) => db["locations"].AsArray().FirstOrDefault(l => (string)l["id"] == id);
        JsonNode ServiceAt(string calendarLocationId) =>
            db["services"].AsArray().FirstOrDefault(s => (string)s["calendarLocationId"] == calendarLocationId);
        bool Holiday(DateTime day) => db["holidays"].AsArray().Any(h => (string)h == day.ToString("MM-dd", CultureInfo.InvariantCulture));
        (DateTime First, DateTime Last) Range(JsonNode service) => (DateTime.Today.AddDays(1), DateTime.Today.AddDays(7 * (int)service["weeksAhead"]));
        bool Active(JsonNode a) => (int)a["status"] is 0 or 1 or 2;
        bool Mine(JsonNode a, HttpContext ctx) => a["attendees"].AsArray().Any(t => (string)t["userId"] == auth.SessionOf(ctx).Idnp);

        // The starts of one day's slots and how many people each may take.
        List<(DateTime Start, int Limit)> Slots(JsonNode service, DateTime day)
        {
            var slots = new List<(DateTime, int)>();
            if (Holiday(day))
                return slots;
            foreach (var interval in service["intervals"].AsArray().Where(i => i["workDays"].AsArray().Any(d => (int)d == (int)day.DayOfWeek)))
            {
                var end = day + Clock(interval["end"]);
                for (var start = day + Clock(interval["start"]); start.AddMinutes((int)service["slotDuration"]) <= end; start = start.AddMinutes((int)service["slotDuration"]))
                    slots.Add((start, (int)interval["appointmentsPerSlotLimit"]));
            }
            return slots;
        }

        int Booked(JsonNode service, DateTime start) => appointments.Count(a =>
            (string)a["calendarLocationId"] == (string)service["calendarLocationId"] && Active(a) && Wall((string)a["slot"]["start"]) == start);

        JsonObject AppointmentView(JsonNode a)
        {
            var view = a.DeepClone().AsObject();
            var service = ServiceAt((string)a["calendarLocationId"]);
            var location = Location((string)service["locationId"]);
            view["calendarName"] = service["serviceName"].DeepClone();
            view["serviceName"] = service["serviceName"].DeepClone();
            view["serviceDescription"] = service["serviceDescription"].DeepClone();
            view["serviceDocuments"] = service["serviceDocuments"].DeepClone();
            view["calendarLocationName"] = location["name"].DeepClone();
            view["locationAddress"] = (string)location["contact"]["fullAddress"];
            return view;
        }

        app.MapGet("/v1/list-of-institutions", () =>
            Json(new JsonArray(db["organizations"].AsArray().Where(o => (bool)o["isActive"]).Select(o => o.DeepClone()).ToArray())));

        app.MapGet("/v1/full-list-of-organizations-and-suborganizations", () => Json(new JsonObject
        {
            ["organizations"] = db["organizations"].DeepClone(),
            ["subOrganizations"] = db["locations"].DeepClone(),
        }));

        app.MapGet("/v1/list-of-locations", (string OrganizationId, int? PageNumber, int? PageSize) =>
        {
            var size = PageSize is > 0 ? PageSize.Value : 10;
            var page = Math.Max(0, PageNumber ?? 0);
            var all = db["locations"].AsArray().Where(l => string.IsNullOrEmpty(OrganizationId) || (string)l["organizationId"] == OrganizationId).ToList();
            return Json(new JsonObject
            {
                ["currentPage"] = page,
                ["pageSize"] = size,
                ["totalPages"] = (all.Count + size - 1) / size,
                ["totalCount"] = all.Count,
                ["items"] = new JsonArray(all.Skip(page * size).Take(size).Select(l => l.DeepClone()).ToArray()),
            });
        });

        app.MapGet("/v1/list-of-services/{subOrganisationId}", (string subOrganisationId) =>
        {
            if (Location(subOrganisationId) == null)
                return Detail("Locația nu a fost găsită.", 404);
            return Json(new JsonArray(db["services"].AsArray().Where(s => (string)s["locationId"] == subOrganisationId).Select(s => (JsonNode)new JsonObject
            {
                ["id"] = (string)s["serviceId"],
                ["serviceId"] = (string)s["serviceId"],
                ["serviceCode"] = (string)s["serviceCode"],
                ["calendarId"] = (string)s["calendarId"],
                ["calendarLocationId"] = (string)s["calendarLocationId"],
                ["serviceName"] = s["serviceName"].DeepClone(),
                ["serviceDescription"] = s["serviceDescription"].DeepClone(),
                ["serviceDocuments"] = s["serviceDocuments"].DeepClone(),
                ["slotDuration"] = (int)s["slotDuration"],
            }).ToArray()));
        });

        app.MapGet("/v1/calendar-location-config/{calendarLocationId}", (string calendarLocationId) =>
        {
            var service = ServiceAt(calendarLocationId);
            if (service == null)
                return Detail("Calendarul nu a fost găsit.", 404);
            var (first, last) = Range(service);
            var days = Enumerable.Range(0, (last - first).Days + 1).Select(n => first.AddDays(n)).ToList();
            var workDays = new JsonArray(service["intervals"].AsArray().SelectMany(i => i["workDays"].AsArray().Select(d => (int)d))
                .Distinct().Order().Select(d => (JsonNode)d).ToArray());
            lock (store.Sync)
            {
                var booked = appointments.Where(a => (string)a["calendarLocationId"] == calendarLocationId && Active(a) && Wall((string)a["slot"]["start"]) >= first)
                    .GroupBy(a => Wall((string)a["slot"]["start"]))
                    .Select(g => (JsonNode)new JsonObject
                    {
                        ["start"] = (string)g.First()["slot"]["start"], ["end"] = (string)g.First()["slot"]["end"], ["bookedCount"] = g.Count(),
                    });
                var full = days.Where(d => Slots(service, d) is { Count: > 0 } slots && slots.All(s => Booked(service, s.Start) >= s.Limit));
                return Json(new JsonObject
                {
                    ["calendarId"] = (string)service["calendarId"],
                    ["calendarLocationId"] = calendarLocationId,
                    ["calendarName"] = service["serviceName"].DeepClone(),
                    ["startDate"] = Stamp(first),
                    ["endDate"] = Stamp(last),
                    ["activeDays"] = workDays,
                    ["appointmentActiveDays"] = workDays.DeepClone(),
                    ["appointmentsLimit"] = null,
                    ["slotDuration"] = (int)service["slotDuration"],
                    ["intervals"] = service["intervals"].DeepClone(),
                    ["bookedSlots"] = new JsonArray(booked.ToArray()),
                    ["fullyBookedDays"] = new JsonArray(full.Select(d => (JsonNode)Stamp(d)).ToArray()),
                    ["restrictions"] = new JsonObject
                    {
                        ["holidays"] = new JsonArray(days.Where(Holiday).Select(d => (JsonNode)Stamp(d)).ToArray()),
                        ["recoverableDaysOffs"] = new JsonArray(),
                    },
                    ["locationCapacity"] = (int)service["locationCapacity"],
                    ["locationId"] = (string)service["locationId"],
                });
            }
        });

        app.MapGet("/v1/list-of-appointments-by-userid", (HttpContext ctx, string UserIdentifier, int? PageNumber, int? PageSize) =>
        {
            if (!string.IsNullOrEmpty(UserIdentifier) && UserIdentifier != auth.SessionOf(ctx).Idnp)
                return Detail("Puteți vedea doar programările proprii.", 403);
            var size = PageSize is > 0 ? PageSize.Value : 10;
            lock (store.Sync)
                return Json(new JsonArray(appointments.Where(a => Mine(a, ctx))
                    .OrderByDescending(a => Wall((string)a["slot"]["start"]))
                    .Skip(Math.Max(0, PageNumber ?? 0) * size).Take(size)
                    .Select(a => (JsonNode)AppointmentView(a)).ToArray()));
        }).RequireToken(auth);

        app.MapPost("/v1/add-appointment", async (HttpContext ctx) =>
        {
            var body = await ReadBody(ctx) as JsonArray;
            if (body == null || body.Count == 0 || body.Any(b => b?["services"] is not JsonArray { Count: > 0 }))
                return Invalid("services", "Alegeți cel puțin un serviciu.");
            var idnp = auth.SessionOf(ctx).Idnp;
            lock (store.Sync)
            {
                var chosen = new List<(JsonNode Booking, JsonNode Service, DateTime Start)>();
                foreach (var booking in body)
                {
                    var foreign = Bool(booking["isForeignCitizen"]);
                    if (string.IsNullOrWhiteSpace(Text(booking["firstName"])) || string.IsNullOrWhiteSpace(Text(booking["lastName"])))
                        return Invalid("firstName", "Numele și prenumele sunt obligatorii.");
                    if (foreign && string.IsNullOrWhiteSpace(Text(booking["passportNumber"])))
                        return Invalid("passportNumber", "Numărul pașaportului este obligatoriu pentru cetățenii străini.");
                    if (!foreign && !Regex.IsMatch(Text(booking["idnp"]) ?? "", @"^\d{13}$"))
                        return Invalid("idnp", "IDNP-ul trebuie să conțină 13 cifre.");
                    if (!Regex.IsMatch(Text(booking["email"]) ?? "", @"^[^@\s]+@[^@\s]+\.[^@\s]+$"))
                        return Invalid("email", "Adresa de e-mail nu este validă.");
                    if (string.IsNullOrWhiteSpace(Text(booking["phone"])))
                        return Invalid("phone", "Numărul de telefon este obligatoriu.");
                    foreach (var item in booking["services"].AsArray())
                    {
                        var service = ServiceAt(Text(item["calendarLocationId"]));
                        if (service == null)
                            return Invalid("calendarLocationId", "Serviciul nu a fost găsit.");
                        var start = Wall(Text(item["start"])) ?? default;
                        var (first, last) = Range(service);
                        if (start.Date < first || start.Date > last)
                            return Detail($"Data {start:dd.MM.yyyy} nu este disponibilă pentru programare.", 400);
                        var slot = Slots(service, start.Date).FirstOrDefault(s => s.Start == start);
                        if (slot.Limit == 0)
                            return Detail($"Ora {start:HH:mm} din {start:dd.MM.yyyy} nu face parte din programul instituției.", 400);
                        if (Booked(service, start) + chosen.Count(c => c.Service == service && c.Start == start) >= slot.Limit)
                            return Detail($"Intervalul {start:HH:mm} din {start:dd.MM.yyyy} nu mai este disponibil.", 409);
                        chosen.Add((booking, service, start));
                    }
                }

                var token = NewToken(8, code => appointments.All(a => (string)a["code"] != code));
                var results = new JsonArray();
                foreach (var (booking, service, start) in chosen)
                {
                    var id = $"ap-{appointments.Count + 1:D4}";
                    var end = start.AddMinutes((int)service["slotDuration"]);
                    var location = Location((string)service["locationId"]);
                    appointments.Add(new JsonObject
                    {
                        ["id"] = id, ["code"] = token, ["serviceCode"] = (string)service["serviceCode"], ["status"] = 0, ["statusName"] = StatusNames[0],
                        ["comment"] = null, ["reason"] = null, ["notes"] = null,
                        ["calendarId"] = (string)service["calendarId"], ["calendarLocationId"] = (string)service["calendarLocationId"],
                        ["serviceId"] = (string)service["serviceId"], ["slotId"] = $"{service["calendarLocationId"]}/{Stamp(start)}",
                        ["requestOptionId"] = null, ["relatedOptionId"] = null,
                        ["slot"] = new JsonObject { ["start"] = Stamp(start) + "Z", ["end"] = Stamp(end) + "Z" },
                        ["attendees"] = new JsonArray(new JsonObject
                        {
                            ["id"] = "at-" + id[3..], ["appointmentId"] = id, ["calendarId"] = (string)service["calendarId"], ["userId"] = idnp,
                            ["status"] = 0, ["hasAttended"] = false,
                            ["indp"] = Bool(booking["isForeignCitizen"]) ? Text(booking["passportNumber"]) : Text(booking["idnp"]),
                            ["firsName"] = Text(booking["firstName"]), ["lastName"] = Text(booking["lastName"]),
                            ["email"] = Text(booking["email"]), ["phone"] = Text(booking["phone"]), ["residenceAddress"] = Text(booking["residenceAddress"]),
                        }),
                        ["residenceAddress"] = Text(booking["residenceAddress"]),
                    });
                    results.Add(new JsonObject
                    {
                        ["id"] = id, ["userAccessToken"] = token,
                        ["locationName"] = location["name"].DeepClone(), ["locationAddress"] = (string)location["contact"]["fullAddress"],
                        ["email"] = Text(booking["email"]), ["calendarName"] = service["serviceName"].DeepClone(),
                        ["slotStart"] = Stamp(start) + "Z", ["slotEnd"] = Stamp(end) + "Z",
                        ["hoursUntilConfirmationDeadline"] = 24, ["isConfirmed"] = false,
                    });
                }
                return Json(new JsonObject { ["userAccessToken"] = token, ["appointmentRequestResultModels"] = results });
            }
        }).RequireToken(auth);

        app.MapPost("/v1/appointments/{id}/confirm", (HttpContext ctx, string id) =>
        {
            lock (store.Sync)
            {
                var appointment = appointments.FirstOrDefault(a => (string)a["id"] == id && Mine(a, ctx));
                if (appointment == null)
                    return Detail("Programarea nu a fost găsită.", 404);
                if (!Active(appointment))
                    return Detail("Programarea nu mai poate fi confirmată.", 400);
                if ((int)appointment["status"] == 0)
                    SetStatus(appointment, 1, null);
                return Json(JsonValue.Create(true));
            }
        }).RequireToken(auth);

        app.MapPost("/v1/appointments/cancel", async (HttpContext ctx) =>
        {
            var body = await ReadBody(ctx);
            lock (store.Sync)
            {
                var appointment = appointments.FirstOrDefault(a => (string)a["id"] == Text(body?["appointmentId"]) && Mine(a, ctx));
                if (appointment == null)
                    return Detail("Programarea nu a fost găsită.", 404);
                if (!Active(appointment))
                    return Detail("Programarea nu mai poate fi anulată.", 400);
                SetStatus(appointment, 3, "Anulată de solicitant");
                return Json(JsonValue.Create(true));
            }
        }).RequireToken(auth);

        MapAsp(app, store, auth, asp, aspAppointments, Holiday);
    }

    static void SetStatus(JsonNode appointment, int status, string reason)
    {
        appointment["status"] = status;
        appointment["statusName"] = StatusNames[status];
        if (reason != null)
            appointment["reason"] = reason;
        foreach (var attendee in appointment["attendees"].AsArray())
            attendee["status"] = status;
    }

    static void MapAsp(WebApplication app, DataStore store, Auth auth, JsonNode asp, JsonArray bookings, Func<DateTime, bool> holiday)
    {
        JsonNode Provider(string id) => asp["providers"].AsArray().FirstOrDefault(p => (string)p["publicId"] == id || (string)p["name"] == id);
        JsonNode Service(string id) => asp["services"].AsArray().FirstOrDefault(s => (string)s["publicId"] == id);
        JsonNode Branch(string id) => asp["branches"].AsArray().FirstOrDefault(b => (string)b["publicId"] == id);
        var days = (int)asp["daysAhead"];

        JsonObject ServiceView(JsonNode s) => new()
        {
            ["publicId"] = (string)s["publicId"],
            ["name"] = (string)s["name"],
            ["description"] = (string)s["description"],
            ["providerPublicId"] = (string)s["providerPublicId"],
            ["providerName"] = (string)Provider((string)s["providerPublicId"])["name"],
            ["durationMinutes"] = (int)s["durationMinutes"],
            ["maxAdditionalUnits"] = (int)s["maxAdditionalUnits"],
            ["additionalUnitsName"] = (string)s["additionalUnitsName"],
        };

        // The branch and service named by a request, or the message that says what is wrong.
        (JsonNode Branch, JsonNode Service, string Error) Check(string branchId, string serviceId, int units)
        {
            var branch = Branch(branchId);
            var service = Service(serviceId);
            if (branch == null || service == null)
                return (null, null, "Filiala sau serviciul nu a fost găsit.");
            if (!branch["services"].AsArray().Any(s => (string)s == serviceId))
                return (null, null, "Serviciul nu este prestat la această filială.");
            if (units < 0 || units > (int)service["maxAdditionalUnits"])
                return (null, null, $"Numărul de unități suplimentare poate fi cel mult {service["maxAdditionalUnits"]}.");
            return (branch, service, null);
        }

        // The free starts of one day at a branch, for a visit of the service's length times
        // (1 + units), with at most "windows" visits at once.
        List<DateTime> FreeStarts(JsonNode branch, JsonNode service, int units, DateTime day)
        {
            var free = new List<DateTime>();
            if (day <= DateTime.Today || day > DateTime.Today.AddDays(days) || holiday(day) || !branch["workDays"].AsArray().Any(d => (int)d == (int)day.DayOfWeek))
                return free;
            var step = (int)service["durationMinutes"];
            var length = TimeSpan.FromMinutes(step * (1 + units));
            var (pauseFrom, pauseTo) = (day + Clock(branch["breakStart"]), day + Clock(branch["breakEnd"]));
            var taken = bookings.Where(b => (string)b["branchPublicId"] == (string)branch["publicId"] && Wall((string)b["start"])?.Date == day)
                .Select(b => (Start: Wall((string)b["start"]).Value, End: Wall((string)b["end"]).Value)).ToList();
            for (var t = day + Clock(branch["open"]); t + length <= day + Clock(branch["close"]); t = t.AddMinutes(step))
            {
                if (t < pauseTo && t + length > pauseFrom)
                    continue;
                var points = taken.Select(b => b.Start).Where(s => s > t && s < t + length).Append(t);
                if (points.All(p => taken.Count(b => b.Start <= p && p < b.End) < (int)branch["windows"]))
                    free.Add(t);
            }
            return free;
        }

        JsonObject BookingView(JsonNode b)
        {
            var service = Service((string)b["servicePublicId"]);
            var branch = Branch((string)b["branchPublicId"]);
            var start = Wall((string)b["start"]).Value;
            return new JsonObject
            {
                ["publicId"] = (string)b["publicId"],
                ["uniqueId"] = (string)b["publicId"],
                ["bookingRef"] = (string)b["bookingRef"],
                ["start"] = (string)b["start"],
                ["end"] = (string)b["end"],
                ["service"] = (string)service["name"],
                ["location"] = (string)branch["name"],
                ["locationAddress"] = (string)branch["address"],
                ["additionalUnits"] = (int)b["additionalUnits"],
                ["statusName"] = start > DateTime.Now ? "Confirmată" : "Finalizată",
                ["canCancel"] = start > DateTime.Now,
            };
        }

        app.MapGet("/v1/asp-appointments/providers", () => Json(asp["providers"].DeepClone()));

        app.MapGet("/v1/asp-appointments/services", (string serviceProviderName) =>
            Provider(serviceProviderName) is { } provider
                ? Json(new JsonArray(asp["services"].AsArray().Where(s => (string)s["providerPublicId"] == (string)provider["publicId"])
                    .Select(s => (JsonNode)ServiceView(s)).ToArray()))
                : Message("Prestatorul nu a fost găsit.", 404));

        app.MapGet("/v1/asp-appointments/provider-configuration", (string serviceProviderPublicId) =>
        {
            var provider = Provider(serviceProviderPublicId);
            var services = asp["services"].AsArray().Where(s => provider != null
                ? (string)s["providerPublicId"] == (string)provider["publicId"]
                : (string)s["publicId"] == serviceProviderPublicId).ToList();
            if (services.Count == 0)
                return Message("Prestatorul nu a fost găsit.", 404);
            return Json(new JsonArray(services.Select(s =>
            {
                var view = ServiceView(s);
                view["branchPublicIds"] = new JsonArray(asp["branches"].AsArray()
                    .Where(b => b["services"].AsArray().Any(x => (string)x == (string)s["publicId"])).Select(b => (JsonNode)(string)b["publicId"]).ToArray());
                return (JsonNode)view;
            }).ToArray()));
        });

        app.MapGet("/v1/asp-appointments/branches", (string servicePublicId) =>
            Service(servicePublicId) == null
                ? Message("Serviciul nu a fost găsit.", 404)
                : Json(new JsonArray(asp["branches"].AsArray().Where(b => b["services"].AsArray().Any(s => (string)s == servicePublicId))
                    .Select(b => (JsonNode)new JsonObject
                    {
                        ["publicId"] = (string)b["publicId"], ["name"] = (string)b["name"], ["address"] = (string)b["address"],
                        ["latitude"] = (double)b["latitude"], ["longitude"] = (double)b["longitude"],
                        ["phone"] = (string)b["phone"], ["workingHours"] = (string)b["workingHours"],
                    }).ToArray())));

        app.MapGet("/v1/asp-appointments/dates", (string BranchPublicId, string ServicePublicId, int? AdditionalUnits) =>
        {
            var (branch, service, error) = Check(BranchPublicId, ServicePublicId, AdditionalUnits ?? 0);
            if (error != null)
                return Message(error, 400);
            lock (store.Sync)
                return Json(new JsonArray(Enumerable.Range(1, days).Select(n => DateTime.Today.AddDays(n))
                    .Where(d => !holiday(d) && branch["workDays"].AsArray().Any(w => (int)w == (int)d.DayOfWeek))
                    .Select(d => (JsonNode)new JsonObject
                    {
                        ["date"] = d.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
                        ["parsedDate"] = Stamp(d),
                        ["timeSlots"] = FreeStarts(branch, service, AdditionalUnits ?? 0, d).Count,
                    }).ToArray()));
        });

        app.MapGet("/v1/asp-appointments/hours", (string Date, string BranchPublicId, string ServicePublicId, int? AdditionalUnits) =>
        {
            var (branch, service, error) = Check(BranchPublicId, ServicePublicId, AdditionalUnits ?? 0);
            if (error != null)
                return Message(error, 400);
            if (!DateTime.TryParseExact(Date, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var day))
                return Message("Data nu este validă.", 400);
            lock (store.Sync)
                return Json(new JsonArray(FreeStarts(branch, service, AdditionalUnits ?? 0, day)
                    .Select(t => (JsonNode)new JsonObject { ["time"] = t.ToString("HH:mm", CultureInfo.InvariantCulture) }).ToArray()));
        });

        app.MapPost("/v1/asp-appointments/confirm", async (HttpContext ctx) =>
        {
            var body = await ReadBody(ctx);
            var units = Int(body?["additionalUnits"]);
            var (branch, service, error) = Check(Text(body?["branchPublicId"]), Text(body?["servicePublicId"]), units);
            if (error != null)
                return Message(error, 400);
            if (!Regex.IsMatch(Text(body["idnp"]) ?? "", @"^\d{13}$"))
                return Message("IDNP-ul trebuie să conțină 13 cifre.", 400);
            if (string.IsNullOrWhiteSpace(Text(body["firstName"])) || string.IsNullOrWhiteSpace(Text(body["lastName"])))
                return Message("Numele și prenumele sunt obligatorii.", 400);
            if (!DateTime.TryParseExact(Text(body["dateOfBirth"]), "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var born) || born >= DateTime.Today)
                return Message("Data nașterii nu este validă.", 400);
            if (!Regex.IsMatch(Text(body["email"]) ?? "", @"^[^@\s]+@[^@\s]+\.[^@\s]+$") || string.IsNullOrWhiteSpace(Text(body["phone"])))
                return Message("Indicați o adresă de e-mail validă și numărul de telefon.", 400);
            if (!DateTime.TryParseExact($"{Text(body["date"])} {Text(body["time"])}", "yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture, DateTimeStyles.None, out var start))
                return Message("Alegeți data și ora programării.", 400);
            lock (store.Sync)
            {
                if (!FreeStarts(branch, service, units, start.Date).Contains(start))
                    return Message($"Ora {start:HH:mm} din {start:dd.MM.yyyy} nu mai este disponibilă.", 409);
                var booking = new JsonObject
                {
                    ["publicId"] = Guid.NewGuid().ToString(),
                    ["bookingRef"] = "ASP-" + NewToken(6, code => bookings.All(b => (string)b["bookingRef"] != "ASP-" + code)),
                    ["idnp"] = Text(body["idnp"]), ["firstName"] = Text(body["firstName"]), ["lastName"] = Text(body["lastName"]),
                    ["dateOfBirth"] = Text(body["dateOfBirth"]), ["email"] = Text(body["email"]), ["phone"] = Text(body["phone"]),
                    ["servicePublicId"] = (string)service["publicId"], ["branchPublicId"] = (string)branch["publicId"], ["additionalUnits"] = units,
                    ["start"] = Stamp(start), ["end"] = Stamp(start.AddMinutes((int)service["durationMinutes"] * (1 + units))),
                };
                bookings.Add(booking);
                return Json(new JsonObject
                {
                    ["publicId"] = (string)booking["publicId"],
                    ["bookingRef"] = (string)booking["bookingRef"],
                    ["start"] = (string)booking["start"],
                    ["end"] = (string)booking["end"],
                    ["additionalUnits"] = units,
                    ["service"] = new JsonObject { ["publicId"] = (string)service["publicId"], ["name"] = (string)service["name"] },
                    ["branch"] = new JsonObject { ["publicId"] = (string)branch["publicId"], ["name"] = (string)branch["name"], ["address"] = (string)branch["address"] },
                    ["firstName"] = (string)booking["firstName"],
                    ["lastName"] = (string)booking["lastName"],
                    ["idnp"] = (string)booking["idnp"],
                });
            }
        }).RequireToken(auth);

        app.MapGet("/v1/asp-appointments/appointments-by-idnp", (HttpContext ctx, string idnp) =>
        {
            if (idnp != auth.SessionOf(ctx).Idnp)
                return Message("Puteți vedea doar programările proprii.", 403);
            lock (store.Sync)
                return Json(new JsonArray(bookings.Where(b => (string)b["idnp"] == idnp).OrderBy(b => (string)b["start"])
                    .Select(b => (JsonNode)BookingView(b)).ToArray()));
        }).RequireToken(auth);

        app.MapDelete("/v1/asp-appointments/delete", (HttpContext ctx, string appointmentPublicId) =>
        {
            lock (store.Sync)
            {
                var booking = bookings.FirstOrDefault(b => (string)b["publicId"] == appointmentPublicId && (string)b["idnp"] == auth.SessionOf(ctx).Idnp);
                if (booking == null)
                    return Message("Programarea nu a fost găsită.", 404);
                if (Wall((string)booking["start"]) <= DateTime.Now)
                    return Message("Programarea a trecut și nu mai poate fi anulată.", 400);
                bookings.Remove(booking);
                return Json(JsonValue.Create(true));
            }
        }).RequireToken(auth);
    }

    static TimeSpan Clock(JsonNode time) => TimeSpan.ParseExact((string)time, "hh\\:mm", CultureInfo.InvariantCulture);

    static string NewToken(int length, Func<string, bool> unused)
    {
        const string letters = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
        string token;
        do
            token = string.Concat(Enumerable.Range(0, length).Select(_ => letters[Random.Shared.Next(letters.Length)]));
        while (!unused(token));
        return token;
    }

    /// <summary>
    /// The error body that MakeAppointmentAPIService reads: "detail", else "title".
    /// </summary>
    static IResult Detail(string detail, int status) => Json(new JsonObject
    {
        ["title"] = status switch { 404 => "Not Found", 403 => "Forbidden", 409 => "Conflict", _ => "Bad Request" },
        ["status"] = status,
        ["detail"] = detail,
    }, status);

    /// <summary>
    /// A validation error as MakeAppointmentAPIService reads it: each "errors" entry's messages.
    /// </summary>
    static IResult Invalid(string field, string message) => Json(new JsonObject
    {
        ["title"] = "One or more validation errors occurred.",
        ["status"] = 400,
        ["errors"] = new JsonObject { [field] = new JsonArray(message) },
    }, 400);

    /// <summary>
    /// The error body that AspApiService reads: "message", else "title".
    /// </summary>
    static IResult Message(string message, int status) => Json(new JsonObject { ["message"] = message, ["title"] = message, ["status"] = status }, status);
}
