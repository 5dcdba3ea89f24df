/*
 * A Xamarin.Forms page that shows one saved quote's customer, lease and vehicle details and lets
 * the user delete or edit that quote. The constructor registers the page as
 * App.glbQuoteDetailsPage and hides it. populateQuoteDetails must run before either button is
 * used, because it stores the quote they act on. It then hands each part of the quote to
 * populateCustomer (which calls formatAddress), populateLease and populateVehicle, and these write
 * label text, visibility or opacity. checkProperty is the shared test for whether a text field has
 * a value.
 */
using System;
using System.Linq;
using Xamarin.Forms;

namespace WelreNix
{
    public partial class page_QuoteDetails : ContentPage
    {
        /// <summary>
        /// Overwritten by every checkProperty call, so it only reflects the most recent field
        /// tested.
        /// </summary>
        public bool isValid; // used in checkProperty()
        /// <summary>
        /// Set by populateQuoteDetails and read by the delete and edit handlers.
        /// </summary>
        public userQuote currentQuote;

        public page_QuoteDetails()
        {

            InitializeComponent ();

            // Must come before the next two statements, which reach this page through the global
            // rather than through this.
            App.glbQuoteDetailsPage = this;

            // set this page to not visible when not being used
            App.glbQuoteDetailsPage.IsVisible = false;
            App.glbQuoteDetailsPage.Icon =  "quotedetails_icon.png";
            

            // Only on iOS, the outer stack gets 20 units of top padding and the main stack gets 5
            // units on each side.
            if (App.isIOS)
            {
                outerStack.Padding = new Thickness(0, 20, 0, 0);
                mainStack.Padding = new Thickness(5, 0, 5, 0);
            }

            // this sets up the magnifier assets - passing in the mainStack, each page must have a stacklayout that only holds the rest of the layout
            App.glbApp.glbStackMagnify(App.glbMagnifier, mainStack);

        }

        /// <summary>
        /// Storing the quote first means the buttons act on whatever quote is shown. A null quote
        /// throws at the first member access below.
        /// </summary>
        public void populateQuoteDetails(userQuote quote)
        {
            currentQuote = quote;

            App.glbQuoteDetailsPage.IsVisible = true;

            populateCustomer(quote.quote_CustomerInfo);

            populateLease(quote.quote_LeaseInfo);

            populateVehicle(quote.quote_VehicleInfo);

        }

        public void deleteBtn_Clicked(System.Object sender, System.EventArgs e)
        {
            // remove that quote at its index in glbUserQuotes

            userQuote thisQuote = currentQuote;

            // The quote must still be in App.glbUserQuotes for IndexOf to find its position.
            int quoteIndex = App.glbUserQuotes.IndexOf(thisQuote);

            App.glbUserQuotes.RemoveAt(quoteIndex);


            

            // Puts the split menu back as the root page and then selects the user quotes tab. The
            // as cast relies on Detail being a TabbedPage.
            Application.Current.MainPage = App.glbSplitMenu;
            TabbedPage curMenuDetailPage = App.glbSplitMenu.Detail as TabbedPage;

            // set the current tab on that TabbedPage to the user quotes page
            curMenuDetailPage.CurrentPage = App.glbUserQuotesPage;

            // set this (glbQuoteDetailsPage) visibility to false
            App.glbQuoteDetailsPage.IsVisible = false;
            
            // when no quotes are left, let the user quotes page set up its buttons
            if (App.glbUserQuotes.Count < 1)
            {
                // The count is read after the removal, so this runs when the deleted quote was the
                // last one.
                App.glbUserQuotesPage.quoteDetailCallsNoUserQuotes();            }  
        }

        public void editBtn_Clicked(System.Object sender, System.EventArgs e)
        {
            userQuote thisQuote = currentQuote;

            // The new edit page replaces the whole main page. The quote then reaches it through
            // App.glbEditQuotePage, not through this page instance.
            Application.Current.MainPage = new page_EditQuote();

            App.glbEditQuotePage.quoteToEdit(thisQuote);
        }

        /// <summary>
        /// Returns the result and also stores it in isValid. Callers here only use the return
        /// value.
        /// </summary>
        public bool checkProperty(string field)
        {
            // Null, an empty string and spaces alone count as missing.
            if (!String.IsNullOrWhiteSpace(field))
            {
                isValid = true;
            }
            else
            {
                isValid = false;
            }

            return isValid;
        }

