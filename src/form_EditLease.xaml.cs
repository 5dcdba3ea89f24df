using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelreNix
{
    public partial class form_EditLease : ContentView
    {

        /// <summary>
        /// Held in a static field, so every instance of this form shares the lease and vehicle last
        /// passed to populateLeaseInfo.
        /// </summary>
        public static leaseInfo currentLease;
        public static vehicleInfo currentVehicle;
        public bool newInfoProvided;
        public List<Label> errorList = new List<Label>();
        public vehicleInfo tmpVehicle;
        public bool acceptedValue;

        public form_EditLease()
		{
            InitializeComponent();
            App.glbApp.glbStackMagnify(App.glbMagnifier, mainStack);
            tmpVehicle = new vehicleInfo();
            tmpVehicle.Image = "img_null.png";
            tmpVehicle.FullDesc = "No Stock Vehicle Selected";
            tmpVehicle.StockNum = "None";
        }

        /// <summary>
        /// Saved values go into placeholders rather than text, so an untouched field stays empty
        /// and checkLeaseInfo treats it as unchanged.
        /// </summary>
        public void populateLeaseInfo(leaseInfo lease, vehicleInfo vehicle)
        {

            currentLease = lease;
            currentVehicle = vehicle;

            // pass in current lease info to textbox placeholders
            newStockNumEntry.Placeholder = vehicle.StockNum;
            selectedVehDesc.Text = vehicle.FullDesc;
            selectedVehVin.Text = vehicle.VIN;
            newCapCostEntry.Placeholder = lease.capCost;
            leaseStartPicker.Date = lease.leaseStartDate;
            newTermEntry.Placeholder = lease.term;
            newIntRateEntry.Placeholder = lease.interestRate;
            financeToggle.IsToggled = lease.isFinance;
            newAdjsEntry.Placeholder = lease.adjustments;
            newDownpmntEntry.Placeholder = lease.downpayment;
            newTradeInEntry.Placeholder = lease.tradeCredit;
            newNetCapCostEntry.Placeholder = lease.netCost;
            newResidualEntry.Placeholder = lease.residual;
            // Case labels must match the picker item order in the XAML; an unknown frequency
            // leaves the picker selection as it was.
            switch (lease.chosenPmntFreq)
            {
                case "Monthly":
                    pmntFreqPicker.SelectedIndex = 0;
                    break;
                case "Semi-Monthly":
                    pmntFreqPicker.SelectedIndex = 1;
                    break;
                case "Bi-Weekly":
                    pmntFreqPicker.SelectedIndex = 2;
                    break;
                case "Weekly":
                    pmntFreqPicker.SelectedIndex = 3;
                    break;
            }
            monthlyPmntDisplay.Text = lease.pmntMonthlyBase;
            semiMonthlyPmntDisplay.Text = lease.pmntSemiMonthlyBase;
            biWeeklyPmntDisplay.Text = lease.pmntBiWeeklyBase;
            weeklyPmntDisplay.Text = lease.pmntWeeklyBase;
        }

        /// <summary>
        /// Returns true only when the field has non-blank text that differs from its placeholder;
        /// it also overwrites the shared newInfoProvided field.
        /// </summary>
        public bool checkLeaseInfo(Entry field)
        {
            newInfoProvided = false; // reset bool
            string leaseInfoEntered = field.Text;

            // if lease info field is populated and wasn't the starting placeholder...
            if (!String.IsNullOrEmpty(leaseInfoEntered) && !String.IsNullOrWhiteSpace(leaseInfoEntered))
            {
                if (field.Text != field.Placeholder) // if field info was entered by the user, indicate as so
                {
                    newInfoProvided = true;
                }

            }
            return newInfoProvided; // if new info wasn't provided, newInfoProvided will be falsified and return so
        }

        public void financeToggle_Toggled(object sender, ToggledEventArgs e)
        {
            calculateNewPayments();
        }
        public void newResidualEntry_Unfocused(object sender, EventArgs e)
        {
            calculateNewPayments();
        }
        public void newTermEntry_Unfocused(object sender, EventArgs e)
        {
            updateNetCost();
        }
        public void newIntRateEntry_Unfocused(object sender, EventArgs e)
        {
            updateNetCost();
        }
        public void newCapCostEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            updateNetCost();
        }
        public void newAdjsEntry_Unfocused(object sender, EventArgs e)
        {
            updateNetCost();
        }
        public void newDownPmntEntry_Unfocused(object sender, EventArgs e)
        {
            updateNetCost();
        }
        public void newTradeInEntry_Unfocused(object sender, EventArgs e)
        {
            updateNetCost();
        }
        /// <summary>
        /// Net cost = cap cost + adjustments - down payment - trade-in; for example 30000 + 500 -
        /// 2000 - 3000 gives 25500. Text that fails to parse counts as 0.
        /// </summary>
        public void updateNetCost()
        {
            decimal CapCost, Adjs, Downpayment, Tradein;

            // strip currency/comma notation from value and parse into available variable
            // check if value entered is new, otherwise use stored value

            // Cap Cost
            if (checkLeaseInfo(newCapCostEntry))
            {
                Decimal.TryParse(newCapCostEntry.Text, out CapCost);
            }
            else
            {
                Decimal.TryParse(currentLease.capCost, out CapCost);
            }
            // Adjs
            if (checkLeaseInfo(newAdjsEntry))
            {
                Decimal.TryParse(newAdjsEntry.Text, out Adjs);
            }
            else
            {
                Decimal.TryParse(currentLease.adjustments, out Adjs);
            }
            // Downpayment
            if (checkLeaseInfo(newDownpmntEntry))
            {
                Decimal.TryParse(newDownpmntEntry.Text, out Downpayment);
            }
            else
            {
                Decimal.TryParse(currentLease.downpayment, out Downpayment);
            }
            // Trade Credit
            if (checkLeaseInfo(newTradeInEntry))
            {
                Decimal.TryParse(newTradeInEntry.Text, out Tradein);
            }
            else
            {
                Decimal.TryParse(currentLease.tradeCredit, out Tradein);
            }
            // calculate new net cap cost from provided info
            decimal newNetCost = CapCost + Adjs - Downpayment - Tradein;

            // Writing the result here makes it the net cost that calculateNewPayments reads in the
            // next step.
            newNetCapCostEntry.Text = newNetCost.ToString(); // apply updated calculated amount into entry field

            // if new net cap cost is more than 0, automatically have the form operate a new calc for payments
            if (newNetCost > 0)
            {
                newNetCapCostEntry.BackgroundColor = Color.Default;
                resetErrorDisplay(); // if there was an error it has been corrected; reset the error display
                calculateNewPayments();
            }
            else
            {
                newNetCapCostEntry.BackgroundColor = Color.Red;
                setErrorMessage("netCostBelow0"); // new net cap cost equal to or below zero -> display error and don't attempt to recalculate new payment
                monthlyPmntDisplay.Text = "...";
                semiMonthlyPmntDisplay.Text = "...";
                biWeeklyPmntDisplay.Text = "...";
                weeklyPmntDisplay.Text = "...";
                displayErrorMessage();
            }

        }

        /// <summary>
        /// Each value comes from the field when the user changed it, or else from the saved lease;
        /// any invalid value adds an error and leaves the payments blank.
        /// </summary>
        public void calculateNewPayments()
        {
            // take current text from entry fields and pass through to calcPayment variables (if blank use existing(placeholder))

            // base amounts needed to calculate new lease payment
            decimal calcNetCapCost, calcResidual;
            float calcInterestRate;
            bool calcIsFinance = financeToggle.IsToggled;
            int calcTerm;
            bool validEntry = true;

            // attempt to parse value from field, or use stored value
            // Net Cap Cost
            if (checkLeaseInfo(newNetCapCostEntry))
            {
                // Text that does not parse counts as 0, as in updateNetCost.
                decimal.TryParse(newNetCapCostEntry.Text, out calcNetCapCost);
            }
            else
            {
                calcNetCapCost = Convert.ToDecimal(currentLease.netCost);
            }
            // Term
            if (checkLeaseInfo(newTermEntry))
            {
                // term cannot be equal to 0
                int newTerm;
                int.TryParse(newTermEntry.Text, out newTerm);
                if (newTerm > 0)
                {
                    calcTerm = newTerm;
                }
                else
                {
                    calcTerm = 0;
                    validEntry = false;
                    setErrorMessage("termEquals0"); // display error if term equals 0
                }
            }
            else
            {
                calcTerm = Convert.ToInt16(currentLease.term);
            }
            // Interest Rate
            if (checkLeaseInfo(newIntRateEntry))
            {
                // interest rate cannot be negative or equal 0
                float newIntRate;
                float.TryParse(newIntRateEntry.Text, out newIntRate);
                if (newIntRate > 0)
                {
                    calcInterestRate = newIntRate;
                }
                else
                {
                    calcInterestRate = 0;
                    validEntry = false;
                    setErrorMessage("intRateEquals0"); // display error if int rate equals 0
                }
            }
            else
            {
                calcInterestRate = Convert.ToSingle(currentLease.interestRate);
            }
            // check if residual value is legit compared to net cost for pmnt calculation to be accurate
            // Residual
            if (checkLeaseInfo(newResidualEntry))
            {
                // if the residual value is greater or equal to net cap cost, calc payment will be negative - not possible
                decimal newResidual;
                decimal.TryParse(newResidualEntry.Text, out newResidual);
                // The residual is compared with the net cost chosen above, so the net cost has to
                // be resolved first.
                if (newResidual >= calcNetCapCost)
                {
                    calcResidual = 0;
                    validEntry = false;
                    setErrorMessage("invalidResidual"); // display error value equal or above net cost
                }
                else
                {
                    calcResidual = newResidual;
                }
            }
            else
            {
                decimal.TryParse(currentLease.residual, out calcResidual);
            }

            // pass collected info into calcPmnt function only if all fields are valid
            if (validEntry)
            {
                // error message is removed from error display area
                resetErrorDisplay(); // if all fields are valid display shouldn't contain any past errors

                // Set before the call so that the later displayPayments result is known to belong
                // to this form; displayPayments clears it again.
                App.editQuotePmntRefresh = true;
                App.calculateLeasePayment(calcTerm, calcNetCapCost, calcResidual, calcInterestRate, calcIsFinance);
            }
            else
            {
                // clear payments and display error message
                monthlyPmntDisplay.Text = "...";
                semiMonthlyPmntDisplay.Text = "...";
                biWeeklyPmntDisplay.Text = "...";
                weeklyPmntDisplay.Text = "...";

                displayErrorMessage();
            }
            
        }



        /// <summary>
        /// Converts a monthly amount to the other frequencies by scaling the yearly total; for
        /// example 520 monthly gives 260 semi-monthly, 240 bi-weekly and 120 weekly.
        /// </summary>
        public void displayPayments(string payment)
        {
            App.editQuotePmntRefresh = false;

            // The service sends the payment in invariant form; throws if it is not numeric.
            decimal newMonthlyPmnt = Convert.ToDecimal(payment, CultureInfo.InvariantCulture);
            decimal newSemiMonthlyPmnt = newMonthlyPmnt * 12 / 24;
            decimal newBiWeeklyPmnt = newMonthlyPmnt * 12 / 26;
            decimal newWeeklyPmnt = newMonthlyPmnt * 12 / 52;

            monthlyPmntDisplay.Text = String.Format("{0:C2}", newMonthlyPmnt);
            semiMonthlyPmntDisplay.Text = String.Format("{0:C2}", newSemiMonthlyPmnt);
            biWeeklyPmntDisplay.Text = String.Format("{0:C2}", newBiWeeklyPmnt);
            weeklyPmntDisplay.Text = String.Format("{0:C2}", newWeeklyPmnt);

        }
        /// <summary>
        /// With a stock number entered, a lookup starts and the flashing alert stops; with the
        /// field empty, the vehicle is reset to the placeholder.
        /// </summary>
        public void refreshStockNumBtn_Clicked(object sender, EventArgs e)
        {
            // if there is something entered into the stock number entry, process as so
            // if nothing is in the stock number entry, and a 'clear' is triggered, process as so
            if(!String.IsNullOrWhiteSpace(newStockNumEntry.Text))
            {
                checkCurrentVehicle();
                refreshStockNumBtn.AbortAnimation("colorChange");
                refreshStockNumBtn.BackgroundColor = Color.FromHex("#0270a9");
            }
            else
            {
                currentVehicle = tmpVehicle;
                refreshVehicle();
            }
        }


        public void removeVehicleBtn_Clicked(object sender, EventArgs e)
        {
            currentVehicle = tmpVehicle;
            refreshVehicle();

        }


        /// <summary>
        /// Looks up inventory only when the entered stock number differs from the current vehicle;
        /// the result comes back through locateByStockNum.
        /// </summary>
        public void checkCurrentVehicle()
        {
            // if there is new vehicle info and current vehicle stock number is diff in compare
            // set form to listen for inventory list update, then pass stock number to update list
            if(currentVehicle == null)
            {
                currentVehicle = tmpVehicle;
            }
            if(newStockNumEntry.Text != null && newStockNumEntry.Text != "")
            {
                if(currentVehicle.StockNum != newStockNumEntry.Text)
                {
                    // Flag set before the list build so that the result is sent to this form;
                    // locateByStockNum clears it.
                    App.editQuoteStockNumRefresh = true;
                    App.constructInventoryList(newStockNumEntry.Text);
                }
            }
        }

        public void locateByStockNum(ObservableCollection<vehicleInfo> inventorySource)
        {
            App.editQuoteStockNumRefresh = false;
            // when given an observable collection of vehicles, scan entire object for stock number match
            bool vehFound = false;
            // The loop keeps going after a match, so if a stock number appears twice, the last
            // match wins.
            foreach(var vehicle in inventorySource)
            {
                if(vehicle.StockNum == newStockNumEntry.Text)
                {
                    vehFound = true;
                    currentVehicle = vehicle;
                    refreshVehicle();
                }
            }
            if(!vehFound)
            {
                setErrorMessage("noMatchFound");
                // also display error message in error page
                displayErrorMessage();
                currentVehicle = tmpVehicle;
                refreshVehicle();
            }
        }

        public void refreshVehicle()
        {
            // refresh display of vehicle information with extracted stock number

            newCapCostEntry.Text = currentVehicle.ListPrice;
            selectedVehDesc.Text = currentVehicle.FullDesc;
            selectedVehVin.Text = currentVehicle.VIN;  
        }


        public void newStockNumEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            refreshStockNumAlert();
            resetErrorDisplay();

        }

        /// <summary>
        /// Toggles the button between two colours about every 500 ms until
        /// AbortAnimation("colorChange") is called; returning true repeats it.
        /// </summary>
        public void refreshStockNumAlert()
        {
            bool whiteToBlack = false;

            refreshStockNumBtn.Animate("colorChange", x =>
            {
                if (!whiteToBlack)
                    refreshStockNumBtn.BackgroundColor = Color.FromHex("#0270a9");
                else
                    refreshStockNumBtn.BackgroundColor = Color.Black;
            }, 16, 500, null, (a, d) =>
            {
                if (!whiteToBlack)
                    refreshStockNumBtn.BackgroundColor = Color.FromHex("#0270a9");
                else
                    refreshStockNumBtn.BackgroundColor = Color.Black;
            },() =>
            {
                whiteToBlack = !whiteToBlack;
                return true;
            });
        }

        /// <summary>
        /// Only queues a label; nothing appears until displayErrorMessage runs. Unknown keys are
        /// ignored.
        /// </summary>
        public void setErrorMessage(string error)
        {
                // label displays error text as specified by error type
                switch (error)
                {
                    case "netCostBelow0":
                        incompleteQuoteMessage("Net Cap Cost Cannot Equal Zero Or Negative");
                         break;
                    case "termEquals0":
                        incompleteQuoteMessage("Term Cannot Equal Zero");
                        break;
                    case "intRateEquals0":
                        incompleteQuoteMessage("Interest Rate Cannot Equal Zero");
                        break;
                    case "invalidResidual":
                        incompleteQuoteMessage("Residual Value Cannot Equal or Exceed Net Cap Cost");
                        break;
                    case "noMatchFound":
                        incompleteQuoteMessage("Stock Number Provided Does Not Match Any Available Vehicle in Inventory");
                        break;
                    case "capCostEquals0":
                        incompleteQuoteMessage("Cap Cost Cannot Equal Zero");
                        break;
                }
        }

        public void incompleteQuoteMessage(string message)
        {
            Label incompleteAlert = new Label();
            incompleteAlert.Text = message;
            incompleteAlert.TextColor = Color.Red;
            incompleteAlert.HorizontalOptions = LayoutOptions.CenterAndExpand;
            incompleteAlert.FontSize = 15;
            incompleteAlert.FontAttributes = FontAttributes.Bold;
            // and add errorCode to list of errors
            errorList.Add(incompleteAlert);
        }

        /// <summary>
        /// Replaces the whole display with all queued errors, then empties the queue, so each error
        /// is shown only once.
        /// </summary>
        public void displayErrorMessage()
        {
            if(errorList.Count >= 1)
            {
                // clear whatever is currently in the display area
                errorDisplay.Children.Clear();
                // construct new stack layout that contains the new error message
                StackLayout newErrorDisplay = new StackLayout();
                newErrorDisplay.HorizontalOptions = LayoutOptions.FillAndExpand;
                newErrorDisplay.VerticalOptions = LayoutOptions.FillAndExpand;

                // if multiple errors are present, print them all to the display
                foreach (var error in errorList)
                {
                    newErrorDisplay.Children.Add(error);
                }
                // and add to main error display area
                errorDisplay.Children.Add(newErrorDisplay);
                // clear the display list after being added to display area
                errorList.Clear();
            }
        }

        /// <summary>
        /// Clears only what is shown, not the queued errorList.
        /// </summary>
        public void resetErrorDisplay()
        {
            // clear all errors from the display area
            errorDisplay.Children.Clear();
            App.glbEditQuotePage.cancelLeaseAlert();
        }

        
        /// <summary>
        /// Writes only user-changed fields back into the shared lease. An invalid cap cost, term,
        /// rate or net cost is left unsaved and marks the edit as not accepted.
        /// </summary>
        public leaseInfo saveLeaseInfo()
        {

            // check fields for validity compared to placeholder, then assign new inputs if needed
            App.glbEditQuotePage.newLeaseInfoAccepted = true;
            if (checkLeaseInfo(newCapCostEntry))
            {
                if (checkValue(newCapCostEntry.Text))
                {
                    currentLease.capCost = newCapCostEntry.Text;
                }
                else
                {
                    App.glbEditQuotePage.newLeaseInfoAccepted = false;
                    setErrorMessage("capCostEquals0");
                }
            }
            if (checkLeaseInfo(newTermEntry))
            {
                // The term is whole months, as calculateNewPayments reads it.
                int newTerm;
                if (int.TryParse(newTermEntry.Text, out newTerm) && newTerm > 0)
                {
                    currentLease.term = newTermEntry.Text;
                }
                else
                {
                    App.glbEditQuotePage.newLeaseInfoAccepted = false;
                    setErrorMessage("termEquals0");
                }

            }
            if (checkLeaseInfo(newIntRateEntry))
            {
                if (checkValue(newIntRateEntry.Text))
                {
                    currentLease.interestRate = newIntRateEntry.Text;
                }
                else
                {
                    App.glbEditQuotePage.newLeaseInfoAccepted = false;
                    setErrorMessage("intRateEquals0");
                }
            }
            if (checkLeaseInfo(newAdjsEntry))
            {
                currentLease.adjustments = newAdjsEntry.Text;
            }
            if (checkLeaseInfo(newDownpmntEntry))
            {
                currentLease.downpayment = newDownpmntEntry.Text;
            }
            if (checkLeaseInfo(newTradeInEntry))
            {
                currentLease.tradeCredit = newTradeInEntry.Text;
            }
            if (checkLeaseInfo(newNetCapCostEntry))
            {
                if (checkValue(newNetCapCostEntry.Text))
                {
                    currentLease.netCost = newNetCapCostEntry.Text;
                }
                else
                {
                    App.glbEditQuotePage.newLeaseInfoAccepted = false;
                    setErrorMessage("netCostBelow0");
                }
            }
            if (checkLeaseInfo(newResidualEntry))
            {
                currentLease.residual = newResidualEntry.Text;
            }

            // Indexes follow the picker item order; with no selection (-1) the saved frequency
            // stays as it was.
            switch (pmntFreqPicker.SelectedIndex)
            {
                case 0:
                    currentLease.chosenPmntFreq = "Monthly";
                    break;
                case 1:
                    currentLease.chosenPmntFreq = "Semi-Monthly";
                    break;
                case 2:
                    currentLease.chosenPmntFreq = "Bi-Weekly";
                    break;
                case 3:
                    currentLease.chosenPmntFreq = "Weekly";
                    break;
            }
            // Payment texts are saved as displayed, so they may be currency-formatted or "..."
            // placeholders.
            currentLease.pmntMonthlyBase = monthlyPmntDisplay.Text;
            currentLease.pmntSemiMonthlyBase = semiMonthlyPmntDisplay.Text;
            currentLease.pmntBiWeeklyBase = biWeeklyPmntDisplay.Text;
            currentLease.pmntWeeklyBase = weeklyPmntDisplay.Text;
            currentLease.isFinance = financeToggle.IsToggled;

            // check if start date is different from current
            if(currentLease.leaseStartDate != leaseStartPicker.Date)
            {
                currentLease.leaseStartDate = leaseStartPicker.Date;
            }
            
            return currentLease;
        }


        public vehicleInfo saveVehicleInfo()
        {
            App.glbEditQuotePage.newVehicleInfoAccepted = true;
            return currentVehicle;
        }

        /// <summary>
        /// Accepts only values strictly above zero; non-numeric text counts as zero.
        /// </summary>
        public bool checkValue(string value)
        {
            decimal newValue;
            decimal.TryParse(value, out newValue);
            if (newValue > 0)
            {
                acceptedValue = true;
            }
            else
            {
                acceptedValue = false;
            }
            return acceptedValue;
        }
    }   


}
