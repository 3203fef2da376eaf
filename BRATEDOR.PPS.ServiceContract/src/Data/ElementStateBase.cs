/*
 * Generic base for serializable state descriptors whose State is an enum type chosen by the
 * subclass. The protected constructor copies the id, texts and state, and turns the packed integer
 * colour into a Color through DelphiColorToColor. DataContractSerializer does not run
 * constructors, so deserialized instances take Color from the wire instead.
 */
using System;
using System.Drawing;
using System.Runtime.Serialization;

namespace BRATEDOR.PPS.ServiceContract.Data
{
    [DataContract]
    public abstract class ElementStateBase<TElementState> where TElementState : System.Enum
    {
        #region Properties

        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public Color Color { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public string DescriptionShort { get; set; }

        [DataMember]
        public TElementState State { get; set; }

        #endregion

        #region Constructor

        protected ElementStateBase(int id, int colorInt, string description, string descriptionShort,
            TElementState state)
        {
            Id = id;
            Color = DelphiColorToColor(colorInt);
            Description = description;
            DescriptionShort = descriptionShort;
            State = state;
        }

        #endregion

        #region Private

        private Color DelphiColorToColor(int delphiColor)
        {
            // Endian now...
            var r = delphiColor >> 24 & 0xff;
            // The shift is arithmetic, but the result is masked, so any negative input such as -1
            // has top byte 255 and returns Transparent.
            if (r == 1 || r == 255)
            {
                return Color.Transparent;
            }
            var b = delphiColor & 0xff;
            var g = delphiColor >> 8 & 0xff;
            var r2 = delphiColor >> 16 & 0xff;
            // FromArgb takes red, green and blue in that order, so the low byte (b) becomes red
            // and bits 16 to 23 (r2) become blue, with full alpha. For example, 0x0000FF gives
            // opaque red and 0xFF0000 gives opaque blue.
            return Color.FromArgb(b, g, r2);
        }

        #endregion
    }
}
