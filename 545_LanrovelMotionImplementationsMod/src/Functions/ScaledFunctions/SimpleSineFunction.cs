using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Contracts.Model;
using Lanrovel.Motion.Contracts.Model.Functions;
using Lanrovel.Motion.Contracts.Model.Functions.NormedFunctions;
using Lanrovel.Motion.Contracts.Model.Functions.ScaledFunctions;
using Lanrovel.Motion.Implementations.Model.Functions.Base;

namespace Lanrovel.Motion.Implementations.Model.Functions.ScaledFunctions
{
  /// <summary>
  /// Simple sine function implementation.
  /// </summary>
  [VersionStamp("1.0.0.0")]
  public class SimpleSineFunction : LambdaFunctionBase, ISimpleSineFunction
  {
    private ExtremumPoint startingPoint;
    private ExtremumPoint endingPoint;

    /// <summary>
    /// Initializes a new instance of the <see cref="SimpleSineFunction"/> class.
    /// </summary>
    /// <param name="normedSimpleSineFunction">The normed simple sine function.</param>
    /// <param name="classification">The classification.</param>
    public SimpleSineFunction(INormedSimpleSineFunction normedSimpleSineFunction, FunctionClassification classification)
      : base(normedSimpleSineFunction, classification)
    {
    }

    internal override void Initialize(INumberSet numberSet, HorizontalMeasureSystem horizontalMeasureSystem, IVerticalMeasureSystem verticalMeasureSystem, int slaveAxis, ExtremumPoint position, ExtremumPoint endPosition)
    {
      // Lambda is set before base initialization so that initialization runs with 1/3 already in
      // place.
      Lambda = numberSet.CreateNumber(1).Div(3);
      base.Initialize(numberSet, horizontalMeasureSystem, verticalMeasureSystem, slaveAxis, position, endPosition);
    }

    /// <summary>
    /// Gets the normed simple sine function.
    /// </summary>
    /// <value>
    /// The normed simple sine function.
    /// </value>
    public INormedSimpleSineFunction NormedSimpleSineFunction
    {
      get
      {
        // This is null when the normed function does not implement INormedSimpleSineFunction.
        // Every condition property below then fails when it reads from it.
        return this.NormedFunction as INormedSimpleSineFunction;
      }
    }

    /// <summary>
    /// Gets a value indicating whether the velocity start condition is adjustable.
    /// </summary>
    /// <value>
    /// <c>true</c> if the velocity start condition is adjustable; otherwise, <c>false</c>.
    /// </value>
    public bool IsVelocityStartConditionAdjustable
    {
      get
      {
        return NormedSimpleSineFunction.IsVelocityStartConditionAdjustable;
      }
    }

    /// <summary>
    /// Gets or sets the velocity start condition.
    /// </summary>
    /// <value>
    /// The velocity start condition.
    /// </value>
    public INumber VelocityStartCondition
    {
      get
      {
        return this.Denormalize(1, NormedSimpleSineFunction.VelocityStartCondition);
      }
      set
      {
        NormedSimpleSineFunction.VelocityStartCondition = this.Normalize(1, value);
      }
    }

    /// <summary>
    /// Gets a value indicating whether the velocity end condition is adjustable.
    /// </summary>
    /// <value>
    /// <c>true</c> if the velocity end condition is adjustable; otherwise, <c>false</c>.
    /// </value>
    public bool IsVelocityEndConditionAdjustable
    {
      get
      {
        return NormedSimpleSineFunction.IsVelocityEndConditionAdjustable;
      }
    }

    /// <summary>
    /// Gets or sets the velocity end condition.
    /// </summary>
    /// <value>
    /// The velocity end condition.
    /// </value>
    public INumber VelocityEndCondition
    {
      get
      {
        return this.Denormalize(1, NormedSimpleSineFunction.VelocityEndCondition);
      }
      set
      {
        NormedSimpleSineFunction.VelocityEndCondition = this.Normalize(1, value);
      }
    }

