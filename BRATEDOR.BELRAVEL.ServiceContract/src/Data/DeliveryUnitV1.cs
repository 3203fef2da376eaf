/*
 * Describes a delivery unit as an immutable data contract: identifiers, loading time and priority,
 * two states, extra info fields and the freighter relation. The constructor wraps the raw ushort
 * state and action state in VerEnum values over DeliveryUnitStateV1 and DeliveryUnitActionStateV1.
 * It stores all other arguments as passed.
 */
using BRATEDOR.BELRAVEL.ServiceContract.Enum;
using BRATEDOR.BELRAVEL.ServiceContract.Tools;
using System;
using System.Runtime.Serialization;

namespace BRATEDOR.BELRAVEL.ServiceContract.Data
{
    [DataContract]
    public sealed class DeliveryUnitV1
    {
        /// <summary>
        /// RelationId is kept beside the full Freighter object. Nothing here checks that
        /// Freighter.RelationId equals it, and freighter has no null check.
        /// </summary>
        public DeliveryUnitV1(int id, string deliveryUnitId, ushort resGroupId,
            uint resourceId, uint relationId, DateTime loadingTime, ushort loadingPriority,
            ushort state, uint addInfoValue, string addInfoString, ushort actionState,
            string electronicId, string electronicIdExtern, string infoText, RelationV1 freighter)
        {
            Id = id;
            DeliveryUnitId = deliveryUnitId;
            ResGroupId = resGroupId;
            ResourceId = resourceId;
            RelationId = relationId;
            // LoadingTime is stored with whatever DateTime Kind the caller gave. The type alone
            // does not say whether the value is local time or UTC.
            LoadingTime = loadingTime;
            LoadingPriority = loadingPriority;
            State = new VerEnum<DeliveryUnitStateV1, ushort>(state);
            AddInfoValue = addInfoValue;
            AddInfoString = addInfoString;
            // State and ActionState wrap the same ushort type with different enum types, so
            // swapping the two arguments compiles but mislabels both.
            ActionState = new VerEnum<DeliveryUnitActionStateV1, ushort>(actionState);
            ElectronicId = electronicId;
            ElectronicIdExtern = electronicIdExtern;
            InfoText = infoText;
            Freighter = freighter;
        }

        [DataMember]
        public int Id { get; private set; }
        [DataMember]
        public string DeliveryUnitId { get; private set; }
        [DataMember]
        public ushort ResGroupId { get; private set; }
        [DataMember]
        public uint ResourceId { get; private set; }
        [DataMember]
        public uint RelationId { get; private set; }
        [DataMember]
        public DateTime LoadingTime { get; private set; }
        [DataMember]
        public ushort LoadingPriority { get; private set; }
        [DataMember]
        public VerEnum<DeliveryUnitStateV1, ushort> State { get; private set; }
        [DataMember]
        public uint AddInfoValue { get; private set; }
        [DataMember]
        public string AddInfoString { get; private set; }
        [DataMember]
        public VerEnum<DeliveryUnitActionStateV1, ushort> ActionState { get; private set; }
        [DataMember]
        public string ElectronicId { get; private set; }
        [DataMember]
        public string ElectronicIdExtern { get; private set; }
        [DataMember]
        public string InfoText { get; private set; }
        [DataMember]
        public RelationV1 Freighter { get; private set; }
    }
}
