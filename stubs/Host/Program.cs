// Stand-in for the platform's start of the app: it does the platform's part and no more.
//   Host [dpi]   dpi: the screen's density, 160 unless given
using System;
using System.IO;
using WelreNix;

namespace Host
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Platform.Init(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "WelreNix"));

            App.ScreenDPI = args.Length > 0 ? int.Parse(args[0]) : 160;

            var app = new App();
            app.SendStart();
            Console.WriteLine($"Shown: {app.MainPage.GetType().Name} \"{app.MainPage.Title}\"");
            app.SendSleep();
        }
    }
}
