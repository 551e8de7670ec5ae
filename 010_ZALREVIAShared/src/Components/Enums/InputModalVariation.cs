/*
 * Keys for the per-field dictionaries that the input modal takes and returns.
 */
namespace ZALREVIA.Shared.Components.Enums;

public enum InputModalVariation
{
    Tag,
    Title,
    Value,
    InputType,
    Currency,
    CurrencyValue,
    Result
}
