/*
 * Common shape of an article: integer id, key, description, package id and an operation state that
 * callers may set. It also takes on the selection, search and change-notification contracts.
 */
using System.ComponentModel;

using BRATEDOR.Stockyard.Common.Enum;

namespace BRATEDOR.Stockyard.Common.Data
{
    public interface IArticleInfo : ISelectable, ISearchableItem, INotifyPropertyChanged
    {
        int Id { get; }
        string Key { get; }
        string Description { get; }
        int PackageId { get; }
        OperationState OperationState { get; set; }
        string GetTextForMark();
    }
}
