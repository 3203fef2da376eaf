namespace BRATEDOR.Stockyard.Common.Enum
{
  /// <summary>
  /// The handler places the raw storage order state before or after the in progress and done stages;
  /// without a handler both answers are false.
  /// </summary>
  public class StoreCommissState : EnumValue
  {
    private readonly IStoreCommissStateHandler _handler;

    public StoreCommissState(int value, IStoreCommissStateHandler handler) : base(value, handler)
    {
      _handler = handler;
    }

    public bool IsLessInProgress => _handler?.GetIsLessInProgress(OriginalValue) ?? false;

    public bool IsLessDone => _handler?.GetIsLessDone(OriginalValue) ?? false;

    protected override void OnOriginalValueChanged()
    {
      NotifyPropertyChanged(nameof(IsLessInProgress));
      NotifyPropertyChanged(nameof(IsLessDone));
    }
  }
}
