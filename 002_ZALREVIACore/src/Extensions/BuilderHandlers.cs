using BarcodeScanner.Mobile;
#if ANDROID
using ZALREVIA.Core.Platforms.Android;
#endif
using ZALREVIA.Shared.BottomSheet2;

namespace ZALREVIA.Core.Extensions
{
    public static class BuilderHandlers
    {
        #region Methods

        public static MauiAppBuilder AddMauiHandlers(this MauiAppBuilder builder)
        {
            builder.ConfigureMauiHandlers(handlers =>
            {
                handlers.AddBarcodeScannerHandler();
                // The custom Shell renderer is what supplies the Android bottom bar appearance.
#if ANDROID
                handlers.AddHandler(typeof(Shell), typeof(CustomShellRenderer));
#endif
                handlers.AddHandler<BottomSheet, BottomSheetHandler>();
            });

            return builder;
        }

        #endregion
    }
}
