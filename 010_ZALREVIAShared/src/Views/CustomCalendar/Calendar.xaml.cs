/*
 * A calendar view whose display settings are all held in one name-keyed dictionary rather than in
 * backing fields. Each setter stores its value and raises a change notification under the
 * property's own name. ShownDate and Culture also re-announce the derived header values
 * LayoutUnitText and Year. The previous/next commands and the left/right swipe handlers move
 * ShownDate by one month, and an upward swipe toggles the header section.
 */
using CommunityToolkit.Maui.Core;
using Microsoft.Maui.Controls;
using System.Runtime.CompilerServices;
using System.Globalization;
using System.Windows.Input;
using ZALREVIA.Shared.Views.CustomCalendar.Enums;

namespace ZALREVIA.Shared.Views.CustomCalendar
{
	public partial class Calendar : ContentView
	{

        public Calendar()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Unlike the properties below, this is a plain auto-property: it bypasses _values and
        /// raises no change notification.
        /// </summary>
        public bool ModelChanged { get; set; }

        /// <summary>
        /// The key is the property name that CallerMemberName supplies, so each property owns
        /// exactly one entry.
        /// </summary>
        private readonly Dictionary<string, object> _values = new();

        /// <summary>
        /// Until a property is first set, its default is returned but never stored, so the default
        /// is re-evaluated on each read. For example, ShownDate reads DateTime.Today again on each
        /// call.
        /// </summary>
        private T Get<T>(T defaultValue = default, [CallerMemberName] string name = null) =>
            _values.TryGetValue(name, out var value) ? (T)value : defaultValue;

        private void Set<T>(T value, [CallerMemberName] string name = null)
        {
            // The value is stored before the notification, so listeners that read the getter see
            // the new value. Nothing compares old and new, so assigning an equal value still
            // raises the event.
            _values[name] = value;
            OnPropertyChanged(name);
        }

        public bool HeaderSectionVisible { get => Get(true); set => Set(value); }
        public DataTemplate HeaderSectionTemplate { get => Get<DataTemplate>(); set => Set(value); }
        public bool AnimateCalendar { get => Get<bool>(); set => Set(value); }
        /// <summary>
        /// The month name in LayoutUnitText depends on the culture, so a culture change also
        /// re-announces the header values.
        /// </summary>
        public CultureInfo Culture { get => Get(CultureInfo.CurrentCulture); set { Set(value); OnShownDateChanged(); } }
        public ICommand DayTappedCommand { get => Get<ICommand>(); set => Set(value); }
        public double DayViewCornerRadius { get => Get<double>(); set => Set(value); }
        public double DayViewFontSize { get => Get(14d); set => Set(value); }
        public double DayViewSize { get => Get(40d); set => Set(value); }
        public Style DaysLabelStyle { get => Get<Style>(); set => Set(value); }
        public Color DaysTitleColor { get => Get<Color>(); set => Set(value); }
        public double DaysTitleHeight { get => Get(30d); set => Set(value); }
        public bool DaysTitleLabelFirstUpperRestLower { get => Get(true); set => Set(value); }
        public Style DaysTitleLabelStyle { get => Get<Style>(); set => Set(value); }
        public DaysTitleMaxLength DaysTitleMaximumLength { get => Get(DaysTitleMaxLength.ThreeChars); set => Set(value); }
        public Color DaysTitleWeekendColor { get => Get<Color>(); set => Set(value); }
        public Color DeselectedDayTextColor { get => Get<Color>(); set => Set(value); }
        public List<DateTime> DisabledDates { get => Get<List<DateTime>>(); set => Set(value); }
        public Color DisabledDayColor { get => Get<Color>(); set => Set(value); }
        public List<int> ActiveDates { get => Get<List<int>>(); set => Set(value); }
        public List<DateTime> AdditionalActiveDates { get => Get<List<DateTime>>(); set => Set(value); }
        public DateTime MaximumDate { get => Get(DateTime.MaxValue); set => Set(value); }
        public DateTime MinimumDate { get => Get(DateTime.MinValue); set => Set(value); }
        public Color OtherMonthDayColor { get => Get<Color>(); set => Set(value); }
        public bool OtherMonthDayIsVisible { get => Get(true); set => Set(value); }
        public List<DateTime> SelectedDates { get => Get<List<DateTime>>(); set => Set(value); }
        public Color SelectedDayBackgroundColor { get => Get<Color>(); set => Set(value); }
        public Color SelectedDayTextColor { get => Get<Color>(); set => Set(value); }
        public Color SelectedTodayTextColor { get => Get<Color>(); set => Set(value); }
        public DateTime ShownDate { get => Get(DateTime.Today); set { Set(value); OnShownDateChanged(); } }
        public bool DisableSwipeDetection { get => Get<bool>(); set => Set(value); }
        public Color TodayFillColor { get => Get<Color>(); set => Set(value); }
        public Color TodayOutlineColor { get => Get<Color>(); set => Set(value); }
        public Color TodayTextColor { get => Get<Color>(); set => Set(value); }
        public Color WeekendDayColor { get => Get<Color>(); set => Set(value); }

        /// <summary>
        /// The shown month's name and year, for the header template.
        /// </summary>
        public string LayoutUnitText => Culture.TextInfo.ToTitleCase(Culture.DateTimeFormat.GetMonthName(ShownDate.Month));

        public int Year => ShownDate.Year;

        /// <summary>
        /// A new Command is created on every read. Its action reassigns ShownDate, which raises the
        /// header notifications. AddMonths clamps the day, so 31 Jan moves to 28 or 29 Feb.
        /// </summary>
        public ICommand PrevLayoutUnitCommand => new Command(() => ShownDate = ShownDate.AddMonths(-1));

        public ICommand NextLayoutUnitCommand => new Command(() => ShownDate = ShownDate.AddMonths(1));

        private void OnShownDateChanged()
        {
            // LayoutUnitText and Year are computed properties with no setter, so they must be
            // announced here by name for their bindings to refresh.
            OnPropertyChanged(nameof(LayoutUnitText));
            OnPropertyChanged(nameof(Year));
        }

        private void OnSwipedLeft(object sender, EventArgs e) => ShownDate = ShownDate.AddMonths(1);

        private void OnSwipedRight(object sender, EventArgs e) => ShownDate = ShownDate.AddMonths(-1);

        /// <summary>
        /// This goes through the setter, so the flipped value is stored and a change for
        /// HeaderSectionVisible is raised.
        /// </summary>
        private void OnSwipedUp(object sender, EventArgs e) => HeaderSectionVisible = !HeaderSectionVisible;
    }
}
