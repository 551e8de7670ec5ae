/*
 * Creates powers and confirms signature requests. GetPowerCreationTemplate fetches the template
 * for an authorization type, PostPower posts the filled PowerTemplateModel back as a flat
 * dictionary, and GetActionConfirmation applies a signature request by id. Each call checks
 * internet access first and returns null when offline or when an exception escapes. Only PostPower
 * turns a failed response into an error message; the other two return null for any non-success
 * status.
 */
using CommunityToolkit.Maui.Views;
using ZALREVIA.MPower.Models;
using ZALREVIA.Shared.Extensions;
using ZALREVIA.Shared.Networking;
using ZALREVIA.Shared.Networking.Services;
using ZALREVIA.Shared.Resources.Translations;
using ZALREVIA.Shared.Utility;
using Microsoft.Maui.Storage;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;

namespace ZALREVIA.MPower.Networking
{
	public class NewPowerService
	{
		/// <summary>
		/// Asks /v1/mpower/authorization/new for a creation template, sending id as the
		/// authorizationTypeId query value; for example, id 12 is sent as "12".
		/// </summary>
		public async Task<RequestResult<PowerRoot>> GetPowerCreationTemplate(int id)
		{
			try
			{
				if (Connectivity.NetworkAccess != NetworkAccess.Internet)
				{
					return null;
				}
				var client = new NetworkManager();

				string baseUrl = NetworkConstants.BasePath + "/v1/mpower/authorization/new";

				var parameters = new Dictionary<string, string>
				{
					{ "authorizationTypeId", id.ToString()}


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
					return new RequestResult<PowerRoot>(await result.Content.ReadFromJsonAsync<PowerRoot>());
				}
			}
			catch (Exception ex)
			{
				return null;
			}

		}

		/// <summary>
		/// Posts a new power. The body keys mirror the server's field names and mix camelCase and
		/// PascalCase as written, so renaming a key changes what the server receives.
		/// </summary>
		public async Task<RequestResult<NewPowerRoot>> PostPower(PowerTemplateModel powerTemplate)
		{
			try
			{
				if (Connectivity.NetworkAccess != NetworkAccess.Internet)
				{
					return null;
				}

				var client = new NetworkManager();

				string baseUrl = NetworkConstants.BasePath + "/v1/mpower/authorization";

				// Values are taken from powerTemplate as they are. CustomFieldValues is the only
				// entry reshaped, through GetAdditionalFieldList, and that call runs while this
				// dictionary is built, so a failure there lands in the catch below.
				var parameters = new Dictionary<string, object>
				{
					{ "id", powerTemplate.Id },
					{ "AuthorizedIdn", powerTemplate.AuthorizedIdn},
					{ "AuthorizingIdn", powerTemplate.AuthorizingIdn},
					{ "serviceProviderId", powerTemplate.ServiceProviderId },
					{ "serviceProviderName", powerTemplate.ServiceProviderCategoryName},
					{ "serviceProviderCategoryName", powerTemplate.ServiceProviderCategoryName},
					{ "serviceProviderType", powerTemplate.ServiceProviderType },
					{ "authorizedName", powerTemplate.AuthorizedName },
					{ "authorizingName", powerTemplate.AuthorizingName},
					{ "AuthorizingContextIdn", powerTemplate.AuthorizingIdn},
					{ "authorizingContextName", powerTemplate.AuthorizingContextName },
					{ "authorizedIsLegal", powerTemplate.AuthorizedIsLegal },
					{ "ValidFrom", powerTemplate.ValidFrom },
					{ "ValidTo", powerTemplate.ValidTo},
					{ "authorizationTypeId", powerTemplate.AuthorizationTypeId },
					{"mentions", powerTemplate.Mentions },
					{"authorizedLastName", powerTemplate.AuthorizedLastName },
					{"authorizationValidityPeriod", powerTemplate.AuthorizationValidityPeriod },
					{"partialEdit", powerTemplate.PartialEdit },
					{"delegateAllAuthorizationTypes", powerTemplate.DelegateAllAuthorizationTypes },
					{"delegateCanCreate", powerTemplate.DelegateCanCreate },
					{"delegateCanEdit", powerTemplate.DelegateCanEdit },
					{"delegateCanView", powerTemplate.DelegateCanView },
					{"delegateCanEmit", powerTemplate.DelegateCanEmit },
					{"delegateCanAccept", powerTemplate.DelegateCanAccept },
					{"delegateCanReject", powerTemplate.DelegateCanReject },
					{"delegateCanDismiss", powerTemplate.DelegateCanDismiss },
					{"delegateCanRevoke", powerTemplate.DelegateCanRevoke },
					{"delegateCanSuspend", powerTemplate.DelegateCanSuspend },
					{"delegateCanCancelSuspendation", powerTemplate.DelegateCanCancelSuspendation },
					{"freeFormText", powerTemplate.FreeFormText },
					{"customFieldValues", GetAdditionalFieldList(powerTemplate.CustomFieldValues) },
					{"informationalFieldValues", powerTemplate.InformationalFieldValues },
					{"cosignersFieldValues", powerTemplate.CosignersFieldValues },
					{"delegateAuthorizations", powerTemplate.DelegateAuthorizations }
				};

				var result = await client.PostRequest(baseUrl, parameters);
				var content = await result.Content.ReadAsStringAsync();

				NetworkManager.PrintDebug(result);
				if (result.IsSuccessStatusCode)
				{
					return new RequestResult<NewPowerRoot>(await result.Content.ReadFromJsonAsync<NewPowerRoot>());
				}
				else
				{
					// On failure the body is first reduced to plain JSON: backslashes are removed
					// and RemoveDittoMarksFromStartEnd is applied before Newtonsoft parses it. A
					// body that is still not a JSON object throws here and ends in the catch,
					// which returns null.
					string errorMessage = "";
					content = content.Replace("\\", "").RemoveDittoMarksFromStartEnd();
					JObject obj = JObject.Parse(content);
					JToken messageToken;
					// The key lookup is the exact-case "messages". The first messageText that is
					// not empty wins: for [{messageText:""},{messageText:"A"},{messageText:"B"}]
					// the result is "A". If messages exists but no entry has text, the error
					// message stays empty.
					if (obj.TryGetValue("messages", out messageToken))
					{
						foreach (JToken message in messageToken)
						{
							JToken bodyToken;
							// Each entry is cast to JObject; an entry that is not an object throws
							// InvalidCastException, which is caught below.
							if (((JObject)message).TryGetValue("messageText", out bodyToken))
							{
								string title = bodyToken.ToString();
								if (string.IsNullOrEmpty(errorMessage))
								{
									errorMessage = title;
								}
							}
						}
					}
					else
					{
						// Without a messages key, a fixed translated message is used.
						errorMessage = Translations.BankAccountUpdateFailed;
					}

					return new RequestResult<NewPowerRoot>(errorMessage);
				}
			}
			catch (Exception ex)
			{
				// Only the exception message is logged; the caller gets null.
				Logg.Log("Failed returned request result: " + ex.Message);
				return null;
			}
		}

