/*
 * View model for the items tab of a delivery order. It provides edit, delete and duplicate
 * commands for rows of ParentVM.Items. Edit and duplicate copy the chosen row into a
 * CartItemModel, keep the source row in a field and open a popup. They then wait for the popup's
 * IsItemUpdated notification through PropertyChanged. Edit writes the popup's result back into the
 * same row object. Duplicate appends an independent copy with zeroed keys. Delete removes the row
 * after confirmation. Every path then calls ParentVM.CalculateTrxTotal, so the parent view model
 * must be set before any command runs. Each command sets the busy flag and refreshes all three
 * commands' enabled state around its work.
 */
using System;
using System.Windows.Input;
using Daltelor.JALDARA.APIModels;
using Daltelor.MCore.Helpers;
using Daltelor.MCore.ViewModels;
using Xamarin.Forms;
using Xamarin.Essentials;
using Daltelor.APSMobile.Portable.Helper;
using Daltelor.MCore.Interfaces;
using Daltelor.APSMobile.Portable.Enumerations;
using Rg.Plugins.Popup.Services;
using Newtonsoft.Json;
using Daltelor.JALDARA.APIModels.OutputModels;

namespace Daltelor.APSMobile.Portable.ViewModels
{
    public partial class DeliveryOrderDetailsItemsContentViewModel : PageViewModelBase
    {
        #region Constructor
        public DeliveryOrderDetailsItemsContentViewModel()
        {
            InitCommands();
        }

        /// <summary>
        /// Called from the constructor. All three commands share the base CanExecute, which is
        /// re-queried whenever a handler refreshes them.
        /// </summary>
        protected override void InitCommands()
        {
            EditItemCommand = new Command<DeliveryOrderItemOutputModel>(OnEditItemCommand, CanExecute);
            DeleteItemCommand = new Command<DeliveryOrderItemOutputModel>(OnDeleteItemCommand, CanExecute);
            DuplicateItemCommand = new Command<DeliveryOrderItemOutputModel>(OnDuplicateItemCommand, CanExecute);
        }
        #endregion

        #region Private Variables
        /// <summary>
        /// Compared with DeviceDisplay.MainDisplayInfo.Width, which is measured in pixels.
        /// </summary>
        private const int TABLET_WIDTH = 1200;
        /// <summary>
        /// Source row of the current duplicate. It is read when the popup raises IsItemUpdated and
        /// is replaced by the next duplicate command.
        /// </summary>
        private DeliveryOrderItemOutputModel duplicate_item;
        /// <summary>
        /// Holds the list row itself, not a copy, so the assignments in updateItem_PropertyChanged
        /// change the row that is already in ParentVM.Items.
        /// </summary>
        private DeliveryOrderItemOutputModel itemToEdit;
        private DeliveryOrderDetailsPageViewModel _parentVM;
        #endregion

        #region Public Property

        /// <summary>
        /// Example: a 1080-pixel-wide display gives 130, and a 1536-pixel-wide one gives 170.
        /// </summary>
        public int ListView2ndColumnWidth => (DeviceDisplay.MainDisplayInfo.Width >= TABLET_WIDTH) ? 170 : 130;
        public ICommand EditItemCommand { get; private set; }
        public ICommand DeleteItemCommand { get; private set; }
        public ICommand DuplicateItemCommand { get; private set; }

