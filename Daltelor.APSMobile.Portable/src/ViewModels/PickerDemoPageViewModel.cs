/*
 * Supplies the area list and two independent selections for a picker page. LoadData starts
 * LoadAreaCmbListAsync. When AppHelper.IsDemoApp is set, that method builds a fixed four-entry
 * list; otherwise it asks ApiHelper for the "COUNTRY_ALL" combo box list. SelectedWarehouseArea
 * and SelectedDeliveryArea are separate fields, so two pickers can share AreaCmbList while holding
 * different choices.
 */
using Daltelor.MCore.ViewModels;
using Daltelor.MCore.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MonkeyCache.FileStore;
using Daltelor.JALDARA.APIModels.OutputModels;
using Daltelor.Core.APIModels.OutputModels;

namespace Daltelor.APSMobile.Portable.ViewModels
{
    public class PickerDemoPageViewModel : PageViewModelBase
    {
        public List<ComboBoxOutputModel> AreaCmbList
        {
            get => _areaCmbList;
            set => SetProperty(ref _areaCmbList, value);
        }

        public ComboBoxOutputModel SelectedWarehouseArea
        {
            get => _selectedWarehouseArea;
            set => SetProperty(ref _selectedWarehouseArea, value);
        }

        public ComboBoxOutputModel SelectedDeliveryArea
        {
            get => _selectedDeliveryArea;
            set => SetProperty(ref _selectedDeliveryArea, value);
        }

        /// <summary>
        /// Starts as an empty list, so AreaCmbList is non-null before loading finishes or if
        /// loading fails.
        /// </summary>
        private List<ComboBoxOutputModel> _areaCmbList = new List<ComboBoxOutputModel>();
        private ComboBoxOutputModel _selectedWarehouseArea;
        private ComboBoxOutputModel _selectedDeliveryArea;

        public PickerDemoPageViewModel()
        {

        }

        /// <summary>
        /// Being async void, this cannot be awaited by callers, who cannot observe when it
        /// completes; errors are handled inside LoadAreaCmbListAsync instead.
        /// </summary>
        public async void LoadData()
        {
            await LoadAreaCmbListAsync();
        }

        private async Task LoadAreaCmbListAsync()
        {
            try
            {
                if (AppHelper.IsDemoApp)
                {
                    // OrderByDescending on the bool puts true first and keeps the rest in their
                    // original order, giving --NONE--, West Malaysia, East Malaysia, Singapore.
                    AreaCmbList = new List<ComboBoxOutputModel>
                    {
                        new ComboBoxOutputModel
                        {
                            varValueField = 1001,
                            varDisplayField="West Malaysia",
                            bitIsDefault = false
                        },
                        new ComboBoxOutputModel
                        {
                            varValueField = 1002,
                            varDisplayField="East Malaysia",
                            bitIsDefault = false
                        },
                        new ComboBoxOutputModel
                        {
                            varValueField = 1003,
                            varDisplayField="Singapore",
                            bitIsDefault = false
                        },
                        new ComboBoxOutputModel
                        {
                            varValueField = 0,
                            varDisplayField="--NONE--",
                            bitIsDefault = true
                        }
                    }
                    .OrderByDescending(m => m.bitIsDefault)
                    .ToList();
                }
                else
                {
                    // The API result is assigned as returned, without the default-first sorting
                    // applied to the demo list.
                    AreaCmbList = await ApiHelper.GetComboBoxAsync("COUNTRY_ALL");
                }
            }
            catch (Exception ex)
            {
                // On any failure AreaCmbList keeps its previous value, which is the empty list on
                // first load.
                ErrorHelper.LogAndAlert(ex);
            }
        }
    }

}
