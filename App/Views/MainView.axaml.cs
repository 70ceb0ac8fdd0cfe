/*
 * Code-behind for the main view: it shows the text of each tag read, runs sign-in and writes the
 * typed text to the next tag. Each outcome or exception message goes into a text block.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using App.Services;
using App.Services.DeviceServices;

namespace App.Views;

public partial class MainView : UserControl
{
    public MainView()
    {
        InitializeComponent();
        // Without a registered NFC service, tag reads are never shown.
        if (DeviceServiceLocator.Nfc != null)
            DeviceServiceLocator.Nfc.TagRead += (_, text) => TagText.Text = "Tag read: " + text;
    }

    async void OnSignIn(object? sender, RoutedEventArgs e)
    {
        try
        {
            SignInResult.Text = "Signed in as " + await AuthService.SignInAsync();
        }
        catch (Exception ex)
        {
            SignInResult.Text = "Sign-in failed: " + ex.Message;
        }
    }

    async void OnWriteTag(object? sender, RoutedEventArgs e)
    {
        WriteResult.Text = "Hold a tag to write it";
        try
        {
            // Null text is written as an empty string. A missing NFC service throws here and shows
            // as a write failure.
            await DeviceServiceLocator.Nfc!.WriteTextAsync(WriteText.Text ?? "");
            WriteResult.Text = "Tag written: " + WriteText.Text;
        }
        catch (Exception ex)
        {
            WriteResult.Text = "Write failed: " + ex.Message;
        }
    }
}
