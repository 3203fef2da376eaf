/*
 * Immutable three-value double point marked for data-contract serialization; the private setters
 * still let the serializer restore X, Y and Z on the receiving side.
 */
using System.Runtime.Serialization;

namespace BRATEDOR.BELRAVEL.ServiceContract.Data
{
    [DataContract]
    public sealed class Coord3dV1
    {
        public Coord3dV1(double x, double y, double z) { X = x; Y = y; Z = z; }

        [DataMember]
        public double X { get; private set; }
        [DataMember]
        public double Y { get; private set; }
        [DataMember]
        public double Z { get; private set; }
    }
}
