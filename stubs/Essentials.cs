// Stand-in for MAUI Essentials' Android platform hooks; its net10.0 build has neither.
using Android.App;
using Android.Content.PM;
using Android.OS;

namespace Microsoft.Maui.ApplicationModel
{
    public static class Platform
    {
        public static void Init(Activity activity, Bundle? bundle) { }
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }
    }
}
