/*
 * Builds in code the visual tree for one beneficiary entry. It has a header with a bound name
 * label and an edit icon, then a bound amount in a green label followed by fixed currency text,
 * then a thin divider. Bindings resolve against each entry's own binding context. The edit tap
 * reaches the page view model through an ancestor search and passes the entry itself as its
 * parameter. Colors come from FindResource, which returns null when no resource matches the key.
 */
using ZALREVIA.Payments.Controllers.Forms;
using ZALREVIA.Payments.ViewModels.Forms;
using ZALREVIA.Shared.Utilities;
using Microsoft.Maui.Controls.Internals;

namespace ZALREVIA.Payments.Views.Forms;
public partial class FormStepMoreBenefeciaresPage : ContentPage
{
    private object LoadBeneficiaryTemplate()
    {
        // Each call creates its own name scope on the root, so the "Price" name registered below
        // resolves within this entry's tree and does not clash between entries.
        var root = new VerticalStackLayout();
        var nameScope = new NameScope();
        NameScope.SetNameScope(root, nameScope);

        var header = new Grid
        {
            Margin = new Thickness(0, 24, 0, 12),
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Auto)
            }
        };

        var beneficiaryLabel = new Label
        {
            Margin = new Thickness(0, 0, 24, 0),
            FontFamily = "OnestMedium",
            VerticalOptions = LayoutOptions.Center,
            FontSize = 18
        };
        // The color follows the light or dark app theme; the `as Color` cast gives null if a
        // resource is missing or is not a Color.
        beneficiaryLabel.SetAppThemeColor(Label.TextColorProperty,
            FindResource("HumanBlack") as Color,
            FindResource("HumanWhite") as Color);
        beneficiaryLabel.SetBinding(Label.TextProperty, "Beneficiary.Value");
        header.Children.Add(beneficiaryLabel);

        var editImage = new Image
        {
            Source = ImageSource.FromFile("ic_edit.png"),
            VerticalOptions = LayoutOptions.Center
        };
        Grid.SetColumn(editImage, 1);

        var editTap = new TapGestureRecognizer();
        // The entry's own context is the beneficiary item, so the command is found by walking up
        // to the nearest ancestor context of the view model type.
        editTap.SetBinding(TapGestureRecognizer.CommandProperty,
            new Binding("Edit_ClickedCommand",
                source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(FormStepMoreBenefeciaresViewModel))));
        // "." passes the entry's whole binding context as the command parameter.
        editTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
        editImage.GestureRecognizers.Add(editTap);
        header.Children.Add(editImage);

        root.Children.Add(header);

        var amountLayout = new HorizontalStackLayout
        {
            Margin = new Thickness(0, 12.5, 0, 0)
        };

        var price = new Label
        {
            StyleId = "Price",
            FontSize = 18,
            FontFamily = "OnestMedium"
        };
        ((INameScope)nameScope).RegisterName("Price", price);
        price.SetBinding(Label.TextProperty, "DisplayAmount");
        price.SetValue(Label.TextColorProperty, FindResource("PayGreen"));
        amountLayout.Children.Add(price);

        var currency = new Label
        {
            Text = "MDL",
            Margin = new Thickness(5, 0, 0, 0),
            FontSize = 18,
            FontFamily = "OnestMedium"
        };
        currency.SetValue(Label.TextColorProperty, FindResource("PayGreen"));
        amountLayout.Children.Add(currency);

        root.Children.Add(amountLayout);

        var divider = new BoxView
        {
            HeightRequest = 1,
            Margin = new Thickness(0, 16, 0, 0)
        };
        divider.SetValue(BoxView.ColorProperty, FindResource("LGray3"));
        root.Children.Add(divider);

        return root;
    }

    private object FindResource(string key)
    {
        // Page resources win over application resources when both define the key.
        if (Resources != null && Resources.TryGetValue(key, out var value))
            return value;
        if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
            return value;
        return null;
    }
}
