/*
 * Holds the app's NFC service, which stays null until a platform sets one.
 */
namespace App.Services.DeviceServices;

public static class DeviceServiceLocator
{
    public static INfcService? Nfc { get; set; }
}
