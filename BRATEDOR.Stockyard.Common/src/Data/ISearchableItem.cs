/*
 * Item that can refresh its properties once a search has run.
 */
using System.ComponentModel;

namespace BRATEDOR.Stockyard.Common.Data
{
    public interface ISearchableItem : INotifyPropertyChanged
    {
        void UpdatePropsAfterSearch();
    }
}
