/*
 * Sends authenticated JSON requests to the backend and recovers from expired sessions. Every verb
 * method, except a GetRequest with requiredAuth false, reads the access token from secure storage,
 * puts it on the client's Authorization header and sends. On a 401 it calls RefreshAccessToken and
 * resends; if the refresh fails, it may show the shared authentication popup and resend after a
 * successful login. Resends are recursive calls with flags turned off, which limits how many sends
 * one call can make. All instances share one static Sentry message handler, while each instance
 * owns an HttpClient whose default headers keep the token between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using ZALREVIA.Shared.Utility;
using ZALREVIA.Shared.Singletons;
using Microsoft.Maui.Storage;
using Microsoft.Maui.Networking;
using System.Net.Http.Json;
using Sentry;

namespace ZALREVIA.Shared.Networking
{
    /// <summary>
    /// Holds the page size and the base addresses the services put in front of endpoint paths. The
    /// addresses are static fields rather than constants, so they can be reassigned at run time.
    /// The services join BasePath into each URL when a call is made, so a change applies to the
    /// next request.
    /// </summary>
    public class NetworkConstants
    {
        public const int DefaultPaginationPageSize = 10;

        public static string BasePath = "https://api.dev.example";

        public static string BaseMainServicesPath = "https://services.live.example";
    }

    public class NetworkManager
    {
        /// <summary>
        /// One handler instance is shared by every NetworkManager's client, so each request from
        /// any instance passes through Sentry's HTTP instrumentation.
        /// </summary>
        private static readonly SentryHttpMessageHandler httpHandler = new SentryHttpMessageHandler();

        /// <summary>
        /// This client belongs to one instance. Its DefaultRequestHeaders hold the bearer token, so
        /// the token from the last SetAuthenticationToken applies to every later request on this
        /// instance, including the post in RefreshAccessToken.
        /// </summary>
        readonly HttpClient client = new(httpHandler);


        /// <summary>
        /// Trace with default flags: the first send gets a 401. If the refresh succeeds, it resends
        /// with repeatRequest false, so a second 401 is returned instead of looping. If the refresh
        /// fails, the popup may show, and a successful login resends with every flag false, which
        /// can neither repeat nor open a popup. At most three GETs go out for one call.
        /// </summary>
        public async Task<HttpResponseMessage> GetRequest(string url,
            Dictionary<string, string> queryParameters = null, bool requiredAuth = true, bool repeatRequest = true,
            bool tryAfterAuth = true, bool showAuthPopup = true)
        {
            var builder = new UriBuilder(new Uri(url));
            // The token is read from storage on each call, not cached. This is how a recursive
            // resend picks up the value RefreshAccessToken has just stored.
            string token = await SecureStorage.GetAsync("access_token");

            // When requiredAuth is false the header is left as it is on this client, so a token
            // set by an earlier call on the same instance is still sent.
            if (requiredAuth)
            {
                SetAuthenticationToken(token);
            }

            // Values are URL-encoded, so one holding '&', '=' or spaces stays one value. An empty
            // dictionary sets an empty query.
            if (queryParameters != null)
            {
                var paramsList = new List<string>();
                foreach (var p in queryParameters)
                {
                    // Worked example: {"idno": "1 2", "x": null} becomes idno=1%202&x=, because a
                    // null value is sent as empty.
                    paramsList.Add(p.Key + "=" + Uri.EscapeDataString(p.Value ?? ""));
                }

                var concated = string.Join("&", paramsList);
                builder.Query = concated;
            }

            Logg.Log("GET -> " + builder.Uri?.ToString());

            var response = await client.GetAsync(builder.Uri);

            if (response.StatusCode != System.Net.HttpStatusCode.Unauthorized)
            {
                return response;
            }

            // Exceptions thrown by the refresh call, such as a failed connection, are not caught
            // here and reach the caller.
            if (!await RefreshAccessToken())
            {
                if (!showAuthPopup)
                {
                    return response;
                }

                // The static flag lets only one popup show across all requests; later 401s return
                // unchanged while it is set. AuthenticationManager clears it when the popup closes.
                if (!AuthenticationManager.isShowedPopup)
                {
                    AuthenticationManager.isShowedPopup = true;
                    bool isAuthenticated = await AuthenticationManager.Instance.ShowAuthenticationPopUp();
                    if (isAuthenticated && tryAfterAuth)
                    {
                        // With all flags false, this resend cannot repeat, retry after auth or
                        // open another popup, which ends the recursion.
                        response = await GetRequest(url, queryParameters, requiredAuth, false, false, false);
                    }

                    return response;
                }
            }
            else if (repeatRequest == true)
            {
                // Setting repeatRequest to false stops a second refresh-and-resend. tryAfterAuth
                // and showAuthPopup stay true, so if the resend gets a 401 and the refresh then
                // fails, the popup can still open.
                response = await GetRequest(url, queryParameters, requiredAuth, false, true, true);
            }

            return response;
        }

        /// <summary>
        /// Sends a PATCH with no body, so all data travels in the query string, which is built as
        /// in GetRequest. There is no requiredAuth flag, so the stored token is set on every call;
        /// 401 handling matches GetRequest.
        /// </summary>
        public async Task<HttpResponseMessage> PathRequest(string url,
            Dictionary<string, string> queryParameters, bool repeatRequest = true, bool tryAfterAuth = true, bool showAuthPopup = true)
        {
            var builder = new UriBuilder(new Uri(url));
            string token = await SecureStorage.GetAsync("access_token");

            SetAuthenticationToken(token);

            if (queryParameters != null)
            {
                var paramsList = new List<string>();
                foreach (var p in queryParameters)
                {
                    paramsList.Add(p.Key + "=" + Uri.EscapeDataString(p.Value ?? ""));
                }

                var concated = string.Join("&", paramsList);
                builder.Query = concated;
            }

            Logg.Log("PATCH -> " + builder.Uri?.ToString());

            var response = await client.PatchAsync(builder.Uri, null);

            if (response.StatusCode != System.Net.HttpStatusCode.Unauthorized)
            {
                return response;
            }

            if (!await RefreshAccessToken())
            {
                if (!showAuthPopup)
                {
                    return response;
                }

                if (!AuthenticationManager.isShowedPopup)
                {
                    AuthenticationManager.isShowedPopup = true;
                    bool isAuthenticated = await AuthenticationManager.Instance.ShowAuthenticationPopUp();
                    if (isAuthenticated && tryAfterAuth)
                    {
                        response = await PathRequest(url, queryParameters, false, false, false);
                    }

                    return response;
                }
            }
            else if (repeatRequest == true)
            {
                response = await PathRequest(url, queryParameters, false, true, true);
            }

            return response;
        }


        /// <summary>
        /// The body is serialized with Newtonsoft.Json and logged in full. Each resend receives the
        /// original object and builds new content from it.
        /// </summary>
        public async Task<HttpResponseMessage> PostRequest(string url, object body, bool repeatRequest = true, bool tryAfterAuth = true, bool showAuthPopup = true)
        {
            string token = await SecureStorage.GetAsync("access_token");

            SetAuthenticationToken(token);

            // Formulate the request body
            var jsonBody = JsonConvert.SerializeObject(body);
            var content = new StringContent(jsonBody, Encoding.UTF8, "application/json");

            Logg.Log("POST -> " + url);
            Logg.Log(jsonBody);

            var response = await client.PostAsync(url, content);
            if (response.StatusCode != System.Net.HttpStatusCode.Unauthorized)
            {
                return response;
            }

            if (!await RefreshAccessToken())
            {
                if (!showAuthPopup)
                {
                    return response;
                }

                if (!AuthenticationManager.isShowedPopup)
                {
                    AuthenticationManager.isShowedPopup = true;
                    bool isAuthenticated = await AuthenticationManager.Instance.ShowAuthenticationPopUp();
                    if (isAuthenticated && tryAfterAuth)
                    {
                        // After a popup login, this resend waits 500 ms before sending; PutRequest
                        // and DeleteRequest resend without a delay.
                        await Task.Delay(500);
                        response = await PostRequest(url, body, false, false, false);
                    }

                    return response;
                }
            }
            else if (repeatRequest == true)
            {
                response = await PostRequest(url, body, false, true, true);
            }

            return response;
        }

        /// <summary>
        /// Follows the PostRequest flow, but logs only the URL and resends without a delay after a
        /// popup login.
        /// </summary>
        public async Task<HttpResponseMessage> PutRequest(string url, object body,
            bool repeatRequest = true, bool tryAfterAuth = true, bool showAuthPopup = true)
        {
            string token = await SecureStorage.GetAsync("access_token");

            SetAuthenticationToken(token);

            // Formulate the request body
            var jsonBody = JsonConvert.SerializeObject(body);
            var content = new StringContent(jsonBody, Encoding.UTF8, "application/json");

            Logg.Log("PUT -> " + url);

            var response = await client.PutAsync(url, content);

            if (response.StatusCode != System.Net.HttpStatusCode.Unauthorized)
            {
                return response;
            }

            if (!await RefreshAccessToken())
            {
                if (!showAuthPopup)
                {
                    return response;
                }

                if (!AuthenticationManager.isShowedPopup)
                {
                    AuthenticationManager.isShowedPopup = true;
                    bool isAuthenticated = await AuthenticationManager.Instance.ShowAuthenticationPopUp();
                    if (isAuthenticated && tryAfterAuth)
                    {
                        response = await PutRequest(url, body, false, false, false);
                    }

                    return response;
                }
            }
            else if (repeatRequest == true)
            {
                response = await PutRequest(url, body, false, true, true);
            }

            return response;
        }

        /// <summary>
        /// DeleteAsync takes no content, so a request message is built here to carry the JSON body.
        /// Each recursive call builds a new message, because HttpClient will not send the same
        /// message twice.
        /// </summary>
        public async Task<HttpResponseMessage> DeleteRequest(string url, object body,
            bool repeatRequest = true, bool tryAfterAuth = true, bool showAuthPopup = true)
        {
            string token = await SecureStorage.GetAsync("access_token");
            SetAuthenticationToken(token);

            var jsonBody = JsonConvert.SerializeObject(body);
            var content = new StringContent(jsonBody, Encoding.UTF8, "application/json");

            var request = new HttpRequestMessage
            {
                Method = HttpMethod.Delete,
                RequestUri = new Uri(url),
                Content = content
            };

            Logg.Log("DELETE -> " + url);

            var response = await client.SendAsync(request);

            if (response.StatusCode != System.Net.HttpStatusCode.Unauthorized)
            {
                return response;
            }

            if (!await RefreshAccessToken())
            {
                if (!showAuthPopup)
                {
                    return response;
                }

                if (!AuthenticationManager.isShowedPopup)
                {
                    AuthenticationManager.isShowedPopup = true;
                    bool isAuthenticated = await AuthenticationManager.Instance.ShowAuthenticationPopUp();
                    if (isAuthenticated && tryAfterAuth)
                    {
                        response = await DeleteRequest(url, body, false, false, false);
                    }

                    return response;
                }
            }
            else if (repeatRequest == true)
            {
                response = await DeleteRequest(url, body, false, true, true);
            }

            return response;
        }

        /// <summary>
        /// This overload has no body. A call such as DeleteRequest(url, someBool) binds here,
        /// because bool matches bool better than object; any other second argument selects the body
        /// overload.
        /// </summary>
        public async Task<HttpResponseMessage> DeleteRequest(string url,
            bool repeatRequest = true, bool tryAfterAuth = true, bool showAuthPopup = true)
        {
            string token = await SecureStorage.GetAsync("access_token");
            SetAuthenticationToken(token);

            Logg.Log("DELETE -> " + url);

            var response = await client.DeleteAsync(url);

            if (response.StatusCode != System.Net.HttpStatusCode.Unauthorized)
            {
                return response;
            }

            if (!await RefreshAccessToken())
            {
                if (!showAuthPopup)
                {
                    return response;
                }

                if (!AuthenticationManager.isShowedPopup)
                {
                    AuthenticationManager.isShowedPopup = true;
                    bool isAuthenticated = await AuthenticationManager.Instance.ShowAuthenticationPopUp();
                    if (isAuthenticated && tryAfterAuth)
                    {
                        response = await DeleteRequest(url, false, false, false);
                    }

                    return response;
                }
            }
            else if (repeatRequest == true)
            {
                response = await DeleteRequest(url, false, true, true);
            }

            return response;
        }

        /// <summary>
        /// Returns true only on status 200, not on other 2xx codes, after storing the new access
        /// token; the stored refresh token is not replaced. The post goes through this instance's
        /// client, so it carries whatever bearer header is currently set.
        /// </summary>
        public async Task<bool> RefreshAccessToken()
        {
            string refreshToken = await SecureStorage.GetAsync("refresh_token");
            // The juridical flag chooses which stored identifier is sent as Idno: selected_role
            // for a legal person, nameIdentifier otherwise. A key missing from storage reads as
            // null and is serialized as JSON null.
            bool isLegalPerson = Preferences.Get("selected_role_juridical", false);
            string idno = "";

            if (isLegalPerson == true)
            {
                idno = await SecureStorage.GetAsync("selected_role");
            }
            else
            {
                idno = await SecureStorage.GetAsync("nameIdentifier");
            }

            // Spaces are turned back into '+', as happens when a base64 token passes through form
            // or URL decoding, for example "ab cd" becomes "ab+cd". A missing refresh token is sent
            // as null, which the server refuses.
            if (refreshToken != null && refreshToken.Contains(" "))
            {
                refreshToken = refreshToken.Replace(" ", "+");
            }

            var body = new Dictionary<string, object>
        {
            { "refreshToken", refreshToken },
            { "isLegal", isLegalPerson},
            { "Idno", idno}
        };

            var jsonBody = JsonConvert.SerializeObject(body, Formatting.Indented);
            var content = new StringContent(jsonBody, Encoding.UTF8, "application/json");
            var url = $"{NetworkConstants.BasePath}/v1/authorization/jwt/refresh";

            // Log the request URL
            Logg.Log("POST -> " + url);

            var response = await client.PostAsync(url, content);

            await PrintDebug(response);

            if (response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                // The body must be a JSON string literal: "abc" yields abc. A bare, unquoted token
                // fails to parse, and the exception reaches the caller.
                string newAccessToken = await response.Content.ReadFromJsonAsync<string>();
                await SecureStorage.SetAsync("access_token", newAccessToken);
                return true;
            }

            return false;
        }


        /// <summary>
        /// Parses the error body and writes it back as indented JSON text, typed as object. A body
        /// that is not JSON throws during the parse, and the services' catch blocks turn that into
        /// null.
        /// </summary>
        public static async Task<object> DeserializeError(HttpResponseMessage responseMessage)
        {
            return JsonConvert.SerializeObject(JsonConvert.DeserializeObject(await responseMessage.Content.ReadAsStringAsync()), Formatting.Indented);
        }

        /// <summary>
        /// Because the method is async void, callers cannot await it, and the header may be set
        /// only after the caller has moved on. A null token leaves the current header unchanged.
        /// </summary>
        public async void SetSessionToken()
        {
            string token = await SecureStorage.GetAsync("access_token");

            if (token is not null)
            {
                SetAuthenticationToken(token);
            }
        }

        /// <summary>
        /// Replaces the Authorization header on this instance's client rather than adding a second
        /// one.
        /// </summary>
        void SetAuthenticationToken(string sessionToken)
        {
            client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", sessionToken);
        }

        public static async Task PrintDebug(HttpResponseMessage responseMessage)
        {
        }
    }
}
