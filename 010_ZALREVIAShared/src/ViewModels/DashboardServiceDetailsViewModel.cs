/*
 * Backs a public-service details page. Shell navigation hands it a service code through
 * ApplyQueryAttributes, which starts a GET for that service. The JSON is read into the nested DTO
 * classes, its steps and costs are put in order, and it is stored in Model. Section visibility
 * flags and the online-request flag are then derived from the loaded data. Relay commands toggle
 * per-section expand flags, navigate back, or open the first step's channel URL in the browser.
 * Computed properties on the DTOs produce the Romanian display text for costs and filter documents
 * by type.
 */
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Core.Extensions;
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.Shared.Configs.Constants;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.Networking;
using ZALREVIA.Shared.Networking.Requests;
using ZALREVIA.Shared.Networking.Services;
using ZALREVIA.Shared.Utility;
using System.Collections.ObjectModel;
using System.Net.Http.Json;
using System.Text.Json.Serialization;

namespace ZALREVIA.Shared.ViewModels;

public partial class DashboardServiceDetailsViewModel : BaseViewModel, IQueryAttributable
{
    /// <summary>
    /// Copied from the "eService" query attribute; nothing else in this class changes it.
    /// </summary>
    [ObservableProperty]
    bool eService;

    
    /// <summary>
    /// Starts as an empty instance so bindings have an object to read before the fetch completes or
    /// if it fails.
    /// </summary>
    [ObservableProperty]
    private ServiceDetailsModel model = new ServiceDetailsModel();

    [ObservableProperty]
    public ObservableCollection<PublicService> servicesList = new ObservableCollection<PublicService>();

    /// <summary>
    /// Set to true when a fetch begins and reset to false on both the success and the failure path
    /// of GetServiceDetails.
    /// </summary>
    [ObservableProperty]
    public bool isRequestOngoing;

    /// <summary>
    /// The four section flags default to true, so sections are visible before data arrives and stay
    /// visible if the fetch fails; only a successful fetch recomputes them.
    /// </summary>
    [ObservableProperty]
    private bool descriptionShow = true;

    [ObservableProperty]
    private bool processObtainsShow = true;

    [ObservableProperty]
    private bool costsShow = true;

    [ObservableProperty]
    private bool documentsShow = true;

    /// <summary>
    /// The Actions*Open flags start false and are flipped only by their matching Open*Actions
    /// commands.
    /// </summary>
    [ObservableProperty]
    private bool actionsDescriptionOpen;

    [ObservableProperty]
    private bool actionsProcessObtainsOpen;

    [ObservableProperty]
    private bool actionsCostsOpen;

    [ObservableProperty]
    private bool actionsDocumentsOpen;

    [ObservableProperty]
    private bool actionsNormativesOpen;

    [ObservableProperty]
    private bool actionsComplaintsOpen;

    [ObservableProperty]
    private bool normativesShow;

    [ObservableProperty]
    private bool complaintsShow;


    [ObservableProperty]
    private bool actionsOpen;

    /// <summary>
    /// True only when the loaded data lets RequestOnlineService open a URL; both use the same test
    /// on the first step.
    /// </summary>
    [ObservableProperty]
    private bool requestOnline;

    INavigationService _navigationService;

    public DashboardServiceDetailsViewModel(INavigationService navigationService)
    {
        _navigationService = navigationService;
    }

    /// <summary>
    /// GetServiceDetails is started without being awaited, so this method returns while the request
    /// is still pending. EService is assigned after the fetch has begun and before its result
    /// arrives.
    /// </summary>
    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        if (query.ContainsKey("code"))
        {
            var code = (string)query["code"];
            GetServiceDetails(code);
        }


