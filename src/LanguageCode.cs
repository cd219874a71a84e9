/*
 * Seven language codes whose integer values, zero to six, follow declaration order.
 */
namespace SolraVio
{
    public enum LanguageCode
    {
        en,
        tr,
        fr,
        es,
        ru,
        de,
        enGB
    }
}
