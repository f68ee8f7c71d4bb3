/*
 * Builds the dashboard view from its XAML and, when told it is appearing, has its view model load
 * data only while that view model is in pro mode.
 */
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Xamarin.Forms;
using Daltelor.APSMobile.Portable.ViewModels;
using Daltelor.APSMobile.Portable.Enumerations;
using Daltelor.MCore.Services;
using Daltelor.MCore.ViewModels;
using Telerik.XamarinForms.Common;

namespace Daltelor.APSMobile.Portable.Views
{
    public partial class DashboardContentView : ContentView
    {
        public DashboardContentView()
        {
            InitializeComponent();
        }

        public virtual void OnAppearing()
        {
            // A binding context that is null or not a DashboardContentViewModel makes the
            // null-conditional yield null, which is not equal to true, so nothing loads.
            if ((this.BindingContext as DashboardContentViewModel)?.IsProMode == true)
            {
                (this.BindingContext as DashboardContentViewModel)?.LoadData();
            }
        }
    }
}
