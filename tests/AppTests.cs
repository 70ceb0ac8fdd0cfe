/*
 * Tests the app through Phone's simulated device: start and relaunch, sign-in as a user and with
 * the page closed, tag reads, and writing a tag. All tests run against the app that the static
 * constructor launches, so later tests see whatever activity and screen state earlier ones leave.
 */
using Android.App;
using UniversalApp.Android;
using Xunit;

// Avalonia is set up once a process, so the tests share one start.
public class AppTests
{
    static readonly Activity Started;

    static AppTests() => Started = Phone.Launch(typeof(MainActivity));

    [Fact]
    public void StartShowsMainViewAndSoDoesARelaunch()
    {
        Assert.Contains("Sign in", Phone.Text());
        Assert.Contains("Step 10", File.ReadAllText(Path.Combine(Started.FilesDir!.AbsolutePath, "startup.log")));

        Phone.Destroy();
        Phone.Launch(typeof(MainActivity));
        Assert.Contains("Sign in", Phone.Text());
    }

    [Fact]
    public void SignInShowsTheUserAndAClosedPageTheCancel()
    {
        Phone.Tap(40, 30);
        Assert.Contains("redirect_uri=msal00000000-0000-0000-0000-000000000000%3A%2F%2Fauth", Phone.Page);
        Phone.SignIn("alice");
        Assert.Contains("Signed in as alice", Phone.Text());

        Phone.Tap(40, 30);
        Phone.SignIn(null);
        Assert.Contains("User canceled authentication", Phone.Text());
    }

    [Fact]
    public void TagReadShowsItsTextAndABlankTagIsRead()
    {
        Phone.HoldTag("hello");
        Assert.Contains("Tag read: hello", Phone.Text());
        Phone.HoldTag(null);
        // A blank tag is still reported with no records, so the shown text changes to an empty
        // read.
        Assert.DoesNotContain("Tag read: hello", Phone.Text());
    }

    [Fact]
    public void WriteTagWritesTheNextTagWithoutReadingIt()
    {
        Phone.HoldTag("before");
        Phone.Tap(100, 132);
        Phone.Type("hello world");
        Phone.Tap(50, 175);
        Assert.Equal("hello world", Phone.HoldTag("old"));
        Assert.Contains("Tag written: hello world", Phone.Text());
        // The read text still shows the earlier tag, so the tag used by the write was not also
        // reported as read.
        Assert.Contains("Tag read: before", Phone.Text());
        Phone.HoldTag("again");
        Assert.Contains("Tag read: again", Phone.Text());
    }
}
