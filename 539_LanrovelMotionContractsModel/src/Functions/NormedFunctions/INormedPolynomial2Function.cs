/*
 * Normed polynomial contract joining the polynomial base with the normed function and
 * motion-condition interfaces; its coefficients C0, C1 and C2 can be read but not set through this
 * interface.
 */
using Lanrovel.Motion.Contracts.Math;

namespace Lanrovel.Motion.Contracts.Model.Functions.NormedFunctions
{
  public interface INormedPolynomial2Function : INormedPolynomialBase, INormedFunction, IInvertible, IVelocityStartCondition, IVelocityEndCondition, IReversible, IAccelerationStartCondition, IAccelerationEndCondition, IPeriodic, IJerkStartCondition, IJerkEndCondition
  {
    /// <summary>
    /// Zero coefficient of the polynomial. is not changeable.
    /// </summary>
    Lanrovel.Motion.Contracts.Math.INumber C0 { get; }
    Lanrovel.Motion.Contracts.Math.INumber C1 { get; }
    Lanrovel.Motion.Contracts.Math.INumber C2 { get; }
    /// <summary>
    /// Switches whether the velocity start condition may be adjusted, taking true to enable it and
    /// false to disable it.
    /// </summary>
    void SetVelocityStartConditionAdjustable(bool enabled);
  }
}
