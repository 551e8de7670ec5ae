/*
 * Reads the appsettings JSON embedded as a manifest resource in this assembly, adds it to the MAUI
 * builder's configuration, and returns the builder for chaining.
 */
using System.Reflection;
using Microsoft.Extensions.Configuration;

namespace ZALREVIA.Core.Extensions
{
    public static class BuilderExtensions
    {
        public static MauiAppBuilder AddAppSettings(this MauiAppBuilder builder)
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            string type = "ZALREVIA.Core.appsettings.json";
            using Stream stream = assembly.GetManifestResourceStream(type);
            builder.Configuration.AddJsonStream(stream);

            return builder;
        }
    }
}
