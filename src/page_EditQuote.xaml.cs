/*
 * Edits an existing quote through two sub-forms, one for customer details and one for lease and
 * vehicle details, which the two buttons swap into mainStack. quoteToEdit must run first: it
 * stores the quote in a static field, shows its old summary values and fills both forms. On save,
 * the quote's info is replaced in App.glbUserQuotes and the split menu returns with the
 * user-quotes tab selected, but only when all three accepted flags are true. Otherwise the button
 * of the first failing section flashes red; the cancel methods stop that flashing and restore the
 * button's colours.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;




namespace WelreNix
{
    public partial class page_EditQuote : ContentPage
    {
        /// <summary>
        /// Static, so the quote being edited is shared by every instance of this page and stays set
        /// after the page is left.
        /// </summary>
        public static userQuote currentWorkingQuote;



        public form_EditCustomer editCustomerform;
        public form_EditLease editLeaseForm;

        public bool newCustomerInfoAccepted = false;
        public bool newVehicleInfoAccepted = false;
        public bool newLeaseInfoAccepted = false;

        public page_EditQuote()
        {
            InitializeComponent();
            if (App.isIOS)
            {
                 outerStack.Padding = new Thickness(0, 20, 0, 0);
            }

            App.glbEditQuotePage = this;
            App.glbApp.glbStackMagnify(App.glbMagnifier, outerStack);

            // Each form is created once per page, so switching between them keeps whatever was
            // entered.
            editCustomerform = new form_EditCustomer();
            editLeaseForm = new form_EditLease();
        }
        public void quoteToEdit(userQuote quote)
        {
            currentWorkingQuote = quote;

            oldLesseeName.Text = quote.quote_CustomerInfo.customerF_Name + " " + quote.quote_CustomerInfo.customerL_Name;
            oldLesseeCompanyName.Text = quote.quote_CustomerInfo.companyName;
            oldStartDate.Text = quote.quote_LeaseInfo.leaseStartDate.ToString("MM/dd/yyyy");
            oldVehDescription.Text = quote.quote_VehicleInfo.FullDesc;


            editCustomerform.populateCustomerInfo(quote.quote_CustomerInfo);
            editLeaseForm.populateLeaseInfo(quote.quote_LeaseInfo,quote.quote_VehicleInfo);
            return;
        }








        /// <summary>
        /// The save calls run before the flags are read, and each sets its accepted flag anew.
        /// </summary>
        public void saveBtn_Clicked(object sender, EventArgs e)
        {
            customerInfo newCustomer = editCustomerform.saveCustomerInfo();
            leaseInfo newLease = editLeaseForm.saveLeaseInfo();
            vehicleInfo newVehicle = editLeaseForm.saveVehicleInfo();
            


            if (newCustomerInfoAccepted && newLeaseInfoAccepted && newVehicleInfoAccepted)
            {
                // The index is read before Remove so the quote can be reinserted at its old
                // position, and the remove and reinsert raise change notifications on the
                // ObservableCollection. The quote must be in the list; otherwise IndexOf gives -1
                // and Insert throws ArgumentOutOfRangeException.
                int index = App.glbUserQuotes.IndexOf(currentWorkingQuote);
                App.glbUserQuotes.Remove(currentWorkingQuote);
                currentWorkingQuote.quote_CustomerInfo = newCustomer;
                currentWorkingQuote.quote_LeaseInfo = newLease;
                currentWorkingQuote.quote_VehicleInfo = newVehicle;
                App.glbUserQuotes.Insert(index, currentWorkingQuote);

                App.Current.MainPage = App.glbSplitMenu;
                // The as cast yields null if Detail is not a TabbedPage, so the split menu's
                // detail has to be one.
                TabbedPage curMenuDetailPage = App.glbSplitMenu.Detail as TabbedPage;
                curMenuDetailPage.CurrentPage = App.glbUserQuotesPage;
            }
            else
                if (newCustomerInfoAccepted == false)
                incompleteCustomerInfo();
            else if (newLeaseInfoAccepted == false)               
                incompleteLeaseInfo();

            // This runs in every case, including after a successful save. When only the vehicle
            // flag is false, neither button flashes.
            editLeaseForm.displayErrorMessage();
        }

        public void cancelBtn_Clicked(object sender, EventArgs e)
        {
            // Returns without touching the quote or the list; edits remain only in the forms.
            App.Current.MainPage = App.glbSplitMenu;
            return;
        }


        public void editCustomer_Clicked(object sender, EventArgs e)
        {

            // Clearing first keeps exactly one form in mainStack, and the cancel methods rely on
            // this when they read the first child.
            mainStack.Children.Clear();
            mainStack.Children.Add(editCustomerform);
            editCustomerBtn.BackgroundColor = Color.FromHex("#0270a9");
            editCustomerBtn.TextColor = Color.White;
            editLeaseBtn.BackgroundColor = Color.Default;
            editLeaseBtn.TextColor = Color.Default;
            return;
        }



        public void editLease_Clicked(object sender, EventArgs e)
        {
            mainStack.Children.Clear();
            mainStack.Children.Add(editLeaseForm);
            editLeaseBtn.BackgroundColor = Color.FromHex("#f06f08");
            editLeaseBtn.TextColor = Color.White;
            editCustomerBtn.BackgroundColor = Color.Default;
            editCustomerBtn.TextColor = Color.Default;
            return;
        }








        public void incompleteCustomerInfo()
        {
            // Captured by the callbacks; the repeat callback flips it after each cycle, so the
            // colour alternates once per cycle.
            bool whiteToBlack = false;

            // The arguments give a 16 ms frame rate, a 500 ms length and no easing. The per-frame
            // and finished callbacks both paint the current colour, and because the repeat
            // callback returns true, the animation restarts indefinitely.
            editCustomerBtn.Animate("customerAlert", x =>
            {
                if (!whiteToBlack)
                    editCustomerBtn.BackgroundColor = Color.FromHex("#0270a9");
                else
                    editCustomerBtn.BackgroundColor = Color.Red;
            }, 16, 500, null, (d, b) =>
            {
                if (!whiteToBlack)
                    editCustomerBtn.BackgroundColor = Color.FromHex("#0270a9");
                else
                    editCustomerBtn.BackgroundColor = Color.Red;

            }, () =>
            {
                whiteToBlack = !whiteToBlack;
                return true;
            });

            return;
        }
        public void cancelCustomerAlert()
        {
            // Aborts by the same name that incompleteCustomerInfo used, then restores the colours
            // according to whether the customer form is the one showing.
            editCustomerBtn.AbortAnimation("customerAlert");
            // First throws InvalidOperationException when mainStack has no children.
            View firstElement = mainStack.Children.First();

            if (firstElement == editCustomerform)
            {
                editCustomerBtn.BackgroundColor = Color.FromHex("#0270a9");
                editCustomerBtn.TextColor = Color.White;
            }
            else
            {
                editCustomerBtn.BackgroundColor = Color.Default;
                editCustomerBtn.TextColor = Color.Default;
            }
            return;
        }




        public void incompleteLeaseInfo()
        {
            // Uses the same flashing pattern as incompleteCustomerInfo, with the lease button's
            // colour and the animation name leaseAlert.
            bool whiteToBlack = false;

            editLeaseBtn.Animate("leaseAlert", x =>
            {
                if (!whiteToBlack)
                    editLeaseBtn.BackgroundColor = Color.FromHex("#f06f08");
                else
                    editLeaseBtn.BackgroundColor = Color.Red;
            }, 16, 500, null, (d, b) =>
            {
                if (!whiteToBlack)
                    editLeaseBtn.BackgroundColor = Color.FromHex("#f06f08");
                else
                    editLeaseBtn.BackgroundColor = Color.Red;

            }, () =>
            {
                whiteToBlack = !whiteToBlack;
                return true;
            });

            return;
        }
        public void cancelLeaseAlert()
        {
            // Pairs with incompleteLeaseInfo through the name leaseAlert; when the lease form is
            // showing, it restores the same colours that editLease_Clicked sets.
            editLeaseBtn.AbortAnimation("leaseAlert");
            View firstElement = mainStack.Children.First();

            if (firstElement == editLeaseForm)
            {
                editLeaseBtn.BackgroundColor = Color.FromHex("#f06f08");
                editLeaseBtn.TextColor = Color.White;
            }
            else
            {
                editLeaseBtn.BackgroundColor = Color.Default;
                editLeaseBtn.TextColor = Color.Default;
            }
            return;
        }



    }






}
