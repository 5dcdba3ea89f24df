/*
 * Tests the Express Quote page. Covered are the live net cost, Calculate and Lease Prep with their
 * validation messages, and stock number lookup. The page must keep the service's numbers under a
 * comma-decimal culture, and Finalize must save the quote into App.glbUserQuotes. Text, Messages,
 * Money and PrepareLease are internal so MyQuotesTests reuses them. Payments arrive
 * asynchronously, so tests poll with WaitFor until the expected formatted amount appears.
 */
using System;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;
using Xunit;
using static WelreNix.Tests.Launch;

namespace WelreNix.Tests
{
    public class QuoteTests
    {
        static page_NewQuote OpenExpressQuote(out test_splitViewMenu menu)
        {
            menu = Open("Express Quote");
            return App.glbNewQuotePage;
        }

        /// <summary>
        /// An Entry's text is returned when the name is an Entry, otherwise the Label's; an
        /// untouched entry reads as null.
        /// </summary>
        internal static string Text(Element page, string name) => page.FindByName(name) is Entry entry ? entry.Text : page.FindByName<Label>(name).Text;

        /// <summary>
        /// Texts of all labels under the named StackLayout, in the order All yields them; an empty
        /// array when there are none.
        /// </summary>
        internal static string[] Messages(Element page, string stack) => All<Label>(page.FindByName<StackLayout>(stack)).Select(l => l.Text).ToArray();

        /// <summary>
        /// Formats with C2 under the current culture, so expected amounts match the page even under
        /// de-DE.
        /// </summary>
        internal static string Money(decimal amount) => string.Format("{0:C2}", amount);

        /// <summary>
        /// Types a stock number, completes it and waits for the vehicle's list price and check.
        /// </summary>
        static void FindVehicle(page_NewQuote quote, string stockNumber)
        {
            Type(quote, "stockNumberEntry", stockNumber);
            Complete(quote, "stockNumberEntry");
            // The lookup is finished once the list price is filled and stockNumRefresh has fallen.
            WaitFor(() => !string.IsNullOrEmpty(Text(quote, "listPriceEntry")) && !quote.stockNumRefresh);
        }

        [Fact]
        public void TheNetCostFollowsEachFieldAndTurnsRedAtZeroOrLess()
        {
            var quote = OpenExpressQuote(out _);

            Type(quote, "listPriceEntry", "20000");
            // Net cost is list + adjustments − down − trade-in: 20000, 20500, 19500, then 17500.
            Assert.Equal("20000", Text(quote, "netCostEntry"));
            Type(quote, "adjustmentsEntry", "500");
            Assert.Equal("20500", Text(quote, "netCostEntry"));
            Type(quote, "downpmntEntry", "1000");
            Assert.Equal("19500", Text(quote, "netCostEntry"));
            Type(quote, "tradeInEntry", "2000");
            Assert.Equal("17500", Text(quote, "netCostEntry"));
            Assert.Equal(Color.Default, quote.FindByName<Label>("netCostLbl").TextColor);

            // 20500 − 1000 − 19500 = 0, and zero already turns the label red.
            Type(quote, "tradeInEntry", "19500");
            Assert.Equal("0", Text(quote, "netCostEntry"));
            Assert.Equal(Color.Red, quote.FindByName<Label>("netCostLbl").TextColor);
        }

        [Fact]
        public void CalculateShowsTheServicesLeaseOrFinancePaymentsAtEachFrequency()
        {
            var quote = OpenExpressQuote(out _);
            Type(quote, "listPriceEntry", "20000");
            Type(quote, "termEntry", "48");
            Type(quote, "intRateEntry", "6");
            Type(quote, "residualEntry", "5000");

            Press(quote, "Calculate");
            // (20000 − 5000) / 48 = 312.50 plus (20000 + 5000) × 6 / 2400 = 62.50 gives 375.
            WaitFor(() => Text(quote, "pmntMonthly") == Money(375m));
            // Semi-monthly is half the monthly; bi-weekly and weekly are monthly × 12 / 26 and ×
            // 12 / 52.
            Assert.Equal(Money(187.5m), Text(quote, "pmntSemiMonthly"));
            Assert.Equal(Money(375m * 12 / 26), Text(quote, "pmntBiWeekly"));
            Assert.Equal(Money(375m * 12 / 52), Text(quote, "pmntWeekly"));
            Assert.True(quote.FindByName<StackLayout>("pmntStack").IsVisible);

            quote.FindByName<Switch>("financeToggle").IsToggled = true;
            // Switching to finance hides the lease payments until Calculate is pressed again.
            Assert.False(quote.FindByName<StackLayout>("pmntStack").IsVisible);
            Press(quote, "Calculate");
            WaitFor(() => Text(quote, "pmntMonthly") == Money(377.28m));
        }

