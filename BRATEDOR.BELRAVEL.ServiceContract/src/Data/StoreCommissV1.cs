/*
 * Carries one store commission as an immutable data contract: the constructor takes flat values,
 * groups each x, y and z triple into a Coord3dV1 and wraps the raw type and state codes in
 * VerEnum, while every property has a private setter. TransportDetailV1 holds one of these next to
 * its transport, article and package.
 */
using System;
using System.Runtime.Serialization;
using BRATEDOR.BELRAVEL.ServiceContract.Enum;
using BRATEDOR.BELRAVEL.ServiceContract.Tools;

namespace BRATEDOR.BELRAVEL.ServiceContract.Data
{
    [DataContract]
    public sealed class StoreCommissV1
    {
        /// <summary>
        /// No argument is checked: a null deliveryUnitId, times in any order and codes that match
        /// no enum member are all stored as given. DataContractSerializer does not run this
        /// constructor when deserializing; it fills the DataMember properties itself.
        /// </summary>
        public StoreCommissV1(
            int id,
            uint packageId,
            uint storeCommissId,
            int sourcePosition_Id,
            double sourceX,
            double sourceY,
            double sourceZ,
            int plannedDestPosition_Id,
            double plannedDestX,
            double plannedDestY,
            double plannedDestZ,
            double count,
            uint commissType,
            DateTime orderedTime,
            DateTime acceptedTime,
            DateTime endTime,
            ushort state,
            ushort priority,
            double orderNumber,
            uint resourceId,
            // +Version 2.4.0
            ushort userId,
            // +Version 2.4.0.1
            string deliveryUnitId
            )
        {
            Id = id;
            PackageId = packageId;
            StoreCommissId = storeCommissId;
            SourcePosition_Id = sourcePosition_Id;
            // Source and planned destination each become one Coord3dV1, so the contract has no
            // separate x, y and z members.
            SourceCoord = new Coord3dV1(sourceX, sourceY, sourceZ);
            PlannedDestPosition_Id = plannedDestPosition_Id;
            PlannedDestCoord = new Coord3dV1(plannedDestX, plannedDestY, plannedDestZ);
            Count = count;
            // The uint code matches the uint base type of StoreCommissTypeV1, for example 300 for
            // Loading.
            CommissType = new VerEnum<StoreCommissTypeV1, uint>(commissType);
            OrderedTime = orderedTime;
            AcceptedTime = acceptedTime;
            EndTime = endTime;
            // State uses ushort like StoreCommissStateV1, for example 600 for InProgress.
            State = new VerEnum<StoreCommissStateV1, ushort>(state);
            Priority = priority;
            OrderNumber = orderNumber;
            ResourceId = resourceId;
            // +Version 2.4.0
            UserId = userId;
            // +Version 2.4.0.1
            DeliveryUnitId = deliveryUnitId;
        }

        /// <summary>
        /// Signed, and a separate value from the unsigned StoreCommissId below.
        /// </summary>
        [DataMember]
        public int Id { get; private set; }

        [DataMember]
        public uint PackageId { get; private set; }

        [DataMember]
        public uint StoreCommissId { get; private set; }

        [DataMember]
        public int SourcePosition_Id { get; private set; }

        [DataMember]
        public Coord3dV1 SourceCoord { get; private set; }

        [DataMember]
        public int PlannedDestPosition_Id { get; private set; }

        [DataMember]
        public Coord3dV1 PlannedDestCoord { get; private set; }

        /// <summary>
        /// Count is a double, so fractional quantities pass through unchanged.
        /// </summary>
        [DataMember]
        public double Count { get; private set; }

        // $Change Version 2.4.0
        [DataMember]
        public VerEnum<StoreCommissTypeV1, uint> CommissType { get; private set; }
        // $<! Change Version 2.4.0

        [DataMember]
        public DateTime OrderedTime { get; private set; }

        [DataMember]
        public DateTime AcceptedTime { get; private set; }

        [DataMember]
        public DateTime EndTime { get; private set; }

        // $Change Version 2.4.0
        [DataMember]
        public VerEnum<StoreCommissStateV1, ushort> State { get; private set; }
        // $<! Change Version 2.4.0

        [DataMember]
        public ushort Priority { get; private set; }

        [DataMember]
        public double OrderNumber { get; private set; }

        [DataMember]
        public uint ResourceId { get; private set; }

        // +Version 2.4.0
        [DataMember]
        public ushort UserId { get; private set; }

        // +Version 2.4.0.1
        [DataMember]
        public string DeliveryUnitId { get; private set; }
    }
}
