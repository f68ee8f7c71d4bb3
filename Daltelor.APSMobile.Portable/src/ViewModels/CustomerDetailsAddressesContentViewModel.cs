/*
 * Loads one customer's billing and shipping address details for display and exposes a command that
 * dials a phone number. A caller sets CustID, calls InitCommands so CallCustomerCommand exists,
 * then calls LoadData. LoadData takes its data from one of three sources: built-in sample data in
 * the demo app, a local query when the current server is offline, or the web API otherwise. Each
 * source fills Data, and its office and ship phone strings are then turned into separate lists so
 * each number can be shown and dialled on its own. IsPageSearching is shared state that stops a
 * second load from starting while one runs.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Daltelor.APSMobile.Portable.Helper;
using Daltelor.JALDARA.APIModels.OutputModels;
using Daltelor.MCore.Controls;
using Daltelor.MCore.Helpers;
using Daltelor.MCore.ViewModels;
using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable.ViewModels
{
  public class CustomerDetailsAddressesContentViewModel : SearchPageViewModelBase
    {
        #region Fields

        private ICommand _callCustomerCommand;
        /// <summary>
        /// Customer key used both in the API path and as the parameter of the offline query; it
        /// must be set before LoadData runs.
        /// </summary>
        private long _custID;
        /// <summary>
        /// Rebuilt from Data.varOfficePhone after each load that reaches that step; each load
        /// assigns a new collection rather than editing this one in place.
        /// </summary>
        private ObservableCollection<string> _officePhoneList;
        private ObservableCollection<string> _shipPhoneList;
        private CustomerDetailsAddressesOutputModel _data;

        #endregion

        #region Properties

        public ICommand CallCustomerCommand
        {
            get => _callCustomerCommand;
            set => SetProperty(ref _callCustomerCommand, value, nameof(CallCustomerCommand));
        }

        public long CustID
        {
            get => _custID;
            set => SetProperty(ref _custID, value, nameof(CustID));
        }

        public ObservableCollection<string> OfficePhoneList
        {
            get => _officePhoneList;
            set => SetProperty(ref _officePhoneList, value, nameof(OfficePhoneList));
        }

        public ObservableCollection<string> ShipPhoneList
        {
            get => _shipPhoneList;
            set => SetProperty(ref _shipPhoneList, value, nameof(ShipPhoneList));
        }

        public CustomerDetailsAddressesOutputModel Data
        {
            get => _data;
            set => SetProperty(ref _data, value, nameof(Data));
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Must run before the view uses CallCustomerCommand, since the property stays null until
        /// then. The command receives the number to dial as its string parameter.
        /// </summary>
        public void InitCommands()
        {
            CallCustomerCommand = new Command<string>(OnCallCustomerCommand);
        }

        #endregion

        #region Data Loaders
        /// <summary>
        /// Declared async void, so callers cannot await it and see its results only through the
        /// property setters it calls. Exceptions raised inside the try are logged and alerted, not
        /// thrown to the caller.
        /// </summary>
        public async void LoadData()
        {
            // A call made while a load is in progress returns at once, so two loads never
            // interleave their writes to Data and the phone lists.
            if (IsPageSearching)
                return;

            try
            {
                IsPageSearching = true;

                // The sample office phone string separates numbers with ';' and the ship string
                // with '; '. Both strings are passed unchanged to PhoneHelper.PhoneToList.
                if (AppHelper.IsDemoApp)
                {
                    Data = new CustomerDetailsAddressesOutputModel
                    {
                        charAddr = "1, SAMPLE STREET,",
                        charAddr1 = "SAMPLE GARDEN",
                        charAddr2 = "",
                        charPostCode = "10000",
                        varCity = "SAMPLE CITY",
                        varBillStateNm = "WILAYAH PERSEKUTUAN",
                        varBillCountryNm = "MALAYSIA",
                        varOfficePhone = "+603-5550 0101;+603-5550 0102;+603-5550 0103",
                        varOfficeFax = "+603-5550 0199",

                        charShipAddr1 = "1, SAMPLE STREET,",
                        charShipAddr2 = "SAMPLE GARDEN",
                        charShipAddr3 = "",
                        charShipPostCode = "10000",
                        varShipCity = "SAMPLE CITY",
                        varShipStateNm = "WILAYAH PERSEKUTUAN",
                        varShipCountryNm = "MALAYSIA",
                        varShipPhone = "+603-5550 0101; +603-5550 0102; +603-5550 0103",
                        varShipFax = "+603-5550 0199"
                    };

                    // The lists are built only after Data is assigned because they read their
                    // source strings from it.
                    OfficePhoneList = new ObservableCollection<string>(PhoneHelper.PhoneToList(Data.varOfficePhone));
                    ShipPhoneList = new ObservableCollection<string>(PhoneHelper.PhoneToList(Data.varShipPhone));
                }
                else
                {
                    if (AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer)
                    {
                        var result = await GetOfflineCustomerAddressesInfoAsync();

                        Data = result;

                        OfficePhoneList = new ObservableCollection<string>(PhoneHelper.PhoneToList(Data.varOfficePhone));
                        ShipPhoneList = new ObservableCollection<string>(PhoneHelper.PhoneToList(Data.varShipPhone));
                    }
                    else
                    {
                        var result = await ApiHelper.GetAsync<CustomerDetailsAddressesOutputModel>(
                            $"api/v1.0/Customer/GetCustomerDetailsAddresses/{CustID}");

                        Data = result;

                        OfficePhoneList = new ObservableCollection<string>(PhoneHelper.PhoneToList(Data.varOfficePhone));
                        ShipPhoneList = new ObservableCollection<string>(PhoneHelper.PhoneToList(Data.varShipPhone));
                    }
                }
            }
            catch (System.TimeoutException exT)
            {
                ErrorHelper.LogAndAlert(exT.Message, exT);
            }
            catch (System.Exception ex)
            {
                ErrorHelper.LogAndAlert("Failed to load customer addresses.", ex);
            }
            finally
            {
                // Runs after success and failure alike, so a failed load does not leave later
                // LoadData calls returning early.
                IsPageSearching = false;
            }
        }
        #endregion

        #region Command handling

        private void OnCallCustomerCommand(string phoneNumber)
        {
            PhoneHelper.DialNumber(phoneNumber);
        }

        /// <summary>
        /// Protected virtual so a subclass can supply the offline record another way. The LEFT
        /// JOINs keep the customer row even when its billing or shipping state or country has no
        /// match, and IFNULL shows '-' for those names. The ? placeholder is bound to CustID.
        /// Returns the first row, or null when the query gives null or no rows.
        /// </summary>
        protected virtual async Task<CustomerDetailsAddressesOutputModel> GetOfflineCustomerAddressesInfoAsync()
        {
            var result = await OfflineDataHelper.SharedOfflineQueryAsync<CustomerDetailsAddressesOutputModel>(
                $@"SELECT
        charAddr
        , charAddr1
        , charAddr2
        , charPostCode
        , varCity
        , IFNULL(bs.varStateNm, '-') AS varBillStateNm
        , IFNULL(bc.varCountryNm, '-') AS varBillCountryNm
        , varOfficePhone
        , varOfficeFax
        , charShipAddr1
        , charShipAddr2
        , charShipAddr3
        , charShipPostCode
        , varShipCity
        , IFNULL(ss.varStateNm, '-') AS varShipStateNm
        , IFNULL(sc.varCountryNm, '-') AS varShipCountryNm
        , varShipPhone 
        , varShipFax 
FROM mvwSal_CustomerForOfflineTbl c
LEFT JOIN Adm_StateTbl bs ON c.intStateID = bs.intStateID
LEFT JOIN Adm_CountryTbl bc ON c.intCountryID = bc.intCountryID
LEFT JOIN Adm_StateTbl ss ON c.intShipStateID = ss.intStateID
LEFT JOIN Adm_CountryTbl sc ON c.intShipCountryID = sc.intCountryID
" +
                @"WHERE c.intCustID = ? ", CustID);

            if (result != null && result.Count > 0)
            {
                return result.FirstOrDefault();
            }

            return null;
        }
        #endregion
    }
}
