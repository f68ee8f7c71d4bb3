// The company-server stand-in of this project: the offline data. The store builds the offline
// database as the app reads it (the tables and views its offline queries name, with the columns those
// queries and its local models use), with sqlite-net and the app's own local models where they exist
// (Adm_UserTbl, Adm_UserGrpTbl, Adm_AccessControlTbl, Adm_ComboboxTbl, vwSal_SalesmanTbl,
// vwActiveInv_WareHouseTbl); zips it with the app's zip password and splits the zip into chunk files,
// each with its MD5, as the app's FileHelper and OfflineDataHelper join and check them. A new version
// is made when the database built from the store differs from the latest one.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using Daltelor.APSMobile.Portable.Models;
using Daltelor.Core.APIModels.OutputModels;
using Daltelor.JALDARA.APIModels;
using Daltelor.JALDARA.APIModels.OutputModels;
using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json;
using SQLite;

namespace ApiServer
{
    public partial class Store
    {
        /// <summary>The SQLite key the app opens the offline database with (OfflineDataHelper.GetSQLitePassword).</summary>
        public const string OfflineSqlitePassword = "<SQLITE_PASSWORD>";

        /// <summary>The zip password the app unzips the offline data with (OfflineDataHelper.GetZipPassword).</summary>
        public const string OfflineZipPassword = "<ZIP_PASSWORD>";

        /// <summary>Size of each chunk file the zip is split into.</summary>
        public const int OfflineChunkSize = 16 * 1024;

        /// <summary>The offline data versions made so far, oldest first.</summary>
        [JsonIgnore]
        public List<OfflineVersion> OfflineVersions { get; } = new List<OfflineVersion>();

        /// <summary>The downloads the app reported (UpdateDownloadStatus), with the status last sent.</summary>
        [JsonIgnore]
        public List<OfflineDataDownloadOutputModel> OfflineDownloads { get; } = new List<OfflineDataDownloadOutputModel>();

        /// <summary>
        /// The latest offline data: the database is built from the store now; when it is the same as
        /// the latest version's, that version stays the latest, else a new version is made from it.
        /// </summary>
        public OfflineVersion LatestOfflineData()
        {
            byte[] db;
            lock (Lock)
            {
                db = BuildOfflineDatabase();
            }
            string dbMd5 = Md5(db);
            lock (Lock)
            {
                var latest = OfflineVersions.LastOrDefault();
                if (latest != null && latest.Info.varDBMD5 == dbMd5)
                    return latest;

                long id = OfflineVersions.Count + 1;
                string name = "OD" + id;
                var version = new OfflineVersion
                {
                    Info = new OfflineDataInfoOutputModel
                    {
                        intODID = id,
                        varVersion = Today.ToString("yyyy.MM.dd", CultureInfo.InvariantCulture) + "." + id,
                        Status = OfflineDataStatus.Ready,
                        varDBMD5 = dbMd5,
                        varRemarks = "Offline data of the store as at " + DateTime.Now.ToString("dd MMM yyyy HH:mm", CultureInfo.InvariantCulture),
                        dtCreatedDate = DateTime.Now,
                        dtModifiedDate = DateTime.Now,
                        Files = new List<OfflineDataFileInfoOutputModel>(),
                    },
                };

                // The app joins the chunks by the number before "_" and names the zip after the rest
                // of the first chunk's name; the database inside must not be named like the file it
                // is moved to ({CustID}_{version}.db).
                byte[] zip = ZipOfflineDatabase(db, "offline_" + version.Info.varVersion + ".sqlite");
                int n = 0;
                for (int at = 0; at < zip.Length; at += OfflineChunkSize)
                {
                    n++;
                    byte[] chunk = zip.Skip(at).Take(OfflineChunkSize).ToArray();
                    string fileName = n + "_" + name + ".part";
                    version.Files[fileName] = chunk;
                    version.Info.Files.Add(new OfflineDataFileInfoOutputModel
                    {
                        intODFileID = id * 100 + n,
                        intODID = id,
                        varFileNm = fileName,
                        varFilePath = "wwwroot\\offlinedata\\" + id + "\\" + fileName,
                        varMD5 = Md5(chunk),
                    });
                    // Fetched by the app's WebClient, which sends no login token.
                    ApiServerApp.OpenPaths.Add(OfflineFilePath(id, fileName));
                }
                OfflineVersions.Add(version);
                return version;
            }
        }

        /// <summary>The address a chunk file is served at (its varFilePath without "wwwroot").</summary>
        public static string OfflineFilePath(long intODID, string fileName) => "/offlinedata/" + intODID + "/" + fileName;

        public static string Md5(byte[] bytes)
        {
            using (var md5 = MD5.Create())
                return BitConverter.ToString(md5.ComputeHash(bytes)).Replace("-", "").ToLowerInvariant();
        }

        /// <summary>A zip holding the database under entryName, encrypted with the app's zip password.</summary>
        public static byte[] ZipOfflineDatabase(byte[] db, string entryName)
        {
            var output = new MemoryStream();
            using (var zip = new ZipOutputStream(output))
            {
                zip.IsStreamOwner = false;
                zip.Password = OfflineZipPassword;
                zip.SetLevel(9);
                zip.PutNextEntry(new ZipEntry(entryName) { DateTime = DateTime.Now });
                zip.Write(db, 0, db.Length);
                zip.CloseEntry();
                zip.Finish();
            }
            return output.ToArray();
        }

        // ---------------------------------------------------------------- the database

        /// <summary>The offline database built from the store, as the bytes of its SQLite file.</summary>
        public byte[] BuildOfflineDatabase()
        {
            string file = Path.Combine(Path.GetTempPath(), "apiserver-offline-" + Guid.NewGuid().ToString("N") + ".db");
            try
            {
                // Dates are kept as ticks, as the app opens the file (storeDateTimeAsTicks), but as
                // text where its queries compare or parse them as text; the key is the app's (plain
                // SQLite ignores it).
                var connection = new SQLiteConnectionString(file, SQLiteOpenFlags.Create | SQLiteOpenFlags.ReadWrite, true, OfflineSqlitePassword);
                using (var db = new SQLiteConnection(connection))
                {
                    db.RunInTransaction(() => new OfflineDatabaseWriter(this, db).WriteAll());
                }
                return File.ReadAllBytes(file);
            }
            finally
            {
                if (File.Exists(file))
                    File.Delete(file);
            }
        }
    }

