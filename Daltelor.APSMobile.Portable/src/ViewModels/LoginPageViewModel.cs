/*
 * Runs the login screen. LoadData rebuilds the shared server list, preselects the last connected
 * server with its stored credentials, and fills demo credentials in demo mode. OnLoginCommand then
 * signs in either against the local offline database or through the web login API. On success,
 * LoginSuccess stores the token, user id and access rights on AppHelper.CurrentApp.CurrentServer,
 * saves the credentials, and replaces the main page with the home page. Both commands are enabled
 * only while IsPageBusy is false, so each async operation sets it, refreshes the commands'
 * CanExecute, and clears it again in a finally block.
 */
#region Using Directives

using Daltelor.JALDARA.APIModels.InputModels;
using Daltelor.MCore.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Daltelor.MCore.Enumerations.HUD;
using Daltelor.MCore.Interfaces;
using Daltelor.MCore.Helpers;
using System.IO;
using Daltelor.JALDARA.APIModels.OutputModels;
using Daltelor.APSMobile.Portable.Helper;
using System.Collections.ObjectModel;
using Daltelor.MCore.Helpers.Models;
using Daltelor.Standard.Library;
using Daltelor.APSMobile.Portable.Models;

#endregion

namespace Daltelor.APSMobile.Portable.ViewModels
{
    public class LoginPageViewModel : PageViewModelBase
    {
        #region Private Members

        /// <summary>
        /// Placeholder shown until a server is chosen; the setter puts it back whenever null or
        /// whitespace is assigned.
        /// </summary>
        private string _selectedServerName = "Select Server";

        private TryLoginInputModel _loginCredential = new TryLoginInputModel();

        /// <summary>
        /// When true, LoadData preselects the last connected server after the list is loaded.
        /// </summary>
        private bool _isSelectLastServer = true;

        /// <summary>
        /// Reset to an empty list before the server listing page opens; the list that is actually
        /// filled is AppHelper.CurrentApp.AvailableServers.
        /// </summary>
        private List<ServerInfo> _servers;

        #endregion

        #region Public Properties

        public bool IsSelectLastServer
        {
            get => _isSelectLastServer;
            set => SetProperty(ref _isSelectLastServer, value);
        }

        public string CurrentVersion => VersionTracking.CurrentVersion;

        public string CurrentBuild => VersionTracking.CurrentBuild;

        public string SelectedServerName
        {
            get
            {
                return _selectedServerName;
            }
            set
            {
                if (string.IsNullOrWhiteSpace(value))
                {
                    value = "Select Server";
                }

                SetProperty(ref _selectedServerName, value);
            }
        }

        public List<ServerInfo> Servers
        {
            get => _servers;
            set => SetProperty(ref _servers, value);
        }

        public ICommand LoginCommand { get; private set; }

        public ICommand ServersCommand { get; private set; }

        public TryLoginInputModel Data
        {
            get
            {
                return _loginCredential;
            }

            set
            {
                SetProperty(ref _loginCredential, value);
            }
        }

        #endregion

        #region - - - - - - Constructor - - - - - -

        public LoginPageViewModel()
        {
            InitCommands();
        }

        #endregion

        /// <summary>
        /// The order matters: SelectLastServer reads the list that GetServerList fills. The demo
        /// credentials are applied last, so they overwrite any stored ones that GetLastLogin
        /// loaded. Being async void, callers cannot await it or catch its exceptions.
        /// </summary>
        public async void LoadData()
        {
            await GetServerList();
            if (IsSelectLastServer)
            {
                await SelectLastServer();
            }

            if (AppHelper.IsDemoServer)
            {
                Data.charUserID = "demo";
                Data.varPassword = "demo";
            }
        }

        #region - - - - - - Commands - - - - - -

        private void InitCommands()
        {
            // Command does not re-query CanExecute by itself, so every change to IsPageBusy is
            // followed by CommandHelper.RefreshCommandCanExecute.
            LoginCommand = new Command(OnLoginCommand, () => IsNotPageBusy);
            ServersCommand = new Command(OnServersCommand, () => IsNotPageBusy);
        }

