/*
 * Describes one selectable radio option: an integer code, a display name, an observable checked
 * flag, and checked and unchecked images. The images are chosen once, in the constructor, from the
 * option style and the app's current theme.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;

namespace ZALREVIA.MyData.Src.Models;

public partial class RadioButtonModel : ObservableObject
{
    public RadioButtonModel(int code, string name, bool check, RadioButtonType type)
    {
        // The theme is read only here, so a later theme switch leaves the chosen images as they
        // are unless they are reassigned.
        var isLight = Application.Current.RequestedTheme == AppTheme.Light;
        Name = name;
        Code = code;
        IsChecked = check;
        // If type matches neither branch below, both image properties stay null.
        if (type == RadioButtonType.Checkmark)
        {
            CheckedImage = new FileImageSource { File = isLight ? "vc_radio_checked.png" : "vc_radio_checked_dark.png" };
            UncheckedImage = new FileImageSource { File = isLight ? "vc_radio_unchecked.png" : "vc_radio_unchecked_dark.png" };
        }
        if (type == RadioButtonType.Circle)
        {
            CheckedImage = new FileImageSource { File = isLight ? "checked_radio_button.png" : "checked_radio_button.png" };
            UncheckedImage = new FileImageSource { File = isLight ? "unchecked_radio_button.png" : "unchecked_radio_button.png"};
        }
    }

    public int Code { get; set; }

    public string Name { get; set; }

    [ObservableProperty]
    public bool isChecked;

    [ObservableProperty]
    public ImageSource checkedImage;

    [ObservableProperty]
    public ImageSource uncheckedImage;
}
