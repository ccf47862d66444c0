/*
 * Normed polynomial contract with six get-only coefficients, C0 to C5, inheriting the polynomial
 * base, the normed function interface and inversion, reversal, periodicity and velocity,
 * acceleration and jerk start and end conditions. None of the coefficients is settable through
 * this interface.
 */
using Lanrovel.Motion.Contracts.Math;

namespace Lanrovel.Motion.Contracts.Model.Functions.NormedFunctions
{
  public interface INormedPolynomial5Function : INormedPolynomialBase, INormedFunction, IInvertible, IVelocityStartCondition, IVelocityEndCondition, IReversible, IAccelerationStartCondition, IAccelerationEndCondition, IPeriodic, IJerkStartCondition, IJerkEndCondition
  {
    /// <summary>
    /// Zero coefficient of the polynomial. is not changeable.
    /// </summary>
    Lanrovel.Motion.Contracts.Math.INumber C0 { get; }
    Lanrovel.Motion.Contracts.Math.INumber C1 { get; }
    Lanrovel.Motion.Contracts.Math.INumber C2 { get; }
    Lanrovel.Motion.Contracts.Math.INumber C3 { get; }
    Lanrovel.Motion.Contracts.Math.INumber C4 { get; }
    Lanrovel.Motion.Contracts.Math.INumber C5 { get; }
  }
}
