/*
 * Builds its layout from the compiled XAML and, whenever the page appears, asks a
 * DailySalesReportPageViewModel binding context to load its data.
 */
using Daltelor.MCore.Controls;
using Daltelor.MCore.ResourceDictionaries;
using Daltelor.MCore.Interfaces;
using Daltelor.MCore.Services;
using Telerik.XamarinForms.DataControls.ListView.Commands;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Daltelor.MCore.Enumerations;
using System.Timers;
using Daltelor.MCore.ViewModels;
using Daltelor.APSMobile.Portable.ViewModels.DailySalesReport;

namespace Daltelor.APSMobile.Portable.Views.DailySalesReport
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DailySalesReportPage : ContentPage
    {
        #region Constructor
        public DailySalesReportPage()
        {
            InitializeComponent();
        }
        protected override void OnAppearing()
        {
            
            base.OnAppearing();
            // The type check skips loading, without error, when the binding context is null or of
            // any other type.
            if (BindingContext is DailySalesReportPageViewModel viewModel)
            {
                // This runs on every appearance, including returns from other pages.
                viewModel.LoadData();
            }

        }
        #endregion


    }
}
