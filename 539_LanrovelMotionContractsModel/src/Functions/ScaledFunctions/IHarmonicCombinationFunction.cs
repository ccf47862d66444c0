/*
 * Scaled cam curve contract that adds scaling, resizing, flipping through IFlippable and
 * IVerticallyFlippable, cloning and change notification to the motion-condition interfaces, and
 * exposes a get-only INormedHarmonicCombinationFunction.
 */
using Lanrovel.Motion.Contracts.Model.Functions.NormedFunctions;
using System;
using System.ComponentModel;

namespace Lanrovel.Motion.Contracts.Model.Functions.ScaledFunctions
{
  public interface IHarmonicCombinationFunction : ICamCurve, ICurve, ICurveSegment, IMathematicalObject, ICloneable, INotifyPropertyChanged, IScalable, IInvertible, IVelocityStartCondition, IVelocityEndCondition, IReversible, IAccelerationStartCondition, IAccelerationEndCondition, IPeriodic, IJerkStartCondition, IJerkEndCondition, IResizable, IFlippable, IVerticallyFlippable
  {
    INormedHarmonicCombinationFunction NormedHarmonicCombinationFunction { get; }
  }
}
