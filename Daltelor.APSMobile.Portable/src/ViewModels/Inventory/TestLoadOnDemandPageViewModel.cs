/*
 * Shows an inventory listing through a Telerik ListViewLoadOnDemandCollection. The constructor
 * starts the first fetch for page 1. The collection's callback then fetches each later page on
 * demand, advancing a page counter it shares with that first fetch. Demo apps create no source and
 * load nothing.
 */
using System;
using System.Collections.Generic;
using Daltelor.APSMobile.Portable.Helper;
using Daltelor.JALDARA.APIModels.InputModels;
using Daltelor.JALDARA.APIModels.OutputModels;
using Daltelor.MCore.Helpers;
using Daltelor.MCore.ViewModels;
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable.ViewModels.Inventory
{
    public class TestLoadOnDemandPageViewModel : SearchPageViewModelBase
    {
        /// <summary>
        /// The initial load and the on-demand callback both advance this counter and copy it into
        /// Data before each request.
        /// </summary>
        long _intCurrentPageNo = 1;
        InventoryListingInputModel _data = new InventoryListingInputModel();
        bool _isLoadOnDemandEnabled;
        ListViewLoadOnDemandCollection _source;

        public InventoryListingInputModel Data
        {
            get => _data;
            set => SetProperty(ref _data, value);
        }
        public bool IsLoadOnDemandEnabled
        {
            get => _isLoadOnDemandEnabled;
            set => SetProperty(ref _isLoadOnDemandEnabled, value);
        }
        public ListViewLoadOnDemandCollection Source
        {
            get => _source;
            set => SetProperty(ref _source, value);
        }

        public TestLoadOnDemandPageViewModel()
        {
            // The load is async void, so construction finishes before any data arrives.
            GetInventoryListing();
        }

        public async void GetInventoryListing()
        {
            try
            {
                IsPageSearching = true;
                // A new listing starts again from page 1, and load-on-demand is re-enabled.
                _intCurrentPageNo = 1;
                Data.intCurrentPageNo = _intCurrentPageNo;
                IsLoadOnDemandEnabled = true;
                if (!AppHelper.IsDemoApp)
                {
                    Data.varKeywords = this.SearchText;
                    // The list invokes this callback when it needs more rows. It waits on .Result
                    // because the callback must return the list synchronously. After the first
                    // page, the first demand requests page 2, the next page 3, and so on.
                    Source = new ListViewLoadOnDemandCollection(cancelationToken =>
                    {
                        _intCurrentPageNo++;
                        Data.intCurrentPageNo = _intCurrentPageNo;

                        var result = ApiHelper.PostAsync<List<InventoryListingOutputModel>>("api/v1.0/Inventory/GetInventoryListing", Data).Result;
                        // A null result turns load-on-demand off, which stops further page
                        // requests.
                        if (result == null)
                            IsLoadOnDemandEnabled = false;
                        return result;
                    });
                    var list = await ApiHelper.PostAsync<List<InventoryListingOutputModel>>("api/v1.0/Inventory/GetInventoryListing", Data);

                    // First-page rows are added one by one. A null first page disables
                    // load-on-demand immediately.
                    if (list != null)
                        foreach (var item in list)
                            Source.Add(item);
                    else
                        IsLoadOnDemandEnabled = false;
                }
            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert(ex);
            }
            finally
            {
                IsPageSearching = false;
            }
        }
    }
}
