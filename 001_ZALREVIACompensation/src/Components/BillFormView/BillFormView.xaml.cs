using System.Collections.ObjectModel;
using ZALREVIA.Compensation.Models;
using ZALREVIA.Shared.Models;

namespace ZALREVIA.Compensation.Components.BillFormView;

/// <summary>
/// The form of one invoice entered by hand; its BindingContext is the Bill.
/// </summary>
public partial class BillFormView : ContentView
{
    /// <summary>
    /// Raised with the form's bill when the user deletes it.
    /// </summary>
    public event Action<Bill> OnBillDeleted;

    public BillFormView()
    {
        InitializeComponent();
        // Each form keeps its own photos (the control's default list is shared by all instances).
        Upload.UploadedImages = new ObservableCollection<ImageFileModel>();
        Upload.ItemsChange = new Command<List<ImageFileModel>>(images =>
        {
            if (BindingContext is Bill bill)
            {
                bill.SelectedImages = images;
            }
        });
    }

    private void Delete_OnClicked(object sender, EventArgs e)
    {
        if (BindingContext is Bill bill)
        {
            OnBillDeleted?.Invoke(bill);
        }
    }
}
