/*
 * A MAUI view that lets the user pick photos from the device, keep them as ImageFileModel entries
 * in the bindable UploadedImages collection, and remove them again. The UploadScreenshot command
 * calls PickAndShow, which checks the file extension and the MaxCount limit, reads the file into
 * memory and adds an entry. RemoveScreen asks the user to confirm before it removes an entry. Both
 * paths pass a list snapshot to the bound ItemsChange command and refresh IsMaxCountLimit, which
 * the layout can bind to.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.Shared.Models;
using ZALREVIA.Shared.Resources.Translations;
using ZALREVIA.Shared.Utility;

namespace ZALREVIA.Shared.Components;

public partial class ImageUpload : ContentView
{
    public static readonly BindableProperty LabelProperty = BindableProperty.Create(
        nameof(Label),
        typeof(string),
        typeof(ImageUpload),
        string.Empty,
        BindingMode.TwoWay);

    /// <summary>
    /// The value -1 means there is no limit. PickAndShow and the IsMaxCountLimit calculation both
    /// test for exactly -1.
    /// </summary>
    public static readonly BindableProperty MaxCountProperty = BindableProperty.Create(
        nameof(MaxCount),
        typeof(int),
        typeof(ImageUpload),
        -1,
        BindingMode.TwoWay);

    public static readonly BindableProperty UploadedImagesProperty = BindableProperty.Create(
        nameof(UploadedImages),
        typeof(ObservableCollection<ImageFileModel>),
        typeof(ImageUpload),
        new ObservableCollection<ImageFileModel>(),
        BindingMode.TwoWay);

    public static readonly BindableProperty ItemsChangeProperty = BindableProperty.Create(
        nameof(ItemsChange),
        typeof(ICommand),
        typeof(ImageUpload),
        null,
        BindingMode.TwoWay);

    /// <summary>
    /// Backing field for a plain property, not a BindableProperty. Its setter raises
    /// OnPropertyChanged itself so that bindings still update.
    /// </summary>
    private bool _isMaxCountLimit;

    public ImageUpload()
    {
        InitializeComponent();
    }

    public string Label
    {
        get => (string)GetValue(LabelProperty);
        set => SetValue(LabelProperty, value);
    }

    public int MaxCount
    {
        get => (int)GetValue(MaxCountProperty);
        set => SetValue(MaxCountProperty, value);
    }

    public ObservableCollection<ImageFileModel> UploadedImages
    {
        get => (ObservableCollection<ImageFileModel>)GetValue(UploadedImagesProperty);
        set => SetValue(UploadedImagesProperty, value);
    }

    public ICommand ItemsChange
    {
        get => (ICommand)GetValue(ItemsChangeProperty);
        set => SetValue(ItemsChangeProperty, value);
    }

    public bool IsMaxCountLimit
    {
        get => _isMaxCountLimit;
        set
        {
            _isMaxCountLimit = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// The toolkit generates an UploadScreenshotCommand from this method, and the XAML can bind to
    /// that command.
    /// </summary>
    [RelayCommand]
    private void UploadScreenshot()
    {
        PickAndShow(new MediaPickerOptions());
    }

    /// <summary>
    /// The method is async void, so no caller can await it or see its errors. The catch block is
    /// the only place failures are handled.
    /// </summary>
    private async void PickAndShow(MediaPickerOptions options)
    {
        try
        {
            var result = await MediaPicker.PickPhotoAsync(options);
            if (result != null)
            {
                // The test matches the end of the file name and ignores case. For example,
                // "IMG_01.HEIC" and "a.Png" are both accepted.
                if (result.FileName.EndsWith("jpeg", StringComparison.OrdinalIgnoreCase) ||
                    result.FileName.EndsWith("png", StringComparison.OrdinalIgnoreCase) ||
                    result.FileName.EndsWith("jpg", StringComparison.OrdinalIgnoreCase) ||
                    result.FileName.EndsWith("heic", StringComparison.OrdinalIgnoreCase))
                {
                    if (MaxCount != -1)
                    {
                        // Take MaxCount 3 with 3 images already present: nothing is added, but the
                        // code still calls ItemsChange and sets the flag to true below.
                        if (UploadedImages.Count < MaxCount)
                        {
                            var imageName = result.FileName;
                            // The bytes are read once. The factory wraps the same array in a new
                            // MemoryStream each time, so the image can be loaded more than once.
                            var byteArray = File.ReadAllBytes(result.FullPath);
                            var imageSource = ImageSource.FromStream(() => new MemoryStream(byteArray));
                            var image = new ImageFileModel
                            {
                                ImageName = imageName,
                                SourceBytes = byteArray,
                                SourceImage = imageSource
                            };
                            UploadedImages.Add(image);
                        }
                    }
                    else
                    {
                        var imageName = result.FileName;
                        var byteArray = File.ReadAllBytes(result.FullPath);
                        var imageSource = ImageSource.FromStream(() => new MemoryStream(byteArray));
                        var image = new ImageFileModel
                        {
                            ImageName = imageName,
                            SourceBytes = byteArray,
                            SourceImage = imageSource
                        };
                        UploadedImages.Add(image);
                    }

                    // ToList passes a copy, so the receiver does not hold the live collection.
                    ItemsChange?.Execute(UploadedImages.ToList());
                    // With MaxCount 3 and 3 images the flag is true. With MaxCount -1 it is always
                    // false.
                    IsMaxCountLimit = MaxCount != -1 && UploadedImages.Count >= MaxCount;
                }
            }
        }
        catch (Exception ex)
        {
            // A failed pick or read is only logged. The collection is not changed if the read
            // fails before Add.
            Logg.Log("ERROR FILE read: " + ex.Message);
        }
    }

    [RelayCommand]
    public async Task RemoveScreen(ImageFileModel toRemove)
    {
        // The confirmation dialog has an empty title. Removal goes ahead only when the user
        // chooses Yes.
        var resp = await Shell.Current.DisplayAlert("", Translations.DeleteImage, Translations.Yes,
            Translations.No);
        if (!resp) return;
        UploadedImages.Remove(toRemove);
        // With MaxCount 3, going from 3 images to 2 clears the flag.
        if (UploadedImages.Count < MaxCount)
        {
            IsMaxCountLimit = false;
        }

        if (UploadedImages.Count == 0)
        {
            IsMaxCountLimit = false;
        }

        // The notification is sent after every confirmed removal, even if toRemove was not in the
        // collection.
        ItemsChange?.Execute(UploadedImages.ToList());
    }
}
