/*
 * Wraps the backend's asp-appointments endpoints as async calls that each build a URL under
 * NetworkConstants.BasePath, send it through a new NetworkManager and turn the JSON reply into a
 * RequestResult. The methods follow the booking steps: providers, then a provider's services, the
 * provider configuration, a service's branches, a branch's free dates, and the free hours on one
 * date. AspBook then posts the choices gathered on the AspService object, and the user's bookings
 * can later be listed and cancelled. No state is kept between calls, so the caller passes in every
 * id a call needs. Each method checks for internet access first and returns null (false for
 * cancellation) without it, and any exception is logged and turned into null or false rather than
 * thrown.
 */
using ZALREVIA.EAppointments.Model.Asp;
using ZALREVIA.Shared.Networking;
using ZALREVIA.Shared.Utility;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;
using Newtonsoft.Json.Linq;
using System.Net.Http.Json;

namespace ZALREVIA.EAppointments.Services
{
	/// <summary>
	/// Holds no fields; each method creates its own NetworkManager instance for its single request.
	/// </summary>
	public class AspApiService
	{
		/// <summary>
		/// The body is deserialized before the status is checked, so a non-success reply whose body
		/// is not a JSON list ends in the inner catch. Either way the caller gets null, and only a
		/// 2xx reply yields a RequestResult wrapping the list.
		/// </summary>
		public async Task<ZALREVIA.Payments.Network.RequestResult<List<AspServiceProvider>>> GetProviders()
		{
			try
			{
				// Any access level other than full Internet, including ConstrainedInternet,
				// returns null before a request is made, so callers must treat null as "no result"
				// rather than as an empty list.
				if (Connectivity.Current.NetworkAccess is not NetworkAccess.Internet)
				{
					return null;
				}

				NetworkManager manager = new NetworkManager();
				string url = $"{NetworkConstants.BasePath}/v1/asp-appointments/providers";

				var response = await manager.GetRequest(url, null, true, true, true, true);
				var jsonString = await response.Content.ReadAsStringAsync();
				NetworkManager.PrintDebug(response);

				// The inner catch separates body-parsing failures, logged with their message, from
				// request failures, which reach the outer catch and are logged by stack trace.
				try
				{
					var responseDataValues = await response.Content.ReadFromJsonAsync<List<AspServiceProvider>>();

					if (response.IsSuccessStatusCode)
					{

						return new ZALREVIA.Payments.Network.RequestResult<List<AspServiceProvider>>(responseDataValues);
					}
					else
					{
						return null;
					}
				}
				catch (Exception ex)
				{
					Logg.Log("Deserialization error: " + ex.Message);
					return null;
				}
			}
			catch (Exception ex)
			{
				Logg.Log(ex.StackTrace);
				return null;
			}
		}

		/// <summary>
		/// Same flow as GetProviders; the provider id goes into the serviceProviderName query
		/// parameter.
		/// </summary>
		public async Task<ZALREVIA.Payments.Network.RequestResult<List<AspService>>> GetServicesByProvider(string providerPublicId)
		{
			try
			{
				if (Connectivity.Current.NetworkAccess is not NetworkAccess.Internet)
				{
					return null;
				}

				NetworkManager manager = new NetworkManager();
				string url = $"{NetworkConstants.BasePath}/v1/asp-appointments/services?serviceProviderName=" + providerPublicId;

				var response = await manager.GetRequest(url, null, true, true, true, true);
				var jsonString = await response.Content.ReadAsStringAsync();
				NetworkManager.PrintDebug(response);

				try
				{
					var responseDataValues = await response.Content.ReadFromJsonAsync<List<AspService>>();

					if (response.IsSuccessStatusCode)
					{

						return new ZALREVIA.Payments.Network.RequestResult<List<AspService>>(responseDataValues);
					}
					else
					{
						return null;
					}
				}
				catch (Exception ex)
				{
					Logg.Log("Deserialization error: " + ex.Message);
					return null;
				}
			}
			catch (Exception ex)
			{
				Logg.Log(ex.StackTrace);
				return null;
			}
		}

