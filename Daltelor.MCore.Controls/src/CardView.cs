/*
 * A Frame subclass that adds a bindable ShadowRadius value and, when constructed, gives itself a
 * style with a shadow, a white background, corner radius 12 and padding 20.
 */
using Xamarin.Forms;

namespace Daltelor.MCore.Controls
{
    public class CardView : Frame
    {
        /// <summary>
        /// ShadowRadius defaults to 5.25 and is only stored; nothing in this class reads it.
        /// </summary>
        public static readonly BindableProperty ShadowRadiusProperty =
            BindableProperty.Create(propertyName: "ShadowRadius",
                returnType: typeof(float),
                declaringType: typeof(CardView),
                defaultValue: (float)5.25,
                defaultBindingMode: BindingMode.OneWay);

        public float ShadowRadius
        {
            get { return (float)base.GetValue(ShadowRadiusProperty); }
            set { base.SetValue(ShadowRadiusProperty, value); }
        }

        public CardView()
        {
            var cardStyle = new Style(typeof(CardView))
            {
                Setters =
                {
                    new Setter() { Property = Frame.HasShadowProperty, Value = true },
                    new Setter() { Property = BackgroundColorProperty, Value = Color.White },
                    new Setter() { Property = Frame.CornerRadiusProperty, Value = 12 },
                    new Setter() { Property = Frame.PaddingProperty, Value = 20 }
                }
            };

            // Values set directly on the control override style setters, so properties given later
            // in XAML or code still win over these defaults.
            this.Style = cardStyle;
        }
    }
}
