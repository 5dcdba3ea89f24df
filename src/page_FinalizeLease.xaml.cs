/*
 * Gathers the lessee's name and contact details for a lease quote, saves the finished quote into
 * the app-wide quote list and then switches the app to the saved-quotes view. The constructor
 * registers the page in App.glbFinalizeLeasePage. compileLeaseData must run before a save, because
 * saveBtn_Clicked builds on the working quote it creates and writes a timestamp into that quote's
 * lease info. A save needs only some text in the first name, last name or company name field. If
 * that check fails, error styling is set, and typing in any name field clears it again.
 */
using System;

using Xamarin.Forms;

namespace WelreNix
{
    public partial class page_FinalizeLease : ContentPage
    {
        /// <summary>
        /// Null until compileLeaseData runs; saveBtn_Clicked attaches the customer info and
        /// creation time to this quote.
        /// </summary>
        public userQuote currentWorkingUserQuote;
        /// <summary>
        /// Filled in by the province picker; if nothing was picked it stays null, and null is what
        /// gets stored as the customer's province.
        /// </summary>
        public string selectedProvince;

        /// <summary>
        /// Overwritten by every checkProperty call, so it reflects only the most recently checked
        /// field.
        /// </summary>
        public bool isValid;
        public bool lesseeIsValid;

        public page_FinalizeLease()
        {
            InitializeComponent();

            // saveBtn_Clicked later reads the working quote back through this global, which points
            // to the most recently constructed instance of this page.
            App.glbFinalizeLeasePage = this;

            if (App.isIOS)
            {
                // Adds 20 units of top padding on iOS only.
                outerStack.Padding = new Thickness(0, 20, 0, 0);
            }

            //Magnify
            App.glbApp.glbStackMagnify(App.glbMagnifier, outerStack);
            App.glbApp.glbStackMagnify(App.glbMagnifier, mainStack);
        }

        public void lesseeFName_Changed(object sender, TextChangedEventArgs e)
        {
            resetErrorMessage();
        }

        public void lesseeLName_Changed(object sender, TextChangedEventArgs e)
        {
            resetErrorMessage();
        }

        public void companyNameInput_Changed(object sender, TextChangedEventArgs e )
        {
            resetErrorMessage();
        }


        /// <summary>
        /// Starts a new working quote from the lease and vehicle, replacing any earlier one;
        /// customer info is added only when the user saves.
        /// </summary>
        public void compileLeaseData(leaseInfo lease, vehicleInfo vehicle)
        {

            userQuote newQuote = new userQuote();

            newQuote.quote_LeaseInfo = lease;

            newQuote.quote_VehicleInfo = vehicle;

            currentWorkingUserQuote = newQuote;
        }

        /// <summary>
        /// Returns true for any non-null, non-empty text, so a value of only spaces still counts as
        /// provided.
        /// </summary>
        public bool checkProperty(string field)
        {
            if (field != null && field != "")
            {
                isValid = true;
            }
            else
            {
                isValid = false;
            }
            return isValid;
        }

        /// <summary>
        /// Adds up the lengths of the three name fields, with null text adding nothing. For
        /// example, empty first and last names with a two-letter company name give 2, which is
        /// valid. Only all three being null or empty gives 0 and fails.
        /// </summary>
        public bool checkForLessee()
        {
            int nameLenght = 0;

            if (lesseeFNameInput.Text != null)
            {
                nameLenght = nameLenght + lesseeFNameInput.Text.Length;
            }

            if (lesseeLNameInput.Text != null)
            {
                 nameLenght = nameLenght + lesseeLNameInput.Text.Length;
            }

            if (companyNameInput.Text != null)
            {
                nameLenght = nameLenght + companyNameInput.Text.Length;
            }

            if (nameLenght >0)
            {
                lesseeIsValid = true;
            }
            else
            {
                lesseeIsValid = false;
            }

            return lesseeIsValid;
        }

