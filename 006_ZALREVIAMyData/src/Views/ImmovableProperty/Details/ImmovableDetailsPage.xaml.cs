/*
 * Builds the immovable property details screen in code: a title bar, a card of translated captions
 * paired with values bound to the view model's Model, and a card whose documents list collapses.
 * InitializeComponent sets up the bindings, then the constructor assigns the view model as
 * BindingContext so those paths resolve against it. ActionsOpen drives both the arrow rotation and
 * the list's visibility, and tapping the header runs OpenActionsCommand.
 */
using LocalizationResourceManager.Maui;
using ZALREVIA.Shared.Services.Interfaces;
using ZALREVIA.Shared.Utilities;
using System.Diagnostics.CodeAnalysis;
using ZALREVIA.Shared.ViewModels;
using ZALREVIA.Shared.Views;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Controls.Xaml;

namespace ZALREVIA.MyData.Src.Views.ImmovableProperty.Details;

public partial class ImmovableDetailsPage : ContentPage
{
	private ScrollView DetailsScrollView;

	public ImmovableDetailsPage(ImmovableDetailsViewModel viewModel)
	{
		InitializeComponent();
		BindingContext = viewModel;
	}

	/// <summary>
	/// Tells the compiler DetailsScrollView is set when this returns, so the field needs no null
	/// checks.
	/// </summary>
	[MemberNotNull(nameof(DetailsScrollView))]
	private void InitializeComponent()
	{
		Shell.SetNavBarIsVisible(this, false);
		Shell.SetTabBarIsVisible(this, false);
		this.SetAppThemeColor(VisualElement.BackgroundColorProperty, ResourceColor("Blue_C5DFF1"), ResourceColor("Blue_34709B"));

		var titleBar = new AppTitleBar();
		titleBar.SetValue(AppTitleBar.LeftImageProperty, ImageSource.FromFile("ic_house_blue_alpha.png"));
		titleBar.SetValue(AppTitleBar.LeftImageVisibleProperty, true);
		titleBar.SetValue(AppTitleBar.ImageLeftTicknesProperty, new Thickness(12, 0, 0, 0));
		titleBar.SetBinding(AppTitleBar.TitleTextProperty, Translate("ImmovableGoods"));
		titleBar.SetBinding(AppTitleBar.RightImageClickedProperty, new Binding("CloseCommand"));

		var detailsLayout = new VerticalStackLayout { Padding = new Thickness(24) };

		detailsLayout.Children.Add(CreateTitleLabel("ImmovableAddress"));
		detailsLayout.Children.Add(CreateValueLabel(new Binding("Model.Address.FullAddress")));
		detailsLayout.Children.Add(CreateSeparator());

		detailsLayout.Children.Add(CreateTitleLabel("ImmovableBans"));
		detailsLayout.Children.Add(CreateValueLabel(new Binding("Model.HasInterdictionsText")));
		detailsLayout.Children.Add(CreateSeparator());

		detailsLayout.Children.Add(CreateTitleLabel("ImmovableArea"));
		detailsLayout.Children.Add(CreateValueLabel(new Binding("Model.Area")));
		detailsLayout.Children.Add(CreateSeparator());

		detailsLayout.Children.Add(CreateTitleLabel("ImmovableQuota"));
		detailsLayout.Children.Add(CreateValueLabel(new Binding("Model.PercentageShare")));
		detailsLayout.Children.Add(CreateSeparator());

		detailsLayout.Children.Add(CreateTitleLabel("ImmovableCadastralValue"));
		var priceLayout = new HorizontalStackLayout();
		priceLayout.Children.Add(CreateValueLabel(new Binding("Model.EvaluationPrice")));
		priceLayout.Children.Add(new Label
		{
			Margin = new Thickness(0, 8, 0, 0),
			Text = " MDL",
			FontFamily = "OnestMedium",
			FontSize = 18
		});
		detailsLayout.Children.Add(priceLayout);
		detailsLayout.Children.Add(CreateSeparator());

		detailsLayout.Children.Add(CreateTitleLabel("ImmovableType"));
		detailsLayout.Children.Add(CreateValueLabel(new Binding("Model.Type")));
		detailsLayout.Children.Add(CreateSeparator());

		detailsLayout.Children.Add(CreateTitleLabel("ImmovableModeUse"));
		detailsLayout.Children.Add(CreateValueLabel(new Binding("Model.Enjoyment")));
		detailsLayout.Children.Add(CreateSeparator());

		detailsLayout.Children.Add(CreateTitleLabel("CadastralNumber"));
		detailsLayout.Children.Add(CreateValueLabel(new Binding("Model.CadastralNumber")));
		detailsLayout.Children.Add(CreateSeparator());

		detailsLayout.Children.Add(CreateTitleLabel("ImmovableRegistrationDate"));
		detailsLayout.Children.Add(CreateValueLabel(new Binding("Model.RegistrationDate", stringFormat: "{0:dd.MM.yyyy}")));

		var detailsBorder = new Border
		{
			Margin = new Thickness(12, 0, 12, 12),
			StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(30) },
			Stroke = Brush.Transparent,
			Content = detailsLayout
		};
		detailsBorder.SetAppThemeColor(VisualElement.BackgroundColorProperty, ResourceColor("HumanWhite"), ResourceColor("SecondaryBackgroundDark"));