    /// <summary>A version of the offline data: what GetLatestInfo answers and the chunk files by name.</summary>
    public class OfflineVersion
    {
        public OfflineDataInfoOutputModel Info { get; set; }
        public Dictionary<string, byte[]> Files { get; } = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Writes the offline tables of one store into one database. Names (states, countries, banks,
    /// payment terms, groups ...) the store keeps as text get numbers here, in order of first use.
    /// </summary>
    class OfflineDatabaseWriter
    {
        readonly Store _store;
        readonly SQLiteConnection _db;

        readonly Dictionary<string, long> _states = Numbers(), _countries = Numbers(), _banks = Numbers(), _payTerms = Numbers(),
            _statementTypes = Numbers(), _currencies = Numbers(), _suppGroups = Numbers();
        readonly Dictionary<string, decimal> _currencyRates = new Dictionary<string, decimal>(StringComparer.OrdinalIgnoreCase);

        public OfflineDatabaseWriter(Store store, SQLiteConnection db)
        {
            _store = store;
            _db = db;
        }

        static Dictionary<string, long> Numbers() => new Dictionary<string, long>(StringComparer.OrdinalIgnoreCase);

        /// <summary>The number of a name (0 for none), given in order of first use.</summary>
        static long Number(Dictionary<string, long> numbers, string name)
        {
            if (string.IsNullOrWhiteSpace(name)) return 0;
            if (!numbers.TryGetValue(name.Trim(), out long n))
                numbers[name.Trim()] = n = numbers.Count + 1;
            return n;
        }

        long Currency(string code, decimal rate)
        {
            if (string.IsNullOrWhiteSpace(code)) code = Store.BaseCurrCode;
            if (!_currencyRates.ContainsKey(code) && rate > 0) _currencyRates[code] = rate;
            return Number(_currencies, code);
        }

        /// <summary>Dates the app's offline queries compare or parse as text.</summary>
        static string Text(DateTime date) => date.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);

        static string Flag(bool value) => value ? "True" : "False";

        public void WriteAll()
        {
            // Countries in the order of the store's option list first.
            foreach (var o in Options("COUNTRY_ALL")) Number(_countries, o.varDisplayField);

            WriteUsers();
            WriteCustomers();
            WriteSuppliers();
            WriteItems();
            WriteDocuments();
            WriteComboBoxes();

            // The lookups the rows above numbered.
            Table("Adm_StateTbl", _states.Select(s => new Row().Set("intStateID", s.Value).Set("varStateNm", s.Key)));
            Table("Adm_CountryTbl", _countries.Select(c => new Row().Set("intCountryID", c.Value).Set("varCountryNm", c.Key)));
            Table("mvwActiveAdm_IssuingBankTbl", _banks.Select(b => new Row().Set("intIssuingBankNo", b.Value).Set("varLongDesc", b.Key)));
            Table("mvwActiveSal_PaymentTermTbl", _payTerms.Select(p => new Row().Set("intPayTermID", p.Value).Set("charPayTerm", p.Key)));
            Table("mvwSal_StatementTypeTbl", _statementTypes.Select(s => new Row().Set("varValue", s.Value.ToString()).Set("varNm", s.Key)));
            Table("mvwActivePur_SupplierGroupTbl", _suppGroups.Select(g => new Row().Set("intSuppGrpId", g.Value).Set("varSuppGrpNm", g.Key)));
            Table("Adm_CurrencyTbl", _currencies.Select(c => new Row().Set("intCurrID", c.Value).Set("charCurrCode", c.Key)
                .Set("decCurrRate", _currencyRates.TryGetValue(c.Key, out decimal rate) ? rate : 1m)));
        }

        List<ComboBoxOutputModel> Options(string key) =>
            _store.ComboBoxOptions.TryGetValue(key, out var options) ? options : new List<ComboBoxOutputModel>();

        /// <summary>The options of a list but its "all" / "none" row (value 0 or empty).</summary>
        IEnumerable<ComboBoxOutputModel> Values(string key) =>
            Options(key).Where(o => !string.IsNullOrEmpty(Convert.ToString(o.varValueField)) && Convert.ToString(o.varValueField) != "0");

        static long Long(object value) => Convert.ToInt64(value, CultureInfo.InvariantCulture);

        // ---------------------------------------------------------------- users and rights

        void WriteUsers()
        {
            // The company's users (password as Password.GetHash gives it, as the app hashes at
            // sign-in) and the salesmen, who are users of the company too (without a password).
            var users = _store.Users.Select(u => NewUser(u.intUserID, u.charUserID, u.charUserID, u.charEmail, u.varPasswordHash)).ToList();
            var salesmen = Values("SALESMAN_ALL").Select(o => NewUser(Long(o.varValueField), o.varDisplayField.Split(' ')[0].ToUpperInvariant(), o.varDisplayField, "", "")).ToList();
            _db.CreateTable<Adm_UserTbl>();
            _db.InsertAll(users.Concat(salesmen));

            // Every user's rights are its own (type i); the store has no user groups.
            _db.CreateTable<Adm_UserGrpTbl>();
            _db.CreateTable<Adm_AccessControlTbl>();
            var keys = _store.Users.SelectMany(u => u.AccessRights.Keys).Distinct().ToList();
            long accessId = 0;
            _db.InsertAll(_store.Users.SelectMany(u => u.AccessRights.Select(r => new Adm_AccessControlTbl
            {
                intAccessID = ++accessId,
                intObjectID = keys.IndexOf(r.Key) + 1,
                blnHaveAR = Flag(r.Value),
                intRefID = u.intUserID,
                charType = "i",
                varKeys = r.Key,
            })).ToList());

            _db.CreateTable<vwSal_SalesmanTbl>();
            _db.InsertAll(salesmen.Select(s => new vwSal_SalesmanTbl
            {
                intUserID = s.intUserID, charUserID = s.charUserID, varUserNm = s.varUserNm, varDisplay = s.charUserID + " | " + s.varUserNm,
            }).ToList());
        }

        static Adm_UserTbl NewUser(long id, string userId, string name, string email, string passwordHash)
        {
            return new Adm_UserTbl
            {
                intUserID = id, charUserID = userId, varUserNm = name, charEmail = email ?? "", charPassword = passwordHash ?? "",
                charStatus = "A", charType = "U", blnIsDelete = "False", blnDisableAddDevice = "False", charGender = "", charDBPassword = "",
                charExt = "", charHomePhone = "", charMobilePhone = "", charOfficePhone = "", varAddr1 = "", varAddr2 = "", varAddr3 = "",
                varUserSettingJson = "", charSuperior = "", varLoginToken = "", varFingerPrint = "", varDocumentPath = "", charICNo = "",
                varCRNo = "", charPostCode = "", varCardNo = "", varCity = "", varRememberMeToken = "", varResetPasswordToken = "",
                dtCreatedDate = SeedDate.LoadDay, dtModifyDate = SeedDate.LoadDay, dtJoin = SeedDate.LoadDay,
            };
        }

        // ---------------------------------------------------------------- customers

        void WriteCustomers()
        {
            Table("mvwSal_CustomerForOfflineTbl", _store.Customers.Select(c =>
            {
                var i = c.Info;
                var a = c.Addresses ?? new CustomerDetailsAddressesOutputModel();
                return new Row()
                    .Set("intCustID", c.intCustID).Set("charStatus", i.charStatus).Set("varCustNm", i.varCustNm)
                    .Set("varCustShortNm", i.varCustShortNm).Set("charRef", i.charRef).Set("charCustType", i.charCustType)
                    .Set("varRegNo", i.varRegNo).Set("varTax", i.varTax).Set("intBankAccCode", Number(_banks, i.varBank))
                    .Set("varBankAccNo", i.varBankAccNo).Set("decMthlyLimit", i.decMthlyLimit).Set("decCreditLimit", i.decCreditLimit)
                    .Set("decAdtnCreditLimit", i.decAdtnCreditLimit)
                    .Set("dtAdtnPayTermExpDate", Text(i.dtAdtnPayTermExpDate)).Set("dtAdtnCreditLimitExpDate", Text(i.dtAdtnCreditLimitExpDate))
                    .Set("intAreaCodeID", c.intAreaCodeID).Set("intCustGrpId", c.intCustGrpID).Set("intSalManID", c.intSalManID)
                    .Set("intPayTermID", Number(_payTerms, i.charPayTerm)).Set("intCurrID", Currency(i.charCurrCode, i.decCurrRate))
                    .Set("charStatDisplayType", Number(_statementTypes, i.varStatementType).ToString())
                    .Set("charAddr", a.charAddr).Set("charAddr1", a.charAddr1).Set("charAddr2", a.charAddr2).Set("charPostCode", a.charPostCode)
                    .Set("varCity", a.varCity).Set("intStateID", Number(_states, a.varBillStateNm)).Set("intCountryID", Number(_countries, a.varBillCountryNm))
                    .Set("varOfficePhone", a.varOfficePhone).Set("varOfficeFax", a.varOfficeFax)
                    .Set("charShipAddr1", a.charShipAddr1).Set("charShipAddr2", a.charShipAddr2).Set("charShipAddr3", a.charShipAddr3)
                    .Set("charShipPostCode", a.charShipPostCode).Set("varShipCity", a.varShipCity)
                    .Set("intShipStateID", Number(_states, a.varShipStateNm)).Set("intShipCountryID", Number(_countries, a.varShipCountryNm))
                    .Set("varShipPhone", a.varShipPhone).Set("varShipFax", a.varShipFax);
            }));
            // The DO listing names the customers by the view the server keeps them in.
            _db.Execute("CREATE VIEW vwActiveSal_CustomerTbl AS SELECT * FROM mvwSal_CustomerForOfflineTbl");

            Table("mvwSal_CustGroupForOfflineTbl", Values("CUSTOMERGROUP_ALL").Select(o => new Row()
                .Set("intCustGrpId", Long(o.varValueField)).Set("varCustGrpNm", o.varDisplayField)));
            Table("mvwSal_AreaCodeForOfflineTbl", Values("AREA_ALL").Select(o => new Row()
                .Set("intAreaCodeID", Long(o.varValueField)).Set("varAreaCodeNm", "A" + Long(o.varValueField)).Set("varAreaCodeDesc", o.varDisplayField)));

            Table("mvwActiveSal_CustomerBranchTbl", _store.Customers.SelectMany(c => c.Branches.Select(b => new Row()
                .Set("intCustID", c.intCustID).Set("varCustBranchNm", b.varCustBranchNm).Set("varAddr", b.varAddr).Set("varAddr1", b.varAddr1)
                .Set("varAddr2", b.varAddr2).Set("varPostCode", b.varPostCode).Set("varCity", b.varCity)
                .Set("intStateID", Number(_states, b.varStateNm)).Set("intCountryID", Number(_countries, b.varCountryNm))
                .Set("varBranchPhone", b.varBranchPhone).Set("varBranchFax", b.varBranchFax))),
                new Row().Set("intCustID", 0L).Set("varCustBranchNm", "").Set("intStateID", 0L).Set("intCountryID", 0L));

            Table("mvwSal_CustomerDynamicExtraInfoTbl", _store.Customers.SelectMany(c => c.Extra.Select(e => Row.Of(e).Set("intCustID", c.intCustID))),
                Row.Of(new ExtraFieldModel()).Set("intCustID", 0L));

            // The aging as at today, as the customer aging route works it out.
            Table("mvwSal_CustomerAgingForOfflineTbl", _store.Customers.Select(c =>
            {
                var aging = _store.CustomerAging(c, Store.Today);
                return Row.Of(new CustomerAgingOutputModel
                {
                    charRef = c.Info.charRef, varCustShortNm = c.Info.varCustShortNm, varPayTerm = c.Info.charPayTerm,
                    varAdtnPayTerm = c.Info.varAdtnPayTerm, decCreditLimit = c.Info.decCreditLimit, decAdtnCreditLimit = c.Info.decAdtnCreditLimit,
                    decMthlyLimit = c.Info.decMthlyLimit, decTotalPDChqAmt = _store.OpenCheques(c).Sum(q => q.decAmt),
                    decTotalAmt = aging.Total, decTotalOverdueAmt = aging.Overdue,
                    dec0 = aging.Buckets[0], dec30 = aging.Buckets[1], dec60 = aging.Buckets[2], dec90 = aging.Buckets[3],
                    dec120 = aging.Buckets[4], dec150 = aging.Buckets[5], decMoreThan150 = aging.Buckets[6],
                })
                .Set("dtAdtnPayTermExpDate", Text(c.Info.dtAdtnPayTermExpDate)).Set("dtAdtnCreditLimitExpDate", Text(c.Info.dtAdtnCreditLimitExpDate))
                .Set("intCustID", c.intCustID);
            }));

            // The whole ledger, oldest first, with the balance after each entry.
            Table("vwSal_CustomerLedgerOfflineTbl", _store.Customers.SelectMany(c =>
                Ledger(_store.CustomerLedger(c), c.Info.charCurrCode).Select(r => r.Set("intCustID", c.intCustID))),
                Ledger(new List<LedgerEntry> { new LedgerEntry() }, "").First().Set("intCustID", 0L));
        }

        static IEnumerable<Row> Ledger(List<LedgerEntry> entries, string currCode)
        {
            decimal balance = 0;
            foreach (var e in entries)
            {
                balance += e.decAmt;
                yield return Row.Of(new CustomerLedgerCardOutputModel
                {
                    dtTrxDate = e.dtTrxDate, varTypeDesc = e.varTypeDesc, charType = e.charType, varTrxNo = e.varTrxNo,
                    charCurrCode = currCode, decLedgerAmt = e.decAmt, decBalanceAmt = balance,
                }).Set("dtCreatedDate", e.dtTrxDate);
            }
        }

        // ---------------------------------------------------------------- suppliers

        void WriteSuppliers()
        {
            Table("mvwPur_SupplierForOfflineTbl", _store.Suppliers.Select(s =>
            {
                var i = s.Info;
                var a = s.Addresses ?? new SupplierDetailsAddressesOutputModel();
                bool active = string.Equals(i.charStatus, "A", StringComparison.OrdinalIgnoreCase);
                return new Row()
                    .Set("intSuppID", s.intSuppID).Set("charStatus", i.charStatus).Set("varStatus", active ? "Active" : "Suspended")
                    .Set("varSuppNm", i.varSuppNm).Set("varSuppShortNm", i.varSuppShortNm).Set("charRef", i.charRef).Set("charSuppType", i.charSuppType)
                    .Set("varRegNo", i.varRegNo).Set("varTax", i.varTax).Set("intBankAccCode", Number(_banks, i.varBank))
                    .Set("varBankAccNo", i.varBankAccNo).Set("decCreditLimit", i.decCreditLimit)
                    .Set("intPayTermID", Number(_payTerms, i.charPayTerm)).Set("intCurrID", Currency(i.charCurrCode, i.decCurrRate))
                    .Set("intSuppGrpId", Number(_suppGroups, i.varSuppGrpNm))
                    .Set("charAddr", a.charAddr).Set("charAddr1", a.charAddr1).Set("charAddr2", a.charAddr2).Set("charPostCode", a.charPostCode)
                    .Set("varCity", a.varCity).Set("intStateID", Number(_states, a.varBillStateNm)).Set("intCountryID", Number(_countries, a.varBillCountryNm))
                    .Set("varOfficePhone", a.varOfficePhone).Set("varOfficeFax", a.varOfficeFax)
                    .Set("charShipAddr1", a.charShipAddr1).Set("charShipAddr2", a.charShipAddr2).Set("charShipAddr3", a.charShipAddr3)
                    .Set("charShipPostCode", a.charShipPostCode).Set("varShipCity", a.varShipCity)
                    .Set("intShipStateID", Number(_states, a.varShipStateNm)).Set("intShipCountryID", Number(_countries, a.varShipCountryNm))
                    .Set("varShipPhone", a.varShipPhone).Set("varShipFax", a.varShipFax);
            }));

            Table("mvwActivePur_SupplierBranchTbl", _store.Suppliers.SelectMany(s => s.Branches.Select(b => new Row()
                .Set("intSuppID", s.intSuppID).Set("varSuppBranchNm", b.varSuppBranchNm).Set("varAddr", b.varAddr).Set("varAddr1", b.varAddr1)
                .Set("varAddr2", b.varAddr2).Set("varPostCode", b.varPostCode).Set("varCity", b.varCity)
                .Set("intStateID", Number(_states, b.varStateNm)).Set("intCountryID", Number(_countries, b.varCountryNm))
                .Set("varBranchPhone", b.varBranchPhone).Set("varBranchFax", b.varBranchFax))),
                new Row().Set("intSuppID", 0L).Set("varSuppBranchNm", "").Set("intStateID", 0L).Set("intCountryID", 0L));

            Table("mvwPur_SupplierDynamicExtraInfoTbl", _store.Suppliers.SelectMany(s => s.Extra.Select(e => Row.Of(e).Set("intSuppID", s.intSuppID))),
                Row.Of(new ExtraFieldModel()).Set("intSuppID", 0L));

            // The aging as at today, as the supplier aging route works it out (amounts as text).
            Table("mvwPur_SupplierAgingOfflineTbl", _store.Suppliers.Select(s =>
            {
                var entries = _store.SupplierLedger(s).Where(e => e.dtTrxDate.Date <= Store.Today).ToList();
                var aging = Aging.Of(entries, Aging.TermDays(s.Info.charPayTerm), Store.Today);
                string N(decimal value) => value.ToString("N2", CultureInfo.InvariantCulture);
                return Row.Of(new SupplierAgingOutputModel
                {
                    charRef = s.Info.charRef, varSuppShortNm = s.Info.varSuppShortNm, charPayTerm = s.Info.charPayTerm,
                    decCreditLimit = s.Info.decCreditLimit, decTotalAmt = N(aging.Total), decTotalOverdueAmt = N(aging.Overdue),
                    dec0 = N(aging.Buckets[0]), dec30 = N(aging.Buckets[1]), dec60 = N(aging.Buckets[2]), dec90 = N(aging.Buckets[3]),
                    dec120 = N(aging.Buckets[4]), dec150 = N(aging.Buckets[5]), dec180 = N(0), decMoreThan150 = N(aging.Buckets[6]),
                }).Set("intSuppID", s.intSuppID);
            }));

            Table("vwPur_SupplierLedgerOfflineTbl", _store.Suppliers.SelectMany(s =>
                Ledger(_store.SupplierLedger(s), s.Info.charCurrCode).Select(r => r.Set("intSuppID", s.intSuppID))),
                Ledger(new List<LedgerEntry> { new LedgerEntry() }, "").First().Set("intSuppID", 0L));
        }

        // ---------------------------------------------------------------- items

        void WriteItems()
        {
            var warehouses = Values("WAREHOUSE_ALL").ToList();
            _db.CreateTable<vwActiveInv_WareHouseTbl>();
            _db.InsertAll(warehouses.Select(w => new vwActiveInv_WareHouseTbl
            {
                intWarehouseID = Long(w.varValueField), varWarehouseNm = w.varDisplayField, varWarehouseDesc = w.varDisplayField,
                blnIsDefault = Flag(Long(w.varValueField) == Store.MainWarehouseID), blnIsDelete = "False", charPostCode = "", varOfficePhone = "",
                varAddr1 = "", varAddr2 = "", varAddr3 = "", varCity = "", varWarehouseFieldNm = "", varWarehouseQtyOnSOFieldNm = "",
                dtCreatedDate = SeedDate.LoadDay, dtModifyDate = SeedDate.LoadDay,
            }).ToList());

            Table("mvwInv_StockForOfflineTbl", _store.Items.Select(StockRow));
            Table("mvwInv_WarehouseStockForOfflineTbl", _store.Items.SelectMany(i => _store.WarehouseRows(i).Select(Row.Of)),
                Row.Of(new ItemWarehouseQtyOutputModel()));

            Table("mvwInv_AssemblyDetailsForOfflineTbl", _store.Items.SelectMany(i => i.BOM.Select(b =>
            {
                var part = _store.FindItemByCode(b.charItemCode);
                return Row.Of(new ItemBOMOutputModel
                {
                    charItemCode = b.charItemCode, varDesc = part?.Info.varDesc ?? b.varDesc, varModel = part?.Info.varModel ?? b.varModel,
                    varBrandNm = part?.Info.varBrandNm ?? b.varBrandNm, decOrderQty = b.decOrderQty, decQtyOnHand = part == null ? 0 : _store.QtyOnHand(part),
                }).Set("intInvID", i.intInvID);
            })), Row.Of(new ItemBOMOutputModel()).Set("intInvID", 0L));

            Table("mvwInv_StockExtraForOfflineTbl", _store.Items.SelectMany(i => i.Extra.Select(e => Row.Of(e).Set("intInvID", i.intInvID))),
                Row.Of(new ExtraFieldModel()).Set("intInvID", 0L));

            Table("mvwInv_StockPriceForToolTipsForOfflineTbl", _store.Items.SelectMany(PriceRows),
                Row.Of(new ItemPriceToolTipOutputModel()).Set("intInvID", 0L));

            // Sales and purchases of each item; their dates as text, as the queries compare them.
            Table("mvwInv_SalHistoryForOfflineTbl", _store.Items.SelectMany(i => _store.SalesLines(i.intInvID).Select(l => new Row()
                .Set("intInvID", i.intInvID).Set("intCustID", l.intCustID).Set("intSalManID", l.intSalManID).Set("intWarehouseID", l.intWarehouseID)
                .Set("varTrxNo", l.varTrxNo).Set("varCustNm", l.varCustNm).Set("varCustShortNm", l.varCustShortNm).Set("charRef", l.charRef)
                .Set("charCurrCode", l.charCurrCode).Set("decOrderQty", l.decQty).Set("decUnitPrice", l.decUnitPrice).Set("dtTrxDate", Text(l.dtTrxDate)))),
                new Row().Set("intInvID", 0L).Set("intCustID", 0L).Set("intWarehouseID", 0L).Set("dtTrxDate", ""));

            Table("mvwInv_PurHistoryForOfflineTbl", _store.Items.SelectMany(i => _store.PurchaseLines(i.intInvID).Select(l =>
            {
                var supp = _store.FindSupplier(l.Order.intSuppID);
                return new Row()
                    .Set("intInvID", i.intInvID).Set("intSuppID", l.Order.intSuppID).Set("intWarehouseID", l.Order.intWarehouseID)
                    .Set("charStatus", l.charStatus).Set("varTrxNo", l.Order.varTrxNo).Set("varSuppNm", supp?.Info.varSuppNm)
                    .Set("varSuppShortNm", supp?.Info.varSuppShortNm).Set("charRef", supp?.Info.charRef).Set("charCurrCode", l.Order.charCurrCode)
                    .Set("decOrderQty", l.decOrderQty).Set("decUnitPrice", l.decUnitPrice).Set("dtTrxDate", Text(l.Order.dtTrxDate));
            })), new Row().Set("intInvID", 0L).Set("intSuppID", 0L).Set("intWarehouseID", 0L).Set("dtTrxDate", ""));

            // Open sales-order and purchase-order lines (back orders).
            Table("mvwInv_SOBackOrderForOfflineTbl", _store.Items.SelectMany(i => _store.SalesOrderLines(i.intInvID).Where(l => l.decOSQty > 0).Select(l => new Row()
                .Set("intInvID", i.intInvID).Set("intCustID", l.intCustID).Set("intSalManID", l.intSalManID).Set("intWarehouseID", l.intWarehouseID)
                .Set("varTrxNo", l.varTrxNo).Set("dtSODate", Text(l.dtSODate)).Set("dtSoDateString", Text(l.dtSODate))
                .Set("varCustNm", l.varCustNm).Set("varCustShortNm", l.varCustShortNm).Set("charRef", l.charRef).Set("charCurrCode", l.charCurrCode)
                .Set("decTotalAmt", l.decTotalAmt).Set("decOrderQty", l.decOrderQty).Set("decOSQty", l.decOSQty)
                .Set("decDeliverQty", l.decOrderQty - l.decOSQty).Set("decUnitPrice", l.decUnitPrice))),
                new Row().Set("intInvID", 0L).Set("intCustID", 0L).Set("intSalManID", 0L).Set("intWarehouseID", 0L).Set("dtSODate", ""));

            Table("mvwInv_POBackOrderForOfflineTbl", _store.Items.SelectMany(i => _store.PurchaseLines(i.intInvID).Where(l => l.decOSQty > 0).Select(l =>
            {
                var supp = _store.FindSupplier(l.Order.intSuppID);
                return new Row()
                    .Set("intInvID", i.intInvID).Set("intSuppID", l.Order.intSuppID).Set("varTrxNo", l.Order.varTrxNo)
                    .Set("dtPODate", Text(l.Order.dtTrxDate)).Set("dtPODateString", Text(l.Order.dtTrxDate))
                    .Set("varSuppNm", supp?.Info.varSuppNm).Set("varSuppShortNm", supp?.Info.varSuppShortNm).Set("charRef", supp?.Info.charRef)
                    .Set("charCurrCode", l.Order.charCurrCode).Set("decTotalAmt", l.Order.decTotalAmt).Set("decOrderQty", l.decOrderQty)
                    .Set("decDeliverQty", l.decDeliverQty).Set("decOSQty", l.decOSQty).Set("decUnitPrice", l.decUnitPrice);
            })), new Row().Set("intInvID", 0L).Set("intSuppID", 0L).Set("dtPODate", ""));

            // The stock ledger: every movement with the balance after it, counted back from today's
            // quantity on hand.
            Table("mvwInv_StockLedgerForOfflineTbl", _store.Items.SelectMany(i =>
            {
                var moves = _store.StockMoves(i);
                decimal balance = _store.QtyOnHand(i) - moves.Sum(m => m.decQty);
                return moves.Select(m =>
                {
                    balance += m.decQty;
                    return Row.Of(new ItemLedgerListOutputModel
                    {
                        dtTrxDate = m.dtTrxDate, charType = m.charType, varTrxType = m.charType, intTrxNo = m.intTrxNo, varTrxNo = m.varTrxNo,
                        charRef = m.charRef, varCustNm = m.varPartyNm, decOrderQty = m.decQty, decBalance = balance,
                    }).Set("intInvID", i.intInvID).Set("intWarehouseID", m.intWarehouseID).Set("dtCreatedDate", m.dtTrxDate);
                }).ToList();
            }), Row.Of(new ItemLedgerListOutputModel()).Set("intInvID", 0L).Set("intWarehouseID", 0L).Set("dtCreatedDate", default(DateTime)));
        }

        /// <summary>
        /// One item as every offline item query reads it: its details, prices and quantities, the
        /// listing's lines, the columns the listing searches, and its picture as base64.
        /// </summary>
        Row StockRow(ItemRecord item)
        {
            var f = item.Info;
            var p = item.PriceQty ?? new ItemAllPriceQtyOutputModel();
            var w = _store.WarehouseRows(item);
            decimal qty = w.Sum(r => r.decQtyOnHand);
            decimal[] sp = { p.decSellingPrice1, p.decSellingPrice2, p.decSellingPrice3, p.decSellingPrice4, p.decSellingPrice5 };
            string Desc(string stored, int n) => string.IsNullOrWhiteSpace(stored) ? "Selling Price " + n : stored;
            // Quantities sold per month: [0] this month, [1] last month ... [12], [13] next month.
            var sold = new decimal[14];
            int thisMonth = Store.Today.Year * 12 + Store.Today.Month;
            foreach (var s in _store.SalesLines(item.intInvID))
            {
                int ago = thisMonth - (s.dtTrxDate.Year * 12 + s.dtTrxDate.Month);
                if (ago >= 0 && ago <= 12) sold[ago] += s.decQty;
                else if (ago == -1) sold[13] += s.decQty;
            }
            string picture = item.Images.Count == 0 ? null : Convert.ToBase64String(item.Thumbnail ?? _store.ImageBytes(item.Images[0]));

            return Row.Of(f)
                .Set("intInvID", item.intInvID)
                .Set("blnIsDelete", "False")
                .Set("intBrandID", item.intBrandID).Set("intGrpID", item.intGrpID).Set("intItemTypeID", item.intItemTypeID)
                .Set("intStockUnitID", item.intStockUnitID).Set("intGSTGrpID", item.intGSTGrpID).Set("decGSTRate", item.decGSTRate)
                .Set("charCurrCode", item.charCurrCode).Set("charAssemblyType", f.varAssemblyType).Set("blnIsPromo", item.blnIsPromo ? "TRUE" : "FALSE")
                .Set("decListPrice", p.decListPrice).Set("decMinimumSP", p.decMinimumSP).Set("decMaxSP", p.decMaxSP)
                .Set("decRecommendedPrice", p.decListPrice).Set("decAvgCost", p.decAvgCost).Set("decCost", p.decCost)
                .Set("charCost", Routes.InventoryRoutes.CostCode(p.decCost))
                .Set("decSellingPrice1", sp[0]).Set("decSellingPrice2", sp[1]).Set("decSellingPrice3", sp[2]).Set("decSellingPrice4", sp[3]).Set("decSellingPrice5", sp[4])
                .Set("varEncSP1", Routes.InventoryRoutes.CostCode(sp[0])).Set("varEncSP2", Routes.InventoryRoutes.CostCode(sp[1]))
                .Set("varEncSP3", Routes.InventoryRoutes.CostCode(sp[2])).Set("varEncSP4", Routes.InventoryRoutes.CostCode(sp[3]))
                .Set("varEncSP5", Routes.InventoryRoutes.CostCode(sp[4]))
                .Set("decSP1Qty", p.decSP1Qty).Set("decSP2Qty", p.decSP2Qty).Set("decSP3Qty", p.decSP3Qty).Set("decSP4Qty", p.decSP4Qty).Set("decSP5Qty", p.decSP5Qty)
                .Set("varDynamicDesc1", Desc(p.varDynamicDesc1, 1)).Set("varDynamicDesc2", Desc(p.varDynamicDesc2, 2)).Set("varDynamicDesc3", Desc(p.varDynamicDesc3, 3))
                .Set("varDynamicDesc4", Desc(p.varDynamicDesc4, 4)).Set("varDynamicDesc5", Desc(p.varDynamicDesc5, 5))
                .Set("decOrderLevel", p.decOrderLevel)
                .Set("decSalQty00", sold[0]).Set("decSalQty01", sold[1]).Set("decSalQty02", sold[2]).Set("decSalQty03", sold[3])
                .Set("decSalQty04", sold[4]).Set("decSalQty05", sold[5]).Set("decSalQty06", sold[6]).Set("decSalQty07", sold[7])
                .Set("decSalQty08", sold[8]).Set("decSalQty09", sold[9]).Set("decSalQty10", sold[10]).Set("decSalQty11", sold[11])
                .Set("decSalQty12", sold[12]).Set("decSalQtyNextMth", sold[13])
                .Set("decQtyOnHand", qty).Set("decQtyOnFaulty", w.Sum(r => r.decQtyOnFaulty)).Set("decQtyOnPurRtn", w.Sum(r => r.decQtyOnPurRtn))
                .Set("decQtyOnPO", w.Sum(r => r.decQtyOnPO)).Set("decQtyOnSO", w.Sum(r => r.decQtyOnSO)).Set("decQtyOnPendRtn", w.Sum(r => r.decQtyOnPendRtn))
                .Set("varMobileLeftDisplayLine1", f.varDesc).Set("varMobileLeftDisplayLine2", f.varModel)
                .Set("varMobileLeftDisplayLine3", f.varBrandNm + (string.IsNullOrEmpty(f.varOENo) ? "" : " | OE: " + f.varOENo))
                .Set("varMobileRightDisplayLine1", "Qty: " + qty.ToString("N0", CultureInfo.InvariantCulture))
                .Set("varMobileGridDisplayLine1", f.varDesc).Set("varMobileGridDisplayLine2", f.varModel)
                .Set("varMobileGridDisplayLine3", f.varBrandNm + " | Qty: " + qty.ToString("N0", CultureInfo.InvariantCulture))
                .Set("decMobileUnitPrice", p.decListPrice)
                .Set("varFullKeywords", string.Join(" ", f.charItemCode, f.varDesc, f.varLongDesc, f.varModel, f.varLongModel, f.varBrandNm, f.varOENo,
                                                    f.charOEM, f.charSuppItemCode, f.varGrpNm, f.varCategory, f.varItemTypeNm))
                .Set("varFullDesc", f.varDesc + " " + f.varLongDesc).Set("varFullModel", f.varModel + " " + f.varLongModel)
                .Set("varGrpNmForDisplay", f.varGrpNm).Set("varBrandNmForDisplay", f.varBrandNm).Set("varItemTypeNmForDisplay", f.varItemTypeNm)
                .Set("blnContainImg", picture != null).Set("varImage64Data", picture);
        }

        /// <summary>The prices to choose from for an order line, as the price tooltip route gives them for one piece.</summary>
        IEnumerable<Row> PriceRows(ItemRecord item)
        {
            var p = item.PriceQty;
            decimal[] sp = { p.decSellingPrice1, p.decSellingPrice2, p.decSellingPrice3, p.decSellingPrice4, p.decSellingPrice5 };
            decimal[] spQty = { p.decSP1Qty, p.decSP2Qty, p.decSP3Qty, p.decSP4Qty, p.decSP5Qty };
            decimal dp = p.decListPrice;
            for (int n = 0; n < 5; n++)
                if (sp[n] > 0 && spQty[n] <= 1 && sp[n] < dp) dp = sp[n];

            var list = new List<ItemPriceToolTipOutputModel>
            {
                new ItemPriceToolTipOutputModel { varKey = "DP", varDesc = "Default Price", decUnitPrice = dp, IsPriceVisible = false, intMobileOrderNo = 0 },
                new ItemPriceToolTipOutputModel { varKey = "LP", varDesc = "List Price", decUnitPrice = p.decListPrice, IsPriceVisible = true, intMobileOrderNo = 1 },
            };
            for (int n = 0; n < 5; n++)
            {
                if (sp[n] <= 0) continue;
                list.Add(new ItemPriceToolTipOutputModel
                {
                    varKey = "SP" + (n + 1),
                    varDesc = "Selling Price " + (n + 1) + (spQty[n] > 1 ? " (min " + spQty[n].ToString("N0", CultureInfo.InvariantCulture) + ")" : ""),
                    decUnitPrice = sp[n], IsPriceVisible = true, intMobileOrderNo = n + 2,
                });
            }
            if (p.decMinimumSP > 0)
                list.Add(new ItemPriceToolTipOutputModel { varKey = "MIN", varDesc = "Minimum Price", decUnitPrice = p.decMinimumSP, IsPriceVisible = true, intMobileOrderNo = 7 });
            return list.Select(t => Row.Of(t).Set("intInvID", item.intInvID));
        }

        // ---------------------------------------------------------------- documents

        void WriteDocuments()
        {
            long SalesmanOf(long intCustID) => _store.FindCustomer(intCustID)?.intSalManID ?? 0;

            // The order date as text: the order details parse it (Convert.ToDateTime of dtSODate AS varSODate).
            Row Order(SalesOrderGeneralOutputModel g) => Row.Of(g)
                .Set("dtSODate", Text(g.dtSODate))
                .Set("decSOAfterCalcAmt", (decimal?)(g.decTotalAmt + g.decGSTAmt + g.decRoundAmt))
                .Set("intCurrID", Currency(g.charCurrCode, g.decCurrRate))
                .Set("intSalManID", SalesmanOf(g.intCustID));
            Table("mvwSal_SOForOfflineTbl", _store.SalesOrders.Select(so => Order(so.General)), Order(new SalesOrderGeneralOutputModel()));
            Table("mvwSal_SODetailsForOfflineTbl", _store.SalesOrders.SelectMany(so => so.Items.Select(Row.Of)),
                Row.Of(new SalesOrderItemOutputModel()));

            // Delivery orders and direct invoices are one table (a direct invoice is a delivery order
            // invoiced at once, blnIsDirectIV); the DO listing names it vwSal_DOTblForLPListing.
            var deliveries = _store.DeliveryOrders.Select(d => DeliveryRow(Row.Of(d.General), d, false, d.General.decCurrRate, d.General.varCustOrderNo));
            var invoices = _store.DirectInvoices.Select(d => DeliveryRow(Row.Of(d.General), d, true, d.General.decCurrRate, d.General.varCustOrderNo));
            var blank = Row.Of(new DeliveryOrderGeneralOutputModel());
            foreach (var cell in Row.Of(new DirectInvoiceGeneralOutputModel()).Cells)
                blank.Set(cell.Name, cell.Type, cell.Value);
            Table("mvwSal_DOForOfflineTbl", deliveries.Concat(invoices), DeliveryRow(blank, null, false, 0, ""));
            _db.Execute("CREATE VIEW vwSal_DOTblForLPListing AS SELECT * FROM mvwSal_DOForOfflineTbl");

            var deliveryLines = _store.DeliveryOrders.SelectMany(d => d.Items.Select(Row.Of));
            var invoiceLines = _store.DirectInvoices.SelectMany(d => d.Items.Select(Row.Of));
            var blankLine = Row.Of(new DeliveryOrderItemOutputModel());
            foreach (var cell in Row.Of(new DirectInvoiceItemOutputModel()).Cells)
                blankLine.Set(cell.Name, cell.Type, cell.Value);
            Table("mvwSal_DODetailsForOfflineTbl", deliveryLines.Concat(invoiceLines), blankLine);

            Table("mvwSal_CashSalesForOfflineTbl", _store.CashSales.Select(cs => Row.Of(cs.General)
                .Set("varTrxNo", cs.State.varTrxNo)
                .Set("intCurrID", Currency(cs.General.charCurrCode, cs.General.decCurrRate))),
                Row.Of(new CashSalesGeneralOutputModel()).Set("varTrxNo", ""));
            Table("mvwSal_CashSalesDetailsForOfflineTbl", _store.CashSales.SelectMany(cs => cs.Items.Select(Row.Of)),
                Row.Of(new CashSalesItemOutputModel()));
        }

        Row DeliveryRow(Row row, IDocumentRecord doc, bool isDirectInvoice, decimal decCurrRate, string varCustOrderNo)
        {
            var cust = doc == null ? null : _store.FindCustomer(doc.CustID);
            bool deleted = doc != null && doc.IsDeleted;
            return row
                .Set("varTrxNo", doc?.State.varTrxNo ?? "")
                .Set("charRef", doc == null ? "" : _store.DocCustRef(doc))
                .Set("charCustType", doc == null ? "" : _store.DocCustType(doc))
                .Set("varCustNm", cust?.Info.varCustNm ?? doc?.CustShortNm ?? "")
                .Set("varCustOrderNo", varCustOrderNo ?? "")
                .Set("intCurrID", doc == null ? 0 : Currency(doc.CurrCode, decCurrRate))
                .Set("decDOAfterCalcAmt", (decimal?)(doc?.NetAmt ?? 0))
                .Set("blnIsDirectIV", isDirectInvoice ? "TRUE" : "FALSE")
                .Set("blnIsDelete", Flag(deleted))
                .Set("BitIsDelete", deleted ? 1 : 0);
        }

        // ---------------------------------------------------------------- drop-downs

        /// <summary>
        /// The drop-downs the app shows offline (OFFLINE_ keys): each names the table and columns of
        /// its options and the "all" / "none" row of the store's list as an extra row.
        /// </summary>
        void WriteComboBoxes()
        {
            Table("Adm_ProjectCodeTbl", Values("PROJECTCODE_ALL").Select(o => new Row().Set("intProjectCodeID", Long(o.varValueField)).Set("varProjectCodeNm", o.varDisplayField)));
            Table("Adm_RefCodeTbl", Values("REFCODE_ALL").Select(o => new Row().Set("intRefCodeID", Long(o.varValueField)).Set("varRefCodeNm", o.varDisplayField)));
            Table("Inv_StockLedgerFilterTypeTbl", Values("STOCKLEDGERFILTERTYPE_ALL").Select(o => new Row().Set("intFilterTypeID", Long(o.varValueField)).Set("varFilterTypeNm", o.varDisplayField)));
            Table("Pur_OutstandingStatusTbl", Values("OUTSTANDINGSTATUS_ALL").Select(o => new Row().Set("charStatus", Convert.ToString(o.varValueField)).Set("varStatusNm", o.varDisplayField)));

            var lists = new[]
            {
                new[] { "SALESMAN_ALL", "vwSal_SalesmanTbl", "intUserID", "varUserNm" },
                new[] { "WAREHOUSE_ALL", "vwActiveInv_WareHouseTbl", "intWarehouseID", "varWarehouseNm" },
                new[] { "SUPPLIER_ALL", "mvwPur_SupplierForOfflineTbl", "intSuppID", "varSuppShortNm" },
                new[] { "CUSTOMERGROUP_ALL", "mvwSal_CustGroupForOfflineTbl", "intCustGrpId", "varCustGrpNm" },
                new[] { "AREA_ALL", "mvwSal_AreaCodeForOfflineTbl", "intAreaCodeID", "varAreaCodeDesc" },
                new[] { "PROJECTCODE_ALL", "Adm_ProjectCodeTbl", "intProjectCodeID", "varProjectCodeNm" },
                new[] { "REFCODE_ALL", "Adm_RefCodeTbl", "intRefCodeID", "varRefCodeNm" },
                new[] { "STOCKLEDGERFILTERTYPE_ALL", "Inv_StockLedgerFilterTypeTbl", "intFilterTypeID", "varFilterTypeNm" },
                new[] { "OUTSTANDINGSTATUS_ALL", "Pur_OutstandingStatusTbl", "charStatus", "varStatusNm" },
            };
            _db.CreateTable<Adm_ComboboxTbl>();
            long id = 0;
            foreach (var list in lists)
            {
                var all = Options(list[0]).FirstOrDefault(o => !Values(list[0]).Contains(o));
                string extraRow = all == null ? "" : (all.varValueField is string text ? "'" + text + "'" : Convert.ToString(all.varValueField, CultureInfo.InvariantCulture))
                    + ", '" + all.varDisplayField.Replace("'", "''") + "', 1, 'TRUE'";
                _db.Insert(new Adm_ComboboxTbl
                {
                    intCmbID = ++id, varCmbKey = "OFFLINE_" + list[0], varTableNm = list[1], varValueField = list[2], varDisplayField = list[3],
                    varAdtnColumn = "", varExtraRow = extraRow, varFilter = "", varCreatedBy = "system", varModifyBy = "system",
                    dtCreatedDate = SeedDate.LoadDay, dtModifyDate = SeedDate.LoadDay,
                });
            }
        }

        // ---------------------------------------------------------------- writing a table

        /// <summary>
        /// Creates the table with the columns of the rows (or of shape, for a table that may have no
        /// rows) and inserts the rows; values are bound by sqlite-net as it stores them.
        /// </summary>
        void Table(string name, IEnumerable<Row> rows, Row shape = null)
        {
            var list = rows.ToList();
            var columns = new List<Row.Cell>();
            foreach (var cell in (shape == null ? list : new[] { shape }.Concat(list)).SelectMany(r => r.Cells))
                if (!columns.Any(c => string.Equals(c.Name, cell.Name, StringComparison.OrdinalIgnoreCase)))
                    columns.Add(cell);
            if (columns.Count == 0)
                throw new InvalidOperationException("The offline table " + name + " has no columns.");

            _db.Execute("CREATE TABLE [" + name + "] (" + string.Join(", ", columns.Select(c => "[" + c.Name + "] " + SqlType(c.Type))) + ")");
            string insert = "INSERT INTO [" + name + "] (" + string.Join(", ", columns.Select(c => "[" + c.Name + "]")) + ") VALUES ("
                + string.Join(", ", columns.Select(c => "?")) + ")";
            foreach (var row in list)
                _db.Execute(insert, columns.Select(c => row.Get(c.Name)).ToArray());
        }

        /// <summary>The column type sqlite-net gives a property of this type.</summary>
        static string SqlType(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type == typeof(bool) || type == typeof(int) || type == typeof(long) || type == typeof(short) || type == typeof(byte) || type.IsEnum)
                return "integer";
            if (type == typeof(decimal) || type == typeof(double) || type == typeof(float))
                return "float";
            if (type == typeof(DateTime))
                return "bigint";
            if (type == typeof(byte[]))
                return "blob";
            return "varchar";
        }
    }

