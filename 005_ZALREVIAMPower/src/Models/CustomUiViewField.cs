/*
 * Observable model for one dynamically built form field and the view that renders it.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Maui.Layouts;

namespace ZALREVIA.MPower.Models
{
public partial class CustomUiViewField : ObservableObject
{
    /// <summary>
    /// The toolkit generates a Value property that raises change notifications; setting this public
    /// field directly skips them.
    /// </summary>
    [ObservableProperty]
    public object value;
    public IView? ViewContent { get; set; }
    public string FieldName { get; set; }

    public int FieldId { get; set; }

    public bool IsMandatory { get; set; }
}
}
