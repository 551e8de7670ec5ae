/*
 * Shows one child's health card whose header toggles a collapsible details section and whose
 * vaccines area hands the child's vaccine data to a command supplied by the host page. The host
 * fills the bindable properties and two callbacks when it builds the card. Setting BindingContext
 * to the view itself lets the XAML bind straight to those properties. When the details open, the
 * card calls the host's HideUserDetailsAction so the host can collapse its own section. The host
 * closes every card through HideDetails.
 */
using ZALREVIA.EHealth.Models;
using ZALREVIA.Payments.Utils;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;
using System.Windows.Input;

namespace ZALREVIA.EHealth.Views;

public partial class ChildHealthInfo : ContentView
{
#region Bindable Properties

    public static readonly BindableProperty NameProperty = BindableProperty.Create(nameof(Name), typeof(string), typeof(ChildHealthInfo));

    public static readonly BindableProperty SurnameProperty = BindableProperty.Create(nameof(Surname), typeof(string), typeof(ChildHealthInfo));

    public static readonly BindableProperty DoctorProperty = BindableProperty.Create(nameof(Doctor), typeof(string), typeof(ChildHealthInfo));

    public static readonly BindableProperty VaccinesProperty = BindableProperty.Create(nameof(Vaccines), typeof(List<Dose>), typeof(ChildHealthInfo));

    /// <summary>
    /// Defaults to false, so a card whose host never sets it shows as not vaccinated.
    /// </summary>
    public static readonly BindableProperty IsVaccinatedProperty = BindableProperty.Create(nameof(IsVaccinated), typeof(bool), typeof(ChildHealthInfo), false);

    public static readonly BindableProperty MedicalInstitutionProperty = BindableProperty.Create(nameof(MedicalInstitution), typeof(string), typeof(ChildHealthInfo));

    public static readonly BindableProperty ProfilePictureProperty = BindableProperty.Create(nameof(ProfilePicture), typeof(ImageSource),
        typeof(ChildHealthInfo));

    public string Name
    {
        get => (string)GetValue(NameProperty);
        set => SetValue(NameProperty, value);
    }

    public string Surname
    {
        get => (string)GetValue(SurnameProperty);
        set => SetValue(SurnameProperty, value);
    }

    public string Doctor
    {
        get => (string)GetValue(DoctorProperty);
        set => SetValue(DoctorProperty, value);
    }

    public List<ZALREVIA.EHealth.Models.Dose> Vaccines
    {
        get => (List<ZALREVIA.EHealth.Models.Dose>)GetValue(VaccinesProperty);
        set => SetValue(VaccinesProperty, value);
    }

    public bool IsVaccinated
    {
        get => (bool)GetValue(IsVaccinatedProperty);
        set => SetValue(IsVaccinatedProperty, value);
    }

    public string MedicalInstitution
    {
        get => (string)GetValue(MedicalInstitutionProperty);
        set => SetValue(MedicalInstitutionProperty, value);
    }

    public ImageSource ProfilePicture
    {
        get => (ImageSource)GetValue(ProfilePictureProperty);
        set => SetValue(ProfilePictureProperty, value);
    }

    public ICommand VaccinesClicked
    {
        get => (ICommand)GetValue(VaccinesClickedProperty);
        set => SetValue(VaccinesClickedProperty, value);
    }

    public static readonly BindableProperty VaccinesClickedProperty = BindableProperty.Create(nameof(VaccinesClicked), typeof(ICommand), typeof(ChildHealthInfo));

    public HideUserDetailsActionDelegate HideUserDetailsAction
    {
        get => (HideUserDetailsActionDelegate)GetValue(HideUserDetailsActionProperty);
        set => SetValue(HideUserDetailsActionProperty, value);
    }

    /// <summary>
    /// MainEHealthPage sets this to a method that collapses its main user section, so opening one
    /// child's details collapses the parent section.
    /// </summary>
    public static readonly BindableProperty HideUserDetailsActionProperty = BindableProperty.Create(nameof(HideUserDetailsAction), typeof(HideUserDetailsActionDelegate), typeof(ChildHealthInfo));

    public delegate void HideUserDetailsActionDelegate();

    /// <summary>
    /// Typed as object and passed unchanged as the command parameter. MainEHealthPage stores a List
    /// of Models.Dose here.
    /// </summary>
    public object VaccineList
    {
        get => GetValue(VaccineListProperty);
        set => SetValue(VaccineListProperty, value);
    }

    public static readonly BindableProperty VaccineListProperty = BindableProperty.Create(nameof(VaccineList), typeof(object), typeof(ChildHealthInfo));
#endregion
    /// <summary>
    /// Starts false, so the first tap on the header opens the details. HideDetails resets it so the
    /// next tap opens them again.
    /// </summary>
    private bool isExpanded;

    public ChildHealthInfo()
    {
        InitializeComponent();
        // Points bindings at this view rather than at an inherited context, so the XAML reads this
        // card's own properties.
        BindingContext = this;
    }

    private void Vaccines_OnTapped(object sender, TappedEventArgs e)
    {
        // The null-conditional call means a tap does nothing when no command was supplied.
        VaccinesClicked?.Execute(VaccineList);
    }

    /// <summary>
    /// Called by the host for every card when the main section is toggled. The flag is reset along
    /// with the visibility and the chevron so the next header tap toggles from a closed state.
    /// </summary>
    public void HideDetails()
    {
        Details.IsVisible = false;
        Chevron.Source = "chevron_down.png";
        isExpanded = false;
    }

    private void Details_OnTapped(object sender, TappedEventArgs e)
    {
        isExpanded = !isExpanded;
        Details.IsVisible = isExpanded;
        Chevron.Source = isExpanded ? "chevron_up.png" : "chevron_down.png";

        // Only opening calls back to the host; closing leaves the host's section as it is.
        if (isExpanded)
        {
            HideUserDetailsAction();
        }
    }
}
