/*
 * Carries the same capability interfaces as the harmonic combination contract, namely inversion,
 * reversal, periodicity and motion boundary conditions, plus a settable Lambda.
 */
using Lanrovel.Motion.Contracts.Math;

namespace Lanrovel.Motion.Contracts.Model.Functions.NormedFunctions
{
  public interface INormedModifiedSineFunction : INormedFunction, IInvertible, IVelocityStartCondition, IVelocityEndCondition, IReversible, IAccelerationStartCondition, IAccelerationEndCondition, IPeriodic, IJerkStartCondition, IJerkEndCondition
  {
    Lanrovel.Motion.Contracts.Math.INumber Lambda { get; set; }
  }
}
