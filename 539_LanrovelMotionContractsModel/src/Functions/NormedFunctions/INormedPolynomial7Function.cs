/*
 * Normed polynomial contract with eight get-only coefficients, C0 through C7, inheriting the
 * polynomial base, normed function evaluation and the inversion, reversal, periodicity and
 * velocity, acceleration and jerk boundary-condition interfaces. Because no coefficient has a
 * setter here, callers holding only this interface cannot change them directly.
 */
using Lanrovel.Motion.Contracts.Math;

namespace Lanrovel.Motion.Contracts.Model.Functions.NormedFunctions
{
  public interface INormedPolynomial7Function : INormedPolynomialBase, INormedFunction, IInvertible, IVelocityStartCondition, IVelocityEndCondition, IReversible, IAccelerationStartCondition, IAccelerationEndCondition, IPeriodic, IJerkStartCondition, IJerkEndCondition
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
    Lanrovel.Motion.Contracts.Math.INumber C6 { get; }
    Lanrovel.Motion.Contracts.Math.INumber C7 { get; }
  }
}
