/*
 * Extends the SetReset choices with RefAssign for ICFCPin2.SetResetRef; None, Set and Reset keep
 * the same numbers as in SetReset.
 */
namespace PELTELOR.ElreVia.CFCObject
{
    [Core.Components.TypeGuid("{233BC97C-69FE-4D29-B40E-A9A9B854044E}")]
    public enum SetResetRef
    {
        [Core.Components.ReleasedEnumMember]
        None = 0,
        [Core.Components.ReleasedEnumMember]
        Set = 1,
        [Core.Components.ReleasedEnumMember]
        Reset = 2,
        [Core.Components.ReleasedEnumMember]
        RefAssign = 3
    }
}
