/*
 * Shows vehicle inventory as a paged, searchable list and hands the chosen vehicle to the details
 * page or to a new quote. Paging buttons, search and restart each change
 * App.glbInventoryPageNumber first and then call App.constructInventoryList with the search text
 * or an empty string. populateInventory builds the ListView only while inventoryHasBeenBuilt is
 * false; after that it only swaps ItemsSource. noSearchResultsFound and clearing an active search
 * reset that flag, so the next populate builds a fresh list. stackMagnify and gridMagnify walk
 * layouts recursively to enlarge fonts, and customCell lays out each row and magnifies it the same
 * way.
 */
namespace WelreNix
{
	using System;
	using System.Collections.ObjectModel;
	using Xamarin.Forms;
	using Xamarin.Forms.Xaml;

	public partial class page_Inventory : ContentPage
	{
		public ListView inventoryListView { get; set; }
		/// <summary>
		/// Static, so it is shared by every instance; it is assigned only when the ListView is
		/// first built, so later pages replace ItemsSource without updating it.
		/// </summary>
		public static ObservableCollection<vehicleInfo> inventoryData { get; set; }
		public vehicleInfo currentSelectedVehicle { get; set; }
		/// <summary>
		/// Each customCell constructor overwrites this with its own description label, so it holds
		/// whichever cell label was created last.
		/// </summary>
		public Label fullDescLabel { get; set; }

        /// <summary>
        /// True once populateInventory has put a ListView into mainDisplay; setting it false makes
        /// the next populate clear the display and build a new one.
        /// </summary>
        public Boolean inventoryHasBeenBuilt{get;set;}

		public page_Inventory()
		{
			InitializeComponent();

            // On iOS only, the main stack gets 20 units of top padding and the restart button a
            // fixed width.
            if (App.isIOS)
            {
                mainstack.Padding = new Thickness(0, 20, 0, 0);
                navStack.Padding = new Thickness(5, 0, 5, 0);
                restartBtn.WidthRequest = 100.0;
            }

            // Right and left arrowhead characters serve as the next and previous button labels.
            nextBtn.Text = "\u02C3";
            prevBtn.Text = "\u02C2";

			// The global reference must be set before the first list request, because customCell
			// reads App.glbInventoryPage when each row is created.
			App.glbInventoryPage = this;
            App.glbInventoryPage.Icon = "inv_icon.png";
            App.glbApp.glbStackMagnify(App.glbMagnifier, mainstack);
            // Paging starts at 1 and the flag starts false, so the first unfiltered request builds
            // the list view.
            App.glbInventoryPageNumber = 1;
            inventoryHasBeenBuilt = false;
			App.constructInventoryList("");
		}

        public void nextBtn_Click (object sender, System.EventArgs e)
        {
            // When App.glbInventoryEnd is true, tapping next does nothing at all.
            if (App.glbInventoryEnd != true)
            {

                App.glbInventoryPageNumber += 1;
                // Null and empty search text are treated alike and both request the unfiltered
                // list for the new page number.
                if (searchBar.Text != null)
                {
                    if (searchBar.Text.Length != 0)
                    {
                        App.constructInventoryList(searchBar.Text);
                    }
                    else
                    {
                        App.constructInventoryList("");
                    }
                }
                else
                {
                    App.constructInventoryList("");
                }

                // The page number is at least 2 after the increment, so previous is shown; for
                // example page 1 becomes 2 and opacity becomes 1. Opacity 0 only hides the button,
                // so prevBtn_Click guards with its own page check.
                if (App.glbInventoryPageNumber > 1)
                {
                    prevBtn.Opacity = 1.0;
                }
                else
                {
                    prevBtn.Opacity = 0.0;
                }
            }
        }

		public void prevBtn_Click (object sender, System.EventArgs e)
		{

            // Page 1 is the floor; on page 1 no request is made.
            if (App.glbInventoryPageNumber > 1)
            {
                App.glbInventoryPageNumber -= 1;
                
                if (searchBar.Text != null)
                {
                    if (searchBar.Text.Length != 0)
                    {
                        App.constructInventoryList(searchBar.Text);
                    }
                    else
                    {
                        App.constructInventoryList("");
                    }
                }
                else
                {
                    App.constructInventoryList("");
                }
            }
			// Hides previous once the page number is 1 or less: going from 2 to 1 gives 0, which
			// is below 1, so it hides, while going from 3 to 2 gives 1 and it stays visible.
			if ((App.glbInventoryPageNumber -1) < 1)
			{
                prevBtn.Opacity = 0.0;
            }
		}

