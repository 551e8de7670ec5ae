/*
 * Holds one authorization shaped for a list item and derives its display texts; the initials,
 * DisplayName and IsLast are set by whoever fills it. Duration, AvailableFor and ExpiresIn all
 * read the actual validity dates. StatusText and StatusColor read the stored Status, so no numeric
 * State is folded here.
 */
using System;
using ZALREVIA.MPower.Enums;
using ZALREVIA.Shared.Resources.Translations;
using Microsoft.Maui.Graphics;
using PowerType = ZALREVIA.MPower.Enums.PowerType;

namespace ZALREVIA.MPower.Models
{
    public class PowerModel
    {
        public string AuthorizingName { get; set; }

        public int Id { get; set; }
        public string Code { get; set; }
        public string GivingInitials { get; set; }
        public string ReceivingInitials { get; set; }
        public string ServiceProviderName { get; set; }
        public string AuthorizingContextIdn { get; set; }
        public string AuthorizingContextName { get; set; }
        public string AuthorizedIdn { get; set; }
        public string AuthorizedName { get; set; }
        public string AuthorizationTypeName { get; set; }
        public DateTime? ActualValidFrom { get; set; }
        public DateTime? ActualValidTo { get; set; }
        public bool CanRevoke { get; set; }
        public bool CanSuspend { get; set; }
        public int State { get; set; }
        public string DisplayName { get; set; }
        public PowerStatus Status { get; set; }
        public string Initials { get; set; }
        /// <summary>
        /// Uses ActualValidFrom and ActualValidTo, unlike PowerDetails.Duration, which uses the
        /// planned dates; a null side prints as nothing.
        /// </summary>
        public string Duration => $"{ActualValidFrom?.ToString("dd.MM.yyyy")} - {ActualValidTo?.ToString("dd.MM.yyyy")}";

        /// <summary>
        /// TimeSpan.Days truncates, so 47 hours between the dates gives 1; a null date leaves the
        /// number empty.
        /// </summary>
        public string AvailableFor => $"{(ActualValidTo - ActualValidFrom)?.Days} {Translations.Days}";

        public string ExpiresIn
        {
            get
            {
                // Less than a full day left gives 0 and shows Expired, as does a null
                // ActualValidTo, since null is not greater than 0.
                var days = (this.ActualValidTo - DateTime.Now)?.Days;
                if (days > 0)
                {
                    return $"{days} {Translations.Days}";
                }
                return Translations.Expired;
            }
        }

        public PowerType Type { get; set; }

        public string StatusText
        {
            get
            {
                // Any value outside the four named cases shows the Invalid wording.
                return Status switch
                {
                    PowerStatus.Valid     => Translations.SignatureValid,
                    PowerStatus.Invalid   => Translations.InvalidEmpowerment,
                    PowerStatus.OnHold    => Translations.OnHold,
                    PowerStatus.Draft     => Translations.SketchEmpowerment,
                    _                     => Translations.InvalidEmpowerment,
                };
            }
        }

        public Microsoft.Maui.Graphics.Color StatusColor
        {
            get
            {
                // The fallback color differs from Invalid's, while the fallback text matches it.
                return Status switch
                {
                    PowerStatus.Valid => Microsoft.Maui.Graphics.Color.FromArgb("#028777"),
                    PowerStatus.Invalid => Microsoft.Maui.Graphics.Color.FromArgb("#121212"),
                    PowerStatus.OnHold => Microsoft.Maui.Graphics.Color.FromArgb("#004FD2"),
                    PowerStatus.Draft => Microsoft.Maui.Graphics.Color.FromArgb("#F99630"),
                    _ => Microsoft.Maui.Graphics.Color.FromArgb("#F03A3A"),
                };
            }
        }
        public bool IsLast { get; set; }
    }
}
