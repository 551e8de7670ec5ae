/*
 * Edits or adds a bank account. The constructor creates the view model and builds the page, then
 * passes the view model delegates that open and close two bottom sheets. Page appearance is
 * forwarded to the view model. Each IBAN row is built in code: a tap runs the view model's
 * IbanSelectedCommand with that row's item, and the text colors switch with the light or dark
 * theme using application resources.
 */
using ZALREVIA.LanguageService;
using ZALREVIA.Payments.ViewModels.BankAccounts;
using ZALREVIA.Shared.Views;

namespace ZALREVIA.Payments.Views.BankAccounts;

public partial class BankAccountEditOrAddPage : ContentPage
{
    private BottomSheet IbanDropdownBottomSheet, SubServicesDropdownBottomSheet;

    public BankAccountEditOrAddPage()
    {
        // The view model is assigned before InitializeComponent, so bindings created while
        // building the page see it from the start.
        BindingContext = new BankAccountEditOrAddViewModel();

        InitializeComponent();

        // The view model opens and closes the two dropdown sheets through these.
        var viewModel = (BankAccountEditOrAddViewModel)BindingContext;
        viewModel.OpenIbanSheet = () => IbanDropdownBottomSheet.OpenBottomSheet();
        // The method group binds to the sheet object held in the field right now, while the open
        // lambdas read their field on every call.
        viewModel.CloseIbanSheet = IbanDropdownBottomSheet.CloseBottomSheet;
        viewModel.OpenSubServiceSheet = () => SubServicesDropdownBottomSheet.OpenBottomSheet();
        viewModel.CloseSubServiceSheet = SubServicesDropdownBottomSheet.CloseBottomSheet;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        ((BankAccountEditOrAddViewModel)BindingContext).OnPageAppearing();
    }

    /// <summary>
    /// Builds one row of the IBAN sheet's list, as InitializeComponent's template asks.
    /// </summary>
    private class IbanItemTemplate
    {
        public object[] parentValues;
        public BankAccountEditOrAddPage root;

        /// <summary>
        /// Each call builds a fresh DataTemplate and one new row from it.
        /// </summary>
        public object LoadDataTemplate() => CreateIbanItemTemplate().CreateContent();
    }

    private static DataTemplate CreateIbanItemTemplate()
    {
        return new DataTemplate(() =>
        {
            var layout = new VerticalStackLayout();

            var tapGesture = new TapGestureRecognizer();
            // The row's own BindingContext is the IBAN item, so the command is looked up on the
            // nearest ancestor whose context is the page's view model.
            tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("IbanSelectedCommand",
                source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(BankAccountEditOrAddViewModel))));
            // The binding path "." passes the whole row item as the command parameter.
            tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            layout.GestureRecognizers.Add(tapGesture);

            var bankNameLabel = new Label
            {
                Margin = new Thickness(24, 20, 24, 0),
                FontSize = 18,
                FontFamily = "OnestMedium"
            };
            bankNameLabel.SetBinding(Label.TextProperty, "BankName");
            // The first color is used in the light theme and the second in the dark theme.
            bankNameLabel.SetAppThemeColor(Label.TextColorProperty, GetResourceColor("PurpleMain"), GetResourceColor("PurpleSecondary"));
            layout.Children.Add(bankNameLabel);

            var numberLabel = new Label
            {
                Margin = new Thickness(24, 8, 24, 20),
                FontSize = 18,
                FontFamily = "OnestMedium"
            };
            numberLabel.SetBinding(Label.TextProperty, "Number");
            numberLabel.SetAppThemeColor(Label.TextColorProperty, GetResourceColor("HumanBlack"), GetResourceColor("HumanWhite"));
            layout.Children.Add(numberLabel);

            var separator = new BoxView
            {
                HeightRequest = 1
            };
            separator.SetAppThemeColor(BoxView.ColorProperty, GetResourceColor("LGray3"), GetResourceColor("MGray2"));
            layout.Children.Add(separator);

            return layout;
        });
    }

    private static Color GetResourceColor(string key)
    {
        // The cast assumes the resource under this key is a Color.
        return (Color)Application.Current.Resources[key];
    }
}
