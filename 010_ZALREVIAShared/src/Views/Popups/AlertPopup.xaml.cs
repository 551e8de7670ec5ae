/*
 * Popup that binds to its own icon, message and close-text properties, sizing itself from the
 * message length.
 */
using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Graphics;

namespace ZALREVIA.Shared.Views.Popups;
public partial class AlertPopup : Popup
{
	public string ZallelioIcon { get; set; }
	public string Message { get; set; }
	public string CloseText { get; set; }
	public Size PopupSize { get; set; }
	public AlertPopup(string zallelioIcon, string message, string close)
	{
		BindingContext = this;
		ZallelioIcon = zallelioIcon;
		Message = message;
		CloseText = close;
		// Height stays 250 below 50 characters, otherwise 2.2 per character plus 140; a
		// 100-character message gives 360.
		PopupSize = new Size(300, message.Length < 50 ? 250 : (message.Length * 2.2) + 50 + 90);
		InitializeComponent();
	}

	void Close_Clicked(object sender, EventArgs e) => Close();
}
