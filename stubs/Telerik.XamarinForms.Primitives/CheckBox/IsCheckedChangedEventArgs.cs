// Stand-in for Telerik UI for Xamarin (IsCheckedChangedEventArgs) written for this project; not the vendor's code.
using System;

namespace Telerik.XamarinForms.Primitives.CheckBox
{
    /// <summary>Arguments of RadCheckBox.IsCheckedChanged.</summary>
    public class IsCheckedChangedEventArgs : EventArgs
    {
    }
}
