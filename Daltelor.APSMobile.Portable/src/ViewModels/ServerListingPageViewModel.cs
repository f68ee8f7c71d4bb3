/*
 * Backs a server selection page by filling the observable Servers list from one of three sources:
 * a built-in demo list, the app's cached AvailableServers, or a search that merges offline servers
 * with servers fetched for this device from the license web server. After every reload it marks
 * the entry that matches the app's current server. Connecting to an entry makes it the current
 * server, then either goes back or, in switch mode, starts a new login or device registration. The
 * inherited IsPageSearching acts as a busy flag that stops overlapping connect and search runs,
 * and it is always cleared in finally blocks.
 */
using Daltelor.MCore.Helpers;
using Daltelor.MCore.Helpers.Models;
using Daltelor.APSMobile.Portable.Helper;
using Daltelor.MCore.Controls;
using Daltelor.MCore.Enumerations;
using Daltelor.MCore.Interfaces;
using Daltelor.MCore.ResourceDictionaries;
using Daltelor.MCore.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Telerik.XamarinForms.DataControls;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using MonkeyCache.FileStore;

namespace Daltelor.APSMobile.Portable.ViewModels
{
    public class ServerListingPageViewModel : SearchPageViewModelBase
    {
        /// <summary>
        /// Login view model whose SelectedServerName is updated after a connect; it can be set from
        /// outside or replaced by the one created in switch mode.
        /// </summary>
        LoginPageViewModel _loginVM;
        ObservableCollection<ServerInfo> _servers = new ObservableCollection<ServerInfo>();
        /// <summary>
        /// Starts true so the page reports an empty list until something has been loaded.
        /// </summary>
        bool _isSourceEmpty = true;
        /// <summary>
        /// Decides whether connecting returns to the previous page or opens a new login flow.
        /// </summary>
        bool _isSwitchServerMode;

        #region Commands

        public ICommand ConnectServerCommand { get; private set; }
        public ICommand DisconnectServerCommand { get; private set; }

        #endregion

        #region Properties
        public LoginPageViewModel LoginVM
        {
            get => _loginVM;
            set => SetProperty(ref _loginVM, value);
        }

        public ObservableCollection<ServerInfo> Servers
        {
            get => _servers;
            set => SetProperty(ref _servers, value);
        }
        public bool IsServersEmpty
        {
            get => _isSourceEmpty;
            set => SetProperty(ref _isSourceEmpty, value);
        }

        public bool IsSwitchServerMode
        {
            get => _isSwitchServerMode;
            set => SetProperty(ref _isSwitchServerMode, value);
        }
        #endregion

        #region Constructor

        public ServerListingPageViewModel()
        {
            InitCommands();
        }
        #endregion

        #region Init Commands

        void InitCommands()
        {
            ConnectServerCommand = new Command<ServerInfo>(OnConnectServer);
            DisconnectServerCommand = new Command<ServerInfo>(OnDisconnectServer);
        }
        #endregion

        #region Server Methods

