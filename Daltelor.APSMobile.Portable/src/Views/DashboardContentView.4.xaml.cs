/*
 * Part of a partial Xamarin.Forms ContentView that declares only an empty constructor.
 */
using Xamarin.Forms;

namespace Daltelor.APSMobile.Portable.Views
{ 
    public partial class DashboardContentView : ContentView
    {
		/// <summary>
		/// Body is empty, so this part runs no setup.
		/// </summary>
		public DashboardContentView ()
		{
        }
    }
}
