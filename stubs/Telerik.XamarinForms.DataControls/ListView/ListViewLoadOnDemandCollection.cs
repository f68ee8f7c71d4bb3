// Stand-in for Telerik UI for Xamarin (ListViewLoadOnDemandCollection) written for this project; not the vendor's code.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;

namespace Telerik.XamarinForms.DataControls.ListView
{
    /// <summary>
    /// A collection that, when a RadListView showing it asks for more, runs its loader off the
    /// calling thread and adds what the loader returns (nothing when it returns null).
    /// </summary>
    public class ListViewLoadOnDemandCollection : ObservableCollection<object>
    {
        readonly Func<CancellationToken, IEnumerable> loader;
        bool loading;

        public ListViewLoadOnDemandCollection(Func<CancellationToken, IEnumerable> loader)
        {
            this.loader = loader;
        }

        internal async Task LoadMoreAsync()
        {
            if (loading || loader == null)
                return;
            loading = true;
            try
            {
                var more = await Task.Run(() => loader(CancellationToken.None));
                if (more != null)
                {
                    foreach (var item in more)
                        Add(item);
                }
            }
            finally
            {
                loading = false;
            }
        }
    }
}