		/// <summary>
		/// Same flow as GetProviders, and the reply is read as a list of AspService, the same shape
		/// that GetServicesByProvider returns.
		/// </summary>
		public async Task<ZALREVIA.Payments.Network.RequestResult<List<AspService>>> GetServiceProviderConfiguration(string servicePublicId)
		{
			try
			{
				if (Connectivity.Current.NetworkAccess is not NetworkAccess.Internet)
				{
					return null;
				}

				NetworkManager manager = new NetworkManager();
				string url = $"{NetworkConstants.BasePath}/v1/asp-appointments/provider-configuration?serviceProviderPublicId=" + servicePublicId;

				var response = await manager.GetRequest(url, null, true, true, true, true);
				var jsonString = await response.Content.ReadAsStringAsync();
				NetworkManager.PrintDebug(response);

				try
				{
					var responseDataValues = await response.Content.ReadFromJsonAsync<List<AspService>>();

					if (response.IsSuccessStatusCode)
					{

						return new ZALREVIA.Payments.Network.RequestResult<List<AspService>>(responseDataValues);
					}
					else
					{
						return null;
					}
				}
				catch (Exception ex)
				{
					Logg.Log("Deserialization error: " + ex.Message);
					return null;
				}
			}
			catch (Exception ex)
			{
				Logg.Log(ex.StackTrace);
				return null;
			}
		}

		/// <summary>
		/// Same flow as GetProviders, returning the branches for one service id.
		/// </summary>
		public async Task<ZALREVIA.Payments.Network.RequestResult<List<AspServiceBranches>>> GetServiceBranches(string servicePublicId)
		{
			try
			{
				if (Connectivity.Current.NetworkAccess is not NetworkAccess.Internet)
				{
					return null;
				}

				NetworkManager manager = new NetworkManager();
				string url = $"{NetworkConstants.BasePath}/v1/asp-appointments/branches?servicePublicId=" + servicePublicId;

				var response = await manager.GetRequest(url, null, true, true, true, true);
				var jsonString = await response.Content.ReadAsStringAsync();
				NetworkManager.PrintDebug(response);

				try
				{
					var responseDataValues = await response.Content.ReadFromJsonAsync<List<AspServiceBranches>>();

					if (response.IsSuccessStatusCode)
					{

						return new ZALREVIA.Payments.Network.RequestResult<List<AspServiceBranches>>(responseDataValues);
					}
					else
					{
						return null;
					}
				}
				catch (Exception ex)
				{
					Logg.Log("Deserialization error: " + ex.Message);
					return null;
				}
			}
			catch (Exception ex)
			{
				Logg.Log(ex.StackTrace);
				return null;
			}
		}

		/// <summary>
		/// Unlike the list calls above, the body is read only on success, and a failed reply
		/// becomes a RequestResult carrying the server's message instead of null, so callers can
		/// show why no dates came back.
		/// </summary>
		public async Task<ZALREVIA.Payments.Network.RequestResult<List<AspBranchData>>> GetBrancheDates(string branchPublicId, string servicePublicId, int additionalUnits)
		{
			try
			{
				if (Connectivity.Current.NetworkAccess is not NetworkAccess.Internet)
				{
					return null;
				}

				NetworkManager manager = new NetworkManager();
				// With branch "B1", service "S1" and additionalUnits 2, the query ends
				// "?BranchPublicId=B1&ServicePublicId=S1&AdditionalUnits=2".
				string url = NetworkConstants.BasePath + $"/v1/asp-appointments/dates?BranchPublicId={branchPublicId}&ServicePublicId={servicePublicId}&AdditionalUnits={additionalUnits}";

				var response = await manager.GetRequest(url, null, true, true, true, true);
				var jsonString = await response.Content.ReadAsStringAsync();
				NetworkManager.PrintDebug(response);

				try
				{
					if (response.IsSuccessStatusCode)
					{
						var responseDataValues = await response.Content.ReadFromJsonAsync<List<AspBranchData>>();

						return new ZALREVIA.Payments.Network.RequestResult<List<AspBranchData>>(responseDataValues);

					}
					else
					{
						// A non-empty "message" field is used as the text, and an empty one falls
						// back to "title". With no "message" key at all, the result carries an
						// empty string. A body that is not a JSON object makes JObject.Parse
						// throw, which the inner catch turns into null.
						var errorContent = await response.Content.ReadAsStringAsync();
						var message = "";
						// Parse the error content if necessary
						JObject jsonObject = JObject.Parse(errorContent);
						if (jsonObject.TryGetValue("message", out JToken statusValue))
						{
							message = statusValue.ToString();
							if (string.IsNullOrEmpty(message))
							{
								jsonObject.TryGetValue("title", out JToken titleValue);
								message = titleValue.ToString();
							}
						}
						return new ZALREVIA.Payments.Network.RequestResult<List<AspBranchData>>(message);
					}
				}
				catch (Exception ex)
				{
					Logg.Log("Deserialization error: " + ex.Message);
					return null;
				}
			}
			catch (Exception ex)
			{
				Logg.Log(ex.StackTrace);
				return null;
			}
		}