        public async void OnLoginCommand()
        {
            var toast = DependencyService.Get<IToastMessageService>();
            var hud = DependencyService.Get<IHUDService>();

            var serverInfo = AppHelper.CurrentApp?.CurrentServer?.Info;

            // A server with an empty Name or Url counts as not selected, for example the
            // placeholder state before SelectLastServer finds a match.
            if (serverInfo == null || string.IsNullOrWhiteSpace(serverInfo.Name) || string.IsNullOrWhiteSpace(serverInfo.Url))
            {
                ThisPage.DisplayAlert("No server selected", "Please select a server.", "OK");
                return;
            }

            if (string.IsNullOrWhiteSpace(Data.charUserID) || string.IsNullOrWhiteSpace(Data.varPassword))
            {
                ThisPage.DisplayAlert("You forgot something", "Please enter all fields", "OK");
                return;
            }

            // The HUD is shown from a worker thread and awaited, so it is up before the busy state
            // and network work begin.
            await Task.Run(() =>
            {
                hud.Show(null, -1, MaskType.Black);
            });

            try
            {
                IsPageBusy = true;
                CommandHelper.RefreshCommandCanExecute(LoginCommand, ServersCommand);

                // Rights are cleared before either branch runs, so a failed attempt does not keep
                // the previous login's rights.
                AppHelper.CurrentApp.CurrentServer.AccessRights.Clear();

                // The offline login checks the hashed password against the local database. Its
                // early returns are inside the try, so the finally still clears the busy state and
                // dismisses the HUD.
                if (serverInfo.IsOfflineServer)
                {
                    if (!File.Exists(OfflineDataHelper.GetCurrentOfflineDataDbFileName()))
                    {
                        ThisPage.DisplayAlert("Cannot find offline server", "Unable to locate the offline server data. It maybe corrupted or deleted. Please re-download offline server, or choose other server.", "OK");
                        return;
                    }

                    var user = await GetOfflineUserByLoginAsync();

                    if (user == null)
                    {
                        ThisPage.DisplayAlert("Failed to login", "Invalid username or password.", "OK");
                        return;
                    }
                    else
                    {
                        AppHelper.CurrentApp.CurrentServer.AccessRights = await GetOfflineAccessRightsDictionaryAsync(user);

                        // A cart that fails to reload is ignored so the login still completes.
                        try
                        {
                            CartHelper.Dispose();
                            await CartHelper.LoadCurrentCartFromSecureStorageAsync();
                        }
                        catch (Exception)
                        {
                        }

                        // The offline token joins CustID, Url and the user ID, e.g. CustID 7, Url
                        // "s1", user "u1" gives "OFFLINETOKEN_7_s1_u1".
                        LoginSuccess($"OFFLINETOKEN_{serverInfo.CustID}_{serverInfo.Url}_{Data.charUserID}", user.intUserID);
                        return;
                    }
                }

                TryLoginOutputModel result = null;

                try
                {
                    result = await ApiHelper.PostAsync<TryLoginOutputModel>("api/v1.0/login/TryLogin", Data);
                }
                catch (Exception e)
                {
                    // SSL failures are detected only by the text "SSL" in an HttpRequestException
                    // message; an UnauthorizedAccessException is treated as wrong credentials.
                    if (e is HttpRequestException && e.Message.Contains("SSL"))
                    {
                        ThisPage.DisplayAlert("Error", "Failed to validate SSL from server. It is unsafe to connect to the server when SSL is invalid. Please contact Galrelio Support.", "OK");
                        ErrorHelper.Log(e);
                    }
                    else if (e is UnauthorizedAccessException)
                    {
                        ThisPage.DisplayAlert("Failed to login", "Invalid username or password.", "OK");
                    }
                    else
                    {
                        ThisPage.DisplayAlert("Error", "Unexpected error: " + e.Message, "OK");
                        ErrorHelper.Log(e);
                    }

                    return;
                }

                // Each right's varKeys becomes a dictionary key. A duplicate or null key makes
                // ToDictionary throw, and the outer catch shows that as a toast.
                var arList = result.UserAccessRight.Select(ar => new { ar.varKeys, ar.blnHasAR });

                AppHelper.CurrentApp.CurrentServer.AccessRights = arList.ToDictionary(x => x.varKeys, x => x.blnHasAR);

                try
                {
                    CartHelper.Dispose();
                    await CartHelper.LoadCurrentCartFromSecureStorageAsync();
                }
                catch (Exception)
                {
                }

                LoginSuccess(result.User.varLoginToken, result.User.intUserID);
            }
            catch (Exception ex)
            {
                // Only a TimeoutException gets an alert dialog; any other failure reaching here is
                // shown as a long toast.
                if (ex is TimeoutException)
                {
                    ThisPage.DisplayAlert("Error", "An unknown error occured. Please contact Galrelio. ERROR: " + ex.Message, "OK");
                }
                else
                {
                    toast.LongAlert(ex.Message);
                }
            }
            finally
            {
                // Runs after the early returns as well, so the commands and HUD are always
                // restored.
                IsPageBusy = false;
                CommandHelper.RefreshCommandCanExecute(LoginCommand, ServersCommand);
                hud.Dismiss();
            }
        }

