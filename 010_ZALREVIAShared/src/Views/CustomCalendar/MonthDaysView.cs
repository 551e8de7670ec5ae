/*
 * Builds the month grid entirely in code and rebuilds it whenever any of its bindable properties
 * changes, because every property is created by Prop with Render as its change handler. Render
 * lays out a weekday title row and 42 day buttons that start on the culture's first day of the
 * week, and records the buttons in DayViews. A tap replaces SelectedDates with that single date,
 * which re-renders through the two-way property, and then runs DayTappedCommand. Swipes are raised
 * as events unless swipe detection is disabled.
 */
using System.Globalization;
using System.Windows.Input;
using ZALREVIA.Shared.Views.CustomCalendar.Enums;

namespace ZALREVIA.Shared.Views.CustomCalendar;

/// <summary>
/// The month grid of a Calendar: a row of weekday titles and six weeks of days. A day can be
/// tapped when it lies between MinimumDate and MaximumDate, is active (its weekday is in
/// ActiveDates or the date is in AdditionalActiveDates; every day when both are empty) and is not
/// in DisabledDates.
/// </summary>
public class MonthDaysView : ContentView
{
    /// <summary>
    /// Every property defaults to its type's default value, so colors, styles and lists start as
    /// null, and dates start at DateTime.MinValue.
    /// </summary>
    public static readonly BindableProperty AnimateCalendarProperty = Prop<bool>("AnimateCalendar");
    public static readonly BindableProperty CultureProperty = Prop<CultureInfo>("Culture");
    public static readonly BindableProperty DayTappedCommandProperty = Prop<ICommand>("DayTappedCommand");
    public static readonly BindableProperty DayViewCornerRadiusProperty = Prop<double>("DayViewCornerRadius");
    public static readonly BindableProperty DayViewFontSizeProperty = Prop<double>("DayViewFontSize");
    public static readonly BindableProperty DayViewSizeProperty = Prop<double>("DayViewSize");
    public static readonly BindableProperty DaysLabelStyleProperty = Prop<Style>("DaysLabelStyle");
    public static readonly BindableProperty DaysTitleColorProperty = Prop<Color>("DaysTitleColor");
    public static readonly BindableProperty DaysTitleHeightProperty = Prop<double>("DaysTitleHeight");
    public static readonly BindableProperty DaysTitleLabelFirstUpperRestLowerProperty = Prop<bool>("DaysTitleLabelFirstUpperRestLower");
    public static readonly BindableProperty DaysTitleLabelStyleProperty = Prop<Style>("DaysTitleLabelStyle");
    public static readonly BindableProperty DaysTitleMaximumLengthProperty = Prop<DaysTitleMaxLength>("DaysTitleMaximumLength");
    public static readonly BindableProperty DaysTitleWeekendColorProperty = Prop<Color>("DaysTitleWeekendColor");
    public static readonly BindableProperty DeselectedDayTextColorProperty = Prop<Color>("DeselectedDayTextColor");
    public static readonly BindableProperty DisabledDatesProperty = Prop<List<DateTime>>("DisabledDates");
    public static readonly BindableProperty DisabledDayColorProperty = Prop<Color>("DisabledDayColor");
    public static readonly BindableProperty ActiveDatesProperty = Prop<List<int>>("ActiveDates");
    public static readonly BindableProperty AdditionalActiveDatesProperty = Prop<List<DateTime>>("AdditionalActiveDates");
    public static readonly BindableProperty MaximumDateProperty = Prop<DateTime>("MaximumDate");
    public static readonly BindableProperty MinimumDateProperty = Prop<DateTime>("MinimumDate");
    public static readonly BindableProperty OtherMonthDayColorProperty = Prop<Color>("OtherMonthDayColor");
    public static readonly BindableProperty OtherMonthDayIsVisibleProperty = Prop<bool>("OtherMonthDayIsVisible");
    /// <summary>
    /// TwoWay, so the SetValue in OnDayTapped flows back to a bound source.
    /// </summary>
    public static readonly BindableProperty SelectedDatesProperty = Prop<List<DateTime>>("SelectedDates", BindingMode.TwoWay);
    public static readonly BindableProperty SelectedDayBackgroundColorProperty = Prop<Color>("SelectedDayBackgroundColor");
    public static readonly BindableProperty SelectedDayTextColorProperty = Prop<Color>("SelectedDayTextColor");
    public static readonly BindableProperty SelectedTodayTextColorProperty = Prop<Color>("SelectedTodayTextColor");
    public static readonly BindableProperty ShownDateProperty = Prop<DateTime>("ShownDate");
    public static readonly BindableProperty SwipeDetectionDisabledProperty = Prop<bool>("SwipeDetectionDisabled");
    public static readonly BindableProperty TodayFillColorProperty = Prop<Color>("TodayFillColor");
    public static readonly BindableProperty TodayOutlineColorProperty = Prop<Color>("TodayOutlineColor");
    public static readonly BindableProperty TodayTextColorProperty = Prop<Color>("TodayTextColor");
    public static readonly BindableProperty WeekendDayColorProperty = Prop<Color>("WeekendDayColor");

