/*
 * Groups a sales order header (General) and its lines (Items) into one bindable object. Both start
 * null until assigned. Adding lines changes the collection in place, while replacing Items as a
 * whole goes through SetProperty.
 */
using Daltelor.MCore.ViewModels;
using System.Collections.ObjectModel;

namespace Daltelor.JALDARA.APIModels.OutputModels
{
    public class SalesOrderOutputModel : BindableBase
    {
        #region Private Member

        private SalesOrderGeneralOutputModel _general;
        private ObservableCollection<SalesOrderItemOutputModel> _items;

        #endregion Private Member

        #region Property

        public SalesOrderGeneralOutputModel General
        {
            get { return _general; }
            set { SetProperty(ref _general, value); }
        }

        public ObservableCollection<SalesOrderItemOutputModel> Items
        {
            get { return _items; }
            set { SetProperty(ref _items, value); }
        }

        #endregion Property
    }
}
