/*
 * The Android launcher activity starts the Avalonia UI inside a single-view lifetime, wires the
 * sign-in and NFC hooks, and forwards Android callbacks (resume, new intents, permission results,
 * activity results) to MAUI Essentials, the NFC plugin and MSAL. OnCreate records each startup
 * step in a StringBuilder. On a failure it replaces the screen with that text through ShowError.
 * The static CurrentActivity is shared with the sign-in parent hook: OnCreate and OnResume set it,
 * and OnDestroy clears it only while it still points at this instance. Avalonia is configured only
 * when no Application exists yet, so a recreated activity reuses the existing lifetime and its
 * MainView.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Avalonia;
using Avalonia.Android;
using Avalonia.WebView.Android;

namespace UniversalApp.Android;

/// <summary>
/// The NFC filters let NDEF and tag discoveries launch or reach this activity. Orientation,
/// screen-size and UI-mode changes are handled in place, so they do not recreate the activity or
/// rerun OnCreate.
/// </summary>
[Activity(
    Label = "@string/app_name",
    Theme = "@android:style/Theme.Material.Light.NoActionBar",
    MainLauncher = true,
    ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.UiMode)]
[global::Android.App.IntentFilter(
    new[] { global::Android.Nfc.NfcAdapter.ActionNdefDiscovered, global::Android.Nfc.NfcAdapter.ActionTagDiscovered },
    Categories = new[] { global::Android.Content.Intent.CategoryDefault })]
public class MainActivity : Activity
{
    /// <summary>
    /// Current Android Activity instance — used by AuthService for MSAL parent.
    /// Updated in OnCreate and OnResume.
    /// </summary>
    public static Activity? CurrentActivity { get; private set; }

    // Kept so that OnDestroy can detach the Avalonia content from this view.
    private AvaloniaView? _avaloniaView;

    // Appends auth diagnostics to a local log file.
    private static void LogAuth(string message)
    {
        // Every failure here is swallowed, so diagnostic logging cannot break a lifecycle
        // callback.
        try
        {
            var dir = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), "UniversalApp");
            System.IO.Directory.CreateDirectory(dir);
            // Each entry is one line with a UTC timestamp in round-trip ("O") format, then the
            // message.
            var line = $"[{System.DateTime.UtcNow:O}] {message}{System.Environment.NewLine}";
            System.IO.File.AppendAllText(System.IO.Path.Combine(dir, "auth-debug.log"), line);
        }
        catch { }
    }

    protected override void OnCreate(Bundle? savedInstanceState)
    {
        base.OnCreate(savedInstanceState);

        // Set before the parent hook is assigned, so the hook's lambda finds this activity from
        // the start.
        CurrentActivity = this;

        // Initialise MAUI Essentials with the current Activity.
        Microsoft.Maui.ApplicationModel.Platform.Init(this, savedInstanceState);

        // The NFC plugin needs the Activity reference; initialisation failures are ignored.
        try
        {
            Plugin.NFC.CrossNFC.Init(this);
        }
        catch (System.Exception)
        {
        }

        // Register the platform device services with the shared service locator.
        try
        {
            // If registration throws, startup still continues, and OnNewIntent then sees whatever
            // DeviceServiceLocator.Nfc already holds.
            UniversalApp.DeviceServices.DeviceServicesRegistration.Register();
        }
        catch (System.Exception)
        {
        }

        // Use the Android redirect URI for MSAL sign-in.
        App.Services.AuthService.RedirectUriOverride = App.Services.B2CConstants.AndroidRedirectUri;

        // Give MSAL the current Activity as parent for interactive sign-in.
        App.Services.AuthService.ParentActivityOrWindowFunc = () => CurrentActivity ?? this;
        LogAuth("MainActivity.OnCreate: CurrentActivity=" + (CurrentActivity?.GetType().FullName ?? "NULL"));

        // Collects progress lines on success too; it becomes the on-screen text on a failure and
        // the startup.log contents.
        var errors = new System.Text.StringBuilder();

        try
        {
            errors.AppendLine("Step 1: Creating SingleViewLifetime via reflection...");

            var avAssembly = typeof(AvaloniaView).Assembly;
            // The lifetime type is found by name at runtime. If it is absent, every type in the
            // assembly is listed on screen and startup stops before any Avalonia setup.
            var slType = avAssembly.GetType("Avalonia.Android.SingleViewLifetime");
            if (slType == null)
            {
                errors.AppendLine("SingleViewLifetime NOT FOUND. Types in Avalonia.Android:");
                foreach (var t in avAssembly.GetTypes())
                    errors.AppendLine($"  {t.FullName ?? t.Name}");
                ShowError(errors.ToString());
                return;
            }

            // A relaunch reuses the running application's lifetime. Otherwise one is built with
            // the parameterless constructor, and the cast in the setup chain assumes it is an
            // IApplicationLifetime.
            var lifetime = Avalonia.Application.Current?.ApplicationLifetime ?? System.Activator.CreateInstance(slType)!;
            errors.AppendLine("Step 2: SingleViewLifetime created OK");

            // Step 2b: Diagnostic — inspect MainView type and XAML compilation
            errors.AppendLine("Step 2b: Checking MainView XAML compilation...");
            // The checks from here to Step 3 only add text to the log and never change the control
            // flow.
            var mainViewType = typeof(global::App.Views.MainView);
            errors.AppendLine($"  MainView type: {mainViewType.FullName}");
            errors.AppendLine($"  Assembly: {mainViewType.Assembly.GetName().Name} ({mainViewType.Assembly.GetName().Version})");
            errors.AppendLine($"  Assembly location: {mainViewType.Assembly.Location}");
            var staticMethods = mainViewType.GetMethods(
                System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
            errors.AppendLine($"  Static methods ({staticMethods.Length}):");
            foreach (var m in staticMethods)
                errors.AppendLine($"    {m.Name}({string.Join(", ", System.Array.ConvertAll(m.GetParameters(), p => p.ParameterType.Name))})");
            // The lookup uses this exact name, and only whether it was found is reported.
            var populateMethod = mainViewType.GetMethod("!XamlIlPopulate",
                System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
            errors.AppendLine($"  !XamlIlPopulate: {(populateMethod != null ? "FOUND" : "NOT FOUND")}");
            var nestedTypes = mainViewType.GetNestedTypes(
                System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
            errors.AppendLine($"  Nested types ({nestedTypes.Length}):");
            foreach (var nt in nestedTypes)
                errors.AppendLine($"    {nt.Name}");
            var resources = mainViewType.Assembly.GetManifestResourceNames();
            errors.AppendLine($"  Manifest resources ({resources.Length}):");
            foreach (var r in resources)
                errors.AppendLine($"    {r}");
            // Also check the compiled XAML loader type in the same assembly
            try
            {
                // The inner try turns a reflection error here into a log line instead of aborting
                // startup.
                var xamlLoaderType = mainViewType.Assembly.GetType("CompiledAvaloniaXaml.!XamlLoader");
                errors.AppendLine($"  CompiledAvaloniaXaml.!XamlLoader: {(xamlLoaderType != null ? "FOUND" : "NOT FOUND")}");
                if (xamlLoaderType != null)
                {
                    foreach (var m in xamlLoaderType.GetMethods(
                        System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
                        errors.AppendLine($"    {m.Name}({string.Join(", ", System.Array.ConvertAll(m.GetParameters(), p => p.ParameterType.Name))})");
                }
            }
            catch (System.Exception ex)
            {
                errors.AppendLine($"  Error checking XamlLoader: {ex.Message}");
            }

            errors.AppendLine("Step 3: Building Avalonia app...");

            // A setup failure is handled here. The log is shown on screen and OnCreate returns
            // without writing startup.log.
            try
            {
                // Avalonia is set up once a process; a relaunch reuses it.
                // Software rendering is forced, so no GPU surface is used for drawing.
                if (Avalonia.Application.Current == null) AppBuilder.Configure<global::App.App>()
                    .UseAndroid()
                    .WithInterFont()
                    .With(new AndroidPlatformOptions
                    {
                        RenderingMode = new[] { AndroidRenderingMode.Software }
                    })
                    .LogToTrace()
                    .UseAndroidWebView()
                    .SetupWithLifetime((Avalonia.Controls.ApplicationLifetimes.IApplicationLifetime)lifetime);

                errors.AppendLine("Step 4: SetupWithLifetime completed OK");
            }
            catch (System.Exception setupEx)
            {
                errors.AppendLine($"Step 4: SetupWithLifetime FAILED:\n{setupEx}");
                ShowError(errors.ToString());
                return;
            }

            // A null Application here logs "NULL" and a styles count of 0 rather than failing.
            var app = Avalonia.Application.Current;
            errors.AppendLine($"Step 5: Application.Current = {(app == null ? "NULL" : app.GetType().FullName)}");
            errors.AppendLine($"  Styles count: {app?.Styles.Count ?? 0}");

            // If the lifetime is not single-view, mainView stays null and Step 9 shows the log
            // instead of the UI.
            var singleView = lifetime as Avalonia.Controls.ApplicationLifetimes.ISingleViewApplicationLifetime;
            var mainView = singleView?.MainView;
            errors.AppendLine($"Step 6: MainView = {(mainView == null ? "NULL" : mainView.GetType().FullName)}");

            errors.AppendLine("Step 7: Creating AvaloniaView...");
            // Stored in the field before mainView is checked, so OnDestroy can clear its content
            // even after ShowError has replaced the screen.
            var avaloniaView = _avaloniaView = new AvaloniaView(this);
            errors.AppendLine("Step 8: AvaloniaView created OK");

            if (mainView != null)
            {
                // A MainView reused from an earlier activity can only be attached after that
                // activity's view has released it in OnDestroy.
                avaloniaView.Content = mainView;
                errors.AppendLine("Step 9: Content set OK");
            }
            else
            {
                errors.AppendLine("Step 9: SKIPPED — MainView is null, showing log");
                ShowError(errors.ToString());
                return;
            }

            SetContentView(avaloniaView);
            errors.AppendLine("Step 10: SetContentView OK — app should be visible");

            try
            {
                // The app-specific external files directory is preferred, with the internal
                // FilesDir as fallback. WriteAllText overwrites the log on each launch.
                var logDir = GetExternalFilesDir(null)?.AbsolutePath ?? FilesDir!.AbsolutePath;
                System.IO.File.WriteAllText(System.IO.Path.Combine(logDir, "startup.log"), errors.ToString());
            }
            catch { }
        }
        catch (System.Exception ex)
        {
            // Catches anything thrown outside the inner tries, shows the log, and still tries to
            // write startup.log.
            errors.AppendLine($"\nEXCEPTION: {ex}");
            ShowError(errors.ToString());

            try
            {
                var logDir = GetExternalFilesDir(null)?.AbsolutePath ?? FilesDir!.AbsolutePath;
                System.IO.File.WriteAllText(System.IO.Path.Combine(logDir, "startup.log"), errors.ToString());
            }
            catch { }
        }
    }

    protected override void OnResume()
    {
        base.OnResume();
        CurrentActivity = this;
        // Re-arm the parent hook so sign-in always uses the current Activity.
        App.Services.AuthService.ParentActivityOrWindowFunc = () => CurrentActivity ?? this;
        LogAuth("MainActivity.OnResume: CurrentActivity=" + (CurrentActivity?.GetType().FullName ?? "NULL"));
        // Plugin errors are ignored so that resuming is never interrupted.
        try { Plugin.NFC.CrossNFC.OnResume(); } catch { }
    }

    // Tag intents for this running activity arrive here. They go to the pending write only when
    // the locator holds the plugin service and a write is waiting. If TryWriteFromIntent returns
    // false, the intent falls through to the plugin.
    protected override void OnNewIntent(global::Android.Content.Intent? intent)
    {
        base.OnNewIntent(intent);
        // If an NFC write is pending, route the incoming intent to it before the plugin sees it.
        if (App.Services.DeviceServices.DeviceServiceLocator.Nfc is UniversalApp.DeviceServices.PluginNfcService plugin
            && plugin.HasPendingWrite
            && plugin.TryWriteFromIntent(intent))
        {
            return;
        }

        // Plugin errors are ignored, as in OnResume.
        try { Plugin.NFC.CrossNFC.OnNewIntent(intent); } catch { }
    }

    public override void OnRequestPermissionsResult(int requestCode, string[] permissions, global::Android.Content.PM.Permission[] grantResults)
    {
        // MAUI Essentials gets the permission results first, so its pending permission requests
        // can complete before base handling.
        Microsoft.Maui.ApplicationModel.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
    }

    protected override void OnActivityResult(int requestCode, global::Android.App.Result resultCode, global::Android.Content.Intent? data)
    {
        base.OnActivityResult(requestCode, resultCode, data);
        try
        {
            LogAuth($"MainActivity.OnActivityResult: requestCode={requestCode}, resultCode={resultCode}, hasData={data != null}");
            // Hands the browser or broker result to MSAL so a waiting interactive sign-in can
            // finish. Exceptions are logged and rethrown, so they still surface to Android.
            Microsoft.Identity.Client.AuthenticationContinuationHelper.SetAuthenticationContinuationEventArgs(requestCode, resultCode, data);
        }
        catch (System.Exception ex)
        {
            LogAuth($"MainActivity.OnActivityResult EXCEPTION: {ex}");
            throw;
        }
    }

    protected override void OnDestroy()
    {
        // The reference check leaves CurrentActivity alone if a newer activity has already
        // replaced it.
        if (ReferenceEquals(CurrentActivity, this))
            CurrentActivity = null;
        // Clear the parent hook only when no Activity remains current.
        if (App.Services.AuthService.ParentActivityOrWindowFunc != null && CurrentActivity == null)
            App.Services.AuthService.ParentActivityOrWindowFunc = null;
        LogAuth("MainActivity.OnDestroy");
        // Frees the MainView for a relaunch.
        _avaloniaView?.Content = null;
        // Content is detached before base teardown.
        base.OnDestroy();
    }

    // Replaces the whole content with a scrollable plain-text view, so a startup log of any length
    // stays readable. Padding is given in pixels.
    private void ShowError(string message)
    {
        var scrollView = new global::Android.Widget.ScrollView(this);
        var textView = new global::Android.Widget.TextView(this)
        {
            Text = message,
            TextSize = 11f
        };
        textView.SetPadding(24, 24, 24, 24);
        scrollView.AddView(textView);
        SetContentView(scrollView);
    }
}