        public void populateCustomer(customerInfo customer)
        {
            
            // Both labels start hidden, so a name or company from an earlier quote does not stay
            // on screen when this quote lacks one.
            custNameDisplay.IsVisible = false;
            custCompanyNameDisplay.IsVisible = false;

            if (customer.noNameProvided)
            {
                custNameDisplay.IsVisible = false;
            }


            // The three tests run in order and each later match overwrites the text. A first name
            // only gives "Ann", a last name only gives "Lee", and both give "Ann Lee" because the
            // combined test comes last.
            if (checkProperty(customer.customerF_Name))
            {
                custNameDisplay.Text = customer.customerF_Name;
                custNameDisplay.IsVisible = true;
            }

            if (checkProperty(customer.customerL_Name))
            {
                custNameDisplay.Text = customer.customerL_Name;
                custNameDisplay.IsVisible = true;
            }

            if (checkProperty(customer.customerF_Name) && checkProperty(customer.customerL_Name))
            {
                custNameDisplay.Text = customer.customerF_Name + " " + customer.customerL_Name;
                
                custNameDisplay.IsVisible = true;
            }

            if (checkProperty(customer.companyName))
            {
                custCompanyNameDisplay.Text = customer.companyName;
                custCompanyNameDisplay.IsVisible = true;
            }

            if (checkProperty(customer.customerPhoneNum))
            {
                // Digits only are formatted, so 4165551234 displays as (416) 555-1234; a number
                // typed with other characters, such as 416-555-1234, is shown as typed.
                long phoneNum;
                if (long.TryParse(customer.customerPhoneNum, out phoneNum))
                {
                    custPhoneNumDisplay.Text = String.Format("{0:(###) ###-####}", phoneNum);
                }
                else
                {
                    custPhoneNumDisplay.Text = customer.customerPhoneNum;
                }
            }
            else
            {
                // A single space replaces any number left from an earlier quote.
                custPhoneNumDisplay.Text = " ";
            }

            // The email is shown as stored, without the presence test used for the other fields.
            custEmailDisplay.Text = customer.customerEMail;

            formatAddress(customer);
        }

        public void formatAddress(customerInfo customer)
        {
            // Every address label is hidden first, and each one is shown only when its own field
            // has a value, so missing parts leave no gaps.
            custAddressDisplay.IsVisible = false;
            custAddressDisplay2.IsVisible = false;
            custAddressDisplay3.IsVisible = false;
            custProvinceDisplay.IsVisible = false;
            custPostalCodeDisplay.IsVisible = false;

            bool noAddress = true;

            // Any present field clears noAddress. It stays true only when all five fields are
            // missing.
            if (checkProperty(customer.customerAddress))
            {
                noAddress = false;
                custAddressDisplay.Text = customer.customerAddress;
                
                custAddressDisplay.IsVisible = true;
            }

            if (checkProperty(customer.customerAddress2))
            {
                noAddress = false;
                custAddressDisplay2.Text = customer.customerAddress2;

                custAddressDisplay2.IsVisible = true;
            }

            if (checkProperty(customer.customerCity))
            {
                noAddress = false;
                custAddressDisplay3.Text = customer.customerCity;

                custAddressDisplay3.IsVisible = true;
            }

            if (checkProperty(customer.customerProvince))
            {
                noAddress = false;
                custProvinceDisplay.Text = customer.customerProvince;
                
                custProvinceDisplay.IsVisible = true;
            }

            if (checkProperty(customer.customerPostalCode))
            {
                noAddress = false;
                // Uppercasing uses the current culture, so "a1b 2c3" becomes "A1B 2C3".
                custPostalCodeDisplay.Text = customer.customerPostalCode.ToUpper(); // always make postal code upper
                
                custPostalCodeDisplay.IsVisible = true;
            }

            if (noAddress)
            {
                // set empty string to make blank
                custAddressDisplay.Text = "";
                
                custAddressDisplay.IsVisible = true;
            }
        }

