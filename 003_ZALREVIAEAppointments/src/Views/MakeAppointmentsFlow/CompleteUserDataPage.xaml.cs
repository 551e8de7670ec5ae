/*
 * Builds the personal-data form of the appointment flow in code and wires each field to the view
 * model. It reads the identity values from secure storage and loads contact info through the view
 * model. It then creates name, IDNP, optional passport, address, phone and email fields and
 * pre-fills name, IDNP, phone and email. Most fields report validity to a completed flag, re-run
 * CheckEnabledButton and copy valid text into UserInfo. The view model sends messages back through
 * the ShowSnackMessage delegate.
 */
using ZALREVIA.EAppointments.ViewModels.MakeAppointmentsFlow;
using ZALREVIA.Payments.Models.Forms;
using ZALREVIA.Payments.Views.Forms.CustomControls;
using ZALREVIA.Shared.Resources.Translations;

namespace ZALREVIA.EAppointments.Views.MakeAppointmentsFlow;

public partial class CompleteUserDataPage : ContentPage
{
    private CompleteUserDataViewModel _viewModel;

    public CompleteUserDataPage(CompleteUserDataViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
        _viewModel = viewModel;
        // Installed before field setup starts, so the view model can reach this page's snack bar
        // from then on.
        _viewModel.ShowSnackMessage = ShowSnackMessage;
        // Started without await, so the constructor returns while the storage reads and
        // GetContactsInfo are pending, and the fields appear in container later.
        CompleteUserFields();
    }
    
    private async Task CompleteUserFields()
    {
        var idnp = await SecureStorage.GetAsync("nameIdentifier");  
        var firstName = await SecureStorage.GetAsync("firstName");
        var lastName = await SecureStorage.GetAsync("lastName");  
        
        // Awaited before the phone and email fields are built, because they read phonePrecompleted
        // and emailPrecompleted.
        await _viewModel.GetContactsInfo();
        
        
        // String concatenation turns a missing stored name part into empty text, so "Ana" with no
        // last name gives "Ana ".
        var view = new NameInputField
        {
            Title = Translations.SurnameNameWithPoints,
            Name = firstName + " " + lastName,
            FieldBackgroundColor = Application.Current.RequestedTheme == AppTheme.Light
                ? Colors.White
                : Color.Parse("#5B5B5B"),
            Prop = new ShortProp()
        };
        // The tap handler is called in code with no sender, and Value is read right after, so the
        // view model takes whatever the field holds after this call.
        view.NameIconClicked(null, new TappedEventArgs(null));
        _viewModel.UserInfo.Name = view.Value;
        // The pre-filled name counts as complete until its validation callback reports otherwise.
        _viewModel.NameCompleted = true;
        
        // An invalid result clears only the flag, so UserInfo.Name keeps the last valid value.
        view.ListenerTextChangedIsValidated = isValid =>
        {
            _viewModel.NameCompleted = isValid;
            _viewModel.CheckEnabledButton();
            if (isValid)
            {
                _viewModel.UserInfo.Name = view.Value;
            }
        };


        var idnpView = new IdnpInputField
        {
            Title = Translations.IDNP,
            Idnp = idnp,
            FieldBackgroundColor = Application.Current.RequestedTheme == AppTheme.Light
                ? Colors.White
                : Color.Parse("#5B5B5B"),
            Prop = new ShortProp()
        };
        // Same pattern as the name field: trigger the handler, copy Value, and mark IDNP complete
        // up front.
        idnpView.ProfileTapped(null, new TappedEventArgs(null));
        _viewModel.UserInfo.Idnp = idnpView.Value;
        _viewModel.IdnpCompleted = true;
        
        idnpView.ListenerTextChangedIsValidated = isValid =>
        {
            _viewModel.IdnpCompleted = isValid;
            _viewModel.CheckEnabledButton();
            if (isValid)
            {
                _viewModel.UserInfo.Idnp = idnpView.Value;
            }
        };


        // Address starts empty, and AddressCompleted changes only through this field's callback.
        var address = new InputField
        {
            Title = Translations.ResidenceAddress,
            KeyboardType = Keyboard.Text,
            FieldBackgroundColor = Application.Current.RequestedTheme == AppTheme.Light
                ? Colors.White
                : Color.Parse("#5B5B5B"),
            Prop = new ShortProp()
        };
        address.ListenerTextChangedStringIsValidated = isValid =>
        {
            _viewModel.AddressCompleted = isValid;
            _viewModel.CheckEnabledButton();
            if (isValid)
            {
                _viewModel.UserInfo.Address = address.Value;
            }
        };


        // Phone text is pre-filled, but PhoneCompleted still waits for the callback.
        var phone = new InputField
        {
            Title = Translations.PhoneWithoutPoints,
            KeyboardType = Keyboard.Telephone,
            Value = _viewModel.phonePrecompleted,
            FieldBackgroundColor = Application.Current.RequestedTheme == AppTheme.Light
                ? Colors.White
                : Color.Parse("#5B5B5B"),
            Prop = new ShortProp()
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

        var email = new InputField
        {
            Title = Translations.EmailWithoutPoints,
            KeyboardType = Keyboard.Email,
            Value = _viewModel.emailPrecompleted,
            FieldBackgroundColor = Application.Current.RequestedTheme == AppTheme.Light
                ? Colors.White
                : Color.Parse("#5B5B5B"),
            Prop = new ShortProp()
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

        // A foreign citizen's booking is sent with a passport number (UserInfo.Passport).
        var passport = new InputField
        {
            Title = Translations.PassportNumber,
            KeyboardType = Keyboard.Text,
            FieldBackgroundColor = Application.Current.RequestedTheme == AppTheme.Light
                ? Colors.White
                : Color.Parse("#5B5B5B"),
            Prop = new ShortProp()
        };
        // Unlike the other fields, an invalid passport resets Passport to null and touches no
        // completed flag or button check.
        passport.ListenerTextChangedStringIsValidated = isValid =>
            _viewModel.UserInfo.Passport = isValid ? passport.Value : null;

        // The order of these Add calls is the on-screen order.
        container.Children.Add(view);
        container.Children.Add(idnpView);
        // Only CitizenshipSelected == 1 places the passport field between IDNP and address.
        if (_viewModel.CitizenshipSelected == 1)
            container.Children.Add(passport);
        container.Children.Add(address);
        container.Children.Add(phone);
        container.Children.Add(email);

        // Re-checks the button once name and IDNP are flagged complete, before the user types
        // anything.
        _viewModel.CheckEnabledButton();
    }
    
    /// <summary>
    /// Because the method is async void, the view model's call returns at once without waiting for
    /// the snack bar.
    /// </summary>
    private async void ShowSnackMessage(bool result, string message)
    {
        await BottomSnack.ShowSnackMessage(result, message, 2000);
    }
}
