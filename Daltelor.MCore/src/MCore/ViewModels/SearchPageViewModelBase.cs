/*
 * Extends the page view model with a search bar and barcode scanning. It holds the search text and
 * visibility flags, and it wires search, clear, completion, cancel and scan commands to handlers.
 * Scanning fills SearchText from a ZXing scan and then runs the same overridable search handler a
 * subclass provides.
 */
using System;
using System.Windows.Input;
using Daltelor.MCore.Interfaces;
using Xamarin.Forms;

namespace Daltelor.MCore.ViewModels
{
    public abstract class SearchPageViewModelBase : PageViewModelBase
    {
        #region Fields
        /// <summary>
        /// Starts empty rather than null, so bindings and string operations on SearchText see a
        /// non-null value from the start.
        /// </summary>
        private string _searchText = string.Empty;
        bool _isSearchVisible;
        bool _isScanBarcodeVisible;
        #endregion
        #region Properties

        public virtual bool IsSearchVisible
        {
            get { return _isSearchVisible; }
            set { this.SetProperty(ref _isSearchVisible, value); }
        }

        public virtual bool IsScanBarcodeVisible
        {
            get { return _isScanBarcodeVisible; }
            set { this.SetProperty(ref _isScanBarcodeVisible, value); }
        }
        public string SearchText
        {
            get { return _searchText; }
            set { this.SetProperty(ref _searchText, value); }
        }

        public ICommand SearchCommand { get; private set; }

        public ICommand ClearSearchCommand { get; private set; }

        public ICommand SearchbarCompletedCommand { get; private set; }
        public ICommand CancelCommand { get; private set; }

        public ICommand ScanBarcodeCommand { get; private set; }

        #endregion

        #region Constructors

        public SearchPageViewModelBase()
        {
            SearchCommand = new Command(OnSearchCommand);
            ClearSearchCommand = new Command(OnClearSearchCommand);
            SearchbarCompletedCommand = new Command(OnSearchbarCompletedCommand);
            CancelCommand = new Command(OnCancelCommand);

            ScanBarcodeCommand = new Command(OnScanBarcodeCommand);
            _searchText = string.Empty;
        }
        #endregion

        #region Methods

        protected virtual void OnSearchCommand()
        {
        }

        protected virtual void OnClearSearchCommand()
        {
            // Clearing raises PropertyChanged only if the text was not already empty.
            this.SearchText = "";
        }

        protected virtual void OnSearchbarCompletedCommand()
        {
        }
        void OnCancelCommand()
        {
        }

        /// <summary>
        /// Async void so that it can back a Command. The try block covers the scanner call, and any
        /// exception is shown as a long toast message.
        /// </summary>
        async void OnScanBarcodeCommand()
        {
            // Set to true at the start of a scan.
            IsScanBarcodeVisible = true;

            IToastMessageService toast = DependencyService.Get<IToastMessageService>();

            try
            {
                var scan = new ZXing.Mobile.MobileBarcodeScanner();
                var result = await scan.Scan();
                // A null result means no barcode was returned; the search text is then left
                // unchanged and no search runs.
                if (result != null)
                {
                    // Only the text before the first newline is kept. For example, "ABC123\nextra"
                    // becomes "ABC123".
                    SearchText = result.Text.Split('\n')[0] ?? throw new Exception("Failed to scan");
                    // Runs the subclass's search as though the user had submitted the scanned
                    // text.
                    OnSearchCommand();
                }
            }
            catch (Exception ex)
            {
                toast.LongAlert(ex.Message);
                return;
            }
        }
        #endregion
    }
}
