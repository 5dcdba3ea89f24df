/*
 * Describes one stock vehicle; the edit form matches it by StockNum, shows FullDesc and VIN, and
 * seeds the cap cost entry from ListPrice.
 */
namespace WelreNix
{
    public class vehicleInfo
    {
        /// <summary>
        /// Compared by exact string equality with the entered stock number when scanning an
        /// inventory list, so case and spaces must match.
        /// </summary>
        public string StockNum { get; set; }
        public string ModelYear { get; set; }
        public string MakeDesc { get; set; }
        public string MakeCode { get; set; }
        public string ModelDesc { get; set; }
        public string ModelCode { get; set; }
        public string ModelRegionCode { get; set; }
        public string StyleCode { get; set; }
        public string StyleDesc { get; set; }
        public string ShortDesc { get; set; }
        public string FullDesc { get; set; }
        public string VIN { get; set; }
        public string ColorExt { get; set; }
        public string ColorInt { get; set; }
        public string ColorTop { get; set; }
        public decimal Odometer { get; set; }
        public string OdoType { get; set; }
        public string LocCode { get; set; }
        /// <summary>
        /// Copied unchanged into the cap cost entry when this vehicle is selected; text that fails
        /// to parse as a decimal there gives a cap cost of zero.
        /// </summary>
        public string ListPrice { get; set; }
        public string Declarations { get; set; }
        public bool OnHold { get; set; }
        public string StockStatusCode { get; set; }
        public string PurchDate { get; set; }
        public string PurchSourceCode { get; set; }
        public string ReceivedDate { get; set; }
        public string FlooredDate { get; set; }
        public string SaleDate { get; set; }
        public string BiWeeklyPrice { get; set; }
        public string MonthlyPrice { get; set; }

        public string Image { get; set; }
    }
}
