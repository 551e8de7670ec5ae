/*
 * Reads mpower data for the current session: each method checks internet access, creates its own
 * NetworkManager, calls SetSessionToken on it, sends a GET under NetworkConstants.BasePath and
 * wraps the JSON reply in a RequestResult. No state is shared, so calls can run in any order.
 * Being offline or any thrown exception yields null instead of a RequestResult, so callers must
 * check for null as well as for an error inside the result.
 */
using CommunityToolkit.Maui.Views;
using ZALREVIA.MPower.Models;
using ZALREVIA.Payments.Network;
using ZALREVIA.Shared.Networking;
using Microsoft.Maui.Storage;
using System.Net.Http.Json;
using System.Text.Json;

namespace ZALREVIA.MPower.Networking
{
	public class MainMPowerService
	{
		public async Task<RequestResult<MyPowerModel>> GetMyPowerData()
		{
			try
			{
				if (Connectivity.NetworkAccess == NetworkAccess.Internet)
				{
					var client = new NetworkManager();
					client.SetSessionToken();

					string baseUrl = NetworkConstants.BasePath + "/v1/mpower/me";

					var result = await client.GetRequest(baseUrl, null);
					// Reading the body as a string buffers it, so ReadFromJsonAsync below can
					// still read the same body afterwards.
					var content = await result.Content.ReadAsStringAsync();

					NetworkManager.PrintDebug(result);

					if (result.IsSuccessStatusCode)
					{
						return new RequestResult<MyPowerModel>(await result.Content.ReadFromJsonAsync<MyPowerModel>());
					}
					else
					{
						// Error statuses become a RequestResult built by DeserializeError from the
						// response, so the caller sees the server's error rather than null.
						return new RequestResult<MyPowerModel>(NetworkManager.DeserializeError(result));
					}
				}
				else
				{
					return null;
				}


			}
			catch (Exception ex)
			{

				return null;
			}

		}

		public async Task<RequestResult<List<ShortPowerModel>>> GetPowerTemplates(string? powerName = null)
		{
			try
			{
				if (Connectivity.NetworkAccess == NetworkAccess.Internet)
				{
					var client = new NetworkManager();
					client.SetSessionToken();

					// The dictionary is built even when powerName is null, but it is only passed
					// when powerName is set, so a null name sends the request with no query
					// parameter and never sends a null query value.
					var parameters = new Dictionary<string, string>
					{
						{ "query", powerName}


					};

					string baseUrl = NetworkConstants.BasePath + "/v1/mpower/authorization-type/select-values";

					// Placeholder only; one of the two branches below always replaces it.
					var result = new HttpResponseMessage();

					if (powerName != null)
					{
						result = await client.GetRequest(baseUrl, parameters);
					}
					else
					{
						result = await client.GetRequest(baseUrl, null);
					}

					var content = await result.Content.ReadAsStringAsync();

					NetworkManager.PrintDebug(result);

					if (result.IsSuccessStatusCode)
					{
						return new RequestResult<List<ShortPowerModel>>(await result.Content.ReadFromJsonAsync<List<ShortPowerModel>>());
					}
					else
					{
						return new RequestResult<List<ShortPowerModel>>(NetworkManager.DeserializeError(result));
					}
				}
				else
				{

					return null;
				}


			}
			catch (Exception ex)
			{

				return null;
			}

		}

		public async Task<RequestResult<List<Power>>> GetMyPowers()
		{
			try
			{
				if (Connectivity.NetworkAccess == NetworkAccess.Internet)
				{
					var client = new NetworkManager();
					client.SetSessionToken();

					string baseUrl = NetworkConstants.BasePath + "/v1/mpower/authorization/list";

					var result = await client.GetRequest(baseUrl, null);
					var content = await result.Content.ReadAsStringAsync();

					NetworkManager.PrintDebug(result);

					if (result.IsSuccessStatusCode)
					{
						return new RequestResult<List<Power>>(await result.Content.ReadFromJsonAsync<List<Power>>());
					}
					else
					{
						return new RequestResult<List<Power>>(NetworkManager.DeserializeError(result));
					}
				}
				else
				{
					return null;
				}


			}
			catch (Exception ex)
			{
				return null;
			}

		}

		public async Task<RequestResult<PowerByCodeRoot>> GetPowerByCode(string code)
		{
			try
			{
				if (Connectivity.NetworkAccess != NetworkAccess.Internet)
				{
					return null;
				}
				var client = new NetworkManager();
				client.SetSessionToken();
				var parameters = new Dictionary<string, string>
				{
					{ "code", code}
				};

				string baseUrl = NetworkConstants.BasePath + "/v1/mpower/authorization-by-code";

				var result = await client.GetRequest(baseUrl, parameters);
				var content = await result.Content.ReadAsStringAsync();

				NetworkManager.PrintDebug(result);

				// Unlike the other methods here, an error status returns null and the server's
				// error body is discarded, so a null result can mean offline, an exception or a
				// rejected code.
				if (!result.IsSuccessStatusCode)
				{
					return null;
				}

				return new RequestResult<PowerByCodeRoot>(await result.Content.ReadFromJsonAsync<PowerByCodeRoot>());
			}
			catch (Exception ex)
			{

				return null;
			}

		}
	}
}
