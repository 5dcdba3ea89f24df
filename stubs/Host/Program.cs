// Stand-in for the platform's start of the app: it does the platform's part and no more.
//   Host [dpi] [service]   dpi: the screen's density, 160 unless given
//                          service: the dealer service's address, the stand-in's on this machine unless given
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
            App.glbServiceAddress = args.Length > 1 ? args[1] : "http://127.0.0.1:8080/quoteData.asmx";

            var app = new App();
            app.SendStart();
            Console.WriteLine($"Shown: {app.MainPage.GetType().Name} \"{app.MainPage.Title}\"");
            app.SendSleep();
        }
    }
}
