namespace ZALREVIA.Shared.Components.Base;

/// <summary>
/// An Entry drawn without the platform's border or underline (see UiHandler.RemoveBorders).
/// </summary>
public class SimpleEntry : Entry
{
}