		/// <summary>
		/// Same flow as GetBrancheDates with the chosen date added; the date string goes into the
		/// query exactly as given, so the caller decides its format.
		/// </summary>
		public async Task<ZALREVIA.Payments.Network.RequestResult<List<AspBranchHours>>> GetBrancheHours(string date, string branchPublicId, string servicePublicId, int additionalUnits)
		{
			try
			{
				if (Connectivity.Current.NetworkAccess is not NetworkAccess.Internet)
				{
					return null;
				}

				NetworkManager manager = new NetworkManager();
				string url = NetworkConstants.BasePath + $"/v1/asp-appointments/hours?Date={date}&BranchPublicId={branchPublicId}&ServicePublicId={servicePublicId}&AdditionalUnits={additionalUnits}";

				var response = await manager.GetRequest(url, null, true, true, true, true);
				var jsonString = await response.Content.ReadAsStringAsync();
				NetworkManager.PrintDebug(response);

				try
				{
					if (response.IsSuccessStatusCode)
					{
						var responseDataValues = await response.Content.ReadFromJsonAsync<List<AspBranchHours>>();


						return new ZALREVIA.Payments.Network.RequestResult<List<AspBranchHours>>(responseDataValues);

					}
					else
					{
						// Same message rule as in GetBrancheDates: "message", else "title", else
						// empty.
						var errorContent = await response.Content.ReadAsStringAsync();
						var message = "";
						// Parse the error content if necessary
						JObject jsonObject = JObject.Parse(errorContent);
						if (jsonObject.TryGetValue("message", out JToken statusValue))
						{
							message = statusValue.ToString();
							if (string.IsNullOrEmpty(message))
							{
								jsonObject.TryGetValue("title", out JToken titleValue);
								message = titleValue.ToString();
							}
						}
						return new ZALREVIA.Payments.Network.RequestResult<List<AspBranchHours>>(message);
					}
				}
				catch (Exception ex)
				{
					Logg.Log("Deserialization error: " + ex.Message);
					return null;
				}
			}
			catch (Exception ex)
			{
				Logg.Log(ex.StackTrace);
				return null;
			}
		}

