/*
 * Customises the Android Shell bottom bar: it sets the bar's colour, removes its shadow, and adds
 * a centred image that acts as a home button. Each SetAppearance call builds a new ImageView and
 * subscribes its Click handler, and the imageView field keeps the latest one so Dispose can detach
 * that handler. Clicking the image sends Shell to the dashboard route.
 */
using Android.Util;
using Android.Views;
using Android.Widget;
using ZALREVIA.Shared.Constants;
using Google.Android.Material.BottomNavigation;
using View = Android.Views.View;
using Color = Microsoft.Maui.Graphics.Color;
using Microsoft.Maui.Controls.Platform.Compatibility;
using ZALREVIA.Shared.Resources.Translations;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Platform;

namespace ZALREVIA.Core.Platforms.Android
{
    public class BottomNavView : ShellBottomNavViewAppearanceTracker
    {
        #region Fields

        private ImageView imageView;

        #endregion

        #region Constructor

        public BottomNavView(IShellContext context, ShellItem shellItem) : base(context, shellItem)
        {

        }

        #endregion

        #region Override Methods

        protected override void Dispose(bool disposing)
        {
            // Handlers are only detached on an explicit dispose, not from a finaliser.
            if (disposing && imageView != null)
            {
                imageView.Click -= FloatingActionButton_Click;
            }

            base.Dispose(disposing);
        }

        public override void SetAppearance(BottomNavigationView bottomView, IShellAppearanceElement appearance)
        {
            base.SetAppearance(bottomView, appearance);

            var displayMetrics = bottomView.Resources.DisplayMetrics;
            var widthInPixels = displayMetrics.WidthPixels;

            bottomView.SetBackgroundColor(ColorConstants.TabBarBackgroundColor.ToPlatform());
            bottomView.Elevation = 0f;
            // Runs after the colour is applied, so this bar uses the value ColorConstants held
            // before the restore.
            ColorConstants.RestoreDefaultTabBarBackgroundColor();

            imageView = new ImageView(bottomView.Context);
            imageView.ContentDescription = Translations.Home;

            var maxLayoutParams = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);

            var minLayoutParams = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);

            // The width of 164 is in raw pixels, not dp, so the image's size on screen varies with
            // screen density.
            var layoutParams = new ViewGroup.MarginLayoutParams(164, ViewGroup.LayoutParams.WrapContent);

            // Converts 6 dp to pixels; at a density of 2.75 this gives 16.5, truncated to 16.
            var marginTop = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 6, displayMetrics);

            // Centres the image horizontally: on a 1080-pixel-wide screen the left margin is (1080
            // - 164) / 2 = 458.
            layoutParams.SetMargins((widthInPixels - 164) / 2, marginTop, 0, marginTop);

            imageView.Click += FloatingActionButton_Click;

            imageView.LayoutParameters = layoutParams;
            imageView.SetImageResource(Resource.Drawable.fab_add);
            imageView.SetForegroundGravity(GravityFlags.Center);
            imageView.Elevation = 6f;

            BottomNavigationMenuView menuView = bottomView.GetChildAt(0) as BottomNavigationMenuView;

            bottomView.AddView(imageView);
        }

        #endregion

        #region Methods

        private void FloatingActionButton_Click(object sender, EventArgs e)
        {
            // The leading // makes this an absolute Shell route, replacing the navigation stack;
            // the task is not awaited.
            Shell.Current.GoToAsync("//DashboardPage");
        }

        #endregion
    }
}
