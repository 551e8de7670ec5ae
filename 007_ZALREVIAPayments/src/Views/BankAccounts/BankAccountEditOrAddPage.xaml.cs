/*
 * Builds the page's whole view tree in code: a title bar, a scrolling form of selectors, error
 * labels and a save button, two bottom-sheet lists and a busy indicator, bound by name to its
 * binding context.
 */
using System.Diagnostics.CodeAnalysis;
using ZALREVIA.Payments.Components;
using ZALREVIA.Shared.Views;
using LocalizationResourceManager.Maui;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;

namespace ZALREVIA.Payments.Views.BankAccounts;

public partial class BankAccountEditOrAddPage : ContentPage
{
	/// <summary>
	/// Both sheets are created and registered in the name scope first, so the attributes can
	/// promise they are non-null after this call.
	/// </summary>
	[MemberNotNull(nameof(IbanDropdownBottomSheet))]
	[MemberNotNull(nameof(SubServicesDropdownBottomSheet))]
	private void InitializeComponent()
	{
		static object Resource(string key) => Application.Current.Resources[key];
		static BindingBase Translate(string key) =>
			((Microsoft.Maui.Controls.Xaml.IMarkupExtension<BindingBase>)new TranslateExtension { Text = key }).ProvideValue(null);

		var nameScope = Microsoft.Maui.Controls.Internals.NameScope.GetNameScope(this) as Microsoft.Maui.Controls.Internals.NameScope
			?? new Microsoft.Maui.Controls.Internals.NameScope();
		Microsoft.Maui.Controls.Internals.NameScope.SetNameScope(this, nameScope);

		IbanDropdownBottomSheet = new BottomSheet();
		((Microsoft.Maui.Controls.Internals.INameScope)nameScope).RegisterName("IbanDropdownBottomSheet", IbanDropdownBottomSheet);
		if (IbanDropdownBottomSheet.StyleId == null)
			IbanDropdownBottomSheet.StyleId = "IbanDropdownBottomSheet";

		SubServicesDropdownBottomSheet = new BottomSheet();
		((Microsoft.Maui.Controls.Internals.INameScope)nameScope).RegisterName("SubServicesDropdownBottomSheet", SubServicesDropdownBottomSheet);
		if (SubServicesDropdownBottomSheet.StyleId == null)
			SubServicesDropdownBottomSheet.StyleId = "SubServicesDropdownBottomSheet";

		// Page
		Shell.SetFlyoutBehavior(this, FlyoutBehavior.Disabled);
		Shell.SetNavBarIsVisible(this, false);
		Shell.SetTabBarIsVisible(this, false);
		this.SetAppTheme(Shell.TabBarBackgroundColorProperty, Resource("LGray0"), Resource("LGray0Dark"));
		HideSoftInputOnTapped = true;
		this.SetAppTheme(VisualElement.BackgroundColorProperty, Resource("PurpleSecondary"), Resource("PurpleMain"));
		Shell.SetBackButtonBehavior(this, new BackButtonBehavior { IsVisible = false });

		var rootGrid = new Grid
		{
			RowDefinitions = new RowDefinitionCollection(
				new RowDefinition(GridLength.Auto),
				new RowDefinition(GridLength.Star))
		};

		// Title bar
		var titleBar = new AppTitleBar();
		titleBar.SetBinding(AppTitleBar.TitleTextProperty, "PageTitle");
		titleBar.SetBinding(AppTitleBar.RightImageClickedProperty, "BackCommand");
		rootGrid.Children.Add(titleBar);

		// Scrollable content
		var scrollView = new ScrollView();
		Grid.SetRow(scrollView, 1);

		var absoluteLayout = new AbsoluteLayout();

		var bottomBox = new BoxView();
		bottomBox.SetAppTheme(BoxView.ColorProperty, Resource("HumanWhite"), Resource("SecondaryBackgroundDark"));
		AbsoluteLayout.SetLayoutFlags(bottomBox, AbsoluteLayoutFlags.All);
		AbsoluteLayout.SetLayoutBounds(bottomBox, new Rect(1d, 1d, 1d, 0.1));
		absoluteLayout.Children.Add(bottomBox);

		var frame = new Frame
		{
			CornerRadius = 31f,
			BorderColor = Colors.Transparent,
		};
		frame.SetAppTheme(VisualElement.BackgroundColorProperty, Resource("HumanWhite"), Resource("SecondaryBackgroundDark"));
		frame.Padding = new Thickness(12d);
		AbsoluteLayout.SetLayoutFlags(frame, AbsoluteLayoutFlags.All);
		AbsoluteLayout.SetLayoutBounds(frame, new Rect(0d, 0d, 1d, 1d));

		var frameGrid = new Grid
		{
			RowDefinitions = new RowDefinitionCollection(
				new RowDefinition(GridLength.Auto),
				new RowDefinition(GridLength.Star),
				new RowDefinition(GridLength.Auto))
		};

		var formStack = new VerticalStackLayout
		{
			Margin = new Thickness(0d, 36d, 0d, 0d)
		};

		// Institution (read-only, edit mode)
		var institutionInfoStack = new VerticalStackLayout();
		institutionInfoStack.SetBinding(VisualElement.IsVisibleProperty, "ShowEditSalary");

		var institutionCaption = new Label
		{
			Margin = new Thickness(12d, 0d),
			FontSize = 14d,
		};
		institutionCaption.SetBinding(Label.TextProperty, Translate("InstitutionName"));
		institutionCaption.SetValue(Label.TextColorProperty, Resource("MGray1"));
		institutionCaption.FontFamily = "Onest";
		institutionInfoStack.Children.Add(institutionCaption);

		var institutionValue = new Label
		{
			Margin = new Thickness(12d, 4d, 12d, 16d),
			FontSize = 18d,
		};
		institutionValue.SetBinding(Label.TextProperty, "Institution.Name");
		institutionValue.FontFamily = "OnestMedium";
		institutionInfoStack.Children.Add(institutionValue);

		var institutionDivider = new BoxView { HeightRequest = 1d };
		institutionDivider.SetValue(BoxView.ColorProperty, Resource("Divider"));
		institutionDivider.Margin = new Thickness(12d, 0d, 12d, 0d);
		institutionInfoStack.Children.Add(institutionDivider);

		formStack.Children.Add(institutionInfoStack);

		// Service (read-only, edit mode)
		var serviceInfoStack = new VerticalStackLayout();
		serviceInfoStack.SetBinding(VisualElement.IsVisibleProperty, "ShowEdit");

		var serviceCaption = new Label
		{
			Margin = new Thickness(12d, 25d, 12d, 0d),
			FontSize = 14d,
		};
		serviceCaption.SetBinding(Label.TextProperty, Translate("ServiceName"));
		serviceCaption.SetValue(Label.TextColorProperty, Resource("MGray1"));
		serviceCaption.FontFamily = "Onest";
		serviceInfoStack.Children.Add(serviceCaption);

		var serviceValue = new Label
		{
			Margin = new Thickness(12d, 4d, 12d, 16d),
			FontSize = 18d,
		};
		serviceValue.SetBinding(Label.TextProperty, "Payin.Name");
		serviceValue.FontFamily = "OnestMedium";
		serviceInfoStack.Children.Add(serviceValue);

		var serviceDivider = new BoxView { HeightRequest = 1d };
		serviceDivider.SetValue(BoxView.ColorProperty, Resource("Divider"));
		serviceDivider.Margin = new Thickness(12d, 0d, 12d, 0d);
		serviceInfoStack.Children.Add(serviceDivider);

		formStack.Children.Add(serviceInfoStack);

		// Institution selector
		var institutionSelector = new DefaultSelector();
		institutionSelector.SetBinding(DefaultSelector.NameProperty, Translate("Institution"));
		institutionSelector.SetBinding(VisualElement.IsVisibleProperty, "ShowInstitutionDropdown");
		institutionSelector.SetBinding(DefaultSelector.HintProperty, Translate("Select"));
		institutionSelector.SetBinding(DefaultSelector.TypedProperty, "Institution.Name");
		institutionSelector.Margin = new Thickness(0d, 0d, 0d, 25d);
		institutionSelector.SetAppTheme(DefaultSelector.SelectorTextColorProperty, Resource("HumanBlack"), Resource("HumanWhite"));
		institutionSelector.SetAppTheme(DefaultSelector.BackgroundColorProperty, Resource("LGray0"), Resource("MGray0Dark"));
		institutionSelector.SetAppTheme(DefaultSelector.EndImageProperty, "ic_selector_down.png", "ic_selector_down_dark.png");
		institutionSelector.SetBinding(DefaultSelector.IconClickedProperty, "SelectServiceCommand");
		institutionSelector.SetBinding(DefaultSelector.OnClickedProperty, "SelectServiceCommand");
		formStack.Children.Add(institutionSelector);

		var institutionError = new Label
		{
			HorizontalOptions = LayoutOptions.Start,
			Margin = new Thickness(24d, 0d, 12d, 24d),
		};
		institutionError.SetBinding(Label.TextProperty, Translate("PickAnInstitution"));
		institutionError.FontSize = 16d;
		institutionError.FontFamily = "Onest";
		institutionError.SetValue(Label.TextColorProperty, Resource("Red"));
		institutionError.SetBinding(VisualElement.IsVisibleProperty, "ShowInstitutionError");
		institutionError.VerticalOptions = LayoutOptions.Center;
		formStack.Children.Add(institutionError);

		// Service selector
		var serviceSelector = new DefaultSelector();
		Grid.SetRow(serviceSelector, 1);
		serviceSelector.SetAppTheme(DefaultSelector.EndImageProperty, "ic_selector_down.png", "ic_selector_down_dark.png");
		serviceSelector.SetBinding(DefaultSelector.HintProperty, Translate("Select"));
		serviceSelector.SetAppTheme(DefaultSelector.SelectorTextColorProperty, Resource("HumanBlack"), Resource("HumanWhite"));
		serviceSelector.SetAppTheme(DefaultSelector.BackgroundColorProperty, Resource("LGray0"), Resource("MGray0Dark"));
		serviceSelector.SetBinding(DefaultSelector.TypedProperty, "Payin.Name");
		serviceSelector.SetBinding(VisualElement.IsVisibleProperty, "ShowServiceDropdown");
		serviceSelector.SetBinding(DefaultSelector.NameProperty, Translate("Service"));
		serviceSelector.SetBinding(DefaultSelector.IconClickedProperty, "SelectSubServiceCommand");
		serviceSelector.SetBinding(DefaultSelector.OnClickedProperty, "SelectSubServiceCommand");
		formStack.Children.Add(serviceSelector);

		var serviceError = new Label
		{
			HorizontalOptions = LayoutOptions.Start,
		};
		serviceError.SetBinding(Label.TextProperty, Translate("DefaultTextError"));
		serviceError.Margin = new Thickness(24d, 12d);
		serviceError.FontSize = 16d;
		serviceError.FontFamily = "Onest";
		serviceError.SetValue(Label.TextColorProperty, Resource("Red"));
		serviceError.SetBinding(VisualElement.IsVisibleProperty, "ShowPayinError");
		serviceError.VerticalOptions = LayoutOptions.Center;
		formStack.Children.Add(serviceError);

		// IBAN selector
		var ibanSelector = new DefaultSelector
		{
			Margin = new Thickness(0d, 25d, 0d, 0d)
		};
		ibanSelector.SetAppTheme(DefaultSelector.SelectorTextColorProperty, Resource("HumanBlack"), Resource("HumanWhite"));
		ibanSelector.SetAppTheme(DefaultSelector.BackgroundColorProperty, Resource("LGray0"), Resource("MGray0Dark"));
		ibanSelector.SetBinding(DefaultSelector.NameProperty, Translate("IBANOrAccount"));
		ibanSelector.SetBinding(DefaultSelector.HintProperty, Translate("Select"));
		ibanSelector.SetBinding(DefaultSelector.TypedProperty, "Iban.Number");
		ibanSelector.SetAppTheme(DefaultSelector.EndImageProperty, "ic_selector_down.png", "ic_selector_down_dark.png");
		ibanSelector.SetBinding(DefaultSelector.IconClickedProperty, "SelectIbanCommand");
		ibanSelector.SetBinding(DefaultSelector.OnClickedProperty, "SelectIbanCommand");
		formStack.Children.Add(ibanSelector);

		var ibanError = new Label
		{
			HorizontalOptions = LayoutOptions.Start,
			Margin = new Thickness(24d, 12d),
		};
		ibanError.SetBinding(Label.TextProperty, Translate("DefaultTextError"));
		ibanError.FontSize = 16d;
		ibanError.FontFamily = "Onest";
		ibanError.SetValue(Label.TextColorProperty, Resource("Red"));
		ibanError.SetBinding(VisualElement.IsVisibleProperty, "ShowIbanError");
		ibanError.VerticalOptions = LayoutOptions.Center;
		formStack.Children.Add(ibanError);

		frameGrid.Children.Add(formStack);

		// Save button
		var saveButton = new BlackButton();
		Grid.SetColumn(saveButton, 1);
		Grid.SetRow(saveButton, 3);
		saveButton.HorizontalOptions = LayoutOptions.Center;
		saveButton.SetBinding(BlackButton.ClickableProperty, "IsSaveEnabled");
		saveButton.Margin = new Thickness(0d, 12d);
		saveButton.SetBinding(BlackButton.ButtonTextProperty, "SaveButtonText");
		saveButton.SetValue(BlackButton.ButtonImageProperty, ImageSource.FromFile("ic_save_circle.png"));
		saveButton.SetBinding(BlackButton.OnButtonClickedProperty, "SaveButtonClickedCommand");
		frameGrid.Children.Add(saveButton);

		frame.Content = frameGrid;
		absoluteLayout.Children.Add(frame);
		scrollView.Content = absoluteLayout;
		rootGrid.Children.Add(scrollView);

		// IBAN bottom sheet
		Grid.SetRowSpan(IbanDropdownBottomSheet, 4);
		IbanDropdownBottomSheet.SetValue(BottomSheet.SheetHeightProperty, 350d);

		var ibanList = new CollectionView();
		ibanList.SetBinding(ItemsView.ItemsSourceProperty, "IbanModels");
		ibanList.ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Vertical);

