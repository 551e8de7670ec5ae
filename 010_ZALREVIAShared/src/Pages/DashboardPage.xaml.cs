/*
 * Builds the dashboard page's whole visual tree in code: a feedback button and a vote card sharing
 * the top row, a three-column grid of tiles in the middle, and a tappable banner at the bottom,
 * all inside a scroll view. Text, visibility, opacity and commands are mostly bindings, which
 * resolve against the DashboardViewModel that the constructor assigns as BindingContext, so the
 * page holds almost no state of its own. Theme colours are read from application resources through
 * ResourceColor, and SetAppThemeColor picks the light or dark variant. Each time the page appears
 * it asks the view model to check the application version, and it first rebuilds the tile items
 * when the static flag is set.
 */
using ZALREVIA.Shared.Behaviors;
using ZALREVIA.Shared.Components;
using ZALREVIA.Shared.Components.Enums;
using ZALREVIA.Shared.ViewModels;
using CommunityToolkit.Maui.Behaviors;
using LocalizationResourceManager.Maui;
using Microsoft.Maui.Controls.Shapes;
namespace ZALREVIA.Shared.Pages;

public partial class DashboardPage  : ContentPage
{
    /// <summary>
    /// Holds the tile grid that InitializeComponent creates, once per page instance; its items come
    /// from the DashboardItems binding.
    /// </summary>
    private CollectionView collectionView;

    /// <summary>
    /// Set when the tiles must be built again (after a language change); the next appearance does
    /// it and clears the flag.
    /// </summary>
    public static bool RequestUpdateDashboardPage { get; set; }

    /// <summary>
    /// Because the view model arrives through the constructor, the page builds nothing until it is
    /// created with one.
    /// </summary>
    public DashboardPage(DashboardViewModel viewModel)
    {
        // Calls the InitializeComponent defined below, which builds the tree in code. The path
        // bindings it creates resolve once the next line sets BindingContext, and that context
        // flows down to every child view.
        InitializeComponent();
        BindingContext = viewModel;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        // The cast throws if BindingContext has been replaced by anything other than a
        // DashboardViewModel.
        var viewModel = (DashboardViewModel)BindingContext;
        if (RequestUpdateDashboardPage)
        {
            // The flag is static, so it is shared by every instance of this page, and one
            // appearance consumes the request. It is cleared before InitItems, so an exception
            // from InitItems does not cause a retry on the next appearance.
            RequestUpdateDashboardPage = false;
            viewModel.InitItems();
        }
        // This runs on every appearance, whether or not the items were rebuilt.
        viewModel.CheckApplicationVersion();
    }

    /// <summary>
    /// One tile: the part's icon and name over a rounded card, with its notification count;
    /// a tap runs the item's GoToCommand.
    /// </summary>
    private View LoadDashboardItemTemplate()
    {
        // DataTemplate calls this factory for each tile it creates, so the bindings here resolve
        // against one element of DashboardItems, not against the view model.
        var image = new Image { HeightRequest = 40, HorizontalOptions = LayoutOptions.Center };
        image.SetBinding(Image.SourceProperty, "Image");

        var name = new Label
        {
            FontSize = 12,
            FontFamily = "Onest",
            HorizontalTextAlignment = TextAlignment.Center,
            LineBreakMode = LineBreakMode.WordWrap
        };
        name.SetBinding(Label.TextProperty, "NameTranslation");
        // The light theme gets black text and the dark theme gets white. These colours are read
        // from resources once, when the tile is built.
        name.SetAppThemeColor(Label.TextColorProperty, ResourceColor("HumanBlack"), ResourceColor("HumanWhite"));

        var count = new Label { FontSize = 10, TextColor = Colors.White, HorizontalTextAlignment = TextAlignment.Center };
        count.SetBinding(Label.TextProperty, "NotificationCount");
        // The badge sits in the same grid cell as the icon and name, drawn after them. End and
        // Start alignment place it over the top-right corner.
        var badge = new Border
        {
            BackgroundColor = ResourceColor("Red"),
            StrokeThickness = 0,
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(8) },
            Padding = new Thickness(5, 1),
            HorizontalOptions = LayoutOptions.End,
            VerticalOptions = LayoutOptions.Start,
            Content = count
        };
        badge.SetBinding(IsVisibleProperty, "ShowNotifications");

