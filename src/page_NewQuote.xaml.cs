/*
 * Builds a lease or finance quote from entry fields on a tabbed page. The list price, adjustments,
 * down payment and trade-in feed a running net cost; the term, rate and residual feed payments.
 * checkCurrentVehicle and checkQuoteFields resolve the vehicle, either as a placeholder or through
 * an inventory lookup that comes back through locateByStockNum, and then validate the required
 * entries. Validation problems build up as red labels in errorList. displayPmntError shows them
 * under the form, or the lease summary page shows them. Valid input goes to
 * App.calculateLeasePayment, and displayPayments formats the result and, after a lease-prep click,
 * passes a leaseInfo to the summary page.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelreNix
{
  public partial class page_NewQuote : ContentPage
  {
    /// <summary>
    /// Set by checkQuoteFields just before each validateField call: true when that entry has text.
    /// validateField picks its branch from it.
    /// </summary>
    public bool fieldIsValid;
    /// <summary>
    /// True while a lookup started from the stock number field (Completed or refresh) is pending.
    /// checkCurrentVehicle returns early when it is set, a match in locateByStockNum clears it, and
    /// isQuoteComplete does nothing while it is true.
    /// </summary>
    public bool stockNumRefresh = false;
    /// <summary>
    /// Pending error labels added by incompleteQuoteMessage. displayPmntError empties the list
    /// after moving the labels onto the screen.
    /// </summary>
    public List<Label> errorList = new List<Label>();
    /// <summary>
    /// Recomputed on each calculatePayments pass; any failed required check turns it false and
    /// blocks the calculation.
    /// </summary>
    public bool calcPmnt = true;
    /// <summary>
    /// Placeholder vehicle used when no stock vehicle is resolved, with StockNum "tmp" or "None".
    /// </summary>
    public vehicleInfo tmpVehicle; 
    /// <summary>
    /// These four flags are written only by validateField and gate the calculation in
    /// checkQuoteFields. Each one keeps its value between passes until its entry is visited again.
    /// </summary>
    bool termValid = false;
    bool listPriceValid = false;
    bool intRateValid = false;
    bool netCostValid = false;
      
    public page_NewQuote ()
    {
      InitializeComponent ();

      // On iOS the outer stack gets 20 units of top padding and the button row gets 5 units of
      // side padding.
      if (App.isIOS)
      {
        outerStack.Padding = new Thickness(0, 20, 0, 0);
        btnStack.Padding = new Thickness(5, 0, 5, 0);
      }

      // Registers this instance globally so other pages can reach it, then applies the app-wide
      // magnifier to both stacks.
      App.glbNewQuotePage = this;
      App.glbNewQuotePage.Icon = "quote_icon.png";
      App.glbApp.glbStackMagnify(App.glbMagnifier, outerStack);
      App.glbApp.glbStackMagnify (App.glbMagnifier, mainStack);
    }

    public bool leasePrepClicked = false;

    /// <summary>
    /// Fills the form from an inventory selection. The price is formatted to two decimals, so
    /// "25999.5" becomes "25999.50". The optional amounts are cleared and old payments hidden
    /// before the net cost is recomputed.
    /// </summary>
    public void insertInventoryVehicle(vehicleInfo selectedVehicle)
    {

      stockNumberEntry.Text = selectedVehicle.StockNum;

      listPriceEntry.Text = String.Format("{0:0.00}", Convert.ToDecimal(selectedVehicle.ListPrice));
     
      clearFields();
      pmntStack.IsVisible = false;
      // updateNetCost dereferences App.glbLeaseSummaryPage, so that page must already exist when
      // this runs.
      updateNetCost();
    }
    
    /// <summary>
    /// Changing the finance toggle makes the displayed payments stale, so they are hidden until
    /// recalculated.
    /// </summary>
    public void switch_Toggled(object sender, ToggledEventArgs e)
    {
      if (pmntStack.IsVisible)
      {
        pmntStack.IsVisible = false;
      }
    }

    /// <summary>
    /// Creates the inventory menu the first time it is needed, then shows it as the split menu's
    /// detail page.
    /// </summary>
    public void  backToInvBtn_Clicked (object sender, EventArgs e)
    {
      if (App.glbInventoryMenu == null)
      {
        App.glbInventoryMenu = new menu_Inventory();
        App.glbSplitMenu.Detail = App.glbInventoryMenu;
        backToInvMain();
      }
      else
      {
        App.glbSplitMenu.Detail = App.glbInventoryMenu;
        backToInvMain();
      }

    }

    /// <summary>
    /// Resets the inventory page to its start only when the quote's vehicle is not the one the
    /// inventory page has selected. App.glbInventoryPage must be non-null here.
    /// </summary>
    public void backToInvMain()
    {
      if (App.glbCurrentSelectedVehicle != App.glbInventoryPage.currentSelectedVehicle)
      {
        App.glbInventoryPage.toInvStart();
        App.glbInventoryMenu.CurrentPage = App.glbInventoryPage;
      }
    }
    

    /// <summary>
    /// Sets leasePrepClicked so that the next displayPayments call builds lease details, then
    /// resolves the vehicle and switches the parent tab to the summary page. The summary page is
    /// created on first use. myTab is null if the parent is not a TabbedPage.
    /// </summary>
    public void leasePrepBtn_Clicked(object sender, EventArgs e)
    {
      TabbedPage myTab = this.Parent as TabbedPage;


      stockNumRefresh = false;

      if (App.glbLeaseSummaryPage == null)
      {
        App.glbLeaseSummaryPage = new page_LeaseSummary();
        leasePrepClicked = true;
        checkCurrentVehicle();
        myTab.CurrentPage = App.glbLeaseSummaryPage;
      }
      else
      {
        leasePrepClicked = true;
        checkCurrentVehicle();
        myTab.CurrentPage = App.glbLeaseSummaryPage;
      }
    }

    public void calcPmntBtn_Clicked(object sender, EventArgs e)
    {
      calculatePayments ();
    }

    /// <summary>
    /// Checks net cost, term and interest rate again from their text, since they may have changed
    /// since the last validation; the residual is optional and blank counts as 0. Only when every
    /// required check passes is the payment grid restored and the calculation requested.
    /// displayPmntError then runs in every case and shows whatever labels errorList holds.
    /// </summary>
    public void calculatePayments()
    {
      decimal netcapValue, residual;
      float intRate;
      bool finance = financeToggle.IsToggled;

      calcPmnt = true;

      // error checking for net cost
      if (netCostEntry.Text == null || netCostEntry.Text == "")
      {
        calcPmnt = false;
        netcapValue = 0;
        this.setErrorMessage("noNetCost");
      }
      else
      {
        netCostLbl.TextColor = Color.Default;
        // Text that does not parse yields 0, so "abc" is reported with the same "cannot be zero or
        // negative" message as "0" or "-5".
        decimal.TryParse(netCostEntry.Text, out netcapValue);
        if (netcapValue <= 0)
        {
          this.calcPmnt = false;
          netcapValue = 0;
          this.setErrorMessage("netCostBelowZero");
        }
      }

      
      //  error checking for term

      int term;

      if (termEntry.Text == null || termEntry.Text == "")
      {
        calcPmnt = false;
        term = 0;
        setErrorMessage("noTerm");
      }
      else
      {
        termLbl.TextColor = Color.Default;
        // As in validateField, a term that is not whole months above 0 is invalid.
        int.TryParse(termEntry.Text, out term);
        if (term <= 0)
        {
          calcPmnt = false;
          setErrorMessage("invalidTerm");
        }
      }
  
      // error checking for int rate

      if (intRateEntry.Text == null || intRateEntry.Text == "")
      {
        calcPmnt = false;
        intRate = 0;
        setErrorMessage("noIntRate");
      }
      else
      {
        intRateLbl.TextColor = Color.Default;
        // A rate of "0" or "-1", or text that does not parse, gives intRate <= 0 and the
        // intRateZero message.
        float.TryParse(intRateEntry.Text, out intRate);
        if (intRate <= 0)
        {
          calcPmnt = false;
          setErrorMessage("intRateZero");
        }
      }


      //  error checking for residual
      if (residualEntry.Text == null || residualEntry.Text == "")
      {
        residual = 0; 
      }
      else
      {
        decimal.TryParse(residualEntry.Text, out residual);
      }

      if (calcPmnt)
      {
        // clear pmntStack if it is being used by error message
        pmntStack.Children.Clear();
        pmntStack.Children.Add(pmntGrid);

        // Marks a calculation as in progress; displayPayments resets the flag.
        App.calcLeasePayments = true; 

        //  call calculation method
        App.calculateLeasePayment(term, netcapValue, residual, intRate, finance);
        pmntStack.IsVisible = true; // make payment stack visible in user view        
        autoScroll();
      }

      displayPmntError(this.errorList);
    }

    /// <summary>
    /// Waits 350 ms, then animates the scroll view to y = 300 so the payment or error area comes
    /// into view.
    /// </summary>
    public async void autoScroll()
    {
      await Task.Delay(350);
      await mainScroll.ScrollToAsync(0, 300, true);
    }

    /// <summary>
    /// Takes the monthly payment as an invariant-culture string and converts it to other schedules
    /// by annualizing and dividing by periods per year. Example: 520 monthly gives 6240 a year,
    /// which is 260 semi-monthly (/24), 240 bi-weekly (/26) and 120 weekly (/52). The C2 format
    /// uses the current culture's currency.
    /// </summary>
    public void displayPayments(string payment)
    {      
      App.calcLeasePayments = false;

      // The service sends the payment in invariant form.
      decimal monthlyNumber = Convert.ToDecimal(payment, CultureInfo.InvariantCulture);
      decimal semiMonNumber = (monthlyNumber * 12)/24;
      decimal biWeekNumber = (monthlyNumber * 12)/26;
      decimal weekNumer = (monthlyNumber * 12) / 52;
      
      pmntMonthly.Text = String.Format("{0:C2}", monthlyNumber);
      pmntSemiMonthly.Text = String.Format("{0:C2}", semiMonNumber);
      pmntBiWeekly.Text = String.Format ("{0:C2}", biWeekNumber);
      pmntWeekly.Text = String.Format ("{0:C2}", weekNumer);

      // The flag is cleared first so that lease details are built once per lease-prep click, from
      // the payment texts just written.
      if (leasePrepClicked)
      {
        leasePrepClicked = false;
        this.createLeaseInfo(App.glbCurrentSelectedVehicle);
      }
    }

    /// <summary>
    /// Any edit to the stock number drops the list price, so a price tied to another vehicle is not
    /// kept.
    /// </summary>
    public void stockNum_TextChanged(object sender, TextChangedEventArgs e)
    {
      listPriceEntry.Text = null;
    }

    /// <summary>
    /// Marks the lookup as a stock-number refresh so checkCurrentVehicle waits for the inventory
    /// result before validating.
    /// </summary>
    public void stockNum_Completed(object sender, EventArgs e)
    {
      this.stockNumRefresh = true;
      this.checkCurrentVehicle();
    }

    /// <summary>
    /// An empty list price empties the net cost instead of showing a computed 0 or a negative
    /// value.
    /// </summary>
    public void listCost_TextChanged (object sender, TextChangedEventArgs e)
    {
      if (listPriceEntry.Text == null || listPriceEntry.Text == "")
      {
        netCostEntry.Text = null;
      }
      else
      {
        updateNetCost();
      }
    }

    /// <summary>
    /// Term and rate affect payments but not net cost, so this only hides the payment area and the
    /// summary page. The summary page must exist.
    /// </summary>
    public void term_TextChanged(object sender, TextChangedEventArgs e)
    {
      pmntStack.IsVisible = false;
      App.glbLeaseSummaryPage.IsVisible = false;
    }

    public void intRate_TextChanged(object sender, TextChangedEventArgs e)
    {
      pmntStack.IsVisible = false;
      App.glbLeaseSummaryPage.IsVisible = false;
    }

    /// <summary>
    /// The residual affects only the payment, so only the payment area is hidden.
    /// </summary>
    public void residual_TextChanged(object sender, TextChangedEventArgs e)
    {
      pmntStack.IsVisible = false;
    }  

    

    public void adjs_TextChanged(object sender, TextChangedEventArgs e)
    {
      updateNetCost();
    }

    public void trade_TextChanged(object sender, TextChangedEventArgs e)
    {
      updateNetCost();
    }

    public void downPmnt_TextChanged(object sender, TextChangedEventArgs e)
    {
      updateNetCost();
    }

    /// <summary>
    /// Keeps the stock number, list price, term and rate, clears the optional amounts, and starts a
    /// fresh lookup.
    /// </summary>
    public void refreshStockNum_Clicked(object sender, EventArgs e)
    {
      this.stockNumRefresh = true;
      clearFields();
      checkCurrentVehicle();
    }

    /// <summary>
    /// Besides the stock number and toggle, it clears only direct children of mainGrid whose
    /// runtime type name is exactly "Entry"; subclasses of Entry and entries nested deeper are left
    /// alone.
    /// </summary>
    public void clearForm()
    {
      stockNumberEntry.Text = null;      

      financeToggle.IsToggled = false;

      for (var i = 0; i < mainGrid.Children.Count; i++)
      {
        var field = mainGrid.Children[i];
        System.Type ct = field.GetType();

        if (ct.Name == "Entry")
        {
          Entry myField = field as Entry;
          myField.Text = null;
        }
      }
    }

    /// <summary>
    /// Unlike clearForm, this leaves the stock number, list price, term and interest rate in place.
    /// </summary>
    public void clearFields()
    {  

      financeToggle.IsToggled = false;
      adjustmentsEntry.Text = null;
      downpmntEntry.Text = null;
      tradeInEntry.Text = null;
      residualEntry.Text = null;      
    }

    public void checkCurrentVehicle()
    {
      // check to see if a stock vehicle was selected, or a stock number was entered in the stock number fied
      // if stock num were entered, lookup corresponding vehicle in inventory DB and populate product Info
      if (App.glbCurrentSelectedVehicle == null)
      {
        tmpVehicle = new vehicleInfo();
        tmpVehicle.StockNum = "tmp";
        App.glbCurrentSelectedVehicle = tmpVehicle;       
      }

      if (stockNumberEntry.Text != null && stockNumberEntry.Text != "")
      {
        // Example: the current vehicle is "tmp" and the field holds "A123", so an inventory
        // rebuild filtered by "A123" starts on page 1, with glbStockNumChanged raised. Without a
        // refresh, validation below still runs at once against the current vehicle.
        if (App.glbCurrentSelectedVehicle.StockNum != stockNumberEntry.Text)
        {
          App.glbStockNumChanged = true;
          App.glbInventoryPageNumber = 1;
          App.constructInventoryList(stockNumberEntry.Text);

          // For a refresh, validation is left to locateByStockNum, which calls checkQuoteFields
          // when it finds a match.
          if (this.stockNumRefresh)
          {
            return;
          }
        }
      } 

      this.checkQuoteFields();

    }

    /// <summary>
    /// Receives the rebuilt inventory and compares every vehicle's StockNum with the field. Each
    /// match updates the global vehicle and list price and runs checkQuoteFields, so with duplicate
    /// stock numbers the last match wins. No match clears the vehicle and reports it through
    /// noMatchFound.
    /// </summary>
    public void locateByStockNum(ObservableCollection<vehicleInfo> inventorySource)
    {
      App.glbStockNumChanged = false;
      bool availVehicle = false;

      foreach (vehicleInfo vehicle in inventorySource)
      {                
        if (vehicle.StockNum == stockNumberEntry.Text)
        {
          availVehicle = true;
          App.glbCurrentSelectedVehicle = vehicle;
          // The raw ListPrice string is copied here without the two-decimal formatting that
          // insertInventoryVehicle applies.
          listPriceEntry.Text = vehicle.ListPrice;
          App.glbInventoryEnd = false;
          checkQuoteFields();         
          this.stockNumRefresh = false;           
        }
      }

      if (!availVehicle)
      {
        App.glbCurrentSelectedVehicle = null;
        this.noMatchFound();
      }

    }

    /// <summary>
    /// Recomputes net cost as list + adjustments - down payment - trade-in, treating blank or
    /// unparsable fields as 0. Example: 30000 + 500 - 2000 - 3000 = 25500. Any result at or below 0
    /// colors the label red. Payments and the summary page are hidden either way, since they no
    /// longer match the inputs.
    /// </summary>
    public void updateNetCost()
    {
      App.glbLeaseSummaryPage.IsVisible = false;

      decimal listVal;
      decimal intRateVal;
      decimal adjVal;
      decimal downpmntVal;
      decimal tradeVal;

      // list cost
      if (listPriceEntry.Text == null || listPriceEntry.Text == "")
      {         
        listVal = 0; 
      }
      else
      {
        decimal.TryParse(listPriceEntry.Text, out listVal); 
      } 

      // interest rate
      if (intRateEntry.Text == null || intRateEntry.Text == "")
      {
        intRateVal = 0;         
      }
      else
      { 
        decimal.TryParse (intRateEntry.Text, out intRateVal); 
      }

      // add on extras
      if(adjustmentsEntry.Text == null || adjustmentsEntry.Text == "")
      {        
        adjVal = 0;       
      }
      else
      {        
        decimal.TryParse(adjustmentsEntry.Text, out adjVal);
      }

      // downpayment
      if (downpmntEntry.Text == null || downpmntEntry.Text == "")
      {        
        downpmntVal = 0;
      }
      else
      {
        decimal.TryParse (downpmntEntry.Text, out downpmntVal); 
      }

      // trade-in
      if (tradeInEntry.Text == null || tradeInEntry.Text == "")
      {        
        tradeVal = 0;
      }
      else
      {        
        decimal.TryParse (tradeInEntry.Text, out tradeVal); 
      }

      // calculate net cost
      decimal netCost = listVal + adjVal - downpmntVal - tradeVal;

      if (netCost > 0)
      {
        netCostLbl.TextColor = Color.Default;
        pmntStack.IsVisible = false;
      }
      else
      {
        netCostLbl.TextColor = Color.Red;
        pmntStack.IsVisible = false;
        App.glbLeaseSummaryPage.IsVisible = false;
      }
    
      // Written with decimal.ToString in the current culture; validateField and calculatePayments
      // later parse this text back.
      netCostEntry.Text = netCost.ToString();
    }

    /// <summary>
    /// Validates every direct Entry child of mainGrid through validateField, which also copies the
    /// optional amounts to the summary page. It calculates payments only when term, list price,
    /// rate and net cost are all valid. Otherwise the pending labels go to the summary page, which
    /// is then shown.
    /// </summary>
    public void checkQuoteFields()
    {
      // check for incomplete lease payment fields
      // if stock number is left empty, set vehicle to None
      if (stockNumberEntry.Text == "" || stockNumberEntry.Text == null)
      {
        // An empty stock number yields a "None" placeholder, so the quote can go on without an
        // inventory vehicle.
        tmpVehicle = new vehicleInfo();
        tmpVehicle.Image = "img_null.png";
        tmpVehicle.FullDesc = "No Stock Vehicle Selected";
        tmpVehicle.StockNum = "None";
        App.glbCurrentSelectedVehicle = tmpVehicle;
      }

      //test for errors in required entry fields
      for (var i = 0; i < mainGrid.Children.Count; i++)
      {

        var field = mainGrid.Children[i];
        System.Type ct = field.GetType();

        if (ct.Name == "Entry")
        {  
            Entry myField = field as Entry;
            string test = myField.Text;


            if (test != null && test != "")
            {
              this.fieldIsValid = true;
              this.validateField(myField);         
            }
            else
            { 
              this.fieldIsValid = false;
              this.validateField(myField);
            }
          } 
      }

      if (termValid && listPriceValid && intRateValid && netCostValid)
      {
        this.calculatePayments();
      }
      else {
        App.glbLeaseSummaryPage.displayMessage(errorList);
        App.glbLeaseSummaryPage.IsVisible = true;
        }
    }

    /// <summary>
    /// Dispatches on the entry's StyleId, so StyleIds in the XAML must match these case strings;
    /// entries with other StyleIds are ignored. Required fields set their validity flag and report
    /// errors. Optional fields only copy their values into the summary page.
    /// </summary>
    public void validateField (Entry field)
    {
      ///   controls which fields have possbile errors

      string tmpStr =  field.StyleId;
                    

      if (this.fieldIsValid)
      {
        switch (tmpStr)
        {
          // The list price is only required to be non-empty; its value is not range-checked here.
          case "listPriceEntry":
            this.listPriceLbl.TextColor = Color.Default;
            this.listPriceValid = true; 
            break;
          case "termEntry":
            // The term is sent as whole months, so text that is not a whole number counts as 0.
            int termEntry;
            int.TryParse(field.Text, out termEntry);
            if (termEntry > 0)
            {
              this.termLbl.TextColor = Color.Default;              
              this.termValid = true;
            }
            else
            {
              this.termValid = false;
              this.setErrorMessage("invalidTerm");
            }
            break;
          case "intRateEntry":
            decimal intEntry;
            decimal.TryParse(field.Text, out intEntry);
            if (intEntry > 0)
            {
              this.intRateLbl.TextColor = Color.Default;
              this.intRateValid = true;
            }
            else
            {
              this.intRateValid = false;
              this.setErrorMessage("intRateZero");
            }
            break; 
          case "adjustmentsEntry":
             // The optional amounts are sent to the summary page here. When validation finds the
             // field empty, the else branch sets them to zero; text that does not parse counts as
             // zero too, as in updateNetCost.
             decimal.TryParse(this.adjustmentsEntry.Text, out App.glbLeaseSummaryPage.adjustmentValue);
            break;
          case "downpmntEntry":
            decimal.TryParse(this.downpmntEntry.Text, out App.glbLeaseSummaryPage.downpaymentValue);
            break;
          case "tradeInEntry":
            decimal.TryParse(this.tradeInEntry.Text, out App.glbLeaseSummaryPage.tradeValue);
            break;
          case "residualEntry":
            decimal.TryParse(this.residualEntry.Text, out App.glbLeaseSummaryPage.residualValue);
            break; 
          case "netCostEntry":
            decimal tmpNetCost;
            decimal.TryParse(field.Text, out tmpNetCost);
            // Example: "25500" is valid, while "0", "-100" or text that does not parse give
            // netCostBelowZero.
            if (tmpNetCost > 0)
            {
              this.netCostLbl.TextColor = Color.Default;
              netCostValid = true; }
            else
            {
              this.netCostValid = false;
              this.setErrorMessage("netCostBelowZero");
            }
            break; 
        }
                
      }
      else
      {

        switch (tmpStr)
        {
          case "listPriceEntry":
          this.listPriceValid = false;
            this.setErrorMessage("noListPrice");
            break;
          case "termEntry":
          this.termValid = false;
            this.setErrorMessage("noTerm");
            break;
          case "intRateEntry":
            this.intRateValid = false;
            this.setErrorMessage("noIntRate");
            break; 
          case "adjustmentsEntry":
            App.glbLeaseSummaryPage.adjustmentValue = 0 ;
            break; 
          case "downpmntEntry":
            App.glbLeaseSummaryPage.downpaymentValue = 0;
            break; 
          case "tradeInEntry":
            App.glbLeaseSummaryPage.tradeValue = 0;
            break; 
          case "residualEntry":
            App.glbLeaseSummaryPage.residualValue = 0;
            break; 
          case "netCostEntry":
          this.netCostValid = false;
            this.setErrorMessage("noNetCost");
            break; 
        }
      }

    }   

    /// <summary>
    /// Copies the entry texts and the formatted payment texts as strings into a leaseInfo and hands
    /// it to the summary page with the vehicle. vehicleCost comes from the vehicle's ListPrice,
    /// while capCost is whatever the list price field holds. The null check is on the global
    /// vehicle, and callers pass that same global.
    /// </summary>
    public void createLeaseInfo(vehicleInfo vehicle)
    {
      if (App.glbCurrentSelectedVehicle != null)
      {
        leaseInfo tmpLease = new leaseInfo();
        tmpLease.stockNum = stockNumberEntry.Text;
        tmpLease.vehicleCost = vehicle.ListPrice;
        tmpLease.term = termEntry.Text;
        tmpLease.isFinance = financeToggle.IsToggled;
        tmpLease.capCost = listPriceEntry.Text;          
        tmpLease.downpayment = downpmntEntry.Text;
        tmpLease.adjustments = adjustmentsEntry.Text;
        tmpLease.interestRate = intRateEntry.Text;
        tmpLease.tradeCredit = tradeInEntry.Text;
        tmpLease.netCost = netCostEntry.Text;
        tmpLease.residual = residualEntry.Text;
      
        tmpLease.pmntMonthlyBase = pmntMonthly.Text;
        tmpLease.pmntSemiMonthlyBase = pmntSemiMonthly.Text;
        tmpLease.pmntBiWeeklyBase = pmntBiWeekly.Text;
        tmpLease.pmntWeeklyBase = pmntWeekly.Text;

        App.glbLeaseSummaryPage.insertLeaseDetails(tmpLease, vehicle);
        App.glbLeaseSummaryPage.IsVisible = true;
      }
      else
      {
        this.setErrorMessage("noMatch");
        App.glbLeaseSummaryPage.displayMessage(errorList); 
      }
      
    }

    /// <summary>
    /// Maps an error key to a red field label and a message label; "noMatch" adds only the message.
    /// An unknown key adds nothing.
    /// </summary>
    public void setErrorMessage(string error)
    {
      switch (error)
      {
        case "noStockNum":
          this.stockNumLbl.TextColor = Color.Red;
          this.incompleteQuoteMessage("Please Select Vehicle From Inventory Or Provide a Stock Number");
          break;
        case "noMatch":
          this.incompleteQuoteMessage("Stock Number Provided Does Not Match Any Available Vehicle in Inventory");
          break;
        case "noTerm":
          this.termLbl.TextColor = Color.Red;
          this.incompleteQuoteMessage ("Lease Term Required");
          break;
        case "invalidTerm":
          this.termLbl.TextColor = Color.Red; 
          this.incompleteQuoteMessage ("Invalid Term Provided");
          break;
        case "noListPrice":
          this.listPriceLbl.TextColor = Color.Red;
          this.incompleteQuoteMessage ("List Price Required");
          break;
       case "noIntRate":
          this.intRateLbl.TextColor = Color.Red;
          this.incompleteQuoteMessage("Interest Rate Required");
          break;
        case "intRateZero":
          this.intRateLbl.TextColor = Color.Red;
          this.incompleteQuoteMessage ("Interest Rate Cannot Equal Zero");
          break;
        case "noNetCost":
          this.netCostLbl.TextColor = Color.Red;
          this.incompleteQuoteMessage ("Net Cap Cost Required");
          break;
        case "netCostBelowZero":
          this.netCostLbl.TextColor = Color.Red;
          this.incompleteQuoteMessage("Net Cap Cost Cannot Equal Zero Or Negative");
          break;
      }
    }

    /// <summary>
    /// Labels are not de-duplicated, so reporting the same error twice shows it twice.
    /// </summary>
    public void incompleteQuoteMessage(string message)
    {
      Label earlyErrorLbl = new Label();
      earlyErrorLbl.Text = message;
      earlyErrorLbl.TextColor = Color.Red;   
      earlyErrorLbl.HorizontalOptions = LayoutOptions.CenterAndExpand;
      earlyErrorLbl.FontSize = 15;
      earlyErrorLbl.FontAttributes = FontAttributes.Bold;
      this.errorList.Add(earlyErrorLbl);
    }

    /// <summary>
    /// The parameter hides the field of the same name; callers pass this.errorList. When it holds
    /// labels they replace everything in pmntStack, including pmntGrid. Clearing the list
    /// afterwards does not remove the labels from the new stack. An empty list changes nothing.
    /// </summary>
    public void displayPmntError(List<Label> errorList)
    {
      if (errorList.Count >= 1)
      {
        pmntStack.Children.Clear();

        StackLayout errorStack = new StackLayout();
        errorStack.HorizontalOptions = LayoutOptions.FillAndExpand;

        foreach (Label error in errorList)
        {
          errorStack.Children.Add(error);
        }

        pmntStack.Children.Add(errorStack);
        pmntStack.IsVisible = true;
        autoScroll();
        errorList.Clear();
      }
     
    }

    public void noMatchFound()
    {
      // The lookup is over, so the next inventory list goes to the inventory page again.
      App.glbStockNumChanged = false;
      App.glbCurrentSelectedVehicle = null;
      TabbedPage myTab = this.Parent as TabbedPage;
      
      // Either branch queues the "noMatch" error, shows the queued labels on the summary page and
      // switches to its tab; the first branch also creates that page.
      if (App.glbLeaseSummaryPage == null)
      {
        App.glbLeaseSummaryPage = new page_LeaseSummary();
        this.setErrorMessage("noMatch");
        App.glbLeaseSummaryPage.displayMessage(errorList);             
        myTab.CurrentPage = App.glbLeaseSummaryPage;
        App.glbLeaseSummaryPage.IsVisible = true;
      }
      else
      {
        this.setErrorMessage("noMatch");
        App.glbLeaseSummaryPage.displayMessage(errorList);
        myTab.CurrentPage = App.glbLeaseSummaryPage;
        App.glbLeaseSummaryPage.IsVisible = true;
      }
    }

    /// <summary>
    /// A lighter check used before building lease details: term, list price and rate only need to
    /// be non-empty, and net cost must also be above 0. It does nothing while a stock-number lookup
    /// is pending. It does not recalculate; createLeaseInfo copies whatever payment texts are on
    /// screen.
    /// </summary>
    public void isQuoteComplete()
    {
      // check for incomplete lease payment fields
      bool termIsValid = false;
      bool listCostIsValid = false;
      bool intRateIsValid = false;
      bool netcostIsValid = false;      
           

      // This conversion runs before the empty check below; empty or unparsed text gives 0.
      decimal netcapIN;
      decimal.TryParse(netCostEntry.Text, out netcapIN);

      if (!stockNumRefresh)
      {
        // This writes a placeholder into the global vehicle directly instead of going through
        // tmpVehicle as checkQuoteFields does.
        if (stockNumberEntry.Text == "" || stockNumberEntry.Text == null)
        {
          App.glbCurrentSelectedVehicle = new vehicleInfo();
          App.glbCurrentSelectedVehicle.Image = "img_null.png";
          App.glbCurrentSelectedVehicle.FullDesc = "No Stock Vehicle Selected";
          App.glbCurrentSelectedVehicle.StockNum = "None";
        }
        
        //  validate term 
        if (termEntry.Text == "" || termEntry.Text == null)
        {
          setErrorMessage("noTerm");
        }
        else
        {
          termLbl.TextColor = Color.Default;
          termIsValid = true;
        }

        // validate product list cost
        if (listPriceEntry.Text == "" || listPriceEntry.Text == null)
        {
          setErrorMessage("noListPrice");
        }
        else
        {
          listPriceLbl.TextColor = Color.Default;
          listCostIsValid = true;
        }

        //  validate int rate
        if (intRateEntry.Text == "" || intRateEntry.Text == null)
        {
          setErrorMessage("noIntRate");
        }
        else
        {
          intRateLbl.TextColor = Color.Default;
          intRateIsValid = true;
        }

        // validate netcost
        if (netCostEntry.Text == "" || netCostEntry.Text == null)
        {
          setErrorMessage("noNetCost");
        }
        else if (netcapIN <= 0)
        {
          setErrorMessage("netCostBelowZero");
        }
        else
        {
          netCostLbl.TextColor = Color.Default;
          netcostIsValid = true;
        }

        // if any errors were displayed, display results tab
        App.glbLeaseSummaryPage.displayMessage(errorList);

        // requirements met, calculate payment, then display lease prep
        if (termIsValid && listCostIsValid && intRateIsValid && netcostIsValid)
        {         
          this.createLeaseInfo(App.glbCurrentSelectedVehicle);
        }
      }     
    }
  }
}
