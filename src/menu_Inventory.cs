using Xamarin.Forms;

namespace WelreNix
{
    /// <summary>
    /// The inventory list and the details of the vehicle picked from it.
    /// </summary>
    public class menu_Inventory : TabbedPage
    {
        public menu_Inventory()
        {
            Title = "Inventory";
            Children.Add(new page_Inventory());
            Children.Add(new page_VehicleDetails());
        }
    }
}
