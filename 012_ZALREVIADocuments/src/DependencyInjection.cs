using ZALREVIA.Documents.Views;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Hosting;

namespace ZALREVIA.Documents;

public static class DependencyInjection
{
    /// <summary>
    /// Registers the Documents module's pages with the DI container
    /// </summary>
    /// <returns>The MAUI app builder</returns>
    public static MauiAppBuilder AddDocumentsModule(this MauiAppBuilder builder)
    {
        // The Shell's Documents tab resolves its page through DI.
        builder.Services.AddTransient<DocumentsPage>();

        return builder;
    }
}
