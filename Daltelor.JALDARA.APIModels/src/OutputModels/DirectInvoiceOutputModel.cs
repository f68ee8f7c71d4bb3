/*
 * Bundles a direct invoice header with its line items. Replacing General or Items goes through
 * SetProperty, while added or removed lines are reported only by the ObservableCollection itself.
 * Both are null until assigned.
 */
using Daltelor.MCore.ViewModels;
using System.Collections.ObjectModel;

namespace Daltelor.JALDARA.APIModels.OutputModels
{
    public class DirectInvoiceOutputModel : BindableBase
    {
        DirectInvoiceGeneralOutputModel _general;
        public DirectInvoiceGeneralOutputModel General
        {
            get { return _general; }
            set { SetProperty(ref _general, value); }
        }

        ObservableCollection<DirectInvoiceItemOutputModel> _items;
        public ObservableCollection<DirectInvoiceItemOutputModel> Items
        {
            get { return _items; }
            set
            {
                SetProperty(ref _items, value);
            }
        }
    }
}
