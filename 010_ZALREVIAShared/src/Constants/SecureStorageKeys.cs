/*
 * Collects the key names under which tokens, user identity, profile fields, PIN hash and app state
 * are stored. Entries saved under an old key are no longer found if a value changes.
 */
namespace ZALREVIA.Shared.Constants;

public class SecureStorageKeys
{
    public const string AccessToken = "access_token";
    public const string RefreshToken = "refresh_token";
    public const string NameIdentifier = "nameIdentifier";

    public const string PinHash = "pinHash";
    public const string FirstName = "firstName";
    public const string LastName = "lastName";
    public const string BirthDate = "birthDate";
    public const string Email = "email";
    public const string CompanyData = "company_data";
    public const string SelectedRole = "selected_role";
    public const string FetchedDefaultDocuments = "fetched_default_document";
    public const string WalletVersion = "wallet_version";
}