    /// <summary>
    /// Gets a value indicating whether the acceleration start condition is adjustable.
    /// </summary>
    /// <value>
    /// <c>true</c> if the acceleration start condition is adjustable; otherwise, <c>false</c>.
    /// </value>
    public bool IsAccelerationStartConditionAdjustable
    {
      get
      {
        return NormedSimpleSineFunction.IsAccelerationStartConditionAdjustable;
      }
    }

    /// <summary>
    /// Gets or sets the acceleration start condition.
    /// </summary>
    /// <value>
    /// The acceleration start condition.
    /// </value>
    public INumber AccelerationStartCondition
    {
      get
      {
        return this.Denormalize(2, NormedSimpleSineFunction.AccelerationStartCondition);
      }
      set
      {
        NormedSimpleSineFunction.AccelerationStartCondition = this.Normalize(2, value);
      }
    }

    /// <summary>
    /// Gets a value indicating whether the acceleration end condition is adjustable.
    /// </summary>
    /// <value>
    /// <c>true</c> if the acceleration end condition is adjustable; otherwise, <c>false</c>.
    /// </value>
    public bool IsAccelerationEndConditionAdjustable
    {
      get
      {
        return NormedSimpleSineFunction.IsAccelerationEndConditionAdjustable;
      }
    }

    /// <summary>
    /// Gets or sets the acceleration end condition.
    /// </summary>
    /// <value>
    /// The acceleration end condition.
    /// </value>
    public INumber AccelerationEndCondition
    {
      get
      {
        return this.Denormalize(2, NormedSimpleSineFunction.AccelerationEndCondition);
      }
      set
      {
        NormedSimpleSineFunction.AccelerationEndCondition = this.Normalize(2, value);
      }
    }

    /// <summary>
    /// Gets a value indicating whether the jerk start condition is adjustable.
    /// </summary>
    /// <value>
    /// <c>true</c> if the jerk start condition is adjustable; otherwise, <c>false</c>.
    /// </value>
    public bool IsJerkStartConditionAdjustable
    {
      get
      {
        return NormedSimpleSineFunction.IsJerkStartConditionAdjustable;
      }
    }

    /// <summary>
    /// Gets or sets the jerk start condition.
    /// </summary>
    /// <value>
    /// The jerk start condition.
    /// </value>
    public INumber JerkStartCondition
    {
      get
      {
        return this.Denormalize(3, NormedSimpleSineFunction.JerkStartCondition);
      }
      set
      {
        NormedSimpleSineFunction.JerkStartCondition = this.Normalize(3, value);
      }
    }

    /// <summary>
    /// Gets a value indicating whether the jerk end condition is adjustable.
    /// </summary>
    /// <value>
    /// <c>true</c> if the jerk end condition is adjustable; otherwise, <c>false</c>.
    /// </value>
    public bool IsJerkEndConditionAdjustable
    {
      get
      {
        return NormedSimpleSineFunction.IsJerkEndConditionAdjustable;
      }
    }

    /// <summary>
    /// Gets or sets the jerk end condition.
    /// </summary>
    /// <value>
    /// The jerk end condition.
    /// </value>
    public INumber JerkEndCondition
    {
      get
      {
        return this.Denormalize(3, NormedSimpleSineFunction.JerkEndCondition);
      }
      set
      {
        NormedSimpleSineFunction.JerkEndCondition = this.Normalize(3, value);
      }
    }

    /// <summary>
    /// The Position (start position) of Base function.
    /// </summary>
    public override ExtremumPoint Position
    {
      get
      {
        return this.startingPoint;
      }

      set
      {
        // An equal value returns early without updating or raising notifications. While the field
        // is still null, any value is accepted, null included.
        if (this.startingPoint != null && this.startingPoint.Equals(value))
        {
          return;
        }

        this.startingPoint = value;
        // The update is skipped while updates are suspended, as in the flip methods. The
        // notifications below are raised either way.
        if (this.IsModelUpdateActive)
        {
          this.Update();
        }

        // The start conditions are read through this function, so listeners are told they may have
        // changed with the start position.
        this.RaisePropertyChanged("VelocityStartCondition");
        this.RaisePropertyChanged("AccelerationStartCondition");
        this.RaisePropertyChanged("JerkStartCondition");
      }
    }

