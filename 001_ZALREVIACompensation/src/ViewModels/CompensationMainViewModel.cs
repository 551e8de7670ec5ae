/*
 * Loads the companies the user may apply for and their existing compensation applications for the
 * main screen. LoadData reads comma-separated entries from SecureStorage and splits each into a
 * name and an Idno. It asks the dashboard service which of these are eligible and keeps the
 * returned companies, matching their names back by Idno. If no applications are loaded yet, it
 * fetches up to 20 of them for the eligible Idnos. The commands pass the eligible companies, or
 * one selected application, to the next page, and the view model navigates back when no company
 * data is stored.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using ZALREVIA.Shared.I18n;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.MyData.Models;
using ZALREVIA.Shared.Networking.ServiceModels.Requests;
using ZALREVIA.Shared.Networking.Services;
using ZALREVIA.Shared.ViewModels;
using ZALREVIA.Shared.Networking.Models.Compensations.ResponseModels;
using ZALREVIA.Shared.Networking.Models.Compensations.RequestModels;
using ZALREVIA.Shared.Networking.Models.Compensations;
using ZALREVIA.Compensation.Models;

namespace ZALREVIA.Compensation.ViewModels
{
    using System.Collections.Generic;
    using Microsoft.Maui.Controls;

    public partial class CompensationMainViewModel : BaseViewModel
    {
        #region Fields

        private readonly INavigationService _navigationService;
        /// <summary>
        /// Created here rather than injected, so each view model instance has its own service.
        /// </summary>
        private readonly DashboardApiService _dashboardService;
        #endregion
        #region Properties
        /// <summary>
        /// Filled only when it is empty, so later LoadData calls never add duplicates and never
        /// refresh existing items.
        /// </summary>
        public ObservableCollection<CompensationItem> Applications { get; set; }

        /// <summary>
        /// Replaced with the eligible companies after each successful eligibility check;
        /// BeginProcess hands this list on.
        /// </summary>
        private List<Company> Companies { get; set; }
        #endregion

        #region Constructor
        public CompensationMainViewModel(INavigationService navigationService)
        {

            _navigationService = navigationService;
            _dashboardService = new DashboardApiService();
            Applications = new ObservableCollection<CompensationItem>();
            Companies = new List<Company>();
        }

        public async Task LoadData()
        {
            // Cleared first so that a reload whose eligibility response is missing or empty leaves
            // no companies from an earlier load.
            Companies.Clear();
            List<Company> allCompaniesList = new List<Company>();
            string companyData = await SecureStorage.GetAsync("company_data");
            if(companyData != null)
            {
                // An entry without a comma becomes a one-element array, so a single stored company
                // goes through the same loop.
                string[] companyPairs = companyData.Contains(',')
                ? companyData.Split(',')
                : new[] { companyData };
                List<string> companiesIdnoListToCheckEligibility = new List<string>();
                foreach (var bill in companyPairs)
                {
                    // An entry uses '+' as its separator when it contains one, otherwise spaces;
                    // an entry with neither gives an empty name and the whole entry as the Idno.
                    string[] parts = bill.Contains('+') ? bill.Split('+') : bill.Split(' ');

                    string billNumber = "";
                    string idno = "";
                    // All tokens but the last are rejoined with spaces, so "Alfa+Beta+123" gives
                    // the name "Alfa Beta" and Idno "123".
                    for (int i = 0; i < parts.Length-1; i++)
                    {
                        billNumber += parts[i] + " ";
                    }
                    idno = parts[parts.Length - 1];

                    Company company = new Company
                    {
                        Name = billNumber.TrimEnd(),
                        Idno = idno
                    };
                    // Idnos are sent in stored order, and duplicate entries are sent twice.
                    companiesIdnoListToCheckEligibility.Add(idno);
                    allCompaniesList.Add(company);
                }

                var checkCompaniesResponse = await _dashboardService.CheckEligibility(companiesIdnoListToCheckEligibility);
                if(checkCompaniesResponse != null)
                {
                    var checkedInformation = checkCompaniesResponse.data;
                    if(checkedInformation != null)
                    {

                        if (checkedInformation.Count > 0)
                        {
                            // The name comes from the first parsed entry with the same Idno; an
                            // Idno the service returns that is not in storage gets a null name.
                            var eligibleCompanies = checkCompaniesResponse.data.Select(company => new Company
                            {
                                Name = allCompaniesList
                                    .Where(c => c.Idno == company.Idno)
                                    .Select(c => c.Name)
                                    .FirstOrDefault(),
                                Idno = company.Idno,
                                Invoices = company.Invoices,
                                AskForAdditionalAid = company.AskForAdditionalAid
                            }).ToList();

                            Companies = new List<Company>(eligibleCompanies.Count);
                            Companies.AddRange(eligibleCompanies);
                            // Once applications are loaded, later calls only refresh Companies and
                            // skip the status request.
                            if (Applications.Count > 0)
                            {
                                return;
                            }

                            // IsBusy covers only the status request, not the eligibility check
                            // before it.
                            IsBusy = true;
                            // Only page 0 with 20 items is requested, and the filter holds just
                            // the Idnos the eligibility response returned.
                            var statusRequest = new CompensationStatusRequest
                            {
                                Page = 0,
                                PageSize = 20,
                                SortDirection = 0,
                                Keyword = "",
                                SearchableColumns = ["",],
                                Filter = new Filter() { IdnoList = checkedInformation.Select(c => c.Idno).ToList() }
                            };
                            var requestStatusResponse = await _dashboardService.VerifyRequestStatus(statusRequest);
                            if (requestStatusResponse != null)
                            {
                                if (requestStatusResponse.data != null)
                                {
                                    if (requestStatusResponse.data.Items.Count > 0)
                                    {
                                        foreach (var request in requestStatusResponse.data.Items)
                                        {
                                            // Items are added one at a time, so each one raises
                                            // its own collection change for the bound list.
                                            Applications.Add(request);
                                        }
                                    }
                                }
                            }
                            IsBusy = false;
                        }
                    }

                }
            }
            else
            {
                // With no stored company data, the page is left at once.
                await Close();
            }


        }
        #endregion

        #region Commands

        [RelayCommand]
        private async Task BeginProcess()
        {
            // ToList hands the next page a copy, so a later LoadData replacing Companies does not
            // change what that page received.
            await _navigationService.GoToAsync("CompensationCompanyInformationPage", new Dictionary<string, object>
            {
                ["companies"] = Companies.ToList()
            }, true);
        }


        [RelayCommand]
        private async Task ShowDetailsPage(CompensationItem selectedApplication)
        {
            // The "application" key matches the one
            // CompensationDetailsViewModel.ApplyQueryAttributes reads and casts to
            // CompensationItem.
            await _navigationService.GoToAsync("CompensationDetailsPage", new Dictionary<string, object>
            {
                ["application"] = selectedApplication
            }, true);
        }

        [RelayCommand]
        private async Task Close()
        {
            await _navigationService.GoBackAsync(1, true);
        }
        #endregion
    }

}
