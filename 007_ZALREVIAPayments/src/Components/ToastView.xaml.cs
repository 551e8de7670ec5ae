/*
 * Code-behind for a toast whose colour follows IsSuccessful: the change handler sets ToastBorder,
 * the element created by InitializeComponent, to the app resource PayGreen for true or Red for
 * false.
 */
namespace ZALREVIA.Payments.Components;

/// <summary>
/// A message at the bottom of a page: green when the action succeeded, red otherwise.
/// </summary>
public partial class ToastView : ContentView
{
    /// <summary>
    /// The default false raises no change, so the border keeps its XAML colour until IsSuccessful
    /// is first set to true.
    /// </summary>
    public static readonly BindableProperty IsSuccessfulProperty =
        BindableProperty.Create(nameof(IsSuccessful), typeof(bool), typeof(ToastView), false,
            propertyChanged: (b, _, n) => ((ToastView)b).ToastBorder.BackgroundColor =
                (Color)Application.Current.Resources[(bool)n ? "PayGreen" : "Red"]);

    public static readonly BindableProperty ToastMessageProperty =
        BindableProperty.Create(nameof(ToastMessage), typeof(string), typeof(ToastView), string.Empty);

    public bool IsSuccessful { get => (bool)GetValue(IsSuccessfulProperty); set => SetValue(IsSuccessfulProperty, value); }
    public string ToastMessage { get => (string)GetValue(ToastMessageProperty); set => SetValue(ToastMessageProperty, value); }

    public ToastView()
    {
        InitializeComponent();
    }
}
