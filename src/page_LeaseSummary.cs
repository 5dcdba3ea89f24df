/*
 * Shows one lease and its vehicle on a summary page, and passes the chosen start date and payment
 * frequency on to the finalize page. insertLeaseDetails fills the page and stores the working
 * lease and vehicle in fields. pmntPickerIndex_Changed and finalizeBtn_Clicked read those fields
 * later, so they depend on a lease having been inserted first. displayMessage replaces the page
 * content with error labels and hides the finalize button, which the next insertLeaseDetails for a
 * vehicle not on hold shows again.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;


namespace WelreNix
{
    public partial class page_LeaseSummary : ContentPage
    {
        /// <summary>
        /// Null until insertLeaseDetails gets a vehicle that is not on hold; after that they hold
        /// the lease and vehicle that the picker handler and finalize button read.
        /// </summary>
        public leaseInfo currentWorkingLease = null;
        public vehicleInfo currentWorkingVehicle = null;

        /// <summary>
        /// These four values only decide whether each optional row is shown; the amount printed
        /// comes from the matching string field of the lease. They are public and are not set in
        /// this class.
        /// </summary>
        public decimal adjustmentValue = decimal.Zero;
        public decimal tradeValue = decimal.Zero;
        public decimal downpaymentValue = decimal.Zero;
        public decimal residualValue = decimal.Zero;

        public page_LeaseSummary ()
		{
			InitializeComponent ();

            // Registers this page as the global summary page and starts it hidden.
            App.glbLeaseSummaryPage = this;
            App.glbLeaseSummaryPage.Icon = "leaseSumm_icon.png";
            App.glbLeaseSummaryPage.IsVisible = false;

            App.glbApp.glbStackMagnify(App.glbMagnifier, outerStack);
            App.glbApp.glbStackMagnify(App.glbMagnifier, mainStack);

            // Only iOS gets the extra top padding of 20; other platforms keep the stack's own
            // padding.
            if (App.isIOS)
            {
                outerStack.Padding = new Thickness(0, 20, 0, 0);
            }

            leaseStartPicker.MinimumDate = new DateTime(2000, 1, 1);
            leaseStartPicker.MaximumDate = new DateTime(2099, 12, 31);

            // Index 0 is the monthly frequency in both handlers below.
            pmntFreqPicker.SelectedIndex = 0;
        }

        public void clearPageContent()
        {
            mainStack.Children.Clear();
        }

        public void insertLeaseDetails(leaseInfo lease, vehicleInfo vehicle)
        {
            // Clearing removes both an earlier error stack and mainGrid; mainGrid is added back at
            // the end only for a vehicle not on hold.
            clearPageContent();

            // A vehicle on hold leaves the page empty and keeps the previous working lease and
            // vehicle, with the finalize button hidden and disabled.
            if(!vehicle.OnHold)
            {
                currentWorkingLease = lease;
                currentWorkingVehicle = vehicle;

                finalizeLeaseBtn.Opacity = 1;
                finalizeLeaseBtn.IsEnabled = true;

                // Resets the frequency to monthly, to match basePmntDisplay, which is set to the
                // monthly base below.
                pmntFreqPicker.SelectedIndex = 0;

                displayImg.Source = vehicle.Image;

                fullDescDisplay.Text = vehicle.FullDesc;
                stockNumDisplay.Text = vehicle.StockNum;
                listPriceDisplay.Text = string.Format("{0:C2}", Convert.ToDecimal(vehicle.ListPrice));
                // A cap cost whose text is not a number shows as zero, as the net cost counts it.
                decimal capCost;
                decimal.TryParse(lease.capCost, out capCost);
                vehCostDisplay.Text = string.Format("{0:C2}", capCost);

                financeDisplay.Text = lease.isFinance.ToString();

                termDisplay.Text = lease.term;
                intRateDisplay.Text = lease.interestRate + "%";

                basePmntDisplay.Text = lease.pmntMonthlyBase;

                netCostDisplay.Text = string.Format("{0:C2}", Convert.ToDecimal(lease.netCost));

                // The adjustment row shows for any nonzero value, negatives included, while the
                // other three rows need a value above zero; for example, -50 shows an adjustment
                // but hides a down payment.
                if (adjustmentValue == decimal.Zero)
                {
                    adjustmentsLbl.TextColor = Color.FromHex("#c2c4c1");
                    adjustmentsDisplay.IsVisible = false;
                }
                else
                { 
                    adjustmentsDisplay.Text = string.Format("{0:C2}", Convert.ToDecimal(lease.adjustments));
                    adjustmentsLbl.TextColor = Color.Default;
                    adjustmentsDisplay.IsVisible = true;
                }

                if(downpaymentValue > decimal.Zero)
                {
                    downPmntDisplay.Text = string.Format("{0:C2}", Convert.ToDecimal(lease.downpayment));
                    downPmntLbl.TextColor = Color.Default;
                    downPmntDisplay.IsVisible = true;
                }
                else
                {
                    downPmntLbl.TextColor = Color.FromHex("#c2c4c1");
                    downPmntDisplay.IsVisible = false;
                }

                if (tradeValue > decimal.Zero)
                {
                    tradeInDisplay.Text = string.Format("{0:C2}", Convert.ToDecimal(lease.tradeCredit));
                    tradeLbl.TextColor = Color.Default;
                    tradeInDisplay.IsVisible = true;
                }
                else
                {
                    tradeLbl.TextColor = Color.FromHex("#c2c4c1");
                    tradeInDisplay.IsVisible = false;
                }

                if (residualValue > decimal.Zero)
                {
                    residualDisplay.Text = string.Format("{0:C2}", Convert.ToDecimal(lease.residual));
                    residualLbl.TextColor = Color.Default;
                    residualDisplay.IsVisible = true;
                }
                else
                {
                    residualLbl.TextColor = Color.FromHex("#c2c4c1");
                    residualDisplay.IsVisible = false;
                }

                mainStack.Children.Add(mainGrid);
            }
            else
            {
                finalizeLeaseBtn.Opacity = 0;
                finalizeLeaseBtn.IsEnabled = false;
            }
        }

        /// <summary>
        /// An empty list changes nothing, so the current content and button stay as they are.
        /// </summary>
        public void displayMessage(List<Label> errorList)
        {
            if(errorList.Count >= 1)
            {
                clearPageContent();

                StackLayout tempStack = new StackLayout();
                tempStack.HorizontalOptions = LayoutOptions.CenterAndExpand;

                foreach (Label errorMessage in errorList)
                {
                    tempStack.Children.Add(errorMessage);
                }

                // Hidden by opacity and disabled, so a tap finalizes no lease; insertLeaseDetails
                // shows and enables it again.
                finalizeLeaseBtn.Opacity = 0;
                finalizeLeaseBtn.IsEnabled = false;

                mainStack.Children.Add(tempStack);
                // The labels now sit in tempStack, so clearing the caller's list leaves them on
                // screen and lets the list be refilled for the next message.
                errorList.Clear();
            }
        }

        public void pmntPickerIndex_Changed(object sender, EventArgs e)
        {

            var tempPicker = sender as Picker;
            int currentIndex = tempPicker.SelectedIndex;

            // With no working lease the handler does nothing.
            if(currentWorkingLease != null)
            {
                // Indexes 0 to 3 pick the monthly, semi-monthly, bi-weekly or weekly base payment;
                // any other index, such as -1 for no selection, leaves the shown payment
                // unchanged.
                switch (currentIndex)
                {
                    case 0:
                        basePmntDisplay.Text = currentWorkingLease.pmntMonthlyBase;
                        break;
                    case 1:
                        basePmntDisplay.Text = currentWorkingLease.pmntSemiMonthlyBase;
                        break;
                    case 2:
                        basePmntDisplay.Text = currentWorkingLease.pmntBiWeeklyBase;
                        break;
                    case 3:
                        basePmntDisplay.Text = currentWorkingLease.pmntWeeklyBase;
                        break;
                }
            }

        }

        public void finalizeBtn_Clicked(object sender, EventArgs e)
	    {
		    // The new page becomes the main page before the lease is updated; the lease is then
		    // passed through App.glbFinalizeLeasePage, not through the object just created.
		    Application.Current.MainPage = new page_FinalizeLease();

            // Writes straight into the working lease set by insertLeaseDetails, so the start date
            // and frequency stay on that shared object.
            currentWorkingLease.leaseStartDate = leaseStartPicker.Date;

            // Uses the same index order as pmntPickerIndex_Changed; an index outside 0 to 3 leaves
            // chosenPmntFreq as it was.
            switch (pmntFreqPicker.SelectedIndex)
            {
                case 0:
                    currentWorkingLease.chosenPmntFreq = "Monthly";
                    break;
                case 1:
                    currentWorkingLease.chosenPmntFreq = "Semi-Monthly";
                    break;
                case 2:
                    currentWorkingLease.chosenPmntFreq = "Bi-Weekly";
                    break;
                case 3:
                    currentWorkingLease.chosenPmntFreq = "Weekly";
                    break;
            }

            App.glbFinalizeLeasePage.compileLeaseData(currentWorkingLease, currentWorkingVehicle);
        }
    }
}
