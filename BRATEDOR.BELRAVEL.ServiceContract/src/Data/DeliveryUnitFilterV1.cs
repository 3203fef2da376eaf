/*
 * Holds selection criteria for delivery units: nullable bounds for loading time and action state,
 * plus an array of states. All of them are fixed after construction.
 */
using System;
using System.Runtime.Serialization;

namespace BRATEDOR.BELRAVEL.ServiceContract.Data
{
    [DataContract]
    public sealed class DeliveryUnitFilterV1
    {
        public DeliveryUnitFilterV1(DateTime? minLoadingTime, DateTime? maxLoadingTime,
            ushort? minActionState, ushort? maxActionState, ushort[] stateList)
        {
            MinLoadingTime = minLoadingTime;
            MaxLoadingTime = maxLoadingTime;
            MinActionState = minActionState;
            MaxActionState = maxActionState;
            // The array reference is stored, not copied, so a caller that changes its array
            // afterwards also changes this filter's StateList.
            StateList = stateList;
        }

        [DataMember]
        public DateTime? MinLoadingTime { get; private set; }
        [DataMember]
        public DateTime? MaxLoadingTime { get; private set; }
        [DataMember]
        public ushort? MinActionState { get; private set; }
        [DataMember]
        public ushort? MaxActionState { get; private set; }
        [DataMember]
        public ushort[] StateList { get; private set; }
    }
}
