/*
 * Code-behind for a page that saves an edited image: after a Yes/No confirmation it renders the
 * image editor's contents to PNG in memory and hands that stream to the page's view model. Any
 * exception is logged and shown to the user.
 */
using System;
using Xamarin.Forms;
using FFImageLoading.Forms;
using Xamarin.Forms.Xaml;
using Daltelor.MCore.Services;
using Daltelor.APSMobile.Portable.ViewModels;
using Daltelor.MCore.Helpers;
using Telerik.XamarinForms.ImageEditor;
using static System.Net.Mime.MediaTypeNames;
using System.IO;

namespace Daltelor.APSMobile.Portable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditStockImagePage : ContentPage
    {
        public EditStockImagePage()
        {
            InitializeComponent();
        }

        async void btnSaveImage_Clicked(object sender, EventArgs e)
        {
            try
            {
                var answer = await DisplayAlert("Save", "Are you sure you want to save this image?", "Yes", "No");

                if (!answer)
                    return;

                // If the binding context is missing or of another type, the save is silently
                // dropped.
                var viewModel = page.BindingContext as EditStockImagePageViewModel;
                if (viewModel == null)
                    return;

                // The stream is disposed only after SaveImageAsync completes, so the view model
                // must finish reading it before returning.
                using (MemoryStream ms = new MemoryStream())
                {
                    await imageEditor.SaveAsync(ms, Telerik.XamarinForms.ImageEditor.ImageFormat.Png, 92, new Size(800, 800));
                    await viewModel.SaveImageAsync(ms);
                }
            }
            catch (Exception ex)
            {
                ErrorHelper.LogAndAlert(ex);
            }
        }
    }
}
