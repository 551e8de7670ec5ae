/*
 * Builds, in code, the visual tree for one electronic-signature list item: a rounded border around
 * a grid with an icon, the certification authority, an arrow, a separator and a stack with the
 * common name and a status line. Tapping the border runs a command found on an ancestor view model
 * and passes the tapped item to it. The item's Valability value drives opacity, text colors and
 * the status text through data triggers that compare it with "True" and "False". Colors come from
 * application resources read once, when the tree is built, and theme-dependent or translated
 * values are produced by invoking markup extensions directly.
 */
using System;
using ZALREVIA.Profile.ViewModels.SecureSettings;
using ZALREVIA.Shared.Behaviors;
using LocalizationResourceManager.Maui;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Controls.Xaml.Internals;

namespace ZALREVIA.Profile.Views.SecureSettings
{
    public partial class ElectronicSignaturePage : ContentPage
    {
        private sealed partial class SignatureItemTemplate
        {
            /// <summary>
            /// Each call builds a fresh, independent Border tree whose bindings resolve against the
            /// item that becomes its BindingContext.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var border = new Border();
                // Light and dark backgrounds are resolved here, once; a missing resource key gives
                // null rather than an exception.
                border.SetAppTheme(VisualElement.BackgroundColorProperty, Resource("HumanWhite"), Resource("SecondaryBackgroundDark"));
                border.StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(8, 8, 8, 8) };
                border.Stroke = Brush.Transparent;

