/*
 * Gives EditDraftPage's private, sealed nested DraftContext class an explicit public constructor
 * that takes no arguments.
 */
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Storage;
using System.Net.Security;
using System.Net.Http.Json;
using System.Runtime.CompilerServices;
using ZALREVIA.MPower.Resources.Strings;
using ZALREVIA.MPower.ViewModels;
using Microsoft.Maui.Controls.Shapes;
using Newtonsoft.Json;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Layouts;
using Microsoft.Maui;
namespace ZALREVIA.MPower.Views;
public partial class EditDraftPage : ContentPage
{
	private sealed partial class DraftContext
	{
		/// <summary>
		/// The body is empty, so a new DraftContext starts with only the state its field
		/// initializers give it.
		/// </summary>
		public DraftContext()
		{
		}
	}
}
