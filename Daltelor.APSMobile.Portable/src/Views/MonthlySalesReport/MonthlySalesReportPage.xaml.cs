/*
 * Shows a Xamarin.Forms page that, each time it appears, loads and then applies its report data
 * through its view model.
 */
using Daltelor.APSMobile.Portable.ViewModels.MonthlySalesReport;
using System;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable.Views.MonthlySalesReport
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MonthlySalesReportPage : ContentPage
    {
        public MonthlySalesReportPage()
        {
            InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // With a null or differently typed binding context, the page appears without loading
            // anything.
            if (BindingContext is MonthlySalesReportPageViewModel vm)
            {
                await vm.LoadData();
                // Runs only after the awaited load has finished.
                vm.ApplyData();
            }
        }
    }
}
