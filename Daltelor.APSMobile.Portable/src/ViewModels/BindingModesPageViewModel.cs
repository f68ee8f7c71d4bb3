/*
 * Keeps one stored colour and shows it as hue, saturation and luminosity properties that bound
 * controls can edit one at a time. Each component setter rebuilds the whole colour through
 * Color.FromHsla from the new value and the other two current components, then assigns it to
 * Color. The Color setter is the only place that changes the stored value. It raises change
 * notifications for all four colour properties and then recomputes Name as the nearest named
 * colour.
 */
using Daltelor.MCore.ViewModels;
using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable.ViewModels
{
    public partial class BindingModesPageViewModel : PageViewModelBase
    {
        private string _name = null;

        public double Hue
        {
            get { return _color.Hue; }
            set
            {
                // Equal values return early, so when a bound control writes back the value it just
                // read after a notification, no new colour is built and no loop starts.
                if (_color.Hue != value)
                {
                    // FromHsla is called without an alpha argument, so the library's default alpha
                    // applies. Example: with Saturation 1 and Luminosity 0.5, setting Hue to 0.5
                    // stores FromHsla(0.5, 1, 0.5).
                    Color = Color.FromHsla(value, _color.Saturation, _color.Luminosity);
                }
            }
        }

        public double Saturation
        {
            get { return _color.Saturation; }
            set
            {
                if (_color.Saturation != value)
                {
                    Color = Color.FromHsla(_color.Hue, value, _color.Luminosity);
                }
            }
        }

        public double Luminosity
        {
            get { return _color.Luminosity; }
            set
            {
                if (_color.Luminosity != value)
                {
                    Color = Color.FromHsla(_color.Hue, _color.Saturation, value);
                }
            }
        }

        public Color Color
        {
            get { return _color; }
            set
            {
                // Only a real change notifies. All three components are raised because any of them
                // can differ after a direct Color assignment.
                if (_color != value)
                {
                    _color = value;
                    OnPropertyChanged("Hue");
                    OnPropertyChanged("Saturation");
                    OnPropertyChanged("Luminosity");
                    OnPropertyChanged("Color");

                    // Name is refreshed after the notifications, through its private setter, so it
                    // can change only when the colour does.
                    Name = NamedColor.GetNearestColorName(_color);
                }
            }
        }

        public string Name
        {
            get
            {
                return _name;
            }
            private set
            {
                SetProperty(ref _name, value);
            }
        }
    }
}