		var ibanSheetGrid = new Grid();
		var ibanItemTemplate = new DataTemplate();
		var ibanTemplateLoader = new IbanItemTemplate
		{
			parentValues = new object[] { ibanItemTemplate, ibanList, ibanSheetGrid, IbanDropdownBottomSheet, rootGrid, this },
			root = this
		};
		ibanItemTemplate.LoadTemplate = ibanTemplateLoader.LoadDataTemplate;
		ibanList.ItemTemplate = ibanItemTemplate;

		ibanSheetGrid.Children.Add(ibanList);
		IbanDropdownBottomSheet.BottomSheetContent.Add(ibanSheetGrid);
		rootGrid.Children.Add(IbanDropdownBottomSheet);

		// Sub-service bottom sheet
		Grid.SetRowSpan(SubServicesDropdownBottomSheet, 4);
		SubServicesDropdownBottomSheet.SetValue(BottomSheet.HeaderVisibilityProperty, false);
		SubServicesDropdownBottomSheet.SetValue(BottomSheet.SheetHeightProperty, 350d);

		var subServiceList = new CollectionView();
		subServiceList.SetBinding(ItemsView.ItemsSourceProperty, "SubServiceModels");
		subServiceList.ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Vertical);

		var subServiceSheetGrid = new Grid();
		var subServiceItemTemplate = new DataTemplate();
		var subServiceTemplateLoader = new SubServiceItemTemplate
		{
			parentValues = new object[] { subServiceItemTemplate, subServiceList, subServiceSheetGrid, SubServicesDropdownBottomSheet, rootGrid, this },
			root = this
		};
		subServiceItemTemplate.LoadTemplate = subServiceTemplateLoader.LoadDataTemplate;
		subServiceList.ItemTemplate = subServiceItemTemplate;

		subServiceSheetGrid.Children.Add(subServiceList);
		SubServicesDropdownBottomSheet.BottomSheetContent.Add(subServiceSheetGrid);
		rootGrid.Children.Add(SubServicesDropdownBottomSheet);

		// Busy indicator
		var busyIndicator = new ActivityIndicator();
		busyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsBusy");
		Grid.SetRowSpan(busyIndicator, 2);
		busyIndicator.VerticalOptions = LayoutOptions.Center;
		busyIndicator.HorizontalOptions = LayoutOptions.Center;
		busyIndicator.SetValue(ActivityIndicator.ColorProperty, Resource("PurpleMain"));
		rootGrid.Children.Add(busyIndicator);

		Content = rootGrid;
	}
}
