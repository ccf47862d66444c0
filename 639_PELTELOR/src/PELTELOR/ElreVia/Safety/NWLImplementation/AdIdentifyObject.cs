/*
 * Classifies an IObject owner: GetObjectType sets all four out values to null or false, and
 * IsPOUFunction returns false for any owner.
 */
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Safety.NWLImplementation
{
    internal static class AdIdentifyObject
    {
        public static void GetObjectType(IObject owner, out string stActionName, out bool bTransition, out bool bPouMethod, out bool bPropertyAccessor)
        {
            // C# requires every out parameter to be assigned before the method returns.
            stActionName = null;
            bTransition = false;
            bPouMethod = false;
            bPropertyAccessor = false;
        }

        public static bool IsPOUFunction(IObject owner)
        {
            bool result = false;
            return result;
        }
    }
}
