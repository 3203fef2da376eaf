/*
 * Concrete ElementStateBase over the ElementStateV4 enum. Its constructor only forwards to the
 * base, which also converts the integer colour into a Color.
 */
using System.Runtime.Serialization;
using BRATEDOR.PPS.ServiceContract.Enum;

namespace BRATEDOR.PPS.ServiceContract.Data
{
    [DataContract]
    public class ElementStateDtoV4 : ElementStateBase<ElementStateV4>
    {
        #region Constructor

        public ElementStateDtoV4(int id, int colorInt, string description, string descriptionShort,
            ElementStateV4 state) : base(id, colorInt, description, descriptionShort, state)
        {
        }

        #endregion
    }
}