        private async void OnServersCommand()
        {
            try
            {
                IsPageBusy = true;
                CommandHelper.RefreshCommandCanExecute(LoginCommand, ServersCommand);

                // The list is cleared first and then the listing page opens.
                Servers = new List<ServerInfo>();

                var navService = DependencyService.Get<INavigationService>();
                var page = await navService.NavigateToAsync<ServerListingPageViewModel>();

                // The listing view model gets a reference back to this instance so it can act on
                // the login page.
                if (page.BindingContext is ServerListingPageViewModel vm)
                {
                    vm.LoginVM = this;
                }
            }
            catch (Exception e)
            {
                ErrorHelper.LogAndAlert(e);
            }
            finally
            {
                IsPageBusy = false;
                CommandHelper.RefreshCommandCanExecute(LoginCommand, ServersCommand);
            }
            
        }

        #endregion

        #region - - - - - - Methods - - - - - -

        /// <summary>
        /// AvailableServers is cleared in place when it exists, so anything bound to that
        /// collection keeps its reference. In demo mode it holds only the demo server; otherwise
        /// offline servers are added first and then the device's servers from the license server.
        /// The two sources fail separately: an offline failure is silent, while an online failure
        /// alerts but keeps the offline entries.
        /// </summary>
        private async Task GetServerList()
        {
            try
            {
                IsPageBusy = true;
                CommandHelper.RefreshCommandCanExecute(LoginCommand, ServersCommand);

                if (AppHelper.CurrentApp.AvailableServers == null)
                {
                    AppHelper.CurrentApp.AvailableServers = new ObservableCollection<ServerInfo>();
                }
                else
                {
                    AppHelper.CurrentApp.AvailableServers.Clear();
                }

                if (AppHelper.IsDemoServer)
                {
                    AppHelper.CurrentApp.AvailableServers.Add(AppHelper.DemoWebServer);
                }
                else
                {
                    try
                    {
                        AppHelper.CurrentApp.AvailableServers.AddRange(await OfflineDataHelper.GetOfflineServerListAsync());
                    }
                    catch (Exception)
                    {
                    }

                    try
                    {
                        // The device's unique ID selects which servers the license server returns.
                        string id = DependencyService.Get<IDeviceInfoService>().GetDeviceUniqueID();

                        var list = await ApiHelper.GetAsync<List<ServerInfo>>("api/v1.0/server/GetServerListByDevice?varUniqueNo=" + id, null, AppHelper.LicenseWebServer.Url, 10);

                        AppHelper.CurrentApp.AvailableServers.AddRange(list);
                    }
                    catch (Exception ex)
                    {
                        ErrorHelper.LogAndAlert("Failed to look for servers.", ex);
                    }
                }

            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert("Failed while getting server list.", ex);
            }
            finally
            {
                IsPageBusy = false;
                CommandHelper.RefreshCommandCanExecute(LoginCommand, ServersCommand);
            }
        }

        /// <summary>
        /// Does nothing when the list is null or empty. The saved server matches only on both Url
        /// and IsOfflineServer, so an offline copy and the online server with the same URL stay
        /// distinct. With no match, the first entry is used only if the current server has no Url
        /// yet.
        /// </summary>
        public async Task SelectLastServer()
        {
            var servers = AppHelper.CurrentApp.AvailableServers;

            var lastServer = await AppHelper.GetLastConnectedServerInfo();

            if (!(servers.IsNullOrEmpty()))
            {
                if (lastServer != null)
                {
                    // Null entries are skipped before matching.
                    var connectedServerInfo = servers.Where(x => x != null)
                                                     .Where(x => x.Url == lastServer.Url && x.IsOfflineServer == lastServer.IsOfflineServer)
                                                     .FirstOrDefault();

                    if(connectedServerInfo != null)
                    {
                        AppHelper.CurrentApp.CurrentServer.Info = connectedServerInfo;
                        // The credentials are restored only when the remembered server is found in
                        // the current list.
                        await GetLastLogin();
                    }
                }

                if (string.IsNullOrWhiteSpace(AppHelper.CurrentApp?.CurrentServer?.Info?.Url))
                {
                    AppHelper.CurrentApp.CurrentServer.Info = servers.FirstOrDefault();
                }

                SelectedServerName = AppHelper.CurrentApp.CurrentServer.Info.Name;
            }
        }

        /// <summary>
        /// Reads the keys that LoginSuccess writes after every successful login.
        /// </summary>
        public async Task GetLastLogin()
        {
            Data.charUserID = await SecureStorage.GetAsync("varLastLoginName");
            Data.varPassword = await SecureStorage.GetAsync("varLastLoginPassword");
        }

