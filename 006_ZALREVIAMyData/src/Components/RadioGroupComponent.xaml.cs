/*
 * Runs a radio-button group view whose bindable properties hold the list items, an optional
 * Default entry, an optional Custom entry and the images and layout used to show them. Each tap
 * handler changes the IsChecked flags on the RadioItems models and the DefaultChecked and
 * CustomChecked properties, then reports the new selection through a bound command. List taps
 * follow SelectionMode: Single keeps one matching item checked, while Multiple toggles the tapped
 * item and turns Default on once every item is checked. The handlers call their commands without
 * null checks, so OnItemSelectedClicked and OnCustomItemSelectedClicked must be bound before the
 * user can tap.
 */
using ZALREVIA.MyData.Src.Enums;
using ZALREVIA.MyData.Src.Models;
using System.Windows.Input;

namespace ZALREVIA.MyData.Src.Components;

public partial class RadioGroupComponent : ContentView
{
    #region Bindable Properties

    /// <summary>
    /// The default list is created once, together with the property, so every component that never
    /// sets RadioItems shares that one list instance.
    /// </summary>
    public static readonly BindableProperty RadioItemsProperty = BindableProperty.Create(
        propertyName: nameof(RadioItems),
        returnType: typeof(List<RadioButtonModel>),
        declaringType: typeof(RadioGroupComponent),
        defaultValue: new List<RadioButtonModel>(),
        defaultBindingMode: BindingMode.OneWay);
    public static readonly BindableProperty OnItemSelectedClickedProperty = BindableProperty.Create(
        propertyName: nameof(OnItemSelectedClicked),
        returnType: typeof(ICommand),
        declaringType: typeof(RadioGroupComponent),
        defaultValue: null,
        defaultBindingMode: BindingMode.OneWay);

    /// <summary>
    /// The validator rejects null, so setting this name to null fails validation and an unset name
    /// stays an empty string.
    /// </summary>
    public static readonly BindableProperty DefaultNameProperty = BindableProperty.Create(
        propertyName: nameof(DefaultName),
        returnType: typeof(string),
        declaringType: typeof(RadioGroupComponent),
        defaultValue: string.Empty,
        defaultBindingMode: BindingMode.OneWay,
        validateValue: static (_, value) => value != null);

    public static readonly BindableProperty DefaultCheckedProperty = BindableProperty.Create(
        propertyName: nameof(DefaultChecked),
        returnType: typeof(bool),
        declaringType: typeof(RadioGroupComponent),
        defaultValue: false,
        defaultBindingMode: BindingMode.OneWay);

    public static readonly BindableProperty UnselectedButtonImageProperty = BindableProperty.Create(
        propertyName: nameof(UnselectedButtonImage),
        returnType: typeof(ImageSource),
        declaringType: typeof(RadioGroupComponent),
        defaultValue: new FileImageSource(),
        defaultBindingMode: BindingMode.OneWay);

    public static readonly BindableProperty SelectedButtonImageProperty = BindableProperty.Create(
        propertyName: nameof(SelectedButtonImage),
        returnType: typeof(ImageSource),
        declaringType: typeof(RadioGroupComponent),
        defaultValue: new FileImageSource(),
        defaultBindingMode: BindingMode.OneWay);

    public static readonly BindableProperty ShowDefaultProperty = BindableProperty.Create(
        propertyName: nameof(ShowDefault),
        returnType: typeof(bool),
        declaringType: typeof(RadioGroupComponent),
        defaultValue: false,
        defaultBindingMode: BindingMode.OneWay);

    /// <summary>
    /// Uses the same null-rejecting validation as DefaultName, so CustomName is never null.
    /// </summary>
    public static readonly BindableProperty CustomNameProperty = BindableProperty.Create(
        propertyName: nameof(CustomName),
        returnType: typeof(string),
        declaringType: typeof(RadioGroupComponent),
        defaultValue: string.Empty,
        defaultBindingMode: BindingMode.OneWay,
        validateValue: static (_, value) => value != null);

    public static readonly BindableProperty CustomCheckedProperty = BindableProperty.Create(
        propertyName: nameof(CustomChecked),
        returnType: typeof(bool),
        declaringType: typeof(RadioGroupComponent),
        defaultValue: false,
        defaultBindingMode: BindingMode.OneWay);

