/*
 * Code-behind for an inventory list page. The constructor sets up the list's templates, and the
 * page events drive the bound view model. On the first appearance it creates the filter page,
 * links that page's view model back to this one, takes its applied filters and starts the first
 * search. Every later appearance only refreshes the cart count. Pull-to-refresh reruns the search,
 * and load-on-demand asks the view model for more items.
 */
using Daltelor.APSMobile.Portable.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Telerik.XamarinForms.Common;

namespace Daltelor.APSMobile.Portable.Views
{
    public partial class InventoryListingPage : ContentPage
    {
        public InventoryListingPage()
        {
            TelerikFont.GetUseEmbeddedFont(this);
            // The grid card (InventoryListingPage.GridItemTemplate.cs) is the item template that the layout trigger in the XAML swaps in.
            Resources.Add("GridItemTemplate", new DataTemplate(() => new GridItemTemplateLoader { parentValues = new object[] { this } }.LoadDataTemplate()));
            // The grid template is added before InitializeComponent, so its key already exists
            // while the XAML is loading.
            InitializeComponent();
            // These template assignments must follow InitializeComponent, because lstStock is only
            // set once the XAML has loaded.
            lstStock.HeaderTemplate = CreateItemCountTemplate();
            lstStock.FooterTemplate = LoadDataTemplate();
            lstStock.ItemSwipeContentTemplate = new DataTemplate(() => new ItemSwipeContentTemplateLoader { parentValues = new object[] { this } }.LoadDataTemplate());
        }

        #region methods
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // If the binding context is not this view model, the page does nothing when it
            // appears.
            if (this.BindingContext is InventoryListingPageViewModel vm)
            {
                if (!vm.IsLoaded)
                {
                    // Preventing 'OnAppearing' event from navigation filter...
                    vm.IsLoaded = true;

                    // The filter page is created once and kept on the view model, so its state
                    // carries across visits.
                    vm.FilterPage = new InventoryListingFilterPage();

                    // Setting Search Filters (coming from Filter Page):
                    if (vm.FilterPage.BindingContext is InventoryListingFilterPageViewModel filterVM)
                    {
                        vm.SearchFilters = filterVM.AppliedSearchFilters;
                        filterVM.ParentVM = vm;
                    }

                    // The search is started but not awaited, so OnAppearing returns while the
                    // search is still running.
                    vm.Search();
                }

                vm.RefreshItemCountInCart(); //a must do job
            }
        }


        protected virtual async void RefreshInventoryList(object sender, Telerik.XamarinForms.DataControls.ListView.PullToRefreshRequestedEventArgs e)
        {
            if (this.BindingContext is InventoryListingPageViewModel vm)
            {
                await vm.Search();
            }
            // EndRefresh runs after the search finishes, or straight away if there is no view
            // model, so the refresh indicator always stops.
            lstStock.EndRefresh(false);
        }

        protected virtual async void lstStock_LoadOnDemand(object sender, EventArgs e)
        {
            if (this.BindingContext is InventoryListingPageViewModel vm)
            {
                await vm.LoadMoreData();
            }
        }
        #endregion

        #region templates
        private DataTemplate CreateItemCountTemplate()
        {
            return new DataTemplate(() =>
            {
                var layout = new StackLayout
                {
                    Padding = new Thickness(20d, 10d)
                };
                // The header is hidden while IsNotPageSearching is false.
                layout.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsNotPageSearching"));

                var label = new Label();
                // An ItemCount of 1234 shows as "1,234 found", with the digit grouping set by the
                // current culture.
                label.SetBinding(Label.TextProperty, new Binding("ItemCount", stringFormat: "{0:N0} found"));
                label.Style = FindStyle("DefaultTextLabelStyle");

                layout.Children.Add(label);
                return layout;
            });
        }

        private Style FindStyle(string key)
        {
            // The page's own resources are checked first, and the application resources are used
            // only if the key is missing here.
            if (this.Resources != null && this.Resources.TryGetValue(key, out object pageStyle))
            {
                return (Style)pageStyle;
            }
            return (Style)Application.Current.Resources[key];
        }
        #endregion
    }
}
