// Stand-in for Telerik UI for Xamarin (RadListView enums and event arguments) written for this project; not the vendor's code.
using System;

namespace Telerik.XamarinForms.DataControls.ListView
{
    public enum SelectionMode
    {
        None,
        Single
    }

    public enum LoadOnDemandMode
    {
        Automatic
    }

    /// <summary>Arguments of RadListView.RefreshRequested and PullToRefreshRequested.</summary>
    public class PullToRefreshRequestedEventArgs : EventArgs
    {
    }
}
