/*
 * Holds the full record of a single authorization and derives its display texts. AuthorizedName
 * falls back on AuthorizedPartyType, and Duration and AvailableFor read the planned ValidFrom and
 * ValidTo. ExpiresIn compares ActualValidTo with the local clock, StatusText and StatusColor read
 * StatusPower, and FilterStatus reads the numeric State. The three initials properties are stored
 * rather than computed, so whoever fills this object must set them.
 */
using ZALREVIA.MPower.Enums;
using ZALREVIA.Shared.Extensions;
using ZALREVIA.Shared.Resources.Translations;
using Microsoft.Maui.Graphics;

namespace ZALREVIA.MPower.Models;

public class PowerDetails
{

    private string _authorizedName;
    public int Id { get; set; }
    public string Code { get; set; }
    public string AuthorizingContextIdn { get; set; }
    public string AuthorizingContextName { get; set; }
    public string AuthorizedIdn { get; set; }

    public string AuthorizedName
    {
        get
        {
            // An unset name shows "Legal" when AuthorizedPartyType is 2 and "Unknown" otherwise;
            // AuthorizingPartyType is not consulted.
            if (_authorizedName.IsNullOrEmpty())
            {
                return AuthorizedPartyType == 2 ? "Legal" : "Unknown";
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
    public string AuthorizationTypeCode { get; set; }
    public string AuthorizationTypeDescription { get; set; }
    public string ServiceProviderIdno { get; set; }
    public object InvalidReason { get; set; }
    public string EmittingPersonFullName { get; set; }
    public string EmittingPersonIdnp { get; set; }
    public bool IsValid { get; set; }
    public bool IsFreeForm { get; set; }
    public DateTime ValidationReasonDate { get; set; }
    public object ValidationUserId { get; set; }
    public object ValidationUserName { get; set; }
    public int AuthorizingPartyType { get; set; }
    public int AuthorizedPartyType { get; set; }
    public object FreeFormText { get; set; }
    public string Mentions { get; set; }
    public List<CustomFieldValue> CustomFieldValues { get; set; }
    public List<object> InformationalFieldValues { get; set; }
    public List<object> Suspendations { get; set; }
    public string AuthorizationTypeTemplate { get; set; }
    public List<object> Cosigners { get; set; }
    public List<object> Signatures { get; set; }
    public List<object> Actions { get; set; }
    /// <summary>
    /// A null date prints nothing on its side of the dash, so a missing ValidTo leaves the text
    /// ending in "- ".
    /// </summary>
    public string Duration => $"{this.ValidFrom?.ToString("dd.MM.yyyy")} - {this.ValidTo?.ToString("dd.MM.yyyy")}";

    /// <summary>
    /// The Days component truncates, so a ValidTo 36 hours after ValidFrom gives 1; if either date
    /// is null, the number is empty and only the Days word remains.
    /// </summary>
    public string AvailableFor => $"{(this.ValidTo - this.ValidFrom)?.Days} {Translations.Days}";
    public string ExpiresIn
    {
        get
        {
            // Days rounds toward zero, so less than 24 hours left yields 0 and reads as Expired. A
            // null ActualValidTo yields null, which is not greater than 0, so it also reads as
            // Expired.
            var days = (this.ActualValidTo - DateTime.Now)?.Days;
            if (days > 0)
            {
                return $"{days} {Translations.Days}";
            }
            return Translations.Expired;
        }
    }

    public PowerType Type { get; set; }
    /// <summary>
    /// StatusPower is a separately stored PowerStatus and is not derived from the integer Status or
    /// from State.
    /// </summary>
    public PowerStatus StatusPower { get; set; }

    public string StatusText
    {
        get
        {
            // Any value outside the four named statuses reads the same as Invalid.
            return StatusPower switch
            {
                PowerStatus.Valid         => Translations.SignatureValid,
                PowerStatus.Invalid       => Translations.InvalidEmpowerment,
                PowerStatus.OnHold        => Translations.OnHold,
                PowerStatus.Draft         => Translations.SketchEmpowerment,
                _                         => Translations.InvalidEmpowerment,
            };
        }
    }

    public PowerStatus FilterStatus
    {
        get
        {
            // Uses the same folding as Power.FilterStatus: 1 is Draft, 2 and 14 are OnHold, 3 and
            // 4 are Valid, and anything else is Invalid. It can disagree with StatusPower, which
            // StatusText and StatusColor use.
            return State switch
            {
                1 => PowerStatus.Draft,
                2 or 14 => PowerStatus.OnHold,
                3 or 4 => PowerStatus.Valid,
                _ => PowerStatus.Invalid,
            };
        }
    }

    public string Initials { get; set; }
    public string GivingInitials { get; set; }
    public string ReceivingInitials { get; set; }

    public Microsoft.Maui.Graphics.Color StatusColor
    {
        get
        {
            // The fallback color differs from Invalid's, even though StatusText treats both alike.
            return StatusPower switch
            {
                PowerStatus.Valid   => Microsoft.Maui.Graphics.Color.FromArgb("#028777"),
                PowerStatus.Invalid => Microsoft.Maui.Graphics.Color.FromArgb("#121212"),
                PowerStatus.OnHold  => Microsoft.Maui.Graphics.Color.FromArgb("#004FD2"),
                PowerStatus.Draft   => Microsoft.Maui.Graphics.Color.FromArgb("#F99630"),
                _                   => Microsoft.Maui.Graphics.Color.FromArgb("#F03A3A"),
            };
        }
    }
}
