/*
 * Wraps the bank-account and enrollment endpoints of the payments API. Each method first checks
 * for internet access, builds a new NetworkManager, calls one route under
 * NetworkConstants.BasePath and maps the HTTP response. Read methods return a RequestResult that
 * holds either the deserialized body or the error that NetworkManager.DeserializeError reads from
 * a failed response, and null when offline. Write methods return true only on a success status.
 * SearchBank fills IbanMap with the bank list, and the post and delete methods read IbanMap to
 * turn the bank code inside an IBAN into a bank id and name. The idnp sent in request bodies is
 * read from SecureStorage under "nameIdentifier".
 */
using ZALREVIA.Payments.Models;
using ZALREVIA.Payments.Models.PaymentsHistory;
using ZALREVIA.Payments.ViewModels.BankAccounts;
using ZALREVIA.Shared.Networking;
using ZALREVIA.Shared.Utility;
using Microsoft.Maui.Storage;
using System.Net.Http.Json;
using ZALREVIA.Shared.Networking.Models.Common;

namespace ZALREVIA.Payments.Network;

/// <summary>
/// Has no fields. Every method creates its own NetworkManager, so calls share no manager, and the
/// session token is set on that manager only in the methods that call SetSessionToken.
/// </summary>
public class BankAccountService
{
    /// <summary>
    /// Fetches one enrollment, with id appended to the route as it is. It returns null when
    /// offline, a RequestResult with the model on a success status, and one with the deserialized
    /// error otherwise. Exceptions are not swallowed: the catch below rethrows them.
    /// </summary>
    public async Task<RequestResult<EnrollmentGetModel>?> GetEnrollmentById(string id)
    {
        try
        {
            // Only NetworkAccess.Internet counts as online. Any other value, such as
            // ConstrainedInternet or Local, skips the request and gives null.
            if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
            {
                var network = new NetworkManager();
                network.SetSessionToken();
                var route = NetworkConstants.BasePath + "/v1/enrollments/" + id;
                var response = await network.GetRequest(route, null, true, true, true, true);
                var contentJson = await response.Content.ReadAsStringAsync();
                NetworkManager.PrintDebug(response);
                if (response.IsSuccessStatusCode)
                {
                    // ReadFromJsonAsync uses the System.Text.Json web defaults, so camelCase JSON
                    // names match the model's properties without regard to case.
                    var result = await response.Content.ReadFromJsonAsync<EnrollmentGetModel>();
                    return new RequestResult<EnrollmentGetModel>(result);
                }
                // A failed status still yields a non-null result, so callers tell success from
                // failure by what RequestResult holds. In this method null means offline only.
                return new RequestResult<EnrollmentGetModel>(NetworkManager.DeserializeError(response));
            }
            return null;
        }
        catch (Exception ex)
        {
            // Rethrows the inner exception, so the caller sees the underlying cause and the
            // outer stack trace is lost. An exception with no inner exception is rethrown as
            // itself.
            throw ex.InnerException ?? ex;
        }
    }
    
    /// <summary>
    /// Lists salary providers without setting a session token. Any exception is logged with its
    /// stack trace and becomes null, so null means either offline or a thrown error, while a failed
    /// status gives an error result.
    /// </summary>
    public async Task<RequestResult<List<SalaryProviderModel>>?> GetSalaryProviders()
    {
        try
        {
            if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
            {
                var network = new NetworkManager();
                var route = NetworkConstants.BasePath + "/v1/salary-providers";
                var response = await network.GetRequest(route, null, true, true, true, true);
                NetworkManager.PrintDebug(response);
                if (response.IsSuccessStatusCode)
                {
                    var contentJson = await response.Content.ReadAsStringAsync();
                    var result = await response.Content.ReadFromJsonAsync<List<SalaryProviderModel>>();
                    return new RequestResult<List<SalaryProviderModel>>(result);
                }
                return new RequestResult<List<SalaryProviderModel>>(NetworkManager.DeserializeError(response));
            }
            return null;
        }
        catch (Exception ex)
        {
            Logg.Log(ex.StackTrace);
            return null;
        }
    }

