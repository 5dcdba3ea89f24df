/*
 * Plain holder for one user's account fields; every value, including userActive, is stored as a
 * string.
 */
namespace WelreNix
{
    public class userData
    {
        public string userID { get; set; }
        public string userName { get; set; }
        public string userPWD { get; set; }
        public string emailAddress { get; set; }
        public string languageCode { get; set; }
        public string displayUserName { get; set; }
        public string userActive { get; set; }
        public string defCompanyCode { get; set; }
    }
}