        public void populateLease(leaseInfo lease)
        {
            // A term of 36 becomes "36 Months" and an interestRate of 4.9 becomes "4.9%".
            leaseTermDisplay.Text = lease.term +" Months";
            financeDisplay.Text = lease.isFinance.ToString();
            leaseIntRateDisplay.Text = lease.interestRate + "%";
            // Amounts parse with the current culture, and one whose text is not a number shows as
            // zero, as the quote forms count it; the currency symbol also follows the device
            // culture. netCost is always a number.
            decimal amount;
            decimal.TryParse(lease.capCost, out amount);
            leaseCapCostDisplay.Text = String.Format("{0:C2}", amount);
            leaseNetCostDisplay.Text = String.Format("{0:C2}", Convert.ToDecimal(lease.netCost));

            // Optional amounts are hidden with Opacity rather than IsVisible, so each label keeps
            // its place in the layout. While hidden, a label keeps whatever text it had before.
            if (checkProperty(lease.residual))
            {
                // The amount variable is reused. TryParse sets it to zero when the text does not
                // parse, so no value carries over from the previous field.
                decimal.TryParse(lease.residual, out amount);
                leaseResidualDisplay.Text = String.Format("{0:C2}", amount);
                leaseResidualDisplay.Opacity = 1;
            }
            else
            {
                leaseResidualDisplay.Opacity = 0;
            }

            if (checkProperty(lease.adjustments))
            {
                decimal.TryParse(lease.adjustments, out amount);
                leaseAdjustmentsDisplay.Text = String.Format("{0:C2}", amount);
                leaseAdjustmentsDisplay.Opacity = 1;
            }
            else
            {
                leaseAdjustmentsDisplay.Opacity = 0;
            }

            if (checkProperty(lease.downpayment))
            {
                decimal.TryParse(lease.downpayment, out amount);
                leaseDownpmntDisplay.Text = String.Format("{0:C2}", amount);
                leaseDownpmntDisplay.Opacity = 1;
            }
            else
            {
                leaseDownpmntDisplay.Opacity = 0;
            }

            if (checkProperty(lease.tradeCredit))
            {
                decimal.TryParse(lease.tradeCredit, out amount);
                tradeInDisplay.Text = String.Format("{0:C2}", amount);
                tradeInDisplay.Opacity = 1;
            }
            else
            {
                tradeInDisplay.Opacity = 0;
            }
            
            // Uses the base payment for the chosen frequency and appends the frequency name. Any
            // other value, including null, matches no case, and the label keeps its previous text.
            switch (lease.chosenPmntFreq)
            {
                //to monthly:   lease.pmntMonthlyBase
                case "Monthly":
                    leasePmntDisplay.Text = lease.pmntMonthlyBase + " " + lease.chosenPmntFreq;
                    break;
                //to semi-monthly:    lease.pmntSemiMonthlyBase
                case "Semi-Monthly":
                    leasePmntDisplay.Text = lease.pmntSemiMonthlyBase + " " + lease.chosenPmntFreq;
                    break;
                //to bi-weekly:   lease.pmntBiWeeklyBase
                case "Bi-Weekly":
                    leasePmntDisplay.Text = lease.pmntBiWeeklyBase + " " + lease.chosenPmntFreq;
                    break;
                //to weekly:    lease.pmntWeeklyBase
                case "Weekly":
                    leasePmntDisplay.Text = lease.pmntWeeklyBase + " " + lease.chosenPmntFreq;
                    break;
            }

            // Date drops the time of day. In the custom format, "/" becomes the current culture's
            // date separator, and the month and day are padded to two digits.
            DateTime leaseStartDate = lease.leaseStartDate.Date;
            string leaseStartDateString = leaseStartDate.ToString("MM/dd/yyyy");
            leaseStartDisplay.Text = leaseStartDateString;
        }

        public void populateVehicle(vehicleInfo vehicle)
        {
            stockNumDisplay.Text = vehicle.StockNum;
            vehDescDisplay.Text = vehicle.FullDesc;
            // ListPrice goes through Convert.ToDecimal and is formatted as currency with two
            // decimals in the device culture. The other vehicle fields are shown as stored.
            vehCostDisplay.Text = String.Format("{0:C2}", Convert.ToDecimal(vehicle.ListPrice));
            vinDisplay.Text = vehicle.VIN;
        }


    }
}