		/// <summary>
		/// Posts the booking built from the user profile and the choices stored on the AspService.
		/// On success it returns the created AppointmentData, and on failure a RequestResult with
		/// the server's message.
		/// </summary>
		public async Task<ZALREVIA.Payments.Network.RequestResult<AppointmentData>> AspBook(Model.UserDataModel userInfo, Model.Asp.AspService service)
		{
			try
			{
				if (Connectivity.Current.NetworkAccess is not NetworkAccess.Internet)
				{
					return null;
				}

				NetworkManager manager = new NetworkManager();
				string url = NetworkConstants.BasePath + "/v1/asp-appointments/confirm";


				// The first and last space-separated words are kept: "ana maria popescu" sends
				// first name "Ana" and last name "Popescu". A single word
				// leaves the last name empty.
				string[] parts = userInfo.Name.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
				string firstName = parts.Length > 0 ? parts[0] : "";
				string lastName = parts.Length > 1 ? parts[parts.Length - 1] : "";

				// service.LocationBranche, DateSelectedFromCalendar and SelectedSlot must be set
				// before calling. A null LocationBranche or a null userInfo.Name throws here,
				// which the outer catch turns into null.
				Dictionary<string, object> br = new Dictionary<string, object>()
				{
					{"servicePublicId", service.PublicId},
					{"branchPublicId", service.LocationBranche.PublicId},
					{"additionalUnits", service.AdditionalUnits},
					{"firstName",Shared.Extensions.StringExtensions.FirstCharToUpper(firstName.ToLower()) },
					{"lastName",Shared.Extensions.StringExtensions.FirstCharToUpper(lastName.ToLower()) },
					{"dateOfBirth", userInfo.DateOfBirth },
					{"idnp", userInfo.Idnp },
					{"email", userInfo.Email },
					{"phone", userInfo.Phone },
					{"date", service.DateSelectedFromCalendar },
					{"time", service.SelectedSlot },
				};
				var response = await manager.PostRequest(url, br, true, true, true);
				var jsonString = await response.Content.ReadAsStringAsync();
				NetworkManager.PrintDebug(response);
				try
				{
					if (response.IsSuccessStatusCode)
					{
						var responseDataValues = await response.Content.ReadFromJsonAsync<AppointmentData>();

						return new ZALREVIA.Payments.Network.RequestResult<AppointmentData>(responseDataValues);
					}
					else
					{
						// The failure text is chosen by the same "message", then "title" rule as
						// the dates and hours calls.
						var errorContent = await response.Content.ReadAsStringAsync();
						var message = "";
						// Parse the error content if necessary
						JObject jsonObject = JObject.Parse(errorContent);
						if (jsonObject.TryGetValue("message", out JToken statusValue))
						{
							message = statusValue.ToString();
							if (string.IsNullOrEmpty(message))
							{
								jsonObject.TryGetValue("title", out JToken titleValue);
								message = titleValue.ToString();
							}
						}
						return new ZALREVIA.Payments.Network.RequestResult<AppointmentData>(message);
					}
				}
				catch (Exception ex)
				{
					Logg.Log("Deserialization error: " + ex.Message);
					return null;
				}
			}
			catch (Exception ex)
			{
				Logg.Log(ex.StackTrace);
				return null;
			}
		}


		/// <summary>
		/// Sends DELETE with the id as a query parameter and does not read the body. It returns
		/// true only for a 2xx status, and false when offline, on a failure status or on an
		/// exception.
		/// </summary>
		public async Task<bool> CancelAppointment(string appointmentId)
		{
			try
			{
				if (Connectivity.Current.NetworkAccess is not NetworkAccess.Internet)
				{
					return false;
				}

				NetworkManager manager = new NetworkManager();
				string url = $"{NetworkConstants.BasePath}/v1/asp-appointments/delete?appointmentPublicId=" + appointmentId;

				var response = await manager.DeleteRequest(url, true, true, true);
				return response.IsSuccessStatusCode;
			}
			catch (Exception ex)
			{
				Logg.Log(ex.StackTrace);
				return false;
			}
		}



		/// <summary>
		/// The id is read from secure storage under "nameIdentifier" and sent as the idnp
		/// parameter. If the key is absent, GetAsync gives null and the query value ends up empty.
		/// </summary>
		public async Task<ZALREVIA.Payments.Network.RequestResult<List<AppointmentSearchResponse>>> GetMyAspAppointments()
		{
			try
			{
				if (Connectivity.Current.NetworkAccess is not NetworkAccess.Internet)
				{
					return null;
				}

				NetworkManager manager = new NetworkManager();

				var userId = await SecureStorage.GetAsync("nameIdentifier");

				string url = $"{NetworkConstants.BasePath}/v1/asp-appointments/appointments-by-idnp?idnp=" + userId;

				var response = await manager.GetRequest(url, null, true, true, true, true);
				var jsonString = await response.Content.ReadAsStringAsync();
				NetworkManager.PrintDebug(response);

				try
				{
					// Same parse-then-check order as GetProviders, so a failed reply yields null
					// through either branch.
					var responseDataValues = await response.Content.ReadFromJsonAsync<List<AppointmentSearchResponse>>();

					if (response.IsSuccessStatusCode)
					{

						return new ZALREVIA.Payments.Network.RequestResult<List<AppointmentSearchResponse>>(responseDataValues);
					}
					else
					{
						return null;
					}
				}
				catch (Exception ex)
				{
					Logg.Log("Deserialization error: " + ex.Message);
					return null;
				}
			}
			catch (Exception ex)
			{
				Logg.Log(ex.StackTrace);
				return null;
			}
		}
	}
}
