/*
 * Scaled curve contract that, like IPolynomialFunction and IInterpolationFunction and unlike the
 * sine and harmonic contracts, does not inherit ICamCurve; it adds a get-only
 * INormedQuadraticParabolaFunction to the scaling, flipping and motion-condition interfaces.
 */
using Lanrovel.Motion.Contracts.Model.Functions.NormedFunctions;
using System;
using System.ComponentModel;

namespace Lanrovel.Motion.Contracts.Model.Functions.ScaledFunctions
{
  public interface IQuadraticParabolaFunction : ICurve, ICurveSegment, IMathematicalObject, ICloneable, INotifyPropertyChanged, IScalable, IInvertible, IVelocityStartCondition, IVelocityEndCondition, IReversible, IAccelerationStartCondition, IAccelerationEndCondition, IPeriodic, IJerkStartCondition, IJerkEndCondition, IResizable, IFlippable, IVerticallyFlippable
  {
    Lanrovel.Motion.Contracts.Model.Functions.NormedFunctions.INormedQuadraticParabolaFunction NormedQuadraticParabolaFunction { get; }
  }
}
