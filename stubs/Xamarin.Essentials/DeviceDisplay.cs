// Stand-in written for this project for Xamarin.Essentials (DeviceDisplay): a phone-sized display, as there is no phone here; not the vendor's code.
namespace Xamarin.Essentials
{
    public static class DeviceDisplay
    {
        /// <summary>A portrait phone screen, 1080 x 1920 pixels.</summary>
        public static DisplayInfo MainDisplayInfo => new DisplayInfo(1080);
    }

    public readonly struct DisplayInfo
    {
        public DisplayInfo(double width)
        {
            Width = width;
        }

        /// <summary>Width in pixels.</summary>
        public double Width { get; }
    }
}
