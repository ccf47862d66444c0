/*
 * Declares the normed function laws as members-free interfaces that combine INormedFunction with
 * capability markers. INormedPolynomialBase adds no marker of its own. The simple sine, sloped
 * sine, sine-line combination and quadratic parabola laws each add the same nine markers:
 * invertible, reversible, periodic, and the velocity, acceleration and jerk start and end
 * conditions.
 */
namespace Lanrovel.Motion.Contracts.Model.Functions.NormedFunctions
{
  /// <summary>
  /// Shared base of the normed polynomial laws.
  /// </summary>
  public interface INormedPolynomialBase : INormedFunction
  {
  }

  /// <summary>
  /// The four law interfaces have identical bases and no members, so code that must know which law
  /// it holds has to test for the specific interface.
  /// </summary>
  public interface INormedSimpleSineFunction : INormedFunction, IInvertible, IVelocityStartCondition, IVelocityEndCondition, IReversible, IAccelerationStartCondition, IAccelerationEndCondition, IPeriodic, IJerkStartCondition, IJerkEndCondition
  {
  }

  public interface INormedSlopedSineFunction : INormedFunction, IInvertible, IVelocityStartCondition, IVelocityEndCondition, IReversible, IAccelerationStartCondition, IAccelerationEndCondition, IPeriodic, IJerkStartCondition, IJerkEndCondition
  {
  }

  public interface INormedSineLineCombinationFunction : INormedFunction, IInvertible, IVelocityStartCondition, IVelocityEndCondition, IReversible, IAccelerationStartCondition, IAccelerationEndCondition, IPeriodic, IJerkStartCondition, IJerkEndCondition
  {
  }

  public interface INormedQuadraticParabolaFunction : INormedFunction, IInvertible, IVelocityStartCondition, IVelocityEndCondition, IReversible, IAccelerationStartCondition, IAccelerationEndCondition, IPeriodic, IJerkStartCondition, IJerkEndCondition
  {
  }
}