    /// <summary>
    /// Loads the bank accounts as IbanModel entries. It follows the same rules as
    /// GetSalaryProviders: no session token, null when offline or on any exception, and an error
    /// result for a failed status.
    /// </summary>
    public async Task<RequestResult<List<IbanModel>>?> GetIbanList()
    {
        try
        {
            if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
            {
                var network = new NetworkManager();
                var route = NetworkConstants.BasePath + "/v1/bank-accounts";
                var response = await network.GetRequest(route, null, true, true, true, true);
                NetworkManager.PrintDebug(response);
                if (response.IsSuccessStatusCode)
                {
                    var contentJson = await response.Content.ReadAsStringAsync();
                    var result = await response.Content.ReadFromJsonAsync<List<IbanModel>>();
                    return new RequestResult<List<IbanModel>>(result);
                }
                return new RequestResult<List<IbanModel>>(NetworkManager.DeserializeError(response));
            }
            return null;
        }
        catch (Exception ex)
        {
            Logg.Log(ex.StackTrace);
            return null;
        }
    }

    /// <summary>
    /// Pages through the banks that match query. The three values go to GetRequest as a parameter
    /// dictionary; with the defaults, a search for "abc" sends Query=abc, PageNumber=1 and
    /// PageSize=10.
    /// </summary>
    public async Task<RequestResult<PaginatedList<BankModel>>?> SearchBanks(string query, int pageNumber = 1, int pageSize = 10)
    {
        try
        {
            if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
            {
                var network = new NetworkManager();
                network.SetSessionToken();
                var route = NetworkConstants.BasePath + "/v1/banks/search";
                var parameters = new Dictionary<string, string>
                {
                    { "Query", query },
                    { "PageNumber", pageNumber.ToString() },
                    { "PageSize", pageSize.ToString() },
                };
                var response = await network.GetRequest(route, parameters, true, true, true, true);
                var contentJson = await response.Content.ReadAsStringAsync();
                NetworkManager.PrintDebug(response);
                if (response.IsSuccessStatusCode)
                {
                    var result = await response.Content.ReadFromJsonAsync<PaginatedList<BankModel>>();
                    return new RequestResult<PaginatedList<BankModel>>(result);
                }
                return new RequestResult<PaginatedList<BankModel>>(NetworkManager.DeserializeError(response));
            }
            return null;
        }
        catch (Exception ex)
        {
            // As in GetEnrollmentById, failures reach the caller as exceptions instead of becoming
            // null.
            throw ex.InnerException ?? ex;
        }
    }

    /// <summary>
    /// Loads the bank list from /v1/banks and stores its Data in IbanMap instead of returning it.
    /// The caller learns of a failure only through an exception, and offline the method does
    /// nothing. PostEnrollment, PostSalaryBankAccount and both delete methods look banks up in
    /// IbanMap, which this method fills.
    /// </summary>
    public async Task SearchBank()
    {
        try
        {
            if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
            {
                var network = new NetworkManager();
                network.SetSessionToken();
                var route = NetworkConstants.BasePath + "/v1/banks";
                var parameters = new Dictionary<string, string>
            {
            };
                // Unlike the other GET calls in this class, the last three flags are false, and
                // the parameter dictionary is empty.
                var response = await network.GetRequest(route, parameters, true, false, false, false);
                var contentJson = await response.Content.ReadAsStringAsync();
                NetworkManager.PrintDebug(response);
                if (response.IsSuccessStatusCode)
                {
                    var result = await response.Content.ReadFromJsonAsync<PaginatedList<BankModel>>();
                    // Throws if the body deserializes to null. That exception reaches the catch
                    // below, which rethrows its inner exception, or the exception itself if it has none.
                    IbanMap.SetBankList(result!.Data);
                }
                else
                {
                    // The deserialized error is discarded and SetBankList is not called, so a
                    // failed status leaves IbanMap as it was.
                    NetworkManager.DeserializeError(response);
                }
            }
        }
        catch (Exception ex)
        {
            throw ex.InnerException ?? ex;
        }
    }

