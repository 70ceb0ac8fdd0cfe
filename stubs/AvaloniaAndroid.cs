// Stand-in for Avalonia.Android: Avalonia.Headless with Skia, the view in a 360x640 window.
using Android.Content;
using Android.Views;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Headless;

namespace Avalonia.Android
{
    public class AvaloniaView : View
    {
        public AvaloniaView(Context context) { }

        internal Window Window { get; } = new() { Width = 360, Height = 640 };

        public object? Content
        {
            get => Window.Content;
            set { Window.Content = value; Window.Show(); }
        }
    }

    class SingleViewLifetime : ISingleViewApplicationLifetime
    {
        public Control? MainView { get; set; }
    }

    public class AndroidPlatformOptions
    {
        /// <summary>
        /// Unlike in Avalonia.Android, these modes choose nothing here, because UseAndroid always
        /// renders with Skia headlessly.
        /// </summary>
        public IReadOnlyList<AndroidRenderingMode> RenderingMode { get; set; } = [];
    }

    public enum AndroidRenderingMode { Software }

    public static class AndroidApplicationExtensions
    {
        public static AppBuilder UseAndroid(this AppBuilder builder) =>
            builder.UseSkia().UseHeadless(new AvaloniaHeadlessPlatformOptions { UseHeadlessDrawing = false });
    }
}

namespace Avalonia.WebView.Android
{
    // Stand-in for Avalonia.WebView.Android: the app shows no web view.
    public static class AppBuilderExtensions
    {
        public static AppBuilder UseAndroidWebView(this AppBuilder builder) => builder;
    }
}
