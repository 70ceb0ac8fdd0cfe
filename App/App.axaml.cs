/*
 * Loads the application's XAML, then, under a single-view lifetime, makes a new MainView the app's
 * only view before framework start-up finishes.
 */
using Avalonia;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Markup.Xaml;
using App.Views;

namespace App;

public partial class App : Application
{
    public override void Initialize() => AvaloniaXamlLoader.Load(this);

    public override void OnFrameworkInitializationCompleted()
    {
        if (ApplicationLifetime is ISingleViewApplicationLifetime singleView)
            singleView.MainView = new MainView();
        base.OnFrameworkInitializationCompleted();
    }
}