    public static readonly BindableProperty ShowCustomProperty = BindableProperty.Create(
        propertyName: nameof(ShowCustom),
        returnType: typeof(bool),
        declaringType: typeof(RadioGroupComponent),
        defaultValue: false,
        defaultBindingMode: BindingMode.OneWay);

    public static readonly BindableProperty OnCustomItemSelectedClickedProperty = BindableProperty.Create(
        propertyName: nameof(OnCustomItemSelectedClicked),
        returnType: typeof(ICommand),
        declaringType: typeof(RadioGroupComponent),
        defaultValue: null,
        defaultBindingMode: BindingMode.OneWay);

    public static readonly BindableProperty SelectionModeProperty = BindableProperty.Create(
        propertyName: nameof(SelectionMode),
        returnType: typeof(RadioGroupSelectionMode),
        declaringType: typeof(RadioGroupComponent),
        defaultValue: RadioGroupSelectionMode.Single,
        defaultBindingMode: BindingMode.OneWay);

    /// <summary>
    /// The change callback passes this component's binding context on to a layout that is a
    /// BindableObject. It runs only when a value is assigned, not for the default vertical layout.
    /// </summary>
    public static readonly BindableProperty ItemLayoutProperty = BindableProperty.Create(
        propertyName: nameof(ItemLayout),
        returnType: typeof(IItemsLayout),
        declaringType: typeof(RadioGroupComponent),
        defaultValue: LinearItemsLayout.Vertical,
        defaultBindingMode: BindingMode.OneWay,
        propertyChanged: OnInternalItemsLayoutPropertyChanged);

    #region Properties

    /// <summary>
    /// Selection changes flip IsChecked on the existing elements of this list in place; the
    /// handlers never assign a new list, so the property's own change notification is not raised by
    /// a tap.
    /// </summary>
    public List<RadioButtonModel> RadioItems
    {
        get => (List<RadioButtonModel>)GetValue(RadioItemsProperty);
        set => SetValue(RadioItemsProperty, value);
    }

    public ICommand OnItemSelectedClicked
    {
        get => (ICommand)GetValue(OnItemSelectedClickedProperty);
        set => SetValue(OnItemSelectedClickedProperty, value);
    }

    public string DefaultName
    {
        get => (string)GetValue(DefaultNameProperty);
        set => SetValue(DefaultNameProperty, value);
    }

    public bool DefaultChecked
    {
        get => (bool)GetValue(DefaultCheckedProperty);
        set => SetValue(DefaultCheckedProperty, value);
    }

    public ImageSource UnselectedButtonImage
    {
        get => (ImageSource)GetValue(UnselectedButtonImageProperty);
        set => SetValue(UnselectedButtonImageProperty, value);
    }

    public ImageSource SelectedButtonImage
    {
        get => (ImageSource)GetValue(SelectedButtonImageProperty);
        set => SetValue(SelectedButtonImageProperty, value);
    }

    public bool ShowDefault
    {
        get => (bool)GetValue(ShowDefaultProperty);
        set => SetValue(ShowDefaultProperty, value);
    }

    public string CustomName
    {
        get => (string)GetValue(CustomNameProperty);
        set => SetValue(CustomNameProperty, value);
    }

    public bool CustomChecked
    {
        get => (bool)GetValue(CustomCheckedProperty);
        set => SetValue(CustomCheckedProperty, value);
    }

    public bool ShowCustom
    {
        get => (bool)GetValue(ShowCustomProperty);
        set => SetValue(ShowCustomProperty, value);
    }

    public ICommand OnCustomItemSelectedClicked
    {
        get => (ICommand)GetValue(OnCustomItemSelectedClickedProperty);
        set => SetValue(OnCustomItemSelectedClickedProperty, value);
    }

    /// <summary>
    /// The list handler tests only for Single, so any other value takes the Multiple path.
    /// </summary>
    public RadioGroupSelectionMode SelectionMode
    {
        get => (RadioGroupSelectionMode)GetValue(SelectionModeProperty);
        set => SetValue(SelectionModeProperty, value);
    }

    #region Property Events

    /// <summary>
    /// Clears the inherited context from the layout being replaced and gives the new one the
    /// component's current BindingContext, so bindings inside the layout resolve against the same
    /// source as the component. A later change to the component's BindingContext is not forwarded
    /// here.
    /// </summary>
    static void OnInternalItemsLayoutPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (oldValue is BindableObject oldBindable)
            SetInheritedBindingContext(oldBindable, null);

