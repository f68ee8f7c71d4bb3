/*
 * Popup page whose list is filled by its view model: a search runs on first appearance,
 * pull-to-refresh repeats it, and load-on-demand asks for more data, each only when the binding
 * context is an AddItemPageViewModel.
 */
using Daltelor.APSMobile.Portable.ViewModels;
using Daltelor.MCore.Interfaces;
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddItemPage : Rg.Plugins.Popup.Pages.PopupPage
    {

        public AddItemPage()
        {
            InitializeComponent();            
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (BindingContext is AddItemPageViewModel m && !m.IsLoaded)
            {
                // The flag is set before searching, so later reappearances of the popup skip the
                // initial search.
                m.IsLoaded = true;
                m.Search();
            }
        }


        protected virtual async void RefreshInventoryList(object sender, PullToRefreshRequestedEventArgs e)
        {
            if (BindingContext is AddItemPageViewModel m)
            {
                await m.Search();
            }
            // Clears the pull-to-refresh indicator after the search finishes, or at once when no
            // matching view model is bound.
            lstStock.EndRefresh();
        }


        private async void lstStock_LoadOnDemand(object sender, System.EventArgs e)
        {
            if (BindingContext is AddItemPageViewModel m)
            {
                await m.LoadMoreData();
            }
        }
    }
}
