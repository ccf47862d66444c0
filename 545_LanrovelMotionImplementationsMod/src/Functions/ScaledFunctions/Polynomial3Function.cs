namespace Lanrovel.Motion.Implementations.Model.Functions.ScaledFunctions
{
   using Lanrovel.Motion.Common;
   using Lanrovel.Motion.Contracts.Math;
   using Lanrovel.Motion.Implementations.Model.Functions.Base;
   using System.Collections.ObjectModel;

   /// <summary>
   /// Motion.c Function PolynomialLast3 function.
   /// </summary>
   [VersionStamp("1.0.0.0")]
   public class Polynomial3Function : ScaledPolynomialFunction, Contracts.Model.Functions.ScaledFunctions.IPolynomial3Function
   {
      /// <summary>
      /// Initializes a new instance of the <see cref="Polynomial3Function"/> class.
      /// </summary>
      /// <param name="normedFunction">The associated normed polynomial function.</param>
      /// <param name="classification">The invalid classification.</param>
      public Polynomial3Function(
            Contracts.Model.Functions.NormedFunctions.INormedPolynomial3Function normedFunction,
            Contracts.Model.FunctionClassification classification
         )
         : base(normedFunction, classification) { }

      /// <summary>
      /// Gets or sets velocity start condition.
      /// </summary>
      public override INumber VelocityStartCondition
      {
         // Velocities pass through the base unchanged here, while acceleration and jerk are
         // denormalized by this class.
         get { return base.VelocityStartCondition; }
         set
         {
            // There is no recursion guard or adjustability check here, unlike the second-degree
            // function. Magnitudes above MaxVelocityLimit are silently ignored.
            if (MathHelper.Abs(value).IsGreaterThan(MaxVelocityLimit))
            {
               return;
            }

            // The comparison is made after the base setter has applied the value. This way an
            // unchanged or base-adjusted equal value raises no notifications.
            INumber oldValue = base.VelocityStartCondition;

            base.VelocityStartCondition = value;

            if (base.VelocityStartCondition.IsEqualTo(oldValue))
            {
               return;
            }

            // A start velocity change notifies C1, while an end velocity change notifies C2. One
            // more property name is fetched from shared data.
            RaisePropertyChanged(nameof(AccelerationStartCondition));
            RaisePropertyChanged(nameof(JerkStartCondition));
            RaisePropertyChanged(nameof(C1));
            RaisePropertyChanged(SharedDataLoader.GetSharedValue(25581));
         }
      }

      /// <summary>
      /// Gets or sets velocity end condition.
      /// </summary>
      public override INumber VelocityEndCondition
      {
         get { return base.VelocityEndCondition; }
         set
         {
            if (MathHelper.Abs(value).IsGreaterThan(MaxVelocityLimit))
            {
               return;
            }

            INumber oldValue = base.VelocityEndCondition;

            base.VelocityEndCondition = value;

            if (base.VelocityEndCondition.IsEqualTo(oldValue))
            {
               return;
            }

            // A change to the end velocity notifies its acceleration, jerk and C2, plus a name
            // taken from shared data.
            RaisePropertyChanged(nameof(AccelerationEndCondition));
            RaisePropertyChanged(nameof(JerkEndCondition));
            RaisePropertyChanged(nameof(C2));
            RaisePropertyChanged(SharedDataLoader.GetSharedValue(25468));
         }
      }

      /// <summary>
      /// Gets acceleration start condition.
      /// </summary>
      public override INumber AccelerationStartCondition
      {
         get { return Denormalize(2, NormedPolynomial3Function.AccelerationStartCondition); }
      }

      /// <summary>
      /// Gets acceleration end condition.
      /// </summary>
      public override INumber AccelerationEndCondition
      {
         get { return Denormalize(2, NormedPolynomial3Function.AccelerationEndCondition); }
      }

      /// <summary>
      /// Gets jerk start condition.
      /// </summary>
      public override INumber JerkStartCondition
      {
         get { return Denormalize(3, NormedPolynomial3Function.JerkStartCondition); }
      }

      /// <summary>
      /// Gets jerk end condition.
      /// </summary>
      public override INumber JerkEndCondition
      {
         get { return Denormalize(3, NormedPolynomial3Function.JerkEndCondition); }
      }

      /// <summary>
      /// Gets C0.
      /// </summary>
      public INumber C0
      {
         get { return NormedPolynomial3Function.C0; }
      }

      /// <summary>
      /// Gets C1.
      /// </summary>
      public INumber C1
      {
         get { return NormedPolynomial3Function.C1; }
      }

      /// <summary>
      /// Gets C2.
      /// </summary>
      public INumber C2
      {
         get { return NormedPolynomial3Function.C2; }
      }

      /// <summary>
      /// Gets C3.
      /// </summary>
      public INumber C3
      {
         get { return NormedPolynomial3Function.C3; }
      }

      /// <summary>
      /// Gets or sets position.
      /// </summary>
      public override ExtremumPoint Position
      {
         get { return base.Position; }
         set
         {
            // A null old position always counts as a change. The object cast keeps the null check
            // by reference.
            ExtremumPoint oldPosition = base.Position;

            base.Position = value;

            if ((object)oldPosition != null && oldPosition.Equals(base.Position))
            {
               return;
            }

            // A change of either end position affects displacement, duration and the C0 and C3
            // coefficients.
            RaisePropertyChanged(nameof(Displacement));
            RaisePropertyChanged(nameof(NominalDuration));
            RaisePropertyChanged(nameof(C0));
            RaisePropertyChanged(nameof(C3));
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
            ExtremumPoint oldEndPosition = base.EndPosition;

            base.EndPosition = value;

            if ((object)oldEndPosition != null && oldEndPosition.Equals(base.EndPosition))
            {
               return;
            }

            RaisePropertyChanged(nameof(Displacement));
            RaisePropertyChanged(nameof(NominalDuration));
            RaisePropertyChanged(nameof(C0));
            RaisePropertyChanged(nameof(C3));
         }
      }

      #region overridden IPolynomialFunction implementation

      /// <summary>
      /// Gets the coefficients.
      /// </summary>
      public override ReadOnlyCollection<INumber> Coefficients
      {
         get
         {
            // A new four-element array is built on each call, ordered C0 to C3.
            INumber[] coefficients = new INumber[4];

            coefficients[0] = C0;
            coefficients[1] = C1;
            coefficients[2] = C2;
            coefficients[3] = C3;

            return new ReadOnlyCollection<INumber>(coefficients);
         }
      }

      #endregion overridden IPolynomialFunction implementation

      /// <summary>
      /// Creates a new object that is a copy of the current instance.
      /// </summary>
      /// <returns>A new object that is a copy of this instance.</returns>
      public override object Clone()
      {
         // The copy gets its own clone of the normed function. If that clone has a different type,
         // the cast yields null.
         Polynomial3Function result = new Polynomial3Function(NormedFunction.Clone() as Contracts.Model.Functions.NormedFunctions.INormedPolynomial3Function, Classification);

         BuildClonedObject(result);

         return result;
      }

      /// <summary>
      /// Copies the own values to cloned component.
      /// </summary>
      /// <param name="clonedComponent">The cloned component.</param>
      protected override void BuildClonedObject(ModelFunctionBase clonedComponent)
      {
         // Components of any other type are ignored.
         if (!(clonedComponent is Polynomial3Function result))
         {
            return;
         }

         base.BuildClonedObject(result);
      }

      /// <summary>
      /// Gets the normed function item.
      /// </summary>
      public Contracts.Model.Functions.NormedFunctions.INormedPolynomial3Function NormedPolynomial3Function
      {
         get { return NormedFunction as Contracts.Model.Functions.NormedFunctions.INormedPolynomial3Function; }
      }

      /// <summary>
      /// Returns the name of function.
      /// </summary>
      /// <returns>A string that represents the current object.</returns>
      public override string ToString()
      {
         return Resources.LocalizedText11;
      }
   }
}
