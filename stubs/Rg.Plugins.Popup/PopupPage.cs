// Stand-in for Rg.Plugins.Popup (PopupPage, MoveAnimation): a popup is a plain ContentPage that the phone
// stand-in (stubs/PhoneHost) shows above the current page; written from the app's use; not the vendor's code.
using Rg.Plugins.Popup.Animations;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        public static readonly BindableProperty AnimationProperty =
            BindableProperty.Create(nameof(Animation), typeof(MoveAnimation), typeof(PopupPage));

        // Kept only: there is nothing to animate on the text screen.
        public MoveAnimation Animation
        {
            get => (MoveAnimation)GetValue(AnimationProperty);
            set => SetValue(AnimationProperty, value);
        }

        // Called by PopupNavigation once the popup is shown (there is no animation to wait for here).
        protected virtual void OnAppearingAnimationEnd()
        {
        }

        internal void SendAppearingAnimationEnd() => OnAppearingAnimationEnd();

        // A popup's Parent is the Application; Page's own back handling would then try a modal pop.
        // Returning false lets the back key close the popup instead.
        protected override bool OnBackButtonPressed() => false;
    }
}

namespace Rg.Plugins.Popup.Enums
{
    public enum MoveAnimationOptions
    {
        Center,
        Left,
        Right,
        Top,
        Bottom
    }
}

namespace Rg.Plugins.Popup.Animations
{
    public class MoveAnimation
    {
        public Enums.MoveAnimationOptions PositionIn { get; set; }
        public Enums.MoveAnimationOptions PositionOut { get; set; }
    }
}
