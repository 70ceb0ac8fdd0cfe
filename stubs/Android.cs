// Stand-in for the Android platform (Mono.Android), run by Phone.cs.
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;

namespace Android.OS
{
    public class Bundle { }
}

namespace Android.Content
{
    public class Context { }

    public class Intent(string action)
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string CategoryBrowsable = "android.intent.category.BROWSABLE";
        readonly Dictionary<string, object> extras = new();

        public string Action { get; } = action;
        public string? DataString { get; set; }
        public void PutExtra(string name, object value) => extras[name] = value;
        public object? GetParcelableExtra(string name) => extras.GetValueOrDefault(name);
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges { Orientation = 0x80, ScreenSize = 0x400, UiMode = 0x200 }
    public enum LaunchMode { SingleTask = 2 }
    public enum Permission { Granted }
}

namespace Android.App
{
    public enum Result { Canceled = 0, Ok = -1 }

    public class ActivityAttribute : Attribute
    {
        public string? Label { get; set; }
        public string? Theme { get; set; }
        public bool MainLauncher { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public bool Exported { get; set; }
        public bool NoHistory { get; set; }
        public LaunchMode LaunchMode { get; set; }
    }

    public class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { }
        public string[]? Categories { get; set; }
        public string? DataScheme { get; set; }
        public string? DataHost { get; set; }
    }

    public class Activity : Context
    {
        internal View? ContentView { get; private set; }
        /// <summary>
        /// This stub's FilesDir is a temporary folder made by Phone, unlike Android's app-private
        /// files directory.
        /// </summary>
        public Java.IO.File? FilesDir => new(Phone.Storage);

        protected internal virtual void OnCreate(Bundle? savedInstanceState) { }
        protected internal virtual void OnResume() { }
        protected internal virtual void OnNewIntent(Intent? intent) { }
        protected internal virtual void OnActivityResult(int requestCode, Result resultCode, Intent? data) { }
        protected internal virtual void OnDestroy() { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }

        public void SetContentView(View view) => ContentView = view;
        // The phone has no external storage.
        public Java.IO.File? GetExternalFilesDir(string? type) => null;
        /// <summary>
        /// Here this only records the opener, the request code and the URL as the browser's open
        /// page, whereas Android starts an activity that handles the intent.
        /// </summary>
        public void StartActivityForResult(Intent intent, int requestCode) => Phone.browser = (this, requestCode, intent.DataString!);
    }
}

namespace Android.Views
{
    public class View { }
}

namespace Android.Widget
{
    public class TextView : View
    {
        public TextView(Context context) { }
        public string Text { get; set; } = "";
        public float TextSize { get; set; }
        /// <summary>
        /// Padding is ignored in this stub, unlike Android, which pads the view.
        /// </summary>
        public void SetPadding(int left, int top, int right, int bottom) { }
    }

    public class ScrollView : View
    {
        public ScrollView(Context context) { }
        public View? Child { get; private set; }
        public void AddView(View child) => Child = child;
    }
}

namespace Java.IO
{
    public class File(string path)
    {
        public string AbsolutePath { get; } = path;
    }
}
