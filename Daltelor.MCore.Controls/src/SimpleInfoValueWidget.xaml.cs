/*
 * A card showing two labels whose text follows the bindable Title and Value strings. Each label is
 * bound one way to its property with the widget itself as the source, so setting either property,
 * directly or through a binding, updates the matching label.
 */
using Xamarin.Forms;

namespace Daltelor.MCore.Controls
{
    public partial class SimpleInfoValueWidget : CardView
    {
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(propertyName: "Title",
            returnType: typeof(string),
            declaringType: typeof(SimpleInfoValueWidget),
            defaultValue: default(string),
            defaultBindingMode: BindingMode.OneWay);

        public static readonly BindableProperty ValueProperty = BindableProperty.Create(propertyName: "Value",
            returnType: typeof(string),
            declaringType: typeof(SimpleInfoValueWidget),
            defaultValue: default(string),
            defaultBindingMode: BindingMode.OneWay);

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public string Value
        {
            get { return (string)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public SimpleInfoValueWidget()
        {
            InitializeComponent();

            // The bindings are created after InitializeComponent because lblTitle and lblValue
            // exist only once the XAML has loaded. Using source: this keeps them tied to the
            // widget whatever BindingContext it inherits from its parent.
            lblTitle.SetBinding(Label.TextProperty, new Binding("Title", source: this));
            lblValue.SetBinding(Label.TextProperty, new Binding("Value", source: this));
        }
    }
}
