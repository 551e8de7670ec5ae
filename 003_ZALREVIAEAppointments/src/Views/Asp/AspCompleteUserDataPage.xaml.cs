/*
 * Builds the form on this page where the user completes personal and contact data, and feeds each
 * field's value and validity into the view model. Name, IDNP and birth date are filled from values
 * in secure storage, and phone and email are filled from the view model after its contact info
 * loads. Each field's validation callback sets a completion flag, stores the value on UserInfo
 * when valid, and calls CheckEnabledButton so the view model can re-evaluate its button. The view
 * model shows messages through the page's snack method, which the constructor hands to it.
 */
using ZALREVIA.EAppointments.ViewModels.Asp;
using ZALREVIA.Payments.Views.Forms.CustomControls;
using ZALREVIA.Shared.Extensions;
using ZALREVIA.Payments.Components;
using ZALREVIA.Shared.Resources.Translations;

namespace ZALREVIA.EAppointments.Views.Asp;

public partial class AspCompleteUserDataPage : ContentPage
{
    private AspCompleteUserDataViewModel _viewModel;
    /// <summary>
    /// Kept as a field because the date picker's handler updates its displayed text after the form
    /// is built.
    /// </summary>
    private DefaultSelector toDateSelector;
    
    public AspCompleteUserDataPage(AspCompleteUserDataViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
        _viewModel = viewModel;
        // Gives the view model a way to show snack messages through this page.
        _viewModel.ShowSnackMessage= ShowSnackMessage;
        // Not awaited, so the constructor returns before the fields exist; they are added to the
        // container only after the storage reads and GetContactsInfo finish.
        CompleteUserFields();
    }