		var actionsHeader = new Grid
		{
			ColumnDefinitions = { new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Auto) },
			ColumnSpacing = 8
		};
		var openActionsTap = new TapGestureRecognizer();
		openActionsTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("OpenActionsCommand"));
		actionsHeader.GestureRecognizers.Add(openActionsTap);

		var provenanceLabel = new Label
		{
			Margin = new Thickness(24, 20, 4, 21),
			FontSize = 18,
			FontFamily = "OnestMedium",
			VerticalOptions = LayoutOptions.Center,
			HorizontalOptions = LayoutOptions.Start
		};
		provenanceLabel.SetBinding(Label.TextProperty, Translate("ImmovableProvenance"));
		actionsHeader.Children.Add(provenanceLabel);

		var arrowImage = new Image
		{
			Margin = new Thickness(0, 20, 24, 20),
			Aspect = Aspect.Center,
			HeightRequest = 24,
			WidthRequest = 24,
			Source = ImageSource.FromFile("arrow_gray_down.png")
		};
		Grid.SetColumn(arrowImage, 1);

		var openTrigger = new DataTrigger(typeof(Image)) { Binding = new Binding("ActionsOpen"), Value = "True" };
		openTrigger.Setters.Add(new Setter { Property = VisualElement.RotationXProperty, Value = 180d });
		arrowImage.Triggers.Add(openTrigger);

		var closedTrigger = new DataTrigger(typeof(Image)) { Binding = new Binding("ActionsOpen"), Value = "false" };
		closedTrigger.Setters.Add(new Setter { Property = VisualElement.RotationXProperty, Value = 0d });
		arrowImage.Triggers.Add(closedTrigger);

		actionsHeader.Children.Add(arrowImage);

		var documentsView = new CollectionView { ItemTemplate = new DataTemplate(LoadDataTemplate) };
		documentsView.SetBinding(ItemsView.ItemsSourceProperty, new Binding("Model.Documents"));

		var documentsLayout = new VerticalStackLayout { Margin = new Thickness(24, 0, 24, 24) };
		documentsLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("ActionsOpen"));
		documentsLayout.Children.Add(documentsView);

		var actionsContent = new VerticalStackLayout();
		actionsContent.Children.Add(actionsHeader);
		actionsContent.Children.Add(documentsLayout);

		var actionsBorder = new Border
		{
			Margin = new Thickness(12),
			StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(30) },
			Stroke = Brush.Transparent,
			Content = actionsContent
		};
		actionsBorder.SetAppThemeColor(VisualElement.BackgroundColorProperty, ResourceColor("HumanWhite"), ResourceColor("SecondaryBackgroundDark"));

		var cardsLayout = new StackLayout();
		cardsLayout.Children.Add(detailsBorder);
		cardsLayout.Children.Add(actionsBorder);

		DetailsScrollView = new ScrollView
		{
			StyleId = "DetailsScrollView",
			VerticalOptions = LayoutOptions.FillAndExpand,
			Content = cardsLayout
		};

		var rootLayout = new StackLayout();
		rootLayout.Children.Add(titleBar);
		rootLayout.Children.Add(DetailsScrollView);

		Content = rootLayout;
	}

	/// <summary>
	/// The caption's text is a translation binding for the key, with colors that follow the light
	/// or dark theme.
	/// </summary>
	private static Label CreateTitleLabel(string key)
	{
		var label = new Label { FontSize = 14, FontFamily = "Onest" };
		label.SetBinding(Label.TextProperty, Translate(key));
		label.SetAppThemeColor(Label.TextColorProperty, ResourceColor("Gray_828282"), ResourceColor("Profile_MGray1"));
		return label;
	}

	private static Label CreateValueLabel(BindingBase binding)
	{
		var label = new Label
		{
			Margin = new Thickness(0, 8, 0, 0),
			FontFamily = "OnestMedium",
			FontSize = 18
		};
		label.SetBinding(Label.TextProperty, binding);
		return label;
	}

	private static BoxView CreateSeparator() => new BoxView
	{
		HorizontalOptions = LayoutOptions.FillAndExpand,
		HeightRequest = 1,
		Margin = new Thickness(0, 16, 0, 16),
		Color = Color.FromArgb("#B8B8B8")
	};

	/// <summary>
	/// Gives code the same translated-text binding that the markup extension would give XAML.
	/// </summary>
	private static BindingBase Translate(string key) =>
		((IMarkupExtension<BindingBase>)new TranslateExtension { Text = key }).ProvideValue(null!);

	/// <summary>
	/// A key missing from application resources, or a value that is not a Color, throws.
	/// </summary>
	private static Color ResourceColor(string key) =>
		(Color)Application.Current!.Resources[key];

	private async void OnSwipeCompleted(object? sender, EventArgs eventArgs)
	{
		if (BindingContext is not ImmovableDetailsViewModel viewModel || viewModel.Model is null)
			return;
	}
}
