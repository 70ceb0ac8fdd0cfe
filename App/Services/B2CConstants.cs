/*
 * Holds the client ID, B2C authority, requested scopes and redirect URIs from which sign-in builds
 * its client and its authorize request.
 */
namespace App.Services;

public static class B2CConstants
{
    public const string ClientId = "00000000-0000-0000-0000-000000000000";
    public const string Authority = "https://universalapp.b2clogin.com/tfp/universalapp.onmicrosoft.com/B2C_1_signupsignin";
    public static readonly string[] Scopes = ["openid", "offline_access"];

    // The scheme and host of MsalActivity's intent filter.
    public const string AndroidRedirectUri = "msal" + ClientId + "://auth";
    public const string DefaultRedirectUri = "http://localhost";
}
