/*
 * Holds a search key plus country and state IDs for a warehouse listing query, with each property
 * backed by a private field and set through the base class's SetProperty.
 */
using Daltelor.MCore.ViewModels;

namespace Daltelor.JALDARA.APIModels.InputModels
{
    public class WarehouseListingInputModel : BindableBase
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

        public long intCountryID
        {
            get { return _intCountryID; }

            set
            {
                SetProperty(ref _intCountryID, value);
            }
        }

        public long intStateID
        {
            get { return _intStateID; }

            set
            {
                SetProperty(ref _intStateID, value);
            }
        }

        #endregion

        #region Private Variables

        private string _varSearchKey = string.Empty;
        /// <summary>
        /// Unset IDs keep the long default of zero.
        /// </summary>
        private long _intCountryID;
        private long _intStateID;

        #endregion
    }
}