        if (newValue is BindableObject newBindable)
            SetInheritedBindingContext(newBindable, bindable.BindingContext);
    }

    #endregion

    public IItemsLayout ItemLayout
    {
        get => (IItemsLayout)GetValue(ItemLayoutProperty);
        set => SetValue(ItemLayoutProperty, value);
    }

    #endregion

    #endregion

    public RadioGroupComponent()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Event handler for the toggle of default radio button
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void RadioButton_Tapped(object sender, TappedEventArgs e)
    {
        // The flag is flipped first and the branch reads the new value, so a tap that turns
        // Default on takes the first branch.
        DefaultChecked = !DefaultChecked;

        if (DefaultChecked)
        {
            // Turning Default on reports one placeholder model with code -1 in place of the real
            // items. The command runs before the loop below, so it still sees the previous
            // IsChecked flags on RadioItems.
            OnItemSelectedClicked.Execute(new List<RadioButtonModel>() { new(-1, "Default", false, RadioButtonType.Circle) });
            RadioItems.Where(static x => x.IsChecked).ToList().ForEach(static x => x.IsChecked = false);
        }
        else
        {
            // Turning Default off reports an empty selection, and every item is also left
            // unchecked.
            OnItemSelectedClicked.Execute(new List<RadioButtonModel>());
            RadioItems.Where(static x => x.IsChecked).ToList().ForEach(static x => x.IsChecked = false);
        }
    }

    /// <summary>
    /// Event handler for items selection toggle
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void RadioButtonFromList_Tapped(object sender, TappedEventArgs e)
    {
        // The tap parameter must be a RadioButtonModel or the cast throws. Items are matched to it
        // by Code, not by reference, so if codes repeat, every item with that code is affected.
        var model = (RadioButtonModel)e.Parameter;

        foreach (var item in RadioItems)
        {
            // Single example: codes 1, 2 and 3 with item 2 checked; tapping 3 unchecks item 2,
            // checks item 3 and clears both Default and Custom, so the command receives only item
            // 3. Tapping a checked item leaves it checked.
            if (SelectionMode == RadioGroupSelectionMode.Single)
            {
                if (item.Code == model.Code)
                {
                    CustomChecked = false;
                    DefaultChecked = false;

                    model.IsChecked = true;
                    item.IsChecked = true;
                }
                else if (item.IsChecked)
                {
                    item.IsChecked = false;
                }
            }
            else
            {
                // Multiple mode toggles the matching item according to model.IsChecked. When the
                // model is the same object as the list item, that is its current state. Default is
                // cleared in both branches, but CustomChecked is left as it was.
                if (item.Code == model.Code)
                {
                    if (model.IsChecked)
                    {
                        if (DefaultChecked)
                            DefaultChecked = false;

                        item.IsChecked = false;
                    }
                    else
                    {
                        if (DefaultChecked)
                            DefaultChecked = false;

                        item.IsChecked = true;
                    }
                }
            }
        }

        // Check if all are selected, then check the default radio button as well
        if (SelectionMode == RadioGroupSelectionMode.Multiple)
            if (RadioItems.Where(static obj => !obj.IsChecked).ToList().Count == 0)
                DefaultChecked = true;

        // Multiple example: items 1 and 2 checked, item 3 unchecked; tapping 3 checks it, no item
        // is left unchecked, so DefaultChecked becomes true and the command receives all three
        // real items rather than the -1 placeholder.
        OnItemSelectedClicked.Execute(RadioItems.Where(static obj => obj.IsChecked).ToList());
    }

    /// <summary>
    /// Event handler for custom radio button selection toggle
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void CustomRadioButton_Tapped(object sender, TappedEventArgs e)
    {
        // Always select custom, because can only be one
        CustomChecked = true;

        // Deselect the other RadioButtons
        DeselectAll();

        // Execute external command
        OnCustomItemSelectedClicked.Execute(null);
    }

    /// <summary>
    /// Deselect all radio buttons in the list
    /// </summary>
    public void DeselectAll()
    {
        // Clears only the list flags; DefaultChecked and CustomChecked are left unchanged, so
        // after a Custom tap, Default keeps whatever state it had.
        foreach (var item in RadioItems)
            item.IsChecked = false;
    }
}
