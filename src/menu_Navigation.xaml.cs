/*
 * Swaps the body of displayWindow between page instances built once as fields, moving each page's
 * Content view into the window; the new-quote view is shown first.
 */
using System;
using Xamarin.Forms;

namespace WelreNix
{
	public partial class menu_Navigation : ContentPage
    {
        /// <summary>
        /// Built once with the menu, so switching back and forth reuses the same views and whatever
        /// they hold.
        /// </summary>
        page_NewQuote newQuote = new page_NewQuote();
        page_Inventory newInventory = new page_Inventory();
        page_UserQuotes newUserQuotes = new page_UserQuotes();

		public menu_Navigation ()
		{
			InitializeComponent ();
            displayWindow.Children.Add(newQuote.Content);
            
		}

        public void button1_Clicked(object sender, EventArgs e)
        {
            // Removing index 0 and then adding keeps a single view in the window, provided it held
            // at most one before.
            if (displayWindow.Children.Count > 0)
            {
                displayWindow.Children.RemoveAt(0);
                displayWindow.Children.Add(newQuote.Content);

            }
            else
                displayWindow.Children.Add(newQuote.Content);

            return;
             
        }
        public void button2_Clicked(object sender, EventArgs e)
        {
            if (displayWindow.Children.Count > 0)
            {
                displayWindow.Children.RemoveAt(0);
                displayWindow.Children.Add(newInventory.Content);
            }
            else
                displayWindow.Children.Add(newInventory.Content);

            return;
        }    
    }
}
