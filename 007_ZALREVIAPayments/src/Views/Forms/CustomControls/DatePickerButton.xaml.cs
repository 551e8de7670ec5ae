/*
 * A form date field: tapping the calendar reveals a picker, and choosing a date stores it in Value
 * with the time dropped, shows it as short-date text, re-validates and notifies an optional
 * listener. Validation only checks whether that displayed text is empty. When it is empty, the
 * frame turns red and an error label shows. Otherwise both are cleared. GetProp packages the
 * displayed text with metadata from Prop, so Prop must be assigned before it is called.
 */
using ZALREVIA.Payments.Models.Forms;
using ZALREVIA.Payments.Views.Forms.Interfaces;

namespace ZALREVIA.Payments.Views.Forms.CustomControls;

public partial class DatePickerButton : ContentView, FormField
{
	public static readonly BindableProperty TitleProperty =
		BindableProperty.Create(
			nameof(Title),
			typeof(string),
			typeof(DatePickerButton),
			default(string),
			BindingMode.TwoWay);

	public string Title
	{
		get => (string)GetValue(TitleProperty);
		set => SetValue(TitleProperty, value);
	}

	public static readonly BindableProperty ValueProperty = BindableProperty.Create(
			propertyName: nameof(Value),
			returnType: typeof(DateTime),
			declaringType: typeof(IdnpInputField),
			defaultValue: DateTime.Now,
			defaultBindingMode: BindingMode.TwoWay); 

	public DateTime Value
	{
		get => (DateTime)GetValue(ValueProperty);
		set => SetValue(ValueProperty, value);
	}

	public ShortProp? Prop { get; set; }
    public Action<bool> ListenerTextChangedStringIsValidated;


    public DatePickerButton()
	{
		InitializeComponent();
	}

	private void CalendarTapped(object sender, TappedEventArgs e)
	{
        DatePickerer.IsVisible = true;
    }

	/// <summary>
	/// Returns true only once a date has been picked. The border and error label change only if the
	/// named resource exists and is a Color, but the return value never depends on resources.
	/// </summary>
	public bool isDateValid()
	{
		

        if (PickedDate.Text=="")
		{
            if (Application.Current.Resources.TryGetValue("Red", out var BorderRed) && BorderRed is Color BorderRedGreen)
            {
                DatePickerFrame.BorderColor = BorderRedGreen;
                Error.IsVisible = true;
            }
        }
		else
		if (Application.Current.Resources.TryGetValue("Transparent", out var BorderTansparent) && BorderTansparent is Color BorderTransparentGreen)
		{
			DatePickerFrame.BorderColor = BorderTransparentGreen;
			Error.IsVisible = false;
		}

        return PickedDate.Text != "";
    }

    private void DatePicker_DateSelected(object sender, DateChangedEventArgs e)
    {
        var newDate = e.NewDate.Value;
        // Rebuilding from year, month and day zeroes the time, so 14:30 on 3 March is stored as
        // midnight on 3 March.
        Value = new DateTime(newDate.Year, newDate.Month, newDate.Day);

		CalendarHint.IsVisible = false;
		PickedDate.IsVisible = true;
		PickedDate.Text = newDate.ToShortDateString();
        // FormStepPage assigns the listener; the template pages assign none. The result is always
        // true here, since PickedDate.Text was just set to a non-empty string.
        var isValid = isDateValid();
        ListenerTextChangedStringIsValidated?.Invoke(isValid);
    }

	/// <summary>
	/// Dereferences Prop without a null check. The value sent is the displayed text in the current
	/// culture's short-date format, not the DateTime.
	/// </summary>
	public Prop GetProp()=>new()
	{
		Type = Prop.FieldType,
		
	    Value=PickedDate.Text,
		Name = Prop.FieldName,
		DisplayName = Prop.DisplayName,
        Id = Prop.FieldId,
		PropId = Prop.PropId
    };


    bool FormField.ValidateField()
    {
        return isDateValid();
    }

    /// <summary>
    /// Applies the same emptiness test as isDateValid but leaves the border and error label
    /// untouched.
    /// </summary>
    bool FormField.ValidateWithoutErrorField()
    {
        return PickedDate.Text != "";    
    }
}