    /// <summary>
    /// Returns one page of enrollments, page 1 of size 10 by default. Being offline, a failed
    /// status and any exception all give null, so callers cannot tell them apart.
    /// </summary>
    public async Task<RequestResult<PaginatedList<EnrollmentModel>>?> GetEnrollments(int pageNumber = 1, int pageSize = 10)
    {
        try
        { 
            if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
            {
                var network = new NetworkManager();
                network.SetSessionToken();
                var route = NetworkConstants.BasePath + "/v1/enrollments";
                var parameters = new Dictionary<string, string>
                {
                    { "PageNumber", pageNumber.ToString() },
                    { "PageSize", pageSize.ToString() },
                };
                var response = await network.GetRequest(route, parameters, true, true, true, true);
                NetworkManager.PrintDebug(response);
                if (response.IsSuccessStatusCode)
                {
                    var result = await response.Content.ReadFromJsonAsync<PaginatedList<EnrollmentModel>>();
                    return new RequestResult<PaginatedList<EnrollmentModel>>(result);
                }
                else
                {
                    // The error is read but not kept; the caller gets the null below.
                    NetworkManager.DeserializeError(response);
                    return null;
                }
            }
            return null;
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// Enrolls the IBAN for the payin service and reports only success or failure. The body is a
    /// JSON array with one object: idnp, iban, the bank's id and mapped name, and a single service
    /// entry with payin's Name and ServiceCode.
    /// </summary>
    public async Task<bool> PostEnrollment(PayinModel payin, IbanModel iban)
    {
        try
        {
            if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
            {
                var manager = new NetworkManager();
                manager.SetSessionToken();
                var url = NetworkConstants.BasePath + "/v1/enrollments";
                // Takes the two characters that follow the IBAN's two-letter country code and two
                // check digits as the bank code; for "XX00AB..." the key is "AB". An IBAN shorter
                // than six characters makes Substring throw, and the catch returns false.
                var bankName = IbanMap.BankCodeMapping[iban.Number.Substring(4, 2)];
                var bank = IbanMap.GetBankByName(bankName);
                // SecureStorage.GetAsync returns null when nothing is stored under the key. The !
                // only quiets the compiler, so in that case idnp goes into the body as null.
                var idnp = await SecureStorage.GetAsync("nameIdentifier");
                var model = new List<object>
                {
                    new Dictionary<string, object>
                    {
                        { "idnp", idnp! },
                        { "iban", iban.Number },
                        { "bank", new Dictionary<string, object> { { "id", bank.Id }, { "name", bankName } }},
                        { "services", new List<object>
                            {
                                new Dictionary<string, object>
                                {
                                    { "name", payin.Name },
                                    { "serviceCode", payin.ServiceCode },
                                },
                            }
                        },
                    }
                };
                // Only the status decides the result. The response body is not deserialized, and
                // an error status gives false, just as being offline or an exception does.
                var response = await manager.PostRequest(url, model, true, true, true);
                var contentJson = await response.Content.ReadAsStringAsync();
                NetworkManager.PrintDebug(response);
                if (response.IsSuccessStatusCode)
                {
                    return true;
                }
                return false;
            }
            return false;
        }
        catch (Exception ex)
        {
            Logg.Log(ex.StackTrace);
            return false;
        }
    }

    /// <summary>
    /// Posts to associates-salary-to-card. Unlike PostEnrollment, the body is a single object
    /// instead of an array, it adds provider, and it takes the service code from service.Code, not
    /// ServiceCode.
    /// </summary>
    public async Task<bool> PostSalaryBankAccount(PayinModel service, string provider, IbanModel iban)
    {
        try
        {
            if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
            {
                var manager = new NetworkManager();
                manager.SetSessionToken();
                var url = NetworkConstants.BasePath + "/v1/associates-salary-to-card";
                // Uses the same bank-code lookup as PostEnrollment; the name sent is the mapped
                // bankName, not bank.Name.
                var bankName = IbanMap.BankCodeMapping[iban.Number.Substring(4, 2)];
                var bank = IbanMap.GetBankByName(bankName);
                var idnp = await SecureStorage.GetAsync("nameIdentifier");
                var model = new Dictionary<string, object>
                {
                    { "idnp", idnp! },
                    { "iban", iban.Number },
                    { "bank", new Dictionary<string, object> { { "id", bank.Id }, { "name", bankName } }},
                    { "provider", provider },
                    { "services", new List<object>
                        {
                            new Dictionary<string, object>
                            {
                                { "name", service.Name },
                                { "serviceCode", service.Code },
                            },
                        }
                    },
                };
                var response = await manager.PostRequest(url, model, true, true, true);
                var contentJson = await response.Content.ReadAsStringAsync();
                NetworkManager.PrintDebug(response);
                if (response.IsSuccessStatusCode)
                {
                    return true;
                }
                return false;
            }
            return false;
        }
        catch (Exception ex)
        {
            Logg.Log(ex.StackTrace);
            return false;
        }
    }

    /// <summary>
    /// Posts the enrollment's IBAN, bank, ParentCode as provider, and its service to
    /// remove-salary-from-card, in the same shape as PostSalaryBankAccount but with bank.Name taken
    /// from IbanMap. When offline, the try block ends without returning and the final return false
    /// applies.
    /// </summary>
    public async Task<bool> DeleteSalaryBankAccount(EnrollmentModel model)
    {
        try
        {
            if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
            {
                var manager = new NetworkManager();
                manager.SetSessionToken();
                var url = NetworkConstants.BasePath + "/v1/remove-salary-from-card";
                // The bank code comes from model.Iban in the same way; a null or short Iban
                // throws, and the method returns false.
                var bankName = IbanMap.BankCodeMapping[model.Iban.Substring(4, 2)];
                var bank = IbanMap.GetBankByName(bankName);
                var idnp = await SecureStorage.GetAsync("nameIdentifier");
                var data = new Dictionary<string, object>
                {
                    { "idnp", idnp! },
                    { "iban", model.Iban },
                    { "bank", new Dictionary<string, object> { { "id", bank.Id }, { "name", bank.Name } }},
                    { "provider", model.ParentCode! },
                    { "services", new List<object>
                        {
                            new Dictionary<string, object>
                            {
                                { "name", model.ServiceName! },
                                { "serviceCode", model.ServiceCode! },
                            },
                        }
                    },
                };
                var response = await manager.PostRequest(url, data, true, true, true);
                var contentJson = await response.Content.ReadAsStringAsync();
                if (response.IsSuccessStatusCode)
                {
                    return true;
                }
                return false;
            }
        }
        catch (Exception ex)
        {
            Logg.Log(ex.StackTrace);
            return false;
        }
        return false;
    }

    /// <summary>
    /// Posts to remove-association a body that wraps one association (idnp, bank, one service) in a
    /// "bankAssociations" list. Unlike the other bodies it carries no iban; the IBAN is used only
    /// to find the bank.
    /// </summary>
    public async Task<bool> DeleteEnrollment(EnrollmentModel model)
    {
        try
        {
            if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
            {
                var manager = new NetworkManager();
                manager.SetSessionToken();
                var idnp = await SecureStorage.GetAsync("nameIdentifier");
                // Extracts the bank code and looks up the bank in one step. Any failure here lands
                // in the outer catch.
                var bank = IbanMap.GetBankByName(IbanMap.BankCodeMapping[model.Iban.Substring(4, 2)]);
                var body =
                    new Dictionary<string, object>
                    {
                        {
                            "bankAssociations",
                            new List<object>
                            {
                                new Dictionary<string, object>
                                {
                                    { "idnp", idnp! },
                                    { "bank", new Dictionary<string, object> { { "id", bank.Id }, { "name", bank.Name } }},
                                    {
                                        "services", new List<object>
                                        {
                                            new Dictionary<string, object>
                                            {
                                                { "name", model.ServiceName! },
                                                { "serviceCode", model.ServiceCode! },
                                            },
                                        }
                                    },
                                },
                            }
                        },
                    };
                // The inner catch handles failures of the request itself and logs the exception
                // object. The outer catch logs only the stack trace, for failures in the earlier
                // steps.
                try
                {
                    var url = NetworkConstants.BasePath + "/v1/enrollments/remove-association";
                    var response = await manager.PostRequest(url, body, true, true, true);
                    var contentJson = await response.Content.ReadAsStringAsync();
                    NetworkManager.PrintDebug(response);
                    // A failed status falls through to the return false that follows the if block.
                    if (response.IsSuccessStatusCode)
                    {
                        return true;
                    }
                }
                catch (Exception e)
                {
                    Logg.Log(e);
                    return false;
                }
            }
            return false;       
        }
        catch (Exception ex)
        {
            Logg.Log(ex.StackTrace);
            return false;
        }
    }
}
