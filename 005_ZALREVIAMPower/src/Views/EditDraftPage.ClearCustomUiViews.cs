using ZALREVIA.MPower.Services;
using ZALREVIA.MPower.Models;
using ZALREVIA.MPower.Models.Shared;
using ZALREVIA.MPower.ViewModels;
using System.Collections.ObjectModel;
namespace ZALREVIA.MPower.Views;

public partial class EditDraftPage : ContentPage
{
    /// <summary>
    /// Clears all bound ViewContent from custom UI views to prevent type conversion errors
    /// </summary>
    private void ClearCustomUiViews(ObservableCollection<CustomUiView> customUiViews)
    {
        // A null collection is a no-op, so callers need not check before clearing.
        if (customUiViews == null)
            return;
            
        foreach (var view in customUiViews)
        {
            if (view.UiJsonFieldsSpecs == null)
                continue;
                
            foreach (var fieldSpec in view.UiJsonFieldsSpecs)
            {
                // Only non-null content is assigned, so fields already empty get no redundant
                // setter call.
                if (fieldSpec.ViewContent != null)
                {
                    // Clear the ViewContent to prevent bound type mismatches
                    fieldSpec.ViewContent = null;
                }
            }
        }
        
        // The count is the number of views in the collection, including views skipped for having
        // no field specs, not the number of fields cleared.
        System.Diagnostics.Debug.WriteLine($"[EditDraftPage] Cleared {customUiViews.Count} custom UI views");
    }
}
