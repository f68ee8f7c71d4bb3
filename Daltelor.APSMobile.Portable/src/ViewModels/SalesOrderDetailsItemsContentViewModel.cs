/*
 * Backs the items tab of a sales order, acting on lines held in ParentVM.Items. Edit and duplicate
 * open popup pages seeded with a CartItemModel copy of the chosen line, and delete asks for
 * confirmation and removes the line. Each popup reports back through its PropertyChanged event.
 * When a popup raises IsItemUpdated, the handler copies its values into the remembered line (edit)
 * or into a new line appended to the list (duplicate). The line being worked on is held in
 * itemToEdit or duplicate_item between opening the popup and its callback, so one of each is
 * tracked at a time. Every path that can change the list ends with ParentVM.CalculateTrxTotal.
 */
using System;
using System.ComponentModel;
using System.Net.Http;
using System.Windows.Input;
using Daltelor.APSMobile.Portable.Helper;
using Daltelor.JALDARA.APIModels;
using Daltelor.JALDARA.APIModels.OutputModels;
using Daltelor.MCore.Helpers;
using Daltelor.MCore.Services;
using Daltelor.MCore.ViewModels;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable.ViewModels
{
    public partial class SalesOrderDetailsItemsContentViewModel : PageViewModelBase
    {
        /// <summary>
        /// Main-display width at or above which the list's second column is widened.
        /// </summary>
        const int TABLET_WIDTH = 1200;
        /// <summary>
        /// The line chosen for editing. updateItem_PropertyChanged writes the popup's results into
        /// this same object rather than a copy, so the change reaches every place that holds it.
        /// </summary>
        SalesOrderItemOutputModel itemToEdit;
        /// <summary>
        /// The line chosen for duplication. It serves only as the template for the new line and is
        /// not changed itself.
        /// </summary>
        SalesOrderItemOutputModel duplicate_item;

        #region Properties
        private SalesOrderDetailsPageViewModel _parentVM;

        /// <summary>
        /// E.g. a main display 1200 wide or wider gives 170, and one 1080 wide gives 130. The value
        /// is computed on each read and raises no change notification.
        /// </summary>
        public int ListView2ndColumnWidth
        {
            get
            {
                if (Xamarin.Essentials.DeviceDisplay.MainDisplayInfo.Width >= TABLET_WIDTH)
                    return 170;
                else
                    return 130;
            }
        }
        public ICommand EditItemCommand { get; private set; }
        public ICommand DeleteItemCommand { get; private set; }
        public ICommand DuplicateItemCommand { get; private set; }
        public SalesOrderDetailsPageViewModel ParentVM
        {
            get { return _parentVM; }
            set { SetProperty(ref _parentVM, value); }
        }
        #endregion

        #region Constructor
        public SalesOrderDetailsItemsContentViewModel()
        {
            InitCommands();
        }

        /// <summary>
        /// Each command receives the list line as its parameter, and all three share the same
        /// CanExecute.
        /// </summary>
        protected override void InitCommands()
        {
            EditItemCommand = new Command<SalesOrderItemOutputModel>(OnEditItemCommand, CanExecute);
            DeleteItemCommand = new Command<SalesOrderItemOutputModel>(OnDeleteItemCommand, CanExecute);
            DuplicateItemCommand = new Command<SalesOrderItemOutputModel>(OnDuplicateItemCommand, CanExecute);
        }
        #endregion
        #region Methods
        protected async void OnEditItemCommand(SalesOrderItemOutputModel mdlselected)
        {
            try
            {
                // Opens the editor only while the order is being added or edited. In any other
                // status nothing opens, though the finally block still clears the busy flag.
                if (ParentVM.PageStatus == Enumerations.TrxStatus.Add || ParentVM.PageStatus == Enumerations.TrxStatus.Edit)
                {
                    this.IsPageBusy = true;

                    CommandHelper.RefreshCommandCanExecute(EditItemCommand, DeleteItemCommand, DuplicateItemCommand);

                    itemToEdit = mdlselected;

                    // The popup works on this copy, so the original line stays unchanged until the
                    // popup raises IsItemUpdated.
                    var cartItem = new CartItemModel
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

                    var editItemPage = DependencyService.Get<Daltelor.MCore.Interfaces.INavigationService>().CreatePage(typeof(EditItemPageViewModel)) as Rg.Plugins.Popup.Pages.PopupPage;

                    if(editItemPage.BindingContext is EditItemPageViewModel vm)
                    {
                        // Each open subscribes on a new popup view model. The handler relies on
                        // itemToEdit still pointing at this line when the popup reports back.
                        vm.PropertyChanged += updateItem_PropertyChanged;
                        vm.Item = cartItem;
                    }

                    await PopupNavigation.Instance.PushAsync(editItemPage);
                }
            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert("Failed to load Edit Item Page.", ex);
            }
            finally
            {
                this.IsPageBusy = false;
                CommandHelper.RefreshCommandCanExecute(EditItemCommand, DeleteItemCommand, DuplicateItemCommand);
            }

        }

        /// <summary>
        /// Unlike edit, this opens in any PageStatus. Its cart copy carries the GST rate and group
        /// but not the description, model or brand name.
        /// </summary>
        private async void OnDuplicateItemCommand(SalesOrderItemOutputModel selectedMdl)
        {
            try
            {

                this.IsPageBusy = true;

                CommandHelper.RefreshCommandCanExecute(EditItemCommand, DeleteItemCommand, DuplicateItemCommand);

                duplicate_item = selectedMdl;

                var cartItem = new CartItemModel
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

                var duplicateItemPage = DependencyService.Get<Daltelor.MCore.Interfaces.INavigationService>().CreatePage(typeof(DuplicateItemPageViewModel)) as Rg.Plugins.Popup.Pages.PopupPage;

                if (duplicateItemPage.BindingContext is DuplicateItemPageViewModel vm)
                {
                    vm.PropertyChanged += DuplicateItem_PropertyChanged;
                    vm.Item = cartItem;
                }

                await PopupNavigation.Instance.PushAsync(duplicateItemPage);


            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert(ex);
            }
            finally
            {
                this.IsPageBusy = false;
                CommandHelper.RefreshCommandCanExecute(EditItemCommand, DeleteItemCommand, DuplicateItemCommand);
            }


        }

        private void DuplicateItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsItemUpdated")
            {
                // The direct cast assumes only a DuplicateItemPageViewModel is subscribed to this
                // handler.
                var updateItemVM = (DuplicateItemPageViewModel)sender;

                try
                {
                    // The JSON round trip makes newItem a separate object with all of
                    // duplicate_item's fields. E.g. a source line with qty 5 at 10.00 keeps those
                    // values, while the copy takes the quantity and price entered in the popup.
                    var newItem = JsonConvert.DeserializeObject<SalesOrderItemOutputModel>(JsonConvert.SerializeObject(duplicate_item));

                    // Both numbers are set to 0 so the copy does not carry the source line's
                    // identifiers.
                    newItem.intSODetailsNo = 0;
                    newItem.intSONo = 0;
                    // Only price, quantity, discounts, GST and classification fields come from the
                    // popup. Item code, description and the remaining fields stay as copied from
                    // the source line.
                    newItem.decUnitPrice = updateItemVM.Item.decUnitPrice;
                    newItem.decOrderQty = updateItemVM.Item.decOrderQty;
                    newItem.decDiscPercent1 = updateItemVM.Item.decDiscPercent1;
                    newItem.decDiscPercent2 = updateItemVM.Item.decDiscPercent2;
                    // GST rate and group come from the popup, which got them in the cart copy.
                    newItem.decGSTRate = updateItemVM.Item.decGSTRate;
                    newItem.intGSTGrpID = updateItemVM.Item.intGSTGrpID;
                    newItem.intGrpID = updateItemVM.Item.intGrpID;
                    newItem.intBrandID = updateItemVM.Item.intBrandID;
                    newItem.intItemTypeID = updateItemVM.Item.intItemTypeID;
                    newItem.decMinimumSP = updateItemVM.Item.decMinimumSP;
                    newItem.decRecommendedPrice = updateItemVM.Item.decRecommendedPrice;
                    newItem.decAvgCost = updateItemVM.Item.decAvgCost;
                    newItem.decCost = updateItemVM.Item.decCost;

                    ParentVM.Items.Add(newItem);
                }
                catch (Exception ex)
                {
                    ErrorHelper.LogAndAlert(ex);
                }

                // Runs even when building the new line failed, so totals are recomputed either
                // way.
                ParentVM.CalculateTrxTotal();
            }
        }

        protected async void OnDeleteItemCommand(SalesOrderItemOutputModel item)
        {
            try
            {
                this.IsPageBusy = true;

                CommandHelper.RefreshCommandCanExecute(EditItemCommand, DeleteItemCommand, DuplicateItemCommand);

                // The line is removed only when the user answers OK, but totals are recalculated
                // whichever answer is given.
                if (await Application.Current.MainPage.DisplayAlert("Delete item", "Proceed to delete item?", "OK", "Cancel"))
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
                this.IsPageBusy = false;
                CommandHelper.RefreshCommandCanExecute(EditItemCommand, DeleteItemCommand, DuplicateItemCommand);
            }
        }

        /// <summary>
        /// Copies back from the popup's Data the same seventeen fields that OnEditItemCommand
        /// placed in the cart copy, overwriting them on the remembered line.
        /// </summary>
        private void updateItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if(e.PropertyName == "IsItemUpdated")
            {
                try
                {
                    var updateItemVM = sender as EditItemPageViewModel;

                    // A sender of any other type is skipped, but totals are still recalculated
                    // below.
                    if (updateItemVM != null)
                    {
                        itemToEdit.intInvID = updateItemVM.Data.intInvID;
                        itemToEdit.charItemCode = updateItemVM.Data.charItemCode;
                        itemToEdit.charAssemblyType = updateItemVM.Data.charAssemblyType;
                        itemToEdit.varDesc = updateItemVM.Data.varDesc;
                        itemToEdit.varModel = updateItemVM.Data.varModel;
                        itemToEdit.varBrandNm = updateItemVM.Data.varBrandNm;
                        itemToEdit.decUnitPrice = updateItemVM.Data.decUnitPrice;
                        itemToEdit.decDiscPercent1 = updateItemVM.Data.decDiscPercent1;
                        itemToEdit.decDiscPercent2 = updateItemVM.Data.decDiscPercent2;
                        itemToEdit.decOrderQty = updateItemVM.Data.decOrderQty;
                        itemToEdit.intGrpID = updateItemVM.Data.intGrpID;
                        itemToEdit.intBrandID = updateItemVM.Data.intBrandID;
                        itemToEdit.intItemTypeID = updateItemVM.Data.intItemTypeID;
                        itemToEdit.decMinimumSP = updateItemVM.Data.decMinimumSP;
                        itemToEdit.decRecommendedPrice = updateItemVM.Data.decRecommendedPrice;
                        itemToEdit.decAvgCost = updateItemVM.Data.decAvgCost;
                        itemToEdit.decCost = updateItemVM.Data.decCost;
                    }
                }
                catch(Exception ex)
                {
                    ErrorHelper.LogAndAlert(ex);
                }

                ParentVM.CalculateTrxTotal();
            }
        }

        #endregion
    }
}
