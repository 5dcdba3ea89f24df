using Xamarin.Forms;

namespace WelreNix
{
    /// <summary>
    /// The quote tabs. Both pages are made with the menu, because page_NewQuote's text handlers
    /// reach App.glbLeaseSummaryPage before any lease prep.
    /// </summary>
    public class menu_ExpressQuote : TabbedPage
    {
        public menu_ExpressQuote()
        {
            Title = "Express Quote";
            Children.Add(new page_NewQuote());
            Children.Add(new page_LeaseSummary());
        }
    }
}
