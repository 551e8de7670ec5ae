// Stand-in for LocalizationResourceManager.Maui's Translate markup extension: a binding to the manager's text of a key.
namespace LocalizationResourceManager.Maui;

[ContentProperty(nameof(Text))]
[AcceptEmptyServiceProvider]
public class TranslateExtension : IMarkupExtension<BindingBase>
{
    /// <summary>The resource key.</summary>
    public string Text { get; set; }

    /// <summary>The manager to read from; the one instance when not set.</summary>
    public ILocalizationResourceManager Source { get; set; }

    /// <summary>Accepts a null provider, as code calls it with none.</summary>
    public BindingBase ProvideValue(IServiceProvider serviceProvider) =>
        new Binding($"[{Text}]", BindingMode.OneWay, source: Source ?? LocalizationResourceManager.Instance);

    object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
}
