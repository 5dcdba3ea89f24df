/*
 * A title and a single label centered on both axes make up the whole page; it has no handlers and
 * keeps no state.
 */
using Xamarin.Forms;

namespace WelreNix
{
    /// <summary>
    /// Shown until a menu item is picked.
    /// </summary>
    public class page_Landing : ContentPage
    {
        public page_Landing()
        {
            Title = "Welcome";
            Content = new Label
            {
                Text = "Choose Inventory, My Quotes or Express Quote from the menu",
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
        }
    }
}
