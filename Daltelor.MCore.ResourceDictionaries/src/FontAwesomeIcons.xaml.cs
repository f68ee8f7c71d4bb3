/*
 * Builds a Xamarin.Forms resource dictionary that is filled from its paired XAML markup when
 * constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Daltelor.MCore.ResourceDictionaries
{
    public partial class FontAwesomeIcons : ResourceDictionary
    {
        public FontAwesomeIcons()
        {
            InitializeComponent();
        }
    }
}
