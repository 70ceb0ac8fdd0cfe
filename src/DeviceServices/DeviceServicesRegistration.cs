/*
 * Registers the plugin-based NFC service unless one is already registered.
 */
using App.Services.DeviceServices;

namespace UniversalApp.DeviceServices;

public static class DeviceServicesRegistration
{
    public static void Register() => DeviceServiceLocator.Nfc ??= new PluginNfcService();
}
