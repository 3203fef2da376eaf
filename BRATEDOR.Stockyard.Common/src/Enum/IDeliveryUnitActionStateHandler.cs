namespace BRATEDOR.Stockyard.Common.Enum
{
    /// <summary>
    /// Text and colours of a raw delivery unit action state; no further rules.
    /// </summary>
    public interface IDeliveryUnitActionStateHandler : IEnumValueHandler
    {
    }
}
