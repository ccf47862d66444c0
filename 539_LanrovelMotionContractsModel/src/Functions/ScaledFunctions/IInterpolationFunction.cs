/*
 * Scaled interpolation curve contract that pairs a settable point collection with a get-only
 * normed interpolation function, and keeps a separate, get-only set of original points and their
 * extents alongside the current ones. It also carries a point table file path, a resize mode and
 * settable upper and lower bounds, together with scaling, resizing, flipping, inversion and
 * motion-condition interfaces.
 */
using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Contracts.Model.Functions.NormedFunctions;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Lanrovel.Motion.Contracts.Model.Functions.ScaledFunctions
{
  public interface IInterpolationFunction : ICurve, ICurveSegment, IMathematicalObject, ICloneable, INotifyPropertyChanged, IScalable, IInvertible, IVelocityStartCondition, IVelocityEndCondition, IReversible, IAccelerationStartCondition, IAccelerationEndCondition, IPeriodic, IJerkStartCondition, IJerkEndCondition, IResizable, IFlippable, IVerticallyFlippable
  {
    ReadOnlyCollection<Lanrovel.Motion.Contracts.Math.ExtremumPoint> Points { get; set; }

    INormedInterpolationFunction NormedInterpolationFunction { get; }

    string PointTableFilePath { get; set; }
    ModificationKind ResizeMode { get; set; }

    /// <summary>
    /// Every original value is get-only, unlike Points, so callers can read these but cannot
    /// overwrite them through this interface.
    /// </summary>
    ReadOnlyCollection<ExtremumPoint> OriginalPoints { get; }

    /// <summary>
    /// First position of function
    /// </summary>
    ExtremumPoint OriginalPosition { get; }
    /// <summary>
    /// Last position of function
    /// </summary>
    ExtremumPoint OriginalEndPosition { get; }
    Lanrovel.Motion.Contracts.Math.INumber OriginalMinimum { get; }
    Lanrovel.Motion.Contracts.Math.INumber OriginalMaximum { get; }
    Lanrovel.Motion.Contracts.Math.INumber OriginalWidth { get; }
    Lanrovel.Motion.Contracts.Math.INumber OriginalHeight { get; }
    Lanrovel.Motion.Contracts.Math.INumber OriginalVerticalRange { get; }

    /// <summary>
    /// Both bounds are settable INumber values, and the interface states no ordering between them.
    /// </summary>
    Lanrovel.Motion.Contracts.Math.INumber UpperBound { get; set; }
    Lanrovel.Motion.Contracts.Math.INumber LowerBound { get; set; }


  }
}
