/*
 * Backs a page that shows stock items in either a linear or a grid layout. LoadData fills
 * StockItems with four fixed items. The two switch commands record the chosen layout and flip the
 * inherited IsLinearViewVisible and IsGridViewVisible flags, so after either command exactly one
 * of them is true.
 */
using Daltelor.MCore.Enumerations;
using Daltelor.MCore.Helpers;
using Daltelor.MCore.ViewModels;
using System.Collections.Generic;
using Daltelor.MCore.Helpers.Enumerations;
using Daltelor.JALDARA.APIModels.OutputModels;
using Daltelor.JALDARA.APIModels.InputModels;

namespace Daltelor.APSMobile.Portable.ViewModels
{
    public class ListViewLayoutSwitchDemoPageViewModel : PageViewModelBase
    {
        public virtual List<InventoryListingOutputModel> StockItems
        {
            get => _stockItems;
            set => SetProperty(ref _stockItems, value);
        }

        public LayoutType SelectedLayoutType
        {
            get => _selectedLayoutType;
            set => SetProperty(ref _selectedLayoutType, value);
        }

        /// <summary>
        /// Null until LoadData runs, since neither the field nor the constructor initialises it.
        /// </summary>
        private List<InventoryListingOutputModel> _stockItems;
        private LayoutType _selectedLayoutType;

        public ListViewLayoutSwitchDemoPageViewModel()
        {

        }

        public void LoadData()
        {
            // Replaces the whole list on each call, so calling LoadData twice still gives four
            // items, not eight.
            StockItems = new List<InventoryListingOutputModel>
            {
                new InventoryListingOutputModel
                {
                    charItemCode = "ITEM1001", varDesc = "ITEM 1"
                },
                new InventoryListingOutputModel
                {
                    charItemCode = "ITEM1002", varDesc = "ITEM 2"
                },
                new InventoryListingOutputModel
                {
                    charItemCode = "ITEM1003", varDesc = "ITEM 3"
                },
                new InventoryListingOutputModel
                {
                    charItemCode = "ITEM1004", varDesc = "ITEM 4"
                }
            };
        }

        /// <summary>
        /// The flag named after the layout just chosen goes false and the other goes true;
        /// OnSwitchToGridViewCommand mirrors this.
        /// </summary>
        public override void OnSwitchToLinearViewCommand()
        {
            SelectedLayoutType = LayoutType.Linear;
            IsLinearViewVisible = false;
            IsGridViewVisible = true;
        }

        public override void OnSwitchToGridViewCommand()
        {
            SelectedLayoutType = LayoutType.Grid;
            IsGridViewVisible = false;
            IsLinearViewVisible = true;
        }
    }
}
