/*
 * Non-generic serializable state descriptor over the ElementState enum. It has the same members
 * and colour conversion as ElementStateBase, so a change to the conversion must be made in both
 * places. FeatureLevels hands a read-only list of these to its receivers.
 */
using System.Drawing;
using System.Runtime.Serialization;
using BRATEDOR.PPS.ServiceContract.Enum;

namespace BRATEDOR.PPS.ServiceContract.Data
{
    [DataContract]
    public class ElementStateDto
    {
        #region Properties

        [DataMember]
        public int Id { get;  set; }

        [DataMember]
        public Color Color { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public string DescriptionShort { get; set; }

        [DataMember]
        public ElementState State { get; set; }

        #endregion

        #region Constructor

        public ElementStateDto(int id, int colorInt, string description, string descriptionShort,
            ElementState state)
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
            // A top byte of 1 or 255 returns Transparent before any channel is read. For example,
            // 0x01000000 becomes Transparent, while 0x00FF00 becomes opaque green.
            if (r == 1 || r == 255)
            {
                return Color.Transparent;
            }
            var b = delphiColor & 0xff;
            var g = delphiColor >> 8 & 0xff;
            var r2 = delphiColor >> 16 & 0xff;
            return Color.FromArgb(b, g, r2);
        }

        #endregion
    }
}
