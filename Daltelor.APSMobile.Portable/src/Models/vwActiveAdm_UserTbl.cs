/*
 * Plain data holder for a user row: IDs, user name and password field.
 */
namespace Daltelor.APSMobile.Portable.Models
{
    public class vwActiveAdm_UserTbl
    {
        public int intUserID { get; set; }

        public string charUserID { get; set; }

        public string varUserNm { get; set; }

        public string charPassword { get; set; }
    }
}