    private async Task CompleteUserFields()
    {
        string idnp = await SecureStorage.Default.GetAsync("nameIdentifier");
        string firstName = await SecureStorage.Default.GetAsync("firstName");
        string lastName = await SecureStorage.Default.GetAsync("lastName");
        string birthDate = await SecureStorage.Default.GetAsync("birthDate");
        await _viewModel.GetContactsInfo();
        
        NameInputField name = new()
        {
            Title = Translations.SurnameNameWithPoints,
            Name = $"{firstName} {lastName}",
            FieldBackgroundColor = Application.Current.RequestedTheme == AppTheme.Dark 
                ? Colors.White 
                : Color.Parse("#5B5B5B"),
            Prop = new()
        };

        // Calls the field's tap handler directly, with no real sender, before its Value is read;
        // the name counts as completed without passing through the validation callback.
        name.NameIconClicked(null, new TappedEventArgs(null));
        _viewModel.UserInfo.Name = name.Value;
        _viewModel.NameCompleted = true;
        name.ListenerTextChangedIsValidated = isValid =>
        {
            _viewModel.NameCompleted = isValid;
            _viewModel.CheckEnabledButton();
            
            if (isValid)
            {
                _viewModel.UserInfo.Name = name.Value;
            }
        };

        IdnpInputField idnpField = new()
        {
            Title = Translations.IDNP,
            Idnp = idnp,
            FieldBackgroundColor = Application.Current.RequestedTheme == AppTheme.Dark 
                ? Colors.White 
                : Color.Parse("#5B5B5B"),
            Prop = new()
        };

        // Same direct handler call as for the name field, after which the IDNP is marked
        // completed.
        idnpField.ProfileTapped(null, new TappedEventArgs(null));
        _viewModel.UserInfo.Idnp = idnpField.Value;
        _viewModel.IdnpCompleted = true;
        idnpField.ListenerTextChangedIsValidated = isValid =>
        {
            _viewModel.IdnpCompleted = isValid;
            _viewModel.CheckEnabledButton();
            
            if (isValid)
            {
                _viewModel.UserInfo.Idnp = idnpField.Value;
            }
        };

        BorderlessDatePicker toDatePicker = new();
        var toDateTitle = Translations.TheDateOfBirth;
        toDateSelector = new DefaultSelector
        {
            EndImage = "ic_calendar.png",
            Name = toDateTitle.Replace(":", ""),
            BackgroundColor = Application.Current.RequestedTheme == AppTheme.Dark
                ? Colors.White :
                Color.Parse("#5B5B5B")
        };
        
        // Without a stored birth date, DateBirth stays unchanged until the user picks a date.
        if (birthDate.IsNotNullOrEmpty())
        {
            toDatePicker.Date = DateTime.Parse(birthDate);
            toDateSelector.Typed = birthDate;
            _viewModel.DateBirth = true;
            // The stored string is parsed with the current culture and saved in the normalised
            // form, so under an en-US culture "05/03/1990" becomes "1990-05-03", while the
            // selector still shows the raw stored text.
            _viewModel.UserInfo.DateOfBirth = DateTime.Parse(birthDate).ToString("yyyy-MM-dd");
        }
        
        toDatePicker.DateSelected += ToDatePicker_OnDateSelected;
        // Both children share the grid's single cell and the picker, added last, sits on top, so
        // at this opacity it is nearly invisible but still receives the taps over the selector.
        toDatePicker.Opacity = 0.02;

        Grid dateSelectorGrid = new()
        {
            Margin = new Thickness(12, 24, 12, 0),
            Children = { toDateSelector, toDatePicker }
        };
        
        // Phone has no completion flag set here; PhoneCompleted changes only through the
        // validation callback.
        InputField phone = new()
        {
            Title = Translations.PhoneWithoutPoints,
            KeyboardType = Keyboard.Telephone,
            Value = _viewModel.phonePrecompleted,
            FieldBackgroundColor = Application.Current.RequestedTheme == AppTheme.Dark 
                ? Colors.White 
                : Color.Parse("#5B5B5B"),
            Prop = new()
        };
        
        phone.ListenerTextChangedStringIsValidated = isValid =>
        {
            _viewModel.PhoneCompleted = isValid;
            _viewModel.CheckEnabledButton();
            
            if (isValid)
            {
                _viewModel.UserInfo.Phone = phone.Value;
            }
        };
        
        InputField email  = new()
        {
            Title = Translations.EmailWithoutPoints,
            KeyboardType = Keyboard.Email,
            Value =  _viewModel.emailPrecompleted,
            FieldBackgroundColor = Application.Current.RequestedTheme == AppTheme.Dark 
                ? Colors.White 
                : Color.Parse("#5B5B5B"),
            Prop = new()
        };
        
        email.ListenerTextChangedStringIsValidated = isValid =>
        {
            _viewModel.EmailCompleted = isValid;
            _viewModel.CheckEnabledButton();
            
            if (isValid)
            {
                _viewModel.UserInfo.Email = email.Value;
            }
        };
        
        container.Children.Add(name);
        container.Children.Add(idnpField);
        container.Children.Add(dateSelectorGrid);
        container.Children.Add(phone);
        container.Children.Add(email);
        // Evaluates the button once with the flags set during setup, since the callbacks run only
        // on later text changes.
        _viewModel.CheckEnabledButton();
    }
    
    private void ToDatePicker_OnDateSelected(object sender, DateChangedEventArgs e)
    {
        DateTime date = e.NewDate.Value;

        // Keeps the displayed text in the same yyyy-MM-dd form that is sent in UserInfo.
        toDateSelector.Typed = date.ToString("yyyy-MM-dd");
        _viewModel.DateBirth = true;
        _viewModel.CheckEnabledButton();
        _viewModel.UserInfo.DateOfBirth= date.ToString("yyyy-MM-dd");
    }
    
    /// <summary>
    /// async void so it fits the view model's delegate; callers do not wait for the snack to
    /// finish.
    /// </summary>
    private async void ShowSnackMessage(bool result, string message)
    {
        await BottomSnack.ShowSnackMessage(result, message, 2000);
    }
}
