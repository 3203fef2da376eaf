namespace BRATEDOR.Stockyard.Common.Enum
{
  /// <summary>
  /// IsDefined is false when the server has no action state for the delivery unit.
  /// </summary>
  public class DeliveryUnitActionState : EnumValue
  {
    public DeliveryUnitActionState(int value, bool isDefined, IDeliveryUnitActionStateHandler handler) : base(value, handler)
    {
      IsDefined = isDefined;
    }

    public bool IsDefined { get; }
  }
}
