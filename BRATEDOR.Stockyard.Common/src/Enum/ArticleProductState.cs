namespace BRATEDOR.Stockyard.Common.Enum
{
  /// <summary>
  /// IsDefined is false when the source sends no state. The handler decides which article
  /// actions the current value allows; without a handler none is allowed.
  /// </summary>
  public class ArticleProductState : EnumValue
  {
    private readonly IArticleProductStateHandler _handler;

    public ArticleProductState(int value, bool isDefined, IArticleProductStateHandler handler) : base(value, handler)
    {
      IsDefined = isDefined;
      _handler = handler;
    }

    public bool IsDefined { get; }

    public bool IsPossibleSetFabricationHold => _handler?.IsPossibleSetFabricationHold(OriginalValue) ?? false;

    public bool IsPossibleSetQualityCheckHold => _handler?.IsPossibleSetQualityCheckHold(OriginalValue) ?? false;

    public bool IsPossibleResetQualityCheckHold => _handler?.IsPossibleResetQualityCheckHold(OriginalValue) ?? false;

    public bool IsPossibleScrap => _handler?.IsPossibleScrap(OriginalValue) ?? false;

    protected override void OnOriginalValueChanged()
    {
      // The allowed actions derive from OriginalValue, so they change with it.
      NotifyPropertyChanged(nameof(IsPossibleSetFabricationHold));
      NotifyPropertyChanged(nameof(IsPossibleSetQualityCheckHold));
      NotifyPropertyChanged(nameof(IsPossibleResetQualityCheckHold));
      NotifyPropertyChanged(nameof(IsPossibleScrap));
    }
  }
}
