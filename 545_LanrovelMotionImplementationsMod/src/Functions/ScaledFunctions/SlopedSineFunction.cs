namespace Lanrovel.Motion.Implementations.Model.Functions.ScaledFunctions
{
   using System.Collections.Generic;
   using System.Collections.ObjectModel;
   using System.Globalization;
   using System.Linq;

   using Lanrovel.Motion.Contracts.Math;
   using Lanrovel.Motion.Contracts.Model;
   using Lanrovel.Motion.Contracts.Model.Functions.NormedFunctions;
   using Lanrovel.Motion.Contracts.Model.Functions.ScaledFunctions;
   using Lanrovel.Motion.Implementations.Model.Functions.Base;

   /// <summary>
   /// Represents a sloped sine function with marginal zones. 
   /// </summary>
   /// <remarks>
   /// Usage: create an instance of this class with a <see cref="INormedSlopedSineFunction"/> implementation.
   /// </remarks>
   [VersionStamp("1.0.0.0")]
   public class SlopedSineFunction : LambdaFunctionBase, ISlopedSineFunction
   {
      #region Fields

      /// <summary>
      /// The X values of these two points bound the sampled range in GetInternalPoints.
      /// </summary>
      private ExtremumPoint position;
      private ExtremumPoint endPosition;

      #endregion

      #region Constructors and Destructor

      /// <summary>
      /// Initializes a new instance of the <see cref="SlopedSineFunction"/> class. 
      /// </summary>
      /// <param name="normedSlopedSineFunction">
      /// The sloped sine function 
      /// </param>
      /// <param name="classification">
      /// The classification. 
      /// </param>
      public SlopedSineFunction(INormedSlopedSineFunction normedSlopedSineFunction, FunctionClassification classification)
         : base(normedSlopedSineFunction, classification)
      {
      }

      #endregion

      #region Methods

      /// <summary>
      /// Initializes this instance.
      /// </summary>
      /// <param name="numberSet">The number set.</param>
      /// <param name="startPosition">The start position.</param>
      /// <param name="profileLength">The profile length.</param>
      /// <param name="noOfCurvePoints">The no of curve points.</param>
      /// <param name="maxVelocity">The max velocity.</param>
      /// <param name="maxAcceleration">The max acceleration.</param>
      internal override void Initialize(
         INumberSet numberSet, 
         HorizontalMeasureSystem startPosition, 
         IVerticalMeasureSystem profileLength, 
         int noOfCurvePoints, 
         ExtremumPoint maxVelocity, 
         ExtremumPoint maxAcceleration)
      {
         // Lambda is set before the base initialization runs, so anything using it there already
         // sees 1/3.
         this.Lambda = numberSet.CreateNumber(1).Div(3);
         base.Initialize(numberSet, startPosition, profileLength, noOfCurvePoints, maxVelocity, maxAcceleration);
      }

      #endregion

      #region Public Properties

      /// <summary>
      /// Gets NormedSlopedSineFunction.
      /// </summary>
      /// <value>
      /// The normed sloped «language=csharp»sine«/language» function.
      /// </value>
      public INormedSlopedSineFunction NormedSlopedSineFunction
      {
         get
         {
            // Returns null when the normed function is of another type; the condition properties
            // below then throw on access.
            return this.NormedFunction as INormedSlopedSineFunction;
         }
      }

      /// <summary>
      /// Gets a Boolean value indicating whether the velocity start condition can be adjusted. 
      /// </summary>
      /// <value>
      /// True in case of velocity start condition adjustable, otherwise false. 
      /// </value>
      /// <remarks>
      /// This property is taken from the normed function instance. 
      /// </remarks>
      public bool IsVelocityStartConditionAdjustable
      {
         get
         {
            return ((INormedSlopedSineFunction)this.NormedSlopedSineFunction).IsVelocityStartConditionAdjustable;
         }
      }

      /// <summary>
      /// Gets or sets the start condition of the sloped «language=csharp»sine«/language» function's velocity. 
      /// </summary>
      /// <value>
      /// Expecting a positive «language=csharp»double«/language» value (denormalized). 
      /// </value>
      public INumber VelocityStartCondition
      {
         get
         {
            // The normed function keeps the normalized value; the getter converts it back with the
            // same index that the setter used to normalize it.
            return this.Denormalize(1, ((INormedSlopedSineFunction)this.NormedSlopedSineFunction).VelocityStartCondition);
         }

         set
         {
            ((INormedSlopedSineFunction)this.NormedSlopedSineFunction).VelocityStartCondition = this.Normalize(1, value);
         }
      }

      /// <inheritdoc cref="INormedFunction"/>
      public bool IsVelocityEndConditionAdjustable
      {
         get
         {
            return ((INormedSlopedSineFunction)this.NormedSlopedSineFunction).IsVelocityEndConditionAdjustable;
         }
      }

      /// <summary>
      /// Gets or sets the end condition of the sloped «language=csharp»sine«/language» function's velocity. 
      /// </summary>
      /// <value>
      /// Expecting a positive «language=csharp»double«/language» value (denormalized). 
      /// </value>
      public INumber VelocityEndCondition
      {
         get
         {
            return this.Denormalize(1, ((INormedSlopedSineFunction)this.NormedSlopedSineFunction).VelocityEndCondition);
         }

         set
         {
            ((INormedSlopedSineFunction)this.NormedSlopedSineFunction).VelocityEndCondition = 
               this.Normalize(1, value);
         }
      }

      /// <inheritdoc cref="INormedFunction"/>
      public bool IsAccelerationStartConditionAdjustable
      {
         get
         {
            return ((INormedSlopedSineFunction)this.NormedSlopedSineFunction).IsAccelerationStartConditionAdjustable;
         }
      }

      /// <summary>
      /// Gets or sets the start condition of the sloped «language=csharp»sine«/language» function's acceleration. 
      /// </summary>
      /// <value>
      /// Expecting a positive «language=csharp»double«/language» value (denormalized). 
      /// </value>
      public INumber AccelerationStartCondition
      {
         get
         {
            return this.Denormalize(2, ((INormedSlopedSineFunction)this.NormedSlopedSineFunction).AccelerationStartCondition);
         }

         set
         {
            ((INormedSlopedSineFunction)this.NormedSlopedSineFunction).AccelerationStartCondition =
                           this.Normalize(2, value);
         }
      }

      /// <inheritdoc cref="INormedFunction"/>
      public bool IsAccelerationEndConditionAdjustable
      {
         get
         {
            return ((INormedSlopedSineFunction)this.NormedSlopedSineFunction).IsAccelerationEndConditionAdjustable;
         }
      }

      /// <summary>
      /// Gets or sets the end condition of the sloped «language=csharp»sine«/language» function's acceleration. 
      /// </summary>
      /// <value>
      /// Expecting a positive «language=csharp»double«/language» value (denormalized). 
      /// </value>
      public INumber AccelerationEndCondition
      {
         get
         {
            return this.Denormalize(2, ((INormedSlopedSineFunction)this.NormedSlopedSineFunction).AccelerationEndCondition);
         }

         set
         {
            ((INormedSlopedSineFunction)this.NormedSlopedSineFunction).AccelerationEndCondition = this.Normalize(2, value);
         }
      }

      /// <inheritdoc cref="INormedFunction"/>
      public bool IsJerkStartConditionAdjustable
      {
         get
         {
            return ((INormedSlopedSineFunction)this.NormedSlopedSineFunction).IsJerkStartConditionAdjustable;
         }
      }

      /// <summary>
      /// Gets or sets the start condition of the sloped «language=csharp»sine«/language» function's jerk. 
      /// </summary>
      /// <value>
      /// Expecting a <see cref="INumber"/> value (denormalized).
      /// </value>
      public INumber JerkStartCondition
      {
         get
         {
            return this.Denormalize(3, ((INormedSlopedSineFunction)this.NormedSlopedSineFunction).JerkStartCondition);
         }

         set
         {
            ((INormedSlopedSineFunction)this.NormedSlopedSineFunction).JerkStartCondition = this.Normalize(3, value);
         }
      }

      /// <inheritdoc cref="INormedFunction"/>
      public bool IsJerkEndConditionAdjustable
      {
         get
         {
            return ((INormedSlopedSineFunction)this.NormedSlopedSineFunction).IsJerkEndConditionAdjustable;
         }
      }

      /// <summary>
      /// Gets or sets the end condition of the sloped «language=csharp»sine«/language» function's jerk. 
      /// </summary>
      /// <value>
      /// Expecting a positive «language=csharp»double«/language» value (denormalized). 
      /// </value>
      public INumber JerkEndCondition
      {
         get
         {
            return this.Denormalize(3, ((INormedSlopedSineFunction)this.NormedSlopedSineFunction).JerkEndCondition);
         }

         set
         {
            ((INormedSlopedSineFunction)this.NormedSlopedSineFunction).JerkEndCondition = this.Normalize(3, value);
         }
      }

      /// <summary>
      /// Gets or sets Position.
      /// </summary>
      /// <value>The position.</value>
      public override ExtremumPoint Position
      {
         get 
         { 
            return this.position;
         }

         set
         {
            // Setting an equal point does nothing: no update and no notifications. While the field
            // is still null, any value is stored.
            if (this.position != null && this.position.Equals(value))
            {
               return;
            }

            this.position = value;
            // The recompute is skipped while model updates are off, but the change notifications
            // below are raised either way.
            if (this.IsModelUpdateActive)
            {
               this.Update();
            }

            this.RaisePropertyChanged("Duration");
            this.RaisePropertyChanged("Length");
            this.RaisePropertyChanged("MaxValue");
         }
      }

      #endregion

      #region Public Methods

      /// <summary>
      /// Clones this instance.
      /// </summary>
      /// <returns>
      /// A clone of this sloped «language=csharp»sine«/language» function.
      /// </returns>
      public override object Clone()
      {
         // The clone gets its own copy of the normed function, so changing conditions on the clone
         // leaves the original alone.
         var clonedFunction = new SlopedSineFunction(
            ((INormedFunction)this.NormedSlopedSineFunction).Clone() as INormedSlopedSineFunction, 
            this.Classification)
                                  {
                                     // The clone is given the same point instances as this
                                     // function.
                                     Position = this.Position, 
                                     EndPosition = this.EndPosition
                                  };

         // Set Position and EndPosition before copying the remaining state from the base.
         this.BuildClonedObject(clonedFunction);
         return clonedFunction;
      }

      /// <summary>
      /// Gets or sets EndPosition.
      /// </summary>
      /// <value>The end position.</value>
      public override ExtremumPoint EndPosition
      {
         get 
         { 
            return this.endPosition;
         }

         set
         {
            if (this.endPosition != null && this.endPosition.Equals(value))
            {
               return;
            }

            this.endPosition = value;
            if (this.IsModelUpdateActive)
            {
               this.Update();
            }

            this.RaisePropertyChanged("Duration");
            this.RaisePropertyChanged("Length");
            this.RaisePropertyChanged("MaxValue");
         }
      }

      /// <summary>
      /// Resets the margin values.
      /// </summary>
      public override void ResetMarginValues()
      {
      }

      /// <summary>
      /// Called when [lambda changed].
      /// </summary>
      protected override void OnLambdaChanged()
      {
         // A new Lambda changes duration and length only; MaxValue is not announced.
         this.RaisePropertyChanged("Duration");
         this.RaisePropertyChanged("Length");
      }

      /// <summary>
      /// Gets the internal points.
      /// </summary>
      /// <param name="degreeOfDerivation">
      /// The degree of derivation.
      /// </param>
      /// <param name="noOfCurvePoints">
      /// The no of curve points.
      /// </param>
      /// <param name="converter">
      /// Function to convert from a denormalized y-value to a normalized y-value.
      /// </param>
      /// <returns>
      /// All internal points of this function in this degree of derivation. 
      /// </returns>
      public override ReadOnlyCollection<ExtremumPoint> GetInternalPoints(
         byte degreeOfDerivation, int noOfCurvePoints, System.Func<INumber, INumber> converter)
      {
         // Points are built once per derivation degree and cached without conversion; later calls
         // with another noOfCurvePoints get the cached set.
         if (this.curvePoints[degreeOfDerivation] == null)
         {
            ModelFunctionBase.Log.Trace(
               string.Format(CultureInfo.InvariantCulture, "Create ref curve points for " + this.ComponentId.ToString()));
            var internalPoints = new List<ExtremumPoint>();

            INumber profileLength = this.EndPosition.X.Sub(this.Position.X);
            // With Lambda = 1/3 this point lies one third of the way along the profile; with ends
            // 0 and 9 it is 3.
            INumber minAxisPosition = this.Position.X.Add(profileLength.Mul(this.Lambda));
            // Grid spacing over the whole profile, so the first and last samples fall on the two
            // ends. Example: ends 0 and 9 with 4 points give dX = 3 and samples at 0, 3, 6, 9.
            INumber dX = profileLength.Div(noOfCurvePoints - 1);
            for (var i = 0; i < noOfCurvePoints; i += 1)
            {
               INumber x = this.Position.X.Add(dX.Mul(i));
               if (degreeOfDerivation == 2)
               {
                  // For derivation degree 2 only, the two grid points that straddle
                  // minAxisPosition are pulled to within dX/10 of it, so the sampled curve shows
                  // its shape near that point. Example: ends 0 and 10, 5 points, dX = 2.5,
                  // minAxisPosition = 3.333; 2.5 becomes 3.083 and 5.0 becomes 3.583. A grid point
                  // lying exactly on minAxisPosition is left alone.
                  if (x.IsLessThan(minAxisPosition) && x.Add(dX).IsGreaterThan(minAxisPosition))
                  {
                     x = minAxisPosition.Sub(dX.Div(10));
                  }
                  else if (x.IsGreaterThan(minAxisPosition) && x.Sub(dX).IsLessThan(minAxisPosition))
                  {
                     x = minAxisPosition.Add(dX.Div(10));
                  }
               }

               // Rounding in the summed grid can carry the last x past the end; that sample is
               // replaced by the end point itself and sampling stops, so no point ever lies beyond
               // EndPosition.X.
               if (x.IsLessOrEqualThan(this.EndPosition.X))
               {
                  internalPoints.Add(new ExtremumPoint2(x, this.Evaluate(degreeOfDerivation, x)));
               }
               else
               {
                  internalPoints.Add(new ExtremumPoint2(this.EndPosition.X, this.Evaluate(degreeOfDerivation, this.EndPosition.X)));
                  break;
               }

               // When start and end share the same X, every sample would be that same point, so
               // only one point is returned.
               if (dX.IsEqualTo(0d))
               {
                  break;
               }
            }

            ModelFunctionBase.Log.Trace(
               string.Format(CultureInfo.InvariantCulture, "Finished creation of ref curve points for " + this.ComponentId.ToString()));

            this.curvePoints[degreeOfDerivation] = internalPoints.AsReadOnly();
         }

         if (converter != null)
         {
            // The converter is applied to a fresh list on every call and never touches the cached
            // points.
            return
               this.curvePoints[degreeOfDerivation].Select(coordinate => new ExtremumPoint2(coordinate.X, converter(coordinate.Y))).
                  Cast<ExtremumPoint>().ToList().AsReadOnly();
         }

         return this.curvePoints[degreeOfDerivation];
      }

      /// <summary>
      /// Creates a string that represents this sloped «language=csharp»sine«/language» function.
      /// </summary>
      /// <returns>
      /// Name of this sloped «language=csharp»sine«/language» function. 
      /// </returns>
      public override string ToString()
      {
         return Resources.LocalizedText17;
      }

      /// <summary>
      /// Flip this sloped «language=csharp»sine«/language» function horizontally. 
      /// </summary>
      public void FlipHorizontally()
      {
         // Model updates stay off while both ends and Lambda change, so no update runs on a
         // half-flipped state; the finally block turns them back on even if a step throws.
         this.IsModelUpdateActive = false;

         try
         {
            INumber one = this.NumberFactory.CreateNumber(1);
            INumber oldLambda = this.Lambda;
            INumber oldStartValue = this.Position.Y;

            // Only the Y values of the ends are swapped; the X range stays the same.
            Position = new ExtremumPoint2(this.Position.X, this.EndPosition.Y);
            EndPosition = new ExtremumPoint2(this.EndPosition.X, oldStartValue);

            // Mirroring Lambda about the middle moves the marked position from one third to two
            // thirds of the profile, or back.
            this.Lambda = one.Sub(oldLambda);

            this.RaisePropertyChanged("ResetMarginValues");
         }
         finally
         {
            this.IsModelUpdateActive = true;
         }
      }

      /// <summary>
      /// Flip this sloped «language=csharp»sine«/language» function vertically. 
      /// </summary>
      public void FlipVertically()
      {
         this.IsModelUpdateActive = false;

         try
         {
            // Unlike FlipHorizontally, Lambda is kept, so the marked position stays where it is.
            INumber oldStartValue = this.Position.Y;

            Position = new ExtremumPoint2(this.Position.X, this.EndPosition.Y);
            EndPosition = new ExtremumPoint2(this.EndPosition.X, oldStartValue);

            this.RaisePropertyChanged("ResetMarginValues");
         }
         finally
         {
            this.IsModelUpdateActive = true;
         }
      }

      #endregion
   }
}