                var tapGesture = new TapGestureRecognizer();
                // The command lives on the nearest ancestor whose BindingContext is an
                // ElectronicSignatureViewModel, not on the item, so the binding climbs the tree to
                // find it.
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty,
                    new Binding("ListItem_ClickedCommand",
                        source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ElectronicSignatureViewModel))));
                // Binding "." passes the whole item as the command parameter, so the handler knows
                // which signature was tapped.
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                border.GestureRecognizers.Add(tapGesture);
                border.Behaviors.Add(new TapGestureRecognizerEffectBehavior());

                // Columns are icon (Auto), text (Star, takes the remaining width) and arrow
                // (Auto); rows are header, separator and details.
                var grid = new Grid
                {
                    Margin = new Thickness(0, 16, 0, 16),
                    ColumnDefinitions = new ColumnDefinitionCollection(
                        new ColumnDefinition(GridLength.Auto),
                        new ColumnDefinition(GridLength.Star),
                        new ColumnDefinition(GridLength.Auto)),
                    RowDefinitions = new RowDefinitionCollection(
                        new RowDefinition(GridLength.Auto),
                        new RowDefinition(GridLength.Auto),
                        new RowDefinition(GridLength.Auto)),
                    ColumnSpacing = 12
                };

                var icon = new Image
                {
                    Aspect = Aspect.Center,
                    Margin = new Thickness(12, 0, 0, 0),
                    Source = ImageSource.FromFile("ic_electronic_signature.png"),
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                Grid.SetRow(icon, 0);
                Grid.SetColumn(icon, 0);
                // The icon is drawn at half opacity when Valability matches "False" and fully
                // opaque when it matches "True".
                icon.Triggers.Add(ValabilityTrigger(typeof(Image), "False",
                    new Setter { Property = VisualElement.OpacityProperty, Value = 0.5 }));
                icon.Triggers.Add(ValabilityTrigger(typeof(Image), "True",
                    new Setter { Property = VisualElement.OpacityProperty, Value = 1.0 }));
                grid.Children.Add(icon);

                var authorityLabel = new Label
                {
                    VerticalOptions = LayoutOptions.Center,
                    FontSize = 20,
                    FontFamily = "OnestBold"
                };
                Grid.SetRow(authorityLabel, 0);
                Grid.SetColumn(authorityLabel, 1);
                authorityLabel.SetBinding(Label.TextProperty, "CertificationAuthority");
                // The authority name is greyed out when Valability matches "False" and gets the
                // normal text color when it matches "True".
                authorityLabel.Triggers.Add(ValabilityTrigger(typeof(Label), "False",
                    ThemeSetter(Label.TextColorProperty, "LGray3", "MGray2")));
                authorityLabel.Triggers.Add(ValabilityTrigger(typeof(Label), "True",
                    ThemeSetter(Label.TextColorProperty, "HumanBlack", "HumanWhite")));
                grid.Children.Add(authorityLabel);

                var arrow = new Image
                {
                    Aspect = Aspect.Center,
                    Margin = new Thickness(12, 0, 24, 0),
                    Source = ImageSource.FromFile("arrow_right_gray.png"),
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                Grid.SetRow(arrow, 0);
                Grid.SetColumn(arrow, 2);
                grid.Children.Add(arrow);

                var separator = new BoxView
                {
                    HeightRequest = 1,
                    Margin = new Thickness(0, 12, 12, 0)
                };
                // The separator starts in the text column, so it does not run under the icon.
                Grid.SetRow(separator, 1);
                Grid.SetColumn(separator, 1);
                Grid.SetColumnSpan(separator, 3);
                separator.SetAppTheme(BoxView.ColorProperty, Resource("LGray3"), Resource("MGray2"));
                grid.Children.Add(separator);

                var detailsLayout = new VerticalStackLayout();
                Grid.SetRow(detailsLayout, 2);
                Grid.SetColumn(detailsLayout, 1);

                var nameLabel = new Label
                {
                    FontSize = 14,
                    Margin = new Thickness(0, 12, 0, 0),
                    FontFamily = "Onest"
                };
                Grid.SetRow(nameLabel, 0);
                nameLabel.SetAppTheme(Label.TextColorProperty, Resource("MGray2"), Resource("LGray3"));
                nameLabel.SetBinding(Label.TextProperty, "CommonName");
                detailsLayout.Children.Add(nameLabel);

                var statusLabel = new Label
                {
                    FontSize = 14,
                    Margin = new Thickness(0, 4, 0, 0),
                    FontFamily = "OnestBold"
                };
                Grid.SetRow(statusLabel, 1);
                // The status label has no Text binding, so its text comes only from these
                // triggers: translated "Expired" in red when Valability matches "False",
                // translated "SignatureValid" when it matches "True".
                statusLabel.Triggers.Add(ValabilityTrigger(typeof(Label), "False",
                    new Setter { Property = Label.TextProperty, Value = Translate("Expired") },
                    new Setter { Property = Label.TextColorProperty, Value = Resource("Red_F03A3A") }));
                statusLabel.Triggers.Add(ValabilityTrigger(typeof(Label), "True",
                    new Setter { Property = Label.TextProperty, Value = Translate("SignatureValid") },
                    ThemeSetter(Label.TextColorProperty, "HumanBlack", "HumanWhite")));
                detailsLayout.Children.Add(statusLabel);

                grid.Children.Add(detailsLayout);

                border.Content = grid;
                return border;
            }

            /// <summary>
            /// Returns the application-level resource for the key. It returns null when there is no
            /// current Application or the key is absent, so callers never fail on a missing key.
            /// </summary>
            private static object Resource(string key)
            {
                var application = Application.Current;
                if (application != null && application.Resources.TryGetValue(key, out var value))
                    return value;
                return null;
            }

            /// <summary>
            /// Creates a trigger bound to the element's own Valability value that applies the
            /// setters in the order given while the value matches.
            /// </summary>
            private static DataTrigger ValabilityTrigger(Type targetType, string value, params Setter[] setters)
            {
                var trigger = new DataTrigger(targetType)
                {
                    Binding = new Binding("Valability"),
                    Value = value
                };
                foreach (var setter in setters)
                    trigger.Setters.Add(setter);
                return trigger;
            }

            /// <summary>
            /// AppThemeBindingExtension needs an IProvideValueTarget to know what it is filling in.
            /// Naming this setter and its Value property as the target makes ProvideValue return a
            /// theme-aware binding that becomes the setter's value.
            /// </summary>
            private static Setter ThemeSetter(BindableProperty property, string lightKey, string darkKey)
            {
                var setter = new Setter { Property = property };
                // Both theme colors are looked up now, so a resource added to the application
                // later is not picked up by this setter.
                var extension = new AppThemeBindingExtension
                {
                    Light = Resource(lightKey),
                    Dark = Resource(darkKey)
                };
                var serviceProvider = new XamlServiceProvider();
                serviceProvider.Add(typeof(IProvideValueTarget),
                    new SimpleValueTargetProvider(new object[] { setter }, typeof(Setter).GetProperty(nameof(Setter.Value)), null, false));
                setter.Value = ((IMarkupExtension<BindingBase>)extension).ProvideValue(serviceProvider);
                return setter;
            }

            /// <summary>
            /// Returns the binding produced by TranslateExtension for the given text key rather
            /// than a plain string, so the setter applies that binding.
            /// </summary>
            private static BindingBase Translate(string text)
            {
                var extension = new TranslateExtension { Text = text };
                return ((IMarkupExtension<BindingBase>)extension).ProvideValue(new XamlServiceProvider());
            }
        }
    }
}
