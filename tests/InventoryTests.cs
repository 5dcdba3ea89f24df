using System.Linq;
using Xamarin.Forms;
using Xunit;
using static WelreNix.Tests.Launch;

namespace WelreNix.Tests
{
    public class InventoryTests
    {
        /// <summary>
        /// Each call resets App's static state through NewApp, so no test sees another's pages. The
        /// menu is handed out for tests that check which menu is shown.
        /// </summary>
        static page_Inventory OpenInventory(out test_splitViewMenu menu)
        {
            menu = Open("Inventory");
            WaitForInventory();
            return App.glbInventoryPage;
        }

        /// <summary>
        /// Reads the list's current items; Cast throws on a null ItemsSource, so call this only
        /// after a wait.
        /// </summary>
        static vehicleInfo[] Shown(page_Inventory page) => page.inventoryListView.ItemsSource.Cast<vehicleInfo>().ToArray();

        /// <summary>
        /// Paging and searching answer asynchronously, so this runs the main thread until the first
        /// row carries the expected stock number. The is-pattern keeps a null ItemsSource from
        /// throwing while the reply is pending.
        /// </summary>
        static void WaitForFirst(page_Inventory page, string stockNumber) =>
            WaitFor(() => page.inventoryListView.ItemsSource is System.Collections.IEnumerable shown && shown.Cast<vehicleInfo>().FirstOrDefault()?.StockNum == stockNumber);

        [Fact]
        public void BrowseListsTenVehiclesAPageWithPriceShortDescriptionAndStockNumber()
        {
            var page = OpenInventory(out _);
            var prevBtn = page.FindByName<Button>("prevBtn");

            // Ten rows on the first page and three after Next means thirteen vehicles for the
            // user's company, A1001 to A1013.
            Assert.Equal(10, Shown(page).Length);
            // TemplatedItems builds the cell from the list's item template, so its labels can be
            // read without a renderer. The short description is expected at exactly 40 characters.
            var cell = (ViewCell)page.inventoryListView.TemplatedItems[0];
            var texts = All<Label>(cell.View).Select(l => l.Text).ToArray();
            Assert.Contains("$ 18500.00", texts);
            Assert.Contains("2019 HONDA CIVIC LX SEDAN 4-DOOR AUTOMAT", texts);
            Assert.Contains("A1001", texts);

            Press(page, "nextBtn");
            WaitForFirst(page, "A1011");
            Assert.Equal(3, Shown(page).Length);
            // The previous button is hidden by opacity, not by IsVisible: 1 on the second page, 0
            // on the first.
            Assert.Equal(1, prevBtn.Opacity);

            Press(page, "prevBtn");
            WaitForFirst(page, "A1001");
            // Going back must also bring App's shared page counter down to 1.
            Assert.Equal(1, App.glbInventoryPageNumber);
            Assert.Equal(0, prevBtn.Opacity);

            Press(page, "nextBtn");
            WaitForFirst(page, "A1011");
            // Back To Start is the restart button's text while no search is active, and it returns
            // to the first page.
            Press(page, "Back To Start");
            WaitForFirst(page, "A1001");
            Assert.Equal(10, Shown(page).Length);
        }

        [Fact]
        public void SearchListsMatchesOrSaysNoneAndClearSearchReloadsTheInventory()
        {
            var page = OpenInventory(out _);

            Type(page, "searchBar", "civic");
            // Typing alone starts nothing; the search runs on Completed. The restart button
            // switches to Clear Search at once, before the reply arrives.
            Complete(page, "searchBar");
            Assert.Equal("Clear Search", page.FindByName<Button>("restartBtn").Text);
            WaitFor(() => Shown(page).Length == 2);
            // civic matches only these two vehicles through the server's case-insensitive search
            // over several fields.
            Assert.Equal(new[] { "A1001", "A1013" }, Shown(page).Select(v => v.StockNum));

            Type(page, "searchBar", "no such car");
            // The Search button is a second way to run the same search.
            Press(page, "Search");
            var display = page.FindByName<StackLayout>("mainDisplay");
            // With no match, the list inside mainDisplay is replaced by a label, so the wait is on
            // the type of the first child.
            WaitFor(() => display.Children.FirstOrDefault() is Label);
            Assert.Equal("No Search Results Found", ((Label)display.Children[0]).Text);

            Press(page, "Clear Search");
            WaitFor(() => display.Children.FirstOrDefault() is ListView);
            WaitForFirst(page, "A1001");
            Assert.Equal(10, Shown(page).Length);
            Assert.Equal("Back To Start", page.FindByName<Button>("restartBtn").Text);
        }

