/*
 * A reusable title bar view holds bindable properties for a title, a left image and its margin,
 * the visibility of the left and right images, and two commands supplied by the hosting page. The
 * two action methods forward taps to whichever command the host bound, so the view keeps no
 * navigation logic of its own. Every property is OneWay, so values flow only from the binding
 * source into the view.
 */
using CommunityToolkit.Mvvm.Input;
using System.Windows.Input;

namespace ZALREVIA.Shared.Views
{
    public partial class AppTitleBar : ContentView
    {
        #region Fields and Properties
        /// <summary>
        /// The default is null, so if no command is bound, a left tap does nothing, because
        /// LeftImageAction checks for null first.
        /// </summary>
        public static readonly BindableProperty LeftImageClickedProperty =
         BindableProperty.Create(nameof(LeftImageClicked), typeof(ICommand), typeof(AppTitleBar), null, BindingMode.OneWay);

        public ICommand LeftImageClicked
        {
            get => (ICommand)GetValue(LeftImageClickedProperty);
            set => SetValue(LeftImageClickedProperty, value);
        }
        public static readonly BindableProperty RightImageClickedProperty =
                 BindableProperty.Create(nameof(RightImageClicked), typeof(ICommand), typeof(AppTitleBar), null, BindingMode.OneWay);
        public ICommand RightImageClicked
        {
            get => (ICommand)GetValue(RightImageClickedProperty);
            set => SetValue(RightImageClickedProperty, value);
        }

        public static readonly BindableProperty LeftImageProperty =
                 BindableProperty.Create(nameof(LeftImage), typeof(ImageSource), typeof(AppTitleBar), null, BindingMode.OneWay);

        public ImageSource LeftImage
        {
            get => (ImageSource)GetValue(LeftImageProperty);
            set => SetValue(LeftImageProperty, value);
        }

        public static readonly BindableProperty TitleTextProperty =
                 BindableProperty.Create(nameof(TitleText), typeof(string), typeof(AppTitleBar), string.Empty, BindingMode.OneWay);

        public string TitleText
        {
            get => (string)GetValue(TitleTextProperty);
            set => SetValue(TitleTextProperty, value);
        }

        /// <summary>
        /// The default is a zero Thickness, so the left image gets no extra margin unless a page
        /// sets one.
        /// </summary>
        public static readonly BindableProperty ImageLeftTicknesProperty =
         BindableProperty.Create(nameof(ImageLeftTicknes), typeof(Thickness), typeof(AppTitleBar), new Thickness(0, 0, 0, 0), BindingMode.OneWay);
        public Thickness ImageLeftTicknes
        {
            get => (Thickness)GetValue(ImageLeftTicknesProperty);
            set => SetValue(ImageLeftTicknesProperty, value);
        }

        /// <summary>
        /// The default is true, so the right image shows unless a page hides it, while the left
        /// image below starts hidden.
        /// </summary>
        public static readonly BindableProperty RightImageVisibleProperty =
         BindableProperty.Create(nameof(RightImageVisible), typeof(bool), typeof(AppTitleBar), true, BindingMode.OneWay);
        public bool RightImageVisible
        {
            get => (bool)GetValue(RightImageVisibleProperty);
            set => SetValue(RightImageVisibleProperty, value);
        }

        public static readonly BindableProperty LeftImageVisibleProperty =
         BindableProperty.Create(nameof(LeftImageVisible), typeof(bool), typeof(AppTitleBar), false, BindingMode.OneWay);

        public bool LeftImageVisible
        {
            get => (bool)GetValue(LeftImageVisibleProperty);
            set => SetValue(LeftImageVisibleProperty, value);
        }
        #endregion

        public AppTitleBar()
        {
            InitializeComponent();
        }

        #region Commands
        /// <summary>
        /// The toolkit generator wraps this method in a LeftImageActionCommand property. Execute is
        /// called with a null argument and without checking CanExecute on the bound command.
        /// </summary>
        [RelayCommand]
        public void LeftImageAction()
        {
            LeftImageClicked?.Execute(null);
        }
        /// <summary>
        /// This mirrors LeftImageAction, producing RightImageActionCommand, which forwards to
        /// RightImageClicked.
        /// </summary>
        [RelayCommand]
        public void RightImageAction()
        {
            RightImageClicked?.Execute(null);
        }
        #endregion
    }
}
