/*
 * Each time the page appears, it asks its bound view model to load yearly sales data
 * asynchronously, then to apply it.
 */
using Daltelor.APSMobile.Portable.ViewModels.YearlySalesReport;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable.Views.YearlySalesReport
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class YearlySalesReportPage : ContentPage
    {
        public YearlySalesReportPage()
        {
            InitializeComponent();
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // The as cast gives null when no view model of this type is bound, and loading is then
            // skipped.
            var vm = BindingContext as YearlySalesReportPageViewModel;
            if (vm != null)
            {
                await vm.LoadData();
                // This runs only after LoadData's task completes.
                vm.ApplyData();

            }
        }
    }
}
