/*
 * Groups the lease, vehicle and customer records that make up one quote.
 */
namespace WelreNix
{
    public class userQuote
    {
        public leaseInfo quote_LeaseInfo { get; set; }
        public vehicleInfo quote_VehicleInfo { get; set; }
        public customerInfo quote_CustomerInfo { get; set; }

    }
}
