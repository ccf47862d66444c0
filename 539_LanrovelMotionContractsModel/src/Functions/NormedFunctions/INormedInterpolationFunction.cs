/*
 * Normed function that also takes inversion, reversal, periodicity and velocity, acceleration and
 * jerk start and end conditions, with its extremum points replaced as a whole through a settable
 * ReadOnlyCollection.
 */
using System;
using System.Collections.ObjectModel;

namespace Lanrovel.Motion.Contracts.Model.Functions.NormedFunctions
{
  public interface INormedInterpolationFunction : INormedFunction, IInvertible, IVelocityStartCondition, IVelocityEndCondition, IReversible, IAccelerationStartCondition, IAccelerationEndCondition, IPeriodic, IJerkStartCondition, IJerkEndCondition
  {
    ReadOnlyCollection<Lanrovel.Motion.Contracts.Math.ExtremumPoint> Points { get; set; }
  }
}
