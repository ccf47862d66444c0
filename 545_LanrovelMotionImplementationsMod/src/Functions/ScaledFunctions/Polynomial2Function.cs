namespace Lanrovel.Motion.Implementations.Model.Functions.ScaledFunctions
{
   using Lanrovel.Motion.Common;
   using Lanrovel.Motion.Contracts.Math;
   using Lanrovel.Motion.Implementations.Model.Functions.Base;
   using System.Collections.ObjectModel;

   /// <summary>
   /// Motion.c Function PolynomialLast2 function.
   /// </summary>
   [VersionStamp("1.0.0.0")]
   public class Polynomial2Function : ScaledPolynomialFunction, Contracts.Model.Functions.ScaledFunctions.IPolynomial2Function
   {
      /// <summary>The recursion guard flag for the "VelocityStartCondition" property setter.</summary>
      private bool isVelocityStartConditionSetterInvoked;
      /// <summary>The recursion guard flag for the "EndPosition" property setter.</summary>
      private bool isEndPositionSetterInvoked;
      /// <summary>The recursion guard flag for the "VelocityEndCondition" property setter.</summary>
      private bool isVelocityEndConditionSetterInvoked;
      /// <summary>The recursion guard flag for the "Position" property setter.</summary>
      private bool isPositionSetterInvoked;

      /// <summary>
      /// Initializes a new instance of the <see cref="Polynomial2Function"/> class.
      /// </summary>
      /// <param name="normedFunction">The associated normed polynomial function.</param>
      /// <param name="classification">The invalid classification.</param>
      public Polynomial2Function(
            Contracts.Model.Functions.NormedFunctions.INormedPolynomial2Function normedFunction,
            Contracts.Model.FunctionClassification classification
         )
         : base(normedFunction, classification) { }

      #region IPolynomial2Function implementation

      /// <summary>
      /// Gets or sets velocity start condition.
      /// </summary>
      public override INumber VelocityStartCondition
      {
         // The first argument is the derivative order used for scaling: 1 for velocity, 2 for
         // acceleration and 3 for jerk.
         get { return Denormalize(1, NormedPolynomial2Function.VelocityStartCondition); }
         set
         {
            // Raising change notifications can make a bound view write the value back into this
            // setter. A re-entrant call returns here without doing anything. The finally block
            // clears the flag even if the base setter throws.
            if (isVelocityStartConditionSetterInvoked)
            {
               return;
            }
            isVelocityStartConditionSetterInvoked = true;
            try
            {
               // If the normed function does not allow the start velocity to be changed, the value
               // is dropped without an exception or a change notification.
               if (!NormedPolynomial2Function.IsVelocityStartConditionAdjustable)
               {
                  return;
               }

               // Values whose magnitude is above MaxVelocityLimit are silently ignored. A value
               // exactly at the limit is accepted.
               if (MathHelper.Abs(value).IsGreaterThan(MaxVelocityLimit))
               {
                  return;
               }

               // The new value is stored and the internal points are reset before any notification
               // is raised, so handlers read the updated state. No equality check is made, so
               // setting the current value still raises all three notifications.
               base.VelocityStartCondition = value;

               ResetInternalPoints();

               // Acceleration and jerk are both read back from the normed function, so a velocity
               // change can alter them and views are told to refresh.
               RaisePropertyChanged(nameof(AccelerationStartCondition));
               RaisePropertyChanged(nameof(JerkStartCondition));
               RaisePropertyChanged(nameof(VelocityStartCondition));
            }
            finally { isVelocityStartConditionSetterInvoked = false; }
         }
      }

      /// <summary>
      /// Gets or sets velocity end condition.
      /// </summary>
      public override INumber VelocityEndCondition
      {
         set
         {
            if (isVelocityEndConditionSetterInvoked)
            {
               return;
            }
            isVelocityEndConditionSetterInvoked = true;
            try
            {
               if (!NormedPolynomial2Function.IsVelocityEndConditionAdjustable)
               {
                  return;
               }

               if (MathHelper.Abs(value).IsGreaterThan(MaxVelocityLimit))
               {
                  return;
               }

               base.VelocityEndCondition = value;

               ResetInternalPoints();

               RaisePropertyChanged(nameof(AccelerationEndCondition));
               RaisePropertyChanged(nameof(JerkEndCondition));
               RaisePropertyChanged(nameof(VelocityEndCondition));
            }
            finally { isVelocityEndConditionSetterInvoked = false; }
         }
         get { return Denormalize(1, NormedPolynomial2Function.VelocityEndCondition); }
      }

      /// <summary>
      /// Gets acceleration start condition.
      /// </summary>
      public override INumber AccelerationStartCondition
      {
         get { return Denormalize(2, NormedPolynomial2Function.AccelerationStartCondition); }
      }

      /// <summary>
      /// Gets acceleration end condition.
      /// </summary>
      public override INumber AccelerationEndCondition
      {
         get { return Denormalize(2, NormedPolynomial2Function.AccelerationEndCondition); }
      }

      /// <summary>
      /// Gets jerk start condition.
      /// </summary>
      public override INumber JerkStartCondition
      {
         get { return Denormalize(3, NormedPolynomial2Function.JerkStartCondition); }
      }

      /// <summary>
      /// Gets jerk end condition.
      /// </summary>
      public override INumber JerkEndCondition
      {
         get { return Denormalize(3, NormedPolynomial2Function.JerkEndCondition); }
      }

      /// <summary>
      /// Gets or sets position.
      /// </summary>
      public override ExtremumPoint Position
      {
         get { return base.Position; }
         set
         {
            if (isPositionSetterInvoked)
            {
               return;
            }
            isPositionSetterInvoked = true;
            try
            {
               // The comparison runs after the base setter, so a value the base treats as equal
               // raises nothing. A null old position always counts as a change. The object cast
               // forces a reference null check instead of any overloaded operator.
               ExtremumPoint oldPosition = base.Position;

               base.Position = value;

               if ((object)oldPosition != null && oldPosition.Equals(base.Position))
               {
                  return;
               }

               // The property notified alongside depends on adjustability. If the start velocity
               // is adjustable, EndPosition is notified; otherwise VelocityEndCondition is.
               RaisePropertyChanged(NormedPolynomial2Function.IsVelocityStartConditionAdjustable ? nameof(EndPosition) : nameof(VelocityEndCondition));

               RaisePropertyChanged(nameof(Displacement));
               RaisePropertyChanged(nameof(NominalDuration));
            }
            finally { isPositionSetterInvoked = false; }
         }
      }

      /// <summary>
      /// Gets or sets end position.
      /// </summary>
      public override ExtremumPoint EndPosition
      {
         get { return base.EndPosition; }
         set
         {
            if (isEndPositionSetterInvoked)
            {
               return;
            }
            isEndPositionSetterInvoked = true;
            try
            {
               ExtremumPoint oldEndPosition = base.EndPosition;

               base.EndPosition = value;

               if ((object)oldEndPosition != null && oldEndPosition.Equals(base.EndPosition))
               {
                  return;
               }

               // This mirrors the Position setter. If the start velocity is adjustable, Position
               // is notified; otherwise VelocityStartCondition is.
               RaisePropertyChanged(NormedPolynomial2Function.IsVelocityStartConditionAdjustable ? nameof(Position) : nameof(VelocityStartCondition));

               RaisePropertyChanged(nameof(Displacement));
               RaisePropertyChanged(nameof(NominalDuration));
            }
            finally { isEndPositionSetterInvoked = false; }
         }
      }

      /// <summary>
      /// Gets C0.
      /// </summary>
      public INumber C0
      {
         // Coefficients come straight from the normed function and are not denormalized, unlike
         // the boundary conditions.
         get { return NormedPolynomial2Function.C0; }
      }

      /// <summary>
      /// Gets C1.
      /// </summary>
      public INumber C1
      {
         get { return NormedPolynomial2Function.C1; }
      }

      /// <summary>
      /// Gets C2.
      /// </summary>
      public INumber C2
      {
         get { return NormedPolynomial2Function.C2; }
      }

      /// <summary>
      /// Creates a new object that is a copy of the current instance.
      /// </summary>
      /// <returns>A new object that is a copy of this instance.</returns>
      public override object Clone()
      {
         // The normed function is cloned so the copy does not share it. If that clone is not an
         // INormedPolynomial2Function, the cast yields null.
         Polynomial2Function result = new Polynomial2Function(NormedFunction.Clone() as Contracts.Model.Functions.NormedFunctions.INormedPolynomial2Function, Classification);

         BuildClonedObject(result);

         return result;
      }

      /// <summary>
      /// Copies the own values to cloned component.
      /// </summary>
      /// <param name="clonedComponent">The cloned component.</param>
      protected override void BuildClonedObject(ModelFunctionBase clonedComponent)
      {
         // Components of any other type are ignored and left unchanged.
         if (!(clonedComponent is Polynomial2Function result))
         {
            return;
         }

         base.BuildClonedObject(result);
      }

      /// <summary>
      /// Gets the normed function item.
      /// </summary>
      public Contracts.Model.Functions.NormedFunctions.INormedPolynomial2Function NormedPolynomial2Function
      {
         get { return NormedFunction as Contracts.Model.Functions.NormedFunctions.INormedPolynomial2Function; }
      }

      #endregion IPolynomial2Function implementation

      #region overridden IPolynomialFunction implementation

      /// <summary>
      /// Gets the coefficients.
      /// </summary>
      public override ReadOnlyCollection<INumber> Coefficients
      {
         get
         {
            // A new three-element array is built on each call, so callers get a snapshot ordered
            // C0 to C2.
            INumber[] coefficients = new INumber[3];

            coefficients[0] = C0;
            coefficients[1] = C1;
            coefficients[2] = C2;

            return new ReadOnlyCollection<INumber>(coefficients);
         }
      }

      #endregion overridden IPolynomialFunction implementation

      #region overridden IFunction2Classification implementation

      /// <summary>
      /// Gets or sets the target type mode.
      /// </summary>
      public override int TargetTypeMode
      {
         get { return base.TargetTypeMode; }
         set
         {
            base.TargetTypeMode = value;
            // This reads the getter after the base setter has run. Mode 0 makes the start velocity
            // adjustable, and every other mode makes it fixed.
            NormedPolynomial2Function.SetVelocityStartConditionAdjustable(TargetTypeMode == 0);
         }
      }

      /// <summary>
      /// Flips in/out horizontally.
      /// </summary>
      public override void FlipHorizontally()
      {
         // First the start velocity adjustability is toggled. The TargetTypeMode setter then
         // reapplies the same flag (1 means fixed, 0 means adjustable), which keeps the mode and
         // the flag consistent before the base flip runs.
         NormedPolynomial2Function.SetVelocityStartConditionAdjustable(NormedPolynomial2Function.IsVelocityStartConditionAdjustable == false);

         TargetTypeMode = NormedPolynomial2Function.IsVelocityStartConditionAdjustable == false ? 1 : 0;

         base.FlipHorizontally();
      }

      #endregion  overridden IFunction2Classification implementation

      #region overridden object implementation

      #region public methods

      /// <summary>
      /// Returns the name of function.
      /// </summary>
      /// <returns>A string that represents the current object.</returns>
      public override string ToString()
      {
         return Resources.LocalizedText10;
      }

      #endregion public methods

      #endregion overridden object implementation

   }
}
