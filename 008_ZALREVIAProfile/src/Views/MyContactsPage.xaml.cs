using ZALREVIA.Profile.ViewModels;

namespace ZALREVIA.Profile.Views;

/// <summary>
/// Page used to view the user's contacts.
/// </summary>
public partial class MyContactsPage : ContentPage
{
    /// <summary>
    /// Constructor
    ///
    /// <param name="viewModel">Page's ViewModel</param>
    /// </summary>
    public MyContactsPage(MyContactsViewModel viewModel)
    {

        InitializeComponent();
        BindingContext = viewModel;

        // Must follow InitializeComponent, which assigns the named collection views; before that
        // call both are still null.
        viewModel.InitializeData(PhoneCollectionView, 70, EmailsCollectionView, 45);

    }
}