        public DeliveryOrderDetailsPageViewModel ParentVM
        {
            get
            {
                return _parentVM;
            }
            set
            {
                SetProperty(ref _parentVM, value);
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Does nothing unless the parent page is in Add or Edit status. Any failure shows only a
        /// toast, without logging the exception.
        /// </summary>
        protected async void OnEditItemCommand(DeliveryOrderItemOutputModel mdlselected)
        {
            IToastMessageService toast = DependencyService.Get<IToastMessageService>(DependencyFetchTarget.GlobalInstance);
            try
            {
                if (ParentVM.PageStatus == TrxStatus.Add || ParentVM.PageStatus == TrxStatus.Edit)
                {

                    IsPageBusy = true;
                    CommandHelper.RefreshCommandCanExecute(new ICommand[] { EditItemCommand, DeleteItemCommand, DuplicateItemCommand });
                    itemToEdit = mdlselected;
                    // The popup edits this copy, so the row changes only when the popup reports an
                    // update. GST rate and group are not copied on this path.
                    CartItemModel mdl = new CartItemModel()
                    {
                        intInvID = mdlselected.intInvID,
                        charItemCode = mdlselected.charItemCode,
                        charAssemblyType = mdlselected.charAssemblyType,
                        varDesc = mdlselected.varDesc,
                        varModel = mdlselected.varModel,
                        varBrandNm = mdlselected.varBrandNm,
                        decUnitPrice = mdlselected.decUnitPrice,
                        decDiscPercent1 = mdlselected.decDiscPercent1,
                        decDiscPercent2 = mdlselected.decDiscPercent2,
                        decOrderQty = mdlselected.decOrderQty,
                        intGrpID = mdlselected.intGrpID,
                        intBrandID = mdlselected.intBrandID,
                        intItemTypeID = mdlselected.intItemTypeID,
                        decMinimumSP = mdlselected.decMinimumSP,
                        decRecommendedPrice = mdlselected.decRecommendedPrice,
                        decAvgCost = mdlselected.decAvgCost,
                        decCost = mdlselected.decCost
                    };

                    var page = DependencyService.Get<INavigationService>().CreatePage(typeof(EditItemPageViewModel)) as Rg.Plugins.Popup.Pages.PopupPage;
                    EditItemPageViewModel vm = page.BindingContext as EditItemPageViewModel;

                    if (vm != null)
                    {
                        // Subscribing before Item is assigned means any notification raised by
                        // that assignment also reaches the handler, which ignores everything
                        // except IsItemUpdated.
                        vm.PropertyChanged += updateItem_PropertyChanged;
                        vm.Item = mdl;
                    }
                    await PopupNavigation.Instance.PushAsync(page, true);

                }
            }
            catch (Exception)
            {
                toast.LongAlert("Failed to show Item Edit Page.");
            }
            finally
            {
                IsPageBusy = false;
                CommandHelper.RefreshCommandCanExecute(new ICommand[] { EditItemCommand, DeleteItemCommand, DuplicateItemCommand });
            }
        }

        /// <summary>
        /// Unlike edit, this is not limited to Add or Edit page status.
        /// </summary>
        private async void OnDuplicateItemCommand(DeliveryOrderItemOutputModel selectedMdl)
        {
            try
            {
                IsPageBusy = true;
                CommandHelper.RefreshCommandCanExecute(new ICommand[] { EditItemCommand, DeleteItemCommand, DuplicateItemCommand });
                duplicate_item = selectedMdl;
                // This copy carries GST rate and group but no description, model or brand name.
                // Those fields come from the serialized source row when the duplicate is built.
                CartItemModel mdl = new CartItemModel()
                {
                    intInvID = selectedMdl.intInvID,
                    charItemCode = selectedMdl.charItemCode,
                    decOrderQty = selectedMdl.decOrderQty,
                    decUnitPrice = selectedMdl.decUnitPrice,
                    decDiscPercent1 = selectedMdl.decDiscPercent1,
                    decDiscPercent2 = selectedMdl.decDiscPercent2,
                    decGSTRate = selectedMdl.decGSTRate,
                    intGSTGrpID = selectedMdl.intGSTGrpID,
                    intGrpID = selectedMdl.intGrpID,
                    intBrandID = selectedMdl.intBrandID,
                    intItemTypeID = selectedMdl.intItemTypeID,
                    decMinimumSP = selectedMdl.decMinimumSP,
                    decRecommendedPrice = selectedMdl.decRecommendedPrice,
                    decAvgCost = selectedMdl.decAvgCost,
                    decCost = selectedMdl.decCost
                };

                var page = DependencyService.Get<INavigationService>().CreatePage(typeof(DuplicateItemPageViewModel)) as Rg.Plugins.Popup.Pages.PopupPage;
                DuplicateItemPageViewModel vm = page.BindingContext as DuplicateItemPageViewModel;

                if (vm != null)
                {
                    vm.PropertyChanged += DuplicateItem_PropertyChanged;
                    vm.Item = mdl;
                }
                await PopupNavigation.Instance.PushAsync(page, true);
            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert(ex);
            }
            finally
            {
                IsPageBusy = false;
                CommandHelper.RefreshCommandCanExecute(new ICommand[] { EditItemCommand, DeleteItemCommand, DuplicateItemCommand });
            }
        }

        private void DuplicateItem_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(DuplicateItemPageViewModel.IsItemUpdated))
            {
                // The sender is cast directly because this handler is only attached to a
                // DuplicateItemPageViewModel.
                DuplicateItemPageViewModel vm = (DuplicateItemPageViewModel)sender;
                try
                {
                    // This is to pass by value instead of value reference
                    DeliveryOrderItemOutputModel newItemMdl = JsonConvert.DeserializeObject<DeliveryOrderItemOutputModel>(JsonConvert.SerializeObject(duplicate_item));
                    // Both keys are zeroed, so the new row carries neither the detail number nor
                    // the order number of the row it was copied from.
                    newItemMdl.intDODetailsNo = 0;
                    newItemMdl.intDONo = 0;
                    // Price, quantity, discounts, GST and cost fields come from the popup's edited
                    // Item and overwrite the copied values. Every other field keeps the source
                    // row's value.
                    newItemMdl.decUnitPrice = vm.Item.decUnitPrice;
                    newItemMdl.decOrderQty = vm.Item.decOrderQty;
                    newItemMdl.decDiscPercent1 = vm.Item.decDiscPercent1;
                    newItemMdl.decDiscPercent2 = vm.Item.decDiscPercent2;
                    newItemMdl.decGSTRate = vm.Item.decGSTRate;
                    newItemMdl.intGSTGrpID = vm.Item.intGSTGrpID;
                    newItemMdl.intGrpID = vm.Item.intGrpID;
                    newItemMdl.intBrandID = vm.Item.intBrandID;
                    newItemMdl.intItemTypeID = vm.Item.intItemTypeID;
                    newItemMdl.decMinimumSP = vm.Item.decMinimumSP;
                    newItemMdl.decRecommendedPrice = vm.Item.decRecommendedPrice;
                    newItemMdl.decAvgCost = vm.Item.decAvgCost;
                    newItemMdl.decCost = vm.Item.decCost;

                    // Appended at the end of the list. The source row is left unchanged.
                    ParentVM.Items.Add(newItemMdl);
                }
                catch (Exception ex)
                {
                    ErrorHelper.LogAndAlert(ex);
                }
                // Runs outside the try, so totals are recalculated even if building the copy
                // failed.
                ParentVM.CalculateTrxTotal();
            }
        }

