// Stand-in for LocalizationResourceManager.Maui's LocalizedString: a text that is read again when the culture changes.
using System.ComponentModel;

namespace LocalizationResourceManager.Maui;

public class LocalizedString : INotifyPropertyChanged
{
    readonly Func<string> generator;

    public LocalizedString(Func<string> generator)
    {
        this.generator = generator;
        LocalizationResourceManager.Instance.PropertyChanged += OnCultureChanged;
    }

    public event PropertyChangedEventHandler PropertyChanged;

    public string Localized => generator();

    void OnCultureChanged(object sender, PropertyChangedEventArgs e) =>
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Localized)));
}
