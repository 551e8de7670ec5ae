/*
 * Describes a single authorization identified by Code and turns its PowerStatus into a translated
 * label and a badge color. Both switches read only Status, while Type and the validity dates are
 * plain stored values.
 */
using ZALREVIA.MPower.Enums;
using ZALREVIA.Shared.Resources.Translations;
using Microsoft.Maui.Graphics;

namespace ZALREVIA.MPower.Models;

public class PowerByCodeModel
{
    public string Code { get; set; }
    public string AuthorizingContextIdn { get; set; }
    public string AuthorizingContextName { get; set; }
    public string AuthorizedIdn { get; set; }
    public string AuthorizedName { get; set; }
    public string AuthorizationTypeName { get; set; }
    public object FreeFormText { get; set; }
    public bool RequiresAuthorizingConfirmation { get; set; }
    /// <summary>
    /// Unlike in Power and PowerDetails, both validity dates here are non-nullable DateTime values.
    /// </summary>
    public DateTime ActualValidTo { get; set; }
    public DateTime ActualValidFrom { get; set; }
    public List<CustomFieldValue> CustomFieldValues { get; set; }
    public PowerStatus Status { get; set; }
    public PowerType Type { get; set; }

    public string StatusText
    {
        get
        {
            // Draft maps to the sketch wording, and any value outside the four named cases reads
            // the same as Invalid.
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
            // Each of the four named statuses has its own color, and any other value gets a
            // fallback color that differs from Invalid's, even though its text matches Invalid's.
            return Status switch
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
