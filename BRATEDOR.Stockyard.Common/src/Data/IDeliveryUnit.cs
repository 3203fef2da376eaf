/*
 * Delivery unit as the client reads it: integer id, key, state and action state, and a delivery
 * date that may be null. Address, store resource, freighter name and trailer number each come with
 * their own Is...Valid flag beside the value.
 */
using System;

using BRATEDOR.Stockyard.Common.Enum;

namespace BRATEDOR.Stockyard.Common.Data
{
    public interface IDeliveryUnit
    {
        int Id { get; }
        string Key { get; }
        DeliveryUnitState State { get; }
        DeliveryUnitActionState ActionState { get; }

        DateTime? DeliveryDate { get; }

        bool IsAddressValid { get; }
        string Address { get; }

        bool IsStoreResourceValid { get; }
        IStoreResource StoreResource { get; }

        bool IsFreighterNameValid { get; }
        string FreighterName { get; }

        bool IsTrailerNumberValid { get; }
        string TrailerNumber { get; }
    }
}