    public event EventHandler SwipedLeft;
    public event EventHandler SwipedRight;
    public event EventHandler SwipedUp;

    /// <summary>
    /// Cleared and refilled on each render, so references kept from before a property change point
    /// to buttons that are no longer shown.
    /// </summary>
    public List<DayView> DayViews { get; } = new();

    public MonthDaysView()
    {
        // Each direction gets its own recognizer. The disabled flag is read when the swipe
        // happens, so turning it on or off needs no rewiring.
        foreach (var (direction, raise) in new (SwipeDirection, Action)[]
                 {
                     (SwipeDirection.Left, () => SwipedLeft?.Invoke(this, EventArgs.Empty)),
                     (SwipeDirection.Right, () => SwipedRight?.Invoke(this, EventArgs.Empty)),
                     (SwipeDirection.Up, () => SwipedUp?.Invoke(this, EventArgs.Empty))
                 })
        {
            var swipe = new SwipeGestureRecognizer { Direction = direction };
            swipe.Swiped += (_, _) =>
            {
                if (!Get<bool>(SwipeDetectionDisabledProperty))
                    raise();
            };
            GestureRecognizers.Add(swipe);
        }
        // Renders once with all defaults, so the current month shows before any property is set.
        Render();
    }

    /// <summary>
    /// Any property change rebuilds the whole grid, even one that does not affect the layout.
    /// </summary>
    private static BindableProperty Prop<T>(string name, BindingMode mode = BindingMode.OneWay) =>
        BindableProperty.Create(name, typeof(T), typeof(MonthDaysView), default(T), mode, propertyChanged: (bindable, _, _) => ((MonthDaysView)bindable).Render());

    /// <summary>
    /// Falls back to the type's default when the stored value is null or of another type.
    /// </summary>
    private T Get<T>(BindableProperty property) => GetValue(property) is T value ? value : default;

    /// <summary>
    /// A date is active only when it passes every rule: it is on or after the minimum date; it is
    /// on or before the maximum unless no maximum is set; it is active by weekday or list; and it
    /// is not disabled. AdditionalActiveDates entries must match exactly, including the time of
    /// day, while DisabledDates entries are compared by date only. For example, ActiveDates [1]
    /// with no additional dates makes only Mondays active.
    /// </summary>
    public bool IsActive(DateTime date)
    {
        var active = Get<List<int>>(ActiveDatesProperty) ?? new();
        var additional = Get<List<DateTime>>(AdditionalActiveDatesProperty) ?? new();
        // An unset maximum is DateTime.MinValue, which the check below treats as having no upper
        // limit.
        var maximum = Get<DateTime>(MaximumDateProperty);
        // Inside the parentheses, && binds tighter than ||, so the weekday rule reads: both lists
        // are empty, or the weekday number (Sunday 0 to Saturday 6) is in ActiveDates, or the date
        // is in AdditionalActiveDates.
        return date >= Get<DateTime>(MinimumDateProperty).Date
               && (maximum == default || date <= maximum.Date)
               && (active.Count == 0 && additional.Count == 0 || active.Contains((int)date.DayOfWeek) || additional.Contains(date))
               && !(Get<List<DateTime>>(DisabledDatesProperty) ?? new()).Any(d => d.Date == date);
    }

