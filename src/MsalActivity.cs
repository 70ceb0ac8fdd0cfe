using Android.App;
using Android.Content.PM;
using Android.OS;

namespace UniversalApp.Android
{
    // The BrowserTabActivity needs to "export" itself, or it won't see the
    // intent callbacks from MSAL, despite the data scheme being tied to
    // another Activity in the manifest
    [Activity(Exported = true, NoHistory = true, LaunchMode = LaunchMode.SingleTask)]
    [IntentFilter(new[] { global::Android.Content.Intent.ActionView },
      Categories = new[] { global::Android.Content.Intent.CategoryDefault, global::Android.Content.Intent.CategoryBrowsable },
      DataScheme = "msal00000000-0000-0000-0000-000000000000",
      DataHost = "auth")]
    public class MsalActivity : Microsoft.Identity.Client.BrowserTabActivity
    { }
}