        public void saveBtn_Clicked(object sender, EventArgs e)
        {
            if (checkForLessee()) {
  
                // Reloads the working quote through the global page reference before the customer
                // info is attached.
                currentWorkingUserQuote = App.glbFinalizeLeasePage.currentWorkingUserQuote;

                customerInfo info = new customerInfo();

                if (checkProperty(lesseeFNameInput.Text))
                {
                    info.customerF_Name = lesseeFNameInput.Text;
                }
                else
                {
                    info.customerF_Name = "";
                }

                if (checkProperty(lesseeLNameInput.Text))
                {
                    info.customerL_Name = lesseeLNameInput.Text;
                }
                else
                {
                    info.customerL_Name = "";
                }
                
                // This is true when both personal names are empty, which is the case where only a
                // company name was entered.
                if (checkProperty(lesseeFNameInput.Text)==false && checkProperty(lesseeLNameInput.Text) == false)
                {
                    info.noNameProvided = true;
                }
                else
                {
                    info.noNameProvided = false;
                }
                
                
                if (checkProperty(companyNameInput.Text))
                {
                    info.companyName = companyNameInput.Text;
                }
                else
                {
                    info.companyName = "";
                }

                // The address and contact fields are copied as they are, with no checks, so they
                // may be null.
                info.customerAddress = addressInput.Text;
                info.customerAddress2 = address2Input.Text;
                info.customerCity = cityInput.Text;
                info.customerProvince = selectedProvince;
                info.customerPostalCode = postalCodeInput.Text;
                info.customerPhoneNum = phoneNumberInput.Text;
                info.customerEMail = eMailInput.Text;

                currentWorkingUserQuote.quote_CustomerInfo = info;

                // Stamps the local time of the save as the quote's creation date.
                System.DateTime currentTime = System.DateTime.Now;
                currentWorkingUserQuote.quote_LeaseInfo.dateCreated = currentTime;

                // The quote is stored and the entry forms are reset before the app switches to the
                // quotes list.
                addToUserQuotes(currentWorkingUserQuote);

                goToUserQuotes();
            }
            else
            {
                setErrorMessage();
            }
            

        }

        public void setErrorMessage()
        {
            // All three labels turn red because text in any one of these fields is enough to pass.
            errorMessageDisplay.Text = "Please Provide Name For Lessee";
            lesseeFNameLbl.TextColor = Color.Red;
            lesseeLNameLbl.TextColor = Color.Red;
            companyNameLbl.TextColor = Color.Red;
        }

        public void resetErrorMessage()
        {
            // The name fields' text-changed handlers call this, so the error clears as soon as the
            // user types.
            errorMessageDisplay.Text = " ";
            lesseeFNameLbl.TextColor = Color.Default;
            lesseeLNameLbl.TextColor = Color.Default;
            companyNameLbl.TextColor = Color.Default;
        }

        /// <summary>
        /// Besides adding the quote, this clears the selected vehicle, returns the express-quote
        /// menu to a cleared new-quote page and hides the lease summary, so the next quote starts
        /// empty.
        /// </summary>
        public void addToUserQuotes(userQuote quote)
        {
            App.glbUserQuotes.Add(quote);

            App.glbCurrentSelectedVehicle = null;

            var nextPage = App.glbExpressQuoteMenu;
            nextPage.CurrentPage = App.glbNewQuotePage;
            App.glbNewQuotePage.clearForm();

            App.glbLeaseSummaryPage.clearPageContent();
            App.glbLeaseSummaryPage.IsVisible = false;
        }

        public void goToUserQuotes()
        {
            // The quotes menu is created the first time it is needed. Both branches then make the
            // split menu the main page, with the quotes menu as its detail on the user-quotes
            // page.
            if (App.glbUserQuotesMenu == null)
            {
                App.glbUserQuotesMenu = new menu_MyQuotes();
                Application.Current.MainPage = App.glbSplitMenu;
                App.glbSplitMenu.Detail = App.glbUserQuotesMenu;
                App.glbUserQuotesMenu.CurrentPage = App.glbUserQuotesPage;
            }
            else
            {
                Application.Current.MainPage = App.glbSplitMenu;
                App.glbSplitMenu.Detail = App.glbUserQuotesMenu;
                App.glbUserQuotesMenu.CurrentPage = App.glbUserQuotesPage;
            }
            // The list is rebuilt after adding, so it includes the quote just saved.
            App.glbUserQuotesPage.buildQuoteList();
        }

        public void provincePickerIndex_Changed(object sender, EventArgs e)
        {
            Picker picker = sender as Picker;

            // Maps picker positions 0 to 12 to province and territory names, so this relies on the
            // picker listing its items in the same order; for example, index 2 gives "British
            // Columbia". Any other index, such as -1 for no selection, leaves the previous value
            // unchanged.
            switch (picker.SelectedIndex)
            {
                case 0:
                    selectedProvince = "Ontario";
                    break;
                case 1:
                    selectedProvince = "Quebec";
                    break;

                case 2:
                    selectedProvince = "British Columbia";
                    break;

                case 3:
                    selectedProvince = "Alberta";
                    break;

                case 4:
                    selectedProvince = "Manitoba";
                    break;

                case 5:
                    selectedProvince = "Saskatchewan";
                    break;

                case 6:
                    selectedProvince = "Nova Scotia";
                    break;

                case 7:
                    selectedProvince = "New Brunswick";
                    break;

                case 8:
                    selectedProvince = "Newfoundland";
                    break;

                case 9:
                    selectedProvince = "Prince Edward Island";
                    break;

                case 10:
                    selectedProvince = "Northwest Territories";
                    break;

                case 11:
                    selectedProvince = "Nunavut";
                    break;

                case 12:
                    selectedProvince = "Yukon";
                    break;

                default:
                    break;
            
            }


        }
    }
}
