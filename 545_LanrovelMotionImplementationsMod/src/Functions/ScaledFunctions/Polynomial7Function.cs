namespace Lanrovel.Motion.Implementations.Model.Functions.ScaledFunctions
{
   using Lanrovel.Motion.Contracts.Math;
   using Lanrovel.Motion.Implementations.Model.Functions.Base;
   using System.Collections.ObjectModel;

   /// <summary>
   /// Function Polynomial7 function.
   /// </summary>
   [VersionStamp("1.0.0.0")]
   public class Polynomial7Function : ScaledPolynomialFunction, Contracts.Model.Functions.ScaledFunctions.IPolynomial7Function
   {
      /// <summary>
      /// Initializes a new instance of the <see cref="Polynomial7Function"/> class.
      /// </summary>
      /// <param name="normedFunction">The associated normed polynomial function.</param>
      /// <param name="classification">The invalid classification.</param>
      public Polynomial7Function(
            Contracts.Model.Functions.NormedFunctions.INormedPolynomial7Function normedFunction,
            Contracts.Model.FunctionClassification classification
         )
         : base(normedFunction, classification) { }

      /// <summary>
      /// Gets C0.
      /// </summary>
      public INumber C0
      {
         // All eight coefficients are read from the normed function without scaling.
         get { return NormedPolynomial7Function.C0; }
      }

      /// <summary>
      /// Gets C1.
      /// </summary>
      public INumber C1
      {
         get { return NormedPolynomial7Function.C1; }
      }

      /// <summary>
      /// Gets C2.
      /// </summary>
      public INumber C2
      {
         get { return NormedPolynomial7Function.C2; }
      }

      /// <summary>
      /// Gets C3.
      /// </summary>
      public INumber C3
      {
         get { return NormedPolynomial7Function.C3; }
      }

      /// <summary>
      /// Gets C4.
      /// </summary>
      public INumber C4
      {
         get { return NormedPolynomial7Function.C4; }
      }

      /// <summary>
      /// Gets C5.
      /// </summary>
      public INumber C5
      {
         get { return NormedPolynomial7Function.C5; }
      }

      /// <summary>
      /// Gets C6.
      /// </summary>
      public INumber C6
      {
         get { return NormedPolynomial7Function.C6; }
      }

      /// <summary>
      /// Gets C7.
      /// </summary>
      public INumber C7
      {
         get { return NormedPolynomial7Function.C7; }
      }

      #region overridden IPolynomialFunction implementation

      /// <summary>
      /// Gets the coefficients.
      /// </summary>
      public override ReadOnlyCollection<INumber> Coefficients
      {
         get
         {
            // A new eight-element array is built on each call, so callers get a snapshot ordered
            // C0 to C7.
            INumber[] coefficients = new INumber[8];

            coefficients[0] = C0;
            coefficients[1] = C1;
            coefficients[2] = C2;
            coefficients[3] = C3;
            coefficients[4] = C4;
            coefficients[5] = C5;
            coefficients[6] = C6;
            coefficients[7] = C7;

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
         // The copy gets its own clone of the normed function. If that clone is not an
         // INormedPolynomial7Function, the cast yields null.
         Polynomial7Function result = new Polynomial7Function(NormedFunction.Clone() as Contracts.Model.Functions.NormedFunctions.INormedPolynomial7Function, Classification);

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
         if (!(clonedComponent is Polynomial7Function result))
         {
            return;
         }

         base.BuildClonedObject(result);
      }

      /// <summary>
      /// Gets the normed function item.
      /// </summary>
      public Contracts.Model.Functions.NormedFunctions.INormedPolynomial7Function NormedPolynomial7Function
      {
         // This is null if the wrapped normed function is not an INormedPolynomial7Function, and
         // then every coefficient getter throws.
         get { return NormedFunction as Contracts.Model.Functions.NormedFunctions.INormedPolynomial7Function; }
      }

      /// <summary>
      /// Returns the name of function.
      /// </summary>
      /// <returns>A string that represents the current object.</returns>
      public override string ToString()
      {
         return Resources.LocalizedText13;
      }
   }
}
