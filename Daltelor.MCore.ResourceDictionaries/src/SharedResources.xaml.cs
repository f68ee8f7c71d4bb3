/*
 * Constructs a resource dictionary whose entries are loaded from the matching XAML by
 * InitializeComponent.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Daltelor.MCore.ResourceDictionaries
{
    public partial class SharedResources : ResourceDictionary
    {
        public SharedResources()
        {
            InitializeComponent();
        }
    }
}
