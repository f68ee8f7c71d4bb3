/*
 * Drives the reports screen. Four commands each open one report page (customer aging, daily,
 * monthly and yearly sales) through the navigation service, and a cart command opens the cart.
 * Each report handler marks the page busy and refreshes all four commands before navigating, then
 * clears the flag and refreshes them again in a finally block, so the buttons share one busy
 * state. Mode flags matching the dashboard's are exposed for bindings.
 */
using Daltelor.APSMobile.Models;
using Daltelor.APSMobile.Portable.Helper;
using Daltelor.APSMobile.Portable.ViewModels.CustomerAgingReport;
using Daltelor.APSMobile.Portable.ViewModels.DailySalesReport;
using Daltelor.APSMobile.Portable.ViewModels.MonthlySalesReport;
using Daltelor.APSMobile.Portable.ViewModels.YearlySalesReport;
using Daltelor.MCore.Helpers;
using Daltelor.MCore.Interfaces;
using Daltelor.MCore.ViewModels;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable.ViewModels
{
    public class ReportsContentViewModel : PageViewModelBase
    {
        public ICommand CustomerAgingReportCommand { get; private set; }
        public ICommand DailySalesReportCommand { get; private set; }
        public ICommand MonthlySalesReportCommand { get; private set; }
        public ICommand YearlySalesReportCommand { get; private set; }

        public CartModel Cart => CartHelper.CurrentCart;
        public bool IsOfflineMode => AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer;
        public bool IsOnlineMode => !IsOfflineMode;
        public bool IsProMode => AppHelper.CurrentApp.bitIsPro;
        public bool IsLiteMode => !IsProMode;
        /// <summary>
        /// True only for pro mode on an online server; IsHideContents is its inverse.
        /// </summary>
        public bool IsShowContents => IsProMode && IsOnlineMode;
        public bool IsHideContents => !IsShowContents;

        /// <summary>
        /// The demo app grants access; otherwise the current server's customer aging right decides,
        /// with no offline check.
        /// </summary>
        public bool IsAllowedToAccessCustAgingRpts
        {
            get
            {
                if (AppHelper.IsDemoApp)
                {
                    return true;
                }

                return AppHelper.CurrentApp.CurrentServer.IsHasAccessRight("charCustAging");
            }
        }

        /// <summary>
        /// Construction order does not matter here, because InitPreset touches only IsCartVisible.
        /// </summary>
        public ReportsContentViewModel()
        {
            InitPreset();
            InitCommands();
        }

        private void InitPreset()
        {
            // The cart button is visible only in pro mode.
            IsCartVisible = IsProMode;
        }

        private void InitCommands()
        {
            // All four commands share the inherited CanExecute predicate, and each handler
            // refreshes all four together around its navigation.
            CustomerAgingReportCommand = new Command(OnCustomerAgingReportCommand, CanExecute);
            DailySalesReportCommand = new Command(OnDailySalesReportCommand, CanExecute);
            MonthlySalesReportCommand = new Command(OnMonthlySalesReportCommand, CanExecute);
            YearlySalesReportCommand = new Command(OnYearlySalesReportCommand, CanExecute);
        }

        /// <summary>
        /// Unlike the report handlers, this neither sets IsPageBusy nor refreshes command state;
        /// errors are logged and alerted.
        /// </summary>
        public override async void OnCartCommand()
        {
            try
            {
                await CartHelper.OpenCartPage();
            }
            catch (Exception e)
            {
                ErrorHelper.LogAndAlert(e);
            }
        }

        /// <summary>
        /// A navigation failure is logged and alerted, and the finally block clears the busy flag
        /// even when navigation throws.
        /// </summary>
        private async void OnCustomerAgingReportCommand()
        {
            try
            {
                IsPageBusy = true;
                CommandHelper.RefreshCommandCanExecute(
                    CustomerAgingReportCommand, DailySalesReportCommand,
                    MonthlySalesReportCommand, YearlySalesReportCommand);
                await DependencyService
                    .Get<INavigationService>()
                    .NavigateToAsync<CustomerAgingReportListingPageViewModel>(true, false);
            }
            catch (Exception e)
            {
                ErrorHelper.LogAndAlert(e);
            }
            finally
            {
                IsPageBusy = false;
                CommandHelper.RefreshCommandCanExecute(
                    CustomerAgingReportCommand, DailySalesReportCommand,
                    MonthlySalesReportCommand, YearlySalesReportCommand);
            }
        }

        /// <summary>
        /// Same busy, navigate and release sequence, targeting the daily sales report page.
        /// </summary>
        private async void OnDailySalesReportCommand()
        {
            try
            {
                IsPageBusy = true;
                CommandHelper.RefreshCommandCanExecute(
                    CustomerAgingReportCommand, DailySalesReportCommand,
                    MonthlySalesReportCommand, YearlySalesReportCommand);
                await DependencyService
                    .Get<INavigationService>()
                    .NavigateToAsync<DailySalesReportPageViewModel>(true, false);
            }
            catch (Exception e)
            {
                ErrorHelper.LogAndAlert(e);
            }
            finally
            {
                IsPageBusy = false;
                CommandHelper.RefreshCommandCanExecute(
                    CustomerAgingReportCommand, DailySalesReportCommand,
                    MonthlySalesReportCommand, YearlySalesReportCommand);
            }
        }

        /// <summary>
        /// Same sequence again, targeting the monthly sales report page.
        /// </summary>
        private async void OnMonthlySalesReportCommand()
        {
            try
            {
                IsPageBusy = true;
                CommandHelper.RefreshCommandCanExecute(
                    CustomerAgingReportCommand, DailySalesReportCommand,
                    MonthlySalesReportCommand, YearlySalesReportCommand);
                await DependencyService
                    .Get<INavigationService>()
                    .NavigateToAsync<MonthlySalesReportPageViewModel>(true, false);
            }
            catch (Exception e)
            {
                ErrorHelper.LogAndAlert(e);
            }
            finally
            {
                IsPageBusy = false;
                CommandHelper.RefreshCommandCanExecute(
                    CustomerAgingReportCommand, DailySalesReportCommand,
                    MonthlySalesReportCommand, YearlySalesReportCommand);
            }
        }

        /// <summary>
        /// Same sequence again, targeting the yearly sales report page.
        /// </summary>
        private async void OnYearlySalesReportCommand()
        {
            try
            {
                IsPageBusy = true;
                CommandHelper.RefreshCommandCanExecute(
                    CustomerAgingReportCommand, DailySalesReportCommand,
                    MonthlySalesReportCommand, YearlySalesReportCommand);
                await DependencyService
                    .Get<INavigationService>()
                    .NavigateToAsync<YearlySalesReportPageViewModel>(true, false);
            }
            catch (Exception e)
            {
                ErrorHelper.LogAndAlert(e);
            }
            finally
            {
                IsPageBusy = false;
                CommandHelper.RefreshCommandCanExecute(
                    CustomerAgingReportCommand, DailySalesReportCommand,
                    MonthlySalesReportCommand, YearlySalesReportCommand);
            }
        }
    }
}
