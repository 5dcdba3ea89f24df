/*
 * Hosts a master-detail menu whose detail pane starts on the landing page and switches among
 * inventory, quotes and express-quote pages. Each of those pages is created on first use and
 * cached in an App static, so later visits reuse the same instance and its state. Logging out
 * clears the user globals and the quotes cache. Every switch closes the drawer after a short
 * delay.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;
using System.Net.Http;
using System.Net.Http.Headers;


namespace WelreNix
{
    public partial class test_splitViewMenu : MasterDetailPage
    {

	    public test_splitViewMenu ()
		{
			InitializeComponent ();

            if (App.isIOS)
            {
                mainStack.Padding = new Thickness(0, 20, 0, 0);
            }

            App.glbApp.glbStackMagnify(App.glbMagnifier, mainStack);

            // Registered globally so other code can reach this menu.
            App.glbSplitMenu = this;

            Detail = new page_Landing();
        }

        public void inventory_Clicked(object sender, EventArgs e)
        {
            // Lazy creation: the first click builds and caches the page, and later clicks reuse
            // it.
            if(App.glbInventoryMenu == null)
            {
                App.glbInventoryMenu = new menu_Inventory();
              
                Detail = App.glbInventoryMenu;
                hideMenu();
            }
            else
            {
                Detail = App.glbInventoryMenu;
                hideMenu();
            }
        }

        public void myQuotes_Clicked(object sender, EventArgs e)
        {
            if(App.glbUserQuotesMenu == null)
            {
                App.glbUserQuotesMenu = new menu_MyQuotes();
                Detail = App.glbUserQuotesMenu;
                hideMenu();
            }
            else
            {
                Detail = App.glbUserQuotesMenu;
                hideMenu();
            }

        }

        public void expressQuote_Clicked(object sender, EventArgs e)
        {
            if(App.glbExpressQuoteMenu == null){
                App.glbExpressQuoteMenu = new menu_ExpressQuote();
                Detail = App.glbExpressQuoteMenu;

                hideMenu();
            }
            else
            {
                Detail = App.glbExpressQuoteMenu;

                hideMenu();
            }
        }

        public void logOut_Clicked(object sender, EventArgs e)
        {
            App.glbUserName = null;
            App.glbUserPWD = null;
            // Only the quotes page is dropped so it is rebuilt for the next user; the inventory
            // and express-quote caches are kept.
            App.glbUserQuotesMenu = null;
            App.glbCurrentUser = null;

            // Sets the stored key to null rather than removing it.
            Application.Current.Properties["persistantUserName"] = null;
            Application.Current.MainPage = App.glbLogInPage;
            App.glbLogInPage.clearFields();
            App.glbLogInPage.resetErrorMessage();
        }

        /// <summary>
        /// async void, so callers continue immediately; the drawer closes 350 ms after Detail has
        /// already changed.
        /// </summary>
        public async void hideMenu()
        {
            await Task.Delay(350);
            IsPresented = false;
        }


	}
}
