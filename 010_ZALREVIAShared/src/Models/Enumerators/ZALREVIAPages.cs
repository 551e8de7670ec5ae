namespace ZALREVIA.Shared.Models.Enumerators;

/// <summary>
/// Page names used as route strings through nameof.
/// </summary>
public enum ZALREVIAPages
{
    UpdatePinPage,
    ElectronicSignaturePage,
    HistoryAccessDataPage,
    TermsAndConditionsPage,
    RegisterPinPage
}
