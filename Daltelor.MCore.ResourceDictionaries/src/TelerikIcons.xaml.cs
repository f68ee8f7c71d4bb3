/*
 * A resource dictionary that gets its entries from its companion XAML file during construction.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Daltelor.MCore.ResourceDictionaries
{
    public partial class TelerikIcons : ResourceDictionary
    {
        public TelerikIcons()
        {
            InitializeComponent();
        }
    }
}