        [Fact]
        public void PickingARowFillsTheDetailsAndItsPhotosWhichZoomAndClose()
        {
            var page = OpenInventory(out _);
            var details = App.glbVehicleDetailsPage;
            var carousel = details.FindByName<StackLayout>("imageCarousel");

            // NotifyRowTapped raises the tap as a user would. The labels below are filled before
            // any wait; only the photos come later from the service.
            page.inventoryListView.NotifyRowTapped(2);

            Assert.Same(details, App.glbInventoryMenu.CurrentPage);
            Assert.True(details.IsVisible);
            Assert.Equal("A1003", details.FindByName<Label>("lbl_stockNum").Text);
            Assert.Equal("1FMCU9GD5JUA00003", details.FindByName<Label>("lbl_VIN").Text);
            // The expected price uses the running culture's currency format, so the assertion
            // holds in any locale.
            Assert.Equal(string.Format("{0:C2}", 16750m), details.FindByName<Label>("lbl_listPrice").Text);
            Assert.Equal("72500", details.FindByName<Label>("lbl_odo").Text);
            Assert.Equal("KM", details.FindByName<Label>("lbl_odoType").Text);
            Assert.Equal("Red", details.FindByName<Label>("lbl_extColor").Text);
            Assert.Equal("Black", details.FindByName<Label>("lbl_intColor").Text);
            Assert.Equal("No accidents declared", details.FindByName<Label>("lbl_declarations").Text);
            Assert.StartsWith("2018 FORD ESCAPE", details.FindByName<Label>("lbl_fullDesc").Text);
            WaitFor(() => carousel.Children.Count == 3);

            var photo = (Image)carousel.Children[1];
            ((TapGestureRecognizer)photo.GestureRecognizers[0]).SendTapped(photo);
            var full = (StackLayout)details.Content;
            var big = full.Children[2];
            Assert.Equal(((UriImageSource)photo.Source).Uri, ((UriImageSource)((Image)big).Source).Uri);
            // Each Zoom press steps the scale through 1.5, 2 and 2.5, then wraps back to 1.
            foreach (var scale in new[] { 1.5, 2, 2.5, 1 })
            {
                Press(details, "Zoom");
                Assert.Equal(scale, big.Scale);
            }
            // Close must put mainStack back as the page content.
            Press(details, "Close");
            Assert.Same(details.FindByName<StackLayout>("mainStack"), details.Content);

            page.inventoryListView.NotifyRowTapped(4);
            // A vehicle with no photos still gets one carousel entry: the img_null.png
            // placeholder.
            WaitFor(() => carousel.Children.Count == 1);
            Assert.Equal("img_null.png", ((FileImageSource)((Image)carousel.Children[0]).Source).File);
        }

        /// <summary>
        /// Finds the quote image: the only image in the row's cell with a tap gesture. Single fails
        /// the test if the template has none or several.
        /// </summary>
        static void TapQuoteImage(page_Inventory page, int row)
        {
            var cell = (ViewCell)page.inventoryListView.TemplatedItems[row];
            var image = All<Image>(cell.View).Single(i => i.GestureRecognizers.Count == 1);
            ((TapGestureRecognizer)image.GestureRecognizers[0]).SendTapped(image);
        }

        [Fact]
        public void TheQuoteImageOrBeginQuoteOpensANewQuoteUnlessTheVehicleIsOnHold()
        {
            var page = OpenInventory(out var menu);

            // The vehicle in row 3 is on hold. Neither its quote image nor its details button,
            // which reads On Hold, may leave the inventory menu.
            TapQuoteImage(page, 3);
            page.inventoryListView.NotifyRowTapped(3);
            WaitFor(() => App.glbVehicleDetailsPage.FindByName<StackLayout>("imageCarousel").Children.Count == 1);
            Assert.Equal("On Hold", App.glbVehicleDetailsPage.FindByName<Button>("quoteBtn").Text);
            Press(App.glbVehicleDetailsPage, "quoteBtn");
            Assert.Same(App.glbInventoryMenu, menu.Detail);

            TapQuoteImage(page, 1);
            // A quote image on an available vehicle switches the split menu's detail to the
            // Express Quote tabs. It fills the stock number, list price and net cost, and the net
            // cost starts equal to the list price.
            Assert.Same(App.glbExpressQuoteMenu, menu.Detail);
            Assert.Same(App.glbNewQuotePage, App.glbExpressQuoteMenu.CurrentPage);
            Assert.Equal("A1002", App.glbNewQuotePage.FindByName<Entry>("stockNumberEntry").Text);
            Assert.Equal("19995.00", App.glbNewQuotePage.FindByName<Entry>("listPriceEntry").Text);
            Assert.Equal("19995.00", App.glbNewQuotePage.FindByName<Entry>("netCostEntry").Text);

            // Pressing Inventory in the master brings the inventory back before the second route
            // to a quote is tried.
            Press(menu.Master, "Inventory");
            page.inventoryListView.NotifyRowTapped(2);
            WaitFor(() => App.glbVehicleDetailsPage.FindByName<StackLayout>("imageCarousel").Children.Count == 3);
            // Begin Quote on the details page fills the same entries from the vehicle picked
            // there.
            Press(App.glbVehicleDetailsPage, "Begin Quote");
            Assert.Same(App.glbExpressQuoteMenu, menu.Detail);
            Assert.Equal("A1003", App.glbNewQuotePage.FindByName<Entry>("stockNumberEntry").Text);
            Assert.Equal("16750.00", App.glbNewQuotePage.FindByName<Entry>("netCostEntry").Text);
        }
    }
}
