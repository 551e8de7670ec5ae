using Microsoft.Maui.Controls;

namespace ZALREVIA.Profile.Views;

public partial class MainProfilePage : ContentPage
{
}
