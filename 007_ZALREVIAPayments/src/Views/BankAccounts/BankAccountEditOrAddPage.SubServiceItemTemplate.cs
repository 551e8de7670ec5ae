/*
 * Builds, in code, the row shown for each sub-service in the page's list: a tappable vertical
 * stack holding a code label, a name label and a divider, with colors that follow the light or
 * dark theme. The nested template class passes each row request to the page's factory, and colors
 * are looked up in the page's resources first, then the application's.
 */
using ZALREVIA.Payments.ViewModels.BankAccounts;
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace ZALREVIA.Payments.Views.BankAccounts;

public partial class BankAccountEditOrAddPage
{
    /// <summary>
    /// Builds one row of the service sheet's list, as InitializeComponent's template asks.
    /// </summary>
    private class SubServiceItemTemplate
    {
        public object[] parentValues;
        public BankAccountEditOrAddPage root;

        /// <summary>
        /// Each call makes a new DataTemplate and builds its content, so every row gets its own
        /// controls.
        /// </summary>
        public object LoadDataTemplate() => root.CreateSubServiceItemTemplate().CreateContent();
    }

    private DataTemplate CreateSubServiceItemTemplate()
    {
        return new DataTemplate(() =>
        {
            var tapGesture = new TapGestureRecognizer();
            // The row's binding context is the item, so the command is found on the nearest
            // ancestor whose context is the edit-or-add view model; the item itself becomes the
            // parameter.
            tapGesture.SetBinding(TapGestureRecognizer.CommandProperty,
                new Binding("SubServiceSelectedCommand",
                    source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(BankAccountEditOrAddViewModel))));
            tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));

            var codeLabel = new Label
            {
                FontFamily = "Onest",
                Margin = new Thickness(24, 20, 24, 6),
                FontSize = 14
            };
            codeLabel.SetBinding(Label.TextProperty, new Binding("ServiceCode"));
            // SetAppTheme takes the light value first and the dark value second.
            codeLabel.SetAppTheme(Label.TextColorProperty, FindResource("Gray_828282"), FindResource("Profile_MGray1"));

            var nameLabel = new Label
            {
                Margin = new Thickness(24, 0, 24, 20),
                FontSize = 18,
                FontFamily = "OnestMedium"
            };
            nameLabel.SetBinding(Label.TextProperty, new Binding("Name"));
            nameLabel.SetAppTheme(Label.TextColorProperty, FindResource("HumanBlack"), FindResource("HumanWhite"));

            var divider = new BoxView
            {
                HeightRequest = 1
            };
            divider.SetAppTheme(BoxView.ColorProperty, FindResource("LGray3"), FindResource("MGray2"));

            var layout = new VerticalStackLayout();
            layout.GestureRecognizers.Add(tapGesture);
            layout.Children.Add(codeLabel);
            layout.Children.Add(nameLabel);
            layout.Children.Add(divider);
            return layout;
        });
    }

    /// <summary>
    /// A page resource hides an application resource with the same key. The result is null when
    /// neither has the key or there is no current application.
    /// </summary>
    private object? FindResource(string key)
    {
        object? value;
        if (Resources.TryGetValue(key, out value))
            return value;
        if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
            return value;
        return null;
    }
}
