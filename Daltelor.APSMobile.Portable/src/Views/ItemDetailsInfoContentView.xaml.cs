/*
 * Loads the view's XAML, then gives the stock slide view its item template.
 */
using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable.Views
{
    public partial class ItemDetailsInfoContentView : ContentView
    {
        public ItemDetailsInfoContentView()
        {
            InitializeComponent();
            // stockSlideView is set only once InitializeComponent has run.
            stockSlideView.ItemTemplate = CreateStockImageTemplate();
        }
    }
}
