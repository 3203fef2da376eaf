namespace BRATEDOR.Stockyard.Common.Enum
{
  /// <summary>
  /// The handler tells whether the raw value counts as checked; without a handler it never does.
  /// </summary>
  public class DeliveryUnitItemState : EnumValue
  {
    private readonly IDeliveryUnitItemStateHandler _handler;

    public DeliveryUnitItemState(int value, IDeliveryUnitItemStateHandler handler) : base(value, handler)
    {
      _handler = handler;
    }

    public bool IsChecked => _handler?.IsChecked(OriginalValue) ?? false;

    protected override void OnOriginalValueChanged()
    {
      NotifyPropertyChanged(nameof(IsChecked));
    }
  }
}
