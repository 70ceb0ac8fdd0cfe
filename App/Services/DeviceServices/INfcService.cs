namespace App.Services.DeviceServices;

public interface INfcService
{
    event EventHandler<string>? TagRead;

    // Completes once the next tag held to the device holds the text.
    Task WriteTextAsync(string text);
}
