/*
 * Code-behind for a XAML page that, on its first appearance with an
 * ItemSalesHistoryFilterPageViewModel as binding context, flags that view model as loaded and has
 * it load its data.
 */
using Daltelor.APSMobile.Portable.ViewModels;
using Daltelor.MCore.Controls;
using Telerik.XamarinForms.Input;
using Telerik.XamarinForms.Primitives;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ItemSalesHistoryFilterPage
    {
        #region Methods

        public ItemSalesHistoryFilterPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Later appearances skip loading once IsLoaded is true; any other or null binding
            // context does nothing.
            if (!(this.BindingContext is ItemSalesHistoryFilterPageViewModel vm) || vm.IsLoaded) return;

            // The flag is set before LoadData, so a LoadData that throws is not retried on later
            // appearances.
            vm.IsLoaded = true;

            vm.LoadData();
        }

        #endregion
    }
}