        [Fact]
        public void CalculateNamesWhatIsMissingInPlaceOfThePayments()
        {
            var quote = OpenExpressQuote(out _);

            Press(quote, "Calculate");
            // With every field empty, the three messages replace the payments in this order.
            Assert.Equal(new[] { "Net Cap Cost Required", "Lease Term Required", "Interest Rate Required" }, Messages(quote, "pmntStack"));

            Type(quote, "listPriceEntry", "1000");
            Type(quote, "downpmntEntry", "1000");
            Type(quote, "termEntry", "48");
            Type(quote, "intRateEntry", "6");
            Press(quote, "Calculate");
            // 1000 list − 1000 down = 0 net, leaving only the net cost message.
            Assert.Equal(new[] { "Net Cap Cost Cannot Equal Zero Or Negative" }, Messages(quote, "pmntStack"));
        }

        [Fact]
        public void TextThatIsNotANumberCountsAsZeroAndATermMustBeWholeMonths()
        {
            var quote = OpenExpressQuote(out _);
            Type(quote, "listPriceEntry", "20000");
            // some counts as zero adjustments, 36.5 is not a whole number of months, and 6% parses
            // as no rate.
            Type(quote, "adjustmentsEntry", "some");
            Type(quote, "termEntry", "36.5");
            Type(quote, "intRateEntry", "6%");

            Press(quote, "Calculate");
            Assert.Equal(new[] { "Invalid Term Provided", "Interest Rate Cannot Equal Zero" }, Messages(quote, "pmntStack"));
            Press(quote, "Lease Prep");
            // Lease Prep lists the same messages on the summary page.
            Assert.Equal(new[] { "Invalid Term Provided", "Interest Rate Cannot Equal Zero" }, Messages(App.glbLeaseSummaryPage, "mainStack"));

            Type(quote, "termEntry", "48");
            Type(quote, "intRateEntry", "6");
            Type(quote, "residualEntry", "none");
            Press(quote, "Calculate");
            // 20000 / 48 + 20000 x 6 / 2400, with no residual
            WaitFor(() => Text(quote, "pmntMonthly") == Money(466.67m));
        }

        [Fact]
        public void AListPriceThatIsNotANumberCountsAsZeroInTheSummaryAndTheQuotesDetails()
        {
            var quote = OpenExpressQuote(out _);
            // With its $ sign and comma, the price counts as zero, so the net cost is just the 500
            // adjustments.
            Type(quote, "listPriceEntry", "$21,300");
            Type(quote, "adjustmentsEntry", "500");
            Type(quote, "termEntry", "48");
            Type(quote, "intRateEntry", "6");

            Press(quote, "Lease Prep");
            var summary = App.glbLeaseSummaryPage;
            WaitFor(() => summary.IsVisible);
            Assert.Equal(Money(0), Text(summary, "vehCostDisplay"));
            Assert.Equal(Money(500), Text(summary, "netCostDisplay"));

            Press(summary, "Finalize");
            Type(App.glbFinalizeLeasePage, "lesseeLNameInput", "Tremblay");
            Press(App.glbFinalizeLeasePage, "Save");
            App.glbUserQuotesPage.userQuotesListView.NotifyRowTapped(0);
            Assert.Equal(Money(0), Text(App.glbQuoteDetailsPage, "leaseCapCostDisplay"));
        }

        [Fact]
        public void AStockNumberFindsItsListPriceOrSaysItMatchesNoVehicle()
        {
            var quote = OpenExpressQuote(out var menu);

            FindVehicle(quote, "A1007");
            Assert.Equal("21300.00", Text(quote, "listPriceEntry"));
            Assert.Equal("A1007", App.glbCurrentSelectedVehicle.StockNum);

            Type(quote, "stockNumberEntry", "Z9999");
            // An unknown stock number makes the lease summary page current and shows the message
            // there.
            Press(quote, "Refresh");
            WaitFor(() => App.glbExpressQuoteMenu.CurrentPage == App.glbLeaseSummaryPage);
            Assert.Equal(new[] { "Stock Number Provided Does Not Match Any Available Vehicle in Inventory" }, Messages(App.glbLeaseSummaryPage, "mainStack"));
            Assert.True(App.glbLeaseSummaryPage.IsVisible);

            // The inventory's own list goes to the inventory afterwards.
            Press(menu.Master, "Inventory");
            WaitForInventory();
        }

