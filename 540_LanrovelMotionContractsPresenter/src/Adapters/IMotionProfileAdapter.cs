namespace Lanrovel.Motion.Contracts.Presenter.Adapters
{
    using Lanrovel.Motion.Contracts.Math;
    using MotionNumber = Lanrovel.Motion.Contracts.Math.INumber;

    /// <summary>
    /// Represents the motion values of a graph at a position together with their units.
    /// </summary>
    public interface IMotionProfileAdapter : INumberProvider
    {
        /// <summary>
        /// Each value is paired with the unit string below it. Velocity, acceleration and jerk are
        /// the first, second and third derivatives of the vertical displacement.
        /// </summary>
        MotionNumber HorizontalDisplacement { get; }
        MotionNumber VerticalDisplacement { get; }
        MotionNumber Velocity { get; }
        MotionNumber Acceleration { get; }
        MotionNumber Jerk { get; }
        string HorizontalDisplacementUnit { get; }
        string VerticalDisplacementUnit { get; }
        string VelocityUnit { get; }
        string AccelerationUnit { get; }
        string JerkUnit { get; }
    }
}
