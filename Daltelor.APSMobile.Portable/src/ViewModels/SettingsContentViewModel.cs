/*
 * Backs the settings screen, which shows the user name and the date of the last offline-data
 * update. It offers commands to open About, clear caches, switch server, open the offline-data
 * screen and log out. Every handler follows the same busy pattern: it sets IsPageBusy and
 * refreshes all five commands before its work, and undoes both in finally. The offline-data page
 * is kept on the current server session. OnOfflineModeCommand creates or reuses it, and the
 * switch-server and logout handlers read its view model's Downloading value to warn that a
 * download will be interrupted.
 */
using System;
using System.Windows.Input;

using FFImageLoading.Cache;

using Daltelor.APSMobile.Models;
using Daltelor.APSMobile.Portable.Helper;
using Daltelor.APSMobile.Portable.ViewModels.MainPage;
using Daltelor.APSMobile.Portable.ViewModels.OfflineMode;
using Daltelor.MCore.Helpers;
using Daltelor.MCore.Interfaces;
using Daltelor.MCore.ViewModels;

using MonkeyCache.FileStore;

using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable.ViewModels
{
	public class SettingsContentViewModel : PageViewModelBase
	{
		public ICommand AboutCommand { get; private set; }
		public ICommand ClearCacheCommand { get; private set; }
		public ICommand SwitchServerCommand { get; private set; }
		public ICommand OfflineModeCommand { get; private set; }
		public ICommand LogoutCommand { get; private set; }

		/// <summary>
		/// Backing fields start empty, so bound text stays blank until LoadData or AlwaysLoadData
		/// fills it.
		/// </summary>
		private string _userName = string.Empty;
		private string _lastOfflineDataDate = string.Empty;

		public CartModel Cart
		{
			get { return CartHelper.CurrentCart; }
		}

		public bool IsOfflineMode
		{
			get { return AppHelper.CurrentApp.CurrentServer.Info.IsOfflineServer; }
		}

		public bool IsOnlineMode
		{
			get { return !IsOfflineMode; }
		}

		public bool IsProMode
		{
			get { return AppHelper.CurrentApp.bitIsPro; }
		}

		public bool IsDemoMode
		{
			// True for a demo build or a demo server; either one makes IsAllowGetOfflineData
			// false.
			get { return AppHelper.IsDemoApp || AppHelper.IsDemoServer; }
		}

		public string CurrentServerUrl
		{
			get { return AppHelper.CurrentApp.CurrentServer.Info.Url; }
		}

		public bool IsAllowGetOfflineData
		{
			// All three must hold: Pro edition, not demo, and the server's offline-data right. For
			// example, a Pro build on a demo server yields false.
			get { return IsProMode && !IsDemoMode && AppHelper.CurrentApp.CurrentServer.IsHasAccessRight("blnIsAllowGetOfflineData"); }
		}

		public string UserName
		{
			get { return _userName; }
			set { SetProperty(ref _userName, value, nameof(UserName)); }
		}

		public string LastUpdatedDate
		{
			get { return _lastOfflineDataDate; }
			set { SetProperty(ref _lastOfflineDataDate, value, nameof(LastUpdatedDate)); }
		}

		public SettingsContentViewModel()
		{
			InitCommands();
		}

		private void InitCommands()
		{
			AboutCommand = new Command(OnAboutCommand, CanExecute);
			ClearCacheCommand = new Command(OnClearCacheCommand, CanExecute);
			SwitchServerCommand = new Command(OnSwitchServerCommand, CanExecute);
			OfflineModeCommand = new Command(OnOfflineModeCommand, CanExecute);
			LogoutCommand = new Command(OnLogoutCommand, CanExecute);
		}

		public void LoadData()
		{
			try
			{
				// A demo build shows a fixed name instead of reading the current server's
				// Username.
				if (AppHelper.IsDemoApp)
				{
					UserName = "Demo user";
				}
				else
				{
					UserName = AppHelper.CurrentApp.CurrentServer.Username;
				}
			}
			catch (Exception e)
			{
				ErrorHelper.LogAndAlert("Failed while loading Settings page.", e);
			}
		}

		/// <summary>
		/// The fetch is awaited inside this async void method, and any failure is logged and
		/// alerted here because no caller can await it.
		/// </summary>
		public async void AlwaysLoadData()
		{
			try
			{
				// Only online sessions fetch the date; in offline mode LastUpdatedDate keeps
				// whatever value it already held.
				if (IsOnlineMode)
				{
					LastUpdatedDate = await OfflineDataHelper.GetLastUpdatedDateString();
				}
			}
			catch (Exception e)
			{
				ErrorHelper.LogAndAlert("Failed while loading Settings page.", e);
			}
		}

		private async void OnAboutCommand()
		{
			INavigationService navigation = DependencyService.Get<INavigationService>();
			try
			{
				IsPageBusy = true;
				CommandHelper.RefreshCommandCanExecute(AboutCommand, ClearCacheCommand, SwitchServerCommand, OfflineModeCommand, LogoutCommand);

				await navigation.NavigateToAsync<AboutPageViewModel>(true, true);
			}
			catch (Exception e)
			{
				ErrorHelper.LogAndAlert(e);
			}
			finally
			{
				IsPageBusy = false;
				CommandHelper.RefreshCommandCanExecute(AboutCommand, ClearCacheCommand, SwitchServerCommand, OfflineModeCommand, LogoutCommand);
			}
		}

		private async void OnClearCacheCommand()
		{
			try
			{
				IsPageBusy = true;
				CommandHelper.RefreshCommandCanExecute(AboutCommand, ClearCacheCommand, SwitchServerCommand, OfflineModeCommand, LogoutCommand);

				bool confirm = await Application.Current.MainPage.DisplayAlert("Clear Cache", "Are you sure you want to clear all cache of this app?", "Clear", "Cancel");
				// Nothing is cleared unless the user confirms; Cancel just falls through to
				// finally.
				if (confirm)
				{
					// Clear Mo.nkey cache
					Barrel.Current.EmptyAll();

					// Clear Image cache
					await CacheHelper.ClearImageCache(CacheType.All);

					// Clear Dependency Service
					DependencyService.Get<ICacheService>().Clear();
				}
			}
			catch (Exception e)
			{
				ErrorHelper.LogAndAlert(e);
			}
			finally
			{
				IsPageBusy = false;
				CommandHelper.RefreshCommandCanExecute(AboutCommand, ClearCacheCommand, SwitchServerCommand, OfflineModeCommand, LogoutCommand);
			}
		}

		private async void OnSwitchServerCommand()
		{
			INavigationService navigation = DependencyService.Get<INavigationService>();
			try
			{
				IsPageBusy = true;
				CommandHelper.RefreshCommandCanExecute(AboutCommand, ClearCacheCommand, SwitchServerCommand, OfflineModeCommand, LogoutCommand);

				// Prompt if there is an ongoing process.
				Page offlineDataPage = AppHelper.CurrentApp.CurrentServer.OfflineModePage;
				// OfflineModePage is assigned by OnOfflineModeCommand the first time it opens the
				// offline screen; while it is null the prompt is skipped.
				if (offlineDataPage != null)
				{
					OfflineModePageViewModel vm = offlineDataPage.BindingContext as OfflineModePageViewModel;
					// A non-null Downloading is treated as a download in progress. Declining
					// returns early, and finally still clears the busy flag.
					if (vm != null && vm.Downloading != null)
					{
						string message = $"Are you sure you want to switch server? Switching server now will interrupt the offline data download.";
						bool confirm = await Application.Current.MainPage.DisplayAlert("Switch Server", message, "Yes", "No");
						if (!confirm)
						{
							return;
						}
					}
				}

				// Navigation happens only after the check passes. The returned page's view model
				// is flagged with IsSwitchServerMode; if the binding context is another type, the
				// flag is simply not set.
				Page page = await navigation.NavigateToAsync<ServerListingPageViewModel>(false, false);
				ServerListingPageViewModel vm2 = page.BindingContext as ServerListingPageViewModel;
				if (vm2 != null)
				{
					vm2.IsSwitchServerMode = true;
				}
			}
			catch (Exception e)
			{
				ErrorHelper.LogAndAlert(e);
			}
			finally
			{
				IsPageBusy = false;
				CommandHelper.RefreshCommandCanExecute(AboutCommand, ClearCacheCommand, SwitchServerCommand, OfflineModeCommand, LogoutCommand);
			}
		}

		private async void OnLogoutCommand()
		{
			INavigationService navigation = DependencyService.Get<INavigationService>();
			try
			{
				IsPageBusy = true;
				CommandHelper.RefreshCommandCanExecute(AboutCommand, ClearCacheCommand, SwitchServerCommand, OfflineModeCommand, LogoutCommand);

				// Prompt if there is an ongoing process.
				string message = $"Are you sure you want to log out?";
				// The download warning replaces the base message rather than adding a second
				// prompt, so logout always shows exactly one confirmation.
				Page offlineDataPage = AppHelper.CurrentApp.CurrentServer.OfflineModePage;
				if (offlineDataPage != null)
				{
					OfflineModePageViewModel vm = offlineDataPage.BindingContext as OfflineModePageViewModel;
					if (vm != null && vm.Downloading != null)
					{
						message = $"Are you sure you want to log out? Logging out now will interrupt the offline data download.";
					}
				}
				bool confirm = await Application.Current.MainPage.DisplayAlert("Log out", message, "Yes", "No");
				if (!confirm)
				{
					return;
				}

				// Demo builds leave demo mode and go to device registration; real sessions are
				// logged out and return to the login screen.
				if (AppHelper.IsDemoApp)
				{
					AppHelper.IsDemoApp = false;
					await navigation.NavigateToAsync<DeviceRegisterPageViewModel>(false, false);
				}
				else
				{
					// Logout
					AppHelper.CurrentApp.ConnectedServers.Remove(AppHelper.CurrentApp.CurrentServer);
					// CurrentServer is read again after the Remove above, so the same session
					// object that was removed from ConnectedServers is the one logged out.
					AppHelper.CurrentApp.CurrentServer.Logout();

					await navigation.NavigateToAsync<LoginPageViewModel>(false, false);
				}
			}
			catch (Exception e)
			{
				ErrorHelper.LogAndAlert(e);
			}
			finally
			{
				IsPageBusy = false;
				CommandHelper.RefreshCommandCanExecute(AboutCommand, ClearCacheCommand, SwitchServerCommand, OfflineModeCommand, LogoutCommand);
			}
		}

		private async void OnOfflineModeCommand()
		{
			INavigationService navigation = DependencyService.Get<INavigationService>();
			try
			{
				IsPageBusy = true;
				CommandHelper.RefreshCommandCanExecute(AboutCommand, ClearCacheCommand, SwitchServerCommand, OfflineModeCommand, LogoutCommand);

				// We don't prompt this page, this page can switch anytime

				Daltelor.MCore.Helpers.Models.ServerSession currentServer = AppHelper.CurrentApp.CurrentServer;
				// Reusing the stored page pushes the same instance back, keeping its view model
				// and any running download. The first visit creates the page and stores it on the
				// session for later pushes and for the download checks in switch-server and
				// logout.
				if (currentServer.OfflineModePage != null)
				{
					await navigation.NavigationPushAsync(currentServer.OfflineModePage);
				}
				else
				{
					Page page = await navigation.NavigateToAsync<OfflineModePageViewModel>(false, false);
					currentServer.OfflineModePage = page;
				}
			}
			catch (Exception e)
			{
				ErrorHelper.LogAndAlert(e);
			}
			finally
			{
				IsPageBusy = false;
				CommandHelper.RefreshCommandCanExecute(AboutCommand, ClearCacheCommand, SwitchServerCommand, OfflineModeCommand, LogoutCommand);
			}
		}
	}
}
