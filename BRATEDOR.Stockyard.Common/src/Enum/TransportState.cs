namespace BRATEDOR.Stockyard.Common.Enum
{
  /// <summary>
  /// The handler places the raw transport state before or after the in progress and done stages;
  /// without a handler both answers are false.
  /// </summary>
  public class TransportState : EnumValue
  {
    private readonly ITransportStateHandler _handler;

    public TransportState(int value, ITransportStateHandler handler) : base(value, handler)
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
