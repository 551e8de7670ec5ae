/*
 * Shows a row of date filter buttons, three preset filters and one custom filter, whose labels,
 * colors, icons, badges and layout come from bindable properties. A tap does not change the
 * selection itself: it passes the matching DateFilterType to the OnFilterClicked command. The
 * highlight moves only when SelectedFilter is changed afterwards, and that property's two-way
 * binding lets the command's owner do it. HandleSelectedFilterChanged turns each SelectedFilter
 * value into Selected and Unselected visual states for the four buttons. The constructor sets a
 * first state with the first button highlighted. The four buttons are named elements created from
 * the markup by InitializeComponent.
 */
using ZALREVIA.Payments.Enums;
using Microsoft.Maui.Controls.Shapes;
using System.Windows.Input;

namespace ZALREVIA.Payments.Components
{
    public partial class DateFilters : ContentView
    {
        #region bindable properties
        /// <summary>
        /// Command executed when a filter is clicked.
        /// </summary>
        public static readonly BindableProperty OnFilterClickedProperty = BindableProperty.Create(
            nameof(OnFilterClicked),
            typeof(ICommand),
            typeof(DateFilters),
            null,
            BindingMode.OneWay
            );

        /// <summary>
        /// Defines the current selected filter.
        /// </summary>
        public static readonly BindableProperty SelectedFilterProperty = BindableProperty.Create(
            nameof(SelectedFilter),
            typeof(DateFilterType?),
            typeof(DateFilters),
            null,
            BindingMode.TwoWay,
            propertyChanged: HandleSelectedFilterChanged);

        /// <summary>
        /// Defines the text of the first filter.
        /// </summary>
        public static readonly BindableProperty FirstFilterTextProperty = BindableProperty.Create(
            nameof(FirstFilterText),
            typeof(string),
            typeof(DateFilters),
            string.Empty,
            BindingMode.OneWay,
            validateValue: (_, value) => value != null
            );

        /// <summary>
        /// Defines the text of the second filter.
        /// </summary>
        public static readonly BindableProperty SecondFilterTextProperty = BindableProperty.Create(
            nameof(SecondFilterText),
            typeof(string),
            typeof(DateFilters),
            string.Empty,
            BindingMode.OneWay,
            validateValue: (_, value) => value != null
            );

        /// <summary>
        /// Defines the text of the third filter.
        /// </summary>
        public static readonly BindableProperty ThirdFilterTextProperty = BindableProperty.Create(
            nameof(ThirdFilterText),
            typeof(string),
            typeof(DateFilters),
            string.Empty,
            BindingMode.OneWay,
            validateValue: (_, value) => value != null
            );

        /// <summary>
        /// Defines the visibility of the third filter.
        /// </summary>
        public static readonly BindableProperty ThirdFilterVisibilityProperty = BindableProperty.Create(
            nameof(ThirdFilterVisibility),
            typeof(bool),
            typeof(DateFilters),
            false,
            BindingMode.OneWay,
            validateValue: (_, value) => value != null
            );

        /// <summary>
        /// Defines the side where the custom filter button should be placed.
        /// </summary>
        public static readonly BindableProperty CustomFilterPlacedProperty = BindableProperty.Create(
            nameof(CustomFilterPlaced),
            typeof(SidePlacedEnum),
            typeof(DateFilters),
            SidePlacedEnum.Right,
            BindingMode.OneWay,
            validateValue: (_, value) => value != null
            );

        /// <summary>
        /// Defines the background Colors component.
        /// </summary>
        public static readonly BindableProperty BackgroundColorProperty = BindableProperty.Create(
            nameof(BackgroundColor),
            typeof(Color),
            typeof(DateFilters),
            Colors.White,
            BindingMode.OneWay,
            validateValue: (_, value) => value != null);

