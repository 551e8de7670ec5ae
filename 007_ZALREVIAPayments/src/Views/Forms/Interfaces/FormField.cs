using ZALREVIA.Payments.Models.Forms;

namespace ZALREVIA.Payments.Views.Forms.Interfaces;

/// <summary>
/// A field of a service's form: its value as a Prop, and its checks.
/// </summary>
public interface FormField
{
    Prop GetProp();

    /// <summary>
    /// Checks the value and shows the field's error when it is not valid.
    /// </summary>
    bool ValidateField();

    /// <summary>
    /// Checks the value without showing an error.
    /// </summary>
    bool ValidateWithoutErrorField();
}
