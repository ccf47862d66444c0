/*
 * Pairs one STO state with the axis it belongs to.
 */
namespace Lanrovel.Model.Device
{
    public struct AxisSTOState
    {
        public STOState State { get; set; }

        public AxisSpecifier AxisSpecifier { get; set; }
    }
}
