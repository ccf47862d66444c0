namespace Lanrovel.Motion.Contracts.Presenter.Adapters
{
    using Lanrovel.Motion.Contracts.Math;
    using MotionNumber = Lanrovel.Motion.Contracts.Math.INumber;

    /// <summary>
    /// Represents the velocity start condition of a curve.
    /// </summary>
    public interface IVelocityStartConditionAdapter : INumberProvider
    {
        /// <summary>
        /// A read-only flag means the value is fixed by the curve type or by a neighbour, and the
        /// view must not offer it for editing.
        /// </summary>
        MotionNumber VelocityStartCondition { get; }
        bool IsVelocityStartConditionReadOnly { get; }
    }

    /// <summary>
    /// Represents the acceleration start condition of a curve.
    /// </summary>
    public interface IAccelerationStartConditionAdapter : INumberProvider
    {
        /// <summary>
        /// Acceleration at the start of the curve. The read-only flag follows the same rule as the
        /// velocity condition.
        /// </summary>
        MotionNumber AccelerationStartCondition { get; }
        bool IsAccelerationStartConditionReadOnly { get; }
    }

    /// <summary>
    /// Represents the jerk start condition of a curve.
    /// </summary>
    public interface IJerkStartConditionAdapter : INumberProvider
    {
        /// <summary>
        /// Jerk at the start of the curve. The read-only flag follows the same rule as the velocity
        /// condition.
        /// </summary>
        MotionNumber JerkStartCondition { get; }
        bool IsJerkStartConditionReadOnly { get; }
    }

    /// <summary>
    /// Represents the velocity end condition of a curve.
    /// </summary>
    public interface IVelocityEndConditionAdapter : INumberProvider
    {
        /// <summary>
        /// End conditions mirror the start conditions at the right edge of the curve.
        /// </summary>
        MotionNumber VelocityEndCondition { get; }
        bool IsVelocityEndConditionReadOnly { get; }
    }

    /// <summary>
    /// Represents the acceleration end condition of a curve.
    /// </summary>
    public interface IAccelerationEndConditionAdapter : INumberProvider
    {
        /// <summary>
        /// Acceleration at the end of the curve, with its own read-only flag.
        /// </summary>
        MotionNumber AccelerationEndCondition { get; }
        bool IsAccelerationEndConditionReadOnly { get; }
    }

    /// <summary>
    /// Represents the jerk end condition of a curve.
    /// </summary>
    public interface IJerkEndConditionAdapter : INumberProvider
    {
        /// <summary>
        /// Jerk at the end of the curve, with its own read-only flag.
        /// </summary>
        MotionNumber JerkEndCondition { get; }
        bool IsJerkEndConditionReadOnly { get; }
    }
}
