/*
 * Lets the user edit a customer's details. populateCustomerInfo stores the customer in a static
 * field and shows its current values as entry placeholders. saveCustomerInfo writes back only the
 * entries whose text checkCustomerInfo accepts, then returns that stored customer, so
 * populateCustomerInfo must run first. Typing in a name entry clears any error shown by
 * displayErrorMessage and cancels the customer alert on the edit-quote page.
 */
using System;
using System.Linq;
using Xamarin.Forms;

namespace WelreNix
{
    public partial class form_EditCustomer : ContentView
    {
        /// <summary>
        /// Static, so every instance of this view shares it; populateCustomerInfo sets it and
        /// saveCustomerInfo writes into it.
        /// </summary>
        public static customerInfo currentCustomer;
        /// <summary>
        /// Each checkCustomerInfo call overwrites this, so after saveCustomerInfo it holds only the
        /// result for the last entry checked, the postal code.
        /// </summary>
        public bool newInfoProvided;
        public bool requiredInfoProvided;
        public bool lesseeIsValid;

        public form_EditCustomer()
        {
            InitializeComponent();
            App.glbApp.glbStackMagnify(App.glbMagnifier, mainStack);
        }

        
        public void populateCustomerInfo(customerInfo customer)
        {
            // Must happen before saveCustomerInfo, which reads and assigns fields of
            // currentCustomer.
            currentCustomer = customer;
            // Old values go into Placeholder, not Text, so entries start empty and any entry left
            // untouched is skipped on save.
            newFNameEntry.Placeholder = customer.customerF_Name;
            newLNameEntry.Placeholder = customer.customerL_Name;
            newCompanyNameEntry.Placeholder = customer.companyName;
            newEmailEntry.Placeholder = customer.customerEMail;
            newPhoneNumEntry.Placeholder = customer.customerPhoneNum;
            newAddressEntry.Placeholder = customer.customerAddress;
            newAddress2Entry.Placeholder = customer.customerAddress2;
            newCityEntry.Placeholder = customer.customerCity;
            newProvinceEntry.Placeholder = customer.customerProvince;
            newPostalCodeEntry.Placeholder = customer.customerPostalCode;
        }

        public void newFNameEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Clears the label that displayErrorMessage may have added and cancels the page's
            // alert as soon as this name is edited.
            errorDisplay.Children.Clear();
            App.glbEditQuotePage.cancelCustomerAlert();
        }

        public void newLNameEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            errorDisplay.Children.Clear();
            App.glbEditQuotePage.cancelCustomerAlert();
        }

        public void newCompanyNameEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            errorDisplay.Children.Clear();
            App.glbEditQuotePage.cancelCustomerAlert();
        }

        public Boolean checkCustomerInfo(Entry field)
        {
            // Reset on every call so a result from an earlier entry never carries over.
            newInfoProvided = false;
            string text = field.Text;
            // Empty or whitespace-only text counts as no new info; for example "   " returns
            // false.
            if (!string.IsNullOrEmpty(text) && !string.IsNullOrWhiteSpace(text))
            {
                // Text equal to the placeholder, such as retyping the same first name, also
                // returns false, so an unchanged value is not reported as new.
                if (field.Text != field.Placeholder)
                {
                    newInfoProvided = true;
                }
            }
            return newInfoProvided;
        }

        
        public customerInfo saveCustomerInfo()
        {
            // Set before any entry is checked, so it is true even when no entry changed.
            App.glbEditQuotePage.newCustomerInfoAccepted = true;

            // The name entries are written only when their text is non-blank and differs from the
            // placeholder.
            if (checkCustomerInfo(newFNameEntry))
            {
                if (newFNameEntry.Text != " ")
                {
                    currentCustomer.customerF_Name = newFNameEntry.Text;
                }
                else
                {
                    currentCustomer.customerF_Name = currentCustomer.customerF_Name;
                }
            }
            if (checkCustomerInfo(newLNameEntry))
            {
                if (newLNameEntry.Text != " ")
                {
                    currentCustomer.customerL_Name = newLNameEntry.Text;
                }
                else
                {
                    currentCustomer.customerL_Name = currentCustomer.customerL_Name;
                }
            }
            if (checkCustomerInfo(newCompanyNameEntry))
            {
                if (newCompanyNameEntry.Text != " ")
                {
                    currentCustomer.companyName = newCompanyNameEntry.Text;
                }
                else
                {
                    currentCustomer.companyName = currentCustomer.companyName;
                }
            }
            // The contact and address entries follow the same rule and are copied with no further
            // check, so checkCustomerInfo alone decides each write.
            if (checkCustomerInfo(newEmailEntry))
            {
                currentCustomer.customerEMail = newEmailEntry.Text;
            }
            if (checkCustomerInfo(newPhoneNumEntry))
            {
                currentCustomer.customerPhoneNum = newPhoneNumEntry.Text;
            }
            if (checkCustomerInfo(newAddressEntry))
            {
                currentCustomer.customerAddress = newAddressEntry.Text;
            }
            if (checkCustomerInfo(newAddress2Entry))
            {
                currentCustomer.customerAddress2 = newAddress2Entry.Text;
            }
            if (checkCustomerInfo(newCityEntry))
            {
                currentCustomer.customerCity = newCityEntry.Text;
            }
            if (checkCustomerInfo(newProvinceEntry))
            {
                currentCustomer.customerProvince = newProvinceEntry.Text;
            }
            if (checkCustomerInfo(newPostalCodeEntry))
            {
                currentCustomer.customerPostalCode = newPostalCodeEntry.Text;
            }
            // Returns the same object held in currentCustomer, with only accepted entries changed.
            return currentCustomer;
        }

        public void displayErrorMessage()
        {
            // The count check keeps at most one error label, so repeated calls do not stack
            // messages until a name entry's text changes and clears the panel.
            if (errorDisplay.Children.Count < 1)
            {
                Label errorLabel = new Label();
                errorLabel.Text = "Please Provide Name For Lessee ";
                errorLabel.TextColor = Color.Red;
                errorLabel.FontAttributes = FontAttributes.Bold;
                errorDisplay.Children.Add(errorLabel);
            }
        }
    }
}
