/*
 * Backs the search landing screen. Four commands each open a listing screen (inventory, customer,
 * supplier, and a load-on-demand test screen) through the INavigationService taken from
 * DependencyService, and a cart override opens the cart page. Each handler raises IsPageBusy and
 * refreshes every command before awaiting navigation. It then clears the flag and refreshes again
 * in finally, so this pair runs whether navigation succeeds or throws. The access-right and mode
 * properties are computed from AppHelper.CurrentApp on every read rather than stored.
 */
using System;
using System.Windows.Input;

using Daltelor.APSMobile.Models;
using Daltelor.APSMobile.Portable.Helper;
using Daltelor.APSMobile.Portable.ViewModels.Inventory;
using Daltelor.MCore.Helpers;
using Daltelor.MCore.Interfaces;
using Daltelor.MCore.ViewModels;

using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable.ViewModels
{
	public class SearchContentViewModel : PageViewModelBase
	{
		public ICommand InventoryCommand { get; private set; }
		public ICommand CustomerCommand { get; private set; }
		public ICommand SupplierCommand { get; private set; }
		public ICommand TestCommand { get; private set; }

		public CartModel Cart
		{
			get { return CartHelper.CurrentCart; }
		}

		public bool IsOfflineMode
		{
			get { return AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer; }
		}

		/// <summary>
		/// Demo builds bypass the server check; otherwise the current server must grant the named
		/// right string. The customer and supplier flags below follow the same pattern with their
		/// own strings.
		/// </summary>
		public bool IsAllowedToAccessInv
		{
			get { return AppHelper.IsDemoApp || AppHelper.CurrentApp.CurrentServer.IsHasAccessRight("charInventorySearch"); }
		}

		public bool IsAllowedToAccessCust
		{
			get { return AppHelper.IsDemoApp || AppHelper.CurrentApp.CurrentServer.IsHasAccessRight("charCustDialog"); }
		}

		public bool IsAllowedToAccessSupp
		{
			get { return AppHelper.IsDemoApp || AppHelper.CurrentApp.CurrentServer.IsHasAccessRight("charSuppDialog"); }
		}

		public bool IsProMode
		{
			get { return AppHelper.CurrentApp.bitIsPro; }
		}

		public SearchContentViewModel()
		{
			// InitPreset runs first, so IsCartVisible is taken from IsProMode once, at
			// construction; a later change to the Pro flag is not picked up by this view model.
			InitPreset();

			InitCommands();
		}

		private void InitPreset()
		{
			IsCartVisible = IsProMode;
		}

		private void InitCommands()
		{
			InventoryCommand = new Command(OnInventoryCommand, CanExecute);
			CustomerCommand = new Command(OnCustomerCommand, CanExecute);
			SupplierCommand = new Command(OnSupplierCommand, CanExecute);
			TestCommand = new Command(OnTestCommand, CanExecute);
		}

		/// <summary>
		/// Errors are logged and alerted here because an async void method has no caller that could
		/// observe a thrown exception.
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

		private async void OnInventoryCommand()
		{
			try
			{
				IsPageBusy = true;
				// The refresh list also includes CartCommand from the base class, so the cart
				// button is re-evaluated together with the four navigation commands whenever
				// IsPageBusy changes.
				CommandHelper.RefreshCommandCanExecute(InventoryCommand, CustomerCommand, SupplierCommand, TestCommand, CartCommand);

				INavigationService navigation = DependencyService.Get<INavigationService>();
				await navigation.NavigateToAsync<InventoryListingPageViewModel>(true, false);
			}
			catch (Exception e)
			{
				ErrorHelper.LogAndAlert(e);
			}
			finally
			{
				// Cleared in finally so that a failed navigation still resets the busy flag and
				// refreshes the commands.
				IsPageBusy = false;
				CommandHelper.RefreshCommandCanExecute(InventoryCommand, CustomerCommand, SupplierCommand, TestCommand, CartCommand);
			}
		}

		private async void OnCustomerCommand()
		{
			try
			{
				IsPageBusy = true;
				CommandHelper.RefreshCommandCanExecute(InventoryCommand, CustomerCommand, SupplierCommand, TestCommand, CartCommand);

				INavigationService navigation = DependencyService.Get<INavigationService>();
				await navigation.NavigateToAsync<CustomerListingPageViewModel>(true, false);
			}
			catch (Exception e)
			{
				ErrorHelper.LogAndAlert(e);
			}
			finally
			{
				IsPageBusy = false;
				CommandHelper.RefreshCommandCanExecute(InventoryCommand, CustomerCommand, SupplierCommand, TestCommand, CartCommand);
			}
		}

		private async void OnSupplierCommand()
		{
			try
			{
				IsPageBusy = true;
				CommandHelper.RefreshCommandCanExecute(InventoryCommand, CustomerCommand, SupplierCommand, TestCommand, CartCommand);

				INavigationService navigation = DependencyService.Get<INavigationService>();
				await navigation.NavigateToAsync<SupplierListingPageViewModel>(true, false);
			}
			catch (Exception e)
			{
				ErrorHelper.LogAndAlert(e);
			}
			finally
			{
				IsPageBusy = false;
				CommandHelper.RefreshCommandCanExecute(InventoryCommand, CustomerCommand, SupplierCommand, TestCommand, CartCommand);
			}
		}

		private async void OnTestCommand()
		{
			try
			{
				IsPageBusy = true;
				CommandHelper.RefreshCommandCanExecute(InventoryCommand, CustomerCommand, SupplierCommand, TestCommand, CartCommand);

				INavigationService navigation = DependencyService.Get<INavigationService>();
				// Same flow as the other handlers; only the target view model differs.
				await navigation.NavigateToAsync<TestLoadOnDemandPageViewModel>(true, false);
			}
			catch (Exception e)
			{
				ErrorHelper.LogAndAlert(e);
			}
			finally
			{
				IsPageBusy = false;
				CommandHelper.RefreshCommandCanExecute(InventoryCommand, CustomerCommand, SupplierCommand, TestCommand, CartCommand);
			}
		}
	}
}
