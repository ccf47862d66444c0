/*
 * Direction of a pin, read through ICFCPin.Direction: input, output or in-out.
 */
namespace PELTELOR.ElreVia.CFCObject
{
    public enum PinDirection
    {
        [Core.Components.ReleasedEnumMember]
        Input = 0,
        [Core.Components.ReleasedEnumMember]
        Output = 1,
        [Core.Components.ReleasedEnumMember]
        InOut = 2
    }
}
