/*
 * Shared scaled polynomial contract combining curve, cloning, change notification, scaling,
 * resizing, flipping, inversion, reversal, periodicity and velocity, acceleration and jerk
 * conditions, and exposing the coefficients as a read-only collection of INumber values without a
 * setter.
 */
using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Contracts.Model.Functions.NormedFunctions;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Lanrovel.Motion.Contracts.Model.Functions.ScaledFunctions
{
  public interface IPolynomialFunction : ICurve, ICurveSegment, IMathematicalObject, ICloneable, INotifyPropertyChanged, IScalable, IInvertible, IVelocityStartCondition, IVelocityEndCondition, IReversible, IAccelerationStartCondition, IAccelerationEndCondition, IPeriodic, IJerkStartCondition, IJerkEndCondition, IResizable, IFlippable, IVerticallyFlippable
  {
    ReadOnlyCollection<Lanrovel.Motion.Contracts.Math.INumber> Coefficients { get; }
  }
}
