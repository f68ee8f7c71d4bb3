/*
 * Drives the dashboard screen. It loads three groups of widgets (info values, versus comparisons
 * and gauges) into observable collections, gives each group a title, and sends shortcut taps to
 * listing pages. LoadData and the refresh command run the same steps in order: fetch the group
 * titles, fetch the component data, deserialize each component's JSON into the collection for its
 * group ID, then lay out the first group's items in a two-column grid. IsPageBusy is set before
 * each async action and cleared afterwards, and command state is refreshed both times. Demo and
 * offline modes skip the server and use fixed titles.
 */
using Daltelor.APSMobile.Models;
using Daltelor.APSMobile.Portable.Helper;
using Daltelor.APSMobile.Portable.Models;
using Daltelor.APSMobile.Portable.Views;
using Daltelor.JALDARA.APIModels.OutputModels;
using Daltelor.MCore.Helpers;
using Daltelor.MCore.Interfaces;
using Daltelor.MCore.ViewModels;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable.ViewModels
{
    /// <summary>
    /// Each group exposes a title, an item collection and an empty flag as bindable properties.
    /// GridGroup1 is never assigned in this class, so it must be set before LoadData or a refresh
    /// reaches ResetGridSize, which uses it without a null check.
    /// </summary>
    public class DashboardContentViewModel : PageViewModelBase
    {
        private DashboardContentView _thisContentView;
        /// <summary>
        /// Backs GridGroup1, the grid whose row definitions ResetGridSize rebuilds.
        /// </summary>
        private Grid _gridGroup;

        private bool _isRefreshing;

        private string _groupDesc1 = string.Empty;
        private string _groupDesc2 = string.Empty;
        private string _groupDesc3 = string.Empty;

        private ObservableCollection<DashboardComponentInfoValueData> _groupItems1;
        private ObservableCollection<DashboardComponentVersusData> _groupItems2;
        private ObservableCollection<DashboardComponentGaugeData> _groupItems3;

        /// <summary>
        /// These start true to match the empty collections that InitPreset creates; the
        /// CollectionChanged handlers keep them in step afterwards.
        /// </summary>
        private bool _isGroup1Empty = true;
        private bool _isGroup2Empty = true;
        private bool _isGroup3Empty = true;

        public ICommand ShortcutCommand { get; private set; }
        public ICommand RefreshCommand { get; private set; }

        public CartModel Cart => CartHelper.CurrentCart;
        public bool IsOfflineMode => AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer;
        public bool IsOnlineMode => !IsOfflineMode;
        public bool IsProMode => AppHelper.CurrentApp.bitIsPro;
        public bool IsLiteMode => !IsProMode;
        /// <summary>
        /// Contents are shown only in pro mode while the current server is online; IsHideContents
        /// is the exact inverse, for bindings that need the negative.
        /// </summary>
        public bool IsShowContents => IsProMode && IsOnlineMode;
        public bool IsHideContents => !IsShowContents;

        //------------------------------
        // Page Properties
        //------------------------------
        #region Page Properties
        public DashboardContentView ThisContentView
        {
            get => _thisContentView;
            set => SetProperty(ref _thisContentView, value);
        }

        public Grid GridGroup1
        {
            get => _gridGroup;
            set => SetProperty(ref _gridGroup, value);
        }

        public bool IsRefreshing
        {
            get => _isRefreshing;
            set => SetProperty(ref _isRefreshing, value);
        }

        public String GroupDesc1
        {
            get { return _groupDesc1; }
            set { SetProperty(ref _groupDesc1, value); }
        }

        public String GroupDesc2
        {
            get { return _groupDesc2; }
            set { SetProperty(ref _groupDesc2, value); }
        }

        public String GroupDesc3
        {
            get { return _groupDesc3; }
            set { SetProperty(ref _groupDesc3, value); }
        }

        public Boolean IsGroup1Empty
        {
            get { return _isGroup1Empty; }
            set { SetProperty(ref _isGroup1Empty, value); }
        }

        public Boolean IsGroup2Empty
        {
            get { return _isGroup2Empty; }
            set { SetProperty(ref _isGroup2Empty, value); }
        }

        public Boolean IsGroup3Empty
        {
            get { return _isGroup3Empty; }
            set { SetProperty(ref _isGroup3Empty, value); }
        }

        public ObservableCollection<DashboardComponentInfoValueData> GroupItems1
        {
            get => _groupItems1;
            set
            {
                // The setter hooks CollectionChanged on the collection it receives, so the empty
                // flag follows the new instance; the value must not be null, because the event is
                // reached through the getter straight after assignment.
                SetProperty(ref _groupItems1, value);
                GroupItems1.CollectionChanged += GroupItems1_CollectionChanged;
            }
        }

        public ObservableCollection<DashboardComponentVersusData> GroupItems2
        {
            get => _groupItems2;
            set
            {
                // Same pattern as GroupItems1: assigning a collection attaches its change handler,
                // which keeps IsGroup2Empty current.
                SetProperty(ref _groupItems2, value);
                GroupItems2.CollectionChanged += GroupItems2_CollectionChanged;
            }
        }

        public ObservableCollection<DashboardComponentGaugeData> GroupItems3
        {
            get => _groupItems3;
            set
            {
                // Same pattern again: a non-null collection is required and its changes drive
                // IsGroup3Empty.
                SetProperty(ref _groupItems3, value);
                GroupItems3.CollectionChanged += GroupItems3_CollectionChanged;
            }
        }
        #endregion

        /// <summary>
        /// The commands are created first. InitPreset then assigns the three collections through
        /// their setters, so the change handlers are attached from the moment of construction.
        /// </summary>
        public DashboardContentViewModel()
        {
            InitCommands();
            InitPreset();
        }

        /// <summary>
        /// Entry point for the first load. Unlike OnRefreshCommand it sets IsRefreshing itself and
        /// does not check IsPageBusy. Groups are awaited before components, and the grid is sized
        /// last because ResetGridSize reads GroupItems1's count. A failed component fetch surfaces
        /// here and is logged and alerted; the finally block clears both flags whatever happens.
        /// </summary>
        public async void LoadData()
        {
            try
            {
                IsPageBusy = true;
                IsRefreshing = true;
                CommandHelper.RefreshCommandCanExecute(CartCommand, RefreshCommand);                

                await GetDashboardGroups();
                await GetDashboardComponents();
                ResetGridSize();
            }
            catch (Exception e)
            {
                ErrorHelper.LogAndAlert("Failed to load Dashboard.", e);
            }
            finally
            {
                IsPageBusy = false;                

                IsRefreshing = false;
                CommandHelper.RefreshCommandCanExecute(CartCommand, RefreshCommand);
            }
        }

        private void InitPreset()
        {
            // The cart button is visible only in pro mode.
            IsCartVisible = IsProMode;

            GroupItems1 = new ObservableCollection<DashboardComponentInfoValueData>();
            GroupItems2 = new ObservableCollection<DashboardComponentVersusData>();
            GroupItems3 = new ObservableCollection<DashboardComponentGaugeData>();
        }

        private void InitCommands()
        {
            ShortcutCommand = new Command<DashboardShortcuts>(OnShortcutCommand);
            RefreshCommand = new Command(OnRefreshCommand);
        }

        /// <summary>
        /// Opens the cart page, holding IsPageBusy for the duration and refreshing command state on
        /// both sides; errors are logged and alerted.
        /// </summary>
        public override async void OnCartCommand()
        {
            try
            {
                IsPageBusy = true;
                CommandHelper.RefreshCommandCanExecute(CartCommand, RefreshCommand);

                await CartHelper.OpenCartPage();
            }
            catch (Exception e)
            {
                ErrorHelper.LogAndAlert(e);
            }
            finally
            {
                IsPageBusy = false;
                CommandHelper.RefreshCommandCanExecute(CartCommand, RefreshCommand);
            }
        }

        /// <summary>
        /// Customers and Suppliers always navigate. Sales orders, delivery orders and cash sales
        /// navigate only when the matching access check passes; otherwise the tap does nothing. Any
        /// other shortcut value opens the inventory listing.
        /// </summary>
        public async void OnShortcutCommand(DashboardShortcuts selected)
        {
            try
            {
                IsPageBusy = true;
                CommandHelper.RefreshCommandCanExecute(CartCommand, RefreshCommand);

                switch (selected)
                {
                    case DashboardShortcuts.Customers:
                        await DependencyService
                            .Get<INavigationService>()
                            .NavigateToAsync<CustomerListingPageViewModel>(true, true);
                        break;
                    case DashboardShortcuts.Suppliers:
                        await DependencyService
                            .Get<INavigationService>()
                            .NavigateToAsync<SupplierListingPageViewModel>(true, true);
                        break;
                    case DashboardShortcuts.SalesOrders:
                        if (IsAllowedToAccessSO)
                        {
                            await DependencyService
                            .Get<INavigationService>()
                            .NavigateToAsync<SalesOrderListingPageViewModel>(true, true);
                        }
                        break;
                    case DashboardShortcuts.DeliveryOrders:
                        if (IsAllowedToAccessDO)
                        {
                            await DependencyService
                            .Get<INavigationService>()
                            .NavigateToAsync<DeliveryOrderListingPageViewModel>(true, true);
                        }
                        break;
                    case DashboardShortcuts.CashSales:
                        if (IsAllowedToAccessCS)
                        {
                            await DependencyService
                            .Get<INavigationService>()
                            .NavigateToAsync<CashSalesListingPageViewModel>(true, true);
                        }
                        break;
                    default:
                        await DependencyService
                            .Get<INavigationService>()
                            .NavigateToAsync<InventoryListingPageViewModel>(true, true);
                        break;
                }
            }
            catch (Exception e)
            {
                ErrorHelper.LogAndAlert("Failed to view Customer Aging.", e);
            }
            finally
            {
                IsPageBusy = false;
                CommandHelper.RefreshCommandCanExecute(CartCommand, RefreshCommand);
            }
        }

        /// <summary>
        /// The whole refresh is skipped while another action holds IsPageBusy, so two loads cannot
        /// overlap. It never sets IsRefreshing to true itself, but it always clears it when
        /// finished.
        /// </summary>
        public async void OnRefreshCommand()
        {
            if (!IsPageBusy)
            {
                try
                {
                    IsPageBusy = true;                    
                    CommandHelper.RefreshCommandCanExecute(CartCommand, RefreshCommand);

                    await GetDashboardGroups();
                    await GetDashboardComponents();
                    ResetGridSize();
                }
                catch (Exception e)
                {
                    ErrorHelper.LogAndAlert("Failed to view refresh dashboard.", e);
                }
                finally
                {
                    IsPageBusy = false;                    

                    IsRefreshing = false;
                    CommandHelper.RefreshCommandCanExecute(CartCommand, RefreshCommand);
                }
            }
        }

        /// <summary>
        /// Recomputes the flag from the current count after every change, so Clear and Add both
        /// keep it accurate.
        /// </summary>
        private void GroupItems1_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            IsGroup1Empty = GroupItems1.Count <= 0;
        }

        /// <summary>
        /// Places GroupItems1 two per row, left then right. Each pair gets one Auto-height row, and
        /// every item is stamped with its row and column. With 4 items, rows is 2 and the positions
        /// are (0,0), (0,1), (1,0) and (1,1). Row definitions are cleared first so repeated
        /// refreshes don't pile up rows.
        /// </summary>
        private void ResetGridSize()
        {
            var rows = GroupItems1.Count / 2;
            GridGroup1.RowDefinitions.Clear();

            for (int i = 0; i < rows; i++)
            {
                GridGroup1.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }

            int colNo = 0;
            int rowNo = 0;
            foreach (var item in GroupItems1)
            {
                item.GridRow = rowNo;
                item.GridColumn = colNo;

                if (colNo == 0)
                {
                    // left
                    colNo = 1;
                }
                else
                {
                    // right
                    colNo = 0;
                    rowNo++;
                }
            }
        }

        private void GroupItems2_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            IsGroup2Empty = GroupItems2.Count <= 0;
        }

        private void GroupItems3_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            IsGroup3Empty = GroupItems3.Count <= 0;
        }

        /// <summary>
        /// In demo and offline modes the three titles are fixed strings and the server is never
        /// called.
        /// </summary>
        private async Task GetDashboardGroups()
        {
            try
            {                
                if (AppHelper.IsDemoApp)
                {
                    GroupDesc1 = "Financial Info";
                    GroupDesc2 = "Comparison";
                    GroupDesc3 = "Gauge";
                    return;
                }

                if (IsOfflineMode)
                {
                    GroupDesc1 = "Financial Info";
                    GroupDesc2 = "Comparison";
                    GroupDesc3 = "Gauge";
                    return;
                }

                // Group IDs 1001, 1002 and 1003 map to the first, second and third titles. Other
                // IDs are ignored, and a group missing from the response leaves its title
                // unchanged.
                var groups
                    = await ApiHelper.GetAsync<List<DashboardGroupsOutputModel>>("api/v1/Dashboard/GetDashboardGroups");
                foreach (var group in groups)
                {                    
                    switch (group.intMDashGrpID)
                    {
                        case 1001:
                            GroupDesc1 = group.varDesc;
                            break;
                        case 1002:
                            GroupDesc2 = group.varDesc;
                            break;
                        case 1003:
                            GroupDesc3 = group.varDesc;
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                // The error is alerted but not rethrown, so the caller still goes on to load
                // components.
                ErrorHelper.LogAndAlert("Failed to load Dashboard groups.", e);
            }
        }

        /// <summary>
        /// Returns without touching the collections in demo or offline mode, so they keep whatever
        /// they held before.
        /// </summary>
        private async Task GetDashboardComponents()
        {
            if (AppHelper.IsDemoApp)
                return;

            if (IsOfflineMode)
                return;

            var comps
                = await ApiHelper.GetAsync<List<DashboardComponentsOutputModel>>("api/v1/Dashboard/GetDashboardComponentsData");

            // The collections are cleared only after the fetch succeeds, so a failed request
            // leaves the previous items on screen.
            GroupItems1.Clear();
            GroupItems2.Clear();
            GroupItems3.Clear();

            foreach (var comp in comps)
            {
                // Each component is parsed in its own try block, so one bad JSON payload is
                // reported with its component ID and the rest still load.
                try
                {
                    // Types 3, 4 and 5 carry JSON arrays of gauge, info-value and versus items;
                    // any other type is skipped.
                    switch (comp.intDashboardComponentTypeID)
                    {
                        case 3:
                            // Gauge
                            var gauge = JsonConvert.DeserializeObject<List<DashboardComponentGaugeData>>(comp.varDataJson);
                            AddToGroup(comp.intMDashGrpID, gauge);
                            break;
                        case 4:
                            // InfoValue
                            var info = JsonConvert.DeserializeObject<List<DashboardComponentInfoValueData>>(comp.varDataJson);
                            AddToGroup(comp.intMDashGrpID, info);
                            break;
                        case 5:
                            // Versus
                            var ver = JsonConvert.DeserializeObject<List<DashboardComponentVersusData>>(comp.varDataJson);
                            AddToGroup(comp.intMDashGrpID, ver);
                            break;
                    }
                }
                catch (Exception e)
                {
                    ErrorHelper.LogAndAlert($@"Failed to load one of the Dashboard components, intDashboardComponentID: {comp.intDashboardComponentID}", e);
                }
            }
        }

        /// <summary>
        /// Sends data to the collection for its group and accepts either a single item or a list.
        /// The data's type must match that group's collection, so a gauge list tagged with group
        /// 1001 is dropped silently. A null payload matches no pattern and adds nothing, and
        /// unknown group IDs are ignored.
        /// </summary>
        private void AddToGroup(long groupId, object data)
        {
            switch (groupId)
            {
                case 1001:
                    if (data is DashboardComponentInfoValueData d1)
                        GroupItems1.Add(d1);

                    if (data is List<DashboardComponentInfoValueData> d11)
                        GroupItems1.AddRange(d11);
                    break;
                case 1002:
                    if (data is DashboardComponentVersusData d2)
                        GroupItems2.Add(d2);

                    if (data is List<DashboardComponentVersusData> d21)
                        GroupItems2.AddRange(d21);
                    break;
                case 1003:
                    if (data is DashboardComponentGaugeData d3)
                        GroupItems3.Add(d3);

                    if (data is List<DashboardComponentGaugeData> d31)
                        GroupItems3.AddRange(d31);
                    break;
            }
        }
        
        /// <summary>
        /// The demo app grants access. Otherwise the current server's access right decides; unlike
        /// the sales order, delivery order and cash sales checks, offline mode does not force a
        /// denial here.
        /// </summary>
        public bool IsAllowedToAccessDI
        {
            get
            {
                if (AppHelper.IsDemoApp)
                {
                    return true;
                }
                return AppHelper.CurrentApp.CurrentServer.IsHasAccessRight("charDIAllowAccess");
            }
        }

        /// <summary>
        /// The demo app grants access, offline mode always denies, and only after both checks is
        /// the server's access right consulted.
        /// </summary>
        public bool IsAllowedToAccessSO
        {
            get
            {
                if (AppHelper.IsDemoApp)
                {
                    return true;
                }
                if (IsOfflineMode)
                {
                    return false;
                }
                return AppHelper.CurrentApp.CurrentServer.IsHasAccessRight("charSOAllowAccess");
            }
        }

        /// <summary>
        /// Same order as the sales order check: demo grants, offline denies, then the server right
        /// decides.
        /// </summary>
        public bool IsAllowedToAccessDO
        {
            get
            {
                if (AppHelper.IsDemoApp)
                {
                    return true;
                }
                if (IsOfflineMode)
                {
                    return false;
                }
                return AppHelper.CurrentApp.CurrentServer.IsHasAccessRight("charDOAllowAccess");
            }
        }

        /// <summary>
        /// Same order as the sales order check, using the cash sales access right.
        /// </summary>
        public bool IsAllowedToAccessCS
        {
            get
            {
                if (AppHelper.IsDemoApp)
                {
                    return true;
                }
                if (IsOfflineMode)
                {
                    return false;
                }
                return AppHelper.CurrentApp.CurrentServer.IsHasAccessRight("charCSAllowAccess");
            }
        }

        /// <summary>
        /// The demo app grants access; otherwise the server right decides, with no offline check.
        /// </summary>
        public bool IsAllowedToAccessTrxNetApproval
        {
            get
            {
                if (AppHelper.IsDemoApp)
                {
                    return true;
                }
                return AppHelper.CurrentApp.CurrentServer.IsHasAccessRight("charTrxNetApprovalAllowAccess");
            }
        }
    }
}
