/*
 * Carries only a transaction number, which starts as an empty string so it is not null before one
 * is assigned.
 */
using Daltelor.MCore.ViewModels;

namespace Daltelor.JALDARA.APIModels.OutputModels
{
    public class PackingSaveOutputModel : BindableBase
    {
        private string _varTrxNo = string.Empty;
        public string varTrxNo 
        {
            get
            {
                return _varTrxNo;
            }
            set
            {
                SetProperty(ref _varTrxNo, value);
            }
        }
    }
}
