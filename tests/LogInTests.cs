/*
 * Drives a fresh app's log-in page through the Launch helpers and checks the outcome on screen and
 * in App's globals. An active user reaches the split menu's landing page in a single MainPage
 * change. Bad credentials and a non-SOAP answer leave the log-in page in place. An empty field is
 * rejected without any service call. The typed user name carries over sleep, relaunch and resume
 * until Log Out.
 */
using System;
using Xamarin.Forms;
using Xunit;
using static WelreNix.Tests.Launch;

namespace WelreNix.Tests
{
    public class LogInTests
    {
        [Fact]
        public void AnActiveUserReachesTheSplitMenuOnTheLandingPageOnce()
        {
            var app = NewApp();
            int shown = 0;
            // Attached before LogIn, so every MainPage change made while logging in is counted;
            // the later check that the count is 1 means the menu replaces the log-in page
            // directly, with no page shown in between.
            app.PropertyChanged += (s, e) => shown += e.PropertyName == "MainPage" ? 1 : 0;
            var menu = LogIn(app);

            Assert.IsType<page_Landing>(menu.Detail);
            Assert.Equal("SALES1", App.glbCurrentUser.userID);
            // The service names the company after UserActive: the user is taken in once, with it.
            Assert.Equal(1, shown);
            Assert.Equal("C100", App.glbCurrentUser.defCompanyCode);
        }

        /// <summary>
        /// All three pairs must end in the same message, so the page never tells a wrong password
        /// apart from an unknown or disabled user.
        /// </summary>
        [Theory]
        [InlineData("sam@dealer.example", "wrong")]
        [InlineData("nobody@dealer.example", "sam-pass")]
        [InlineData("old@dealer.example", "old-pass")]
        public void AWrongPasswordOrAnUnknownOrDisabledUserDoesNotExist(string user, string password)
        {
            var page = (main_LogIn)NewApp().MainPage;
            Type(page, "usernameEntry", user);
            Type(page, "userPWDEntry", password);
            Complete(page, "userPWDEntry");

            // The answer arrives asynchronously, so the error label is polled rather than read at
            // once.
            WaitFor(() => page.FindByName<Label>("error_lbl").Text == "User does not exist");
            // A failed log-in clears both entries, unlike an empty field, which keeps what was
            // typed.
            Assert.Equal("", page.FindByName<Entry>("usernameEntry").Text);
            Assert.Equal("", page.FindByName<Entry>("userPWDEntry").Text);
            Assert.Same(page, App.glbApp.MainPage);
        }

        [Fact]
        public void AnAnswerThatIsNotSoapLeavesTheLogInPageShown()
        {
            var app = NewApp();
            // Only the service path is changed, so a server still answers, but not with the
            // expected SOAP reply.
            App.glbServiceAddress = App.glbServiceAddress.Replace("quoteData.asmx", "missing.asmx");
            var page = app.MainPage;

            Type(page, "usernameEntry", "sam@dealer.example");
            Type(page, "userPWDEntry", "sam-pass");
            Press(page, "Log In");

            // RunUntil returns false when the condition never held within the timeout, so MainPage
            // stayed the log-in page for a full second.
            Assert.False(Host.Platform.MainThread.RunUntil(() => app.MainPage != page, TimeSpan.FromSeconds(1)));
            Assert.Null(App.glbCurrentUser.userActive);
        }

        [Fact]
        public void AnEmptyFieldIsAnInvalidLogInAndCallsNoService()
        {
            var page = (main_LogIn)NewApp().MainPage;
            Type(page, "usernameEntry", "sam@dealer.example");
            Press(page, "Log In");

            Assert.Equal("Invalid Log In", page.FindByName<Label>("error_lbl").Text);
            // Half a second on the main thread gives any service call time to set userActive; it
            // staying null shows no call was made.
            Assert.False(Host.Platform.MainThread.RunUntil(() => App.glbCurrentUser.userActive != null, TimeSpan.FromMilliseconds(500)));
            Assert.Equal("sam@dealer.example", page.FindByName<Entry>("usernameEntry").Text);
        }

        [Fact]
        public void TheUserNameIsFilledAtTheNextLaunchAndOnResume()
        {
            var first = NewApp();
            LogIn(first);
            // After this sleep, the next NewApp starts with the logged-in user name already typed.
            first.SendSleep();

            var next = NewApp();
            var page = (main_LogIn)next.MainPage;
            Assert.Equal("sam@dealer.example", page.FindByName<Entry>("usernameEntry").Text);

            // The entry is cleared first, so the following assertion shows that resume refills it,
            // not only launch.
            Type(page, "usernameEntry", "");
            next.SendResume();
            Assert.Equal("sam@dealer.example", page.FindByName<Entry>("usernameEntry").Text);
        }

        [Fact]
        public void LogOutShowsTheLogInPageAndTheNextLaunchForgetsTheUserName()
        {
            var app = NewApp();
            var logIn = app.MainPage;
            var menu = LogIn(app);

            Press(menu.Master, "Log Out");
            // Log Out returns the same log-in page instance that was shown before the log-in.
            Assert.Same(logIn, app.MainPage);
            app.SendSleep();

            var page = (main_LogIn)NewApp().MainPage;
            Assert.True(string.IsNullOrEmpty(page.FindByName<Entry>("usernameEntry").Text));
        }

        [Fact]
        public void TheMenuButtonsShowTheirTabs()
        {
            var menu = LogIn(NewApp());

            Press(menu.Master, "Inventory");
            Assert.IsType<menu_Inventory>(menu.Detail);
            // The inventory tab starts a load; it is allowed to finish before the next tab is
            // pressed.
            WaitForInventory();
            Press(menu.Master, "My Quotes");
            Assert.IsType<menu_MyQuotes>(menu.Detail);
            Press(menu.Master, "Express Quote");
            Assert.IsType<menu_ExpressQuote>(menu.Detail);
        }
    }
}
