using Xamarin.Forms;

namespace WelreNix
{
    /// <summary>
    /// The user's saved quotes and the details of the quote picked from them.
    /// </summary>
    public class menu_MyQuotes : TabbedPage
    {
        public menu_MyQuotes()
        {
            Title = "My Quotes";
            Children.Add(new page_UserQuotes());
            Children.Add(new page_QuoteDetails());
        }
    }
}
