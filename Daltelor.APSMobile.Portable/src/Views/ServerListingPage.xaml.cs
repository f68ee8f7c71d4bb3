/*
 * Shows a server list whose loading is driven by the page's ServerListingPageViewModel: the first
 * appearance loads the list from memory, and pull-to-refresh awaits a search. Either step is
 * skipped when the binding context is another type.
 */
using System;
using Daltelor.APSMobile.Portable.ViewModels;
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ServerListingPage : ContentPage
    {
        public ServerListingPage()
        {
            this.InitializeComponent();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (this.BindingContext is ServerListingPageViewModel page)
            {
                if (!page.IsLoaded)
                {
                    // Marking the view model loaded first means later appearances of the page skip
                    // reloading from memory.
                    page.IsLoaded = true;
                    page.GetServerListFromMemory();
                }
            }
        }
        private async void RefreshServerList(object sender, PullToRefreshRequestedEventArgs e)
        {
            if (this.BindingContext is ServerListingPageViewModel page)
            {
                await page.Search();
            }
            // This runs after the search finishes, or right away without a matching view model, so
            // the refresh indicator is still ended.
            this.lstServers.EndRefresh(false);
        }
    }
}
