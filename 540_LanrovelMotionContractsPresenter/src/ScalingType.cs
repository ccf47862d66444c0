namespace Lanrovel.Motion.Contracts.Presenter
{
    public enum ScalingType
    {
        NormedScaling = 0,
        ReferenceVelocityBasedScaling = 1,
        XYBasedScaling = 2,
    }
}
