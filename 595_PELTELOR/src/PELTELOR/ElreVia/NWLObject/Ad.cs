/*
 * Fixed answers: nothing counts as a safety object, and the default Boolean type name is BOOL.
 */
using PELTELOR.ElreVia.Core.Objects;
namespace PELTELOR.ElreVia.NWLObject
{
    static class Ad
    {
        public static bool IsSafetyObject
        {
            get { return false; }
        }
        public static string DefaultBooleanType { get { return "BOOL"; } }
    }
}