        /// <summary>
        /// The current server is added to ConnectedServers and marked logged in with this user and
        /// token. The credentials are saved for the next GetLastLogin, and the last server is
        /// remembered except in the demo app. Setting a new MainPage then drops the login page from
        /// navigation.
        /// </summary>
        private async void LoginSuccess(string token, long intuserid = 0)
        {
            DependencyService.Get<IToastMessageService>().LongAlert("Login successfully!");

            AppHelper.CurrentApp.ConnectedServers.Add(AppHelper.CurrentApp.CurrentServer);

            AppHelper.CurrentApp.CurrentServer.intUserID = intuserid;

            AppHelper.CurrentApp.CurrentServer.OfflineModePage = null;
            AppHelper.CurrentApp.CurrentServer.IsLoggedIn = true;
            AppHelper.CurrentApp.CurrentServer.Username = Data.charUserID;
            AppHelper.CurrentApp.CurrentServer.LoginToken = token;

            await SecureStorage.SetAsync("varLastLoginName", Data.charUserID);
            await SecureStorage.SetAsync("varLastLoginPassword", Data.varPassword);

            if (!AppHelper.IsDemoApp)
            {
                AppHelper.SetLastConnectedServerInfo(AppHelper.CurrentApp.CurrentServer.Info);
            }

            NavigateToHome();
        }

        public void NavigateToHome()
        {
            // The home page is built from its view model type by the navigation service.
            var homePage = DependencyService.Get<INavigationService>().CreatePage(typeof(HomePageViewModel));

            Application.Current.MainPage = new NavigationPage(homePage);
        }

        private async Task<Adm_UserTbl> GetOfflineUserByLoginAsync()
        {
            // Only the hash is compared, so the stored charPassword must hold the output of
            // Password.GetHash.
            var passwordHash = Password.GetHash(Data.varPassword);
            // Matches users with status A or Z that are not deleted, and returns the first match
            // or null.
            return (await OfflineDataHelper.SharedOfflineQueryAsync<Adm_UserTbl>("SELECT * FROM Adm_UserTbl WHERE charUserID LIKE ? AND charPassword LIKE ? AND(charStatus LIKE 'A' OR charStatus LIKE 'Z') AND blnIsDelete LIKE 'FALSE' ", Data.charUserID, passwordHash)).FirstOrDefault();
        }

        private async Task<Adm_UserGrpTbl> GetOfflineUserGroupByIDAsync(long groupId)
        {
            return (await OfflineDataHelper.SharedOfflineQueryAsync<Adm_UserGrpTbl>("SELECT * from Adm_UserGrpTbl\n" +
                                                                                   "WHERE intGrpID = ?\n" +
                                                                                   "AND blnIsDelete LIKE 'false'", groupId)).FirstOrDefault();
        }

        private async Task<List<Adm_AccessControlTbl>> GetOfflineAccessControlListByRefIDAsync(long intRefID, string charType)
        {
            return await OfflineDataHelper.SharedOfflineQueryAsync<Adm_AccessControlTbl>("SELECT * from Adm_AccessControlTbl\n" +
                                                                                         "WHERE intRefID = ?\n" +
                                                                                         "AND charType LIKE ?", intRefID, charType);
        }

        /// <summary>
        /// Uses group-level rights (type "g") when the user has a group id above 0 and that group
        /// row exists. Otherwise it uses the user's own rights (type "i").
        /// </summary>
        private async Task<Dictionary<string, bool>> GetOfflineAccessRightsDictionaryAsync(Adm_UserTbl user)
        {
            Adm_UserGrpTbl userGrp = null;
            List<Adm_AccessControlTbl> accessControlList = null;

            if (user.intAccessGrpID > 0)
            {
                userGrp = await GetOfflineUserGroupByIDAsync(user.intAccessGrpID);
            }

            if (userGrp != null)
            {
                accessControlList = await GetOfflineAccessControlListByRefIDAsync(userGrp.intGrpID, "g");
            }
            else
            {
                accessControlList = await GetOfflineAccessControlListByRefIDAsync(user.intUserID, "i");
            }

            if (accessControlList != null && accessControlList.Count > 0)
            {
                // blnHaveAR is text, compared case-insensitively to "true": "True" gives true,
                // while "1" or "yes" gives false.
                return accessControlList.Select(ac => new { ac.varKeys, ac.blnHaveAR })
                                        .ToDictionary(x => x.varKeys, x => x.blnHaveAR.ToLower() == "true");
            }

            // Null when no access-control rows exist, so AccessRights becomes null in that case.
            return null;
        }

        #endregion
    }
}
