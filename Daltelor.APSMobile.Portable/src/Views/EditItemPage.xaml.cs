/*
 * Popup page that asks its bound view model to load data on its first appearance only.
 */
using Daltelor.APSMobile.Portable.ViewModels;
using Rg.Plugins.Popup.Pages;

namespace Daltelor.APSMobile.Portable.Views
{
    public partial class EditItemPage : PopupPage
    {
        #region 생성자..


        #endregion

        #region Override 함수...

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // A binding context of another type, or none, makes this method do nothing.
            var pageContext = BindingContext as EditItemPageViewModel;

            if (pageContext != null)
            {
                if (pageContext.IsLoaded == false)
                {
                    // The flag is set before loading, so later appearances skip loading even if
                    // LoadData throws.
                    pageContext.IsLoaded = true;
                    pageContext.LoadData();
                }
            }
        }

        #endregion
    }
}
