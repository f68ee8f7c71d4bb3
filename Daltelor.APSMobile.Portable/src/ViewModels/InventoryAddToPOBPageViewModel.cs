/*
 * Backs a popup that adds a chosen quantity of one inventory item to the PO basket. Assigning Item
 * writes its intInvID and a quantity of 1 into Data. The plus and minus commands adjust
 * Data.decQty, and OnAddCommand asks for confirmation before posting Data to the API.
 */
using System;
using System.Windows.Input;
using Daltelor.JALDARA.APIModels;
using Daltelor.JALDARA.APIModels.InputModels;
using Daltelor.JALDARA.APIModels.OutputModels;
using Daltelor.MCore.Helpers;
using Daltelor.MCore.Interfaces;
using Daltelor.MCore.ViewModels;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable.ViewModels
{
    public class InventoryAddToPOBPageViewModel : PageViewModelBase
    {
        private AddItemToPOBInputModel _data = new AddItemToPOBInputModel();
        private InventoryListingOutputModel _item;

        public InventoryAddToPOBPageViewModel() : base()
        {
            // Init commands
            InitCommands();
        }

        public ICommand MinusQtyCommand { get; private set; }
        public ICommand PlusQtyCommand { get; private set; }
        public ICommand CancelCommand { get; private set; }
        public ICommand AddCommand { get; private set; }
        public AddItemToPOBInputModel Data { get => _data; set => SetProperty(ref _data, value); }

        /// <summary>
        /// The setter dereferences value, so it must not be null. It changes fields on the existing
        /// Data object instead of replacing it, so bindings to Data stay attached.
        /// </summary>
        public InventoryListingOutputModel Item
        {
            get => _item; set
            {
                SetProperty(ref _item, value);
                SubTitle = value.charItemCode;
                Data.intInvID = value.intInvID;
                Data.decQty = 1;
            }
        }

        private void InitCommands()
        {
            MinusQtyCommand = new Command(OnMinusQtyCommand);
            PlusQtyCommand = new Command(OnPlusQtyCommand);
            AddCommand = new Command(OnAddCommand);
        }

        public virtual void LoadData()
        {
        }

        private void OnPlusQtyCommand()
        {
            Data.decQty += 1;
        }

        private void OnMinusQtyCommand()
        {
            // The quantity stays at 1 or more; 1 is left unchanged.
            if (Data.decQty > 1)
            {
                Data.decQty -= 1;
            }
        }

        /// <summary>
        /// Async void, so errors from the post are caught here. In demo mode the popup closes with
        /// no API call. On an offline server the method returns without posting or closing the
        /// popup.
        /// </summary>
        private async void OnAddCommand()
        {
            // Don't API call if it's Demo App
            if (AppHelper.IsDemoApp)
            {
                await PopupNavigation.Instance.PopAsync(true);
                return;
            }

            if (AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer)
            {
                return;
            }

            // The quantity is shown with two decimals, so 3 appears as "3.00 x" followed by the
            // item code.
            bool Confirm = await Application.Current.MainPage.DisplayAlert("Confirmation", $"Are you sure to add {Data.decQty:N2} x {SubTitle} to POB?", "Confirm", "Cancel");
            if (Confirm)
            {
                try
                {
                    // Add POB Item
                    await ApiHelper.PostAsync<AddItemToPOBInputModel>("api/v1.0/Inventory/AddItemToPOB", Data);

                    // The popup closes before the toast appears. If the post throws, the popup
                    // stays open and an alert is shown instead.
                    await PopupNavigation.Instance.PopAsync(true);
                    DependencyService.Get<IToastMessageService>().LongAlert("Added to PO Basket successfully.");
                }
                catch (Exception ex)
                {
                    ErrorHelper.LogAndAlert("Failed to add item into PO Basket.", ex);
                }
            }
        }

        protected override async void OnBackCommand()
        {
            await PopupNavigation.Instance.PopAsync(true);
        }
    }
}
