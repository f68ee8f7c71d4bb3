namespace Daltelor.APSMobile.Portable.Views
{
    using System;
    using System.CodeDom.Compiler;
    using FFImageLoading.Cache;
    using FFImageLoading.Forms;
    using Telerik.XamarinForms.Primitives;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    public partial class ItemDetailsInfoContentView : ContentView
    {
        /// <summary>
        /// FindByName returns null if the XAML has no element named stockSlideView.
        /// </summary>
        void __InitComponentRuntime()
        {
            Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(ItemDetailsInfoContentView));
            stockSlideView = this.FindByName<RadSlideView>("stockSlideView");
        }

        DataTemplate CreateStockImageTemplate()
        {
            return new DataTemplate(() =>
            {
                var image = new CachedImage
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Aspect = Aspect.Fill,
                    CacheType = CacheType.None,
                    CacheDuration = TimeSpan.Zero,
                    DownsampleToViewSize = true
                };
                image.SetBinding(CachedImage.SourceProperty, "ImageSource");

                var tapGesture = new TapGestureRecognizer();
                // The image's BindingContext is the image item, so the command is read from the
                // slide view's BindingContext. The stockSlideView field is read each time an item
                // is built.
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.ViewImageCommand", source: stockSlideView));
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                image.GestureRecognizers.Add(tapGesture);

                return new ContentView { Content = image };
            });
        }
    }
}
