/*
 * Delivery unit state value whose text and colors come from its handler.
 */
namespace BRATEDOR.Stockyard.Common.Enum
{
  public class DeliveryUnitState : EnumValue
  {
    public DeliveryUnitState(int value, IDeliveryUnitStateHandler handler) : base(value, handler)
    {
    }
  }
}
