/*
 * Language identifiers stored as unsigned 16-bit values numbered 1 to 15; no member is 0, so
 * default(LanguageId) matches no named language.
 */
namespace lanbeVia.Common
{
    public enum LanguageId : ushort
    {
        German     = 1,
        English    = 2,
        French     = 3,
        Italian    = 4,
        Hungarian  = 5,
        Spanish    = 6,
        Dutch      = 7,
        Swedish    = 8,
        Polish     = 9,
        Danish     = 10,
        Russian    = 11,
        Portugese  = 12,
        Chinese    = 13,
        Slovak     = 14,
        Korean     = 15
    }
}
