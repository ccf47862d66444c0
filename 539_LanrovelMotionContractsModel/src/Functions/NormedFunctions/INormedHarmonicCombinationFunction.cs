/*
 * Joins the normed function contract with inversion, reversal, periodicity and velocity,
 * acceleration and jerk start and end conditions, adding a settable Lambda.
 */
using Lanrovel.Motion.Contracts.Math;

namespace Lanrovel.Motion.Contracts.Model.Functions.NormedFunctions
{
  public interface INormedHarmonicCombinationFunction : INormedFunction, IInvertible, IVelocityStartCondition, IVelocityEndCondition, IReversible, IAccelerationStartCondition, IAccelerationEndCondition, IPeriodic, IJerkStartCondition, IJerkEndCondition
  {
    Lanrovel.Motion.Contracts.Math.INumber Lambda { get; set; }
  }
}
