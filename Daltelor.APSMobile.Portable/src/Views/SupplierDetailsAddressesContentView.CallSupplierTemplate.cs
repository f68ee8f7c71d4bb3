using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SupplierDetailsAddressesContentView : ContentView
    {
        /// <summary>
        /// Builds the template for a value that calls the supplier when tapped.
        /// </summary>
        private DataTemplate CreateCallSupplierTemplate()
        {
            // The factory runs once per item, so every value gets its own label and recognizer.
            return new DataTemplate(() =>
            {
                var label = new Label
                {
                    Style = FindStyle("FormValueLabelStyle"),
                    TextDecorations = TextDecorations.Underline,
                    TextColor = Color.Blue
                };
                label.SetBinding(Label.TextProperty, new Binding("."));

                var tap = new TapGestureRecognizer();
                // Each item's context is the bare value, so the command must be resolved through
                // this view's BindingContext instead.
                tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.CallSupplierCommand", source: this));
                // The tapped value itself is passed to the command as its parameter.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                label.GestureRecognizers.Add(tap);

                return label;
            });
        }

        private Style FindStyle(string key)
        {
            // The view's own resources are searched before the application's, so a local style
            // with the same key takes precedence.
            if (Resources != null && Resources.TryGetValue(key, out var local))
            {
                // A resource under this key that is not a Style yields null.
                return local as Style;
            }

            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var global))
            {
                return global as Style;
            }

            return null;
        }
    }
}