        if (query.ContainsKey("eService"))
        {
            EService = (bool)query["eService"];
        }
    }

    /// <summary>
    /// Any null result, or a null data payload, leaves Model and every derived flag at its previous
    /// value and only clears the busy flag.
    /// </summary>
    async Task GetServiceDetails(string code)
    {
        IsRequestOngoing = true;

        var result = await GetServiceDetailsRequest(code);

        if (result != null && result.data != null)
        {
            // Null lists from the JSON become empty lists so the Count checks below cannot fail.
            // Steps are sorted by ascending Order, and costs by descending DurationValue, so costs
            // of 5 and 30 days are listed as 30 then 5.
            var steps = (result.data.Steps ?? new List<Step>()).OrderBy(item => item.Order).ToList();
            var costs = (result.data.Costs ?? new List<Cost>()).OrderByDescending(item => item.DurationValue).ToList();
            result.data.Steps = steps;
            result.data.Costs = costs;
            Model = result.data;

            // The description section depends only on the Romanian objective text; the Ru and En
            // texts are not checked.
            DescriptionShow = !string.IsNullOrEmpty(Model.Objective.Ro);
            ProcessObtainsShow = Model.Steps.Count == 0 ? false : true;
            CostsShow = Model.Costs.Count == 0 ? false : true;
            DocumentsShow = Model.DocumentsRequired.Count == 0 ? false : true;

            // Steps are already sorted at this point, so the URL tested belongs to the step with
            // the lowest Order.
            RequestOnline = (Model.Steps.Count > 0 && !string.IsNullOrEmpty(Model.Steps[0].ChannelUrl)) ? true : false;

            IsRequestOngoing = false;
        }
        else
        {
            IsRequestOngoing = false;
        }
    }

    /// <summary>
    /// Returns null in three cases: no internet access, a non-success status, or any exception.
    /// Callers cannot tell these cases apart. The service code is appended as the last path
    /// segment.
    /// </summary>
    public async Task<RequestResult<ServiceDetailsModel>?> GetServiceDetailsRequest(string serviceCode)
    {
        try
        {
            if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
            {
                NetworkManager networkManager = new NetworkManager();

                string path = NetworkConstants.BaseMainServicesPath + "/rsspa-api/public-service/code/" + serviceCode;
                Dictionary<string, string> pDict = new Dictionary<string, string>();

                HttpResponseMessage result = await networkManager.GetRequest(path, pDict, false, true, true, true);
                NetworkManager.PrintDebug(result);
                if (result.IsSuccessStatusCode)
                {
                    // System.Net.Http.Json reads with web defaults, so property names match
                    // case-insensitively. A JSON null body gives a wrapper whose data is null, and
                    // GetServiceDetails rejects that.
                    var res = new RequestResult<ServiceDetailsModel>(await result.Content.ReadFromJsonAsync<ServiceDetailsModel>());
                    return res;
                }
                else
                {
                    // The error body is passed to DeserializeError, but the caller still receives
                    // only null.
                    NetworkManager.DeserializeError(result);
                    return null;
                }
            }
            else
            {
                return null;
            }
        }
        catch (Exception)
        {
            return null;
        }
    }

    [RelayCommand]
    public async Task Close()
    {
        await _navigationService.GoBackAsync(1, true);
    }

    [RelayCommand]
    public async Task RequestOnlineService()
    {
        // The guard makes the command a no-op when there are no steps or the first step has no
        // URL. Browser.OpenAsync hands the URL to the platform browser.
        if (Model.Steps.Count > 0 && !string.IsNullOrEmpty(Model.Steps[0].ChannelUrl))
        {
            await Browser.OpenAsync(Model.Steps[0].ChannelUrl);
        }
    }

    [RelayCommand]
    public void RequestOnlineStep()
    {
    }

    /// <summary>
    /// Each Open*Actions command flips only its own flag, so several sections can be expanded at
    /// once.
    /// </summary>
    [RelayCommand]
    public void OpenDescriptionActions()
    {
        ActionsDescriptionOpen = !ActionsDescriptionOpen;
    }

    [RelayCommand]
    public void OpenProccessDetailsActions()
    {
        ActionsProcessObtainsOpen = !ActionsProcessObtainsOpen;
    }

    [RelayCommand]
    public void OpenCostsActions()
    {
        ActionsCostsOpen = !ActionsCostsOpen;
    }

    [RelayCommand]
    public void OpenDocumentsActions()
    {
        ActionsDocumentsOpen = !ActionsDocumentsOpen;
    }

    [RelayCommand]
    public void OpenNormativesActions()
    {
        ActionsNormativesOpen = !ActionsNormativesOpen;
    }

    [RelayCommand]
    public void OpenComplaintsActions()
    {
        ActionsComplaintsOpen = !ActionsComplaintsOpen;
    }

    [RelayCommand]
    public void OpenActions()
    {
        ActionsOpen = !ActionsOpen;
    }

    [RelayCommand]
    public void CreatePowerAttorney()
    {
    }

    [RelayCommand]
    public void MakeAppointment()
    {
    }




    /// <summary>
    /// Mirrors the JSON returned by the service endpoint. Any list may be null after
    /// deserialization. GetServiceDetails replaces null Steps and Costs, and the Documents-based
    /// getters handle a null Documents themselves.
    /// </summary>
    public class ServiceDetailsModel
    {
        public string Id { get; set; }
        public string Code { get; set; }
        public TitleDetails Title { get; set; }
        public ObjectiveTitleDetails Objective { get; set; }
        public ComplaintsTitleDetails ComplaintsProcess { get; set; }
        public SanctionsTitleDetails SanctionsAndPenalties { get; set; }
        public List<Document> Documents { get; set; }
        public List<CategoryDetails> Categories { get; set; }
        public List<Step> Steps { get; set; }
        public List<SubCategoryDetails> Subcategories { get; set; }
        public List<PublicServicesDetails> PublicServices { get; set; }
        public List<Cost> Costs { get; set; }
        public List<Event> Events { get; set; }
        public bool HasDraft { get; set; }
        public bool ShowAppointment { get; set; }
        public bool ProvidedByCups { get; set; }
        public bool AllowsMPower { get; set; }
        public bool AllowsMDelivery { get; set; }

        /// <summary>
        /// Builds a new list on every read. It keeps only documents whose Type is exactly
        /// "Required", compared ordinally and case-sensitively. A null Documents yields an empty
        /// list.
        /// </summary>
        public List<Document> DocumentsRequired
        {
            get
            {
                if (Documents == null)
                {
                    return new List<Document>();
                }

                return Documents
                    .Where(doc => string.Equals(doc.Type, "Required"))
                    .ToList() ?? new List<Document>();
            }
        }

        /// <summary>
        /// Same filtering as DocumentsRequired, but keeps documents whose Type is exactly "Legal".
        /// </summary>
        public List<Document> DocumentsNormative
        {
            get
            {
                if (Documents == null)
                {
                    return new List<Document>();
                }

                return Documents
                    .Where(doc => string.Equals(doc.Type, "Legal"))
                    .ToList() ?? new List<Document>();
            }
        }
    }

    /// <summary>
    /// This class and the other Ro/Ru/En classes below have the same shape. Each is a separate type
    /// matching a field of the JSON.
    /// </summary>
    public class TitleDetails
    {
        public string Ro { get; set; }
        public string Ru { get; set; }
        public string En { get; set; }
    }

    public class ObjectiveTitleDetails
    {
        public string Ro { get; set; }
        public string Ru { get; set; }
        public string En { get; set; }
    }

    public class ComplaintsTitleDetails
    {
        public string Ro { get; set; }
        public string Ru { get; set; }
        public string En { get; set; }
    }

    public class SanctionsTitleDetails
    {
        public string Ro { get; set; }
        public string Ru { get; set; }
        public string En { get; set; }
    }

    public class DocumentTitle
    {
        public string Ro { get; set; }
        public string Ru { get; set; }
        public string En { get; set; }
    }

    public class Attachment
    {
        public string Id { get; set; }
        public string DocumentId { get; set; }
        public string ServiceActionId { get; set; }
        public string Extension { get; set; }
        public string FileName { get; set; }
        public string ContentType { get; set; }
        public long UpdatedOn { get; set; }
        public string UpdatedBy { get; set; }
    }

    public class Document
    {
        public string Id { get; set; }
        public DocumentTitle Title { get; set; }
        public string Type { get; set; }
        public string Url { get; set; }
        public string PublicServiceCode { get; set; }
        public string Details { get; set; }
        public List<Attachment> Attachments { get; set; }
    }

    public class CategoryDetails
    {
        public string Id { get; set; }
        public string ParentId { get; set; }
        public TranslatedText Title { get; set; }
        public int Order { get; set; }
        public string IconClass { get; set; }
        public int Type { get; set; }
    }

    public class SubCategoryDetails
    {
        public string Id { get; set; }
        public string ParentId { get; set; }
        public TranslatedText Title { get; set; }
        public int Order { get; set; }
        public string IconClass { get; set; }
        public int Type { get; set; }
    }

    public class PublicServicesDetails
    {
        public string Id { get; set; }
        public string ParentId { get; set; }
        public TranslatedText Title { get; set; }
        public int Order { get; set; }
        public string IconClass { get; set; }
        public int Type { get; set; }
    }

    /// <summary>
    /// One cost option for a service. Its formatted properties compute the header text shown for
    /// each cost.
    /// </summary>
    public class Cost
    {
        public int DurationValue { get; set; }
        public string DurationUnit { get; set; }
        public string Price { get; set; }
        public string Currency { get; set; }
        public string Commentary { get; set; }
        /// <summary>
        /// Returns "Gratuit" when Price is "0" or already "Gratuit". Any Price containing a hyphen
        /// is treated as a range. For example, "100 - 250" splits into "100 " and " 250". After
        /// trimming and ParseStringDecimal, it gives "Achitare variaza intre: " plus the two
        /// formatted bounds and Currency. Anything else becomes "La achitare: " followed by the raw
        /// Price and Currency.
        /// </summary>
        public string PriceFormatted
        {
            get
            {
                var price = "";

                if(string.Equals(Price, "0") || string.Equals(Price, "Gratuit"))
                {
                    price = "Gratuit";
                }
                else if(Price.Contains(" - ") || Price.Contains("-"))
                {
                    // Only the first two pieces of the split are read; extra hyphens add pieces
                    // that are ignored.
                    var location = Price.Split("-");

                    var local = ParsersUtils.ParseStringDecimal(location[0].Trim());
                    var highest = ParsersUtils.ParseStringDecimal(location[1].Trim());

                    price = "Achitare variaza intre: " + ParsersUtils.FormatDecimal(local) + " si " + ParsersUtils.FormatDecimal(highest) + " " + Currency;
                }
                else
                {
                    price = "La achitare: " + Price + " " + Currency;
                }

                return price;
            }
        }

        /// <summary>
        /// Maps DurationUnit to a Romanian label: "WorkDay" and "CalendarDay" are recognised and
        /// anything else gives " Unknown". DurationValue 10 with "WorkDay" yields "Timp: 10 Zile
        /// lucrătoare".
        /// </summary>
        public string TimeFormatted
        {
            get
            {
                var time = "";

                if(string.Equals(DurationUnit, "WorkDay"))
                {
                    time = "Zile lucrătoare";
                }
                else if(string.Equals(DurationUnit, "CalendarDay"))
                {
                    time = "Zile calendaristice";
                }
                else
                {
                    // The leading space here, together with the separator added below, produces
                    // two spaces before "Unknown".
                    time = " Unknown";
                }

                return "Timp: " + DurationValue.ToString() + " " + time ;
            }
        }
        /// <summary>
        /// Joins the time line and the price line with a newline, so the header always has two
        /// lines with time first.
        /// </summary>
        public string HeaderFormatted
        {
            get
            {
                return TimeFormatted +"\n" + PriceFormatted;
            }
        }
    }

    public class Event
    {
        public string Code { get; set; }
        public TranslatedText Title { get; set; }
        public string IconClass { get; set; }
    }

    /// <summary>
    /// Order sets the position of the step after loading. ChannelUrl of the lowest-ordered step
    /// drives both RequestOnline and RequestOnlineService.
    /// </summary>
    public class Step
    {
        public string Id { get; set; }
        public TranslatedText Title { get; set; }
        public TranslatedText Description { get; set; }
        public int Order { get; set; }
        public int ChannelType { get; set; }
        public string ChannelUrl { get; set; }
        public List<Attachment> Attachments { get; set; }
    }

    public class TranslatedText
    {
        public string Ro { get; set; }
        public string Ru { get; set; }
        public string En { get; set; }
    }

    public class DescriptionCategory
    {
        public string Ro { get; set; }
        public string Ru { get; set; }
        public string En { get; set; }
    }

    public class Category
    {
        public TranslatedText Title { get; set; }
        public DescriptionCategory Description { get; set; }
    }

    public class Subcategory
    {
        public string Id { get; set; }
        public TranslatedText Title { get; set; }
    }

    /// <summary>
    /// EService is read from the JSON for each service.
    /// </summary>
    public class PublicService
    {
        public string Id { get; set; }
        public string Code { get; set; }
        public TranslatedText Title { get; set; }
        public DescriptionCategory Description { get; set; }

        public bool EService { get; set; }
    }

}
