namespace Lanrovel.Motion.Contracts.Presenter.Adapters
{
    using System;
    using System.ComponentModel;
    using Lanrovel.Motion.Contracts.EditorFacade;
    using Lanrovel.Motion.Contracts.Presenter.Commands;
    using Lanrovel.Motion.Contracts.Math;
    using MotionNumber = Lanrovel.Motion.Contracts.Math.INumber;

    /// <summary>
    /// Represents a measure system applied to the camming model.
    /// </summary>
    public interface IMeasureSystemAppliedAdapter : IElementAdapter, INotifyPropertyChanged
    {
        /// <summary>
        /// RangeMin and RangeMax are the limits of the measure system. ActualRangeMin and
        /// ActualRangeMax are the range in current use, which may lie inside those limits.
        /// </summary>
        int Id { get; }
        MotionNumber RangeMin { get; }
        MotionNumber RangeMax { get; }
        MotionNumber ActualRangeMin { get; }
        MotionNumber ActualRangeMax { get; }
        /// <summary>
        /// TraverseType together with ReferenceVelocity describes how the axis is run.
        /// </summary>
        TraverseMode TraverseType { get; }
        MotionNumber ReferenceVelocity { get; }
        /// <summary>
        /// Unit is the selected unit. UserDefinedUnit holds text the user entered for a custom
        /// unit.
        /// </summary>
        string Unit { get; }
        string UserDefinedUnit { get; }
        string Name { get; }
    }

    /// <summary>
    /// Represents a measure system template.
    /// </summary>
    public interface IMeasureSystemAdapter : IElementAdapter, INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// A template has no actual range, unlike an applied adapter. It is IDisposable, so whoever
        /// creates it must dispose it.
        /// </summary>
        int Id { get; }
        MotionNumber RangeMin { get; }
        MotionNumber RangeMax { get; }
        TraverseMode TraverseType { get; }
        MotionNumber ReferenceVelocity { get; }
        string Unit { get; }
        string UserDefinedUnit { get; }
        string Name { get; }
    }

    /// <summary>
    /// Represents an applied measure system which supports scaling.
    /// </summary>
    public interface IScaledMeasureSystemAdapter : IMeasureSystemAppliedAdapter
    {
        /// <summary>
        /// Gets the scaling.
        /// </summary>
        ScalingType Scaling { get; }

        /// <summary>
        /// Gets the scale unit.
        /// </summary>
        /// <param name="degree">The derivative degree.</param>
        /// <returns>The unit.</returns>
        string GetScaleUnit(byte degree);
    }
}
