// Stand-in for Telerik UI for Xamarin (ObservableItemCollection) written for this project; not the vendor's code.
using System.Collections.ObjectModel;

namespace Telerik.XamarinForms.Common
{
    /// <summary>An ObservableCollection the app fills (with its own AddRange extension) and binds lists to.</summary>
    public class ObservableItemCollection<T> : ObservableCollection<T>
    {
    }
}
