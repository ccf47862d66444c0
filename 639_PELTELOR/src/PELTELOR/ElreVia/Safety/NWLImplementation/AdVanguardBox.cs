using PELTELOR.ElreVia.Safety.NWLObject;

namespace PELTELOR.ElreVia.Safety.NWLImplementation
{
    internal static class AdVanguardBox
    {
        /// <summary>
        /// Replacement function used to detect if a IBoxTreeBox is in fact a IBoxTreeBox8
        /// </summary>
        /// <param name="ibtb"></param>
        /// <returns></returns>
        public static bool IsIBoxTreeBox8(IBoxTreeBox ibtb)
        {
            // Always false, so no box is ever treated as an IBoxTreeBox8.
            return false;
        }

        /// <summary>
        /// Always false, whatever inputs the box has.
        /// </summary>
        public static bool ContainsExtensibleInputs(IBoxTreeBox ibtb)
        {
            bool result = false;
            return result;
        }
    }
}
