namespace Daltelor.MCore.Services
{
	using System;
	using System.Linq;
	using System.Reflection;
	using System.Threading.Tasks;

	using Daltelor.MCore.Enumerations.HUD;
	using Daltelor.MCore.Interfaces;

	using Xamarin.Forms;

	/// <summary>
	/// Navigation service
	/// </summary>
	/// <seealso cref="Daltelor.MCore.Interfaces.INavigationService" />
	public class NavigationService : INavigationService
	{
		/// <summary>
		/// The view assembly
		/// </summary>
		private string _view_assembly;

		/// <summary>
		/// Gets the navigation.
		/// </summary>
		/// <value>
		/// The navigation.
		/// </value>
		private INavigation _navigation => Xamarin.Forms.Application.Current.MainPage.Navigation;

		/// <summary>
		/// Sets the name of the assembly for view.
		/// </summary>
		/// <param name="assembly_name">Name of the assembly.</param>
		public void SetAssemblyNameForView(string assembly_name)
		{
			// Name of the assembly that holds the page types. Every CreatePage and NavigateTo call
			// resolves views from it, so set it first.
			this._view_assembly = assembly_name;
		}

		/// <summary>
		/// Gets a value indicating whether this instance can navigate back.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance can navigate back; otherwise, <c>false</c>.
		/// </value>
		public bool CanNavigateBack
		{
			get
			{
				// When the main page is not a NavigationPage, this reports false without looking
				// at any stack.
				if (!(Xamarin.Forms.Application.Current.MainPage is NavigationPage mp))
				{
					return false;
				}

				return mp.Navigation.NavigationStack.Count > 1;
			}
		}

		/// <summary>
		/// Gets the page type for view model.
		/// </summary>
		/// <param name="viewModelType">Type of the view model.</param>
		/// <returns></returns>
		/// <exception cref="System.Exception">Cannot locate page type for {viewModelType}</exception>
		private Type GetPageTypeForViewModel(Type viewModelType)
		{
			string viewName = string.Empty;

			// The suffix test ignores case. For "OrderPageViewModel" the view name is "OrderPage",
			// and for "OrderViewModel" it is "OrderView". Replace swaps every occurrence of the
			// case-exact "ViewModel" in the name.
			if (viewModelType.Name.ToLower().EndsWith("pageviewmodel"))
			{
				viewName = viewModelType.Name.Replace("ViewModel", "");
			}
			else
			{
				viewName = viewModelType.Name.Replace("ViewModel", "View");
			}

			if (viewModelType.Name.Contains("`"))
			{
				// Strips the generic arity suffix. For "ListPageViewModel`1" the name becomes
				// "ListPage`1", Remove keeps only "`1", and replacing that with "" leaves
				// "ListPage".
				viewName = viewName.Replace(viewName.Remove(0, viewName.IndexOf("`")), "");
			}

			// The assembly named through SetAssemblyNameForView must be set before this runs. It
			// is loaded and scanned on every call. The match uses the simple type name only, so
			// namespaces are ignored and the first type with that name wins.
			var viewType = Assembly.Load(this._view_assembly).GetTypes().FirstOrDefault(t => t.Name == viewName);
			
			// A view model with no matching view type fails here, before any page is created or
			// pushed.
			if (viewType == null)
				throw new Exception($"Cannot locate page type for {viewModelType}");
			return viewType;
		}

		/// <summary>
		/// 创建页面对象
		/// </summary>
		/// <param name="viewModelType">Type type of the view model.</param>
		/// <returns></returns>
		public Page CreatePage(Type viewModelType)
		{
			Type pageType = this.GetPageTypeForViewModel(viewModelType);

			// The page type needs a public parameterless constructor. If the located type is not a
			// Page, the "as" cast gives null.
			Page page = Activator.CreateInstance(pageType) as Page;

			return page;
		}

