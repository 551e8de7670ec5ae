/*
 * Calls the payments API for saved cards: listing them, starting a card save, deleting one,
 * checking a transaction status and reading legal-person fees. Every method builds a fresh
 * NetworkManager, checks internet access first and catches all exceptions. The failure value
 * differs: the list, add and fee calls return null when offline or on an exception, while the
 * delete and status calls return a RequestResult holding false. FeesResponse is the body shape of
 * the fee endpoint.
 */
using System.Net;
using System.Net.Http.Json;
using ZALREVIA.Profile.Models;
using ZALREVIA.Shared.Models.API.Notifications;
using ZALREVIA.Shared.Models.API.Profile;
using ZALREVIA.Shared.Utility;

namespace ZALREVIA.Shared.Networking.Services;
public class MyCardsAPIService
{
    
    public async Task<RequestResult<List<MyCardsModel>>> GetMyCards()
    {
        try
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                var manager = new NetworkManager();
                var url = NetworkConstants.BasePath + "/v1/payments/saved-cards";
                // An empty dictionary, because this endpoint takes no query parameters.
                var dictToPass = new Dictionary<string,string>
                {
                };
                

                var responseMessage = await manager.GetRequest(url, dictToPass, true,  true, true, true);
                // Logs the URL and the response's ToString, which includes its status and headers.
                Logg.Log("Response my cards : url: " + url+"\n"+ responseMessage?.ToString());
                var result = await responseMessage.Content.ReadAsStringAsync();
                
                NetworkManager.PrintDebug(responseMessage);
                    
                // A non-2xx status becomes the error form of RequestResult through
                // DeserializeError.
                if (responseMessage.IsSuccessStatusCode)
                {
                        
                    return new(await responseMessage.Content.ReadFromJsonAsync<List<MyCardsModel>>());
                }

                    
                return  new(NetworkManager.DeserializeError(responseMessage));
              
            }
            else
            {
                return null;
            }
                
        }
        catch (Exception )
        {
            return null;
        }
    }

    /// <summary>
    /// Asks the server to start saving a card without a debit. isCardMD becomes IsMdCard in the
    /// body, and the reply is parsed as AddCardResponse.
    /// </summary>
    public async Task<RequestResult<AddCardResponse>> AddNewCards(bool isCardMD)
    {
        
        
        
        try
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                var manager = new NetworkManager();
                var url = NetworkConstants.BasePath + "/v1/payments/savecard-no-debit";


                var dictionaryToPass = new AddCardModel()
                {
                    IsMdCard  = isCardMD
                };
                
                // Maps the stored app language to this endpoint's code: "ro" to "md", "en" to
                // "br", "ru" to "rf". Any other stored value leaves language unset by this code.
                switch (Preferences.Get("language", "ro"))
                {
                    case "ro":
                        dictionaryToPass.language = "md";
                        break;
                    case "en" :
                        dictionaryToPass.language = "br";
                        break;
                    case "ru" :
                        dictionaryToPass.language = "rf";
                        break;
                }
                
 

                // The AddCardModel object itself is the POST body.
                var responseMessage = await manager.PostRequest(url,dictionaryToPass,  true, true,  true);
                Logg.Log("Response my cards: "+ responseMessage?.ToString());

                string result = await responseMessage.Content.ReadAsStringAsync();
                
                NetworkManager.PrintDebug(responseMessage);

                if (responseMessage.IsSuccessStatusCode)
                {
                    var temp =  await responseMessage.Content.ReadFromJsonAsync< AddCardResponse>();
                    return new(temp);
                }

                return new(NetworkManager.DeserializeError(responseMessage));
            }
            else
            {
                return null;
            }
                
        }
        catch (Exception )
        {
            return null;
        }
        
    }
    
    /// <summary>
    /// Deletes a saved card, sending cardId under the key billerClientID along with the card
    /// number.
    /// </summary>
    public async Task<RequestResult<bool>> DeleteCard(string cardId, string cardNumber)
    {
        try
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                var manager = new NetworkManager();
                var url = NetworkConstants.BasePath + "/v1/saved-card/delete";

                var dictToPass = new Dictionary<string, string>
                {
                    { "billerClientID", cardId },
                    { "cardNumber", cardNumber }
                };
                
                Logg.Log(dictToPass);

                var responseMessage = await manager.PostRequest(url, dictToPass, true, true, true);
                
                Logg.Log(responseMessage);
                // Success is any 2xx status, and the response body is not read.
                if (responseMessage.IsSuccessStatusCode)
                {
                    return new(true);
                }
            
                // The parsed error is discarded, so callers see only false.
                NetworkManager.DeserializeError(responseMessage);
                return new(false);
            }
            else
            {
                
                // Unlike the list and add calls, being offline returns a false result rather than
                // null.
                return new(false);
            }

        }
        catch (Exception)
        {
            return new(false);
        }
    }

    /// <summary>
    /// Posts the transaction id to the status endpoint and reports whether the call got a 2xx
    /// reply.
    /// </summary>
    public async Task<RequestResult<bool>> CheckStatus(string transactionId)
    {
        try
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                var manager = new NetworkManager();
                var url = NetworkConstants.BasePath + "/v1/payments/status";

                // Reuses AddCardModel as the status body, setting only transactionId and
                // serviceProviderName.
                var dictToPass = new AddCardModel()
                {
                    transactionId = transactionId,
                    serviceProviderName = "test"
                };
                

                var responseMessage = await manager.PostRequest(url, dictToPass, true, true,  true);

                  var result = await responseMessage.Content.ReadAsStringAsync();
    
                NetworkManager.PrintDebug(responseMessage);
                // True means only that the status request returned 2xx. The body, and with it any
                // status it reports, is not inspected.
                if (responseMessage.IsSuccessStatusCode)
                {
                

                    return new(true);
                }

                return new(false);
            }
            else
            {

                return new(false);
            }

        }
        catch (Exception)
        {
            return new(false);
        }
    }
    
    /// <summary>
    /// Reads the legal-person fees, one amount for the Republic of Moldova and one for other
    /// countries.
    /// </summary>
    public async Task<RequestResult<FeesResponse>> GetJuridicalInfoFees()
    {
        try
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                var manager = new NetworkManager();
                var url = NetworkConstants.BasePath + "/v1/legal-person-fees";
                var dictToPass = new Dictionary<string,string>
                {
                };


                var responseMessage = await manager.GetRequest(url, dictToPass, true, true, true, true);

                NetworkManager.PrintDebug(responseMessage);
               

                if (responseMessage.IsSuccessStatusCode)
                {
                        
                    return new(await responseMessage.Content.ReadFromJsonAsync<FeesResponse>());
                }

                    
                return  new(NetworkManager.DeserializeError(responseMessage));
              
            }
            else
            {
                return null;
            }
                
        }
        catch (Exception e)
        {
            // The stack trace is logged before null is returned.
            Logg.Log(e.StackTrace);
            return null;
        }
    }

}

/// <summary>
/// Fee amounts split by payer location, as doubles.
/// </summary>
public class FeesResponse
{
    public double RepublicOfMoldova { get; set; }
    public double AnotherCountry { get; set; }
    
}
