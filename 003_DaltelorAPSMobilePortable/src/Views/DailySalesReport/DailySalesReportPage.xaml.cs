using Daltelor.Core.APIModels.ServiceSalesOrder;
using Daltelor.APSMobile.Portable.Validations;
using Daltelor.MCore.Controls;
using Daltelor.MCore.Extensions;
using Daltelor.MCore.ResourceDictionaries;
using Daltelor.APSMobile.Portable.Services;
using Daltelor.APSMobile.Portable.Services.Helpers;
using Daltelor.APSMobile.Portable.Services.WebService;
using Daltelor.APSMobile.Portable.Services.Repositories;
using Daltelor.MCore.Interfaces;
using Daltelor.MCore.Services;
using Daltelor.APSMobile.Portable.Localization;
using static Daltelor.MCore.Enumerations.Common;
using Daltelor.JALDARA.APIModels.ServiceSalesOrder;
using Daltelor.JALDARA.APIModels.ServicePurchaseOrder;
using Daltelor.JALDARA.APIModels.ServiceAgent.Requests;
using Telerik.XamarinForms.DataControls.ListView.Commands;
using Daltelor.APSMobile.Portable.DataModelWrapper;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Daltelor.APSMobile.Portable.ViewModels.SalesOrder;
using SkiaSharp;
using Daltelor.MCore.Enumerations;
using System.Timers;
using Daltelor.APSMobile.Portable.Constants;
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
        /// <summary>
        /// Reloads on every appearance, so returning to this page refetches the list. The view
        /// model is created by the XAML BindingContext, not injected here.
        /// </summary>
        protected override void OnAppearing()
        {
            
            // Calls the base first so the page's own appearing handling runs before the data load
            // starts.
            base.OnAppearing();
            // The pattern check skips loading when BindingContext has been replaced by another
            // type or is null, instead of throwing.
            if (BindingContext is DailySalesReportPageViewModel viewModel)
            {
                viewModel.LoadData();
            }

        }
        #endregion


    }
}
