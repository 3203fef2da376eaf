/*
 * Serves as a base for article entries: derived classes supply the identity data, while this class
 * keeps an operation state and a selection flag set from the UI. A selection parent is attached
 * through the explicit ISelectable.SetParent. Each real change of IsSelected is reported to that
 * parent first and then to PropertyChanged subscribers.
 */
using BRATEDOR.Stockyard.Common.Enum;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;


namespace BRATEDOR.Stockyard.Common.Data
{
  public abstract class ArticleInfoBase : IArticleInfo, ISelectable
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private OperationState _operationState;
    private ISelectionParent? _selectionParent;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool _isSelected;

    public abstract int Id { get; }
    public abstract string Key { get; }
    public abstract string? Description { get; }
    public abstract int PackageId { get; }

    public OperationState OperationState
    {
      get => _operationState;
      set
      {
        if (_operationState == value) return;

        _operationState = value;
        NotifyPropertyChanged();
      }
    }

    void ISelectable.SetParent(ISelectionParent parent)
    {
      SetParent(parent);
    }

    /// <summary>
    /// Accepts null, so derived classes can detach the item; later selection changes then go only
    /// to the event.
    /// </summary>
    protected void SetParent(ISelectionParent? parent)
    {
      _selectionParent = parent;
    }

    /// <summary>
    /// Hier erfolgt die Selektion des Artikels über die Oberfläche
    /// </summary>
    public bool IsSelected
    {
      get => _isSelected;
      set
      {
        if (_isSelected == value) return;

        _isSelected = value;
        // The parent learns of the new value before bound views do; with no parent set, only the
        // event fires.
        _selectionParent?.SelectionChaged(this);
        NotifyPropertyChanged();
      }
    }

    public void UpdatePropsAfterSearch()
    {
      // Raises a change for Description without altering any state, so bound views re-read the
      // derived class's value.
      NotifyPropertyChanged(nameof(Description));
    }

    public virtual string? GetTextForMark()
    {
      // Returns null unless a derived class overrides it.
      return null;
    }

    public event PropertyChangedEventHandler? PropertyChanged;

    protected void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
    {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
  }
}