    /// <summary>
    /// Creates a new object that is a copy of the current instance.
    /// </summary>
    /// <returns>
    /// A new object that is a copy of this instance.
    /// </returns>
    public override object Clone()
    {
      // The normed function is cloned as well, so condition changes on the clone do not reach this
      // instance.
      SimpleSineFunction clone = new SimpleSineFunction(NormedSimpleSineFunction.Clone() as INormedSimpleSineFunction, this.Classification);

      // The positions are assigned through their setters, so the clone runs the same update and
      // notification path as any other assignment.
      clone.Position = this.Position;
      clone.EndPosition = this.EndPosition;

      this.BuildClonedObject(clone);

      return clone;
    }

    /// <summary>
    /// The EndPosition of this Function.
    /// </summary>
    public override ExtremumPoint EndPosition
    {
      get
      {
        return this.endingPoint;
      }

      set
      {
        // An equal value returns early, and nothing is updated or raised. While the field is still
        // null, any value is accepted.
        if (this.endingPoint != null && this.endingPoint.Equals(value))
        {
          return;
        }

        this.endingPoint = value;
        if (this.IsModelUpdateActive)
        {
          this.Update();
        }

        // The end conditions are read through this function, so listeners are told they may have
        // changed with the end position.
        this.RaisePropertyChanged("VelocityEndCondition");
        this.RaisePropertyChanged("AccelerationEndCondition");
        this.RaisePropertyChanged("JerkEndCondition");
      }
    }

    /// <summary>
    /// Resets the margin values of the function points of start point.
    /// </summary>
    public override void ResetMarginValues()
    {
    }

    /// <summary>
    /// Gets the internal points between start point and end point for the given degree of derivation.
    /// </summary>
    /// <param name="degreeOfDerivation">The degree of derivation.</param>
    /// <param name="noOfCurvePoints">The number of curve points.</param>
    /// <param name="converter">A function converter to apply on the y-data. May be <c>null</c>.</param>
    /// <returns>List of internal points between start and end point.</returns>
    public override System.Collections.ObjectModel.ReadOnlyCollection<ExtremumPoint> GetInternalPoints(byte degreeOfDerivation, int noOfCurvePoints, Func<INumber, INumber> converter)
    {
      // Points are cached per degree of derivation, and a null entry means not yet calculated. The
      // cache holds unconverted values only.
      if (this.internalPoints[(int)degreeOfDerivation] == null)
      {
        Log.Trace(CultureInfo.InvariantCulture, "Calculating function points for degree of derivation " + this.ComponentId.ToString());

        List<ExtremumPoint> points = new List<ExtremumPoint>();
        INumber valueDistance = this.EndPosition.X.Sub(this.Position.X); // X-Value from start to end
        INumber lambdaPosition = this.Position.X.Add(valueDistance.Mul(this.Lambda)); // Lambda position according to Lambda value
        // Precondition: noOfCurvePoints must be at least 2, since the divisor noOfCurvePoints - 1
        // is zero for a single point. Example: X from 0 to 6 with 5 points gives a step of 1.5
        // and, with Lambda 1/3, a lambda position of 2.
        INumber deltaValuex = valueDistance.Div(noOfCurvePoints - 1);

        for (int i = 0; i < noOfCurvePoints; i += 1)
        {
          // Calculate X-Value with lambda
          INumber positionEvaluation = this.Position.X.Add(deltaValuex.Mul(i));

          // For degree 3, the one grid sample just below the lambda position is moved onto it. In
          // the example, 0, 1.5, 3, 4.5, 6 becomes 0, 2, 3, 4.5, 6. A sample lying exactly on the
          // lambda position fails the strict comparisons and is left as it is.
          if (degreeOfDerivation == 3)
          {
            // Section with lambda value, i.e add additional lambda position
            if (positionEvaluation.IsLessThan(lambdaPosition) && positionEvaluation.Add(deltaValuex).IsGreaterThan(lambdaPosition))
            {
              positionEvaluation = lambdaPosition;
            }
          }
          else if (degreeOfDerivation == 2)
          {
            // Section with lambda value, i.e add additional lambda position
            if (positionEvaluation.IsLessThan(lambdaPosition) && positionEvaluation.Add(deltaValuex).IsGreaterThan(lambdaPosition))
            {
              positionEvaluation = lambdaPosition.Sub(deltaValuex.Div(10));
            }
            else if (positionEvaluation.IsGreaterThan(lambdaPosition) && positionEvaluation.Sub(deltaValuex).IsLessThan(lambdaPosition))
            {
              positionEvaluation = lambdaPosition.Add(deltaValuex.Div(10));
            }
          }

          // Accumulated rounding can push a sample past the end. In that case the end X itself is
          // added as the last point and sampling stops.
          if (positionEvaluation.IsLessOrEqualThan(this.EndPosition.X))
          {
            points.Add(new ExtremumPoint2(positionEvaluation, this.Evaluate(degreeOfDerivation, positionEvaluation))); // Add calculated point
          }
          else
          {
            points.Add(new ExtremumPoint2(this.EndPosition.X, this.Evaluate(degreeOfDerivation, this.EndPosition.X)));
            break;
          }

          if (positionEvaluation.IsEqualTo(this.EndPosition.X))
          {
            break;
          }
        }

        Log.Trace(CultureInfo.InvariantCulture, "Function points calculated for degree of derivation " + this.ComponentId.ToString());
        this.internalPoints[(int)degreeOfDerivation] = points.AsReadOnly();
      }

      if (converter != null)
      {
        // The converter is applied to a fresh copy on every call, so the cached points are never
        // changed by it.
        return this.internalPoints[(int)degreeOfDerivation].Select(point => new ExtremumPoint2(point.X, converter(point.Y))).Cast<ExtremumPoint>().ToList().AsReadOnly();
      }

      return this.internalPoints[(int)degreeOfDerivation];
    }

