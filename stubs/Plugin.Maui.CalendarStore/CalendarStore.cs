// Stand-in for Plugin.Maui.CalendarStore: the phone stand-in's calendar, one writable calendar kept in memory; each new event is printed.
namespace Plugin.Maui.CalendarStore;

public interface ICalendarStore
{
    Task<IEnumerable<Calendar>> GetCalendars();

    /// <summary>Adds an event to the calendar <paramref name="calendarId"/> and returns the event's id.</summary>
    Task<string> CreateEvent(string calendarId, string title, string description, string location,
        DateTimeOffset startDateTime, DateTimeOffset endDateTime, bool isAllDay = false);
}

public class Calendar(string id, bool isReadOnly)
{
    public string Id { get; } = id;

    public bool IsReadOnly { get; } = isReadOnly;
}

public class CalendarStore : ICalendarStore
{
    /// <summary>
    /// Unlike Plugin.Maui.CalendarStore, which reads the device's calendars, this stub offers one
    /// fixed writable calendar with id "1", and created events stay in memory and are printed.
    /// </summary>
    readonly Calendar[] calendars = { new("1", false) };
    readonly List<(string Id, string CalendarId, string Title, DateTimeOffset Start, DateTimeOffset End)> events = new();

    public static ICalendarStore Default { get; } = new CalendarStore();

    public Task<IEnumerable<Calendar>> GetCalendars() => Task.FromResult<IEnumerable<Calendar>>(calendars);

    public Task<string> CreateEvent(string calendarId, string title, string description, string location,
        DateTimeOffset startDateTime, DateTimeOffset endDateTime, bool isAllDay = false)
    {
        var calendar = calendars.FirstOrDefault(c => c.Id == calendarId)
            ?? throw new ArgumentException($"No calendar {calendarId}.", nameof(calendarId));
        if (calendar.IsReadOnly)
            throw new InvalidOperationException($"Calendar {calendarId} is read-only.");
        var id = Guid.NewGuid().ToString("N");
        lock (events)
            events.Add((id, calendarId, title, startDateTime, endDateTime));
        var when = isAllDay ? $"{startDateTime:yyyy-MM-dd} all day" : $"{startDateTime:yyyy-MM-dd HH:mm zzz} - {endDateTime:yyyy-MM-dd HH:mm zzz}";
        Console.Out.WriteLine($"[calendar] {title} | {when} | {description} | {location}");
        return Task.FromResult(id);
    }
}