        /// <summary>
        /// The item is removed only if the user confirms. The total is recalculated either way.
        /// </summary>
        protected async void OnDeleteItemCommand(DeliveryOrderItemOutputModel item)
        {
            try
            {
                IsPageBusy = true;
                CommandHelper.RefreshCommandCanExecute(new ICommand[] { EditItemCommand, DeleteItemCommand, DuplicateItemCommand });
                bool confirmed = await Application.Current.MainPage.DisplayAlert("Delete item", "Proceed to delete item?", "OK", "Cancel");
                // Remove uses the list's equality check on the passed item. An item that is not
                // found leaves the list unchanged.
                if (confirmed) { ParentVM.Items.Remove(item); }

                ParentVM.CalculateTrxTotal();
            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert("Failed to remove item.", ex);
            }
            finally
            {
                IsPageBusy = false;
                CommandHelper.RefreshCommandCanExecute(new ICommand[] { EditItemCommand, DeleteItemCommand, DuplicateItemCommand });
            }
        }

        /// <summary>
        /// The edit popup's result is read from Data, not Item. Each field is written onto the list
        /// row held in itemToEdit.
        /// </summary>
        private void updateItem_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(EditItemPageViewModel.IsItemUpdated))
            {
                try
                {
                    EditItemPageViewModel vm = sender as EditItemPageViewModel;
                    if (vm != null)
                    {
                        itemToEdit.intInvID = vm.Data.intInvID;
                        itemToEdit.charItemCode = vm.Data.charItemCode;
                        itemToEdit.charAssemblyType = vm.Data.charAssemblyType;
                        itemToEdit.varDesc = vm.Data.varDesc;
                        itemToEdit.varModel = vm.Data.varModel;
                        itemToEdit.varBrandNm = vm.Data.varBrandNm;
                        itemToEdit.decUnitPrice = vm.Data.decUnitPrice;
                        itemToEdit.decDiscPercent1 = vm.Data.decDiscPercent1;
                        itemToEdit.decDiscPercent2 = vm.Data.decDiscPercent2;
                        itemToEdit.decOrderQty = vm.Data.decOrderQty;
                        itemToEdit.intGrpID = vm.Data.intGrpID;
                        itemToEdit.intBrandID = vm.Data.intBrandID;
                        itemToEdit.intItemTypeID = vm.Data.intItemTypeID;
                        itemToEdit.decMinimumSP = vm.Data.decMinimumSP;
                        itemToEdit.decRecommendedPrice = vm.Data.decRecommendedPrice;
                        itemToEdit.decAvgCost = vm.Data.decAvgCost;
                        itemToEdit.decCost = vm.Data.decCost;
                    }
                }
                catch (Exception ex)
                {
                    ErrorHelper.LogAndAlert(ex);
                }
                // Recalculated after the in-place update, because price, quantity or discounts may
                // have changed.
                ParentVM.CalculateTrxTotal();
            }
        }
        #endregion
    }
}
