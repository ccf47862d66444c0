/*
 * Pairs one drive fault state with the axis it applies to.
 */
namespace Lanrovel.Model.Device
{
    public struct AxisDriveFaultState
    {
        public DriveFaultState State;

        public AxisSpecifier AxisSpecifier;
    }
}
