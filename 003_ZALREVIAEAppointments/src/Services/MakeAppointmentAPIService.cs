/*
 * Sends booking requests to the appointments API: reading a calendar location's configuration,
 * creating appointments for a list of chosen services, and confirming an appointment by id. Each
 * method first checks for internet access, builds a URL from NetworkConstants.BasePath and makes
 * its call through a new NetworkManager, so no state is shared between calls. A null return means
 * offline, an exception, or, for the configuration call, a failed status. CreateAppointment
 * instead turns a failed status into a RequestResult carrying the server's error text.
 */
using ZALREVIA.EAppointments.Model;
using ZALREVIA.Payments.Network;
using ZALREVIA.Shared.Networking;
using ZALREVIA.Shared.Utility;
using Microsoft.Maui.Networking;
using Newtonsoft.Json;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Net.Http.Json;

namespace ZALREVIA.EAppointments.Services
{
    public class MakeAppointmentAPIService
    {

        public async Task<RequestResult<CalendarServiceConfigModel>?> GetConfigurationByServiceID(string calendarServiceId)
        {
            try
            {

                if (Connectivity.Current.NetworkAccess != NetworkAccess.Internet)
                {
                    return null;
                }

                var networkManager = new NetworkManager();

                var url = NetworkConstants.BasePath + "/v1/calendar-location-config/" + calendarServiceId;

                var response = await networkManager.GetRequest(url, null, true, true, true, true);

                var result = await response.Content.ReadAsStringAsync();

                NetworkManager.PrintDebug(response);

                try
                {
                    // The body is deserialized before the status is checked. A failed response
                    // whose body does not parse is logged and returns null through this catch, the
                    // same outcome as a failed response that does parse.
                    CalendarServiceConfigModel? accountResponse = await response.Content.ReadFromJsonAsync<CalendarServiceConfigModel>();


                    return response.IsSuccessStatusCode ? (new RequestResult<CalendarServiceConfigModel>(accountResponse)) : null;
                }
                catch (Exception ex)
                {
                    Logg.Log("Deserialization error: " + ex.Message);

                    return null;
                }
            }
            catch (Exception e)
            {
                Logg.Log(e.StackTrace);
                return null;
            }

        }

