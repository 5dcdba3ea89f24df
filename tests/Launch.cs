using System;
using System.IO;
using Xunit;

// The tests share App's static state, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WelreNix.Tests
{
    /// <summary>
    /// Starts the app as the host does, each test run with its own app folder.
    /// </summary>
    public static class Launch
    {
        public static readonly string AppFolder = Path.Combine(Path.GetTempPath(), "WelreNix.Tests." + Guid.NewGuid().ToString("N"));

        public static App NewApp(int dpi = 160)
        {
            Host.Platform.Init(AppFolder);
            App.ScreenDPI = dpi;
            var app = new App();
            app.SendStart();
            return app;
        }
    }
}
