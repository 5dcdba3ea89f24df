// Stand-in for the platform's Forms.Init: the one call that sets Xamarin.Forms up on this host
// before an App is made, on the thread that is to be the app's main thread. The start and the
// tests share it.
using System.IO;
using System.Threading;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Host
{
    public static class Platform
    {
        /// <summary>
        /// The app's main thread, made by the last Init.
        /// </summary>
        public static MainThread MainThread { get; private set; }

        /// <summary>
        /// appFolder holds what the app keeps between launches: its Properties file and its store.
        /// Work that an earlier Init's main thread had queued is dropped.
        /// </summary>
        public static void Init(string appFolder)
        {
            MainThread = new MainThread();
            SynchronizationContext.SetSynchronizationContext(MainThread);
            Device.PlatformServices = new PlatformServices(Path.Combine(appFolder, "store"), MainThread);
            Device.Info = new PlatformServices.Screen();
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(new SystemResources());
            DependencyService.RegisterSingleton<IDeserializer>(new PropertiesFile(Path.Combine(appFolder, "properties.json")));
        }
    }
}
