/*
 * Popup page that asks its view model to load data the first time it appears, using the view
 * model's loaded flag so later appearances skip the load.
 */
using Daltelor.APSMobile.Portable.ViewModels;
using Rg.Plugins.Popup.Pages;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomerAgingFilterPage : PopupPage
    {
        /// <summary>
        /// Customer aging filter
        /// </summary>
        public CustomerAgingFilterPage()
        {            
            InitializeComponent();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Any other binding context means no data is loaded.
            if(BindingContext is CustomerAgingFilterPageViewModel cvm)
            {
                if (cvm.IsLoaded == false)
                {
                    // The flag is set before loading, so a failing load is not retried on later
                    // appearances.
                    cvm.IsLoaded = true;
                    cvm.LoadData();
                }
            }
        }
    }
}
