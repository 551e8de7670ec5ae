/*
 * Works on one existing power by its integer id: reads its details, deletes it, downloads its
 * document as a PDF file or posts a PowerAction against it. Each method checks internet access
 * first and builds its own NetworkManager, so the calls are independent. Failures are reported
 * differently per method. GetPowerDetails and DownloadEmpowerment return null, and DeletePower
 * returns false. LaunchAction returns a RequestResult carrying an error text, even when an
 * exception is thrown.
 */
using CommunityToolkit.Maui.Views;
using ZALREVIA.MPower.Models;
using ZALREVIA.Payments.Network;
using ZALREVIA.Shared.Extensions;
using ZALREVIA.Shared.Networking;
using ZALREVIA.Shared.Resources.Translations;
using ZALREVIA.Shared.Utility;
using Microsoft.Maui.Storage;
using Newtonsoft.Json.Linq;
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;

namespace ZALREVIA.MPower.Networking
{
	public class PowerDetailsService
	{
		/// <summary>
		/// Sends a GET to /v1/mpower/authorization with id as a query parameter; any non-success
		/// status gives null.
		/// </summary>
		public async Task<RequestResult<PowerDetailsModel>> GetPowerDetails(int id)
		{
			try
			{
				if (Connectivity.NetworkAccess != NetworkAccess.Internet)
				{
					return null;
				}
				var client = new NetworkManager();

				string baseUrl = NetworkConstants.BasePath + "/v1/mpower/authorization";
				var parameters = new Dictionary<string, string>
				{
					{ "id", id.ToString()}


				};

				var result = await client.GetRequest(baseUrl, parameters);
				var content = await result.Content.ReadAsStringAsync();

				NetworkManager.PrintDebug(result);

				if (!result.IsSuccessStatusCode)
				{
					return null;
				}
				else
				{
					return new RequestResult<PowerDetailsModel>(await result.Content.ReadFromJsonAsync<PowerDetailsModel>());
				}
			}
			catch (Exception ex)
			{
				return null;
			}

		}

		public async Task<bool> DeletePower(int id)
		{
			try
			{
				if (Connectivity.NetworkAccess != NetworkAccess.Internet)
				{
					return false;
				}
				var client = new NetworkManager();

				// The id is appended straight to the query string, so id 7 gives
				// .../authorization?Id=7. The method returns true only for a success status.
				string baseUrl = NetworkConstants.BasePath + "/v1/mpower/authorization?Id=" + id;

				var result = await client.DeleteRequest(baseUrl);
				var content = await result.Content.ReadAsStringAsync();

				NetworkManager.PrintDebug(result);

				return result.IsSuccessStatusCode;
			}
			catch (Exception ex)
			{
				return false;
			}

		}

		/// <summary>
		/// Downloads the export for id, streams it into AppDataDirectory/empowerment_{id}.pdf and
		/// returns a ShareFile for that path; id 42 writes empowerment_42.pdf. File.Create replaces
		/// an earlier file of the same name.
		/// </summary>
		public async Task<RequestResult<ShareFile>> DownloadEmpowerment(int id)
		{
			try
			{
				if (Connectivity.NetworkAccess != NetworkAccess.Internet)
				{
					return null;
				}

				var client = new NetworkManager();

				string baseUrl = NetworkConstants.BasePath + "/v1/mpower/authorization/export";

				// timeZoneOffset is always sent as the fixed string "120".
				var paramiters = new Dictionary<string, string>
			{
				{ "id", id.ToString()},
				{ "timeZoneOffset", "120"}

			};

				var result = await client.GetRequest(baseUrl, paramiters);

				NetworkManager.PrintDebug(result);
				if (!result.IsSuccessStatusCode)
				{

					return null;
				}


				await using var stream = await result.Content.ReadAsStreamAsync();


				var targetFile = $"empowerment_{id}.pdf";
				var targetPath = FileSystem.Current.AppDataDirectory;
				var filePath = Path.Combine(targetPath, targetFile);

				await using FileStream file = File.Create(filePath);

				await stream.CopyToAsync(file);

				// Both streams are closed before the ShareFile is built, so every byte is flushed
				// to disk before the caller opens the path. The await using declarations dispose
				// them again at scope exit.
				file.Close();
				stream.Close();
				return new RequestResult<ShareFile>(new ShareFile(filePath));
			}
			catch (Exception ex)
			{
				Logg.Log(ex.StackTrace);
				return null;
			}

		}

		/// <summary>
		/// Posts an action on power id with a date range and a reason. The body handed to
		/// PostRequest is a list holding one dictionary, not a bare object.
		/// </summary>
		public async Task<RequestResult<ActionData>> LaunchAction(int id, PowerAction action, DateTime fromDate, DateTime toDate, string reason)
		{
			try
			{
				if (Connectivity.NetworkAccess != NetworkAccess.Internet)
				{
					return null;
				}
				var client = new NetworkManager();
				string baseUrl = NetworkConstants.BasePath + "/v1/mpower/authorization/actions";
				// The action is sent as its enum number plus one, as a string: a PowerAction whose
				// value is 0 is sent as "1", and value 3 as "4".
				var parameters = new List<object>
				{
				   new Dictionary<string, object>
				   {
					   { "id", id.ToString()},
					   { "action", ((int)action + 1).ToString()},
					   {"fromDate", fromDate},
					   { "toDate", toDate},
					   { "reason", reason}
				   }};

				var result = await client.PostRequest(baseUrl, parameters);
				var content = await result.Content.ReadAsStringAsync();

				NetworkManager.PrintDebug(result);
				if (result.IsSuccessStatusCode)
				{
					return new RequestResult<ActionData>(await result.Content.ReadFromJsonAsync<ActionData>());
				}
				else
				{
					// A 500 response gets a fixed English message without the body being parsed.
					if (result.StatusCode == HttpStatusCode.InternalServerError)
					{
						return new RequestResult<ActionData>("Internal server error");
					}
					string errorMessage = "";
					// Other errors must have a JSON object body. Its "title" becomes the message,
					// since errorMessage is still empty here and any title is used, even an empty
					// one. Without a title, the translated fallback applies. A body that is not a
					// JSON object throws and goes to the catch.
					JObject obj = JObject.Parse(content);
					if (obj.TryGetValue("title", out JToken titleToken))
					{
						string title = titleToken.ToString();
						if (string.IsNullOrEmpty(errorMessage))
						{
							errorMessage = title;
						}
					}
					else
					{
						errorMessage = Translations.BankAccountUpdateFailed;
					}

					return new RequestResult<ActionData>(errorMessage);
				}
			}
			catch (Exception ex)
			{
				// Any exception, including a parse failure above, still returns a RequestResult
				// whose error text is the stack trace, so this method returns null only when
				// offline.
				Logg.Log(ex.StackTrace);
				return new RequestResult<ActionData>(ex.StackTrace);
			}
		}
	}
}
