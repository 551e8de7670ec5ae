namespace ZALREVIA.MPower.Models.Shared;

/// <summary>
/// A group of custom field views, as EditDraftPage.ClearCustomUiViews clears them.
/// </summary>
public class CustomUiView
{
    public List<CustomUiViewField> UiJsonFieldsSpecs { get; set; }
}
