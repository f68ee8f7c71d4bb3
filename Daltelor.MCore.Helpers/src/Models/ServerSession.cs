/*
 * Keeps the login state of one server connection: the server info, user identifiers, token, a map
 * of access-right keys and a page for offline mode. Logout returns most of these to empty
 * defaults.
 */
using MonkeyCache.FileStore;
using Newtonsoft.Json;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;

namespace Daltelor.MCore.Helpers.Models
{
    public class ServerSession
    {
        public ServerInfo Info { get; set; }
        public bool IsLoggedIn { get; set; }
        public int UserID
        {
            get; set;
        }

		public long intUserID
		{
			get; set;
		}

		public bool IsHasAccessRight(string key)
		{
            bool result;
            // A missing key leaves result at false, so unknown rights read as not granted.
            AccessRights.TryGetValue(key, out result);
            return result;
		}

		public Page OfflineModePage { get; set; }

		public void Logout()
        {
            IsLoggedIn = false;
            UserID = 0;
			UserStringID = string.Empty;
            Username = string.Empty;
            LoginToken = string.Empty;
            // Assigns a new dictionary rather than clearing the old one, so a reference taken
            // earlier still holds the previous rights.
            AccessRights = new Dictionary<string, bool>();
            OfflineModePage = null;
        }

        public string UserStringID
        {
            get; set;
        } = string.Empty;

        public string Username
        {
            get; set;
        } = string.Empty;

        public string LoginToken
        {
            get; set;
        } = string.Empty;

        public Dictionary<string, bool> AccessRights
        {
            get;
            set;
        } = new Dictionary<string, bool>();
    }
}