        /// <summary>
        /// This is async void because it runs as a command handler, so all exceptions are caught
        /// here and passed to ErrorHelper. It returns at once if a search or connect is already
        /// running.
        /// </summary>
        protected async void OnConnectServer(ServerInfo mdlSelected)
        {
            var toastService = DependencyService.Get<IToastMessageService>();
            if (IsPageSearching)
                return;
            try
            {
                IsPageSearching = true;

                // The choice is stored before branching so that both the back path and the login
                // path see the selected server.
                AppHelper.CurrentApp.CurrentServer.Info = mdlSelected;

                //Lets see if we are connected to this server
                var serverSession = AppHelper.CurrentApp.ConnectedServers.Where(x => x.Info != null && x.Info.Url == mdlSelected.Url && x.Info.Name == mdlSelected.Name).FirstOrDefault();

                if (IsSwitchServerMode)
                {
                    var instance = DependencyService.Get<INavigationService>();

                    // In the demo app, picking any server clears the demo flag and goes to device
                    // registration instead of login.
                    if (AppHelper.IsDemoApp)
                    {
                        AppHelper.IsDemoApp = false;
                        await instance.NavigateToAsync<DeviceRegisterPageViewModel>(false, false);
                    }
                    else
                    {
                        AppHelper.CurrentApp.CurrentServer.Logout();
                        // Info is assigned again after Logout so the login page opens for the
                        // selected server, whatever state Logout left behind.
                        AppHelper.CurrentApp.CurrentServer.Info = mdlSelected;

                        var page = instance.CreatePage(typeof(LoginPageViewModel));
                        var pageVM = page.BindingContext as LoginPageViewModel;
                        // The pattern is a null check. If the created page's binding context is
                        // not a LoginPageViewModel, the page is still pushed but LoginVM keeps its
                        // old value.
                        if (pageVM is object)
                        {
                            pageVM.IsSelectLastServer = false;
                            LoginVM = pageVM;
                        }
                        await instance.NavigationPushAsync(page);
                    }
                }
                else
                    OnBackCommand();

                // Runs after both branches; in non-switch mode it updates whatever LoginVM was set
                // from outside.
                if (LoginVM is object)
                    LoginVM.SelectedServerName = mdlSelected.Name;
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

        /// <summary>
        /// Only clears the entry's IsConnected flag; no session or server state is changed.
        /// </summary>
        private void OnDisconnectServer(ServerInfo mdlSelected)
        {
            try
            {
                IsPageSearching = true;
                mdlSelected.IsConnected = false;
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


        /// <summary>
        /// Refills the existing collection in place from data already held, without network calls,
        /// then recomputes the empty flag and the connected markers.
        /// </summary>
        public void GetServerListFromMemory()
        {
            Servers?.Clear();
            if (AppHelper.IsDemoApp)
            {
                Servers.AddRange(GetDemoServerListsAsync());
            }
            else
            {
                Servers.AddRange(AppHelper.CurrentApp.AvailableServers);
            }

            IsServersEmpty = Servers.IsNullOrEmpty();
            ShowConnectedServers();
        }

        public async Task Search()
        {
            if (IsPageSearching)
                return;

            try
            {
                IsPageSearching = true;
                // Cleared up front so the empty state hides during the search; the finally block
                // recomputes it from the result.
                IsServersEmpty = false;
                if (AppHelper.IsDemoApp)
                {
                    // Demo entries are appended to the current collection, not swapped in, and are
                    // then cached like any other result.
                    Servers.AddRange(GetDemoServerListsAsync());
                }
                else
                {
                    // Results are gathered into a new collection and assigned once, so the bound
                    // list changes in a single step.
                    var foundServers = new ObservableCollection<ServerInfo>();
                    if (AppHelper.IsDemoServer)
                    {
                        foundServers.Add(AppHelper.DemoWebServer);
                    }
                    else
                    {
                        // A failing offline lookup is ignored so the online request still runs. A
                        // failing online request is logged and alerted but keeps the offline
                        // results.
                        try
                        {
                            foundServers.AddRange(await OfflineDataHelper.GetOfflineServerListAsync());
                        }
                        catch (Exception)
                        {
                        }
                        try
                        {
                            string uniqueNo = DependencyService.Get<IDeviceInfoService>().GetDeviceUniqueID();

                            // The device's unique ID goes in the query string and the license web
                            // server URL is the base; the final 15 is passed through as given.
                            foundServers.AddRange(await ApiHelper.GetAsync<System.Collections.Generic.List<ServerInfo>>($"api/v1.0/server/GetServerListByDevice?varUniqueNo={uniqueNo}", null, AppHelper.LicenseWebServer.Url, 15));
                        }
                        catch (Exception ex)
                        {
                            ErrorHelper.LogAndAlert("Failed to get online servers.", ex);
                        }
                    }
                    Servers = foundServers;
                }
                // Copies the result into the app-wide cache that GetServerListFromMemory reads
                // later. This is skipped if an exception escapes before this point.
                AppHelper.CurrentApp.AvailableServers.Clear();
                AppHelper.CurrentApp.AvailableServers.AddRange(Servers);
            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert("Failed while getting server list.", ex);
            }
            finally
            {
                IsServersEmpty = Servers.IsNullOrEmpty();
                ShowConnectedServers();
                IsPageSearching = false;
            }
        }

        /// <summary>
        /// Returns three fixed entries built fresh on each call; only the first sets IsConnected,
        /// and ShowConnectedServers overwrites that flag after loading.
        /// </summary>
        public List<ServerInfo> GetDemoServerListsAsync()
        {
            return new List<ServerInfo>()
            {
                new ServerInfo()
                {
                    Name = "Demo Server 1",
                    Url = "http://192.168.1.119:12345/",
                    IsConnected=true
                },
                new ServerInfo()
                {
                    Name = "Demo Server 1",
                    Url = "https://encrypted-tbn0.gstatic.com/images?q=tbn:ANd9GcRU7W8Y2oDcrD_RiVc0uvcZLg-3j1NQLzjZ0_jPIO0s9fi3MLOr&s",
                },
                new ServerInfo()
                {
                    Name = "Demo Server 1",
                    Url = "https://cdn0.iconfinder.com/data/icons/ringtone-music-instruments/512/server-data-storage-hardware-info-blue-round-512.png",
                },
            };
        }

        public void ShowConnectedServers()
        {
            foreach (var server in Servers)
            {
                if (server.Name == AppHelper.CurrentApp?.CurrentServer?.Info?.Name)
                {
                    if (server.Url == AppHelper.CurrentApp?.CurrentServer?.Info?.Url)
                    {
                        if(server.IsOfflineServer == AppHelper.CurrentApp?.CurrentServer?.Info?.IsOfflineServer)
                        {
                            server.IsConnected = true;
                            continue;
                        }
                    }
                }
                server.IsConnected = false;
            }
        }
        #endregion

        #region Navigation

        public async Task NavigateToHome()
        {
            var hud = DependencyService.Get<IHUDService>();
            // The HUD is shown through Task.Run, and that call is awaited before navigation
            // starts.
            await Task.Run(() =>
            {
                hud.Show(null, -1, Daltelor.MCore.Enumerations.HUD.MaskType.Black, null);
            });
            var instance = DependencyService.Get<INavigationService>();
            var page = instance.CreatePage(typeof(HomePageViewModel));
            // Replaces the app root with a new navigation stack holding the home page, then
            // removes this page and dismisses the HUD.
            Application.Current.MainPage = new NavigationPage(page);
            ThisPage.Navigation.RemovePage(ThisPage);
            hud.Dismiss();
        }

        #endregion
    }
}
