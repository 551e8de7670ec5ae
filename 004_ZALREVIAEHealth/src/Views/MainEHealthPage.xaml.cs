/*
 * Hosts the e-health page, which shows a collapsible user section, an insurance status, an
 * authentication bottom sheet and a stack of child health cards. The constructor hands the view
 * model callbacks that rebuild the children, open and close the sheet and switch the insurance
 * visual state. The page's Loaded event is routed to the view model's LoadedCommand. The user
 * section and the child cards exclude each other: opening a child collapses the user section, and
 * toggling the user section closes every child's details.
 */
using CommunityToolkit.Maui.Behaviors;
using ZALREVIA.EHealth.Models;
using ZALREVIA.EHealth.ViewModels;
using ZALREVIA.MyData.Src.Models.Api;
using ZALREVIA.Payments.Utils;
using ZALREVIA.Shared.Utility;

namespace ZALREVIA.EHealth.Views;

public partial class MainEHealthPage : ContentPage
{
   private MainEHealthViewModel _viewModel;
   /// <summary>
   /// Starts true, so the first tap on the user header collapses the section.
   /// </summary>
   private bool isExpanded = true;
    
   public MainEHealthPage(MainEHealthViewModel viewModel)
   {
      InitializeComponent();
      BindingContext = viewModel;
      _viewModel = viewModel;

      // These callbacks are assigned before the Loaded behavior is added, so they are in place by
      // the time LoadedCommand can run and call them.
      _viewModel.ShowChildrenData = ShowChildrenData;
      _viewModel.OpenAuthBottomSheetAction = OpenAuthenticateSheet;
      _viewModel.CloseAuthBottomSheetAction = CloseAuthenticateSheet;
      _viewModel.SetInsuredStatusAction = SetInsuredStatus;
      _viewModel.SetUninsuredStatusAction = SetUninsuredStatus;
      _viewModel.SetUnknownPolicyStatusAction = SetUnknownPolicyStatus;

      // Shows the "Unknown" state until the view model reports a policy status.
      SetUnknownPolicyStatus();

      // Dismissing the sheet also notifies the view model through Close.
      AuthBottomSheet.Dismissed = (() => { _viewModel.Close(); });
      Behaviors.Add(new EventToCommandBehavior()
      {
         EventName = nameof(ContentPage.Loaded),
         Command = viewModel.LoadedCommand
      });
   }
   
   private async Task OpenAuthenticateSheet()
   {
      await AuthBottomSheet.OpenBottomSheet();
   }
   
   private async Task CloseAuthenticateSheet()
   {
      await AuthBottomSheet.CloseBottomSheet();
   }

   private void BuyInsuranceTapped(object sender, TappedEventArgs e)
   {
      Animations.FadeIn(BuyInsuranceButton);
   }

   private void Vaccines_OnTapped(object? sender, TappedEventArgs e)
   {
      Animations.FadeIn(VaccinesGrid);
   }

   private void SetInsuredStatus()
   {
       VisualStateManager.GoToState(InsuranceStatusGrid, "Insured");
   }
   
   private void SetUninsuredStatus()
   {
       VisualStateManager.GoToState(InsuranceStatusGrid, "Uninsured");
   }
   
   private void SetUnknownPolicyStatus()
   {
       VisualStateManager.GoToState(InsuranceStatusGrid,"Unknown");
   }

    /// <summary>
    /// Clearing first means a repeated call replaces the cards instead of adding a second copy.
    /// Every card shares the same vaccines command and the same collapse callback.
    /// </summary>
    private void ShowChildrenData(List<ChildrenModel> children)
    {
        ChildrenStack.Children.Clear();

        foreach (var child in children)
        {
            var childView = new ChildHealthInfo
            {
                Surname = child.Lastname,
                Name = child.Firstname,
                Doctor = child.MedicalStatus.FamilyDoctor?.DoctorName ?? "",
                MedicalInstitution = child.MedicalStatus.FamilyDoctor?.InstitutionName ?? "",
                ProfilePicture = child.PhotoImage,
                IsVaccinated = child.IsVaccinated,
                HideUserDetailsAction = HideUserDetails,
                VaccineList = MapVaccines(child.MedicalStatus.Vaccines),
                VaccinesClicked = _viewModel.ChildVaccinesTappedCommand
            };
            ChildrenStack.Children.Add(childView);    
        }
    }

    /// <summary>
    /// Copies each API dose into a Models.Dose field by field and keeps the order. An empty input
    /// gives an empty list.
    /// </summary>
    private List<Models.Dose> MapVaccines(List<VaccineDose> childVaccines)
    {
        List<Models.Dose> doses = new List<Models.Dose>();
        foreach (var vaccine in childVaccines)
        {
            Models.Dose dose = new Models.Dose()
            {
                VaccineDoses = vaccine.VaccineDoses,
                VaccineDate = vaccine.VaccineDate,
                VaccineName = vaccine.VaccineName,
                VaccineType = vaccine.VaccineType,
                VaccineProduct = vaccine.VaccineProduct,
                VaccineManufacturer = vaccine.VaccineManufacturer,
                VaccineCertificateIdentifier = vaccine.VaccineCertificateIdentifier,
                VaccineAdministrationDistrict = vaccine.VaccineAdministrationDistrict,
                VaccineAdministrationLocality = vaccine.VaccineAdministrationLocality,
                VaccineAdministrationInstitution = vaccine.VaccineAdministrationInstitution
            };
            doses.Add(dose);
        }
        return doses;
    }

    private void HideUserDetails()
    {
        // Collapses the main section when a child card opens its details. The chevron and the flag
        // are updated with it, so the next header tap expands again.
        VisualStateManager.GoToState(MainFrame, "Collapsed");
        Chevron.Source = "chevron_down.png";
        Logg.Log("Hide user details from childred, and is expanded in main: " + isExpanded.ToString());

        isExpanded = false;
    }


    private void UserDetails_OnTapped(object sender, TappedEventArgs e)
    {
        Logg.Log("user details is tapped, and is expanded in main: " + isExpanded.ToString());

        // For example, when the flag is true a tap sets it to false, shows chevron_down and moves
        // to "Collapsed".
        isExpanded = !isExpanded;
        Chevron.Source = isExpanded ? "chevron_up.png" : "chevron_down.png";
        VisualStateManager.GoToState(MainFrame, isExpanded ? "Expanded" : "Collapsed");

        // Runs after either toggle direction, so every child card is closed whether the main
        // section opens or closes.
        foreach (var child in ChildrenStack.Children)
        {
            // The cast relies on ChildrenStack holding only ChildHealthInfo views, which is what
            // ShowChildrenData adds.
            var cChild = (ChildHealthInfo)child;
            cChild.HideDetails();
        }
    }
}
