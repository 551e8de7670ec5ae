/*
 * Receives redirects on the mpass-auth and evopay schemes and lets the MAUI WebAuthenticator base
 * class complete the pending authentication.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Microsoft.Maui.Authentication;

namespace ZALREVIA.Core;

/// <summary>
/// NoHistory keeps this activity out of the back stack once the user leaves it.
/// </summary>
[Activity(NoHistory = true, LaunchMode = LaunchMode.SingleTop, Exported = true)]
[IntentFilter(new[] { Intent.ActionView },
			   Categories = new[] { Intent.CategoryDefault, 
									Intent.CategoryBrowsable },
			   DataScheme = "mpass-auth")]
[IntentFilter(new[] { Intent.ActionView },
			   Categories = new[] { Intent.CategoryDefault, 
									Intent.CategoryBrowsable },
			   DataScheme = "evopay")]
public class WebAuthenticationCallbackActivity : WebAuthenticatorCallbackActivity
{
}
