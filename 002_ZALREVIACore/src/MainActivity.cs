/*
 * Launcher activity that receives incoming links. Each link URI it is created or resumed with is
 * published through AppLinkObservables, and an msc auth link at creation also sends a
 * UserAuthenticatedMessage. On creation it registers with the fingerprint plugin, requests
 * notification permission and creates the notification channel. Screen protection turns on when
 * the user leaves the app and off on resume, and taps outside a focused text field hide the
 * keyboard.
 */
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Extensions;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using CommunityToolkit.Mvvm.Messaging;
using ZALREVIA.Shared.AppLinks;
using ZALREVIA.Shared.Models.API.Authentication;
using ZALREVIA.Shared.Utility;
using Plugin.Fingerprint;
using Plugin.Maui.ScreenSecurity;

namespace ZALREVIA.Core;


[Activity(Theme = "@style/Maui.SplashTheme"
	, Label = "ZALREVIA"
	, Exported = true
	, MainLauncher = true
	, ScreenOrientation = ScreenOrientation.Portrait
	, LaunchMode = LaunchMode.SingleTop
	, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize | ConfigChanges.Density)]
[IntentFilter(new[] { Intent.ActionView },
	  Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable },
	  DataScheme = "https",
	  DataHost = "mpay.gov.md",
	  DataPathPrefix = "/qr",
	  AutoVerify = true)]
[IntentFilter(new[] { Intent.ActionView },
			Categories = new[] { Intent.ActionView, Intent.CategoryDefault, Intent.CategoryBrowsable },
			DataScheme = "zalrevia",
			AutoVerify = true)]
[IntentFilter(new[] { Intent.ActionView },
			Categories = new[] { Intent.ActionView, Intent.CategoryDefault, Intent.CategoryBrowsable },
			DataScheme = "msc",
			DataHost = "*",
			AutoVerify = true)]
[IntentFilter(new[] { Intent.ActionView },
			Categories = new[] { Intent.ActionView, Intent.CategoryDefault, Intent.CategoryBrowsable },
			DataScheme = "didcomm",
			DataHost = "*",
			AutoVerify = true)]
public class MainActivity : MauiAppCompatActivity
{
	protected override void OnCreate(Bundle savedInstanceState)
	{
		base.OnCreate(savedInstanceState);
		// The resolver returns this instance, so fingerprint prompts are hosted by this activity.
		CrossFingerprint.SetCurrentActivityResolver(() => this);

		var action = Intent?.Action;
		var dataString = Intent.DataString;

		if (dataString != null)
		{
			AppLinkObservables.Publish(dataString);
		}

		if (!string.IsNullOrEmpty(dataString))
		{
			if (dataString.Contains("msc://auth?id="))
			{
				string id = dataString.Replace("msc://auth?id=", null);
				if (Guid.TryParse(id, out var requestId))
				{
					var message = new UserAuthenticatedMessage { RequestId = requestId };
					WeakReferenceMessenger.Default.Send(message);
				}
			}
		}

		if (ContextCompat.CheckSelfPermission(this, Manifest.Permission.PostNotifications) == Permission.Denied)
		{
			ActivityCompat.RequestPermissions(this, new[] { Manifest.Permission.PostNotifications }, 1);
		}
		CreateNotificationChannel();
	}


	// Runs when the user navigates away, such as by pressing Home, so protection is active before
	// the app goes to the background. OnResume turns it off again.
	protected override void OnUserLeaveHint()
	{
		base.OnUserLeaveHint();
		ScreenSecurity.Default?.ActivateScreenSecurityProtection();
	}

	protected override void OnResume()
	{
		base.OnResume();
		ScreenSecurity.Default?.DeactivateScreenSecurityProtection();
	}

	// With SingleTop launch mode, a link that arrives while this activity is on top is delivered
	// here instead of creating a new instance. Here it is only published; the msc auth handling in
	// OnCreate does not run.
	protected override void OnNewIntent(Intent? intent)
	{
		base.OnNewIntent(intent);

		var dataString = intent?.DataString;

		if (dataString != null)
		{
			AppLinkObservables.Publish(dataString);
		}
		if (intent?.Extras != null)
		{
			var keys = intent.Extras.KeySet();
			foreach (var key in keys)
			{
				Logg.Log("New intent: " + intent.Extras.Get(key));
			}
		}
	}

	public override bool DispatchTouchEvent(MotionEvent e)
	{
		if (e.Action == MotionEventActions.Down)
		{
			var view = CurrentFocus;
			if (view is EditText editText)
			{
				var location = new int[2];
				editText.GetLocationOnScreen(location);
				// The hit area extends 100 pixels past the field's right edge. Example: a field at
				// (40, 300) sized 500 by 120 covers x from 40 to 640 and y from 300 to 420, so a
				// tap at (700, 350) clears focus and hides the keyboard.
				int marginFromRight = 100;

				var viewBounds = new Microsoft.Maui.Graphics.Rect(location[0], location[1], editText.Width + marginFromRight, editText.Height);

				int rawX = (int)e.RawX;
				int rawY = (int)e.RawY;

				if (!viewBounds.Contains(rawX, rawY))
				{
					editText.ClearFocus();
					var inputMethodManager = GetSystemService(Context.InputMethodService) as Android.Views.InputMethods.InputMethodManager;
					inputMethodManager?.HideSoftInputFromWindow(editText.WindowToken, 0);
				}
			}
		}

		return base.DispatchTouchEvent(e);
	}

	private void CreateNotificationChannel()
	{
		// Channels exist only from API 26. A repeat call with the same id updates the existing
		// channel rather than adding a new one, so running this on every creation does not
		// duplicate it.
		if (!OperatingSystem.IsOSPlatformVersionAtLeast("android", 26))
		{
			return; // No need to create a channel on older versions
		}

		var channel = new NotificationChannel("ZALREVIA_Channel", "ZALREVIA Notification Channel", NotificationImportance.Default);
		var notificationManager = (NotificationManager)GetSystemService(NotificationService);
		notificationManager?.CreateNotificationChannel(channel);
	}
}
