/*
 * Groups the monthly points of one year for a chart, together with a series colour, a flag named
 * IsUseDetailsColor and a decMultiplier. This class stores these values without applying any of
 * them itself.
 */
using Daltelor.JALDARA.APIModels.OutputModels.Report.MonthlySales;
using Daltelor.MCore.ViewModels;
using System.Collections.ObjectModel;

namespace Daltelor.JALDARA.APIModels.OutputModels.Report
{
    public class MonthlySalesChartOutputModel : BindableBase
    {
        private string _varColorRGB;
        private bool _IsUseDetailsColor;
        private string _varYear;
        private decimal _decMultiplier;
        /// <summary>
        /// Starts null until assigned. Replacing the whole collection goes through SetProperty,
        /// while items added or removed are reported by ObservableCollection's own
        /// CollectionChanged event.
        /// </summary>
        private ObservableCollection<MonthlySalesDataOutputModel> dataModel;

        public string varColorRGB { get => _varColorRGB; set => SetProperty(ref _varColorRGB, value); }
        public bool IsUseDetailsColor { get => _IsUseDetailsColor; set => SetProperty(ref _IsUseDetailsColor, value); }
        public string varYear { get => _varYear; set => SetProperty(ref _varYear, value); }
        public decimal decMultiplier { get => _decMultiplier; set => SetProperty(ref _decMultiplier, value); }
        public ObservableCollection<MonthlySalesDataOutputModel> DataModel
        {
            get => dataModel;
            set => SetProperty(ref dataModel, value);
        }
    }
}
