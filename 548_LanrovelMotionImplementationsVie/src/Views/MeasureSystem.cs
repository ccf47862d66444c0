/*
 * Bundles the settings of one measure system (scale type, name, unit, traverse mode, range values,
 * range limits, reference velocity and a scalable flag) into a single object, whose constructor
 * copies each argument into a public, writable field without checking it.
 */
using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Gui.GraphControl.Contracts;
using TraverseType = Lanrovel.Motion.Contracts.Presenter.Adapters.TraverseMode;

// ReSharper disable once CheckNamespace
namespace Lanrovel.Motion.Implementations.View.Views
{
    /// <summary>
    /// class to define Measure system class
    /// </summary>
    internal class MeasureSystem
    {
        public ScaleType ScaleType;
        public string MeasureSystemType;
        /// <summary>
        /// The constructor does not check that RangeMin is below RangeMax or that either value
        /// falls within MinRangeLimit and MaxRangeLimit.
        /// </summary>
        public INumber RangeMin;
        public INumber RangeMax;
        public INumber MinRangeLimit;
        public INumber MaxRangeLimit;
        public string ScaleUnit;
        public TraverseType TraverseType;
        public INumber ReferenceVelocity;
        public bool IsScalable;

        /// <summary>
        /// The parameter order differs from the field order: scaleUnit and traverseType come before
        /// the four range values.
        /// </summary>
        public MeasureSystem(ScaleType scaleType, string measureSystemName, string scaleUnit, TraverseType traverseType,
            INumber rangeMin, INumber rangeMax, INumber minRangeLimit, INumber maxRangeLimit,
            INumber referenceVelocity, bool isScalable)
        {
            ScaleType = scaleType;
            // The measureSystemName argument is stored here as a plain string.
            MeasureSystemType = measureSystemName;
            ScaleUnit = scaleUnit;
            TraverseType = traverseType;
            RangeMin = rangeMin;
            RangeMax = rangeMax;
            MinRangeLimit = minRangeLimit;
            MaxRangeLimit = maxRangeLimit;
            ReferenceVelocity = referenceVelocity;
            IsScalable = isScalable;
        }
    }
}
