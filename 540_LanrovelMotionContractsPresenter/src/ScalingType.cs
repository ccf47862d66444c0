namespace Lanrovel.Motion.Contracts.Presenter
{
    public enum ScalingType
    {
        NormedScaling = 0,
        ReferenceVelocityBasedScaling = 1,
        XYBasedScaling = 2,

        // The toolbar view (548) names the reference velocity options so.
        NormedConstant = NormedScaling,
        VelocityConstant = ReferenceVelocityBasedScaling,
        XYConstant = XYBasedScaling,
    }
}
