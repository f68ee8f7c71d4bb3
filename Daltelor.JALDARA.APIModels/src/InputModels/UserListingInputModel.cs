/*
 * Holds a search key and a type code for a user listing query, each set through the base class's
 * SetProperty.
 */
using Daltelor.MCore.ViewModels;

namespace Daltelor.JALDARA.APIModels.InputModels
{
    public class UserListingInputModel : BindableBase
    {
        #region Public Properties

        public string varSearchKey
        {
            get { return _varSearchKey; }

            set
            {
                SetProperty(ref _varSearchKey, value);
            }
        }

        public string charType
        {
            get { return _charType; }

            set
            {
                SetProperty(ref _charType, value);
            }
        }

        #endregion

        #region Private Variables

        /// <summary>
        /// Both filters default to empty strings, not null.
        /// </summary>
        private string _varSearchKey = string.Empty;
        private string _charType = string.Empty;

        #endregion
    }
}
