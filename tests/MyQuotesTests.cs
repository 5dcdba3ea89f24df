/*
 * Exercises the My Quotes screens after a log-in. SaveQuote builds a quote through Express Quote,
 * QuoteTests.PrepareLease and the finalize page, so the new quote is row 0 and the sample quote
 * row 1. Tests then read rows through the list's templated cells, open details by a row tap, and
 * delete or edit through each row's images. They also drive the edit page's customer and lease
 * forms. Lease-form payments update asynchronously, so those checks poll with WaitFor for a
 * formatted amount.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xunit;
using static WelreNix.Tests.Launch;
using static WelreNix.Tests.QuoteTests;

namespace WelreNix.Tests
{
    public class MyQuotesTests
    {
        /// <summary>
        /// Saves the lease that QuoteTests.PrepareLease prepares for a lessee named firstName
        /// Tremblay, starting 2027-01-15, and leaves My Quotes shown: the saved quote, then the sample.
        /// </summary>
        static test_splitViewMenu SaveQuote(string firstName, bool finance = false, string phone = "4165551234")
        {
            var menu = Open("Express Quote");
            // Set before PrepareLease, so the payments computed and saved use finance mode when
            // finance is true.
            App.glbNewQuotePage.FindByName<Switch>("financeToggle").IsToggled = finance;
            var summary = PrepareLease(App.glbNewQuotePage);
            summary.FindByName<DatePicker>("leaseStartPicker").Date = new DateTime(2027, 1, 15);
            Press(summary, "Finalize");
            var finalize = (page_FinalizeLease)App.glbApp.MainPage;
            Type(finalize, "lesseeFNameInput", firstName);
            Type(finalize, "lesseeLNameInput", "Tremblay");
            Type(finalize, "companyNameInput", "Tremblay Transport");
            Type(finalize, "addressInput", "12 Main Street");
            // Typed lower-case; the details page later shows it as V5K0A1.
            Type(finalize, "postalCodeInput", "v5k0a1");
            // The default ten digits show on the details page as (416) 555-1234.
            Type(finalize, "phoneNumberInput", phone);
            // Index 2 is saved and shown as British Columbia.
            finalize.FindByName<Picker>("provincePicker").SelectedIndex = 2;
            Press(finalize, "Save");
            // The menu from Open is MainPage again once Save has stored the quote.
            return menu;
        }

        static ListView QuoteList => App.glbUserQuotesPage.userQuotesListView;

        /// <summary>
        /// TemplatedItems[index] is the cell the list built for item index; its ViewCell view holds
        /// that row's labels and images.
        /// </summary>
        static View Row(int index) => ((ViewCell)QuoteList.TemplatedItems[index]).View;

        /// <summary>
        /// Taps the row's edit (0) or delete (1) image.
        /// </summary>
        static void TapRowImage(int row, int image)
        {
            // Within a row, the StackLayouts carrying exactly one gesture recognizer hold the
            // tappable images; ElementAt picks the first or second in the order All yields them,
            // and SendTapped raises the tap as a user would.
            var stack = All<StackLayout>(Row(row)).Where(s => s.GestureRecognizers.Count == 1).ElementAt(image);
            ((TapGestureRecognizer)stack.GestureRecognizers[0]).SendTapped(stack);
        }

        static form_EditLease LeaseForm => App.glbEditQuotePage.editLeaseForm;

        [Fact]
        public void MyQuotesListsEachQuotesNameCompanyAndVehicle()
        {
            SaveQuote("");

            // Two items: the quote just saved plus the sample quote.
            Assert.Equal(2, QuoteList.ItemsSource.Cast<userQuote>().Count());
            var saved = All<Label>(Row(0)).ToArray();
            // The first label holds the first name; with an empty first name it is hidden, while
            // the sample's Jane stays visible.
            Assert.False(saved[0].IsVisible);
            Assert.Equal(new[] { "Tremblay", "Tremblay Transport", "2019 NISSAN ROGUE SV AWD" }, saved.Skip(1).Select(l => l.Text));
            Assert.True(saved.Skip(1).All(l => l.IsVisible));
            var sample = All<Label>(Row(1)).ToArray();
            Assert.Equal(new[] { "Jane", "Sample", "Sample Company Inc" }, sample.Take(3).Select(l => l.Text));
            Assert.True(sample[0].IsVisible);
        }

        [Fact]
        public void TappingARowShowsTheQuotesDetails()
        {
            SaveQuote("Marie");
            var details = App.glbQuoteDetailsPage;
            // The details page is built but stays hidden until a row is tapped.
            Assert.False(details.IsVisible);

            QuoteList.NotifyRowTapped(0);

            Assert.True(details.IsVisible);
            // The tap also makes the details page the current page of glbUserQuotesMenu.
            Assert.Same(details, App.glbUserQuotesMenu.CurrentPage);
            Assert.Equal("Marie Tremblay", Text(details, "custNameDisplay"));
            Assert.Equal("Tremblay Transport", Text(details, "custCompanyNameDisplay"));
            Assert.Equal("(416) 555-1234", Text(details, "custPhoneNumDisplay"));
            Assert.Equal("12 Main Street", Text(details, "custAddressDisplay"));
            // An empty second address line is hidden rather than shown blank.
            Assert.False(details.FindByName<Label>("custAddressDisplay2").IsVisible);
            Assert.Equal("British Columbia", Text(details, "custProvinceDisplay"));
            Assert.Equal("V5K0A1", Text(details, "custPostalCodeDisplay"));
            Assert.Equal("48 Months", Text(details, "leaseTermDisplay"));
            Assert.Equal("5.9%", Text(details, "leaseIntRateDisplay"));
            // Cap cost is the 21300 list price; net cost is 21300 − 1000 down = 20300.
            Assert.Equal(Money(21300), Text(details, "leaseCapCostDisplay"));
            Assert.Equal(Money(20300), Text(details, "leaseNetCostDisplay"));
            Assert.Equal(Money(6000), Text(details, "leaseResidualDisplay"));
            Assert.Equal(Money(1000), Text(details, "leaseDownpmntDisplay"));
            // Zero adjustments and trade-in keep their place in the layout but are made fully
            // transparent.
            Assert.Equal(0, details.FindByName<Label>("leaseAdjustmentsDisplay").Opacity);
            Assert.Equal(0, details.FindByName<Label>("tradeInDisplay").Opacity);
            // (20300 − 6000) / 48 = 297.92 plus (20300 + 6000) × 5.9 / 2400 = 64.65 gives 362.57,
            // labelled Monthly.
            Assert.Equal(Money(362.57m) + " Monthly", Text(details, "leasePmntDisplay"));
            // The start date is shown as month/day/year.
            Assert.Equal("01/15/2027", Text(details, "leaseStartDisplay"));
            Assert.Equal("A1007", Text(details, "stockNumDisplay"));
            Assert.Equal("5N1AT2MV6KC000007", Text(details, "vinDisplay"));
        }

        [Fact]
        public void TheDetailsLeaveOutAFirstNameOrPhoneNumberLeftEmpty()
        {
            SaveQuote("", phone: "");

            QuoteList.NotifyRowTapped(0);

            Assert.Equal("Tremblay", Text(App.glbQuoteDetailsPage, "custNameDisplay"));
            // An empty phone number is shown as a single space, not an empty string.
            Assert.Equal(" ", Text(App.glbQuoteDetailsPage, "custPhoneNumDisplay"));
        }

        [Fact]
        public void APhoneNumberTypedWithDashesShowsAsTyped()
        {
            SaveQuote("Marie", phone: "416-555-1234");

            QuoteList.NotifyRowTapped(0);

            Assert.Equal("416-555-1234", Text(App.glbQuoteDetailsPage, "custPhoneNumDisplay"));
        }

        [Fact]
        public void DeletingFromTheRowOrTheDetailsRemovesTheQuoteAndTheLastLeavesAMessage()
        {
            SaveQuote("Marie");
            var saved = App.glbUserQuotes[0];
            QuoteList.NotifyRowTapped(0);

            // Deleting from row 0 while its details are open removes the quote and also hides the
            // details page.
            TapRowImage(0, 1);
            Assert.DoesNotContain(saved, App.glbUserQuotes);
            Assert.Single(App.glbUserQuotes);
            Assert.False(App.glbQuoteDetailsPage.IsVisible);

            QuoteList.NotifyRowTapped(0);
            // Deleting the last quote from the details page shows the My Quotes list again, with a
            // message in place of rows.
            Press(App.glbQuoteDetailsPage, "Delete");
            Assert.Empty(App.glbUserQuotes);
            Assert.False(App.glbQuoteDetailsPage.IsVisible);
            Assert.Same(App.glbUserQuotesPage, App.glbUserQuotesMenu.CurrentPage);
            Assert.Equal(new[] { "No Quotes Exist For This User" }, Messages(App.glbUserQuotesPage, "mainStack"));
        }

        [Fact]
        public void EditingTheCustomerSavesOnlyChangedFieldsInPlaceAndCancelSavesNothing()
        {
            var menu = Open("My Quotes");
            var quote = App.glbUserQuotes[0];

            // Image 0 of the sample row opens page_EditQuote as the app's MainPage.
            TapRowImage(0, 0);
            var edit = Assert.IsType<page_EditQuote>(App.glbApp.MainPage);
            Assert.Equal("Jane Sample", Text(edit, "oldLesseeName"));
            Press(edit, "Edit Customer");
            Type(edit.editCustomerform, "newLNameEntry", "Smith");
            // Cancel discards the typed last name: the menu returns and the quote still holds
            // Sample.
            Press(edit, "Cancel");
            Assert.Same(menu, App.glbApp.MainPage);
            Assert.Equal("Sample", quote.quote_CustomerInfo.customerL_Name);

            TapRowImage(0, 0);
            edit = App.glbEditQuotePage;
            Press(edit, "Edit Customer");
            Type(edit.editCustomerform, "newLNameEntry", "Smith");
            Type(edit.editCustomerform, "newCityEntry", "Charlottetown");
            Type(edit.editCustomerform, "newEmailEntry", "jane.sample@company.example");
            Press(edit, "Save");

            // Save edits the same quote object; fields left untyped, such as the first name and
            // Suite 100, keep their values.
            Assert.Same(quote, App.glbUserQuotes[0]);
            Assert.Equal("Jane", quote.quote_CustomerInfo.customerF_Name);
            Assert.Equal("Smith", quote.quote_CustomerInfo.customerL_Name);
            Assert.Equal("Charlottetown", quote.quote_CustomerInfo.customerCity);
            Assert.Equal("Suite 100", quote.quote_CustomerInfo.customerAddress2);
            Assert.Same(menu, App.glbApp.MainPage);
            Assert.Same(App.glbUserQuotesPage, App.glbUserQuotesMenu.CurrentPage);
        }

        [Fact]
        public void TheLeaseFormRecomputesAndNamesAZeroTermRateOrCapCostOrAResidualAtTheNetCost()
        {
            Open("My Quotes");
            QuoteList.NotifyRowTapped(0);
            Press(App.glbQuoteDetailsPage, "Edit");
            var edit = App.glbEditQuotePage;
            Press(edit, "Edit Lease");
            var form = LeaseForm;

            // The sample: 5000 cap cost, -500 adjustments, 500 down, 48 months at 5 %.
            Type(form, "newCapCostEntry", "6000");
            // The sample's net cap cost is 6000 − 500 adjustments − 500 down = 5000.
            Assert.Equal("5000", Text(form, "newNetCapCostEntry"));
            // 5000 / 48 = 104.17 plus 5000 × 5 / 2400 = 10.42 gives 114.58, with no residual.
            WaitFor(() => Text(form, "monthlyPmntDisplay") == Money(114.58m));
            Assert.Equal(Money(114.58m * 12 / 52), Text(form, "weeklyPmntDisplay"));

            // A zero term replaces the message list and shows ... as the payment; 36.5 gets the
            // same message, and Save stays on the edit page while it stands.
            Leave(form, "newTermEntry", "0");
            Assert.Equal(new[] { "Term Cannot Equal Zero" }, Messages(form, "errorDisplay"));
            Assert.Equal("...", Text(form, "monthlyPmntDisplay"));
            Leave(form, "newTermEntry", "36.5");
            Assert.Equal(new[] { "Term Cannot Equal Zero" }, Messages(form, "errorDisplay"));
            Press(edit, "Save");
            Assert.Same(edit, App.glbApp.MainPage);
            Leave(form, "newTermEntry", "48");
            Assert.Empty(Messages(form, "errorDisplay"));
            WaitFor(() => Text(form, "monthlyPmntDisplay") == Money(114.58m));

            Leave(form, "newIntRateEntry", "0");
            Assert.Equal(new[] { "Interest Rate Cannot Equal Zero" }, Messages(form, "errorDisplay"));
            // 5% is not a number, so it counts as a zero rate.
            Leave(form, "newIntRateEntry", "5%");
            Assert.Equal(new[] { "Interest Rate Cannot Equal Zero" }, Messages(form, "errorDisplay"));
            Leave(form, "newIntRateEntry", "5");
            WaitFor(() => Text(form, "monthlyPmntDisplay") == Money(114.58m));

            // A residual of 5000 equals the net cap cost of 5000, which the form rejects.
            Leave(form, "newResidualEntry", "5000");
            Assert.Equal(new[] { "Residual Value Cannot Equal or Exceed Net Cap Cost" }, Messages(form, "errorDisplay"));
            Leave(form, "newResidualEntry", "");
            WaitFor(() => Text(form, "monthlyPmntDisplay") == Money(114.58m));
            // Text that is not a number counts as no residual.
            Leave(form, "newResidualEntry", "none");
            // The refresh flag falling shows the recomputation ended; the payment is unchanged, as
            // with an empty residual.
            WaitFor(() => !App.editQuotePmntRefresh);
            Assert.Equal(Money(114.58m), Text(form, "monthlyPmntDisplay"));

            // A zero cap cost gives 0 − 500 − 500 = −1000 net; Save then adds a cap cost message
            // and keeps the edit page.
            Type(form, "newCapCostEntry", "0");
            Assert.Equal(new[] { "Net Cap Cost Cannot Equal Zero Or Negative" }, Messages(form, "errorDisplay"));
            Press(edit, "Save");
            Assert.Contains("Cap Cost Cannot Equal Zero", Messages(form, "errorDisplay"));
            Assert.Same(edit, App.glbApp.MainPage);
            // Text that is not a number blocks Save the same way a zero cap cost does.
            Type(form, "newCapCostEntry", "none");
            Press(edit, "Save");
            Assert.Contains("Cap Cost Cannot Equal Zero", Messages(form, "errorDisplay"));
            Assert.Same(edit, App.glbApp.MainPage);
        }

        [Fact]
        public void AnAmountSavedAsTextThatIsNotANumberCountsAsZero()
        {
            Open("My Quotes");
            TapRowImage(0, 0);
            // Both amounts are saved as typed text, and the details page then shows each as $0.00.
            Type(LeaseForm, "newAdjsEntry", "none");
            Type(LeaseForm, "newResidualEntry", "none");
            Press(App.glbEditQuotePage, "Save");

            QuoteList.NotifyRowTapped(0);
            Assert.Equal(Money(0), Text(App.glbQuoteDetailsPage, "leaseAdjustmentsDisplay"));
            Assert.Equal(Money(0), Text(App.glbQuoteDetailsPage, "leaseResidualDisplay"));

            Press(App.glbQuoteDetailsPage, "Edit");
            // Leaving the term field recomputes the payment from the saved amounts, the unparsable
            // ones counting as zero.
            Leave(LeaseForm, "newTermEntry", "48");
            // (4500 - 0) / 48 + 4500 x 5 / 2400
            WaitFor(() => Text(LeaseForm, "monthlyPmntDisplay") == Money(103.13m));
        }

        [Fact]
        public void ANewStockNumberReplacesTheVehicleOrMatchesNoneAndRemoveVehicleClearsIt()
        {
            var menu = Open("My Quotes");
            var quote = App.glbUserQuotes[0];
            TapRowImage(0, 0);
            Press(App.glbEditQuotePage, "Edit Lease");
            var form = LeaseForm;

            // Z9999 matches no inventory vehicle, so exactly one message appears.
            Type(form, "newStockNumEntry", "Z9999");
            Press(form, "Refresh");
            WaitFor(() => Messages(form, "errorDisplay").Length == 1);
            Assert.Equal("Stock Number Provided Does Not Match Any Available Vehicle in Inventory", Messages(form, "errorDisplay")[0]);

            Type(form, "newStockNumEntry", "A1007");
            Press(form, "Refresh");
            // A1007 fills the VIN and the 21300.00 cap cost.
            WaitFor(() => Text(form, "selectedVehVin") == "5N1AT2MV6KC000007");
            Assert.Equal("21300.00", Text(form, "newCapCostEntry"));
            // Each cap cost asks for payments: wait for each, so that none lands after a later one.
            WaitFor(() => Text(form, "monthlyPmntDisplay") == Money(465.21m));

            Press(form, "Remove Vehicle");
            Assert.Equal("No Stock Vehicle Selected", Text(form, "selectedVehDesc"));
            // Removing the vehicle empties the cap cost entry to null, not to an empty string.
            Assert.Null(Text(form, "newCapCostEntry"));
            WaitFor(() => Text(form, "monthlyPmntDisplay") == Money(91.67m));

            Type(form, "newStockNumEntry", "A1003");
            Press(form, "Refresh");
            // A1003's 16750 cap less 1000 gives 15750 net: 328.13 + 32.81 = 360.94.
            WaitFor(() => Text(form, "monthlyPmntDisplay") == Money(360.94m));
            Press(App.glbEditQuotePage, "Save");

            Assert.Equal("A1003", quote.quote_VehicleInfo.StockNum);
            Assert.Equal("16750.00", quote.quote_LeaseInfo.capCost);
            Assert.Equal("15750.00", quote.quote_LeaseInfo.netCost);
            // The monthly payment is saved as the formatted money string.
            Assert.Equal(Money(360.94m), quote.quote_LeaseInfo.pmntMonthlyBase);
            Assert.Same(menu, App.glbApp.MainPage);
        }

        [Fact]
        public void AFinancedQuoteOpensForEditWithItsFinancePayments()
        {
            SaveQuote("Marie", finance: true);

            TapRowImage(0, 0);

            var edit = Assert.IsType<page_EditQuote>(App.glbApp.MainPage);
            Assert.Equal("Marie Tremblay", Text(edit, "oldLesseeName"));
            // A financed quote reopens with the finance switch on and its finance payment, not the
            // lease figure of 362.57.
            Assert.True(LeaseForm.FindByName<Switch>("financeToggle").IsToggled);
            WaitFor(() => !App.editQuotePmntRefresh);
            Assert.Equal(Money(364.68m), Text(LeaseForm, "monthlyPmntDisplay"));
        }

        [Fact]
        public void RefreshingTheQuotesOwnStockNumberKeepsItsVehicle()
        {
            SaveQuote("Marie");
            TapRowImage(0, 0);

            Type(LeaseForm, "newStockNumEntry", "A1007");
            Press(LeaseForm, "Refresh");

            // Checked right after Refresh with no wait: the quote's own stock number leaves the
            // description and VIN as they were.
            Assert.Equal("2019 NISSAN ROGUE SV AWD", Text(LeaseForm, "selectedVehDesc"));
            Assert.Equal("5N1AT2MV6KC000007", Text(LeaseForm, "selectedVehVin"));
        }

        [Fact]
        public void TheNavigationMenuSwitchesBetweenTheNewQuoteAndInventoryScreens()
        {
            LogIn(NewApp());
            // Built directly, outside the split menu; displayWindow holds exactly one child, the
            // Content of the shared page object, and each button swaps it.
            var navigation = new menu_Navigation();
            var window = navigation.FindByName<StackLayout>("displayWindow");
            Assert.Same(App.glbNewQuotePage.Content, window.Children.Single());

            Press(navigation, "Inventory");
            Assert.Same(App.glbInventoryPage.Content, window.Children.Single());
            WaitForInventory();

            Press(navigation, "New Quote");
            Assert.Same(App.glbNewQuotePage.Content, window.Children.Single());
        }

        [Fact]
        public void CloseAndroidShowsTheLandingPage()
        {
            var app = NewApp();
            LogIn(app);

            App.closeAndroid();

            // closeAndroid replaces MainPage with a landing page.
            Assert.IsType<page_Landing>(app.MainPage);
        }
    }
}
