/*
 * Shows a customer's aging data in the cvAging content view, whose view model holds the customer
 * id. Setting CustID stores the id and reloads that data. Each time the page appears, its view
 * model gets a new filter page, and the page, aging and filter view models are linked to one
 * another, with the filter page receiving the aging view model's search filters.
 */
using Xamarin.Forms;
using Daltelor.APSMobile.Portable.ViewModels;
using Daltelor.MCore.Helpers;

namespace Daltelor.APSMobile.Portable.Views
{
	public partial class CustomerAgingPage : ContentPage
	{
		public CustomerAgingPage ()
		{
			InitializeComponent ();
		}
        public long CustID
        {
            get
            {
                // Returns 0 when cvAging's binding context is not a CustomerAgingContentViewModel.
                CustomerAgingContentViewModel _vm = (cvAging.BindingContext as CustomerAgingContentViewModel);
                if (_vm != null)
                {
                    return _vm.CustID;
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                CustomerAgingContentViewModel _vm = (cvAging.BindingContext as CustomerAgingContentViewModel);
                if (_vm != null)
                {
                    // The id is stored before LoadData runs; without that view model the value is
                    // dropped and nothing loads.
                    _vm.CustID = value;
                    _vm.LoadData();
                }
            }
        }

        protected  override void OnAppearing()
        {
            base.OnAppearing();

            CustomerAgingPageViewModel _vm = (this.BindingContext as CustomerAgingPageViewModel);
            if (_vm != null)
            {
                _vm.AgingFilterPage = new CustomerAgingFilterPage();
                // On an offline server only the filter is hidden; the filter page is still created
                // and linked below.
                if (AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer)
                {
                    _vm.IsFilterVisible = false;
                }
                CustomerAgingContentViewModel _agingVM = (cvAging.BindingContext as CustomerAgingContentViewModel);
                if(_agingVM!=null)
                {
                    _vm.AgingVM = _agingVM;
                    _agingVM.ParentVM = _vm;
                    CustomerAgingFilterPageViewModel _filterVM = (_vm.AgingFilterPage.BindingContext as CustomerAgingFilterPageViewModel);
                    if(_filterVM!=null)
                    {
                        _filterVM.AppliedSearchFilters = _agingVM.SearchFilters;
                        _filterVM.ParentVM = _agingVM;
                    }
                }
            }
        }
    }
}
