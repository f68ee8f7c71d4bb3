// Stand-in written for this project for ProgressRingControl.Forms.Plugin (ProgressRing): a plain Xamarin.Forms ProgressBar that keeps the ring's colours and thickness; not the vendor's code.
using Xamarin.Forms;

namespace ProgressRingControl.Forms.Plugin
{
    /// <summary>
    /// Shows its Progress (0 to 1) as a ProgressBar does; the ring settings are kept as set.
    /// </summary>
    public class ProgressRing : ProgressBar
    {
        public static readonly BindableProperty RingProgressColorProperty =
            BindableProperty.Create(nameof(RingProgressColor), typeof(Color), typeof(ProgressRing), Color.Default);

        public static readonly BindableProperty RingThicknessProperty =
            BindableProperty.Create(nameof(RingThickness), typeof(double), typeof(ProgressRing), 5.0);

        public Color RingProgressColor
        {
            get { return (Color)GetValue(RingProgressColorProperty); }
            set { SetValue(RingProgressColorProperty, value); }
        }

        public double RingThickness
        {
            get { return (double)GetValue(RingThicknessProperty); }
            set { SetValue(RingThicknessProperty, value); }
        }
    }
}
