/*
 * Scaled cam curve contract inheriting ICamCurve together with scaling, resizing, flipping,
 * inversion, reversal, periodicity and motion-condition interfaces, and adding one get-only
 * INormedSimpleSineFunction property.
 */
using Lanrovel.Motion.Contracts.Model.Functions.NormedFunctions;
using System;
using System.ComponentModel;

namespace Lanrovel.Motion.Contracts.Model.Functions.ScaledFunctions
{
  public interface ISimpleSineFunction : ICamCurve, ICurve, ICurveSegment, IMathematicalObject, ICloneable, INotifyPropertyChanged, IScalable, IInvertible, IVelocityStartCondition, IVelocityEndCondition, IReversible, IAccelerationStartCondition, IAccelerationEndCondition, IPeriodic, IJerkStartCondition, IJerkEndCondition, IResizable, IFlippable, IVerticallyFlippable
  {
    INormedSimpleSineFunction NormedSimpleSineFunction { get; }
    
  }
}
