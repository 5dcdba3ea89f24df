/*
 * Shows one vehicle's header fields and a carousel of its images, and can swap its own content for
 * a full-screen viewer of one image. setVehicleDetails stores the vehicle globally, asks App to
 * build the image list, fills the labels and styles the quote button by hold state.
 * addImagesToCarousel reads the list and found flag that App fills. Tapping an image replaces
 * Content with a banner, Zoom/Close buttons and an enlarged copy. Zoom scales that copy, and Close
 * restores mainStack through resetDetails. clearCarousel empties both the carousel children and
 * the shared image list.
 */
using System;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WelreNix
{
    public partial class page_VehicleDetails : ContentPage
    {
        /// <summary>
        /// Counts Zoom presses in the viewer; zoomTap cycles it through 1 to 4 and back to 0, and
        /// close_Clicked resets it to 0.
        /// </summary>
        public int numOfTaps = 0;
        /// <summary>
        /// Must be true before setVehicleDetails for anything to be shown; otherwise that method
        /// only records the vehicle.
        /// </summary>
        public bool isVehicleSelected;
        public vehicleInfo currentSelectedVehicle;
        public double panX;
        public double panY;
        /// <summary>
        /// Local copy of App.isIOS, read inside the image tap handler to give the viewer banner the
        /// same 20 top margin as mainStack.
        /// </summary>
        public bool isIOS = false;
         
        public page_VehicleDetails()
        {
            InitializeComponent();

            if (App.isIOS)
            {
                mainStack.Padding = new Thickness(0, 20, 0, 0);
                isIOS = true;
            }

            // Later methods reach this page through the global rather than through this, so this
            // registration must happen first. The page stays hidden until a selected vehicle is
            // shown.
            App.glbVehicleDetailsPage = this;
            App.glbVehicleDetailsPage.Icon = "details_icon.png";
            App.glbVehicleDetailsPage.IsVisible = false;

            App.glbApp.glbStackMagnify(App.glbMagnifier, mainStack);
            App.glbApp.glbStackMagnify(App.glbMagnifier, scrollStack);
        }

        //Method to set carousel images, header fields
        public void setVehicleDetails(vehicleInfo selectedVehicle)
        {
            // Recorded before the isVehicleSelected check, so quoteBtn_Clicked and the global see
            // this vehicle even when nothing is drawn.
            currentSelectedVehicle = selectedVehicle;

            App.glbCurrentSelectedVehicle = currentSelectedVehicle;
            if (isVehicleSelected)
            {
                //if current page is Vehicle Details page, make it visible
               App.glbVehicleDetailsPage.IsVisible = true;

               App.constructInventoryImages(selectedVehicle.StockNum, "All");

                lbl_stockNum.Text = selectedVehicle.StockNum;
                lbl_VIN.Text = selectedVehicle.VIN;
                // Formats as currency with two decimals in the current culture; for example,
                // 15999.5 becomes "$15,999.50" under en-US.
                lbl_listPrice.Text = String.Format("{0:C2}", Convert.ToDecimal(selectedVehicle.ListPrice));
                lbl_odo.Text = selectedVehicle.Odometer.ToString();
                lbl_odoType.Text = selectedVehicle.OdoType;
                lbl_extColor.Text = selectedVehicle.ColorExt;
                lbl_intColor.Text = selectedVehicle.ColorInt;
                lbl_fullDesc.Text = selectedVehicle.FullDesc;
                lbl_declarations.Text = selectedVehicle.Declarations;
                
                // The held branch attaches no Clicked handler, but one attached while an earlier
                // non-held vehicle was shown stays on the button.
                if (selectedVehicle.OnHold)
                {
                    quoteBtn.Text = "On Hold";
                    quoteBtn.TextColor = Color.White;
                    quoteBtn.BorderWidth = 2;
                    quoteBtn.BorderRadius = 7;
                    quoteBtn.BorderColor = Color.FromHex("#b70000");
                    quoteBtn.BackgroundColor = Color.Red;

                    if (App.isIOS)
                    {
                        quoteBtn.WidthRequest = 65;
                        quoteBtn.FontAttributes = FontAttributes.Bold;
                    }

                }
                else
                {
                    quoteBtn.Text = "Begin Quote";
                    quoteBtn.TextColor = Color.White;
                    quoteBtn.BorderWidth = 2;
                    quoteBtn.BorderRadius = 7;
                    quoteBtn.BorderColor = Color.FromHex("#cd4800");//orange
                    quoteBtn.BackgroundColor = Color.FromHex("#f06f08");

                    // Detached first, so the handler is attached once however many vehicles are shown.
                    quoteBtn.Clicked -= quoteBtn_Clicked;
                    quoteBtn.Clicked += quoteBtn_Clicked;

                    if (App.isIOS)
                    {
                        quoteBtn.WidthRequest = 95;
                        quoteBtn.FontAttributes = FontAttributes.Bold;
                    }
                }


            }
                
        }

        public void quoteBtn_Clicked(Object sender, EventArgs e)
        {
            // Needed because the handler can still be attached from an earlier non-held vehicle
            // after a held one is shown.
            if (!currentSelectedVehicle.OnHold)
            {
                App.newQuote(currentSelectedVehicle);
            }
        }

        //Draw images in carousel
        public void addImagesToCarousel()
        {
            //if inventory images were located, draw them in carousel
            if (App.glbInventoryImagesFound)
            {
                //iterate through items in inventory images list, draw them in carousel
                foreach (vehicleImages image in App.glbInventoryImages)
                {
                    // One Image per list entry, added in list order, each with its own tap
                    // recognizer.
                    Xamarin.Forms.Image img = new Xamarin.Forms.Image
                    {
                        Aspect = Aspect.Fill,
                        Source = image.imageFileName,
                    };

                          //add image to carousel
                    imageCarousel.Children.Add(img);                

                    var tapGestureRecognizer = new TapGestureRecognizer();
                        // The sender is the tapped carousel Image; its Source is copied into a
                        // freshly built viewer on every tap.
                        tapGestureRecognizer.Tapped += (s, e) =>
                        {
                            //zoomImage
                            Xamarin.Forms.Image selectedImage = s as Xamarin.Forms.Image;

                            Image topBar = new Image { Source = "britebex_top_banner.png", Aspect = Aspect.Fill};

                            if (isIOS)
                            {
                                topBar.Margin = new Thickness(0, 20, 0, 0);
                            }

                        Button zoomBtn = new Button();
                        zoomBtn.HorizontalOptions = LayoutOptions.StartAndExpand;
                        zoomBtn.Text = "Zoom";
                        // The buttons are new on each tap, so each gets exactly one handler, and
                        // nothing is attached twice.
                        zoomBtn.Clicked += zoomTap;
                        

                        Button closeBtn = new Button();
                        closeBtn.HorizontalOptions = LayoutOptions.EndAndExpand;
                        closeBtn.Text = "Close";
                        closeBtn.Clicked += close_Clicked;

                        Image bigImage = new Image();
                            bigImage.Source = selectedImage.Source;
                            bigImage.HorizontalOptions = LayoutOptions.CenterAndExpand;
                            bigImage.VerticalOptions = LayoutOptions.StartAndExpand;
                            bigImage.Aspect = Aspect.Fill;
                            StackLayout imageData = new StackLayout { Orientation = StackOrientation.Horizontal, Children = { zoomBtn, closeBtn } };
                            // The order banner, buttons, image puts bigImage at child index 2,
                            // which zoomTap reads by position; reordering these children breaks
                            // zoom.
                            StackLayout imageDataWrapper = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, Children = { topBar, imageData, bigImage } };

                            // Replaces the whole page content; mainStack is still held in its
                            // field, so resetDetails can put it back.
                            App.glbVehicleDetailsPage.Content = imageDataWrapper;

                        };
                            img.GestureRecognizers.Add(tapGestureRecognizer);
                }

                //Set boolean value to false once images are loaded.
                App.glbInventoryImagesFound = false;
            }
            else
            {
                //if no images were located, pass in static null image to draw
                imagesNotAvailable();
            }
        }

        public void close_Clicked(object sender, EventArgs e)
        {
            // Resetting here makes the next opened image start again at 1.5x on its first Zoom
            // press.
            numOfTaps = 0;
            resetDetails();
        }

        public void zoomTap(object sender, EventArgs e)
        {
            numOfTaps++;

            //retrieve layout containing vehicle images
            StackLayout parent = base.Content as StackLayout;

            //access image in vertical index location 2
            var imageControl = parent.Children.ElementAt(2);
            imageControl.AnchorX = Content.AnchorX;
            // With the default anchors of 0.5, this gives (0.5, 0), so the image grows downward
            // from its top centre.
            imageControl.AnchorY = Content.AnchorY - 0.5;
            double zoomLevel = 1;

            // Presses 1, 2 and 3 give 1.5, 2 and 2.5. Press 4 returns to 1 and zeroes the counter,
            // so press 5 gives 1.5 again.
            switch (numOfTaps)
            {
                case 1:
                    zoomLevel = 1.5;
                    break;
                case 2:
                    zoomLevel = 2;
                    break;
                case 3:
                    zoomLevel = 2.5;
                    break;
                case 4:
                    zoomLevel = 1;
                    numOfTaps = 0;
                    break;

            }

            imageControl.Scale = zoomLevel;

        }

        public void imagesNotAvailable()
        {
            // Placeholder drawn when App found no inventory images.
            Xamarin.Forms.Image img = new Xamarin.Forms.Image
            {
                Aspect = Aspect.Fill,
                Source = "img_null.png",
              };

            imageCarousel.Children.Add(img);
        }

        public void clearCarousel()
        {
            imageCarousel.Children.Clear();

            // The shared list may not exist yet, so it is only cleared when present.
            if (App.glbInventoryImages != null)
            {
                App.glbInventoryImages.Clear();
            }
        }

        public void resetDetails()
        {
                // Restores the XAML-loaded layout kept in mainStack, leaving the viewer built by
                // the tap handler.
                App.glbVehicleDetailsPage.Content =    mainStack;
        }

	}

}