        // The inner Grid defines no rows or columns, so both children share its single cell and
        // overlap.
        var tile = new Border
        {
            Margin = new Thickness(6),
            Padding = new Thickness(8, 16),
            HeightRequest = 110,
            StrokeThickness = 0,
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(15) },
            Content = new Grid
            {
                Children =
                {
                    new VerticalStackLayout { Spacing = 8, VerticalOptions = LayoutOptions.Center, Children = { image, name } },
                    badge
                }
            }
        };
        tile.SetAppThemeColor(BackgroundColorProperty, ResourceColor("HumanWhite"), ResourceColor("BottomSheedDark"));
        // Lets each item fade its own tile, for example to show that it is unavailable, without
        // any change to the template.
        tile.SetBinding(OpacityProperty, "ItemOpacity");
        // The command path resolves on the item, so every tile runs its own GoToCommand.
        tile.GestureRecognizers.Add(CreateTap("GoToCommand"));
        return tile;
    }

    /// <summary>
    /// Lays out three rows: the top row is sized to its content, the tiles take the remaining
    /// space, and the banner sits below. The feedback button and the vote section are both added to
    /// row 0, column 0 and so occupy the same cell, with their visibility bindings controlling what
    /// shows. GridItemsLayout(3, Vertical) arranges the tiles in three columns that scroll
    /// downward, and the outer ScrollView lets the whole page scroll. The shell navigation bar is
    /// hidden.
    /// </summary>
    private void InitializeComponent()
    {
        this.SetAppThemeColor(BackgroundColorProperty, ResourceColor("Gray0"), ResourceColor("HumanBlack"));
        Shell.SetNavBarIsVisible(this, false);

        var rootGrid = new Grid
        {
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Star),
                new RowDefinition(GridLength.Auto)
            },
            Margin = new Thickness(12, 30),
            RowSpacing = 12
        };

        rootGrid.Add(CreateFeedbackButton(), 0, 0);
        rootGrid.Add(CreateVoteSection(), 0, 0);

        collectionView = new CollectionView
        {
            HorizontalOptions = LayoutOptions.Center,
            Margin = new Thickness(0),
            ItemsLayout = new GridItemsLayout(3, ItemsLayoutOrientation.Vertical),
            ItemTemplate = new DataTemplate(LoadDashboardItemTemplate)
        };
        collectionView.SetBinding(ItemsView.ItemsSourceProperty, "DashboardItems");
        rootGrid.Add(collectionView, 0, 1);

        rootGrid.Add(CreateBanner(), 0, 2);

        Content = new ScrollView
        {
            VerticalOptions = LayoutOptions.Fill,
            Content = rootGrid
        };
    }

    /// <summary>
    /// A pill-shaped button whose colours are the reverse of the page text: white on black in the
    /// light theme, black on white in the dark theme.
    /// </summary>
    private View CreateFeedbackButton()
    {
        var label = new Label
        {
            FontSize = 14,
            FontFamily = "Onest",
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center
        };
        // Translate returns a localization binding rather than a fixed string.
        label.SetBinding(Label.TextProperty, Translate("GiveFeedback"));
        label.SetAppThemeColor(Label.TextColorProperty, ResourceColor("HumanWhite"), ResourceColor("HumanBlack"));

        var border = new Border
        {
            Margin = new Thickness(5, 0, 0, 0),
            HorizontalOptions = LayoutOptions.Start,
            Padding = new Thickness(14, 5),
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(15) },
            Content = label
        };
        border.SetAppThemeColor(BackgroundColorProperty, ResourceColor("HumanBlack"), ResourceColor("HumanWhite"));
        border.SetBinding(IsVisibleProperty, "IsFeedbackButtonVisible");
        // The tap command binds against the page's view model, because this view inherits the
        // page's BindingContext.
        border.GestureRecognizers.Add(CreateTap("GiveFeedbackClickedCommand"));
        return border;
    }

    /// <summary>
    /// Builds a fixed-height card with four rows: a header with a subtitle and a close button, a
    /// title with an optional pending tag, body text, and two action buttons.
    /// </summary>
    private View CreateVoteSection()
    {
        var headerRow = new Grid
        {
            Margin = new Thickness(0),
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Auto)
            }
        };

        var subtitle = CreateTranslatedLabel("VoteSectionSubtitle", 10, FontAttributes.Bold, LayoutOptions.Start);
        subtitle.SetAppThemeColor(Label.TextColorProperty, ResourceColor("HumanBlack"), ResourceColor("HumanWhite"));
        headerRow.Add(subtitle, 0, 0);

        var closeButton = new ImageButton
        {
            Aspect = Aspect.AspectFit,
            HeightRequest = 16,
            WidthRequest = 16,
            HorizontalOptions = LayoutOptions.End
        };
        // The view model's CloseVoteSectionCommand is expected to hide the card through
        // IsVoteSectionVisible.
        closeButton.SetBinding(ImageButton.CommandProperty, "CloseVoteSectionCommand");
        closeButton.SetAppTheme<ImageSource>(ImageButton.SourceProperty, ImageSource.FromFile("ic_close.png"), ImageSource.FromFile("ic_close_dark.png"));
        closeButton.Behaviors.Add(new ImageButtonTapEffectBehavior());
        // Column 2 is sized to its content and column 1 is a star column left empty, so the close
        // button is pushed to the right edge.
        headerRow.Add(closeButton, 2, 0);

        var titleRow = new Grid
        {
            Margin = new Thickness(0, 8, 0, 0),
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Auto)
            }
        };

        var title = CreateTranslatedLabel("VoteSectionTitle", 16, FontAttributes.None, LayoutOptions.Start);
        title.SetAppThemeColor(Label.TextColorProperty, ResourceColor("HumanBlack"), ResourceColor("HumanWhite"));
        titleRow.Add(title, 0, 0);

        var pendingTag = new TagView
        {
            HorizontalOptions = LayoutOptions.End,
            Margin = new Thickness(8, 0, 0, 0)
        };
        // The tag's type and state are set as constant values; only its text and visibility are
        // bound.
        pendingTag.SetValue(TagView.TypeProperty, TagType.Strong);
        pendingTag.SetValue(TagView.StateProperty, TagState.Accent);
        pendingTag.SetBinding(TagView.TextProperty, Translate("VoteSectionTag"));
        // The tag shows only while IsPending is true.
        pendingTag.SetBinding(IsVisibleProperty, "IsPending");
        titleRow.Add(pendingTag, 1, 0);

        var textRow = new Grid
        {
            ColumnDefinitions = { new ColumnDefinition(GridLength.Auto) }
        };

        var text = CreateTranslatedLabel("VoteSectionText", 12, FontAttributes.None, LayoutOptions.Start);
        text.TextColor = Color.FromArgb("#444444");
        textRow.Add(text, 0, 0);

        var buttonsRow = new Grid
        {
            ColumnSpacing = 12,
            Margin = new Thickness(0, 12, 0, 0),
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Star)
            }
        };
        // The two star columns split the row width evenly between the buttons, with 12 units
        // between them.
        buttonsRow.Add(CreateVoteButton("ic_person_edit", "VoteSectionRegisterButton", "RegisterVoteClickedCommand"), 0, 0);
        buttonsRow.Add(CreateVoteButton("ic_outgoing_mail", "VoteSectionCorrespondenceButton", "CorrespondenceVoteClickedCommand"), 1, 0);

        var sectionGrid = new Grid
        {
            VerticalOptions = LayoutOptions.Fill,
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Star)
            }
        };
        sectionGrid.Add(headerRow, 0, 0);
        sectionGrid.Add(titleRow, 0, 1);
        sectionGrid.Add(textRow, 0, 2);
        sectionGrid.Add(buttonsRow, 0, 3);

        // The fixed height of 197 does not grow with the content. Longer translations therefore
        // have to fit within it, with the last row (the star row) taking whatever space remains.
        var border = new Border
        {
            HeightRequest = 197,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Stroke = new SolidColorBrush(Color.FromArgb("#E2E2E2")),
            StrokeThickness = 1,
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(8) },
            Padding = new Thickness(16),
            Content = sectionGrid
        };
        border.SetAppThemeColor(BackgroundColorProperty, Color.FromArgb("#F5F5F5"), ResourceColor("HumanBlack"));
        border.SetBinding(IsVisibleProperty, "IsVoteSectionVisible");
        return border;
    }

    /// <summary>
    /// Produces one vote action tile. iconFile is passed to ImageSource.FromFile exactly as given,
    /// textKey goes through the translation binding, and commandPath is bound on the tile's tap
    /// against the view model.
    /// </summary>
    private View CreateVoteButton(string iconFile, string textKey, string commandPath)
    {
        var text = CreateTranslatedLabel(textKey, 12, FontAttributes.Bold, LayoutOptions.Center);
        text.HorizontalTextAlignment = TextAlignment.Center;
        text.SetAppThemeColor(Label.TextColorProperty, Color.FromArgb("#0058D2"), ResourceColor("HumanWhite"));

        var content = new StackLayout
        {
            Orientation = StackOrientation.Vertical,
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.Center,
            Spacing = 8,
            Children =
            {
                new Image
                {
                    Source = ImageSource.FromFile(iconFile),
                    HeightRequest = 18,
                    HorizontalOptions = LayoutOptions.Center
                },
                text
            }
        };

        var border = new Border
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Stroke = Brush.Transparent,
            StrokeThickness = 0,
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(8) },
            Padding = new Thickness(12),
            IsVisible = true,
            Content = content
        };
        // The light background is a fixed hex colour and the dark background comes from resources.
        border.SetAppThemeColor(BackgroundColorProperty, Color.FromArgb("#E2EBF5"), ResourceColor("BottomSheedDark"));
        border.GestureRecognizers.Add(CreateTap(commandPath));
        return border;
    }

    /// <summary>
    /// Builds the bottom banner. Its content, colours and visibility all come from the view model's
    /// Banner object and IsBannerVisible, so one banner can restyle itself without any change to
    /// the page.
    /// </summary>
    private View CreateBanner()
    {
        var background = new Image
        {
            Aspect = Aspect.AspectFill,
            Margin = new Thickness(0)
        };
        // This nested path re-resolves when the view model raises a change for Banner or for
        // ImageSource on the Banner object.
        background.SetBinding(Image.SourceProperty, "Banner.ImageSource");

        var logo = new Image
        {
            MaximumWidthRequest = 113,
            Aspect = Aspect.AspectFit
        };
        logo.SetBinding(Image.SourceProperty, "Banner.LogoSource");

        var externalLinkIcon = new TintedImage
        {
            Source = ImageSource.FromFile("ic_external_link"),
            HeightRequest = 24,
            WidthRequest = 24
        };
        // The icon's tint is bound twice to the same colour: once through the TintedImage property
        // and once through IconTintColorBehavior.
        externalLinkIcon.SetBinding(TintedImage.TintColorProperty, "Banner.DescriptionColour");
        var tintBehavior = new IconTintColorBehavior();
        tintBehavior.SetBinding(IconTintColorBehavior.TintColorProperty, "Banner.DescriptionColour");
        externalLinkIcon.Behaviors.Add(tintBehavior);

        var headerRow = new Grid
        {
            VerticalOptions = LayoutOptions.Center,
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Auto)
            }
        };
        headerRow.Add(logo, 0, 0);
        // Column 1 is an empty star column, which keeps the logo on the left and the external-link
        // icon on the right.
        headerRow.Add(externalLinkIcon, 2, 0);

        var description = new Label
        {
            FontSize = 12,
            FontAttributes = FontAttributes.Bold,
            FontFamily = "Onest",
            HorizontalOptions = LayoutOptions.Start,
            VerticalOptions = LayoutOptions.Center,
            Margin = new Thickness(0, 5, 0, 0)
        };
        description.SetBinding(Label.TextProperty, "Banner.DescriptionTranslated");
        description.SetBinding(Label.TextColorProperty, "Banner.DescriptionColour");

        var foreground = new StackLayout
        {
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Padding = new Thickness(20, 15),
            Children = { headerRow, description }
        };

        // The background image and the foreground stack share one grid cell, and the image is
        // added first, so the text draws over it.
        var border = new Border
        {
            HeightRequest = 73,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Stroke = Brush.Transparent,
            StrokeThickness = 0,
            StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(15) },
            Margin = new Thickness(0, 0, 0, 20),
            Shadow = new Shadow
            {
                Brush = Brush.Black,
                Offset = new Point(0, 4),
                Radius = 10,
                Opacity = 0.15f
            },
            Content = new Grid { Children = { background, foreground } }
        };
        border.SetBinding(BackgroundColorProperty, "Banner.BackgroundColor");
        border.SetBinding(IsVisibleProperty, "IsBannerVisible");
        // The whole banner, including the image and the text, responds to the single
        // BannerClickedCommand tap.
        border.GestureRecognizers.Add(CreateTap("BannerClickedCommand"));
        return border;
    }

    /// <summary>
    /// Centres the label vertically and uses the Onest font. The caller supplies only the size, the
    /// weight and the horizontal placement.
    /// </summary>
    private static Label CreateTranslatedLabel(string textKey, double fontSize, FontAttributes fontAttributes, LayoutOptions horizontalOptions)
    {
        var label = new Label
        {
            FontSize = fontSize,
            FontAttributes = fontAttributes,
            FontFamily = "Onest",
            HorizontalOptions = horizontalOptions,
            VerticalOptions = LayoutOptions.Center
        };
        label.SetBinding(Label.TextProperty, Translate(textKey));
        return label;
    }

    /// <summary>
    /// The command path resolves against whatever BindingContext the recognizer inherits from its
    /// view: a dashboard item inside the tile template, and the view model everywhere else.
    /// </summary>
    private static TapGestureRecognizer CreateTap(string commandPath)
    {
        var tap = new TapGestureRecognizer();
        tap.SetBinding(TapGestureRecognizer.CommandProperty, commandPath);
        return tap;
    }

    /// <summary>
    /// Calls the markup extension directly from code with a null service provider, producing the
    /// same binding that {Translate key} would produce in XAML.
    /// </summary>
    private static BindingBase Translate(string key) =>
        ((IMarkupExtension<BindingBase>)new TranslateExtension { Text = key }).ProvideValue(null!);

    /// <summary>
    /// Throws if the key is absent from the application resources or the stored value is not a
    /// Color. The value is read at build time, so later changes to the resource entry do not reach
    /// views already built.
    /// </summary>
    private static Color ResourceColor(string key) =>
        (Color)Application.Current!.Resources[key];
}
