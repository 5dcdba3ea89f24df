/*
 * Checks that a newly launched app opens on the log-in page, with its username entry and error
 * label at font size 20.
 */
using Xamarin.Forms;
using Xunit;

namespace WelreNix.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartAt160DpiShowsTheLogInPageMagnifiedByHundredPercent()
        {
            var app = Launch.NewApp();

            // IsType fails unless MainPage is exactly this type, and returns it already cast for
            // the name lookups below.
            var logIn = Assert.IsType<main_LogIn>(app.MainPage);
            // The base styles give 10 on Android; mdpi's magnifier adds 100 %.
            Assert.Equal(20, logIn.FindByName<Entry>("usernameEntry").FontSize);
            Assert.Equal(20, logIn.FindByName<Label>("error_lbl").FontSize);
        }
    }
}
