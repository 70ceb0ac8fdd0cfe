// Stand-in for the phone: one main thread runs the activities, the headless screen, an NFC reader and a browser.
using System.Collections.Concurrent;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.Nfc;
using Android.Widget;
using Avalonia;
using Avalonia.Android;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Input;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Plugin.NFC;

public static class Phone
{
    static readonly BlockingCollection<Action> mainThread = new();
    static readonly List<Activity> activities = new();
    static Type? launcher;
    internal static (Activity Opener, int RequestCode, string Page)? browser;

    internal static readonly string Storage = Directory.CreateTempSubdirectory("phone-").FullName;

    static Phone() => new Thread(() => { foreach (var action in mainThread.GetConsumingEnumerable()) action(); }) { IsBackground = true }.Start();

    // The sign-in page open in the browser, if any.
    public static string? Page => browser?.Page;

    public static Activity Launch(Type activityType) => Run(() =>
    {
        launcher ??= activityType;
        var activity = (Activity)Activator.CreateInstance(activityType)!;
        activities.Add(activity);
        activity.OnCreate(null);
        activity.OnResume();
        return activity;
    });

    public static Activity Relaunch() => Launch(launcher!);

    public static void Destroy() => Run(() =>
    {
        Foreground.OnDestroy();
        activities.Remove(Foreground);
        activities.LastOrDefault()?.OnResume();
        return 0;
    });

    public static void Tap(int x, int y) => Run(() =>
    {
        Screen.MouseDown(new Point(x, y), MouseButton.Left);
        Screen.MouseUp(new Point(x, y), MouseButton.Left);
        return 0;
    });

    public static void Type(string text) => Run(() => { Screen.KeyTextInput(text); return 0; });

    public static string Text() => Run(() => Foreground.ContentView switch
    {
        ScrollView { Child: TextView report } => report.Text,
        AvaloniaView view => string.Join("\n", view.Window.GetVisualDescendants()
            .Select(control => control switch { TextBox box => box.Text, TextBlock block => block.Text, _ => null })
            .Where(text => !string.IsNullOrEmpty(text))),
        _ => "",
    });

    public static string Shot(string file) => Run(() =>
    {
        AvaloniaHeadlessPlatform.ForceRenderTimerTick();
        Screen.CaptureRenderedFrame()!.Save(file);
        return file;
    });

    // Holds a tag with that text (blank for null) to the phone; returns the text it holds afterwards.
    public static string? HoldTag(string? text) => Run(() =>
    {
        var tag = new Tag { Message = text == null ? null : new NdefMessage([NdefRecord.CreateTextRecord("en", text)]) };
        var intent = new Intent(NfcAdapter.ActionNdefDiscovered);
        intent.PutExtra(NfcAdapter.ExtraTag, tag);
        // Unlike Android, which picks the receiver through intent filters and foreground dispatch,
        // this always hands the tag intent to the foreground activity's OnNewIntent.
        Foreground.OnNewIntent(intent);
        return tag.Message?.GetRecords().Select(NFCNdefRecord.Read).FirstOrDefault();
    });

    // Answers the open sign-in page as that user (null closes it); the redirect needs an activity that filters it.
    public static string SignIn(string? user) => Run(() =>
    {
        var (opener, requestCode, page) = browser!.Value;
        browser = null;
        if (user == null)
        {
            opener.OnActivityResult(requestCode, Result.Canceled, null);
            return "page closed";
        }
        var redirectUri = System.Web.HttpUtility.ParseQueryString(new Uri(page).Query)["redirect_uri"];
        var redirect = new Uri($"{redirectUri}?account={Uri.EscapeDataString(user)}");
        if (!launcher!.Assembly.GetTypes().SelectMany(type => type.GetCustomAttributes<IntentFilterAttribute>())
                .Any(filter => filter.DataScheme == redirect.Scheme && filter.DataHost == redirect.Host))
            return "no activity of the app opens " + redirectUri;
        // Android would start the activity whose filter matched the redirect; here the redirect
        // goes straight back to the opener as its activity result.
        opener.OnActivityResult(requestCode, Result.Ok, new Intent(Intent.ActionView) { DataString = redirect.OriginalString });
        return "redirected to " + redirect.OriginalString;
    });

    static Activity Foreground => activities[^1];

    static TopLevel Screen => ((AvaloniaView)Foreground.ContentView!).Window;

    // Runs an action on the main thread, then the Avalonia jobs that it queued, as Android's main looper would.
    static T Run<T>(Func<T> action)
    {
        var done = new TaskCompletionSource<T>();
        mainThread.Add(() =>
        {
            try
            {
                var result = action();
                if (Application.Current != null)
                    Dispatcher.UIThread.RunJobs();
                done.SetResult(result);
            }
            catch (Exception e) { done.SetException(e); }
        });
        return done.Task.GetAwaiter().GetResult();
    }
}
