/*
 * Serves as a base for a delivery unit item whose fixed data comes from derived classes, while the
 * counted CurrentAmount and a check operation state are held here for the UI. Setting
 * CurrentAmount also re-announces IsAmountOk, which compares the expected Amount with it through
 * EqualsCoord. Size members read through the article only when it is an IArticleProductInfo.
 */
using BRATEDOR.Common.Math;
using BRATEDOR.Stockyard.Common.Enum;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;


namespace BRATEDOR.Stockyard.Common.Data
{
  public abstract class DeliveryUnitItemBase : IDeliveryUnitItem, INotifyPropertyChanged
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private double _currentAmount;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private OperationState _checkOperationState;

    public abstract int Id { get; }
    public abstract string Key { get; }
    public abstract DeliveryUnitItemState State { get; }
    public abstract IArticleInfo ArticleInfo { get; }
    public abstract double Amount { get; }
    public abstract string AmountUnit { get; }
    public abstract ArticleProductState ArticleProductState { get; }
    public abstract IStorePosition? CurrentPosition { get; }

    public double CurrentAmount
    {
      get => _currentAmount;
      set
      {
        if (_currentAmount == value) return;

        _currentAmount = value;
        NotifyPropertyChanged();
        // IsAmountOk has no storage of its own, so it must be announced whenever CurrentAmount
        // changes, or bound views keep showing the old result.
        NotifyPropertyChanged(nameof(IsAmountOk));
      }
    }

    public bool IsAmountOk => Amount.EqualsCoord(CurrentAmount);

    public OperationState CheckOperationState
    {
      get => _checkOperationState;
      set
      {
        if (_checkOperationState == value) return;

        _checkOperationState = value;
        NotifyPropertyChanged();
      }
    }

    public abstract bool IsElectronicIdFound(string electronicId);

    /// <summary>
    /// If the article is not an IArticleProductInfo, the size counts as invalid and each dimension
    /// reads 0.0.
    /// </summary>
    public bool IsSizeValid => (ArticleInfo as IArticleProductInfo)?.IsSizeValid ?? false;
    public double Length => (ArticleInfo as IArticleProductInfo)?.Length ?? default;
    public double Width => (ArticleInfo as IArticleProductInfo)?.Width ?? default;
    public double Height => (ArticleInfo as IArticleProductInfo)?.Height ?? default;


    public event PropertyChangedEventHandler? PropertyChanged;

    protected void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
    {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
  }
}
