/*
 * Abstract root view model that adds navigation helpers to BindableBase. InitializeAsync is an
 * overridable hook that completes immediately by default, and NavigateBack navigates only when a
 * navigation service is registered and reports that it can go back.
 */
using System;
using System.Threading.Tasks;
using Daltelor.MCore.Interfaces;
using Xamarin.Forms;

namespace Daltelor.MCore.ViewModels
{
    public abstract class ViewModelBase : BindableBase, IViewModelBase
    {
        #region Fields

        #endregion

        #region Properties
        internal virtual Task InitializeAsync(object parameter)
        {
            // Returns an already completed task, so awaiting the default does nothing.
            return Task.FromResult(false);
        }

        protected INavigationService NavigationService
        {
            // Resolved from DependencyService on every access, so NavigateBack looks the service
            // up as many as three times.
            get { return DependencyService.Get<INavigationService>(); }
        }

        protected async Task NavigateBack()
        {
            if (NavigationService != null && NavigationService.CanNavigateBack)
            {
                await NavigationService.NavigateBackAsync();
            }
        }
        #endregion

        #region Constructors

        protected ViewModelBase()
        {

        }
        #endregion
    }
}
