/*
 * Defines the two check states a delivery unit item can have.
 */
namespace BRATEDOR.PPS.Common.Client.Enum
{
    public enum DeliveryUnitItemCheckState
    {
        Checked,
        Unechecked,
    }
}
