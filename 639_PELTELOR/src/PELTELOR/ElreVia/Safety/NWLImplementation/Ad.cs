/*
 * Exposes a static IsSafetyObject flag whose getter always returns true.
 */
namespace PELTELOR.ElreVia.Safety.NWLImplementation
{
    internal static class Ad
    {
        public static bool IsSafetyObject
        {
            get
            {
                bool result = true;
                return result;
            }
        }
    }
}
