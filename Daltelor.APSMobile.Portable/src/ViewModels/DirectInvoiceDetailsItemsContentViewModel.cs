/*
 * Backs the items tab of a direct invoice details page, whose rows live in ParentVM.Items. Edit
 * and duplicate each copy the tapped row into a CartItemModel, open a popup on that copy and
 * remember the row in a field. When the popup's view model raises IsItemUpdated, a handler either
 * writes the values back into the remembered row or adds a new row built from it. Delete asks for
 * confirmation and then removes the row. Each change to a row or to the list is followed by
 * ParentVM.CalculateTrxTotal, and the three commands refresh their CanExecute together.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using System.Collections.Generic;

using Daltelor.MCore.Helpers;
using Daltelor.MCore.ViewModels;
using Daltelor.APSMobile.Portable.Helper;
using Daltelor.JALDARA.APIModels;
using Daltelor.JALDARA.APIModels.OutputModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Daltelor.MCore.Interfaces;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using Rg.Plugins.Popup.Pages;

namespace Daltelor.APSMobile.Portable.ViewModels
{
    public partial class DirectInvoiceDetailsItemsContentViewModel : PageViewModelBase
    {
        #region - Private -
        /// <summary>
        /// Display width, in pixels, at or above which the wider column is used.
        /// </summary>
        private const int TABLET_WIDTH = 1200;
        /// <summary>
        /// Row chosen by the latest edit. updateItem_PropertyChanged writes the popup's values into
        /// this same object, so the row changes in place and is not replaced. A second edit started
        /// before the first popup reports replaces this reference.
        /// </summary>
        private DirectInvoiceItemOutputModel itemToEdit;
        /// <summary>
        /// Row chosen by the latest duplicate; it is the template that the new row is copied from.
        /// </summary>
        private DirectInvoiceItemOutputModel duplicate_item;
        #endregion
        #region -- Public Properties --
        public ICommand DeleteItemCommand { get; private set; }
        public ICommand EditItemCommand { get; private set; }
        public ICommand DuplicateItemCommand { get; private set; }
        /// <summary>
        /// Example: a display 1080 pixels wide gets 130, and one 1536 pixels wide gets 170. The
        /// value is computed on each get and never raises a change notification.
        /// </summary>
        public int ListView2ndColumnWidth
        {
            get
            {

                if (DeviceDisplay.MainDisplayInfo.Width >= TABLET_WIDTH)
                {
                    return 170;
                }
                else
                {
                    return 130;
                }
            }
        }

        private DirectInvoiceDetailsPageViewModel _parentVM;
        public DirectInvoiceDetailsPageViewModel ParentVM
        {
            get => _parentVM;
            set => SetProperty(ref _parentVM, value);
        }
        #endregion
        public DirectInvoiceDetailsItemsContentViewModel()
        {
            InitCommands();
        }

        /// <summary>
        /// All three commands share the base CanExecute and are always refreshed as a group, so
        /// they are enabled or disabled together.
        /// </summary>
        protected override void InitCommands()
        {
            EditItemCommand = new Command<DirectInvoiceItemOutputModel>(OnEditItemCommand, CanExecute);
            DeleteItemCommand = new Command<DirectInvoiceItemOutputModel>(OnDeleteItemCommand, CanExecute);
            DuplicateItemCommand = new Command<DirectInvoiceItemOutputModel>(OnDuplicateItemCommand, CanExecute);
        }

        #region -- Private Helpers --
        protected async void OnEditItemCommand(DirectInvoiceItemOutputModel mdlselected)
        {
            try
            {
                // Editing is allowed only while the parent invoice is being added or edited. In
                // any other status the command does nothing beyond its finally block.
                if (ParentVM.PageStatus == Enumerations.TrxStatus.Add || ParentVM.PageStatus == Enumerations.TrxStatus.Edit)
                {
                    this.IsPageBusy = true; CommandHelper.RefreshCommandCanExecute(EditItemCommand, DeleteItemCommand, DuplicateItemCommand);

                    this.itemToEdit = mdlselected;

                    // The popup works on this copy, so the row itself changes only when the popup
                    // reports IsItemUpdated. The GST rate and GST group are not sent, and the
                    // write-back does not touch them, so an edit keeps the row's existing GST
                    // values.
                    var item = new CartItemModel()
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
                        decCost = mdlselected.decCost,
                    };

                    var popup = DependencyService.Get<INavigationService>().CreatePage(typeof(EditItemPageViewModel)) as PopupPage;

                    if (popup.BindingContext is EditItemPageViewModel editItem)
                    {
                        // Each edit subscribes the handler to its own popup view model.
                        editItem.PropertyChanged += updateItem_PropertyChanged;
                        editItem.Item = item;
                    }

                    // The busy flag is cleared in finally once the push returns, while the popup
                    // may still be open.
                    await PopupNavigation.Instance.PushAsync(popup);
                }
            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert("Failed to load Edit Item Page.", ex);
            }
            finally
            {
                this.IsPageBusy = false; CommandHelper.RefreshCommandCanExecute(EditItemCommand, DeleteItemCommand, DuplicateItemCommand);
            }
        }

        protected async void OnDeleteItemCommand(DirectInvoiceItemOutputModel item)
        {
            try
            {
                this.IsPageBusy = true; CommandHelper.RefreshCommandCanExecute(EditItemCommand, DeleteItemCommand, DuplicateItemCommand);

                // Cancel leaves the list as it is, but the totals are still recalculated below.
                bool process = await Application.Current.MainPage.DisplayAlert("Delete item", "Proceed to delete item?", "OK", "Cancel");
                if (process == true)
                {
                    ParentVM.Items.Remove(item);
                }

                ParentVM.CalculateTrxTotal();
            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert("Failed to remove item.", ex);
            }
            finally
            {
                this.IsPageBusy = false; CommandHelper.RefreshCommandCanExecute(EditItemCommand, DeleteItemCommand, DuplicateItemCommand);
            }
        }

        private async void OnDuplicateItemCommand(DirectInvoiceItemOutputModel selectedMdl)
        {
            try
            {
                // Unlike edit, duplicate runs whatever ParentVM.PageStatus is.
                this.IsPageBusy = true; CommandHelper.RefreshCommandCanExecute(EditItemCommand, DeleteItemCommand, DuplicateItemCommand);

                this.duplicate_item = selectedMdl;
                // Unlike the edit copy, this one carries the GST rate and GST group. It omits
                // description, model, brand name and assembly type; those reach the new row from
                // the JSON copy of duplicate_item instead.
                var item = new CartItemModel()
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
                    decCost = selectedMdl.decCost,
                };

                var popup = DependencyService.Get<INavigationService>().CreatePage(typeof(DuplicateItemPageViewModel)) as PopupPage;
                if (popup.BindingContext is DuplicateItemPageViewModel duplicateItem)
                {
                    duplicateItem.PropertyChanged += DuplicateItem_PropertyChanged;
                    duplicateItem.Item = item;
                }

                await PopupNavigation.Instance.PushAsync(popup);
            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert(ex);
            }
            finally { this.IsPageBusy = false; CommandHelper.RefreshCommandCanExecute(EditItemCommand, DeleteItemCommand, DuplicateItemCommand); }
        }
        #endregion

        #region -- Events --
        private void updateItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only IsItemUpdated triggers the write-back. Values are read from the popup's Data,
            // not from the CartItemModel passed in as Item.
            if (e.PropertyName == nameof(EditItemPageViewModel.IsItemUpdated))
            {
                try
                {
                    if (sender is EditItemPageViewModel vm)
                    {
                        // Overwrites the same 17 fields that were sent to the popup, in place on
                        // the object the command received.
                        this.itemToEdit.intInvID = vm.Data.intInvID;
                        this.itemToEdit.charItemCode = vm.Data.charItemCode;
                        this.itemToEdit.charAssemblyType = vm.Data.charAssemblyType;
                        this.itemToEdit.varDesc = vm.Data.varDesc;
                        this.itemToEdit.varModel = vm.Data.varModel;
                        this.itemToEdit.varBrandNm = vm.Data.varBrandNm;
                        this.itemToEdit.decUnitPrice = vm.Data.decUnitPrice;
                        this.itemToEdit.decDiscPercent1 = vm.Data.decDiscPercent1;
                        this.itemToEdit.decDiscPercent2 = vm.Data.decDiscPercent2;
                        this.itemToEdit.decOrderQty = vm.Data.decOrderQty;
                        this.itemToEdit.intGrpID = vm.Data.intGrpID;
                        this.itemToEdit.intBrandID = vm.Data.intBrandID;
                        this.itemToEdit.intItemTypeID = vm.Data.intItemTypeID;
                        this.itemToEdit.decMinimumSP = vm.Data.decMinimumSP;
                        this.itemToEdit.decRecommendedPrice = vm.Data.decRecommendedPrice;
                        this.itemToEdit.decAvgCost = vm.Data.decAvgCost;
                        this.itemToEdit.decCost = vm.Data.decCost;
                    }
                }
                catch (Exception ex)
                {
                    ErrorHelper.LogAndAlert(ex);
                }

                // Runs even when the copy threw, so the totals reflect whichever fields were
                // written.
                ParentVM.CalculateTrxTotal();
            }
        }

        private void DuplicateItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(DuplicateItemPageViewModel.IsItemUpdated))
            {
                var duplicateItem = (DuplicateItemPageViewModel)sender;

                try
                {
                    // The JSON round trip gives a separate object holding the serialized values of
                    // the template row, so changing newItem never alters duplicate_item.
                    var newItem = (DirectInvoiceItemOutputModel)JsonConvert.DeserializeObject<DirectInvoiceItemOutputModel>(JsonConvert.SerializeObject(this.duplicate_item));

                    newItem.intDODetailsNo = 0; // Assiging 0 to indicate new item.
                    newItem.intDONo = 0; // Assiging 0 to indicate new item.
                    // The thirteen price, quantity, GST, grouping and cost fields come from the
                    // popup; everything else stays as copied from the template. Example: a
                    // template of qty 5 at 10.00 and a popup of qty 2 at 9.50 give a new row of
                    // qty 2 at 9.50 that keeps the template's description.
                    newItem.decUnitPrice = duplicateItem.Item.decUnitPrice;
                    newItem.decOrderQty = duplicateItem.Item.decOrderQty;
                    newItem.decDiscPercent1 = duplicateItem.Item.decDiscPercent1;
                    newItem.decDiscPercent2 = duplicateItem.Item.decDiscPercent2;
                    newItem.decGSTRate = duplicateItem.Item.decGSTRate;
                    newItem.intGSTGrpID = duplicateItem.Item.intGSTGrpID;
                    newItem.intGrpID = duplicateItem.Item.intGrpID;
                    newItem.intBrandID = duplicateItem.Item.intBrandID;
                    newItem.intItemTypeID = duplicateItem.Item.intItemTypeID;
                    newItem.decMinimumSP = duplicateItem.Item.decMinimumSP;
                    newItem.decRecommendedPrice = duplicateItem.Item.decRecommendedPrice;
                    newItem.decAvgCost = duplicateItem.Item.decAvgCost;
                    newItem.decCost = duplicateItem.Item.decCost;
                    // The new row is appended to the list, and the template row is left unchanged.
                    ParentVM.Items.Add(newItem);

                }
                catch (Exception ex)
                {
                    ErrorHelper.LogAndAlert(ex);
                }

                // Recalculated even if building the new row failed.
                ParentVM.CalculateTrxTotal();
            }
        }
        #endregion
    }
}
