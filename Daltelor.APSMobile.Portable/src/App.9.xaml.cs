/*
 * Part of the Xamarin.Forms application class: it loads the XAML-defined resources, gets a theme
 * helper when constructed, and keeps a process-wide flag saying whether the app is in the
 * background.
 */
using Daltelor.APSMobile.Portable.Models;
using Daltelor.APSMobile.Portable.Services;
using Daltelor.APSMobile.Portable.Views;
using Daltelor.Core.APIModels.Data;
using Xamarin.Forms;
using Daltelor.MCore.Helpers;
using Daltelor.MCore.Services;
using Daltelor.APSMobile.Portable.XFormsAppStaffViewsPopUps;
using Daltelor.APSMobile.Portable.XFormViews;
using Daltelor.Standard.Library.XLog;
using Daltelor.APSMobile.Portable.Extensions;
using Daltelor.APSLicense.APIModels;
using Daltelor.APSMobile.Portable.XFormsViewsPopUps;
using Daltelor.JALDARA.APIModels.Data.DataGet;
using Daltelor.JALDARA.APIModels.Data.DataSet;
using Daltelor.MCore.Controls;
using Daltelor.MCore.Enumerations;
using Daltelor.MCore.Extensions;
using Daltelor.MCore.Interfaces;
using Daltelor.MCore.Models;
using Daltelor.MCore.Security;
using Daltelor.Standard.Library;
using Daltelor.Standard.Library.Helpers;
using Xamarin.Essentials;

namespace Daltelor.APSMobile.Portable
{
    public partial class App : Application
    {

        #region Members

        /// <summary>
        /// Filled in by the constructor and stays null until that assignment runs.
        /// </summary>
        CThemeHelper _appThemeHelper;

        #endregion

        #region Propeties

        /// <summary>
        /// Backing field for IsRunningInBackground; it is static, so every App instance shares it,
        /// and it starts false, meaning foreground.
        /// </summary>
        private static bool isRunningInBackground = false;

        #endregion

        #region Constructors 


        public App()
        {
            // Runs before the theme helper is resolved, so resources declared in XAML already
            // exist by then.
            InitializeComponent();
            _appThemeHelper = CThemeHelper.Resolve();


        }

        #endregion

        #region Properties

        /// <summary>
        /// Static, so callers need no App reference; the setter stores the value as given and
        /// raises no event.
        /// </summary>
        public static bool IsRunningInBackground
        {
            set
            {
                isRunningInBackground = value;
            }

            get
            {
                return isRunningInBackground;
            }
        }

        #endregion

        #region Private Methods

        #endregion

        #region Public Methods

        #endregion
    }
}