    /// <summary>A row of an offline table: column names with their types and values, in order.</summary>
    class Row
    {
        public class Cell
        {
            public string Name;
            public Type Type;
            public object Value;
        }

        public List<Cell> Cells { get; } = new List<Cell>();

        /// <summary>
        /// The row of an app model: its properties that can be read and written and that a column
        /// can hold. A text copy of a date (dtXxxString beside dtXxx) is left out: the queries
        /// select it from the date.
        /// </summary>
        public static Row Of(object model)
        {
            var row = new Row();
            var props = model.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.CanWrite && p.GetSetMethod() != null && p.GetIndexParameters().Length == 0)
                .ToList();
            foreach (var p in props)
            {
                var type = Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType;
                bool simple = type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal)
                           || type == typeof(DateTime) || type == typeof(byte[]);
                if (!simple) continue;
                if (p.Name.EndsWith("String", StringComparison.Ordinal)
                    && props.Any(d => d.PropertyType == typeof(DateTime) && d.Name == p.Name.Substring(0, p.Name.Length - "String".Length)))
                    continue;
                row.Set(p.Name, p.PropertyType, p.GetValue(model));
            }
            return row;
        }

        public Row Set<T>(string name, T value) => Set(name, typeof(T), value);

        /// <summary>Sets a column (a new one at the end, or the one of that name, any case).</summary>
        public Row Set(string name, Type type, object value)
        {
            var cell = Cells.FirstOrDefault(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase));
            if (cell == null)
                Cells.Add(cell = new Cell { Name = name });
            cell.Type = type;
            cell.Value = value;
            return this;
        }

        public object Get(string name) => Cells.FirstOrDefault(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase))?.Value;
    }
}
