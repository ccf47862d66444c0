/*
 * Normed polynomial contract built from the polynomial base, the normed function interface and the
 * inversion, reversal, periodicity and velocity, acceleration and jerk condition interfaces. It
 * exposes four get-only coefficients, C0 to C3, with no setters here.
 */
using Lanrovel.Motion.Contracts.Math;

namespace Lanrovel.Motion.Contracts.Model.Functions.NormedFunctions
{
  public interface INormedPolynomial3Function : INormedPolynomialBase, INormedFunction, IInvertible, IVelocityStartCondition, IVelocityEndCondition, IReversible, IAccelerationStartCondition, IAccelerationEndCondition, IPeriodic, IJerkStartCondition, IJerkEndCondition
  {
    /// <summary>
    /// Zero coefficient of the polynomial. is not changeable.
    /// </summary>
    Lanrovel.Motion.Contracts.Math.INumber C0 { get; }
    Lanrovel.Motion.Contracts.Math.INumber C1 { get; }
    Lanrovel.Motion.Contracts.Math.INumber C2 { get; }
    Lanrovel.Motion.Contracts.Math.INumber C3 { get; }
  }
}
