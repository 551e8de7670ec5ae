/*
 * Runs at process start, before any activity, to initialize Firebase. It then copies the
 * forced_update remote config value, a JSON object, into Preferences as app_version, min_version
 * and app_update.
 */
using Android.App;
using Android.Runtime;
using Firebase;
using Firebase.RemoteConfig;
using Microsoft.Maui.Storage;
using Newtonsoft.Json;

namespace ZALREVIA.Core;

[Application]
public class MainApplication : MauiApplication
{

	public MainApplication(nint handle, JniHandleOwnership ownership) : base(handle, ownership)
	{
		FirebaseApp.InitializeApp(Application.Context);
		var remoteConfig = FirebaseRemoteConfig.Instance;
		var settings = new FirebaseRemoteConfigSettings.Builder()
			.SetMinimumFetchIntervalInSeconds(3600)
			.Build();
		remoteConfig.SetConfigSettingsAsync(settings);
		remoteConfig.FetchAndActivate();
		var unified = remoteConfig.GetString("forced_update");

		try
		{
			var forceUpdateData = JsonConvert.DeserializeObject<ZALREVIA.Shared.Utility.ForceUpdate>(unified);
			if (forceUpdateData != null)
			{
				Preferences.Set("app_version", forceUpdateData.actual_version);
				Preferences.Set("min_version", forceUpdateData.min_version);
				Preferences.Set("app_update", forceUpdateData.forced);
			}
		}
		catch (Exception e)
		{
			// Malformed JSON is only logged, and earlier stored values stay unchanged.
			Console.WriteLine(e);
		}
	}

	protected override MauiApp CreateMauiApp() => MauiProgram.CreateMauiApp();
}
