/*
 * Holds a single integer constant, IOLinkIdentParamID, for the EL6224 code.
 */
namespace PELTELOR.ElreVia.Ethercat.EL6224
{
    internal static class EL6224Constants
    {
        internal const int IOLinkIdentParamID = 1003;
    }
}
