// Stand-in for MSAL's Android build and the B2C sign-in service, whose page opens in Phone's browser.
using System.Web;
using Android.App;
using Android.Content;

namespace Microsoft.Identity.Client
{
    public class PublicClientApplicationBuilder
    {
        string clientId = "", authority = "", redirectUri = "";

        public static PublicClientApplicationBuilder Create(string clientId) => new() { clientId = clientId };
        public PublicClientApplicationBuilder WithB2CAuthority(string authority) { this.authority = authority; return this; }
        public PublicClientApplicationBuilder WithRedirectUri(string redirectUri) { this.redirectUri = redirectUri; return this; }
        public PublicClientApplication Build() => new(clientId, authority, redirectUri);
    }

    public class PublicClientApplication(string clientId, string authority, string redirectUri)
    {
        public AcquireTokenInteractiveParameterBuilder AcquireTokenInteractive(IEnumerable<string> scopes) =>
            new($"{authority}/oauth2/v2.0/authorize?client_id={clientId}&response_type=code"
                + $"&redirect_uri={Uri.EscapeDataString(redirectUri)}&scope={Uri.EscapeDataString(string.Join(" ", scopes))}");
    }

    public class AcquireTokenInteractiveParameterBuilder(string page)
    {
        object? parent;

        public AcquireTokenInteractiveParameterBuilder WithParentActivityOrWindow(object? parent) { this.parent = parent; return this; }

        public async Task<AuthenticationResult> ExecuteAsync()
        {
            var answer = AuthenticationContinuationHelper.Start();
            ((Activity)parent!).StartActivityForResult(new Intent(Intent.ActionView) { DataString = page }, AuthenticationContinuationHelper.RequestCode);
            var (result, data) = await answer;
            if (result != Result.Ok || data?.DataString == null)
                throw new MsalClientException("authentication_canceled", "User canceled authentication.");
            // Unlike MSAL, no code is redeemed for tokens here; the account name is read straight
            // from the redirect's account query value.
            return new AuthenticationResult(new Account(HttpUtility.ParseQueryString(new Uri(data.DataString).Query)["account"] ?? ""));
        }
    }

    public record AuthenticationResult(Account Account);

    public record Account(string Username);

    public class MsalClientException(string errorCode, string message) : Exception($"{errorCode}: {message}");

    /// <summary>
    /// Empty in this stub, whereas in MSAL this activity receives the browser's redirect.
    /// </summary>
    public class BrowserTabActivity : Activity { }

    public static class AuthenticationContinuationHelper
    {
        internal const int RequestCode = 1001;
        static TaskCompletionSource<(Result, Intent?)>? pending;

        internal static Task<(Result, Intent?)> Start() => (pending = new()).Task;

        public static void SetAuthenticationContinuationEventArgs(int requestCode, Result resultCode, Intent? data)
        {
            if (requestCode == RequestCode)
                pending?.TrySetResult((resultCode, data));
        }
    }
}
