using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using QuoteService;
using Xamarin.Forms;
using Xunit;

// The tests share App's static state, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WelreNix.Tests
{
    /// <summary>
    /// Starts the app as the host does, against the stand-in service on a free loopback port, and
    /// drives its pages as a user would.
    /// </summary>
    public static class Launch
    {
        public static readonly string AppFolder = Path.Combine(Path.GetTempPath(), "WelreNix.Tests." + Guid.NewGuid().ToString("N"));

        static readonly Lazy<QuoteServer> Service = new Lazy<QuoteServer>(() =>
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return new QuoteServer(Path.Combine(AppContext.BaseDirectory, "quoteData.xml"), port);
        });

        /// <summary>
        /// A launch in a new process: the app's static state starts empty, its Properties file stays.
        /// </summary>
        public static App NewApp()
        {
            foreach (var field in typeof(App).Assembly.GetTypes().SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)))
            {
                if (!field.IsLiteral && !field.IsInitOnly && !field.DeclaringType.IsGenericTypeDefinition)
                    field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
            }
            Host.Platform.Init(AppFolder);
            App.ScreenDPI = 160;
            App.glbServiceAddress = Service.Value.Address;
            var app = new App();
            app.SendStart();
            return app;
        }

        /// <summary>
        /// Logs in as the given user through the log-in page and waits for the split menu.
        /// </summary>
        public static test_splitViewMenu LogIn(App app, string user = "sam@dealer.example", string password = "sam-pass")
        {
            var page = (main_LogIn)app.MainPage;
            Type(page, "usernameEntry", user);
            Type(page, "userPWDEntry", password);
            Press(page, "Log In");
            WaitFor(() => app.MainPage is test_splitViewMenu);
            return (test_splitViewMenu)app.MainPage;
        }

        /// <summary>
        /// Launches, logs in and presses that button of the split menu.
        /// </summary>
        public static test_splitViewMenu Open(string menuButton)
        {
            var menu = LogIn(NewApp());
            Press(menu.Master, menuButton);
            return menu;
        }

        /// <summary>
        /// Waits for the inventory page's first list from the service.
        /// </summary>
        public static void WaitForInventory() => WaitFor(() => App.glbInventoryPage.inventoryListView?.ItemsSource != null);

        public static void Type(Element page, string entry, string text) => page.FindByName<Entry>(entry).Text = text;

        public static void Complete(Element page, string entry) => page.FindByName<Entry>(entry).SendCompleted();

        /// <summary>
        /// Focuses the entry, types into it and leaves it, as the platform tells it.
        /// </summary>
        public static void Leave(Element page, string entry, string text)
        {
            var field = page.FindByName<Entry>(entry);
            ((IElementController)field).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
            field.Text = text;
            ((IElementController)field).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
        }

        /// <summary>
        /// Presses the button with that text, or of that name, on the page.
        /// </summary>
        public static void Press(Element page, string button)
        {
            var found = page.FindByName<Button>(button) ?? All<Button>(page).Single(b => b.Text == button);
            ((IButtonController)found).SendClicked();
        }

        /// <summary>
        /// The elements of that type on the page, or under any element.
        /// </summary>
        public static IEnumerable<T> All<T>(Element element)
        {
            if (element is T found)
                yield return found;
            foreach (var child in ((IElementController)element).LogicalChildren)
                foreach (var inner in All<T>(child))
                    yield return inner;
        }

        /// <summary>
        /// Runs the app's main thread up to ten seconds, until the page shows what a call to the service brings.
        /// </summary>
        public static void WaitFor(Func<bool> shown) =>
            Assert.True(Host.Platform.MainThread.RunUntil(shown, TimeSpan.FromSeconds(10)), "the page did not show it in time");
    }
}
