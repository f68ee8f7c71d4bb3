/*
 * Code-behind for a cart page that marks its view model loaded and reruns its search each time the
 * page appears, and passes every list checkbox toggle to the view model's selection handler.
 */
using Daltelor.APSMobile.Portable.ViewModels;
using Daltelor.MCore.ViewModels;
using Telerik.XamarinForms.DataControls.ListView;
using Telerik.XamarinForms.Primitives;
using Xamarin.Forms;



namespace Daltelor.APSMobile.Portable.Views
{
    public partial class MyCartPage : ContentPage
    {
        public MyCartPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Both handlers do nothing unless the binding context is a MyCartPageViewModel.
            if (this.BindingContext is MyCartPageViewModel vm)
            {
                if (!vm.IsLoaded)
                {
                    vm.IsLoaded = true;
                }

                // This runs on every appearance, not just the first, so returning to the page
                // refreshes the cart.
                vm.Search();
            }
        }


        private void RadCheckBox_IsCheckedChanged(object sender, Telerik.XamarinForms.Primitives.CheckBox.IsCheckedChangedEventArgs e)
        {
            if (this.BindingContext is MyCartPageViewModel vm)
                vm.OnSelectItemCommand();
        }
    }
}
