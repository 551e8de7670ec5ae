/*
 * Wraps the invoice endpoints of the payments backend: fetching invoice details by id or by
 * service, fetching confirmation entries, downloading the invoice PDF to app storage for sharing,
 * and asking the server to email it. Every method first requires full internet access, then builds
 * a new NetworkManager, sends one GET or POST, and unpacks the JSON or file body into a
 * RequestResult. Failures are not surfaced as errors: offline, a non-success status or any
 * exception yields null (or false for the email call), and exceptions are swallowed, with the
 * stack trace logged in all but the email call.
 */
using ZALREVIA.Payments.Models.Invoices;
using ZALREVIA.Shared.Networking;
using ZALREVIA.Shared.Utility;
using System.Net.Http;
using System.Net.Http.Json;

using Microsoft.Maui.Storage;
using Microsoft.Maui.ApplicationModel.DataTransfer;


namespace ZALREVIA.Payments.Network
{
    public class InvoicesServices
    {
        /// <summary>
        /// Returns the invoice for one id, or null when offline, on a non-success status or on any
        /// exception, so callers cannot tell these cases apart.
        /// </summary>
        public async Task<RequestResult<InvoiceDetailsModel>> GetInvoiceDetails(string id)
        {
            try
            {
                // Only NetworkAccess.Internet passes; ConstrainedInternet, Local, None or Unknown
                // all return null without sending anything.
                if (Connectivity.Current.NetworkAccess != NetworkAccess.Internet)
                {
                    return null;
                }




                NetworkManager manager = new NetworkManager();


                // The id is escaped as one path segment, so an id of "A/7 1" becomes "A%2F7%201"
                // and cannot add extra path levels or break the URL.
                string url = NetworkConstants.BasePath + "/v1/invoices/" + Uri.EscapeDataString(id);



                HttpResponseMessage result = await manager.GetRequest(url, null, true, true);
                string readAsStringAsync = await result.Content.ReadAsStringAsync();

                NetworkManager.PrintDebug(result);


                if (result.IsSuccessStatusCode)
                {
                  
                 


                    // The body is deserialized straight into the model; a JSON null body gives a
                    // RequestResult holding null rather than a null result.
                    InvoiceDetailsModel data = await result.Content.ReadFromJsonAsync<InvoiceDetailsModel>();
                    return new RequestResult<InvoiceDetailsModel>(data);


                }

                return null;
            }
            catch (Exception ex)
            {

                // Only the stack trace is logged, not the message, and the exception is then
                // swallowed.
                Logg.Log(ex.StackTrace);
                return null;
            }
        }


        /// <summary>
        /// Posts the service id and invoice id and returns the list of confirmation entries the
        /// server sends back; offline, non-success and exceptions all return null, as in
        /// GetInvoiceDetails.
        /// </summary>
        public async Task<RequestResult<List<InvoiceConfirmationModel>>> GetInvoiceConfirmation(string serviceId, string invoiceId)
        {
            try
            {
                if (Connectivity.Current.NetworkAccess != NetworkAccess.Internet)
                {
                    return null;
                }




                NetworkManager manager = new NetworkManager();


                string url = NetworkConstants.BasePath + "/v1/invoice-confirmation";



                // The invoice id goes out under the key orderKey, the same key the other invoice
                // calls use for it.
                var bodyRequest = new Dictionary<string, object>
                {
                    {"serviceId",serviceId},
                    {"orderKey",invoiceId},
                };

                HttpResponseMessage result = await manager.PostRequest(url, bodyRequest, true, true);

                NetworkManager.PrintDebug(result);


                if (result.IsSuccessStatusCode)
                {

                    var data = await result.Content.ReadFromJsonAsync<List<InvoiceConfirmationModel>>();
                    return new RequestResult<List<InvoiceConfirmationModel>>(data);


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
        /// Looks up one invoice through a POST keyed by service and order key rather than by an id
        /// in the path.
        /// </summary>
        public async Task<RequestResult<InvoiceDetailsModel>> GetInvoiceDetailsWithService(string id,string service)
        {
            try
            {
                if (Connectivity.Current.NetworkAccess != NetworkAccess.Internet)
                {
                    return null;
                }




                NetworkManager manager = new NetworkManager();


                string url = NetworkConstants.BasePath + "/v1/invoice-details-by-service";
                // isCombined is fixed to false, so callers cannot ask for the combined form
                // through this method.
                var bodyRequest = new Dictionary<string, object>
                {
                    {"serviceId",service},
                    {"orderKey",id},
                    {"isCombined",false},
                };
                HttpResponseMessage result = await manager.PostRequest(url, bodyRequest, true, true);
                string readAsStringAsync = await result.Content.ReadAsStringAsync();

                NetworkManager.PrintDebug(result);


                if (result.IsSuccessStatusCode)
                {
                    // The server answers with a list and only its first element is kept; an empty
                    // list or a null body makes First throw, which the catch below turns into a
                    // logged null result.
                    var data = await result.Content.ReadFromJsonAsync<List<InvoiceDetailsModel>>();
                    return new RequestResult<InvoiceDetailsModel>(data.First());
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
        /// Downloads the invoice PDF, writes it to app data and wraps the path in a ShareFile ready
        /// for the platform share sheet.
        /// </summary>
        public async Task<RequestResult<ShareFile>> DownloadInvoice(string serviceId, string orderKey)
        {
            try
            {
                if (Connectivity.Current.NetworkAccess != NetworkAccess.Internet)
                {
                    return null;
                }

                NetworkManager manager = new NetworkManager();

                string url = NetworkConstants.BasePath + "/v1/invoices/download";

                Dictionary<string, string> param = new Dictionary<string, string>()
                {
                    {"orderKey",orderKey},
                    {"serviceId",serviceId },
                };

                HttpResponseMessage result = await manager.GetRequest(url, param, true, true);

                if (result.IsSuccessStatusCode)
                {
                    using (var fileBytes = await result.Content.ReadAsStreamAsync())
                    {
                        // The file name comes from orderKey alone, e.g. orderKey 123 gives
                        // invoice_123.pdf; File.Create truncates an existing file, so downloading
                        // the same key again overwrites it.
                        string filePath = Path.Combine(FileSystem.Current.AppDataDirectory, $"invoice_{orderKey}.pdf");
                        await using (var file = System.IO.File.Create(filePath))
                        {
                            // The whole response stream is copied before the ShareFile is built,
                            // so the file on disk is complete when the caller receives it.
                            await fileBytes.CopyToAsync(file);

                            file.Close();
                            fileBytes.Close();

                            var shareFile = new ShareFile(filePath);
                            return new RequestResult<ShareFile>(shareFile);
                        }
                    }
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
        /// Returns false when offline, on any non-200 status and on any exception; unlike the other
        /// methods nothing is logged.
        /// </summary>
        public async Task<bool> SendInvoiceByEmail(string serviceId, string emailAddress,string orderKey)
        {

            try
            {
                if (Connectivity.Current.NetworkAccess != NetworkAccess.Internet)
                {
                    return false;
                }

                NetworkManager manager = new NetworkManager();

                string url = NetworkConstants.BasePath + "/v1/invoices/email";

                var   bodyRequest = new Dictionary<string, string>()
                {
                    {"serviceId",serviceId },
                    {"emailAddress",emailAddress },
                    {"orderKey",orderKey },
                };

                HttpResponseMessage result = await manager.PostRequest(url, bodyRequest, true, true);

                // Only an exact 200 OK counts as sent, so other 2xx codes such as 204 return
                // false.
                if (result.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    return true;
                }

                return false;
            }
            catch (Exception)
            {

                return false;
            }

        }

    }
}
