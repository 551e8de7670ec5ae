/*
 * Builds the page from its compiled XAML and binds it to the given view model.
 */
using ZALREVIA.Shared.ViewModels;

namespace ZALREVIA.Shared.Pages;
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class UpdatePinPage : ContentPage
{
	public UpdatePinPage(UpdatePinViewModel vm)
	{
		InitializeComponent();
		this.BindingContext = vm;
	}
}