		/// <summary>
		/// 创建页面对象
		/// </summary>
		/// <param name="viewModelType">Type of the view model.</param>
		/// <param name="args">The arguments.</param>
		/// <returns></returns>
		public Page CreatePage(Type viewModelType, params object[] args)
		{
			Type pageType = GetPageTypeForViewModel(viewModelType);

			// The args must match a constructor of the page type in count and type order, or
			// Activator throws.
			Page page = Activator.CreateInstance(pageType, args) as Page;

			return page;
		}

		/// <summary>
		/// 返回根视图.
		/// </summary>
		/// <returns></returns>
		public async Task NavigateToRootAsync()
		{
			// Navigation changes must happen on the UI thread, so the pop is marshalled there even
			// when the method is called from a background thread.
			await Xamarin.Forms.Device.InvokeOnMainThreadAsync(async () =>
			{
				await this._navigation.PopToRootAsync();
			});
		}

		/// <summary>
		/// 返回根视图.
		/// </summary>
		/// <param name="isAnimated">是否显示动画.</param>
		/// <returns></returns>
		public async Task NavigateToRootAsync(bool isAnimated)
		{
			await Xamarin.Forms.Device.InvokeOnMainThreadAsync(async () =>
			{
				await this._navigation.PopToRootAsync(isAnimated);
			});
		}

		/// <summary>
		/// 导航返回历史视图.
		/// </summary>
		/// <returns></returns>
		public async Task<Page> NavigateBackAsync()
		{
			// Returns the page removed from the top of the stack.
			return await Xamarin.Forms.Device.InvokeOnMainThreadAsync<Page>(async () =>
			{
				return await this._navigation.PopAsync();
			});
		}

		/// <summary>
		/// 导航返回历史视图.
		/// </summary>
		/// <param name="isAnimated">是否显示动画.</param>
		/// <returns></returns>
		public async Task<Page> NavigateBackAsync(bool isAnimated)
		{
			return await Xamarin.Forms.Device.InvokeOnMainThreadAsync<Page>(async () =>
			{
				return await this._navigation.PopAsync(isAnimated);
			});
		}

		/// <summary>
		/// 视图堆栈视图入栈.
		/// </summary>
		/// <param name="page">The page.</param>
		/// <returns></returns>
		public async Task NavigationPushAsync(Page page)
		{
			await Xamarin.Forms.Device.InvokeOnMainThreadAsync(async () =>
			{
				// The push goes to the navigation of the current MainPage, read at the time of the
				// call.
				await this._navigation.PushAsync(page);
			});
		}

		/// <summary>
		/// 视图堆栈视图入栈.
		/// </summary>
		/// <param name="page">The page.</param>
		/// <param name="isAnimated">是否显示动画.</param>
		/// <returns></returns>
		public async Task NavigationPushAsync(Page page, bool isAnimated)
		{
			await Xamarin.Forms.Device.InvokeOnMainThreadAsync(async () =>
			{
				await this._navigation.PushAsync(page, isAnimated);
			});
		}

		/// <summary>
		/// Navigates to asynchronous.
		/// </summary>
		/// <typeparam name="TViewModel">The type of the view model.</typeparam>
		/// <returns></returns>
		/// <exception cref="Exception">Type of the view model."></exception>
		public Task<Page> NavigateToAsync<TViewModel>() where TViewModel : IViewModelBase
		{
			// Shows no overlay and pushes without animation.
			return InternalNavigateToAsync(typeof(TViewModel), false, false);
		}

		public Task<Page> NavigateToAsync<TViewModel>(bool isShowLoading) where TViewModel : IViewModelBase
		{
			// Pushes without animation.
			return InternalNavigateToAsync(typeof(TViewModel), isShowLoading, false);
		}

		/// <summary>
		/// Navigates to asynchronous.
		/// </summary>
		/// <typeparam name="TViewModel">The type of the view model.</typeparam>
		/// <param name="isShowLoading">是否显示过度层</param>
		/// <param name="isAnimated">Is Animated.</param>
		/// <returns></returns>
		/// <exception cref="Exception">Type of the view model."></exception>
		public Task<Page> NavigateToAsync<TViewModel>(bool isShowLoading, bool isAnimated) where TViewModel : IViewModelBase
		{
			return InternalNavigateToAsync(typeof(TViewModel), isShowLoading, isAnimated);
		}