		/// <summary>
		/// Turns each custom field into a dictionary with id, authorizationTypeCustomFieldId, value
		/// and label. A null Value is sent as the string "null", not a JSON null. Other values go
		/// through ToString, so a number 5 becomes "5". A null list makes Select throw
		/// ArgumentNullException.
		/// </summary>
		private List<Dictionary<string, object>> GetAdditionalFieldList(List<CustomPowerFieldValue> additionFields)
		{
			return additionFields.Select(field => new Dictionary<string, object>
									  {
										  { "id", field.Id },
										  { "authorizationTypeCustomFieldId", field.AuthorizationTypeCustomFieldId },
										  { "value", field.Value == null? "null": field.Value.ToString() },
										  { "label", field.Label }
									  }).ToList();
		}

		/// <summary>
		/// Applies signature request requestId with a GET to
		/// /v1/mpower/signature/{requestId}/apply. The id is inserted into the path as is, so "abc"
		/// gives .../signature/abc/apply.
		/// </summary>
		public async Task<RequestResult<ApplyResultModel>> GetActionConfirmation(string requestId)
		{
			try
			{
				if (Connectivity.NetworkAccess != NetworkAccess.Internet)
				{
					return null;
				}
				var client = new NetworkManager();
				string baseUrl = $"{NetworkConstants.BasePath}/v1/mpower/signature/{requestId}/apply";

				var result = await client.GetRequest(baseUrl, null);
				var content = await result.Content.ReadAsStringAsync();

				NetworkManager.PrintDebug(result);

				// Any error status returns null, the same as being offline.
				if (!result.IsSuccessStatusCode)
				{
					return null;
				}

				else
				{

					return new RequestResult<ApplyResultModel>(await result.Content.ReadFromJsonAsync<ApplyResultModel>());

				}
			}
			catch (Exception ex)
			{
				return null;
			}
		}
	}
}
