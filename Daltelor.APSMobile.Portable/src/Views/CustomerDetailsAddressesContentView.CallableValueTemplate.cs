/*
 * Builds templates for tappable values: each item shows as an underlined blue label bound to the
 * item itself, and tapping it runs the CallCustomerCommand of this view's binding context with
 * that item as parameter.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Daltelor.APSMobile.Portable.Views
{
    public partial class CustomerDetailsAddressesContentView : ContentView
    {
        /// <summary>
        /// Each read builds a new template, and both properties yield identical ones.
        /// </summary>
        internal DataTemplate FirstCallableValueTemplate => CreateCallableValueTemplate();

        internal DataTemplate SecondCallableValueTemplate => CreateCallableValueTemplate();

        private DataTemplate CreateCallableValueTemplate()
        {
            return new DataTemplate(() =>
            {
                var label = new Label();
                label.SetBinding(Label.TextProperty, ".");
                label.Style = FindStyle("FormValueLabelStyle");
                label.TextDecorations = TextDecorations.Underline;
                label.TextColor = Color.Blue;

                var tapGesture = new TapGestureRecognizer();
                // Using this view as source takes the command from the view's BindingContext, not
                // from the item's.
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.CallCustomerCommand", source: this));
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                label.GestureRecognizers.Add(tapGesture);

                return label;
            });
        }

        private Style FindStyle(string key)
        {
            // Walks from this view up its parents, so the nearest resource dictionary holding the
            // key wins.
            for (Element element = this; element != null; element = element.Parent)
            {
                // A non-Style value under the key ends the search with null.
                if (element is VisualElement visual && visual.Resources != null && visual.Resources.TryGetValue(key, out object value))
                    return value as Style;
            }

            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out object appValue))
                return appValue as Style;

            // Null leaves the label with its default style.
            return null;
        }
    }
}
