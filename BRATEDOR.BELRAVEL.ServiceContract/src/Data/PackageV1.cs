/*
 * Describes a package as an immutable data contract with two sets of size and weight: the plain
 * Length/Width/Height/Weight and the Real ones. It also holds a state, wrapped from a raw ushort
 * into a VerEnum over PackageStateV1.
 */
using BRATEDOR.BELRAVEL.ServiceContract.Enum;
using BRATEDOR.BELRAVEL.ServiceContract.Tools;
using System.Runtime.Serialization;

namespace BRATEDOR.BELRAVEL.ServiceContract.Data
{
    [DataContract]
    public sealed class PackageV1
    {
        /// <summary>
        /// Eight doubles follow one another in the signature, so callers must keep the order
        /// length, width, height, weight, then the four real values. No check relates a real value
        /// to its plain counterpart, and NaN or negative values are stored as given.
        /// </summary>
        public PackageV1(uint packageId, string description, double length, double width,
            double height, double weight, double realLength, double realWidth, double realHeight,
            double realWeight, ushort state, string electronicId)
        {
            PackageId = packageId;
            Description = description;
            Length = length;
            Width = width;
            Height = height;
            Weight = weight;
            RealLength = realLength;
            RealWidth = realWidth;
            RealHeight = realHeight;
            RealWeight = realWeight;
            // The ushort is wrapped only here; a deserialized instance carries State exactly as it
            // was serialized.
            State = new VerEnum<PackageStateV1, ushort>(state);
            ElectronicId = electronicId;
        }

        [DataMember]
        public uint PackageId { get; private set; }
        [DataMember]
        public string Description { get; private set; }
        [DataMember]
        public double Length { get; private set; }
        [DataMember]
        public double Width { get; private set; }
        [DataMember]
        public double Height { get; private set; }
        [DataMember]
        public double Weight { get; private set; }
        [DataMember]
        public double RealLength { get; private set; }
        [DataMember]
        public double RealWidth { get; private set; }
        [DataMember]
        public double RealHeight { get; private set; }
        [DataMember]
        public double RealWeight { get; private set; }
        [DataMember]
        public VerEnum<PackageStateV1, ushort> State { get; private set; }
        [DataMember]
        public string ElectronicId { get; private set; }
    }
}