		/// <summary>
		/// Navigates to asynchronous.
		/// </summary>
		/// <typeparam name="TViewModel">The type of the view model.</typeparam>
		/// <param name="isShowLoading">是否显示过度层</param>
		/// <param name="isAnimated">Is Animated.</param>
		/// <param name="args">The arguments.</param>
		/// <returns></returns>
		/// <exception cref="Exception">Type of the view model."></exception>
		public Task<Page> NavigateToAsync<TViewModel>(bool isShowLoading, bool isAnimated, params object[] args) where TViewModel : IViewModelBase
		{
			return InternalNavigateToAsync(typeof(TViewModel), isShowLoading, isAnimated, args);
		}

		/// <summary>
		/// Internals the navigate to asynchronous.
		/// </summary>
		/// <param name="viewModelType">Type of the view model.</param>
		/// <param name="isShowLoading">是否显示过度层</param>
		/// <param name="isAnimated">Is Animated.</param>
		/// <returns></returns>
		private async Task<Page> InternalNavigateToAsync(Type viewModelType, bool isShowLoading, bool isAnimated)
		{
			IHUDService hud = null;

			Page page = null;

			// The HUD is fetched and shown off the UI thread, while the page itself is built on
			// the main thread. The push runs only after both steps finish.
			await Task.Run(async () =>
			{
				if (isShowLoading)
				{
					hud = Xamarin.Forms.DependencyService.Get<IHUDService>(DependencyFetchTarget.GlobalInstance);
					// The same global HUD instance is shared with every other caller. A missing
					// registration just skips the overlay.
					hud?.Show(null, -1, MaskType.Clear, null);
				}

				page = await Xamarin.Forms.Device.InvokeOnMainThreadAsync<Page>(() =>
				{
					return this.CreatePage(viewModelType);
				});
			});

			// The push is awaited directly, not marshalled, so it runs on whatever context resumed
			// after the awaited Task.Run.
			await this._navigation.PushAsync(page, isAnimated);

			//隐藏过度层
			if (isShowLoading)
			{
				// The overlay is dismissed only after the push has completed, so it stays up for
				// the whole build and push.
				hud?.Dismiss();
			}

			return page;
		}

		/// <summary>
		/// Internals the navigate to asynchronous.
		/// </summary>
		/// <param name="viewModelType">Type of the view model.</param>
		/// <param name="isShowLoading">是否显示过度层</param>
		/// <param name="isAnimated">Is Animated.</param>
		/// <param name="args">The arguments.</param>
		/// <returns></returns>
		private async Task<Page> InternalNavigateToAsync(Type viewModelType, bool isShowLoading, bool isAnimated, params object[] args)
		{
			IHUDService hud = null;

			Page page = null;

			// Same sequence as the parameterless overload, except that the page is built from the
			// given constructor arguments.
			await Task.Run(async () =>
			{
				if (isShowLoading)
				{
					hud = Xamarin.Forms.DependencyService.Get<IHUDService>(DependencyFetchTarget.GlobalInstance);
					hud?.Show(null, -1, MaskType.Clear, null);
				}

				page = await Xamarin.Forms.Device.InvokeOnMainThreadAsync<Page>(() =>
				{
					return this.CreatePage(viewModelType, args);
				});
			});

			await this._navigation.PushAsync(page, isAnimated);

			//隐藏过度层
			if (isShowLoading)
			{
				hud?.Dismiss();
			}

			return page;
		}

		/// <summary>
		/// Slow Navigates to asynchronous.
		/// </summary>
		/// <typeparam name="TViewModel">The type of the view model.</typeparam>
		/// <returns></returns>
		/// <exception cref="Exception">Type of the view model."></exception>
		public Task<Page> SlowNavigateToAsync<TViewModel>() where TViewModel : IViewModelBase
		{
			// Shows no overlay and pushes without animation.
			return InternalSlowNavigateToAsync(typeof(TViewModel), false, false);
		}

