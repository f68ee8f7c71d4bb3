/*
 * Backs the items tab of the cash-sales details screen, where the user edits, duplicates or
 * deletes line items in ParentVM.Items. Edit and duplicate open a popup with a CartItemModel copy
 * of the row. A PropertyChanged callback then writes the popup's values back, using the row held
 * in itemToEdit or duplicate_item. Every command marks the page busy and refreshes all three
 * commands' CanExecute while it runs. Each change ends with ParentVM.CalculateTrxTotal so the sale
 * totals follow the list.
 */
using MCore = Daltelor.MCore;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Daltelor.MCore.ViewModels;
using Daltelor.JALDARA.APIModels.InputModels;
using Daltelor.MCore.Enumerations;
using Daltelor.MCore.Helpers;
using Daltelor.Core.APIModels.OutputModels;
using Daltelor.JALDARA.APIModels.OutputModels;
using System.Collections.Generic;
using Daltelor.MCore.Interfaces;
using Newtonsoft.Json;
using System.ComponentModel;
using Daltelor.JALDARA.APIModels;
using System.Windows.Input;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Daltelor.APSMobile.Portable.Helper;
using Daltelor.APSMobile.Portable.Enumerations;
using AModels = Daltelor.JALDARA.APIModels;
using ComboBoxModel = Daltelor.Core.APIModels.OutputModels.ComboBoxOutputModel;

namespace Daltelor.APSMobile.Portable.ViewModels
{
    public class CashSalesDetailsItemsContentViewModel : PageViewModelBase
    {
        #region Fields
        /// <summary>
        /// Display width in pixels, as reported by MainDisplayInfo, at or above which the wider
        /// column layout is used.
        /// </summary>
        private const int TABLET_WIDTH = 1200;

        /* Get Current Item When Edit Button Clicked */
        CashSalesItemOutputModel itemToEdit;
        /// <summary>
        /// itemToEdit and duplicate_item each hold the row that the last opened popup was built
        /// from. Only one is kept per action, so the callback writes to the row most recently
        /// opened.
        /// </summary>
        CashSalesItemOutputModel duplicate_item;
        #endregion

        #region Commands
        public ICommand EditItemCommand { get; private set; }
        public ICommand DeleteItemCommand { get; private set; }
        public ICommand DuplicateItemCommand { get; private set; }
        #endregion

        /// <summary>
        /// Example: a 1080-pixel-wide display gets 130 and a 1200-pixel one gets 170.
        /// </summary>
        public int ListView2ndColumnWidth
        {
            get
            {
                if (DeviceDisplay.MainDisplayInfo.Width >= TABLET_WIDTH)// Checking Current Device is Tablet
                {
                    return 170;
                }
                else
                {
                    return 130;
                }
            }
        }

        #region Properties
        CashSalesDetailsPageViewModel _parentVM;
        /// <summary>
        /// The shared page model that owns Items, PageStatus and CalculateTrxTotal, which all three
        /// commands depend on.
        /// </summary>
        public CashSalesDetailsPageViewModel ParentVM { get => _parentVM; set => SetProperty(ref _parentVM, value); }
        #endregion

        public CashSalesDetailsItemsContentViewModel()
        {
            InitCommands();
        }

        private void InitCommands()
        {
            // All three commands take the tapped CashSalesItemOutputModel row as their parameter.
            EditItemCommand = new Command<CashSalesItemOutputModel>(OnEditItemCommand, CanExecute);
            DeleteItemCommand = new Command<CashSalesItemOutputModel>(OnDeleteItemCommand, CanExecute);
            DuplicateItemCommand = new Command<CashSalesItemOutputModel>(OnDuplicateItemCommand, CanExecute);
        }

        #region Command Related

        /// <summary>
        /// Opens the edit popup only while the page is in Add or Edit status. In any other status
        /// it does nothing apart from the finally block.
        /// </summary>
        protected async void OnEditItemCommand(CashSalesItemOutputModel mdlselected)
        {
            try
            {
                if (ParentVM.PageStatus == TrxStatus.Add || ParentVM.PageStatus == TrxStatus.Edit)
                {
                    IsPageBusy = true;
                    CommandHelper.RefreshCommandCanExecute(new ICommand[] { EditItemCommand, DeleteItemCommand, DuplicateItemCommand });

                    // Keeps a reference to the list row itself, so the callback changes that row
                    // in place rather than adding a new one.
                    itemToEdit = mdlselected;
                    // The popup works on this copy, so cancelling the popup leaves the row
                    // untouched.
                    CartItemModel thisItem = new CartItemModel()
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
                    if (page.BindingContext is EditItemPageViewModel vm)
                    {
                        // Subscribing before assigning Item means any change the popup raises
                        // during setup already reaches the callback.
                        vm.PropertyChanged += updateItem_PropertyChanged;
                        vm.Item = thisItem;
                    }

                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(page, true);
                }

            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert("Failed to load Edit Item Page.", ex);
                return;
            }
            finally
            {
                // Clears the busy flag for both the taken and the skipped branch.
                IsPageBusy = false;
                CommandHelper.RefreshCommandCanExecute(new ICommand[] { EditItemCommand, DeleteItemCommand, DuplicateItemCommand});
            }
        }

