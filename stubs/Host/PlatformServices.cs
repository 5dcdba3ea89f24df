// Stand-in for the platform services that a Xamarin.Forms platform (Android, iOS, ...) gives
// Device.PlatformServices. No renderer: it runs actions on the app's main thread, ticks animations
// on a timer and keeps the app's store in a folder; what Xamarin.Forms never calls here is not supported.
using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Host
{
    public class PlatformServices : IPlatformServices
    {
        readonly string storeFolder;
        readonly MainThread mainThread;

        public PlatformServices(string storeFolder, MainThread mainThread)
        {
            this.storeFolder = storeFolder;
            this.mainThread = mainThread;
        }

        public string RuntimePlatform => Device.Android;

        public bool IsInvokeRequired => !mainThread.IsCurrent;

        /// <summary>
        /// Always Light in this stub, where Android reports the system's current day or night
        /// theme.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action)
        {
            if (IsInvokeRequired)
                mainThread.Post(_ => action(), null);
            else
                action();
        }

        public Ticker CreateTicker() => new TimerTicker();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            // The sizes are fixed here and targetElementType and useOldSizes are ignored, where
            // Android picks each size by the element's type and the old-sizes flag.
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 12;
                case NamedSize.Medium: return 16;
                case NamedSize.Large: return 20;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            using (var client = new System.Net.Http.HttpClient())
            {
                return new MemoryStream(await client.GetByteArrayAsync(uri, cancellationToken));
            }
        }

        public IIsolatedStorageFile GetUserStoreForApplication() => new FolderStore(storeFolder);

        /// <summary>
        /// Throws in this stub, where Android hands the URI to another app such as a browser.
        /// </summary>
        public void OpenUriAction(Uri uri) => throw new NotSupportedException("No browser on this host");

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            // One call at a time: the next is timed once this one has run on the main thread.
            timer = new Timer(_ => Device.BeginInvokeOnMainThread(() =>
            {
                if (callback())
                    timer.Change(interval, Timeout.InfiniteTimeSpan);
                else
                    timer.Dispose();
            }), null, interval, Timeout.InfiniteTimeSpan);
        }

        public void QuitApplication() => Environment.Exit(0);

        /// <summary>
        /// Every view measures as zero here, where a real platform asks the native control for its
        /// size.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(Size.Zero);

        // Signals the animations on the main thread every 16 ms while any are running.
        class TimerTicker : Ticker
        {
            readonly Timer timer;

            public TimerTicker()
            {
                timer = new Timer(_ => Device.BeginInvokeOnMainThread(() => SendSignals()), null, Timeout.Infinite, Timeout.Infinite);
            }

            protected override void EnableTimer() => timer.Change(0, 16);

            protected override void DisableTimer() => timer.Change(Timeout.Infinite, Timeout.Infinite);
        }

        // A phone's screen, upright: 360 by 640 units at 160 dpi.
        public class Screen : DeviceInfo
        {
            public override Size PixelScreenSize => new Size(360, 640);

            public override Size ScaledScreenSize => PixelScreenSize;

            public override double ScalingFactor => 1;
        }

        // The application's own store: files under one folder.
        class FolderStore : IIsolatedStorageFile
        {
            readonly string root;

            public FolderStore(string root)
            {
                this.root = root;
            }

            string PathOf(string path) => Path.Combine(root, path);

            public Task CreateDirectoryAsync(string path)
            {
                Directory.CreateDirectory(PathOf(path));
                return Task.CompletedTask;
            }

            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(PathOf(path)));

            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(PathOf(path)));

            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTime(PathOf(path))));

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(new FileStream(PathOf(path), mode, access, share));
        }
    }
}
