// Stand-in for the platform's Forms.Init: the one call that sets Xamarin.Forms up on this host
// before an App is made. The start and the tests share it.
using System.IO;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Host
{
    public static class Platform
    {
        /// <summary>
        /// appFolder holds what the app keeps between launches: its Properties file and its store.
        /// </summary>
        public static void Init(string appFolder)
        {
            Device.PlatformServices = new PlatformServices(Path.Combine(appFolder, "store"));
            Device.Info = new PlatformServices.Screen();
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(new SystemResources());
            DependencyService.RegisterSingleton<IDeserializer>(new PropertiesFile(Path.Combine(appFolder, "properties.json")));
        }
    }
}
