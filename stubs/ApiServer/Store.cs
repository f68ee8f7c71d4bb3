// The company-server stand-in of this project: the in-memory store, loaded from a JSON seed file.
// Store is partial: each area (Store.Customers.cs, Store.Items.cs ...) adds its own lists, which the
// seed file fills by property name.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Daltelor.Core.APIModels.OutputModels;
using Newtonsoft.Json;

namespace ApiServer
{
    public partial class Store
    {
        /// <summary>Routes take this lock while they read or change the store.</summary>
        [JsonIgnore]
        public readonly object Lock = new object();

        public List<UserRecord> Users { get; set; } = new List<UserRecord>();

        /// <summary>Today's date without a time zone, so it reaches the app as the same calendar day.</summary>
        public static DateTime Today => DateTime.SpecifyKind(DateTime.Today, DateTimeKind.Unspecified);

        /// <summary>Drop-down options by key (SALESMAN_ALL, WAREHOUSE_ALL ...).</summary>
        public Dictionary<string, List<ComboBoxOutputModel>> ComboBoxOptions { get; set; } =
            new Dictionary<string, List<ComboBoxOutputModel>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Login tokens handed out, with the user ID each belongs to.</summary>
        [JsonIgnore]
        public Dictionary<string, long> Tokens { get; } = new Dictionary<string, long>();

        public static Store Load(string file)
        {
            var store = new Store();
            var settings = new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace };
            SeedDate.LoadDay = Today;
            JsonConvert.PopulateObject(File.ReadAllText(file), store, settings);
            store.ComboBoxOptions = new Dictionary<string, List<ComboBoxOutputModel>>(store.ComboBoxOptions, StringComparer.OrdinalIgnoreCase);
            store.PrepareItems();
            store.PrepareCustomers();
            store.PrepareDocuments();
            store.PrepareApprovals();
            return store;
        }

        /// <summary>The user with this login and password, or null.</summary>
        public UserRecord FindUser(string charUserID, string password)
        {
            string hash = Daltelor.Standard.Library.Password.GetHash(password);
            lock (Lock)
            {
                return Users.FirstOrDefault(u => string.Equals(u.charUserID, charUserID, StringComparison.OrdinalIgnoreCase)
                                              && string.Equals(u.varPasswordHash, hash, StringComparison.OrdinalIgnoreCase));
            }
        }

        public string NewToken(UserRecord user)
        {
            string token = Guid.NewGuid().ToString("N");
            lock (Lock)
            {
                Tokens[token] = user.intUserID;
            }
            return token;
        }

        /// <summary>The user a token was given to, or null for a missing or unknown token.</summary>
        public UserRecord UserByToken(string token)
        {
            if (string.IsNullOrEmpty(token)) return null;
            lock (Lock)
            {
                return Tokens.TryGetValue(token, out long id) ? Users.FirstOrDefault(u => u.intUserID == id) : null;
            }
        }
    }

    /// <summary>
    /// Dates of the seed, kept as days before (or after) the day the store loads, so the data stays in
    /// the app's date ranges (today, this month, last month ...) whatever day it runs.
    /// </summary>
    public static class SeedDate
    {
        /// <summary>The day the store was loaded (set by Store.Load).</summary>
        public static DateTime LoadDay { get; set; } = Store.Today;

        /// <summary>The day n days before the load day (negative n: after it).</summary>
        public static DateTime DaysAgo(int n) => LoadDay.AddDays(-n);
    }

    /// <summary>A user of the company server.</summary>
    public class UserRecord
    {
        public long intUserID { get; set; }
        public string charUserID { get; set; }
        public string charEmail { get; set; }

        /// <summary>Daltelor.Standard.Library.Password.GetHash of the password.</summary>
        public string varPasswordHash { get; set; }

        /// <summary>Access-right key (charSOAllowAccess ...) to whether the user has it.</summary>
        public Dictionary<string, bool> AccessRights { get; set; } = new Dictionary<string, bool>();
    }
}
