using System;
using System.Collections.Generic;
using System.Linq;


namespace BRATEDOR.Stockyard.Common.Data
{
  /// <summary>
  /// Keeps track of the selection in a list of selectable items. The items report each change of
  /// IsSelected here, and the owner learns of it through the callback.
  /// </summary>
  public class SelectionParent<T> : ISelectionParent where T : ISelectable
  {
    private readonly Action _selectionChanged;
    private IEnumerable<T> _items = Enumerable.Empty<T>();
    private bool _isChangingAll;

    public SelectionParent(Action selectionChanged)
    {
      _selectionChanged = selectionChanged;
    }

    /// <summary>
    /// Points the selection at the given list and makes this the parent of every item in it. The
    /// list is kept, not copied, so later reads see its current content. This changes no
    /// selection, so the owner is not called.
    /// </summary>
    public void Initialize(IEnumerable<T> items)
    {
      _items = items ?? Enumerable.Empty<T>();
      foreach (var item in _items)
        item.SetParent(this);
    }

    /// <summary>
    /// True only for a list with at least one item, all of them selected.
    /// </summary>
    public bool AllSelected => _items.Any() && _items.All(i => i.IsSelected);

    /// <summary>
    /// A snapshot of the selected items in list order.
    /// </summary>
    public T[] SelectedItems => _items.Where(i => i.IsSelected).ToArray();

    public int SelectedItemsCount => _items.Count(i => i.IsSelected);

    public void SelectAll()
    {
      SetAllSelected(true);
    }

    public void UnselectAll()
    {
      SetAllSelected(false);
    }

    /// <summary>
    /// The items report their changes one by one; the owner is told once, after all have changed.
    /// </summary>
    private void SetAllSelected(bool isSelected)
    {
      _isChangingAll = true;
      try
      {
        foreach (var item in _items)
          item.IsSelected = isSelected;
      }
      finally
      {
        _isChangingAll = false;
      }
      _selectionChanged?.Invoke();
    }

    void ISelectionParent.SelectionChaged(ISelectable selectable)
    {
      if (_isChangingAll) return;

      _selectionChanged?.Invoke();
    }
  }
}
