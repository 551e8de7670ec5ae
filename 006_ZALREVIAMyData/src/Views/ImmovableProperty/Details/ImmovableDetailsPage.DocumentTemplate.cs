/*
 * Builds the item view for one of a property's provenance documents: a medium-weight name line
 * above a smaller line that joins the document's number, date and issuer, with a colour that
 * follows the app theme.
 */
namespace ZALREVIA.MyData.Src.Views.ImmovableProperty.Details;

public partial class ImmovableDetailsPage
{
	/// <summary>
	/// A provenance document: its name, then its number, date and issuer.
	/// </summary>
	private object LoadDataTemplate()
	{
		var name = new Label { FontFamily = "OnestMedium", FontSize = 18, Margin = new Thickness(0, 8, 0, 0) };
		name.SetBinding(Label.TextProperty, new Binding("Name"));
		var details = new Label { FontFamily = "Onest", FontSize = 14 };
		details.SetBinding(Label.TextProperty, new MultiBinding
		{
			Bindings = { new Binding("Number"), new Binding("Date"), new Binding("Issuer") },
			StringFormat = "{0}, {1:dd.MM.yyyy}, {2}"
		});
		// SetAppThemeColor takes the light-theme colour first and the dark-theme colour second, so
		// Gray_828282 is used in light mode and Profile_MGray1 in dark mode.
		details.SetAppThemeColor(Label.TextColorProperty, ResourceColor("Gray_828282"), ResourceColor("Profile_MGray1"));
		return new VerticalStackLayout { Children = { name, details } };
	}
}