        /// <summary>
        /// Defines the text color of the checked component.
        /// </summary>
        public static readonly BindableProperty TextChekedColorProperty = BindableProperty.Create(
            nameof(TextCheckedColor),
            typeof(Color),
            typeof(DateFilters),
            Colors.White,
            BindingMode.OneWay,
            validateValue: (_, value) => value != null
            );

        /// <summary>
        /// Defines unchecked icon source.
        /// </summary>
        public static readonly BindableProperty IconCustomButtonUncheckedProperty = BindableProperty.Create(
            nameof(IconCustomButtonUnchecked),
            typeof(string),
            typeof(DateFilters),
            string.Empty,
            BindingMode.OneWay,
            validateValue: (_, value) => value != null
            );

        /// <summary>
        /// Defines checked icon source.
        /// </summary>
        public static readonly BindableProperty IconCustomButtonCheckedProperty = BindableProperty.Create(
            nameof(IconCustomButtonChecked),
            typeof(string),
            typeof(DateFilters),
            string.Empty,
            BindingMode.OneWay,
            validateValue: (_, value) => value != null
            );

        /// <summary>
        /// Defines the column definitions.
        /// </summary>
        public static readonly BindableProperty ColumnDefinitionsProperty = BindableProperty.Create(
            nameof(ColumnDefinitions),
            typeof(ColumnDefinitionCollection),
            typeof(DateFilters),
            new ColumnDefinitionCollection
            {
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) },
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) }
            },
            BindingMode.OneWay,
            validateValue: (_, value) => value != null
            );

        /// <summary>
        /// Defines badge text first button.
        /// </summary>
        public static readonly BindableProperty BadgeFirstButtonProperty = BindableProperty.Create(
            nameof(BadgeFirstButton),
            typeof(int),
            typeof(DateFilters),
            default(int),
            BindingMode.OneWay,
            validateValue: (_, value) => value != null
            );

        /// <summary>
        /// Defines badge text second button.
        /// </summary>
        public static readonly BindableProperty BadgeSecondButtonProperty = BindableProperty.Create(
            nameof(BadgeSecondButton),
            typeof(int),
            typeof(DateFilters),
            default(int),
            BindingMode.OneWay,
            validateValue: (_, value) => value != null
            );

        /// <summary>
        /// Defines badge text third button.
        /// </summary>
        public static readonly BindableProperty BadgeThirdButtonProperty = BindableProperty.Create(
            nameof(BadgeThirdButton),
            typeof(int),
            typeof(DateFilters),
            default(int),
            BindingMode.OneWay,
            validateValue: (_, value) => value != null
            );
        #endregion

        #region Public props
        /// <summary>
        /// Gets the DateFilterType of the tapped button as its parameter. When no command is set,
        /// taps do nothing, because UpdateFilterStates calls it through a null-conditional.
        /// </summary>
        public ICommand OnFilterClicked
        {
            get => (ICommand)GetValue(OnFilterClickedProperty);
            set => SetValue(OnFilterClickedProperty, value);
        }

        /// <summary>
        /// Nullable so that a state with no highlighted button exists: null sends all four buttons
        /// to Unselected through HandleSelectedFilterChanged. The binding is two-way by default.
        /// </summary>
        public DateFilterType? SelectedFilter
        {
            get => (DateFilterType?)GetValue(SelectedFilterProperty);
            set => SetValue(SelectedFilterProperty, value);
        }

        public string FirstFilterText
        {
            get => (string)GetValue(FirstFilterTextProperty);
            set => SetValue(FirstFilterTextProperty, value);
        }

        public string SecondFilterText
        {
            get => (string)GetValue(SecondFilterTextProperty);
            set => SetValue(SecondFilterTextProperty, value);
        }

        public string ThirdFilterText
        {
            get => (string)GetValue(ThirdFilterTextProperty);
            set => SetValue(ThirdFilterTextProperty, value);
        }

        public bool ThirdFilterVisibility
        {
            get => (bool)GetValue(ThirdFilterVisibilityProperty);
            set => SetValue(ThirdFilterVisibilityProperty, value);
        }

        public SidePlacedEnum CustomFilterPlaced
        {
            get => (SidePlacedEnum)GetValue(CustomFilterPlacedProperty);
            set => SetValue(CustomFilterPlacedProperty, value);
        }

        /// <summary>
        /// Declared on DateFilters with its own bindable property and a white default, instead of
        /// the inherited background color property.
        /// </summary>
        public Color BackgroundColor
        {
            get => (Color)GetValue(BackgroundColorProperty);
            set => SetValue(BackgroundColorProperty, value);
        }

        public Color TextCheckedColor
        {
            get => (Color)GetValue(TextChekedColorProperty);
            set => SetValue(TextChekedColorProperty, value);
        }

        public string IconCustomButtonUnchecked
        {
            get => (string)GetValue(IconCustomButtonUncheckedProperty);
            set => SetValue(IconCustomButtonUncheckedProperty, value);
        }

        public string IconCustomButtonChecked
        {
            get => (string)GetValue(IconCustomButtonCheckedProperty);
            set => SetValue(IconCustomButtonCheckedProperty, value);
        }

        /// <summary>
        /// Defaults to two equal star-sized columns followed by two auto-sized columns, four in
        /// all.
        /// </summary>
        public ColumnDefinitionCollection ColumnDefinitions
        {
            get => (ColumnDefinitionCollection)GetValue(ColumnDefinitionsProperty);
            set => SetValue(ColumnDefinitionsProperty, value);
        }

        /// <summary>
        /// Each badge count starts at 0, the int default.
        /// </summary>
        public int BadgeFirstButton
        {
            get => (int)GetValue(BadgeFirstButtonProperty);
            set => SetValue(BadgeFirstButtonProperty, value);
        }

        public int BadgeSecondButton
        {
            get => (int)GetValue(BadgeSecondButtonProperty);
            set => SetValue(BadgeSecondButtonProperty, value);
        }

        public int BadgeThirdButton
        {
            get => (int)GetValue(BadgeThirdButtonProperty);
            set => SetValue(BadgeThirdButtonProperty, value);
        }
        #endregion

        public DateFilters()
        {
            // Must run before the GoToState calls below. It creates the four named buttons that
            // they cast to VisualElement.
            InitializeComponent();
            // Highlights the first filter before any SelectedFilter value arrives. SelectedFilter
            // starts as null, so setting it to null is not a change and keeps this state. Any
            // non-null value replaces it through HandleSelectedFilterChanged.
            VisualStateManager.GoToState((VisualElement)FirsFilterButton, "Selected");
            VisualStateManager.GoToState((VisualElement)SecondFilterButton, "Unselected");
            VisualStateManager.GoToState((VisualElement)ThirdFilterButton, "Unselected");
            VisualStateManager.GoToState((VisualElement)CustomFilterButton, "Unselected");
        }

        /// <summary>
        /// Runs after every change of SelectedFilter, from a binding or a direct set. Each of the
        /// four enum cases puts exactly one button in Selected and the other three in Unselected.
        /// Example: a change from FirstFilter to Custom takes the Custom branch, so
        /// CustomFilterButton becomes Selected and the three preset buttons become Unselected. A
        /// DateFilterType value outside these four cases matches no branch and leaves the states as
        /// they were.
        /// </summary>
        static void HandleSelectedFilterChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // The callback is static, so the control instance is taken from the bindable argument.
            var self = (DateFilters)bindable;
            // Pattern-matches the boxed nullable value. Null fails the match and goes to the else
            // branch.
            if (newValue is DateFilterType dateFilter)
            {
                switch (dateFilter)
                {
                    case DateFilterType.FirstFilter:
                        VisualStateManager.GoToState((VisualElement)self.FirsFilterButton, "Selected");
                        VisualStateManager.GoToState((VisualElement)self.SecondFilterButton, "Unselected");
                        VisualStateManager.GoToState((VisualElement)self.ThirdFilterButton, "Unselected");
                        VisualStateManager.GoToState((VisualElement)self.CustomFilterButton, "Unselected");
                        break;
                    case DateFilterType.SecondFilter:
                        VisualStateManager.GoToState((VisualElement)self.FirsFilterButton, "Unselected");
                        VisualStateManager.GoToState((VisualElement)self.SecondFilterButton, "Selected");
                        VisualStateManager.GoToState((VisualElement)self.ThirdFilterButton, "Unselected");
                        VisualStateManager.GoToState((VisualElement)self.CustomFilterButton, "Unselected");
                        break;
                    case DateFilterType.ThirdFilter:
                        VisualStateManager.GoToState((VisualElement)self.FirsFilterButton, "Unselected");
                        VisualStateManager.GoToState((VisualElement)self.SecondFilterButton, "Unselected");
                        VisualStateManager.GoToState((VisualElement)self.ThirdFilterButton, "Selected");
                        VisualStateManager.GoToState((VisualElement)self.CustomFilterButton, "Unselected");
                        break;
                    case DateFilterType.Custom:
                        VisualStateManager.GoToState((VisualElement)self.FirsFilterButton, "Unselected");
                        VisualStateManager.GoToState((VisualElement)self.SecondFilterButton, "Unselected");
                        VisualStateManager.GoToState((VisualElement)self.ThirdFilterButton, "Unselected");
                        VisualStateManager.GoToState((VisualElement)self.CustomFilterButton, "Selected");
                        break;
                }
            }
            else
            {
                // With no selection, all four buttons show Unselected, including the first one
                // that the constructor highlighted.
                VisualStateManager.GoToState((VisualElement)self.FirsFilterButton, "Unselected");
                VisualStateManager.GoToState((VisualElement)self.SecondFilterButton, "Unselected");
                VisualStateManager.GoToState((VisualElement)self.ThirdFilterButton, "Unselected");
                VisualStateManager.GoToState((VisualElement)self.CustomFilterButton, "Unselected");
            }
        }

        /// <summary>
        /// Ignores a tap on the first filter when it is already selected, so the command runs only
        /// when the selection would change.
        /// </summary>
        void FirstFilterButtonSelected(object sender, EventArgs e)
        {
            // The null test is already covered by the inequality, because a null nullable compares
            // unequal to FirstFilter. Either way, a tap with no selection gets through.
            if (SelectedFilter is null || SelectedFilter != DateFilterType.FirstFilter)
                UpdateFilterStates(DateFilterType.FirstFilter);
        }

        void SecondFilterButtonSelected(object sender, EventArgs e)
        {
            // The 'is not' pattern also matches null, so a tap with no selection still raises the
            // command. It skips the command only when SecondFilter is already selected.
            if (SelectedFilter is not DateFilterType.SecondFilter)
                UpdateFilterStates(DateFilterType.SecondFilter);
        }

        void ThirdFilterButtonSelected(object sender, EventArgs e)
        {
            // Same rule as the second button: with ThirdFilter already selected, the tap does
            // nothing.
            if (SelectedFilter is not DateFilterType.ThirdFilter)
                UpdateFilterStates(DateFilterType.ThirdFilter);
        }

        /// <summary>
        /// Unlike the three preset handlers, this one raises the command on every tap, even when
        /// Custom is already selected.
        /// </summary>
        void CustomFilterSelected(object sender, EventArgs e)
        {
            UpdateFilterStates(DateFilterType.Custom);
        }

        /// <summary>
        /// Only passes the choice on. It leaves SelectedFilter and the visual states alone, so the
        /// buttons stay as they are until the command's owner writes the new value back to
        /// SelectedFilter.
        /// </summary>
        void UpdateFilterStates(DateFilterType? type)
        {
            // The parameter is the boxed DateFilterType, for example DateFilterType.SecondFilter
            // after a tap on the second button.
            OnFilterClicked?.Execute(type);
        }
    }
}
