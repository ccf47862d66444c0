/*
 * Scaled cam curve contract that inherits IConstantProvider in addition to the scaling, flipping,
 * inversion and motion-condition interfaces of the other sine contracts, and exposes a get-only
 * INormedSineLineCombinationFunction.
 */
using Lanrovel.Motion.Contracts.Model.Functions.NormedFunctions;
using System;
using System.ComponentModel;

namespace Lanrovel.Motion.Contracts.Model.Functions.ScaledFunctions
{
  public interface ISineLineCombinationFunction : ICamCurve, ICurve, ICurveSegment, IMathematicalObject, ICloneable, INotifyPropertyChanged, IScalable, IConstantProvider, IInvertible, IVelocityStartCondition, IVelocityEndCondition, IReversible, IAccelerationStartCondition, IAccelerationEndCondition, IPeriodic, IJerkStartCondition, IJerkEndCondition, IResizable, IFlippable, IVerticallyFlippable
  {
    INormedSineLineCombinationFunction NormedSineLineCombinationFunction { get; }
  }
}
