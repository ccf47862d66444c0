/*
 * Reads and writes the Extensible flag through the IFlags3 view, so the flags passed in must also
 * implement IFlags3.
 */
namespace PELTELOR.ElreVia.NWLObject
{
    static class AdVanguardFlags
    {
        public static void SetFlagsExtensible(IFlags flags, bool bExtensible)
        {
            (flags as IFlags3).Extensible = bExtensible;
        }

        public static bool GetFlagsExtensible(IFlags flags)
        {
            return (flags as IFlags3).Extensible;
        }
    }
}
