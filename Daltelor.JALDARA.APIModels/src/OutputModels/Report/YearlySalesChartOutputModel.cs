/*
 * Holds the yearly points for a chart with a series colour, a multiplier and a colour flag. It has
 * the same shape as the monthly chart model but carries no year of its own.
 */
using Daltelor.JALDARA.APIModels.OutputModels.Report.YearlySales;
using Daltelor.MCore.ViewModels;
using System.Collections.ObjectModel;

namespace Daltelor.JALDARA.APIModels.OutputModels.Report
{
    public class YearlySalesChartOutputModel : BindableBase
    {
        private string _varColorRGB;
        private bool _IsDifferentColor;
        private decimal _decMultiplier;
        private ObservableCollection<YearlySalesDataOutputModel> dataModel;

        public string varColorRGB { get => _varColorRGB; set => SetProperty(ref _varColorRGB, value); }
        /// <summary>
        /// Backed by _IsDifferentColor; serialization sees only the public name IsUseDetailsColor.
        /// </summary>
        public bool IsUseDetailsColor { get => _IsDifferentColor; set => SetProperty(ref _IsDifferentColor, value); }
        public decimal decMultiplier { get => _decMultiplier; set => SetProperty(ref _decMultiplier, value); }
        public ObservableCollection<YearlySalesDataOutputModel> DataModel
        {
            get => dataModel;
            set => SetProperty(ref dataModel, value);
        }
    }
}
