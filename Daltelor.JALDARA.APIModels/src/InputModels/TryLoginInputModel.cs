/*
 * Carries a user ID, a password and a login token for a login attempt, with each value kept in a
 * private field below and assigned through the base class's SetProperty.
 */
using Daltelor.MCore.ViewModels;

namespace Daltelor.JALDARA.APIModels.InputModels
{
    public class TryLoginInputModel : BindableBase
    {
        #region Public Properties

        public string charUserID
        {
            get { return _charUserID; }

            set
            {
                SetProperty(ref _charUserID, value);
            }
        }

        public string varPassword
        {
            get { return _varPassword; }

            set
            {
                SetProperty(ref _varPassword, value);
            }
        }

        public string varLoginToken
        {
            get { return _varLoginToken; }

            set
            {
                SetProperty(ref _varLoginToken, value);
            }
        }
        #endregion

        #region Private Variables

        /// <summary>
        /// Starting as empty strings rather than null means a fresh instance returns empty text
        /// from every property.
        /// </summary>
        private string _charUserID = string.Empty;
        private string _varPassword = string.Empty;
        private string _varLoginToken = string.Empty;
        #endregion
    }
}
