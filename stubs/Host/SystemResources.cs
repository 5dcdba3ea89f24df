// Stand-in for the platform's system resources (its Device.Styles); the app uses none of them.
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Host
{
    public class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }
}
