/*
 * Holds one customer's name, company, address, phone and e-mail as strings, plus the
 * noNameProvided flag; userQuote carries one per quote next to its lease and vehicle records.
 */
namespace WelreNix
{
    public class customerInfo
    {
        public string customerF_Name { get; set; }
        public string customerL_Name { get; set; }
        public bool noNameProvided { get; set; }
        public string companyName { get; set; }
        public string customerAddress { get; set; }
        public string customerAddress2 { get; set; }
        public string customerCity { get; set; }
        public string customerProvince { get; set; }
        public string customerPostalCode { get; set; }
        public string customerPhoneNum { get; set; }
        public string customerEMail { get; set; }
    }
}
