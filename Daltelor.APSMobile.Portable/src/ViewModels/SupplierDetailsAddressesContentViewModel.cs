/*
 * Loads one supplier's billing and shipping address record and exposes its office and shipping
 * phone numbers as bindable lists, along with a command that dials a chosen number. LoadData takes
 * the record from one of three sources: a fixed sample when the app runs as a demo, a local SQL
 * query when the current server is offline, or an HTTP GET keyed by SuppID otherwise. Each path
 * assigns Data first and then builds both phone lists from it through PhoneHelper.PhoneToList.
 * SuppID must be set before LoadData runs. InitCommands must run before the view uses
 * CallSupplierCommand, which is null until then.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Daltelor.APSMobile.Portable.Helper;
using Daltelor.JALDARA.APIModels.OutputModels;
using Daltelor.MCore.Helpers;
using Daltelor.MCore.ViewModels;
using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable.ViewModels
{
    public class SupplierDetailsAddressesContentViewModel : SearchPageViewModelBase
    {
        #region Properties

        #region Commands

        private ICommand _callSupplierCommand;
        public ICommand CallSupplierCommand
        {
            get { return _callSupplierCommand; }
            set { SetProperty(ref _callSupplierCommand, value); }
        }

        #endregion

        private long _suppID;
        public long SuppID
        {
            get { return _suppID; }
            set { SetProperty(ref _suppID, value); }
        }

        private ObservableCollection<string> _offcePhoneList;
        public ObservableCollection<string> OfficePhoneList
        {
            get { return _offcePhoneList; }
            set { SetProperty(ref _offcePhoneList, value); }
        }

        private ObservableCollection<string> _shipPhoneList;
        public ObservableCollection<string> ShipPhoneList
        {
            get { return _shipPhoneList; }
            set { SetProperty(ref _shipPhoneList, value); }
        }

        private SupplierDetailsAddressesOutputModel _data;
        public SupplierDetailsAddressesOutputModel Data
        {
            get { return _data; }
            set { SetProperty(ref _data, value); }
        }

        #endregion

        /// <summary>
        /// Command&lt;string&gt; hands the binding's CommandParameter to the handler, so the view
        /// passes the number to dial as that parameter.
        /// </summary>
        public void InitCommands()
        {
            CallSupplierCommand = new Command<string>(OnCallSupplierCommand);
        }
        /// <summary>
        /// Declared async void, so callers cannot await it or observe its exceptions. Failures are
        /// handled inside, and the busy flag is cleared in finally on every path.
        /// </summary>
        public async void LoadData()
        {
            // A call made while a load is still running is dropped, not queued.
            if (IsPageSearching)
                return;

            try
            {
                IsPageSearching = true;

                if (AppHelper.IsDemoApp)
                {
                    Data = new SupplierDetailsAddressesOutputModel
                    {
                        charAddr = "12, SAMPLE STREET,",
                        charAddr1 = "SAMPLE GARDEN",
                        charAddr2 = "",
                        charPostCode = "10000",
                        varCity = "SAMPLE CITY",
                        varBillStateNm = "WILAYAH PERSEKUTUAN",
                        varBillCountryNm = "MALAYSIA",
                        varOfficePhone = "+000-0000 0001;+000-0000 0002;+000-0000 0003",
                        varOfficeFax = "+000-0000 0009",
                        charShipAddr1 = "12, SAMPLE STREET,",
                        charShipAddr2 = "SAMPLE GARDEN",
                        charShipAddr3 = "",
                        charShipPostCode = "10000",
                        varShipCity = "SAMPLE CITY",
                        varShipStateNm = "WILAYAH PERSEKUTUAN",
                        varShipCountryNm = "MALAYSIA",
                        varShipPhone = "+000-0000 0001;+000-0000 0002;+000-0000 0003",
                        varShipFax = "+000-0000 0009"
                    };

                    // The lists are replaced through their setters rather than edited in place, so
                    // a reload swaps the whole bound collection.
                    OfficePhoneList = new ObservableCollection<string>(PhoneHelper.PhoneToList(Data.varOfficePhone));
                    ShipPhoneList = new ObservableCollection<string>(PhoneHelper.PhoneToList(Data.varShipPhone));

                    // Returning here still runs the finally block, so IsPageSearching goes back to
                    // false.
                    return;
                }

                SupplierDetailsAddressesOutputModel result;

                if (AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer)
                {
                    result = await GetOfflineSupplierAddressesInfoAsync();

                    Data = result;

                    OfficePhoneList = new ObservableCollection<string>(PhoneHelper.PhoneToList(Data.varOfficePhone));
                    ShipPhoneList = new ObservableCollection<string>(PhoneHelper.PhoneToList(Data.varShipPhone));
                }
                else
                {
                    // If this call throws, Data and both phone lists keep their previous values,
                    // because the assignments below are skipped.
                    result = await ApiHelper.GetAsync<SupplierDetailsAddressesOutputModel>($"api/v1.0/Supplier/GetSupplierDetailsAddresses/{SuppID}");

                    Data = result;

                    OfficePhoneList = new ObservableCollection<string>(PhoneHelper.PhoneToList(Data.varOfficePhone));
                    ShipPhoneList = new ObservableCollection<string>(PhoneHelper.PhoneToList(Data.varShipPhone));
                }
            }
            catch (Exception ex)
            {
                // Every failure, whether from fetching or from building the phone lists, is
                // reported with this same text.
                ErrorHelper.LogAndAlert("Unable to get Supplier Details Addresses.", ex);
            }
            finally
            {
                IsPageSearching = false;
            }
        }
        private void OnCallSupplierCommand(string phoneNumber)
        {
            PhoneHelper.DialNumber(phoneNumber);
        }

        /// <summary>
        /// Protected virtual so a subclass can replace the offline source. The state and country
        /// tables are each joined twice, once on the billing IDs and once on the shipping IDs. LEFT
        /// JOIN keeps the supplier row when a lookup has no match, and IFNULL then shows '-'
        /// instead of null.
        /// </summary>
        protected virtual async Task<SupplierDetailsAddressesOutputModel> GetOfflineSupplierAddressesInfoAsync()
        {
            string query = $@"SELECT
s.charAddr
, s.charAddr1
, s.charAddr2
, s.charPostCode
, s.varCity
, IFNULL(bs.varStateNm, '-') AS varBillStateNm 
, IFNULL(bc.varCountryNm, '-') AS varBillCountryNm
, s.varOfficePhone
, s.varOfficeFax
, s.charShipAddr1
, s.charShipAddr2
, s.charShipAddr3
, s.charShipPostCode
, s.varShipCity
, IFNULL(ss.varStateNm, '-') AS varShipStateNm
, IFNULL(sc.varCountryNm, '-') AS varShipCountryNm
, s.varShipPhone
, s.varShipFax
FROM mvwPur_SupplierForOfflineTbl s
LEFT JOIN Adm_StateTbl bs ON s.intStateID = bs.intStateID
LEFT JOIN Adm_CountryTbl bc ON s.intCountryID = bc.intCountryID
LEFT JOIN Adm_StateTbl ss ON s.intShipStateID = ss.intStateID
LEFT JOIN Adm_CountryTbl sc ON s.intShipCountryID = sc.intCountryID
" + $"WHERE s.intSuppID = {SuppID} ";

            List<SupplierDetailsAddressesOutputModel> result = await OfflineDataHelper.SharedOfflineQueryAsync<SupplierDetailsAddressesOutputModel>(query);

            // Zero rows or a null list from the helper both give null; with several rows only the
            // first is used.
            if (result != null && result.Count > 0)
            {
                return result.FirstOrDefault();
            }
            else
            {
                return null;
            }
        }
    }
}
