/*
 * Holds the app's shared state in static fields and talks to a SOAP web service for login,
 * inventory listing and search, inventory images and lease payment calculation. Each service call
 * follows the same path. A ..._ConstructSoapRequest method builds an envelope from the stored
 * credentials and arguments, a Task-returning method posts it with HttpClient and parses the reply
 * into an XDocument, and an async void method reads elements from that document and hands the
 * results to one of the pages held in static fields. Login must run first: the inventory, image
 * and payment entry points do nothing unless glbCurrentUser.userActive is "true", and their
 * requests carry the company code, user ID and password that login stores. The constructor also
 * builds font-size styles and picks a magnifier from the screen DPI, which glbStackMagnify and
 * glbGridMagnify use to enlarge fonts through a tree of layouts.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Text;

using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Xml.Linq;

using Xamarin.Forms;


namespace WelreNix
{
    /// <summary>
    /// The Xamarin.Forms application object. Pages reach its static members without holding a
    /// reference to it, while changes to MainPage and Resources go through the instance stored in
    /// glbApp.
    /// </summary>
    public class App : Application
    {
        /// <summary>
        /// Sent as ListPg in the list and search requests, which ask for ten vehicles per page, so
        /// page 2 covers the eleventh to twentieth vehicles.
        /// </summary>
        public static int glbInventoryPageNumber { get; set; }

        public static string glbVehicleStockNumber { get; set; }
        public static string glbQuoteStockNumber { get; set; }

        public static ObservableCollection<vehicleInfo> glbInventory { get; set; }
        /// <summary>
        /// Replaced by a fresh empty collection at the start of each constructInventoryImages call,
        /// then filled as the image reply is read.
        /// </summary>
        public static ObservableCollection<vehicleImages> glbInventoryImages { get; set; }
        /// <summary>
        /// Set by constructInventoryList. It is true when a page comes back with fewer than ten
        /// vehicles, or empty from the inventory page, and false when the page holds ten, so a
        /// caller can tell whether another page may exist.
        /// </summary>
        public static bool glbInventoryEnd { get; set; }
        /// <summary>
        /// Set by newQuote to the vehicle being quoted.
        /// </summary>
        public static vehicleInfo glbCurrentSelectedVehicle { get; set; }

        public static ObservableCollection<userQuote> glbUserQuotes { get; set; }

        public string persistantUserName;
        public string persistantUserPWD;

        /// <summary>
        /// Set to true by the constructor when Device.OS reports iOS.
        /// </summary>
        public static bool isIOS = false;
        /// <summary>
        /// Read by the constructor to choose a resolution, so it has to hold the device DPI before
        /// App is constructed. Values other than 160, 200 to 300 and 320 leave glbResolution and
        /// glbMagnifier unset.
        /// </summary>
        public static int ScreenDPI;
        public static double ScreenWidth;
        public static double ScreenHeight;

        /// <summary>
        /// Filled element by element by userLogIn from the login reply. Its userActive value gates
        /// user_accepted, constructInventoryList, constructInventoryImages and
        /// calculateLeasePayment, and its defCompanyCode, userID and userPWD are written into each
        /// later request.
        /// </summary>
        public static userData glbCurrentUser;

        // The dealer's web service that every call goes to.
        public static string glbServiceAddress = "https://syscontrol.dealer-services.example/quoteData.asmx";

        public static bool glbInventoryImagesFound = false;
        /// <summary>
        /// Set to true whenever constructInventoryList takes the search branch.
        /// </summary>
        public static bool searchActive = false;
        /// <summary>
        /// When true and glbNewQuotePage is set, constructInventoryList sends its results to the
        /// new quote page instead of the inventory page.
        /// </summary>
        public static bool glbStockNumChanged = false;
        /// <summary>
        /// When true, constructInventoryList hands its results to the edit quote form and skips the
        /// new quote and inventory page routing.
        /// </summary>
        public static bool editQuoteStockNumRefresh = false;
        /// <summary>
        /// When true, calculateLeasePayment sends the payment result to the edit quote form, ahead
        /// of calcLeasePayments.
        /// </summary>
        public static bool editQuotePmntRefresh = false;
        /// <summary>
        /// When true and editQuotePmntRefresh is false, calculateLeasePayment sends the payment
        /// result to the new quote page.
        /// </summary>
        public static bool calcLeasePayments = false;


        /// <summary>
        /// Percentage by which glbStackMagnify and glbGridMagnify grow font sizes. It is set by
        /// glbSetResolution and stays 0 when no resolution matched.
        /// </summary>
        public static double glbMagnifier;
        public static string glbResolution;
        /// <summary>
        /// The user name from the login form. It is sent as UserEMailAddress in the login request
        /// and saved to Properties after a successful login.
        /// </summary>
        public static string glbUserName;
        /// <summary>
        /// The password from the login form. It is sent in the login request and copied to
        /// glbCurrentUser.userPWD once login succeeds.
        /// </summary>
        public static string glbUserPWD;
        public static string glbIsUserActive;

        public static App glbApp;
        /// <summary>
        /// Pages and menus that the static methods deliver results to. Apart from glbSplitMenu (set
        /// in user_accepted) and glbExpressQuoteMenu (set in newQuote), nothing in this class
        /// assigns them, so each one a method uses must be set before that method runs.
        /// </summary>
        public static test_splitViewMenu glbSplitMenu;
        public static menu_ExpressQuote glbExpressQuoteMenu;
        public static menu_Inventory glbInventoryMenu;
        public static menu_MyQuotes glbUserQuotesMenu;

        public static main_LogIn glbLogInPage;
        public static page_NewQuote glbNewQuotePage;
        public static page_LeaseSummary glbLeaseSummaryPage;
        public static page_Inventory glbInventoryPage;
        public static page_Landing glbLandingPage;
        public static page_VehicleDetails glbVehicleDetailsPage;
        public static page_FinalizeLease glbFinalizeLeasePage;
        public static page_UserQuotes glbUserQuotesPage;
        public static page_QuoteDetails glbQuoteDetailsPage;
        public static page_EditQuote glbEditQuotePage;

        public App()
        {
            // Stored first so that static methods such as user_accepted's caller userLogIn and
            // closeAndroid can reach this instance.
            App.glbApp = this;

            // Built before the login page is created, so the style keys already exist when that
            // page is constructed.
            createResources();

            if (Device.OS == TargetPlatform.iOS)
            {
                isIOS = true;
            }

            // Set the app resolution and magnifier value based on the device DPI
            if (ScreenDPI == 160)
            {
                // For example, 160 gives mdpi with magnifier 100, and 240 falls in 200 to 300 and
                // gives hdpi with 65. 320 gives xhdpi with 50, while 480 or 0 skip
                // glbSetResolution and leave glbMagnifier at 0.
                glbResolution = "mdpi";
                glbSetResolution(glbResolution);
                MainPage = new main_LogIn();
            }
            else if (ScreenDPI >= 200 && ScreenDPI <= 300)
            {
                glbResolution = "hdpi";
                glbSetResolution(glbResolution);
                MainPage = new main_LogIn();
            }
            else if (ScreenDPI == 320)
            {
                glbResolution = "xhdpi";
                glbSetResolution(glbResolution);
                MainPage = new main_LogIn();
            }
            else
            {
                // The login page becomes MainPage in every branch; the branches differ only in the
                // resolution they set.
                MainPage = new main_LogIn();
            }
            
        }


        // Function to create app styling in order to be screen size responsive
        public void createResources()
        {
            // Device.OnPlatform picks the iOS, Android or Windows Phone value, in that order. On
            // Android the base and mid sizes are therefore both 10 and the header size is 13.
            int baseFontSize = Device.OnPlatform(12, 10, 15);
            int midFontSize = Device.OnPlatform(14, 10, 15);
            int headerFontSize = Device.OnPlatform(16, 13, 17);

            // Each style is added under a key below, so it applies only to views that reference
            // that key, not to every Label, Entry or Button.
            var base_lblStyle = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.FontSizeProperty, Value = baseFontSize }
                }
            };

            var base_entryStyle = new Style(typeof(Entry))
            {
                Setters =
                {
                    new Setter { Property = Entry.FontSizeProperty, Value = baseFontSize },
                }
            };

            var base_btnStyle = new Style(typeof(Button))
            {
                Setters =
                {
                    new Setter { Property = Button.FontSizeProperty, Value = baseFontSize },
                }
            };

            //-------------------------------

            var mid_lblStyle = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.FontSizeProperty, Value = midFontSize },
                }
            };

            var mid_entryStyle = new Style(typeof(Entry))
            {
                Setters =
                {
                    new Setter { Property = Entry.FontSizeProperty, Value = midFontSize },
                }
            };

            var mid_btnStyle = new Style(typeof(Button))
            {
                Setters =
                {
                    new Setter { Property = Button.FontSizeProperty, Value = midFontSize },
                }
            };

            //-----------------------------------

            var header_lblStyle = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.FontSizeProperty, Value = headerFontSize }
                }
            };

            var header_btnStyle = new Style(typeof(Button))
            {
                Setters =
                {
                    new Setter { Property = Button.FontSizeProperty, Value = headerFontSize },
                }
            };


            // A new dictionary replaces whatever Resources held before, so any resource added
            // earlier would be lost.
            Resources = new ResourceDictionary();
            Resources.Add("base_lblFontSize", base_lblStyle);
            Resources.Add("base_entryFontSize", base_entryStyle);
            Resources.Add("base_btnFontSize", base_btnStyle);

            Resources.Add("mid_lblFontSize", mid_lblStyle);
            Resources.Add("mid_entryFontSize", mid_entryStyle);
            Resources.Add("mid_btnFontSize", mid_btnStyle);

            Resources.Add("header_lblFontSize", header_lblStyle);
            Resources.Add("header_btnFontSize", header_btnStyle);

        }

        // This is where we determine the magnification factor of the entire system based on the screen size or resolution
        public void glbSetResolution(string res)
        {
            // Maps a resolution name to a percentage. Passed to the magnify methods, mdpi's 100
            // doubles font sizes, hdpi's 65 multiplies them by 1.65 and xhdpi's 50 multiplies them
            // by 1.5.
            switch (res)
            {
                    
                case "mdpi":
                    glbMagnifier = 100;  
                    break;

                case "hdpi":
                    glbMagnifier = 65;
                    break;

                case "xhdpi":
                    glbMagnifier = 50;
                    break;

                default:
                    // An unknown name leaves glbMagnifier unchanged and sets a new login page as
                    // MainPage.
                    MainPage = new main_LogIn();
                    break;
            }
        }

        // Function to magnify a stack layout by a magnification factor
        public void glbStackMagnify(double mag, StackLayout frmStack)
        {
            // Protect the developer from putting in a 0 value when he's magnifying a form
            double newMag = mag;
            // With this clamp a mag of 0 or 0.5 becomes 1, so fonts still grow by 1 percent rather
            // than staying as they are.
            if (newMag < 1)
            {
                newMag = 1;
            }

            StackLayout tempStack;
            Grid tempGrid;
            Element iterElement;
            Type iterType;
            Label iterLabel;
            Entry iterEntry;
            Button iterButton;


            // Walks the direct children in order. A nested StackLayout or Grid is handled by
            // recursion, which alternates between this method and glbGridMagnify to any depth.
            for (int x = 0; x < frmStack.Children.Count; x++)
            {
                iterElement = frmStack.Children[x];
                iterType = iterElement.GetType();

                // Matching uses the exact runtime type name, so a subclass of Label, Entry,
                // Button, StackLayout or Grid does not match. Such subclasses, and every other
                // view type, are left untouched.
                if (iterType.Name == "StackLayout")
                {
                    tempStack = frmStack.Children[x] as StackLayout;
                    glbStackMagnify(newMag, tempStack);
                }

                if (iterType.Name == "Grid")
                {
                    tempGrid = frmStack.Children[x] as Grid;
                    glbGridMagnify(newMag, tempGrid);
                }

                if (iterType.Name == "Entry")
                {
                    iterEntry = iterElement as Entry;
                    // A matched font grows by newMag percent of its current size: with newMag 65,
                    // a 10-point Entry becomes 10 + 10 × 0.65 = 16.5. Running the method twice
                    // over the same layout compounds the growth.
                    iterEntry.FontSize = iterEntry.FontSize + (iterEntry.FontSize * (newMag / 100));
                }

                if (iterType.Name == "Label")
                {
                    iterLabel = iterElement as Label;
                    iterLabel.FontSize = iterLabel.FontSize + (iterLabel.FontSize * (newMag / 100));
                }

                if (iterType.Name == "Button")
                {
                    iterButton = iterElement as Button;
                    iterButton.FontSize = iterButton.FontSize + (iterButton.FontSize * (newMag / 100));
                }

            }
        }
        
        // Function to magnify a Grid layout by a magnification factor
        private void glbGridMagnify(double mag, Grid frmGrid)
        {
            // Protect the developer from putting in a 0 value when he's magnifying a form
            double newMag = mag;
            if (newMag < 1)
            {
                newMag = 1;
            }

            StackLayout tempStack;
            Grid tempGrid;
            Element iterElement;
            Type iterType;
            Label iterLabel;
            Entry iterEntry;
            Button iterButton;


            // The same walk as glbStackMagnify, over the Grid's children. Only font sizes change;
            // rows, columns and spans are left as they are.
            for (int x = 0; x < frmGrid.Children.Count; x++)
            {
                iterElement = frmGrid.Children[x];
                iterType = iterElement.GetType();

                if (iterType.Name == "StackLayout")
                {
                    tempStack = frmGrid.Children[x] as StackLayout;
                    glbStackMagnify(newMag, tempStack);
                }

                if (iterType.Name == "Grid")
                {
                    tempGrid = frmGrid.Children[x] as Grid;
                    glbGridMagnify(newMag, tempGrid);
                }

                if (iterType.Name == "Entry")
                {
                    iterEntry = iterElement as Entry;
                    // The same percentage rule as in glbStackMagnify; with newMag 50 a 12-point
                    // Entry becomes 18.
                    iterEntry.FontSize = iterEntry.FontSize + (iterEntry.FontSize * (newMag / 100));
                }

                if (iterType.Name == "Label")
                {
                    iterLabel = iterElement as Label;
                    iterLabel.FontSize = iterLabel.FontSize + (iterLabel.FontSize * (newMag / 100));
                }

                if (iterType.Name == "Button")
                {
                    iterButton = iterElement as Button;
                    iterButton.FontSize = iterButton.FontSize + (iterButton.FontSize * (newMag / 100));
                }
            }
        }

        

        
        // This function determines if a user is authenticated to user the app in the login process
        public void user_accepted()
        {
            // Only the exact string "true" lets the user in. Any other value, including null when
            // no UserActive element was read, clears the login fields instead.
            if(glbCurrentUser.userActive == "true")
            {
                // Saved in Application.Current.Properties so that OnStart and OnResume can prefill
                // the user name later. The password is not stored here.
                Application.Current.Properties["persistantUserName"] = glbUserName;

                // A new split menu becomes the root page, replacing the login page.
                // SplitOnLandscape shows the menu beside the detail in landscape, and IsPresented
                // opens the menu at once.
                glbSplitMenu = new test_splitViewMenu();
                glbSplitMenu.MasterBehavior = MasterBehavior.SplitOnLandscape;
                glbSplitMenu.IsPresented = true;

                MainPage = glbSplitMenu;
            }
            else
            {
                glbLogInPage.clearFields();  
            }
        }


        
        // This function creates a quote based on the provided vehicle.
        // This happens when the user presses the "Quote" button from the Inventory page.
        // If the quote request is already loaded with info from another vehicle we simply
        // insert the selected vehicle into the quote.
        public static void newQuote(vehicleInfo selectedVehicle)
        {
            // Needs glbSplitMenu and glbNewQuotePage to be set. The express quote menu is created
            // on the first call and reused afterwards, and both branches then show the new quote
            // page and insert the vehicle into it.
            glbCurrentSelectedVehicle = selectedVehicle;

            if (glbExpressQuoteMenu == null)
            {
                glbExpressQuoteMenu = new menu_ExpressQuote();
                glbSplitMenu.Detail = glbExpressQuoteMenu;

                glbExpressQuoteMenu.CurrentPage = glbNewQuotePage;

                glbNewQuotePage.insertInventoryVehicle(selectedVehicle);
            }
            else
            {
                glbSplitMenu.Detail = glbExpressQuoteMenu;


                glbExpressQuoteMenu.CurrentPage = glbNewQuotePage;


                glbNewQuotePage.insertInventoryVehicle(selectedVehicle);
            }
        }

        public static void closeAndroid()
        {
            // Replaces the root page with a new landing page through the stored App instance.
            glbApp.MainPage = new page_Landing();
        }

        public static XDocument ParseSoapResponse(string response)
        {
            // XDocument.Parse throws XmlException when the reply is not well-formed XML. The async
            // void callers catch it and carry on with an empty document.
            return XDocument.Parse(response);
        }

        // Encodes a value as XML element text for use inside a soap request
        private static string XmlText(string value)
        {
            // XText.ToString escapes &, < and >, so "a<b&c" is sent as "a&lt;b&amp;c" and cannot
            // break the envelope. A null value becomes an empty element.
            return value == null ? string.Empty : new XText(value).ToString();
        }


        // USER LOGIN PROCESS HERE
        // This function prepares user data for authentication
        public static async void userLogIn()
        {
            // Runs as async void, so callers cannot await it or see its exceptions. Its outcome
            // shows only through glbCurrentUser and the page change made at the end.
            Uri britebexURI = new Uri(glbServiceAddress, UriKind.Absolute);

            XDocument xmlDoc = new XDocument();
            // A network failure or an answer that is not XML leaves xmlDoc empty, so nothing
            // below is read from it.
            try
            {
                xmlDoc = await getUserData(britebexURI);
            }
            catch (Exception)
            {
            }

            // Iterate the returned xml data and append it to the relevant application variables
            foreach (XElement UElement in xmlDoc.Descendants())
            {
                // Elements are matched by local name anywhere in the reply, whatever their
                // namespace or nesting. If a name occurs more than once, the last one in document
                // order wins.
                string elementName = UElement.Name.LocalName;

                switch (elementName)
                {
                    case "UserID":
                        glbCurrentUser.userID = UElement.Value;
                        break;

                    case "UserName":
                        glbCurrentUser.userName = UElement.Value;
                        break;

                    case "EMailAddress":
                        glbCurrentUser.emailAddress = UElement.Value;
                        break;

                    case "LanguageCode":
                        glbCurrentUser.languageCode = UElement.Value;
                        break;

                    case "DisplayUserName":
                        glbCurrentUser.displayUserName = UElement.Value;
                        break;

                    case "UserActive":
                        glbCurrentUser.userActive = UElement.Value;
                        break;

                    case "DefCompanyCode":
                        glbCurrentUser.defCompanyCode = UElement.Value;
                        break;
                }
            }
  

            // Proceed to the application if credentials returned success, else inform the user of invalid credentials
            if (glbCurrentUser.userActive == "true")
            {
                // The typed password is kept on the user record because the inventory, image and
                // payment requests send glbCurrentUser.userPWD.
                glbCurrentUser.userPWD = glbUserPWD;

                glbApp.user_accepted();
            }
            else if (glbCurrentUser.userActive == "false")
            {
                // Any value other than "true" or "false" takes neither branch and leaves the login
                // page as it is. This happens, for example, when the reply held no UserActive
                // element.
                glbLogInPage.clearFields();
            }
        }

        // Async function to execute asmx web service connection (Login)
        public static async Task<XDocument> getUserData(Uri uri)
        {
            // The envelope is built from glbUserName and glbUserPWD, so both must be set before
            // this runs.
            string soapString = login_ConstructSoapRequest();

            using (HttpClient client = new HttpClient())
            {
                // Each call creates its own HttpClient. The SOAPAction header names the operation
                // that the posted envelope is for.
                client.DefaultRequestHeaders.Add("SOAPAction", "http://dealer-services.example/LoginUser");

                StringContent content = new StringContent(soapString, Encoding.UTF8, "text/xml");

                using (HttpResponseMessage response = await client.PostAsync(uri, content))
                {
                    // The body is parsed whatever the HTTP status, so a SOAP fault is returned as
                    // a document too. Network errors and unparsable bodies reach the caller as
                    // exceptions.
                    string soapResponse = await response.Content.ReadAsStringAsync();
                    return ParseSoapResponse(soapResponse);
                }

            }
        }

        // Function to construct the soap request for the user login process
        public static string login_ConstructSoapRequest()
        {
            string part1 = "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\">";
            string part2 = "<soap:Body><LoginUser xmlns=\"http://dealer-services.example/\">";
            string part3 = string.Format("<UserEMailAddress>{0}</UserEMailAddress>", XmlText(glbUserName));
            string part4 = string.Format("<UserPWD>{0}</UserPWD>", XmlText(glbUserPWD));
            string part5 = "</LoginUser></soap:Body></soap:Envelope>";

            // The single spaces that string.Format puts between the parts fall between elements or
            // after the XML declaration, where XML allows whitespace.
            return string.Format("{0} {1} {2} {3} {4}", part1, part2, part3, part4, part5);
        }





        // INVENTORY LIST PROCESS HERE
        // This function prepares the inventory list data for display
        public static async void constructInventoryList(string invSearch)
        {
            // Does nothing unless logged in. A non-empty invSearch calls the search operation,
            // while an empty one lists the current page of inventory.
            if (glbCurrentUser.userActive == "true")
            {
                ObservableCollection<vehicleInfo> inventoryList = new ObservableCollection<vehicleInfo>();
                Uri britebexURI = new Uri(glbServiceAddress);

                XDocument xmlDoc = new XDocument();

                // Determine if we're using the search procedures or general inventory procedures
                string invNode;
                // invSearch must not be null, since its Length is read here.
                if (invSearch.Length != 0)
                {
                    try
                    {
                        xmlDoc = await searchInventoryData(britebexURI, invSearch);
                    }
                    catch (Exception)
                    {
                    }
                    // searchActive is set even when the search request failed, and this method
                    // does not clear it.
                    searchActive = true;
                    // invNode is the element name that wraps each vehicle in the reply, and it
                    // differs between the search and list operations.
                    invNode = "SearchInventory";
                }
                else
                {
                    try
                    {
                        xmlDoc = await getInventoryData(britebexURI);
                    }
                    catch (Exception)
                    {
                    }
                    invNode = "ListInventory";
                }

                
                // Select the inventory list data properties to fill in the vehicles artifacts
                vehicleInfo vehicle = new vehicleInfo();
                // Every child read below must exist in each vehicle node. Element returns null for
                // a missing name, so reading Value then throws. This loop lies outside the try
                // blocks, so such an exception ends the method before any page is updated.
                foreach (XElement vehNode in xmlDoc.Descendants(invNode))
                {
                    // A fresh object per node keeps each list entry a separate vehicle.
                    vehicle = new vehicleInfo();
                    vehicle.StockNum = vehNode.Element("StockNumber").Value;
                    vehicle.ModelYear = vehNode.Element("ModelYear").Value;
                    vehicle.MakeCode = vehNode.Element("MakeCode").Value;
                    vehicle.MakeDesc = vehNode.Element("MakeDesc").Value;
                    vehicle.ModelCode = vehNode.Element("ModelCode").Value;
                    vehicle.ModelDesc = vehNode.Element("ModelDesc").Value;
                    vehicle.ModelRegionCode = vehNode.Element("ModelRegionCode").Value;
                    vehicle.StyleCode = vehNode.Element("StyleCode").Value;
                    vehicle.StyleDesc = vehNode.Element("StyleDesc").Value;
                    vehicle.FullDesc = vehNode.Element("FullDesc").Value.ToUpper();
                    // A FullDesc of 55 characters is cut to its first 40 for ShortDesc; one of 40
                    // or fewer is used whole.
                    if (vehicle.FullDesc.Length > 40)
                    {
                        vehicle.ShortDesc = vehicle.FullDesc.Remove(40);
                    }
                    else
                    {
                        vehicle.ShortDesc = vehicle.FullDesc;
                    }
                        
                    vehicle.VIN = vehNode.Element("VIN").Value;
                    vehicle.ColorExt = vehNode.Element("ExtColor").Value;
                    vehicle.ColorInt = vehNode.Element("IntColor").Value;
                    vehicle.ColorTop = vehNode.Element("TopColor").Value;
                    // The service sends its numbers in invariant form, so they are read with the
                    // invariant culture whatever the device's culture.
                    vehicle.Odometer = Convert.ToDecimal(vehNode.Element("Odometer").Value, CultureInfo.InvariantCulture);
                    vehicle.OdoType = vehNode.Element("OdoType").Value;
                    vehicle.LocCode = vehNode.Element("LocCode").Value;
                    // The value is parsed with the invariant culture but formatted with two
                    // decimals in the device culture. "18995.5" becomes "18995.50" where the
                    // decimal separator is a point.
                    vehicle.ListPrice = string.Format("{0:0.00}", Convert.ToDecimal(vehNode.Element("ListPrice").Value, CultureInfo.InvariantCulture));
                    vehicle.Declarations = vehNode.Element("Declarations").Value;
                    // Convert.ToBoolean accepts "true" or "false" in any letter case. It throws on
                    // other text, including an empty value.
                    vehicle.OnHold = Convert.ToBoolean(vehNode.Element("OnHold").Value);
                    vehicle.StockStatusCode = vehNode.Element("StockStatusCode").Value;
                    vehicle.PurchDate = vehNode.Element("PurchDate").Value;
                    vehicle.PurchSourceCode = vehNode.Element("PurchSourceCode").Value;
                    vehicle.ReceivedDate = vehNode.Element("ReceivedDate").Value;
                    vehicle.FlooredDate = vehNode.Element("FlooredDate").Value;
                    vehicle.SaleDate = vehNode.Element("SaleDate").Value;
                    vehicle.BiWeeklyPrice = string.Format("{0:0.00}", Convert.ToDecimal(vehNode.Element("BiWeeklyPrice").Value, CultureInfo.InvariantCulture));
                    vehicle.MonthlyPrice = string.Format("{0:0.00}", Convert.ToDecimal(vehNode.Element("MonthlyPrice").Value, CultureInfo.InvariantCulture));
                    
                    // Input profile image
                    string profileImg = vehNode.Element("ProfileImage").Value;
                    // An empty ProfileImage gets the bundled placeholder image. Otherwise the file
                    // name is appended to the image host path, which includes the company code
                    // from login.
                    if(profileImg == "")
                    {
                        vehicle.Image = "img_null.png";
                    }
                    else
                    {
                        string uriString = "http://images.dealer-services.example/vi/" + glbCurrentUser.defCompanyCode + "/mobile/";
                        vehicle.Image = uriString + vehNode.Element("ProfileImage").Value;
                    }
                        
                    
                    inventoryList.Add(vehicle);
                }


                // Check the number of entries in the vehicle inventory
                // Can be 0-10
                int invCount = inventoryList.Count;


                // --------------------------

                // SPECIAL CASE USE CASES: EDIT QUOTE PAGE

                // If this is a "refresh" of the stockNumber, for example from the edit quote page
                if (editQuoteStockNumRefresh)
                {
                    // The edit quote refresh takes precedence over the routing below, and
                    // glbInventoryEnd is not changed on this path.
                    glbEditQuotePage.editLeaseForm.locateByStockNum(inventoryList);
                }

                // --------------------------

                // NORMAL USE CASES: NEW QUOTE PAGE AND INVENTORY PAGE

                else
                {
                    // STOP WHEN NO INVENTORY MATCHING SEARCH FOUND
                    if (invCount == 0)
                    {
                        // From the NewQuote page
                        if ((glbNewQuotePage != null) && glbStockNumChanged)
                        {
                            // From the new quote page an empty result only reports that nothing
                            // matched, and glbInventoryEnd keeps its previous value.
                            glbNewQuotePage.noMatchFound();
                        }

                        // From the Inventory page
                        else
                        {
                            glbInventoryEnd = true;
                            // From the inventory page an empty result ends paging, as when page 3
                            // of a 20-vehicle list returns nothing.
                            glbInventoryPage.noSearchResultsFound();
                        }
                    }
                    else if (invCount < 10)
                    {
                        // From the NewQuote page
                        if ((glbNewQuotePage != null) && glbStockNumChanged)
                        {
                            glbInventoryEnd = true;
                            // Fewer than ten vehicles marks the last page because requests ask for
                            // ten per page. For example, 7 results on page 2 set glbInventoryEnd
                            // to true.
                            glbNewQuotePage.locateByStockNum(inventoryList);
                        }
                        // From the Inventory page
                        else
                        {
                            glbInventoryEnd = true;
                            // The new quote page receives results only when it exists and
                            // glbStockNumChanged is set. Otherwise glbInventoryPage must be set,
                            // or this call fails.
                            glbInventoryPage.populateInventory(inventoryList);
                        }
                    }
                    // KEEP LOOKING WHEN THERE ARE 10 INVENTORY ITEMS PRESENT
                    else
                    {
                        // From the NewQuote page
                        if ((glbNewQuotePage != null) && glbStockNumChanged)
                        {
                            glbInventoryEnd = false;
                            // A full page of ten leaves paging open, so another page is allowed
                            // even if it later comes back empty.
                            glbNewQuotePage.locateByStockNum(inventoryList);
                        }

                        // From the Inventory page
                        else
                        {
                            glbInventoryEnd = false;
                            glbInventoryPage.populateInventory(inventoryList);
                        }
                    }

                }


               
            }

        }

        // Async function to execute asmx web service connection (Inventory)
        public static async Task<XDocument> getInventoryData (Uri uri)
        {
            // glbInventoryPageNumber is read when the request is built, so callers must set the
            // page number before starting the call.
            string soapString = inventoryPage_ConstructSoapRequest();

            using (HttpClient client = new HttpClient())
            {
                client.DefaultRequestHeaders.Add("SOAPAction", "http://dealer-services.example/ListInventory");
                
                StringContent content = new StringContent(soapString, Encoding.UTF8, "text/xml");

                using (HttpResponseMessage response = await client.PostAsync(uri, content))
                {
                    string soapResponse = await response.Content.ReadAsStringAsync();
                    return ParseSoapResponse(soapResponse);
                }

            }
        }

        // Function to construct the soap request for Inventory List procedures
        public static string inventoryPage_ConstructSoapRequest()
        {
            string part1 = "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\">";
            string part2 = "<soap:Body><ListInventory xmlns=\"http://dealer-services.example/\">";
            string part3 = $"<CompanyID>{XmlText(glbCurrentUser.defCompanyCode)}</CompanyID>";
            // The service's UserName field carries the user ID from the login reply, not the email
            // address used to log in.
            string part4 = $"<UserName>{XmlText(glbCurrentUser.userID)}</UserName>";
            string part5 = $"<UserPWD>{XmlText(glbCurrentUser.userPWD)}</UserPWD>";
            string part6 = $"<ListPg>{glbInventoryPageNumber.ToString()}</ListPg>";
            // The page size is fixed at ten, and constructInventoryList's end-of-list test relies
            // on this same ten.
            string part7 = $"<PerPg>{10}</PerPg>";
            string part8 = "</ListInventory></soap:Body></soap:Envelope>";

            return string.Format("{0} {1} {2} {3} {4} {5} {6} {7}", part1, part2, part3, part4, part5, part6, part7, part8);
        }








        
        // INVENTORY IMAGES PROCESS HERE
        // This function retrieves and preparess the inventory imeges for display
        public static async void constructInventoryImages(string stockNum, string imageType)
        {
            // Runs only for an active user. The new collection is published to glbInventoryImages
            // before the request, so readers see it empty until the reply has been read.
            if (glbCurrentUser.userActive == "true")
            {
                ObservableCollection<vehicleImages> imagesList = new ObservableCollection<vehicleImages>();
                glbInventoryImages = imagesList;


                Uri britebexURI = new Uri(glbServiceAddress);

                XDocument xmlDoc = new XDocument();
                try
                {
                    xmlDoc = await getInventoryImages(britebexURI, stockNum, imageType);
                }
                catch (Exception)
                {
                }


                vehicleImages vehicleImages = new vehicleImages();

                if(imagesList.Count == 0)
                {
                    foreach (XElement vehNode in xmlDoc.Descendants("InventoryImages"))
                    {
                        vehicleImages = new vehicleImages();
                        // Each InventoryImages node yields one entry, whose file name is prefixed
                        // with the same company image path used for profile images.
                        vehicleImages.imageType = vehNode.Element("ImageType").Value;

                        string uriString = "http://images.dealer-services.example/vi/" + glbCurrentUser.defCompanyCode + "/mobile/";
                        vehicleImages.imageFileName = uriString +  vehNode.Element("ImageFileName").Value;

                        imagesList.Add(vehicleImages);
                        // glbInventoryImagesFound becomes true on the first image and is not
                        // cleared in this method, so images found for an earlier vehicle leave it
                        // true.
                        glbInventoryImagesFound = true;


                    }
                }
                
                // Called even when the request failed or returned no images, so the details page
                // has to handle an empty glbInventoryImages. glbVehicleDetailsPage must be set
                // before this runs.
                glbVehicleDetailsPage.addImagesToCarousel();
            }
        }

        // Async function to execute asmx web service connection (Inventory Images)
        public static async Task<XDocument> getInventoryImages(Uri uri, string stockNum, string imageType)
        {
            // stockNum and imageType are escaped into the envelope along with the stored company
            // code, user ID and password.
            string soapString = inventoryImages_ConstructSoapRequest(stockNum, imageType);

            using (HttpClient client = new HttpClient())
            {
                client.DefaultRequestHeaders.Add("SOAPAction", "http://dealer-services.example/GetInventoryImages");
 
                StringContent content = new StringContent(soapString, Encoding.UTF8, "text/xml");

                using (HttpResponseMessage response = await client.PostAsync(uri, content))
                {
                    string soapResponse = await response.Content.ReadAsStringAsync();
                    return ParseSoapResponse(soapResponse);
                }

            }
        }

        // Function to construct the soap request for Inventory Images procedures
        public static string inventoryImages_ConstructSoapRequest(string stockNum, string imageType)
        {
            string part1 = "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\">";
            string part2 = "<soap:Body><GetInventoryImages xmlns=\"http://dealer-services.example/\">";
            string part3 = $"<CompanyID>{XmlText(glbCurrentUser.defCompanyCode)}</CompanyID>";
            string part4 = $"<UserName>{XmlText(glbCurrentUser.userID)}</UserName>";
            string part5 = $"<UserPWD>{XmlText(glbCurrentUser.userPWD)}</UserPWD>";
            string part6 = $"<StockNumber>{XmlText(stockNum)}</StockNumber>";
            string part7 = $"<iType>{XmlText(imageType)}</iType>";
            string part8 = "</GetInventoryImages></soap:Body></soap:Envelope>";

            return string.Format("{0} {1} {2} {3} {4} {5} {6} {7}", part1, part2, part3, part4, part5, part6, part7, part8);
        }







        // INVENTORY SEARCH PROCESS HERE
        // Async function to execute asmx web service connection (Inventory Search)
        public static async Task<XDocument> searchInventoryData(Uri uri, string searchValue)
        {
            // Has the same request shape as the listing plus the escaped search text, so ListPg
            // and PerPg page the matches ten at a time.
            string soapString = searchInventory_ConstructSoapRequest(searchValue);

            using (HttpClient client = new HttpClient())
            {
                client.DefaultRequestHeaders.Add("SOAPAction", "http://dealer-services.example/SearchInventory");

                StringContent content = new StringContent(soapString, Encoding.UTF8, "text/xml");

                using (HttpResponseMessage response = await client.PostAsync(uri, content))
                {
                    string soapResponse = await response.Content.ReadAsStringAsync();
                    return ParseSoapResponse(soapResponse);
                }

            }
        }

        // Function to construct the soap request for the Inventory Search procedures
        public static string searchInventory_ConstructSoapRequest(string searchValue)
        {
            string part1 = "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\">";
            string part2 = "<soap:Body><SearchInventory xmlns=\"http://dealer-services.example/\">";
            string part3 = $"<CompanyID>{XmlText(glbCurrentUser.defCompanyCode)}</CompanyID>";
            string part4 = $"<UserName>{XmlText(glbCurrentUser.userID)}</UserName>";
            string part5 = $"<UserPWD>{XmlText(glbCurrentUser.userPWD)}</UserPWD>";
            string part6 = $"<InvSearchValue>{XmlText(searchValue)}</InvSearchValue>";
            string part7 = $"<ListPg>{glbInventoryPageNumber.ToString()}</ListPg>";
            string part8 = $"<PerPg>{10}</PerPg>";
            string part9 = "</SearchInventory></soap:Body></soap:Envelope>";

            return string.Format("{0} {1} {2} {3} {4} {5} {6} {7} {8}", part1, part2, part3, part4, part5, part6, part7, part8, part9);
        }
        






        // CALCULATE LEASE PAYMENTS
        // Async function to execute asmx web service connection for lease payments
        public static async void calculateLeasePayment(int term, decimal capCost, decimal residual, float iRate, bool finCalc)
        {
            // An async void entry point like the others: the payment goes to a page, not back to
            // the caller, and does nothing unless logged in.
            if (glbCurrentUser.userActive == "true")
            {
                Uri britebexURI = new Uri(glbServiceAddress);

                XDocument xmlDoc = new XDocument();
                try
                {
                    xmlDoc = await getPayment(britebexURI, term, capCost, residual, iRate, finCalc);
                }
                catch (Exception)
                {
                }


                // Iterate the returned xml data and append it to the relevant application variables
                foreach (XElement UElement in xmlDoc.Descendants())
                {
                    // Only the text of the CalculatePaymentResult element is used, and it is
                    // passed to the page without parsing.
                    if (UElement.Name.LocalName == "CalculatePaymentResult")
                    {
                        // The edit quote form wins when both flags are set; with neither set, the
                        // result is dropped.
                        if(editQuotePmntRefresh)
                        {
                            glbEditQuotePage.editLeaseForm.displayPayments(UElement.Value);
                        }
                        else if(calcLeasePayments)
                        {
                            glbNewQuotePage.displayPayments(UElement.Value);
                        }
                    }
                }
            }
        }


        // Async function to execute asmx web service connection (Lease Payment)
        public static async Task<XDocument> getPayment(Uri uri, int term, decimal capCost, decimal residual, float iRate, bool finCalc)
        {
            // term, capCost, residual, iRate and finCalc go straight into the envelope along with
            // the stored credentials.
            string soapString = getPayment_ConstructSoapRequest(term, capCost, residual, iRate, finCalc);

            using (HttpClient client = new HttpClient())
            {
                client.DefaultRequestHeaders.Add("SOAPAction", "http://dealer-services.example/CalculatePayment");

                StringContent content = new StringContent(soapString, Encoding.UTF8, "text/xml");

                using (HttpResponseMessage response = await client.PostAsync(uri, content))
                {
                    string soapResponse = await response.Content.ReadAsStringAsync();
                    return ParseSoapResponse(soapResponse);
                }

            }
        }
        

        // Function to construct the soap request for the calculate lease payments procdeure
        public static string getPayment_ConstructSoapRequest(int term, decimal capCost, decimal residual, float iRate, bool finCalc)
        {
            string part1 = "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\">";
            string part2 = "<soap:Body><CalculatePayment xmlns=\"http://dealer-services.example/\">";
            string part3 = $"<CompanyID>{XmlText(glbCurrentUser.defCompanyCode)}</CompanyID>";
            string part4 = $"<UserName>{XmlText(glbCurrentUser.userID)}</UserName>";
            string part5 = $"<UserPWD>{XmlText(glbCurrentUser.userPWD)}</UserPWD>";
            // Numbers are sent in invariant form, so an iRate of 4.5 is "4.5" under any culture.
            string part6 = $"<Term>{term}</Term>";
            string part7 = $"<CapCost>{capCost.ToString(CultureInfo.InvariantCulture)}</CapCost>";
            string part8 = $"<Residual>{residual.ToString(CultureInfo.InvariantCulture)}</Residual>";
            string part9 = $"<iRate>{iRate.ToString(CultureInfo.InvariantCulture)}</iRate>";

            string part10;
            // finCalc is sent as 1 or 0 rather than as true or false.
            if (finCalc)
                part10 = $"<FinCalc>1</FinCalc>";
            else
                part10 = $"<FinCalc>0</FinCalc>";

            string part11 = "</CalculatePayment></soap:Body></soap:Envelope>";

            return string.Format("{0} {1} {2} {3} {4} {5} {6} {7} {8} {9} {10}", part1, part2, part3, part4, part5, part6, part7, part8, part9, part10, part11);
        }


        // Function to construct the soap request for calling the web service from the application
        public static string OriginalConstructSoapRequest()
        {
            return string.Format("<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body><ListInventory xmlns=\"http://dealer-services.example/\"><CompanyID>COMPANY_ID</CompanyID><UserName>demo_user</UserName><UserPWD>YOUR_PASSWORD</UserPWD><ListPg>1</ListPg><PerPg>10</PerPg></ListInventory></soap:Body></soap:Envelope>");
        }

        








        /// <summary>
        /// glbLogInPage must already reference the login page, because the constructor creates a
        /// main_LogIn for MainPage without storing it in this field. The saved name exists only
        /// after user_accepted has stored it.
        /// </summary>
        protected override void OnStart()
        {
            // Handle when your app starts
            if (Application.Current.Properties.ContainsKey("persistantUserName"))
            {
                glbLogInPage.autoFillLogIn(Application.Current.Properties["persistantUserName"] as string);
            }
            
        }

        protected override void OnSleep()
        {
            // Handle when your app sleeps
            // This occurs when the app is send to the background
        }

        protected override void OnResume()
        {
            // Handle when your app resumes
            if (Application.Current.Properties.ContainsKey("persistantUserName"))
            {
                // The same autofill as OnStart, so returning from the background refills the user
                // name on the login page.
                glbLogInPage.autoFillLogIn(Application.Current.Properties["persistantUserName"] as string);
            }

        }
    }
}
