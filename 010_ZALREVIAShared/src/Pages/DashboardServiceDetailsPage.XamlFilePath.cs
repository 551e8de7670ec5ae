namespace ZALREVIA.Shared.Pages;

[global::Microsoft.Maui.Controls.Xaml.XamlFilePathAttribute("Pages\\DashboardServiceDetailsPage.xaml")]
public partial class DashboardServiceDetailsPage : global::Microsoft.Maui.Controls.ContentPage
{
}
