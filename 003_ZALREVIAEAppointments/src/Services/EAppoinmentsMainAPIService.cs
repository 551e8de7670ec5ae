/*
 * Client for the general appointment endpoints: it lists the user's appointments, institutions,
 * their locations, a combined organization tree and the services of a location, and it cancels an
 * appointment. Each method checks for internet access first and creates its own NetworkManager. It
 * returns null (false for cancellation) when offline, on a non-2xx reply, or on any exception,
 * which it logs. Only a successful, parsed reply comes back as a RequestResult. The user id for
 * the appointment list comes from secure storage under "nameIdentifier", the same key
 * AspApiService reads.
 */
using ZALREVIA.EAppointments.Model;
using ZALREVIA.Payments.Network;
using ZALREVIA.Shared.Networking;
using ZALREVIA.Shared.Utility;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;
using System.Net.Http.Json;

namespace ZALREVIA.EAppointments.Services
{
	public class EAppoinmentsMainAPIService
	{
		/// <summary>
		/// Asks for page 0 with a page size of 100 and never requests another page, so the result
		/// is whatever that first page holds. The parameters go to GetRequest as a dictionary
		/// rather than in the URL string.
		/// </summary>
		public async Task<RequestResult<List<Model.MyAppointmentModel>>> GetMyAppointments()
		{
			try
			{
				if (Connectivity.Current.NetworkAccess is not NetworkAccess.Internet)
				{
					return null;
				}

				NetworkManager manager = new NetworkManager();
				string url = $"{NetworkConstants.BasePath}/v1/list-of-appointments-by-userid";

				// If no id is stored this is null, and the request is still sent with it.
				var userId = await SecureStorage.GetAsync("nameIdentifier");

				Dictionary<string, string> parameters = new Dictionary<string, string>() { { "UserIdentifier", userId }, { "PageNumber", 0.ToString() }, { "PageSize", 100.ToString() } };

				var response = await manager.GetRequest(url, parameters, true, true, true, true);
				var jsonString = await response.Content.ReadAsStringAsync();
				NetworkManager.PrintDebug(response);

				try
				{
					// The body is parsed before the status check, so a failed reply with a
					// non-list body is logged as a deserialization error; the caller gets null
					// either way.
					var responseDataValues = await response.Content.ReadFromJsonAsync<List<MyAppointmentModel>>();

					if (response.IsSuccessStatusCode)
					{
						return new RequestResult<List<MyAppointmentModel>>(responseDataValues);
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

		public async Task<RequestResult<List<OrganisationModel>>> GetOrganizations()
		{
			try
			{
				if (Connectivity.Current.NetworkAccess is not NetworkAccess.Internet)
				{
					return null;
				}

				NetworkManager manager = new NetworkManager();
				string url = $"{NetworkConstants.BasePath}/v1/list-of-institutions";

				var response = await manager.GetRequest(url, null, true, true, true, true);
				var jsonString = await response.Content.ReadAsStringAsync();
				NetworkManager.PrintDebug(response);

				try
				{
					var responseDataValues = await response.Content.ReadFromJsonAsync<List<OrganisationModel>>();

					if (response.IsSuccessStatusCode)
					{

						return new RequestResult<List<OrganisationModel>>(responseDataValues);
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
		/// Returns the paginated model rather than a bare list, using the same fixed page 0 and
		/// size 100 as GetMyAppointments.
		/// </summary>
		public async Task<RequestResult<PaginationModel<SubOrganisationModel>>> GetSubOrganizations(string organizationId)
		{
			try
			{
				if (Connectivity.Current.NetworkAccess is not NetworkAccess.Internet)
				{
					return null;
				}
				NetworkManager manager = new NetworkManager();
				string url = NetworkConstants.BasePath + $"/v1/list-of-locations";

				Dictionary<string, string> parameters = new Dictionary<string, string>() { { "OrganizationId", organizationId }, { "PageNumber", 0.ToString() }, { "PageSize", 100.ToString() } };

				var response = await manager.GetRequest(url, parameters, true, true, true, true);
				NetworkManager.PrintDebug(response);

				// Here the body is read only after a 2xx status, and there is no inner catch, so a
				// parsing failure is logged by stack trace in the outer catch.
				if (response.IsSuccessStatusCode)
				{
					var responseDataValues = await response.Content.ReadFromJsonAsync<PaginationModel<SubOrganisationModel>>();

					return new RequestResult<PaginationModel<SubOrganisationModel>>(responseDataValues);
				}
				else
				{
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
		/// Fetches organizations and their sub-organizations in one call, with the same
		/// parse-then-check flow as GetOrganizations.
		/// </summary>
		public async Task<RequestResult<FullDetailsOrganisationsModel>> GetFullDetailsAboutOrganizations()
		{
			try
			{
				if (Connectivity.Current.NetworkAccess is not NetworkAccess.Internet)
				{
					return null;
				}

				NetworkManager manager = new NetworkManager();
				string url = $"{NetworkConstants.BasePath}/v1/full-list-of-organizations-and-suborganizations";

				var response = await manager.GetRequest(url, null, true, true, true, true);
				var jsonString = await response.Content.ReadAsStringAsync();
				NetworkManager.PrintDebug(response);

				try
				{
					var responseDataValues = await response.Content.ReadFromJsonAsync<FullDetailsOrganisationsModel>();

					if (response.IsSuccessStatusCode)
					{

						return new RequestResult<FullDetailsOrganisationsModel>(responseDataValues);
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

		public async Task<RequestResult<List<ServiceModel>>> GetServicesOfSubOrganisations( string subOrganisationId)
		{
			try
			{
				if (Connectivity.Current.NetworkAccess is not NetworkAccess.Internet)
				{
					return null;
				}

				NetworkManager manager = new NetworkManager();
				// The sub-organization id is appended as a path segment, not as a query parameter.
				string url = $"{NetworkConstants.BasePath}/v1/list-of-services/" + subOrganisationId;

				var response = await manager.GetRequest(url, null, true, true, true, true);
				var jsonString = await response.Content.ReadAsStringAsync();
				NetworkManager.PrintDebug(response);

				try
				{

					var responseDataValues = await response.Content.ReadFromJsonAsync<List<ServiceModel>>();

					if (response.IsSuccessStatusCode)
					{

						return new RequestResult<List<ServiceModel>>(responseDataValues);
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
		/// Cancels through the general endpoint by POSTing the id with notifyUser set to false,
		/// whereas AspApiService.CancelAppointment sends DELETE. It returns true only for a 2xx
		/// status.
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
				Dictionary<string, object> arg = new Dictionary<string, object>() { { "appointmentId", appointmentId }, { "notifyUser", false } };

				string url = NetworkConstants.BasePath + $"/v1/appointments/cancel";

				HttpResponseMessage response = await manager.PostRequest(url, arg, true, true, true);

				return response.IsSuccessStatusCode;
			}
			catch (Exception ex)
			{
				Logg.Log(ex.StackTrace);
				return false;
			}
		}
	}
}
