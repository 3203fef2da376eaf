/*
 * Describes one storage position as an immutable data contract: ids, a description per axis,
 * matrix indices on three axes, a bolt height and an electronic identifier, with state and
 * position type wrapped in VerEnum from their raw ushort codes. Unlike the commission and
 * transport contracts, no Coord3dV1 is built here; X, Y and Z appear as separate description and
 * matrix-index members.
 */
using System.Runtime.Serialization;
using BRATEDOR.BELRAVEL.ServiceContract.Enum;
using BRATEDOR.BELRAVEL.ServiceContract.Tools;

namespace BRATEDOR.BELRAVEL.ServiceContract.Data
{
    [DataContract]
    public sealed class StorePositionV1
    {
        /// <summary>
        /// State and type arrive as raw numbers; for example state 500 and posTyp 800 correspond to
        /// LockedAuto and Forklift. Nothing ties them to a named member, and strings, including a
        /// null electronicId, are stored unchanged.
        /// </summary>
        public StorePositionV1(
            int id,
            uint storeId,
            uint posId,
            string description,
            string xDescription,
            string yDescription,
            string zDescription,
            ushort state,
            ushort posTyp,
            uint objectType,
            double boltHeight,
            uint xMatrixPosition,
            uint yMatrixPosition,
            uint zMatrixPosition,
            // +Version 2.3.1
            string electronicId
            )
        {
            Id = id;
            StoreId = storeId;
            PosId = posId;
            Description = description;
            XDescription = xDescription;
            YDescription = yDescription;
            ZDescription = zDescription;
            State = new VerEnum<StorePosStateV1, ushort>(state);
            // PosTyp and State share ushort with their enums, so any value from 0 to 65535 can be
            // passed in.
            PosTyp = new VerEnum<StorePosTypeV1, ushort>(posTyp);
            ObjectType = objectType;
            BoltHeight = boltHeight;
            XMatrixPosition = xMatrixPosition;
            YMatrixPosition = yMatrixPosition;
            ZMatrixPosition = zMatrixPosition;
            // +Version 2.3.1
            ElectronicId = electronicId;
        }

        [DataMember]
        public int Id { get; private set; }

        [DataMember]
        public uint StoreId { get; private set; }

        [DataMember]
        public uint PosId { get; private set; }

        [DataMember]
        public string Description { get; private set; }

        [DataMember]
        public string XDescription { get; private set; }

        [DataMember]
        public string YDescription { get; private set; }

        [DataMember]
        public string ZDescription { get; private set; }

        // $Change Version 2.4.0
        [DataMember]
        public VerEnum<StorePosStateV1, ushort> State { get; private set; }

        [DataMember]
        public VerEnum<StorePosTypeV1, ushort> PosTyp { get; private set; }
        // $<! Change Version 2.4.0

        [DataMember]
        public uint ObjectType { get; private set; }

        [DataMember]
        public double BoltHeight { get; private set; }

        [DataMember]
        public uint XMatrixPosition { get; private set; }

        [DataMember]
        public uint YMatrixPosition { get; private set; }

        [DataMember]
        public uint ZMatrixPosition { get; private set; }

        // +Version 2.3.1
        [DataMember]
        public string ElectronicId { get; private set; }
    }
}