        public void restartBtn_Click (object sender, System.EventArgs e)
        {
            this.toInvStart();
        }
        /// <summary>
        /// When a search is active it clears the display and the built flag, so the unfiltered list
        /// is rebuilt from scratch, and it restores the restart button's label and colours. Either
        /// way it returns to page 1 with an empty search.
        /// </summary>
        public void toInvStart()
        {
            if (App.searchActive)
            {
                App.searchActive = false;
                inventoryHasBeenBuilt = false;
                this.mainDisplay.Children.Clear();
                searchBar.Text = "";
                restartBtn.Text = "Back To Start";
                restartBtn.BackgroundColor = Color.White;
                restartBtn.TextColor = Color.Black;
            }
            prevBtn.Opacity = 0.0;
            App.glbInventoryPageNumber = 1;
            App.constructInventoryList("");

        }


        /// <summary>
        /// Pressing enter in the search entry and tapping the search button both run the same
        /// search.
        /// </summary>
        public void searchEntry_Completed (object sender, System.EventArgs e)
        {
            this.beginSearch();
        }
        public void searchBtn_Clicked (object sender, System.EventArgs e)
        {
            this.beginSearch();
        }



        /// <summary>
        /// Null or empty search text is ignored. The display is cleared only when no list is built,
        /// for example when a no-results label is showing, and every new search restarts at page 1
        /// with previous hidden.
        /// </summary>
        public void beginSearch ()
        {
            if (searchBar.Text != null)
            {
                if (searchBar.Text.Length != 0)
                {

                    if (!inventoryHasBeenBuilt)
                    {
                        mainDisplay.Children.Clear();
                    }
                    restartBtn.Text = "Clear Search";
                    restartBtn.BackgroundColor = Color.Black;
                    restartBtn.TextColor = Color.White;
                    string _search = searchBar.Text;
                    prevBtn.Opacity = 0.0;
                    App.glbInventoryPageNumber = 1;
                    App.constructInventoryList(_search);
                }
            }
        }

        /// <summary>
        /// The selection is stored in every case, but a quote starts only for vehicles that are not
        /// on hold; held vehicles also show the on-hold image in their cell.
        /// </summary>
        public void cellQuoteBtnClicked (vehicleInfo selectedVehicle)
        {
            this.currentSelectedVehicle = selectedVehicle;
            if (selectedVehicle.OnHold == false)
            {
                App.newQuote(selectedVehicle);
            }
        }

        /// <summary>
        /// On the first call, or after the flag is reset, it clears mainDisplay, creates the
        /// ListView, attaches both handlers once and stores the source in inventoryData. Every call
        /// then sets ItemsSource, so paging only swaps the rows.
        /// </summary>
        public void populateInventory (ObservableCollection<vehicleInfo> inventorySource)
        {
            if (!inventoryHasBeenBuilt)
            {
                mainDisplay.Children.Clear();
                // The row height arguments are iOS, Android and Windows Phone, giving 85 on iOS
                // and 110 elsewhere.
                DataTemplate cellTemplate = new DataTemplate(typeof(customCell));
                this.inventoryListView = new ListView
                {

                    RowHeight = Device.OnPlatform<int>(85, 110, 110),
                    ItemTemplate = cellTemplate

                };

                inventoryData = inventorySource;

                inventoryListView.ItemSelected += OnItemSelected;
                inventoryListView.ItemTapped += OnItemTapped;

                mainDisplay.Children.Add(inventoryListView);

                this.inventoryHasBeenBuilt = true;
            }

            inventoryListView.ItemsSource = inventorySource;
        }

        /// <summary>
        /// Replaces the list with a red label and clears the flag, so the next populateInventory
        /// builds a new ListView instead of reusing the one that was removed.
        /// </summary>
        public void noSearchResultsFound()
        {
            var label = new Label
            {
                Text = "No Search Results Found",
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(0, 50, 0, 0),
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.Red,
                FontSize = 20
            };

            this.mainDisplay.Children.Clear();
            this.inventoryHasBeenBuilt = false;
            mainDisplay.Children.Add(label);

        }

        /// <summary>
        /// The selected vehicle goes to the App global and to the details page, which clears its
        /// carousel before the new details are set.
        /// </summary>
        void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            currentSelectedVehicle = e.SelectedItem as vehicleInfo;
            App.glbCurrentSelectedVehicle = currentSelectedVehicle;

