/*
 * Holds one authorization record and derives display values from its raw fields. AuthorizedName
 * substitutes a placeholder when no name was set, FilterStatus folds the numeric State into a
 * PowerStatus bucket, and GetInitials builds at most two letters from AuthorizedName. GetInitials
 * therefore reads the placeholder whenever the stored name was left unset.
 */
using ZALREVIA.MPower.Enums;
using ZALREVIA.Shared.Extensions;

namespace ZALREVIA.MPower.Models;

public class Power
{
    private string _authorizedName;

    public string AuthorizingName { get; set; }
    public int AuthorizingPartyType { get; set; }

    public int AuthorizedPersonType { get; set; }
    public int Id { get; set; }
    public string Code { get; set; }
    public string AuthorizingContextIdn { get; set; }
    public string AuthorizingContextName { get; set; }
    public string AuthorizedIdn { get; set; }

    public string AuthorizedName
    {
        get
        {
            // An unset name reads as "Legal" when AuthorizedPersonType is 2 and as "Unknown" for
            // any other value, such as 1; AuthorizingPartyType plays no part here.
            if (_authorizedName.IsNullOrEmpty())
            {
                return AuthorizedPersonType == 2 ? "Legal" : "Unknown";
            }

            return _authorizedName;
        }
        set => _authorizedName = value;
    }

    public string AuthorizationTypeName { get; set; }
    public string ServiceProviderName { get; set; }
    public string CreatedBy { get; set; }
    public int Status { get; set; }
    public object PublicRegisterName { get; set; }
    public DateTime? ValidFrom { get; set; }
    public DateTime? ValidTo { get; set; }
    public int AuthorizationValidityPeriod { get; set; }
    public object UpdateDate { get; set; }
    public object EmittedDate { get; set; }
    public DateTime? ActualValidFrom { get; set; }
    public DateTime? ActualValidTo { get; set; }
    public int ValidationReason { get; set; }
    public bool HasCosigners { get; set; }
    public int State { get; set; }
    public StateData StateData { get; set; }
    public DateTime CreateDate { get; set; }
    public bool CanDelete { get; set; }
    public bool CanActivate { get; set; }
    public bool CanActivateAsCosigner { get; set; }
    public bool CanRevoke { get; set; }
    public bool CanReject { get; set; }
    public bool CanSuspend { get; set; }
    public bool CanCancelSuspend { get; set; }
    public bool CanEdit { get; set; }
    public bool CanAccept { get; set; }
    public bool CanDisclaim { get; set; }
    public string AuthenticatorFullName { get; set; }
    public object AuthenticatorContextName { get; set; }
    public bool HasAuthenticator { get; set; }
    public bool CanConfirm { get; set; }

    public PowerStatus FilterStatus
    {
        get
        {
            // State 1 maps to Draft, 2 and 14 to OnHold, and 3 and 4 to Valid; every other code,
            // such as 0 or 5, falls to Invalid.
            return State switch
            {
                1 => PowerStatus.Draft,
                2 or 14 => PowerStatus.OnHold,
                3 or 4 => PowerStatus.Valid,
                _ => PowerStatus.Invalid,
            };
        }
    }

    public string GetInitials
    {
        get
        {
            // Splitting drops empty entries, so repeated spaces create no extra words: "abc  def
            // ghi" gives three words and the result "ad".
            string[] words = this.AuthorizedName.Split([' '], StringSplitOptions.RemoveEmptyEntries);

            // With zero or one word, this joins each word's first letter, so "Unknown" gives "U"
            // and an empty split gives an empty string.
            if (words.Length < 2)
            {
                return string.Join("", AuthorizedName.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(s => s[0]));
            }

            return $"{words[0][0]}{words[1][0]}";
        }
    }
}
