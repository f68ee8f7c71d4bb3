/*
 * Pairs a keys string with a flag, as plain properties.
 */
namespace Daltelor.JALDARA.APIModels
{
    public class UserAccessRightModel
    {
        public string varKeys { get; set; }
        public bool blnHasAR { get; set; }
    }
}
