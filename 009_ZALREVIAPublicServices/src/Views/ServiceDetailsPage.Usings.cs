using System.Net.Http.Json;
using System.Runtime.CompilerServices;
using ZALREVIA.PublicServices.dto;
using ZALREVIA.Shared.Models;
using ZALREVIA.Shared.ViewModels;
using ZALREVIA.Shared.Views.AuthenticationModal;
using ZALREVIA.PublicServices.Services;
using ZALREVIA.Shared.Messaging;
using ZALREVIA.Shared.Services;
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Core;
using ZALREVIA.Shared.Views;
using Microsoft.Maui.Storage;
using Microsoft.Maui.ApplicationModel;

namespace ZALREVIA.PublicServices.Views
{
    public partial class ServiceDetailsPage : ContentPage
    {
    }
}