    /// <summary>
    /// Reset all the values of the function when the lambda changed.
    /// </summary>
    protected override void OnLambdaChanged()
    {
      this.RaisePropertyChanged("VelocityStartCondition");
      this.RaisePropertyChanged("AccelerationStartCondition");
    }

    /// <summary>
    /// Returns a string that represents the current object.
    /// </summary>
    /// <returns>
    /// A string that represents the current object.
    /// </returns>
    public override string ToString()
    {
      return Resources.LocalizedText15;
    }

    /// <summary>
    /// Arrangements function to bounce from a horizontal plane.
    /// </summary>
    public void FlipHorizontally()
    {
      // Model updates are suspended while both endpoints change, so the half-swapped state, with
      // only one Y value replaced, is never recomputed. The finally block turns them back on even
      // if a step throws.
      this.IsModelUpdateActive = false;
      try
      {
        INumber one = this.NumberFactory.CreateNumber(NumberKind.One);
        // Lambda is read here, before the position setters run, so that the value being mirrored
        // is the one from before the flip.
        INumber previousLambdaValue = this.Lambda;
        INumber temp = this.Position.Y;
        this.Position = new ExtremumPoint2(this.Position.X, this.EndPosition.Y);
        this.EndPosition = new ExtremumPoint2(this.EndPosition.X, temp);
        // Swapping the Y values mirrors the curve along X, so the lambda split moves to the
        // mirrored position. For example, Lambda 1/3 becomes 2/3.
        this.Lambda = one.Sub(previousLambdaValue);

        this.RaisePropertyChanged("Arrangements");
      }
      finally
      {
        this.IsModelUpdateActive = true;
      }
    }

    /// <summary>
    /// Arrangements function to bounce from a vertical (i.e.) perpendicular plane.
    /// </summary>
    public void FlipVertically()
    {
      // Unlike FlipHorizontally, this only swaps the Y values and leaves Lambda unchanged.
      this.IsModelUpdateActive = false;
      try
      {
        INumber temp = this.Position.Y;
        this.Position = new ExtremumPoint2(this.Position.X, this.EndPosition.Y);
        this.EndPosition = new ExtremumPoint2(this.EndPosition.X, temp);

        this.RaisePropertyChanged("Arrangements");
      }
      finally
      {
        this.IsModelUpdateActive = true;
      }
    }
  }
}