        /// <summary>
        /// Reacts only to IsItemUpdated from the edit popup, then copies each edited field from
        /// vm.Data back onto itemToEdit.
        /// </summary>
        private void updateItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsItemUpdated")
            {
                try
                {
                    if (sender is EditItemPageViewModel vm)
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

                // Totals are recalculated even when copying the fields failed, so they reflect
                // whatever state the row ended in.
                ParentVM.CalculateTrxTotal();
            }
        }

        /// <summary>
        /// Builds a CartItemModel from the tapped row and opens the duplicate popup on it. The row
        /// is kept in duplicate_item so the callback can clone it later.
        /// </summary>
        private async void OnDuplicateItemCommand(CashSalesItemOutputModel selectedMdl)
        {
            try
            {
                IsPageBusy = true;
                CommandHelper.RefreshCommandCanExecute(new ICommand[] { EditItemCommand, DeleteItemCommand, DuplicateItemCommand });

                var nav = DependencyService.Get<INavigationService>();

                // Get Item Detail
                duplicate_item = selectedMdl;


                // Clone Model
                CartItemModel newItem = new CartItemModel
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

                // The copy handed to the popup leaves out description, model and brand. The clone
                // gets those from duplicate_item through the JSON copy instead.
                var page = DependencyService.Get<INavigationService>().CreatePage(typeof(DuplicateItemPageViewModel)) as Rg.Plugins.Popup.Pages.PopupPage;
                if (page.BindingContext is DuplicateItemPageViewModel vm)
                {
                    vm.PropertyChanged += DuplicateItem_PropertyChanged;
                    vm.Item = newItem;
                }
                await PopupNavigation.Instance.PushAsync(page, true);
            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert(ex);
                return;
            }
            finally
            {
                IsPageBusy = false;
                CommandHelper.RefreshCommandCanExecute(new ICommand[] { EditItemCommand, DeleteItemCommand, DuplicateItemCommand });
            }
        }

        /// <summary>
        /// On IsItemUpdated it deep-copies duplicate_item through a JSON serialize and deserialize
        /// round trip. The popup's pricing, quantity, discount, GST and group values then replace
        /// the copied ones, and the result is appended as a new row.
        /// </summary>
        private void DuplicateItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsItemUpdated")
            {
                // A direct cast: this handler is only subscribed to DuplicateItemPageViewModel
                // instances in OnDuplicateItemCommand.
                DuplicateItemPageViewModel senderVM = (DuplicateItemPageViewModel)sender;

                try
                {
                    //Create cloned object; I used the json object clone.
                    CashSalesItemOutputModel clonedItem = JsonConvert.DeserializeObject<CashSalesItemOutputModel>(JsonConvert.SerializeObject(duplicate_item));

                    //Set cloned object's unique property:
                    clonedItem.intCSDetailsNo = 0;
                    // With both numbers zeroed, the clone does not carry the original row's detail
                    // number or sale number.
                    clonedItem.intCSNo = 0;

                    // The values the user set in the popup replace the copied ones, while every
                    // other field keeps the original row's value.
                    clonedItem.decUnitPrice = senderVM.Item.decUnitPrice;
                    clonedItem.decOrderQty = senderVM.Item.decOrderQty;
                    clonedItem.decDiscPercent1 = senderVM.Item.decDiscPercent1;
                    clonedItem.decDiscPercent2 = senderVM.Item.decDiscPercent2;
                    clonedItem.decGSTRate = senderVM.Item.decGSTRate ;
                    clonedItem.intGSTGrpID = senderVM.Item.intGSTGrpID;
                    clonedItem.intGrpID = senderVM.Item.intGrpID;
                    clonedItem.intBrandID = senderVM.Item.intBrandID;
                    clonedItem.intItemTypeID = senderVM.Item.intItemTypeID;
                    clonedItem.decMinimumSP = senderVM.Item.decMinimumSP;
                    clonedItem.decRecommendedPrice = senderVM.Item.decRecommendedPrice;
                    clonedItem.decAvgCost = senderVM.Item.decAvgCost;
                    clonedItem.decCost = senderVM.Item.decCost;

                    // Add new record
                    ParentVM.Items.Add(clonedItem);
                }
                catch (Exception ex)
                {
                    ErrorHelper.LogAndAlert(ex);
                }

                // Runs even if cloning failed, so totals always match the current item list.
                ParentVM.CalculateTrxTotal();
            }
        }

        /// <summary>
        /// Asks for confirmation first and removes the row only on OK.
        /// </summary>
        protected async void OnDeleteItemCommand(CashSalesItemOutputModel item)
        {
            try
            {
                IsPageBusy = true;
                CommandHelper.RefreshCommandCanExecute(new ICommand[] { EditItemCommand, DeleteItemCommand, DuplicateItemCommand });

                if (await Application.Current.MainPage.DisplayAlert("Delete item", "Proceed to delete item?", "OK", "Cancel"))
                {
                    ParentVM.Items.Remove(item);
                } // else do nth

                // Recalculates totals whether or not the user confirmed, so a cancel leaves the
                // totals as they were.
                ParentVM.CalculateTrxTotal();
            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert("Failed to remove item.", ex);
                return;
            }
            finally
            {
                IsPageBusy = false;
                CommandHelper.RefreshCommandCanExecute(new ICommand[] { EditItemCommand, DeleteItemCommand, DuplicateItemCommand });
            }
        }
        #endregion
    }
}
