/*
 * Two ushort positions with implicit values: StartVisu is 0 and LoginVisu 1, each one below the
 * obsolete sourcePosConstant values they replace.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
    public enum VisuClientPositionEntry : ushort
    {
        [ReleasedEnumMember]
        StartVisu,
        [ReleasedEnumMember]
        LoginVisu
    }
}
