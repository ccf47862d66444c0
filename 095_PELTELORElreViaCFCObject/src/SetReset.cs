/*
 * Set/reset mode of a pin, held in ICFCPin.SetReset; None means that neither set nor reset is
 * chosen.
 */
namespace PELTELOR.ElreVia.CFCObject
{
    [Core.Components.TypeGuid("{24449D48-C96A-49c4-B9D1-A4EA34AEDCE3}")]
    public enum SetReset
    {
        [Core.Components.ReleasedEnumMember]
        None = 0,
        [Core.Components.ReleasedEnumMember]
        Set = 1,
        [Core.Components.ReleasedEnumMember]
        Reset = 2
    }
}
