/*
 * Observable list of one group's items tagged with a fixed key, built from a LINQ grouping or from
 * a key and items copied at construction.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace lanbeVia.Data
{
    public class ObservableGroupCollection<S, T> : ObservableCollection<T>
    {
        public ObservableGroupCollection(IGrouping<S, T> group) : base(group)
        {
            Key = group.Key;
        }

        public ObservableGroupCollection(S key, IEnumerable<T> items) : base(items)
        {
            Key = key;
        }

        public S Key { get; }
    }
}
