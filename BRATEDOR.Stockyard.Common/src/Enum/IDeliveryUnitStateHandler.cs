namespace BRATEDOR.Stockyard.Common.Enum
{
    /// <summary>
    /// Text and colours of a raw delivery unit state; no further rules.
    /// </summary>
    public interface IDeliveryUnitStateHandler : IEnumValueHandler
    {
    }
}