        [Fact]
        public void UnderACommaDecimalCultureThePriceAndPaymentKeepTheServicesNumbers()
        {
            var culture = CultureInfo.CurrentCulture;
            // A comma-decimal culture, restored in finally so later tests keep the original
            // culture.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                var quote = OpenExpressQuote(out _);
                FindVehicle(quote, "A1008");
                // The service's 10900.50 is shown with the culture's comma, and 5,9 below is read
                // as 5.9.
                Assert.Equal("10900,50", Text(quote, "listPriceEntry"));
                Type(quote, "termEntry", "48");
                Type(quote, "intRateEntry", "5,9");
                Type(quote, "downpmntEntry", "1000");
                Type(quote, "residualEntry", "3000");

                Press(quote, "Calculate");
                // (9900.50 - 3000) / 48 + (9900.50 + 3000) x 5.9 / 2400
                WaitFor(() => Text(quote, "pmntMonthly") == Money(175.47m));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void AVehicleOnHoldLeavesNoLeaseToFinalize()
        {
            var quote = OpenExpressQuote(out var menu);
            Type(quote, "termEntry", "48");
            Type(quote, "intRateEntry", "6");
            FindVehicle(quote, "A1004");

            Press(quote, "Lease Prep");
            var summary = App.glbLeaseSummaryPage;
            WaitFor(() => summary.IsVisible);
            // A1004 leaves the summary with neither a grid nor messages, and Finalize keeps the
            // menu as MainPage.
            Assert.Empty(summary.FindByName<StackLayout>("mainStack").Children);
            Press(summary, "Finalize");
            Assert.Same(menu, App.glbApp.MainPage);
        }

        /// <summary>
        /// A complete lease on A1007, prepared: 21300 list, 1000 down, 6000 residual, 48 months at 5.9 %.
        /// </summary>
        internal static page_LeaseSummary PrepareLease(page_NewQuote quote)
        {
            FindVehicle(quote, "A1007");
            Type(quote, "termEntry", "48");
            Type(quote, "intRateEntry", "5.9");
            Type(quote, "downpmntEntry", "1000");
            Type(quote, "residualEntry", "6000");
            Press(quote, "Lease Prep");
            var summary = App.glbLeaseSummaryPage;
            // Ready once the first child of mainStack is a Grid, the summary layout, rather than a
            // message label.
            WaitFor(() => summary.FindByName<StackLayout>("mainStack").Children.FirstOrDefault() is Grid);
            return summary;
        }

        [Fact]
        public void LeasePrepSummarisesTheVehicleAndLeaseOrListsWhatIsMissing()
        {
            // Inventory is loaded first so its list source can be compared after Back to inventory
            // reloads it.
            var menu = Open("Inventory");
            WaitForInventory();
            var inventory = App.glbInventoryPage.inventoryListView.ItemsSource;
            Press(menu.Master, "Express Quote");
            var quote = App.glbNewQuotePage;
            Press(quote, "Lease Prep");
            var summary = App.glbLeaseSummaryPage;
            Assert.Same(summary, App.glbExpressQuoteMenu.CurrentPage);
            Assert.Equal(new[] { "List Price Required", "Lease Term Required", "Interest Rate Required", "Net Cap Cost Required" }, Messages(summary, "mainStack"));
            // Until the lease is complete the Finalize button is transparent, and pressing it
            // leaves the menu shown.
            Assert.Equal(0, summary.FindByName<Button>("finalizeLeaseBtn").Opacity);
            Press(summary, "Finalize");
            Assert.Same(menu, App.glbApp.MainPage);

            PrepareLease(quote);
            // (20300 - 6000) / 48 + (20300 + 6000) x 5.9 / 2400
            decimal monthly = 362.57m;
            Assert.Equal("A1007", Text(summary, "stockNumDisplay"));
            Assert.Equal("2019 NISSAN ROGUE SV AWD", Text(summary, "fullDescDisplay"));
            Assert.Equal(Money(21300), Text(summary, "listPriceDisplay"));
            Assert.Equal(Money(21300), Text(summary, "vehCostDisplay"));
            Assert.Equal(Money(20300), Text(summary, "netCostDisplay"));
            Assert.Equal("48", Text(summary, "termDisplay"));
            Assert.Equal("5.9%", Text(summary, "intRateDisplay"));
            Assert.Equal(Money(1000), Text(summary, "downPmntDisplay"));
            Assert.Equal(Money(6000), Text(summary, "residualDisplay"));
            // Zero adjustments and trade-in are hidden; the trade label is greyed and the down
            // payment label keeps its default colour.
            Assert.False(summary.FindByName<Label>("adjustmentsDisplay").IsVisible);
            Assert.False(summary.FindByName<Label>("tradeInDisplay").IsVisible);
            Assert.Equal(Color.FromHex("#c2c4c1"), summary.FindByName<Label>("tradeLbl").TextColor);
            Assert.Equal(Color.Default, summary.FindByName<Label>("downPmntLbl").TextColor);
            Assert.Equal(Money(monthly), Text(summary, "basePmntDisplay"));
            Assert.Equal(1, summary.FindByName<Button>("finalizeLeaseBtn").Opacity);

            // Index 2 is bi-weekly: 362.57 × 12 / 26.
            summary.FindByName<Picker>("pmntFreqPicker").SelectedIndex = 2;
            Assert.Equal(Money(monthly * 12 / 26), Text(summary, "basePmntDisplay"));

            Press(quote, "Back to inventory");
            Assert.Same(App.glbInventoryMenu, menu.Detail);
            WaitFor(() => App.glbInventoryPage.inventoryListView.ItemsSource != inventory);
        }

        [Fact]
        public void FinalizeSavesTheNamedLesseesQuoteAndShowsMyQuotes()
        {
            var quote = OpenExpressQuote(out var menu);
            var summary = PrepareLease(quote);
            // Index 3 is saved as Weekly.
            summary.FindByName<Picker>("pmntFreqPicker").SelectedIndex = 3;
            summary.FindByName<DatePicker>("leaseStartPicker").Date = new DateTime(2027, 1, 15);

            Press(summary, "Finalize");
            var finalize = Assert.IsType<page_FinalizeLease>(App.glbApp.MainPage);
            Press(finalize, "Save");
            // Save without a last name shows this message and stores nothing.
            Assert.Equal("Please Provide Name For Lessee", Text(finalize, "errorMessageDisplay"));
            Assert.Empty(App.glbUserQuotes);

            Type(finalize, "lesseeLNameInput", "Tremblay");
            Type(finalize, "addressInput", "12 Main Street");
            Type(finalize, "postalCodeInput", "v5k0a1");
            finalize.FindByName<Picker>("provincePicker").SelectedIndex = 2;
            Press(finalize, "Save");

            var saved = App.glbUserQuotes.First();
            Assert.Equal("Tremblay", saved.quote_CustomerInfo.customerL_Name);
            // The last name alone is enough; the empty first name is saved as an empty string.
            Assert.Equal("", saved.quote_CustomerInfo.customerF_Name);
            Assert.Equal("12 Main Street", saved.quote_CustomerInfo.customerAddress);
            Assert.Equal("British Columbia", saved.quote_CustomerInfo.customerProvince);
            Assert.Equal("Weekly", saved.quote_LeaseInfo.chosenPmntFreq);
            Assert.Equal(new DateTime(2027, 1, 15), saved.quote_LeaseInfo.leaseStartDate);
            // dateCreated is set when Save runs.
            Assert.True(DateTime.Now - saved.quote_LeaseInfo.dateCreated < TimeSpan.FromMinutes(1));
            Assert.Equal("A1007", saved.quote_VehicleInfo.StockNum);

            // After saving, the Express Quote entries are reset to null and the menu shows My
            // Quotes with the new quote listed.
            Assert.Null(Text(quote, "stockNumberEntry"));
            Assert.Null(Text(quote, "termEntry"));
            Assert.Same(menu, App.glbApp.MainPage);
            Assert.Same(App.glbUserQuotesMenu, menu.Detail);
            Assert.Contains(saved, App.glbUserQuotesPage.userQuotesListView.ItemsSource.Cast<userQuote>());
        }
    }
}
