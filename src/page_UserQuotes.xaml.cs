/*
 * Shows the quotes in the shared App.glbUserQuotes collection as a list, with edit and delete
 * actions on each row. The constructor registers the page as App.glbUserQuotesPage, appends one
 * hard-coded quote and then builds the list. buildQuoteList creates the ListView only once,
 * guarded by quoteListCompiled, and rebinds its source on every call. noUserQuotes swaps the list
 * for a message and clears that flag, so the next build makes a fresh ListView. Selecting a row
 * stores it in currentSelectedQuote, and tapping passes it to the quote details page. stackMagnify
 * and gridMagnify walk a layout tree and enlarge fonts by a percentage.
 */
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelreNix
{
	public partial class page_UserQuotes : ContentPage
	{
		/// <summary>
		/// Static, so it is shared by every instance. OnItemSelected writes it and OnItemTapped
		/// reads it.
		/// </summary>
		public static userQuote currentSelectedQuote;

		public ListView userQuotesListView {get;set;}
		public static ObservableCollection<userQuote> userQuotesData{get;set;}
		/// <summary>
		/// True while mainStack holds the ListView built by buildQuoteList. noUserQuotes resets it
		/// to false.
		/// </summary>
		public bool quoteListCompiled = false;

		public page_UserQuotes ()
		{
			InitializeComponent ();
			// Must be set before buildQuoteList runs, because both buildQuoteList and the static
			// noUserQuotes reach this page only through App.glbUserQuotesPage.
			App.glbUserQuotesPage = this;
			// #711 Add iOS icons
			App.glbUserQuotesPage.Icon = "userquotes_icon.png";
			if(App.isIOS){
				outerStack.Padding = new Thickness (0, 20, 0, 0);
				mainStack.Padding = new Thickness (5, 0, 5, 0);
			}
			// The quote is added before the list is built, so Count is greater than 0 and the list
			// is shown rather than the no-quotes label. Each construction of the page appends one
			// more quote.
			testQuotes ();
			buildQuoteList ();

		}

		/// <summary>
		/// Fills one customer, one vehicle and one lease with fixed values, wraps them in a
		/// userQuote and appends it to the shared collection.
		/// </summary>
		public void testQuotes(){
			customerInfo newCustomer = new customerInfo ();
			newCustomer.customerF_Name = "Jane";
			newCustomer.customerL_Name = "Sample";
			newCustomer.companyName = "Sample Company Inc";
			newCustomer.customerAddress = "100 Sample Street";
			newCustomer.customerAddress2 = "Suite 100";
			newCustomer.customerCity = "Sampletown";
			newCustomer.customerProvince = "Prince Edward Island";
			newCustomer.customerPostalCode = "D5G2W4";
			newCustomer.customerPhoneNum = "4444444444";
			newCustomer.customerEMail = "jane.sample@company.example";
			vehicleInfo newVehicle = new vehicleInfo ();
			newVehicle.FullDesc = "TestCar1";
			leaseInfo newLease = new leaseInfo ();
			newLease.dateCreated = DateTime.Now;
			newLease.leaseStartDate = DateTime.Now;
			// The lease's numeric fields are stored as strings.
			newLease.interestRate = "5";
			newLease.chosenPmntFreq = "Monthly";
			newLease.adjustments = "-500";
			newLease.capCost = "5000";
			newLease.netCost = "4000";
			newLease.downpayment = "500";
			newLease.pmntMonthlyBase = "50";
			newLease.term = "48";

			userQuote newUserQuote = new userQuote ();
			newUserQuote.quote_CustomerInfo = newCustomer;
			newUserQuote.quote_VehicleInfo = newVehicle;
			newUserQuote.quote_LeaseInfo = newLease;
			App.glbUserQuotes.Add (newUserQuote);

		}
		/// <summary>
		/// On the first call with quotes, or the first after noUserQuotes, this builds the
		/// ListView. Later calls only rebind the source. With no quotes it shows the message
		/// instead.
		/// </summary>
		public void buildQuoteList(){
			App.glbUserQuotesPage.IsVisible = true;
			if (App.glbUserQuotes.Count > 0) {
				if (quoteListCompiled == false) {
					// Removes whatever mainStack holds, such as the no-quotes label, before the
					// ListView is added.
					mainStack.Children.Clear ();

					//#46
					var userQuotesCell = new DataTemplate(typeof(userQuoteCell));

					var lvTemp = new ListView
					{
						RowHeight = 110, //#46	//#711
					};
					lvTemp.ItemTemplate = userQuotesCell;
					lvTemp.VerticalOptions = LayoutOptions.FillAndExpand;
					userQuotesListView = lvTemp;
					// The handlers are attached only inside the guarded block, so each ListView
					// gets them exactly once.
					userQuotesListView.ItemSelected += OnItemSelected; //#46
					userQuotesListView.ItemTapped += OnItemTapped;
					mainStack.Children.Add (userQuotesListView);
					mainStack.IsVisible = true;
					quoteListCompiled = true;

				}
				// Runs on every call, even when the ListView already exists, so the list always
				// points at the current App.glbUserQuotes.
				userQuotesListView.ItemsSource = App.glbUserQuotes;
			} else {
				noUserQuotes ();
			}
		}
		public void quoteDetailCallsNoUserQuotes(){
			noUserQuotes ();
		}

		/// <summary>
		/// Static, so userQuoteCell can call it without an instance. It works on the page through
		/// App.glbUserQuotesPage.
		/// </summary>
		public static void noUserQuotes(){
			App.glbUserQuotesPage.mainStack.Children.Clear ();
			// Clearing the flag makes the next buildQuoteList that finds quotes create a new
			// ListView, since the old one has just been removed from mainStack.
			App.glbUserQuotesPage.quoteListCompiled = false;

			Label noQuotesLabel = new Label { 
				Text = "No Quotes Exist For This User",
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center,
				TextColor = Color.Red,
				FontSize = Device.OnPlatform(15, 15, 20), //#711
				FontAttributes = FontAttributes.Bold //#46
			};
			App.glbUserQuotesPage.mainStack.Children.Add (noQuotesLabel);
		}

		//#46
		void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			//*NU* keep for onTapped
			currentSelectedQuote =  e.SelectedItem as userQuote;
		}

		//#46
		void OnItemTapped(object sender, ItemTappedEventArgs e)
		{
			// Uses the quote stored by OnItemSelected, not the tapped item from the event
			// arguments.
			App.glbQuoteDetailsPage.populateQuoteDetails (currentSelectedQuote);

			// The page must sit directly inside a TabbedPage. Otherwise parentTabPage is null and
			// the next line throws.
			var parentTabPage = this.Parent as TabbedPage;
			parentTabPage.CurrentPage = App.glbQuoteDetailsPage; //#46
		}

		//#711 Make iOS font sizes bigger
		public static void stackMagnify(double mag, StackLayout frmStack){
			// A factor below 1 is raised to 1, so fonts always grow by at least 1%.
			double mp = mag;
			if (mp < 1) {
				mp = 1;
			}

			for (int i=0;i< frmStack.Children.Count;i++){
				var element = frmStack.Children [i];
				// Types are matched by their exact runtime name, so a subclass of Label, Entry,
				// Button, StackLayout or Grid is not matched.
				Type t = element.GetType ();	
				if(t.Name=="StackLayout") {
					StackLayout theChild = frmStack.Children[i] as StackLayout;
					// Nested layouts are walked recursively, so one call scales the whole tree.
					// Calling it again on the same tree compounds the growth.
					stackMagnify(mp, theChild);
				}

				if(t.Name=="Grid") {
					Grid theChild = frmStack.Children[i] as Grid;
					gridMagnify(mp, theChild);
				}

				if (t.Name == "Entry") {
					Entry theLabel = element as Entry;
					// Increases the size by mp percent. For example, with mp 20, a size of 15
					// becomes 15 + 15 × 0.2 = 18.
					theLabel.FontSize = theLabel.FontSize + (theLabel.FontSize*(mp/100));
				}

				if (t.Name == "Label") {
					Label theLabel = element as Label;
					theLabel.FontSize = theLabel.FontSize + (theLabel.FontSize*(mp/100));
				}

				if (t.Name == "Button") {
					Button theLabel = element as Button;
					theLabel.FontSize = theLabel.FontSize + (theLabel.FontSize*(mp/100));
				}

			} //children foreach
		} // _stackMagnification


		//#711 Make iOS font sizes bigger
		private static void gridMagnify(double mag, Grid frmGrid){
			// Same clamp as in stackMagnify, so a nested grid never shrinks its fonts.
			double mp = mag;
			if (mp < 1) {
				mp = 1;
			}

			// Applies the same per-type rules as stackMagnify to a Grid's children, and the two
			// methods recurse into each other.
			for (int i = 0; i < frmGrid.Children.Count; i++) {
				var element = frmGrid.Children [i];
				Type t = element.GetType ();	
				if(t.Name=="StackLayout") {
					StackLayout theChild = frmGrid.Children[i] as StackLayout;
					stackMagnify(mp, theChild);
				}

				if(t.Name=="Grid") {
					Grid theChild = frmGrid.Children[i] as Grid;
					gridMagnify(mp, theChild);
				}

				if (t.Name == "Entry") {
					Entry theLabel = element as Entry;
					theLabel.FontSize = theLabel.FontSize + (theLabel.FontSize*(mp/100));
				}

				if (t.Name == "Label") {
					Label theLabel = element as Label;
					theLabel.FontSize = theLabel.FontSize + (theLabel.FontSize*(mp/100));
				}

				if (t.Name == "Button") {
					Button theLabel = element as Button;
					theLabel.FontSize = theLabel.FontSize + (theLabel.FontSize*(mp/100));
				}
			} //children foreach
		} // _grid specifail code magnification


		//#46 Change "Delete" background color to Red
		public class userQuoteCell : ViewCell
		{
			/// <summary>
			/// Builds one list row. The bindings resolve against the row's userQuote, which the
			/// ListView sets as the cell's BindingContext.
			/// </summary>
			public userQuoteCell()
			{
				var nameLabel = new Label { 
					FontSize = Device.OnPlatform(12, 10, 15),
					FontAttributes = FontAttributes.Bold  //#46
				}; 
				nameLabel.SetBinding (Label.TextProperty, "quote_CustomerInfo.customerF_Name");

				var nameLastLabel = new Label { 
					FontSize = Device.OnPlatform(12, 10, 15),
					FontAttributes = FontAttributes.Bold //#46
				}; 
				nameLastLabel.SetBinding (Label.TextProperty, "quote_CustomerInfo.customerL_Name");

				var companyLabel = new Label { 
					FontSize = Device.OnPlatform(12, 10, 15),
					FontAttributes = FontAttributes.Bold //#46
				}; 
				companyLabel.SetBinding (Label.TextProperty, "quote_CustomerInfo.companyName");

				var dateCreated = new Label { 
					Text = "DateCreatedDisplay",
					FontSize = Device.OnPlatform(11, 10, 15)
				}; 
				// The initial Text is replaced by the bound DateTime, which is shown with default
				// text conversion.
				dateCreated.SetBinding (Label.TextProperty, "quote_LeaseInfo.dateCreated");

				var vehicleInfo = new Label { 
					Text = "VehicleDisplay",
					FontSize = Device.OnPlatform(11, 10, 15)
				}; 
				// Binds ShortDesc, not the FullDesc set on vehicles.
				vehicleInfo.SetBinding (Label.TextProperty, "quote_VehicleInfo.ShortDesc");

				var editimage = new Image{
					Source="quote_edit.png", //#46
					Aspect = Aspect.AspectFit,
					HorizontalOptions = LayoutOptions.CenterAndExpand,
					VerticalOptions = LayoutOptions.CenterAndExpand
				} ;

				var deleteimage = new Image{
					Source="quote_delete.png", //#46
					Aspect = Aspect.AspectFit,
					HorizontalOptions = LayoutOptions.CenterAndExpand,
					VerticalOptions = LayoutOptions.CenterAndExpand
				};

				var deleteTapped = new TapGestureRecognizer ();
				deleteTapped.Tapped += (sender, e) => {
					// The sender is the StackLayout that holds the recognizer. It inherits the
					// cell's BindingContext, so that context is the row's quote.
					StackLayout theSender = sender as StackLayout;
					userQuote theQuote = theSender.BindingContext as userQuote;
					// The quote must still be in App.glbUserQuotes. IndexOf returns -1 for a
					// missing item, and RemoveAt(-1) throws ArgumentOutOfRangeException.
					int index = App.glbUserQuotes.IndexOf(theQuote);
					App.glbUserQuotes.RemoveAt(index);
					//#1016 Delete Quote Button does not come back
					App.glbQuoteDetailsPage.IsVisible = false;
					// When the last quote is removed, the list is replaced by the no-quotes
					// message.
					if(App.glbUserQuotes.Count <=0){
						page_UserQuotes.noUserQuotes();
					}
				};

				var editTapped = new TapGestureRecognizer ();
				editTapped.Tapped += (sender, e) => {
					//#45 New Quote Edit Page
					StackLayout theSender = sender as StackLayout;
					userQuote theQuote = theSender.BindingContext as userQuote;

					// MainPage is replaced before quoteToEdit is called. The call goes through
					// App.glbEditQuotePage, which page_EditQuote's constructor sets.
					Xamarin.Forms.Application.Current.MainPage = new page_EditQuote ();
					App.glbEditQuotePage.quoteToEdit(theQuote);
				};





				//===========Customer Data Check==========//
				//#46  - If there is no Company Name Provided, hide the company label
				var dimProfile01 = new DataTrigger (typeof(Label));
				// Hides the label only when companyName equals "". A null value does not match, so
				// the label stays visible but shows no text.
				dimProfile01.Binding = new Binding ("quote_CustomerInfo.companyName");
				dimProfile01.Value = "";
				dimProfile01.Setters.Add (new Setter { Property = StackLayout.IsVisibleProperty, Value = false });
				companyLabel.Triggers.Add (dimProfile01);

				//#46  - If there is no their First and their Last Name, hide the whole title
				var dimProfile02 = new DataTrigger (typeof(Label));
				// The first and last name labels are each hidden on their own when their value
				// equals "".
				dimProfile02.Binding = new Binding ("quote_CustomerInfo.customerF_Name");
				dimProfile02.Value = "";
				dimProfile02.Setters.Add (new Setter { Property = StackLayout.IsVisibleProperty, Value = false });
				nameLabel.Triggers.Add (dimProfile02);


				var dimProfile03 = new DataTrigger (typeof(Label));
				dimProfile03.Binding = new Binding ("quote_CustomerInfo.customerL_Name");
				dimProfile03.Value = "";
				dimProfile03.Setters.Add (new Setter { Property = StackLayout.IsVisibleProperty, Value = false });
				nameLastLabel.Triggers.Add (dimProfile03);

				//#669 //#955	// #1154
				var nameStack = new StackLayout
				{
					Orientation = StackOrientation.Horizontal,
					Children = {
						nameLabel,
						nameLastLabel
					}
				};

				var dimProfile04 = new DataTrigger (typeof(StackLayout));
				// When noNameProvided is true, the whole name row is hidden, whatever the two name
				// triggers do.
				dimProfile04.Binding = new Binding ("quote_CustomerInfo.noNameProvided");
				dimProfile04.Value = true;
				dimProfile04.Setters.Add (new Setter { Property = StackLayout.IsVisibleProperty, Value = false });
				nameStack.Triggers.Add (dimProfile04);


				//#669
				var userNameStack = new StackLayout { 
					HorizontalOptions = LayoutOptions.StartAndExpand,
					VerticalOptions = LayoutOptions.StartAndExpand,
					Children = { //#45					
						nameStack,
						companyLabel,
						vehicleInfo
					}
				};



				// The green edit column carries editTapped. Its BindingContext, inherited from the
				// cell, is what the handler reads.
				var editStack = new StackLayout{
					BackgroundColor = Color.FromHex("#4ea748"),
					Children ={
						editimage	//#46
					}
				};
				editStack.GestureRecognizers.Add(editTapped);

				var deleteStack = new StackLayout{
					BackgroundColor = Color.Red,
					Children={
						deleteimage	//#46
					}
				};
				deleteStack.GestureRecognizers.Add(deleteTapped);

				// The star widths 15:3:2 split the row width into 20 parts: 75% for the text, 15%
				// for edit and 10% for delete.
				var buttonGrid = new Grid {
					VerticalOptions = LayoutOptions.FillAndExpand,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					IsClippedToBounds = true,
					RowDefinitions = {
						new RowDefinition { Height = GridLength.Auto },
					},
					ColumnDefinitions = {
						new ColumnDefinition { Width = new GridLength(15, GridUnitType.Star) },
						new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) },
						new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) },
					}
				};
				buttonGrid.Children.Add(userNameStack, 0, 0); //Grid#
				buttonGrid.Children.Add(editStack, 1, 0); //Grid#
				Grid.SetRowSpan (editStack, 2);
				buttonGrid.Children.Add(deleteStack, 2, 0); //Grid#
				Grid.SetRowSpan (deleteStack, 2);

				var cellStack = new StackLayout {
					IsClippedToBounds = true, //Helps to clip Grid with the column ~*~ mid row need grid magic ~*~
					Padding = 5,
					Children ={
						buttonGrid
					}
				};

				// After the view is assigned, the new cell's controls are enlarged by
				// App.glbMagnifier percent. Each cell builds its own controls, so each is scaled
				// once.
				View = cellStack;
				//#1154
				page_UserQuotes.stackMagnify(App.glbMagnifier, cellStack);
			}
		} //userQuoteCell
	}
}