    private void Render()
    {
        var culture = Get<CultureInfo>(CultureProperty) ?? CultureInfo.CurrentCulture;
        // An unset ShownDate shows the current month.
        var shown = Get<DateTime>(ShownDateProperty) is var d && d == default ? DateTime.Today : d;
        var firstOfMonth = new DateTime(shown.Year, shown.Month, 1);
        var firstDay = culture.DateTimeFormat.FirstDayOfWeek;
        // Steps back to the first day of the week that contains the 1st. With Monday first and a
        // Thursday 1st, the shift is (4 - 1 + 7) % 7 = 3, so the grid starts three days earlier.
        // With Sunday first and a Sunday 1st, the shift is 0.
        var start = firstOfMonth.AddDays(-(((int)firstOfMonth.DayOfWeek - (int)firstDay + 7) % 7));
        var selected = Get<List<DateTime>>(SelectedDatesProperty) ?? new();
        // An unset length of 0 falls back to ThreeChars, and the enum's numeric value is used
        // below as a character count.
        var titleLength = Get<DaysTitleMaxLength>(DaysTitleMaximumLengthProperty) is var l && l == 0 ? DaysTitleMaxLength.ThreeChars : l;

        var grid = new Grid { ColumnSpacing = 2, RowSpacing = 2 };
        // Row 0 holds the weekday titles and rows 1 to 6 hold the weeks.
        for (var row = 0; row < 7; row++)
            grid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
        for (var column = 0; column < 7; column++)
        {
            grid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));
            // Column 0 is the culture's first day of the week. For example, with Monday (1) first,
            // column 6 is (1 + 6) % 7 = 0, which is Sunday.
            var dayOfWeek = (DayOfWeek)(((int)firstDay + column) % 7);
            var name = culture.DateTimeFormat.GetAbbreviatedDayName(dayOfWeek);
            // Cuts the abbreviated name to the allowed length; names that are already shorter stay
            // whole.
            name = name.Substring(0, Math.Min(name.Length, (int)titleLength));
            if (Get<bool>(DaysTitleLabelFirstUpperRestLowerProperty) && name.Length > 0)
                name = char.ToUpper(name[0], culture) + name[1..].ToLower(culture);
            var weekend = dayOfWeek is DayOfWeek.Saturday or DayOfWeek.Sunday;
            grid.Add(new Label
            {
                Text = name,
                HorizontalTextAlignment = TextAlignment.Center,
                Style = Get<Style>(DaysTitleLabelStyleProperty),
                TextColor = Get<Color>(weekend ? DaysTitleWeekendColorProperty : DaysTitleColorProperty)
            }, column, 0);
        }

        DayViews.Clear();
        // 42 cells cover six full weeks, which is enough for any month wherever its first day
        // falls. Days of the neighbouring months fill the edges.
        for (var i = 0; i < 42; i++)
        {
            var date = start.AddDays(i);
            var inMonth = date.Month == shown.Month;
            // Selection and today are compared by date only. Here date is always at midnight,
            // because it is counted from the first of the month.
            var isSelected = selected.Any(s => s.Date == date);
            var isToday = date == DateTime.Today;
            // Days of neighbouring months can never be tapped, even when they are shown.
            var enabled = inMonth && IsActive(date);
            // Text color precedence is: other month, then disabled, then selected (with its own
            // color for a selected today), then today, then weekend when a weekend color is set,
            // and otherwise the deselected color.
            var day = new DayView
            {
                Date = date,
                Text = date.Day.ToString(culture),
                IsEnabled = enabled,
                IsVisible = inMonth || Get<bool>(OtherMonthDayIsVisibleProperty),
                BackgroundColor = isSelected ? Get<Color>(SelectedDayBackgroundColorProperty) : isToday ? Get<Color>(TodayFillColorProperty) : Colors.Transparent,
                BorderColor = isToday ? Get<Color>(TodayOutlineColorProperty) : null,
                BorderWidth = isToday ? 1 : 0,
                TextColor = !inMonth ? Get<Color>(OtherMonthDayColorProperty)
                    : !enabled ? Get<Color>(DisabledDayColorProperty)
                    : isSelected ? Get<Color>(isToday ? SelectedTodayTextColorProperty : SelectedDayTextColorProperty)
                    : isToday ? Get<Color>(TodayTextColorProperty)
                    : date.DayOfWeek is DayOfWeek.Saturday or DayOfWeek.Sunday && Get<Color>(WeekendDayColorProperty) != null ? Get<Color>(WeekendDayColorProperty)
                    : Get<Color>(DeselectedDayTextColorProperty)
            };
            // Each handler captures its own date, because date is declared inside the loop.
            day.Clicked += (_, _) => OnDayTapped(date);
            DayViews.Add(day);
            // i % 7 gives the column and i / 7 + 1 gives the row below the titles; for example, i
            // = 9 lands in column 2, row 2.
            grid.Add(day, i % 7, i / 7 + 1);
        }
        // Replacing Content drops the previous grid and all its buttons in one step.
        Content = grid;
    }

    private void OnDayTapped(DateTime date)
    {
        // Setting this property re-renders the grid before the command runs, and it keeps exactly
        // one date selected at a time.
        SetValue(SelectedDatesProperty, new List<DateTime> { date });
        Get<ICommand>(DayTappedCommandProperty)?.Execute(date);
    }
}
