/*
 * The four layouts: phone or tablet, each in landscape or portrait.
 */
namespace lanbeVia.Common
{
    public enum LayoutType
    {
        PhoneLandscape = 0,
        PhonePortrait = 1,
        TabletLandscape    = 2,
        TabletPortrait     = 3
    }
}
