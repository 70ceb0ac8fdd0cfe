/*
 * Runs an interactive B2C sign-in through MSAL and returns the signed-in user's name. Callers may
 * set the redirect override and the parent callback before signing in, since each call builds a
 * new client from their current values.
 */
using Microsoft.Identity.Client;

namespace App.Services;

public static class AuthService
{
    public static string? RedirectUriOverride { get; set; }

    // An Activity on Android.
    public static Func<object>? ParentActivityOrWindowFunc { get; set; }

    // Signs in through the browser and returns the account's user name.
    public static async Task<string> SignInAsync()
    {
        var app = PublicClientApplicationBuilder.Create(B2CConstants.ClientId)
            .WithB2CAuthority(B2CConstants.Authority)
            .WithRedirectUri(RedirectUriOverride ?? B2CConstants.DefaultRedirectUri)
            .Build();
        var result = await app.AcquireTokenInteractive(B2CConstants.Scopes)
            .WithParentActivityOrWindow(ParentActivityOrWindowFunc?.Invoke())
            .ExecuteAsync();
        return result.Account.Username;
    }
}
