/*
 * Declares how view models reach the screen: a page is built for a view model type, pushed onto
 * the stack, or popped off it. Every NavigateToAsync and SlowNavigateToAsync form returns a Page,
 * and the generic constraint limits every target to an IViewModelBase.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Daltelor.MCore.Interfaces
{
    /// <summary>
    /// Finds the page of a view model by name and moves between pages; implemented by
    /// Daltelor.MCore.Services.NavigationService.
    /// </summary>
    public interface INavigationService
    {
        bool CanNavigateBack { get; }

        void SetAssemblyNameForView(string assembly_name);

        Page CreatePage(Type viewModelType);

        Task<Page> NavigateBackAsync();
        Task<Page> NavigateBackAsync(bool isAnimated);

        Task NavigationPushAsync(Page page);
        Task NavigationPushAsync(Page page, bool isAnimated);

        Task<Page> NavigateToAsync<TViewModel>() where TViewModel : IViewModelBase;
        Task<Page> NavigateToAsync<TViewModel>(bool isShowLoading) where TViewModel : IViewModelBase;
        Task<Page> NavigateToAsync<TViewModel>(bool isShowLoading, bool isAnimated) where TViewModel : IViewModelBase;
        /// <summary>
        /// The extra arguments come last as a params array, so a caller must give both the loading
        /// and animation flags before them.
        /// </summary>
        Task<Page> NavigateToAsync<TViewModel>(bool isShowLoading, bool isAnimated, params object[] args) where TViewModel : IViewModelBase;

        Task<Page> SlowNavigateToAsync<TViewModel>(bool isShowLoading, bool isAnimated) where TViewModel : IViewModelBase;
        Task<Page> SlowNavigateToAsync<TViewModel>(bool isShowLoading, bool isAnimated, params object[] args) where TViewModel : IViewModelBase;
    }
}
