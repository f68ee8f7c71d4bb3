/*
 * Backs the transactions landing screen. Five commands open the sales order, delivery order,
 * direct invoice, cash sales and network approval listings, and a cart override opens the cart
 * page. Each navigation handler sets IsPageBusy, refreshes the five commands and awaits navigation
 * through the INavigationService taken from DependencyService. In finally it clears the flag and
 * refreshes again. Failures are logged with a message naming the screen that failed to open, and
 * the mode and access-right properties are recomputed from AppHelper.CurrentApp on every read.
 */
using System;
using System.Windows.Input;

using Daltelor.APSMobile.Models;
using Daltelor.APSMobile.Portable.Helper;
using Daltelor.MCore.Helpers;
using Daltelor.MCore.Interfaces;
using Daltelor.MCore.ViewModels;

using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable.ViewModels
{
	public class TransactionContentViewModel : PageViewModelBase
	{
		public ICommand GoToSalesOrderCommand { get; private set; }
		public ICommand GoToDirectInvoiceCommand { get; private set; }
		public ICommand GoToDeliveryOrderCommand { get; private set; }
		public ICommand GoToCashSalesCommand { get; private set; }
		public ICommand GoToNetworkApprovalCommand { get; private set; }

		public CartModel Cart
		{
			get { return CartHelper.CurrentCart; }
		}

		public bool IsOfflineMode
		{
			get { return AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer; }
		}

		/// <summary>
		/// IsOnlineMode and IsLiteMode are plain negations of IsOfflineMode and IsProMode, so each
		/// pair always disagrees.
		/// </summary>
		public bool IsOnlineMode
		{
			get { return !IsOfflineMode; }
		}

		public bool IsProMode
		{
			get { return AppHelper.CurrentApp.bitIsPro; }
		}

		public bool IsLiteMode
		{
			get { return !IsProMode; }
		}

		/// <summary>
		/// A demo build grants every transaction screen; otherwise each flag asks the current
		/// server for its own right string, one per screen.
		/// </summary>
		public bool IsAllowedToAccessCS
		{
			get { return AppHelper.IsDemoApp || AppHelper.CurrentApp.CurrentServer.IsHasAccessRight("charCSAllowAccess"); }
		}

		public bool IsAllowedToAccessDI
		{
			get { return AppHelper.IsDemoApp || AppHelper.CurrentApp.CurrentServer.IsHasAccessRight("charDIAllowAccess"); }
		}

		public bool IsAllowedToAccessDO
		{
			get { return AppHelper.IsDemoApp || AppHelper.CurrentApp.CurrentServer.IsHasAccessRight("charDOAllowAccess"); }
		}

		public bool IsAllowedToAccessSO
		{
			get { return AppHelper.IsDemoApp || AppHelper.CurrentApp.CurrentServer.IsHasAccessRight("charSOAllowAccess"); }
		}

		public bool IsAllowedToAccessTrxNetApproval
		{
			get { return AppHelper.IsDemoApp || AppHelper.CurrentApp.CurrentServer.IsHasAccessRight("charTrxNetApprovalAllowAccess"); }
		}

		/// <summary>
		/// InitPreset runs before InitCommands; neither depends on the other's result here.
		/// </summary>
		public TransactionContentViewModel()
		{
			InitPreset();

			InitCommands();
		}

		private void InitPreset()
		{
			// Evaluated once in the constructor, so cart visibility follows the Pro flag only as
			// it stood when this view model was created.
			IsCartVisible = IsProMode;
		}

		private void InitCommands()
		{
			GoToSalesOrderCommand = new Command(OnGoToSalesOrderCommand, CanExecute);
			GoToDirectInvoiceCommand = new Command(OnGoToDirectInvoiceCommand, CanExecute);
			GoToDeliveryOrderCommand = new Command(OnGoToDeliveryOrderCommand, CanExecute);
			GoToCashSalesCommand = new Command(OnGoToCashSalesCommand, CanExecute);
			GoToNetworkApprovalCommand = new Command(OnGoToNetworkApprovalCommand, CanExecute);
		}

		/// <summary>
		/// Exceptions are caught here because an async void method cannot pass them to its caller.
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

		private async void OnGoToSalesOrderCommand()
		{
			try
			{
				IsPageBusy = true;
				// All five commands are refreshed, not only this one, so every button re-evaluates
				// CanExecute after IsPageBusy changes.
				CommandHelper.RefreshCommandCanExecute(GoToSalesOrderCommand, GoToDeliveryOrderCommand, GoToCashSalesCommand, GoToNetworkApprovalCommand, GoToDirectInvoiceCommand);

				INavigationService navigationService = DependencyService.Get<INavigationService>();
				await navigationService.NavigateToAsync<SalesOrderListingPageViewModel>(true, true);
			}
			catch (Exception e)
			{
				// The screen-specific text goes to ErrorHelper together with the exception, so the
				// alert says which listing failed.
				ErrorHelper.LogAndAlert("Failed to launch Sales Order.", e);
			}
			finally
			{
				// Runs on success and failure alike, so the busy flag is always reset after the
				// navigation attempt ends.
				IsPageBusy = false;
				CommandHelper.RefreshCommandCanExecute(GoToSalesOrderCommand, GoToDeliveryOrderCommand, GoToCashSalesCommand, GoToNetworkApprovalCommand, GoToDirectInvoiceCommand);
			}
		}

		private async void OnGoToDeliveryOrderCommand()
		{
			try
			{
				IsPageBusy = true;
				CommandHelper.RefreshCommandCanExecute(GoToSalesOrderCommand, GoToDeliveryOrderCommand, GoToCashSalesCommand, GoToNetworkApprovalCommand, GoToDirectInvoiceCommand);

				INavigationService navigationService = DependencyService.Get<INavigationService>();
				// Delivery order uses the plain NavigateToAsync with the same (true, true)
				// arguments as sales order.
				await navigationService.NavigateToAsync<DeliveryOrderListingPageViewModel>(true, true);
			}
			catch (Exception e)
			{
				ErrorHelper.LogAndAlert("Failed to launch Delivery Order.", e);
			}
			finally
			{
				IsPageBusy = false;
				CommandHelper.RefreshCommandCanExecute(GoToSalesOrderCommand, GoToDeliveryOrderCommand, GoToCashSalesCommand, GoToNetworkApprovalCommand, GoToDirectInvoiceCommand);
			}
		}

		private async void OnGoToDirectInvoiceCommand()
		{
			try
			{
				IsPageBusy = true;
				CommandHelper.RefreshCommandCanExecute(GoToSalesOrderCommand, GoToDeliveryOrderCommand, GoToCashSalesCommand, GoToNetworkApprovalCommand, GoToDirectInvoiceCommand);

				INavigationService navigationService = DependencyService.Get<INavigationService>();
				// Direct invoice, cash sales and network approval open through
				// SlowNavigateToAsync, whereas sales and delivery orders use NavigateToAsync; both
				// receive the same two arguments.
				await navigationService.SlowNavigateToAsync<DirectInvoiceListingPageViewModel>(true, true);
			}
			catch (Exception e)
			{
				ErrorHelper.LogAndAlert("Failed to launch Direct Invoice.", e);
			}
			finally
			{
				IsPageBusy = false;
				CommandHelper.RefreshCommandCanExecute(GoToSalesOrderCommand, GoToDeliveryOrderCommand, GoToCashSalesCommand, GoToNetworkApprovalCommand, GoToDirectInvoiceCommand);
			}
		}

		private async void OnGoToCashSalesCommand()
		{
			try
			{
				IsPageBusy = true;
				CommandHelper.RefreshCommandCanExecute(GoToSalesOrderCommand, GoToDeliveryOrderCommand, GoToCashSalesCommand, GoToNetworkApprovalCommand, GoToDirectInvoiceCommand);

				INavigationService navigationService = DependencyService.Get<INavigationService>();
				await navigationService.SlowNavigateToAsync<CashSalesListingPageViewModel>(true, true);
			}
			catch (Exception e)
			{
				ErrorHelper.LogAndAlert("Failed to launch Cash Sales.", e);
			}
			finally
			{
				IsPageBusy = false;
				CommandHelper.RefreshCommandCanExecute(GoToSalesOrderCommand, GoToDeliveryOrderCommand, GoToCashSalesCommand, GoToNetworkApprovalCommand, GoToDirectInvoiceCommand);
			}
		}

		private async void OnGoToNetworkApprovalCommand()
		{
			try
			{
				IsPageBusy = true;
				CommandHelper.RefreshCommandCanExecute(GoToSalesOrderCommand, GoToDeliveryOrderCommand, GoToCashSalesCommand, GoToNetworkApprovalCommand, GoToDirectInvoiceCommand);

				INavigationService navigationService = DependencyService.Get<INavigationService>();
				// Network approval follows the same slow-navigation path as direct invoice and
				// cash sales.
				await navigationService.SlowNavigateToAsync<NetworkApprovalListingPageViewModel>(true, true);
			}
			catch (Exception e)
			{
				ErrorHelper.LogAndAlert("Failed to launch Network Approval.", e);
			}
			finally
			{
				IsPageBusy = false;
				CommandHelper.RefreshCommandCanExecute(GoToSalesOrderCommand, GoToDeliveryOrderCommand, GoToCashSalesCommand, GoToNetworkApprovalCommand, GoToDirectInvoiceCommand);
			}
		}
	}
}
