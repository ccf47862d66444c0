/*
 * Three consecutive integer IDs, 514 to 516, set once and shared as static fields.
 */
namespace PELTELOR.ElreVia.ProfinetIO.Config
{
    internal static class ConfigParamID
    {
        internal static readonly int slotsID = 514;
        internal static readonly int subslotsID = 515;
        internal static readonly int moduleStateID = 516;
    }
}