        /// <summary>
        /// Sends one person and all of their chosen services in a single request, with one
        /// "services" entry per service holding its calendar location and start time.
        /// </summary>
        public async Task<RequestResult<AppointmentCreateRequestResultModel>?> CreateAppointment(UserDataModel userInfo, ObservableCollection<ServiceModel> serviceList, SubOrganisationModel subOrganizationModel, int citizenshipSelected)
        {
            try
            {

                if (Connectivity.Current.NetworkAccess != NetworkAccess.Internet)
                {
                    return null;
                }

                var networkManager = new NetworkManager();

                var url = NetworkConstants.BasePath + "/v1/add-appointment";

                var bodyList = new List<object>();

                // The first and last space-separated words are kept; a single word leaves the last
                // name empty, which the server refuses.
                var firstName = userInfo.Name.Split(" ")[0];

                // The first-name split keeps empty entries while this one removes them, so "A  B"
                // with two spaces still gives "B" here, but a leading space would make the first
                // name "".
                var lastName = userInfo.Name.Split(" ", StringSplitOptions.RemoveEmptyEntries).Skip(1).LastOrDefault();

                var serviceNodes = new List<object>();

                foreach (var service in serviceList)
                {
                    DateTime time;
                    // The return value is not checked: if SelectedSlot does not match "HH:mm",
                    // time keeps its default value and the appointment starts at 00:00 on the
                    // selected day.
                    DateTime.TryParseExact(service.SelectedSlot, "HH:mm", CultureInfo.InvariantCulture, DateTimeStyles.None, out time);

                    // Combines the day from selectedDateTime with the hour and minute parsed from
                    // SelectedSlot; e.g. slot "14:30" gives the selected day at 14:30:00.
                    time = new DateTime(service.selectedDateTime.Year, service.selectedDateTime.Month, service.selectedDateTime.Day,
                                   time.Hour, time.Minute, 0);

                    // Marks the same wall-clock time as UTC without converting it, so 14:30 local
                    // is sent as 14:30 UTC.
                    var date = new DateTime(time.Year, time.Month, time.Day, time.Hour, time.Minute, time.Second, DateTimeKind.Utc);

                    var serviceNode = new Dictionary<string, object>()
                    {
                        { "calendarLocationId", service.CalendarLocationId},
                        { "start", date }
                    };

                    serviceNodes.Add(serviceNode);
                }

                // isForeignCitizen is true only for citizenshipSelected 1, and the passport number
                // is blanked only for 0. Any other value, such as 2, therefore sends the passport
                // while not flagging a foreign citizen.
                var body = new Dictionary<string, object>() {

                            { "isForeignCitizen", citizenshipSelected==1},
                            { "idnp", userInfo.Idnp},
                            { "passportNumber", citizenshipSelected==0 ? "" : userInfo.Passport},
                            { "firstName", firstName},
                            { "lastName", lastName},
                            { "email", userInfo.Email},
                            { "phone", userInfo.Phone},
                            { "residenceAddress", userInfo.Address},
                            { "services", serviceNodes},
                            {"notifyUser", false}

                };

                // The body is posted as a one-element list holding this object, not as the bare
                // object.
                bodyList.Add(body);

                Logg.Log("BODY: " + JsonConvert.SerializeObject(bodyList, Formatting.Indented));

                var response = await networkManager.PostRequest(url, bodyList, true, true, true);

                var result = await response.Content.ReadAsStringAsync();

                NetworkManager.PrintDebug(response);

                try
                {
                    if (response.IsSuccessStatusCode)
                    {
                        var accountResponse = await response.Content.ReadFromJsonAsync<AppointmentCreateRequestResultModel>();

                      
                        return new RequestResult<AppointmentCreateRequestResultModel>(accountResponse);
                    }
                    else
                    {
                        string resultMessage = "";

                        // A body that is not a JSON object makes Parse throw, which the inner
                        // catch logs and turns into null.
                        var jsonObject = Newtonsoft.Json.Linq.JObject.Parse(result);

                        Newtonsoft.Json.Linq.JToken textDetail;


                        // Access individual properties
                        if (jsonObject.TryGetValue("detail", out textDetail))
                        {
                             // The error text is taken from "detail". If that is empty, "title" is
                             // used instead, and when "title" is missing too, calling ToString on
                             // the null token throws and the inner catch returns null.
                             resultMessage = textDetail.ToString();
                            if (string.IsNullOrEmpty(resultMessage))
                            {
                                Newtonsoft.Json.Linq.JToken textTitle;
                                jsonObject.TryGetValue("title", out textTitle);
                                resultMessage = textTitle.ToString();
                            }

                            
                        }else if (jsonObject.TryGetValue("errors", out textDetail))
                        {
                            // Each property under "errors" holds a list of messages, joined with
                            // ", " per property, with properties separated by newlines; e.g.
                            // {"email":["Required"],"phone":["Too short","Invalid"]} gives
                            // "Required", then a line "Too short, Invalid".
                            foreach (var item in textDetail.Children<Newtonsoft.Json.Linq.JProperty>())
                            {
                                if (string.IsNullOrEmpty(resultMessage))
                                {
                                    resultMessage += String.Join(", ", item.Value);
                                }
                                else
                                {
                                    resultMessage = resultMessage + "\n" + String.Join(", ", item.Value);
                                }
                                
                            }
                        }
                        else
                        {
                            resultMessage = "The 'errors' key does not exist in the JSON.";
                        }

                      






                        return new RequestResult<AppointmentCreateRequestResultModel>(resultMessage);

                    }


                }
                catch (Exception ex)
                {
                    Logg.Log("Deserialization error: " + ex.Message);

                    return null;
                }
            }
            catch (Exception e)
            {
                Logg.Log(e.StackTrace);
                return null;
            }

        }


        /// <summary>
        /// Sends no body. The result carries true on a success status and false otherwise, while
        /// null still means offline or an exception.
        /// </summary>
        public async Task<RequestResult<bool>?> ConfirmApppointment(string id)
        {
            try
            {

                if (Connectivity.Current.NetworkAccess != NetworkAccess.Internet)
                {
                    return null;
                }

                var networkManager = new NetworkManager();

                var url = NetworkConstants.BasePath + "/v1/appointments/" + id + "/confirm";

               

                var response = await networkManager.PostRequest(url, null, true, true, true);



                try
                {
                    // false is passed as object, so overload resolution sees an object argument
                    // rather than a bool.
                    return response.IsSuccessStatusCode ? (new RequestResult<bool>(true)) : (new RequestResult<bool>((object)false));
                }
                catch (Exception ex)
                {
                    Logg.Log("Deserialization error: " + ex.Message);

                    return null;
                }
            }
            catch (Exception e)
            {
                Logg.Log(e.StackTrace);
                return null;
            }

        }
    }
}
