/*
 * Holds one lease quote with amounts kept as text; the edit form parses them on each recalculation
 * and writes entered text back on save.
 */
using System;

namespace WelreNix
{
    public class leaseInfo
    {
        public string stockNum { get; set; }
        /// <summary>
        /// Whole months; saving accepts only a positive integer.
        /// </summary>
        public string term { get; set; }
        public string vehicleCost { get; set; }
        public string downpayment { get; set; }
        public string adjustments { get; set; }
        public bool isFinance { get; set; }
        public string capCost { get; set; }
        public string netCost { get; set; }
        public string interestRate { get; set; }
        public string residual { get; set; }
        public string tradeCredit { get; set; }
        public DateTime leaseStartDate { get; set; }
        public DateTime dateCreated { get; set; }
        public string pmntMonthlyBase { get; set; }
        public string pmntSemiMonthlyBase { get; set; }
        public string pmntBiWeeklyBase { get; set; }
        public string pmntWeeklyBase { get; set; }
        /// <summary>
        /// Monthly, Semi-Monthly, Bi-Weekly or Weekly, mapped to picker positions 0 to 3.
        /// </summary>
        public string chosenPmntFreq { get; set; }
        public string pmntTotal { get; set; }
    }
}
