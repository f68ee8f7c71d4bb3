/*
 * Wires the page view model to the view models of its two child views, selects the starting tab on
 * first appearance, and replaces the hardware back button with navigation that asks before leaving
 * an order in Add or Edit status.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Daltelor.APSMobile.Portable.Enumerations;
using Daltelor.APSMobile.Portable.ViewModels;

namespace Daltelor.APSMobile.Portable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DirectInvoiceDetailsPage : ContentPage
    {
        public DirectInvoiceDetailsPage()
        {
            // Must run first, because it creates cvGeneral, cvItems and the binding contexts the
            // links below read.
            InitializeComponent();

            // Links each child view model to the page view model both ways; a context of another
            // type is skipped without error.
            if (this.BindingContext is DirectInvoiceDetailsPageViewModel pageVM)
            {
                if (cvGeneral.BindingContext is DirectInvoiceDetailsGeneralContentViewModel cvGeneralVM)
                {
                    pageVM.GeneralVM = cvGeneralVM;
                    cvGeneralVM.ParentVM = pageVM;
                }

                if (cvItems.BindingContext is DirectInvoiceDetailsItemsContentViewModel cvItemsVM)
                {
                    pageVM.ItemsVM = cvItemsVM;
                    cvItemsVM.ParentVM = pageVM;
                }
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // IsLoaded keeps the tab from being reset when the page reappears after a pushed page
            // is popped.
            if (this.BindingContext is DirectInvoiceDetailsPageViewModel pageVM && pageVM.IsLoaded == false)
            {
                pageVM.IsLoaded = true;
                pageVM.SelectedTab = tabGeneral;
            }
        }

        protected override bool OnBackButtonPressed()
        {
            // The prompt is awaited, but this override must return at once, so the work is queued.
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (this.BindingContext is DirectInvoiceDetailsPageViewModel pageVM)
                {
                    if (pageVM.PageStatus == TrxStatus.Add || pageVM.PageStatus == TrxStatus.Edit)
                    {
                        if (await this.DisplayAlert("Leave this order", "Your order will not be saved if you leave now.", "Confirm", "Cancel"))
                        {
                            await this.Navigation.PopAsync();
                        }
                    }
                    else
                    {
                        await this.Navigation.PopAsync();
                    }
                }
                else
                {
                    await this.Navigation.PopAsync();
                }
            });

            // True cancels the default back action, so the page pops only in the queued code, and
            // stays on Cancel.
            return true;
        }
    }
}