		/// <summary>
		/// Slow Navigates to asynchronous.
		/// </summary>
		/// <typeparam name="TViewModel">The type of the view model.</typeparam>
		/// <param name="isShowLoading">是否显示过度层</param>
		/// <param name="isAnimated">Is Animated.</param>
		/// <returns></returns>
		/// <exception cref="Exception">Type of the view model."></exception>
		public Task<Page> SlowNavigateToAsync<TViewModel>(bool isShowLoading, bool isAnimated) where TViewModel : IViewModelBase
		{
			return InternalSlowNavigateToAsync(typeof(TViewModel), isShowLoading, isAnimated);
		}

		/// <summary>
		/// Slow Navigates to asynchronous.
		/// </summary>
		/// <typeparam name="TViewModel">The type of the view model.</typeparam>
		/// <param name="isShowLoading">是否显示过度层</param>
		/// <param name="isAnimated">Is Animated.</param>
		/// <param name="args">The arguments.</param>
		/// <returns></returns>
		/// <exception cref="Exception">Type of the view model."></exception>
		public Task<Page> SlowNavigateToAsync<TViewModel>(bool isShowLoading, bool isAnimated, params object[] args) where TViewModel : IViewModelBase
		{
			return InternalSlowNavigateToAsync(typeof(TViewModel), isShowLoading, isAnimated, args);
		}

		/// <summary>
		/// Internals the Slow navigate to asynchronous.
		/// </summary>
		/// <param name="viewModelType">Type of the view model.</param>
		/// <param name="isShowLoading">是否显示过度层</param>
		/// <param name="isAnimated">Is Animated.</param>
		/// <returns></returns>
		private async Task<Page> InternalSlowNavigateToAsync(Type viewModelType, bool isShowLoading, bool isAnimated)
		{
			IHUDService hud = null;

			if (isShowLoading)
			{
				// Unlike the non-slow variant, only the HUD work runs in the background. Page
				// creation is awaited on the caller's flow after the overlay call has returned.
				await Task.Run(() =>
				{
					hud = Xamarin.Forms.DependencyService.Get<IHUDService>(DependencyFetchTarget.GlobalInstance);
					hud?.Show(null, -1, MaskType.Clear, null);
				});
			}

			// Page construction is marshalled to the main thread because Xamarin.Forms pages must
			// be created there.
			Page page = await Xamarin.Forms.Device.InvokeOnMainThreadAsync<Page>(() =>
			{
				return this.CreatePage(viewModelType);
			});

			await this._navigation.PushAsync(page, isAnimated);

			//隐藏过度层
			if (isShowLoading)
			{
				hud?.Dismiss();
			}

			return page;
		}

		/// <summary>
		/// Internals the slow navigate to asynchronous.
		/// </summary>
		/// <param name="viewModelType">Type of the view model.</param>
		/// <param name="isShowLoading">是否显示过度层</param>
		/// <param name="isAnimated">Is Animated.</param>
		/// <param name="args">The arguments.</param>
		/// <returns></returns>
		private async Task<Page> InternalSlowNavigateToAsync(Type viewModelType, bool isShowLoading, bool isAnimated, params object[] args)
		{
			IHUDService hud = null;

			if (isShowLoading)
			{
				// Same pattern as the parameterless slow overload, with the page built from args.
				await Task.Run(() =>
				{
					hud = Xamarin.Forms.DependencyService.Get<IHUDService>(DependencyFetchTarget.GlobalInstance);
					hud?.Show(null, -1, MaskType.Clear, null);
				});
			}

			Page page = await Xamarin.Forms.Device.InvokeOnMainThreadAsync<Page>(() =>
			{
				return this.CreatePage(viewModelType, args);
			});

			await this._navigation.PushAsync(page, isAnimated);

			//隐藏过度层
			if (isShowLoading)
			{
				hud?.Dismiss();
			}

			return page;
		}
	}
}
