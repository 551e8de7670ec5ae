/*
 * Shows a single power's code. Navigation passes a PowerModel under the "PowerModel" query key.
 * That model replaces the empty one created in the constructor and is used to build the display
 * label. Commands copy the raw code to the clipboard with a brief toast, or navigate back one
 * page.
 */
using ZALREVIA.Shared.ViewModels;
using ZALREVIA.Shared.Interfaces;
using System;
using System.Collections.Generic;
using CommunityToolkit.Mvvm.ComponentModel;
using ZALREVIA.MPower.Models;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Controls;
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Core;
using ZALREVIA.Shared.Resources.Translations;
using System.Threading;

namespace ZALREVIA.MPower.ViewModels
{
    public partial class OnHoldEmpowermentsViewModel : BaseViewModel, IQueryAttributable
    {
        INavigationService navigationService;

        #region OBSERVABLES

        [ObservableProperty]
        private PowerModel power;

        [ObservableProperty]
        string code;

        #endregion

        #region CONSTRUCTOR

        public OnHoldEmpowermentsViewModel(INavigationService navigationService)
        {
            this.navigationService = navigationService;
            // Starts with an empty model so that bindings and CopyCode have a non-null object
            // before query attributes arrive.
            Power = new PowerModel();
        }
        #endregion

        #region COMMANDS

        [RelayCommand]
        async Task Back()
        {
            await navigationService.GoBackAsync(1, true);
        }

        [RelayCommand]
        private async Task CopyCode()
        {
            await Clipboard.Default.SetTextAsync(Power.Code);

            // Short toast at text size 14, built from the translated "Copied" string plus "!".
            var toast = Toast.Make(Translations.Copied + "!", ToastDuration.Short, 14);
            var cancellationTokenSource = new CancellationTokenSource();
            await toast.Show(cancellationTokenSource.Token);
        }
        #endregion

        #region METHODS

        public void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            // If the key is missing, the current Power and Code are left unchanged.
            if (!query.TryGetValue("PowerModel", out object PowerModel))
            {
                return;
            }

            // The cast throws if the value under that key is not a PowerModel.
            Power = (ZALREVIA.MPower.Models.PowerModel)PowerModel;
            // The label is the translated word, a space, then Power.Code; CopyCode copies only
            // Power.Code, without the label.
            Code = Translations.Code + " " + Power.Code;
        }
        #endregion

    }
}
