/*
 * A Grid whose three labels show FirstValue, SecondValue and Caption. These are plain properties:
 * setting one writes straight into its label, but they raise no change notification and cannot be
 * targets of a data binding. VersusStyle chooses between Primary and Default styles by copying one
 * set of entries into four shared resource keys, ValueStyle, VSStyle, CaptionStyle and GoStyle, in
 * this view's Resources. The constructor applies the Default set at once, so those keys are filled
 * from the start.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Daltelor.MCore.Controls
{
    public partial class VersusView : Grid
    {
        string _firstValue, _secondValue;
        public string _caption;
        VersusViewStyle _vsStyle;

        public string FirstValue
        {
            get { return _firstValue; }
            set
            {
                _firstValue = value;
                lblFirstValue.Text = _firstValue;
            }
        }

        public string SecondValue
        {
            get { return _secondValue; }
            set
            {
                _secondValue = value;
                lblSecondValue.Text = _secondValue;
            }
        }

        public string Caption
        {
            get { return _caption; }
            set
            {
                _caption = value;
                lblCaption.Text = value;
            }
        }

        public VersusViewStyle VersusStyle
        {
            get { return _vsStyle; }
            set
            {
                _vsStyle = value;

                // Any value other than Primary falls back to the Default set.
                if (value == VersusViewStyle.Primary)
                {
                    Resources["ValueStyle"] = Resources["PrimaryValueStyle"];
                    Resources["VSStyle"] = Resources["PrimaryVSStyle"];
                    Resources["CaptionStyle"] = Resources["PrimaryCaptionStyle"];
                    Resources["GoStyle"] = Resources["PrimaryGoStyle"];
                }
                else
                {
                    Resources["ValueStyle"] = Resources["DefaultValueStyle"];
                    Resources["VSStyle"] = Resources["DefaultVSStyle"];
                    Resources["CaptionStyle"] = Resources["DefaultCaptionStyle"];
                    Resources["GoStyle"] = Resources["DefaultGoStyle"];
                }
            }
        }


        public VersusView()
        {
            InitializeComponent();

            // All eight Primary and Default keys must be in the XAML resources, because the
            // ResourceDictionary indexer throws when a key is missing, which would fail
            // construction here.
            VersusStyle = VersusViewStyle.Default;
        }
    }
}
