/*
 * Holds a user's text and numeric IDs, email and login token as plain properties.
 */
namespace Daltelor.JALDARA.APIModels
{
    public class UserLoginModel
    {
        public string charUserID { get; set; }
        public long intUserID { get; set; }
        public string charEmail { get; set; }
        public string varLoginToken { get; set; }
    }
}
