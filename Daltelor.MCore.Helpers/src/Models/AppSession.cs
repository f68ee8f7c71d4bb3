/*
 * Holds per-app session state: the active ServerSession that ApiHelper reads for its URL and
 * token, the lists of accessible, available and connected servers, the registration flag, and
 * version data. NewServer creates and registers a session, and RemoveCurrentServer drops the
 * active one.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using Xamarin.Forms;
using Daltelor.MCore.Interfaces;

namespace Daltelor.MCore.Helpers.Models
{
    public class AppSession
    {
        ServerSession _currentServer = null;
        public ServerSession CurrentServer { get { return _currentServer; } set { this._currentServer = value; } }

        public List<ServerInfo> AccessibleServers { get; set; } = new List<ServerInfo>();

        public List<ServerSession> ConnectedServers { get; set; } = new List<ServerSession>();

        public bool IsRegistered { get; set; }

        public bool bitIsPro { get; set; } //Is part of Powerpad Pro family

        public ObservableCollection<ServerInfo> AvailableServers { get; set; } = new ObservableCollection<ServerInfo>();

        //Versioning details
        public string LatestVersionNumber { get; set; } = String.Empty;
        public string AppDownloadUrl { get; set; } = String.Empty;


        /// <summary>
        /// The session is added to AppHelper.CurrentApp's list, which is the same as this
        /// instance's list only when this is the current app. Any previous session stays in
        /// ConnectedServers.
        /// </summary>
        public void NewServer(Page mainPage, ServerInfo server = null, string loginToken = "")
        {
            if (mainPage != null)
            {
                var navPage = new NavigationPage(mainPage);
                Application.Current.MainPage = navPage;
            }
            this.CurrentServer = new ServerSession { Info = server, LoginToken = loginToken};
            AppHelper.CurrentApp.ConnectedServers.Add(this.CurrentServer);
        }

        public void RemoveCurrentServer()
        {
            this.ConnectedServers.Remove(this.CurrentServer);
            // After this, ApiHelper calls without a custom URL fail until another server is set.
            this.CurrentServer = null;
        }

        /// <summary>
        /// The comparison is numeric per component, so installed "1.2.10" against latest "1.2.9"
        /// returns true. An empty or malformed version string throws, and the error is wrapped.
        /// </summary>
        public bool IsAppLatestVersion()
        {
            try
            {
                var currentVer = new System.Version(Xamarin.Forms.DependencyService.Get<IAppInfoService>().GetVersionNumber());
                var latestVer = new System.Version(LatestVersionNumber);
                return currentVer.CompareTo(latestVer) >= 0;
            }
            catch (Exception ex)
            {
                throw new Exception("Error occur when comparing version number.", ex);
            }
        }
    }
}
