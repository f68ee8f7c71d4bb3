// Stand-in written for this project for Xamarin.Forms.PinchZoomImage (PinchZoom): a plain ContentView that shows its content; there is no touch screen to pinch; not the vendor's code.
namespace Xamarin.Forms.PinchZoomImage
{
    public class PinchZoom : ContentView
    {
    }
}
