/*
 * Concrete ElementStateBase over the ElementStateV3 enum. Its constructor only forwards to the
 * base, which also converts the integer colour into a Color.
 */
using System.Runtime.Serialization;
using BRATEDOR.PPS.ServiceContract.Enum;

namespace BRATEDOR.PPS.ServiceContract.Data
{
    [DataContract]
    public class ElementStateDtoV3 : ElementStateBase<ElementStateV3>
    {
        #region Constructor

        public ElementStateDtoV3(int id, int colorInt, string description, string descriptionShort,
            ElementStateV3 state) : base(id, colorInt, description, descriptionShort, state)
        {
        }

        #endregion
    }
}
