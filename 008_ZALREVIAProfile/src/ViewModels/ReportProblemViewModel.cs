/*
 * Runs a screen for reporting a problem. The user picks a problem type from a dialog, writes a
 * description, may enter a reply email and may attach up to three JPEG or PNG images, then sends
 * it all through ReportProblemAPIService. The owner must assign the OpenTypeListDialog,
 * CloseTypeListDialog and ShowSnackMessage delegates before the commands that call them run.
 * OnAppearing loads the type list and the starting colors, and ProblemClicked records the chosen
 * type. SendProblem then reads modelSelected, textDescriptionProblem, _email and SelectedImages as
 * they stand at that moment. Colors come from application resource keys chosen by the current
 * light or dark theme.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZALREVIA.Profile.Models;
using ZALREVIA.Shared.Constants;
using ZALREVIA.Shared.Interfaces;
using ZALREVIA.Shared.Models;
using ZALREVIA.Shared.Models.API.Profile;
using ZALREVIA.Shared.Networking.Services;
using ZALREVIA.Shared.Resources.Translations;
using ZALREVIA.Shared.Utility;
using ZALREVIA.Shared.ViewModels;
using LocalizationResourceManager.Maui;
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Media;
using Microsoft.Maui.Storage;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace ZALREVIA.Profile.ViewModels
{
    public partial class ReportProblemViewModel : BaseViewModel
    {
        #region CONSTRUCTOR & NAVIGATION & COMMANDS

        private readonly INavigationService _navigationService;
        ILocalizationResourceManager _localizationResourceManager;
        /// <summary>
        /// These delegates are called without a null check, so OpenTypeList, ProblemClicked and
        /// SendProblem need them assigned first.
        /// </summary>
        public Action OpenTypeListDialog;
        public Action CloseTypeListDialog;
        /// <summary>
        /// The first argument is true after a successful send and false otherwise; the second is
        /// the text to show.
        /// </summary>
        public Action<bool, string> ShowSnackMessage;

        /// <summary>
        /// Only CheckClickableButton computes this. A successful send keeps the description and
        /// type, so the value stays true afterwards.
        /// </summary>
        [ObservableProperty]
        public bool sendButtonClickable;
        [ObservableProperty]
        public bool isRequestOngoing = false;
        [ObservableProperty]
        public bool problemSelected = false;
        [ObservableProperty]
        public bool imageCollectionVisible = false;

        /// <summary>
        /// Becomes true when a third image is added or when a pick is tried at the limit;
        /// RemoveScreen clears it once the count is two or lower.
        /// </summary>
        [ObservableProperty]
        public bool imageCountMax = false;

        private string _email;

        /// <summary>
        /// Every assignment revalidates, so EmailHasError follows the text as it changes; null or
        /// empty counts as an error.
        /// </summary>
        public string Email
        {
            get => _email;
            set
            {
                SetProperty(ref _email, value);
                EmailHasError = !IsValidEmail(value);
            }
        }


        private bool _emailHasError;
        public bool EmailHasError
        {
            get => _emailHasError;
            set => SetProperty(ref _emailHasError, value);
        }

        private bool IsValidEmail(string email)
        {
            if (string.IsNullOrEmpty(email))
                return false;

            var regex = new System.Text.RegularExpressions.Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$");
            return regex.IsMatch(email);
        }

        [ObservableProperty]
        public ObservableCollection<TypeProblemModel> problems = new ObservableCollection<TypeProblemModel>();

        /// <summary>
        /// Only ProblemClicked sets this, and SendProblem reads its Code, so a type must be chosen
        /// before sending.
        /// </summary>
        private TypeProblemModel modelSelected;

        [ObservableProperty]
        public ObservableCollection<ScreenshotModel> selectedImages = new ObservableCollection<ScreenshotModel>();

        private ReportProblemAPIService _service = new ReportProblemAPIService();

        public ReportProblemViewModel(INavigationService navigationService, ILocalizationResourceManager localizationResourceManager)
        {
            _navigationService = navigationService;
            _localizationResourceManager = localizationResourceManager;
            ProblemSelected = false;
        }

        [ObservableProperty]
        private string selectedText = "";

        [ObservableProperty]
        public Color borderBackground = Colors.Gray;
        [ObservableProperty]
        public Color textColor = Colors.Gray;
        [ObservableProperty]
        public Color borderDescriptionColor = Colors.Gray;
        [ObservableProperty]
        public Color textDescriptionColor = Colors.Gray;

        [ObservableProperty]
        public ImageSource dropDownImage = ImageSource.FromFile("arrow_gray_down.png");
        /// <summary>
        /// This is a plain field and raises no change notification, so whoever updates it must call
        /// CheckClickableButton to refresh SendButtonClickable.
        /// </summary>
        public string textDescriptionProblem = "";

        public void OnAppearing()
        {
            SelectedText = Translations.Select;
            // The list is rebuilt as a new collection on each appearance. The label resets to
            // Select, but modelSelected and ProblemSelected keep any earlier choice.
            Problems = new ObservableCollection<TypeProblemModel>(SupportedTypeProblem.TypeProblems(_localizationResourceManager));
            bool isDarkTheme = Application.Current.RequestedTheme == AppTheme.Dark;
            // Both fields use "Gray_828282" for text, with "Gray0" borders in dark theme and
            // "MGray0Dark" in light. Colors change only when both keys are found; otherwise the
            // earlier values remain.
            if (Application.Current != null && Application.Current.Resources.TryGetValue("Gray_828282", out var value))
            {
                if (Application.Current.Resources.TryGetValue(isDarkTheme ? "Gray0" : "MGray0Dark", out var value1))
                {
                    TextColor = (Color)value;
                    BorderBackground = (Color)value1;
                    TextDescriptionColor = (Color)value;
                    BorderDescriptionColor = (Color)value1;
                }
            }
        }

        [RelayCommand]
        public void OpenTypeList()
        {
            OpenTypeListDialog();
        }

        [RelayCommand]
        public async Task SendProblem()
        {
            IsRequestOngoing = true;
            // Each image's raw bytes are Base64-encoded behind a fixed image/jpeg data-URI prefix
            // and keep their picked file name.
            List<AttachmentFile> listAtt = new List<AttachmentFile>();
            if (SelectedImages.Count > 0)
            {
                foreach (ScreenshotModel image in SelectedImages)
                {
                    string base64 = $"data:image/jpeg;base64," + Convert.ToBase64String(image.Source);
                    AttachmentFile file = new AttachmentFile();
                    file.FileName = image.ScreenshotName;
                    file.Base64Content = base64;
                    listAtt.Add(file);
                }
            }

            var reportProblemModel = new ReportProblemSendModel();
            reportProblemModel.TypeOfProblem = modelSelected.Code;
            reportProblemModel.Subject = textDescriptionProblem;
            reportProblemModel.ResponseEmail = _email;
            reportProblemModel.AttachmentFiles = listAtt;

            // Platform is turned into its string name by interpolation. VersionOC gets the
            // operating system version from DeviceInfo.
            reportProblemModel.Platform = $"{DeviceInfo.Current.Platform}";
            reportProblemModel.AppVersion = AppInfo.Current.VersionString;
            reportProblemModel.BuildNumber = AppInfo.Current.BuildString;
            reportProblemModel.DeviceModel = DeviceInfo.Current.Model;
            reportProblemModel.DeviceManufactured = DeviceInfo.Current.Manufacturer;
            reportProblemModel.DeviceName = DeviceInfo.Current.Name;
            reportProblemModel.VersionOC = DeviceInfo.Current.VersionString;

            RequestResult<bool> response = await _service.SendProblem(reportProblemModel);
            // Success needs a non-null result whose data is true. Only the images are cleared
            // then; the type, description and email stay as entered.
            if (response != null && response.data)
            {
                ImageCollectionVisible = false;
                SelectedImages.Clear();
                ShowSnackMessage(true, Translations.MessageWasSent);
            }
            else
            {
                ShowSnackMessage(false, "Something is wrong!");
            }
            IsRequestOngoing = false;
        }

        #endregion

        public void CheckClickableButton()
        {
            // Send is enabled only with a non-empty description (whitespace alone counts) and a
            // chosen type, tracked both by modelSelected and by ProblemSelected.
            SendButtonClickable = !string.IsNullOrEmpty(textDescriptionProblem) && modelSelected != null && ProblemSelected;
        }

        [RelayCommand]
        public void ProblemClicked(TypeProblemModel model)
        {
            bool isDarkTheme = Application.Current.RequestedTheme == AppTheme.Dark;
            // The chosen type's localized description shows in the selector, which switches to
            // "HumanWhite" text on a "PurpleMain" border with the white arrow. The dialog closes
            // before the send button is rechecked.
            modelSelected = model;
            SelectedText = model.Description.Localized;
            ProblemSelected = true;
            if (Application.Current != null && Application.Current.Resources.TryGetValue("HumanWhite", out var value1) && Application.Current.Resources.TryGetValue("PurpleMain", out var value))
            {
                TextColor = (Color)value1;
                BorderBackground = (Color)value;
            }
            DropDownImage = ImageSource.FromFile("arrow_white_down.png");
            CloseTypeListDialog();
            CheckClickableButton();
        }

        [RelayCommand]
        public async Task Close()
        {
            ImageCollectionVisible = false;
            SelectedImages.Clear();
            await _navigationService.GoBackAsync(1, true);
        }

        /// <summary>
        /// Highlights the description with "HumanWhite" text on "PurpleMain" and returns the type
        /// selector to theme colors and the gray arrow, even when a type is already chosen. In dark
        /// theme that is "HumanBlack" on "Gray0".
        /// </summary>
        public void DescriptionOnFocused()
        {
            bool isDarkTheme = Application.Current.RequestedTheme == AppTheme.Dark;

            if (Application.Current != null && Application.Current.Resources.TryGetValue("HumanWhite", out var value) && Application.Current.Resources.TryGetValue("PurpleMain", out var value1))
            {
                TextDescriptionColor = (Color)value;
                BorderDescriptionColor = (Color)value1;
            }
            if (Application.Current != null)
            {
                if (Application.Current.Resources.TryGetValue(isDarkTheme ? "HumanBlack" : "HumanWhite", out var value2))
                {
                    if (Application.Current.Resources.TryGetValue(isDarkTheme ? "Gray0" : "MGray0Dark", out var value3))
                    {
                        TextColor = (Color)value2;
                        BorderBackground = (Color)value3;
                    }
                }
            }
            DropDownImage = ImageSource.FromFile("arrow_gray_down.png");
        }

        /// <summary>
        /// On blur the description text returns to "Gray_828282" when empty, otherwise to the theme
        /// text color; a light-theme description "x" gets "HumanWhite" text on "MGray0Dark".
        /// </summary>
        public void DescriptionOnUnFocused()
        {
            bool isDarkTheme = Application.Current.RequestedTheme == AppTheme.Dark;

            bool emptyDescription = string.IsNullOrEmpty(textDescriptionProblem);

            if (Application.Current != null)
            {
                if (Application.Current.Resources.TryGetValue(emptyDescription ? "Gray_828282" : isDarkTheme ? "HumanBlack" : "HumanWhite", out var value))
                {
                    if (Application.Current.Resources.TryGetValue(isDarkTheme ? "Gray0" : "MGray0Dark", out var value1))
                    {
                        TextDescriptionColor = (Color)value;
                        BorderDescriptionColor = (Color)value1;
                    }
                }
            }
        }
        [RelayCommand]
        public void LoadScreenshot()
        {
            string[] permittedExtensions = { ".jpeg", ".jpg", "jpg", ".png", "png" };
            // PickAndShow is async void, so this command returns before picking finishes, and
            // errors are handled inside PickAndShow.
            PickAndShow(new MediaPickerOptions());
        }

        public async void PickAndShow(MediaPickerOptions options)
        {
            try
            {
                FileResult photo = await MediaPicker.PickPhotoAsync(options);

                // canceled
                if (photo == null)
                {
                    return;
                }
                // Files are accepted by a case-insensitive name ending: "IMG.PNG" passes, while
                // "photo.heic" is ignored with no message.
                if (photo.FileName.EndsWith("jpeg", StringComparison.OrdinalIgnoreCase) ||
                        photo.FileName.EndsWith("png", StringComparison.OrdinalIgnoreCase) ||
                        photo.FileName.EndsWith("jpg", StringComparison.OrdinalIgnoreCase))
                {
                    // Visibility is set before the limit check, so a pick at the limit still shows
                    // the collection and sets ImageCountMax.
                    ImageCollectionVisible = true;
                    // With two images, a third is added, the count reaches 3 and ImageCountMax
                    // turns true; any later pick only sets the flag again.
                    if (SelectedImages.Count < 3)
                    {
                        string photoName = photo.FileName;
                        byte[] byteArray = File.ReadAllBytes(photo.FullPath);
                        // The bytes are read once, and the lambda wraps them in a new MemoryStream
                        // on each request, so the image can load more than once.
                        ImageSource imageSource = ImageSource.FromStream(() => new MemoryStream(byteArray));
                        var imgToAdd = new ScreenshotModel()
                        {
                            ScreenshotName = photoName,
                            Source = byteArray,
                            Screenshot = imageSource
                        };
                        SelectedImages.Add(imgToAdd);
                        ImageCountMax = SelectedImages.Count >= 3;
                    }
                    else
                    {
                        ImageCountMax = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure while picking or reading is only logged, and the images are left as
                // they were.
                Logg.Log($"ERROR FILE read: " + ex.Message);
                // Possible that device doesn't support picking a photo
                // or user doesn't have any photos
            }
        }


        [RelayCommand]
        public async Task RemoveScreen(ScreenshotModel toRemove)
        {
            // If the user declines, the collection and flags stay unchanged.
            bool answer = await _navigationService.OpenSimpleConfirmationPopupAsync(Translations.DeleteImage, Translations.Yes, Translations.No, true, "", true);
            if (!answer)
            {
                return;
            }
            SelectedImages.Remove(toRemove);
            // Flags are recomputed from the count after Remove. At zero the collection hides; an
            // item not in the list leaves the count, and a maximum of 3, as they were.
            if (SelectedImages.Count <= 2)
            {
                ImageCountMax = false;
            }
            if (SelectedImages.Count == 0)
            {
                ImageCollectionVisible = false;
                ImageCountMax = false;
            }
        }
    }
}