            App.glbVehicleDetailsPage.isVehicleSelected = true;
            App.glbVehicleDetailsPage.clearCarousel();

            App.glbVehicleDetailsPage.setVehicleDetails(currentSelectedVehicle);


        }

        /// <summary>
        /// Assumes the page sits directly inside a TabbedPage; it switches the tab to the details
        /// page and then resets that page's details.
        /// </summary>
        void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            var tabbedPage = this.Parent as TabbedPage;
            tabbedPage.CurrentPage = App.glbVehicleDetailsPage;
            App.glbVehicleDetailsPage.resetDetails();
        }

        /// <summary>
        /// A magnifier below 1 is raised to 1, then each Entry, Label and Button font grows by that
        /// many percent. Example: magnifier 10 and font 15 give 15 + 15 × 0.1 = 16.5; magnifier 0.5
        /// becomes 1, giving 15.15. Nested StackLayout and Grid children are handled recursively.
        /// </summary>
        public static void stackMagnify(double mag, StackLayout frmStack)
        {
            double _mag = mag;
            if (_mag < 1.0)
            {
                _mag = 1.0;
            }
            for (var i = 0; i < frmStack.Children.Count; ++i)
            {
                var elem = frmStack.Children[i];
                Type type = elem.GetType();
                // The match is on the exact runtime type name, so subclasses of these controls are
                // skipped.
                if (type.Name == "StackLayout")
                {

                    StackLayout _temp = frmStack.Children[i] as StackLayout;

                    stackMagnify(_mag, _temp);
                }
          
                if (type.Name == "Grid")
                {

                    Grid _temp = frmStack.Children[i] as Grid;
                    gridMagnify(_mag, _temp);
                }

                if (type.Name == "Entry")
                {
                    Entry _temp = elem as Entry;
                    _temp.FontSize = _temp.FontSize + (_temp.FontSize * (_mag / 100.0));
                }
                if (type.Name == "Label")
                {
                    Label _temp = elem as Label;
                    _temp.FontSize = _temp.FontSize + (_temp.FontSize * (_mag / 100.0));
                }
                if (type.Name == "Button") {
                    Button _temp = elem as Button;
                    _temp.FontSize = _temp.FontSize + (_temp.FontSize * (_mag / 100.0));

                }
            }
        }

        /// <summary>
        /// Applies the same clamp and percentage rule to a grid's children and recurses through
        /// nested grids and stacks. Each call compounds, so magnifying the same layout twice
        /// enlarges it twice.
        /// </summary>
        static void gridMagnify(double mag, Grid frmGrid)
        {
            double _mag = mag;
            if (_mag < 1.0)
            {
                _mag = 1.0;
            }
            for (var i = 0; i < frmGrid.Children.Count; ++i)
            {
                var elem = frmGrid.Children[i];
                Type type = elem.GetType();
                if (type.Name == "StackLayout")
                {

                    StackLayout _temp = frmGrid.Children[i] as StackLayout;

                    stackMagnify(_mag, _temp);
                }

                if (type.Name == "Grid")
                {

                    Grid _temp = frmGrid.Children[i] as Grid;
                    gridMagnify(_mag, _temp);
                }

                if (type.Name == "Entry")
                {
                    Entry _temp = elem as Entry;
                    _temp.FontSize = _temp.FontSize + (_temp.FontSize * (_mag / 100.0));
                }
                if (type.Name == "Label")
                {
                    Label _temp = elem as Label;
                    _temp.FontSize = _temp.FontSize + (_temp.FontSize * (_mag / 100.0));
                }
                if (type.Name == "Button") {
                    Button _temp = elem as Button;
                    _temp.FontSize = _temp.FontSize + (_temp.FontSize * (_mag / 100.0));

                }
            }
        }

        /// <summary>
        /// Row layout for one vehicle; every binding reads the vehicleInfo the ListView sets as the
        /// cell's binding context.
        /// </summary>
        public class customCell : ViewCell
        {
            public customCell()
            {
                var listPrice = new Label
                {
                    
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    FontAttributes = FontAttributes.Bold,
                    FontSize = Device.OnPlatform<int>(12, 10, 15)
                };

                // The price is shown with a dollar prefix, so ListPrice 15000 becomes "$ 15000".
                listPrice.SetBinding(Label.TextProperty, new Binding("ListPrice", BindingMode.OneWay, stringFormat: "$ {0}"));


                var shortDesc = new Label
                {

                    TextColor = Color.Black,
                    FontAttributes = FontAttributes.Bold,
                    FontSize = Device.OnPlatform<int>(11, 10, 15)
                };

                shortDesc.SetBinding(Label.TextProperty, "ShortDesc");
                App.glbInventoryPage.fullDescLabel = shortDesc;



                var stockNumLabel = new Label
                {
                    Text = "Stock#",
                    HorizontalOptions = LayoutOptions.Start,
                    FontSize = Device.OnPlatform<int>(11, 10, 15)
                };

                var stockNum = new Label
                {

                    HorizontalOptions = LayoutOptions.Center,
                    FontSize = Device.OnPlatform<int>(11, 10, 15)
                };

                stockNum.SetBinding(Label.TextProperty, "StockNum");

                var quoteButton = new Image
                {

                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.End,
                    Source = "quote_btn.png",
                };

                // ClassId carries the stock number, but the tap handler finds the vehicle through
                // BindingContext, which the image inherits from the cell.
                quoteButton.SetBinding(ClassIdProperty, "StockNum");

                var quoteGestureRecognizer = new TapGestureRecognizer();
                quoteGestureRecognizer.Tapped += (sender, e) =>
                {

                    // The sender is the quote image, so its binding context is this row's vehicle,
                    // which is passed to the page's quote handler.
                    var _tempImgSender = (Image)sender;
                    var _tempVehicle = (vehicleInfo)_tempImgSender.BindingContext;
                    App.glbInventoryPage.cellQuoteBtnClicked(_tempVehicle);
                };
                quoteButton.GestureRecognizers.Add(quoteGestureRecognizer);


                // While OnHold is true the quote image becomes the on-hold image, and it reverts
                // when OnHold turns false.
                DataTrigger holdTrigger = new DataTrigger(typeof(Image));
                holdTrigger.Binding = new Binding(path: "OnHold");
                holdTrigger.Value = true;
                holdTrigger.Setters.Add(new Setter { Property = Image.SourceProperty, Value = "onhold_btn.png"});

                quoteButton.Triggers.Add(holdTrigger);


                var coverImage = new Image
                {

                    Aspect = Aspect.AspectFit,
                    HeightRequest = Device.OnPlatform<int>(75, 100, 100),
                    WidthRequest = Device.OnPlatform<int>(90, 125, 125)
                };

                coverImage.SetBinding(Image.SourceProperty, "Image");

                var mainContent = new StackLayout {
                    Padding = 5,
                    Children = {
                        coverImage
                    }
                };

                var stockInfoContent = new StackLayout
                {
                  Orientation = StackOrientation.Horizontal,
                    Children = {
                        stockNumLabel,
                        stockNum
                    }
                };

                var priceInfoContent = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Children = {
                        listPrice
                    }
                };

                var buttonInfoContent = new StackLayout
                {
                    Padding = new Thickness(0, 10, 15, 0),
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.End,
                    Children = {
                        quoteButton
                    }
                };

                var getGrid = new Grid()
                {
                    VerticalOptions = LayoutOptions.Fill,
                    HorizontalOptions = LayoutOptions.Fill,
                    IsClippedToBounds = true
                };

                // Three auto-height rows hold the description, price and stock number, and a star
                // row takes the rest. The columns are an auto-width image, a 4-star text column
                // and an auto-width button column. The image spans rows 0 to 2 and the button all
                // four rows.
                getGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                getGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                getGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                getGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                getGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                getGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(4, GridUnitType.Star) });
                getGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });


                getGrid.Children.Add(mainContent, 0, 0);
                Grid.SetRowSpan(mainContent, 3);

                getGrid.Children.Add(shortDesc, 1, 0);

                getGrid.Children.Add(priceInfoContent, 1, 1);
                getGrid.Children.Add(stockInfoContent, 1, 2);
                getGrid.Children.Add(buttonInfoContent, 2, 0);
                Grid.SetRowSpan(buttonInfoContent, 4);

                var mainStack = new StackLayout
                {
                    IsClippedToBounds = true,
                    Children = {
                        getGrid
                    }

                };
                View = mainStack;
                // Magnifies this row's fonts with App.glbMagnifier, reaching the labels through
                // the grid and its nested stacks.
                stackMagnify(App.glbMagnifier, mainStack);
            }
        }
	}
}
