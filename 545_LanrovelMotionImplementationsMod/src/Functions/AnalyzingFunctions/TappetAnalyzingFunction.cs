using Lanrovel.Motion.Common;
using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Contracts.Model;
using Lanrovel.Motion.Contracts.Model.Functions;
using Lanrovel.Motion.Implementations.Model.Functions.Base;
using System.Collections.Generic;

namespace Lanrovel.Motion.Implementations.Model.Functions.AnalyzingFunctions
{
    /// <summary>
    /// A derivative and composite function to analyze any type of line functions.
    /// </summary>
    internal class TappetAnalyzingFunction : NormalizedFunctionBase
    {
        #region Fields

        private ExtremumPoint position;

        private ExtremumPoint endPosition;

        private IFunction innerFunction;

        /// <summary>
        /// Contains every EvaluatingFunction that this Derivative Function uses to calculate the
        /// position.
        /// </summary>
        private IEnumerable<IFunction> tappets;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="TappetAnalyzingFunction"/> class.
        /// </summary>
        /// <param name="evaluatingFunctions">The evaluating functions contains only a pointer to the list
        /// of EvaluatingFunctions of the overlying joint function</param>
        /// <param name="sourceFunction">The evaluating function of the overlying joint function</param>
        public TappetAnalyzingFunction(IEnumerable<IFunction> evaluatingFunctions,
            IFunction sourceFunction)
            : base(null, FunctionClassification.AnalyzingFunction)
        {
            this.Tappets = evaluatingFunctions;
            this.InnerFunction = sourceFunction;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the source line function.
        /// The source of the function, on which this analyzer acts like a wrapper class.
        /// </summary>
        /// <value>The source line function.</value>
        public IFunction InnerFunction
        {
            get
            {
                return this.innerFunction;
            }

            set
            {
                this.innerFunction = value;
            }
        }

        /// <summary>
        /// Gets or sets the evaluating functions.
        /// Every function this analyzer acts on, because these functions change the position.
        /// </summary>
        /// <value>The evaluating functions.</value>
        public IEnumerable<IFunction> Tappets
        {
            get
            {
                return this.tappets;
            }

            set
            {
                this.tappets = value;
            }
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Evaluates the specified derivative this function times with respect to the independent variable.
        /// </summary>
        /// <param name="derivative">Indicates number of time this function is derived with respect to the independent variable.</param>
        /// <param name="index">The independent variable.</param>
        /// <returns>Solution on the point or zero if no evaluation function was registered.</returns>
        public override INumber Evaluate(byte derivative, INumber index)
        {
            // The chain rule is applied with inner g and outer segment function f: position is
            // f(g(t)).
            if (derivative == 0) // x = g(t).
            {
                var y = this.InnerFunction.Evaluate(0, index);
                return EvaluateSegment(0, y);
            }
            if (derivative == 1)
            {
                // First derivative: f'(g) times g'. For example, with f' equal to 2 and g' equal
                // to 3, the result is 6.
                var y = this.InnerFunction.Evaluate(0, index);
                var dy = this.InnerFunction.Evaluate(1, index);
                return EvaluateSegment(1, y).Mul(dy);
            }
            // Third-order term: f'''(g) times g' squared, plus the inner order-3 value times
            // f'(g).
            if (derivative == 3) // j = g(t)
            {
                var ddy = this.InnerFunction.Evaluate(0, index);
                var dy = this.InnerFunction.Evaluate(1, index);
                var j = this.InnerFunction.Evaluate(3, index);

                return
                    dy.Mul(dy).Mul(EvaluateSegment(3, ddy)).Add(
                    j.Mul(EvaluateSegment(1, ddy)));
            }
            // Second-order term: f''(g) times g' squared, plus the inner order-2 value times
            // f'(g).
            if (derivative == 2)
            {
                var ddy = this.InnerFunction.Evaluate(0, index);
                var dy = this.InnerFunction.Evaluate(1, index);
                var a = this.InnerFunction.Evaluate(2, index);

                return
                    EvaluateSegment(2, ddy).Mul(dy).Mul(dy).Add(
                    a.Mul(EvaluateSegment(1, ddy)));
            }
            // Any derivative order above 3 gives zero.
            return this.NumberFactory.CreateNumber(NumberKind.PositiveZero);
        }

        /// <summary>
        /// Performs the mathematical calculation of its derivative and composite functions, and returns the solution.
        /// </summary>
        /// <param name="derivative">Indicates number of time the composite function to be derived with respect to the independent variable.</param>
        /// <param name="index">The independent variable.</param>
        /// <returns>Solution on the point or zero if no evaluation function was registered.</returns>
        protected INumber EvaluateSegment(byte derivative, INumber index)
        {
            // A null tappet list makes every evaluation return zero.
            if (this.tappets != null)
            {
                var tmpMaximum = this.NumberFactory.CreateNumber(NumberKind.NegativeInfinity);
                var tmpMinimum = this.NumberFactory.CreateNumber(NumberKind.PositiveInfinity);
                // The first tappet whose closed range [Position.X, EndPosition.X] contains the
                // index wins, so on a shared end point the earlier tappet in the sequence is used.
                foreach (var kernel in this.tappets)
                {
                    tmpMaximum = MathHelper.Max(((FunctionComponent)kernel).EndPosition.X, tmpMaximum);
                    tmpMinimum = MathHelper.Min(((IModelFunction)kernel).Position.X, tmpMinimum);
                    // The minimum and maximum are collected while searching. When a match is
                    // found, the scan stops early, but the collected bounds are not needed in that
                    // case.
                    if (((IModelFunction)kernel).Position.X.IsLessOrEqualThan(index) && ((FunctionComponent)kernel).EndPosition.X.IsGreaterOrEqualThan(index))
                    {
                        return kernel.Evaluate(derivative, index);
                    }
                }
                // Outside the overall span, the index is wrapped into it and evaluated again. For
                // example, with a span from 10 to 30 and an index of 45, Mod(45, 20) gives 5, plus
                // 10 gives 15.
                if (index.IsGreaterThan(tmpMaximum) || (index.IsLessThan(tmpMinimum)))
                {
                    // An index that falls in a gap inside the span (between tappets) is not
                    // wrapped and returns zero. A span of zero width makes Mod divide by zero.
                    var tmpIndex = MathHelper.Mod(index, tmpMaximum.Sub(tmpMinimum)).Add(tmpMinimum);
                    return this.EvaluateSegment(derivative, tmpIndex);
                }
            }
            return this.NumberFactory.CreateNumber(NumberKind.PositiveZero);
        }

        /// <summary>
        /// Returns positive infinity if there are no tappets. Throws if the tappet list is null.
        /// </summary>
        private INumber GetMinimumPosition()
        {
            var tmpMinimum = this.NumberFactory.CreateNumber(NumberKind.PositiveInfinity);
            foreach (var kernel in this.tappets)
            {
                tmpMinimum = MathHelper.Min(((IModelFunction)kernel).Position.X, tmpMinimum);
            }
            return tmpMinimum;
        }

        /// <summary>
        /// Returns negative infinity if there are no tappets.
        /// </summary>
        private INumber GetMaximumEndPosition()
        {
            var tmpMaximum =
                this.NumberFactory.CreateNumber(NumberKind.NegativeInfinity);
            foreach (var kernel in this.tappets)
            {
                tmpMaximum = MathHelper.Max(((FunctionComponent)kernel).EndPosition.X, tmpMaximum);
            }
            return tmpMaximum;
        }

        #endregion

        #region Hided Base Class Implementation

        /// <summary>
        /// Calculates this model functions new position by calculating the new X component from its child.
        /// </summary>
        public override ExtremumPoint Position
        {
            get
            {
                return position;
            }
            // Forwards the X coordinate to the inner function, with the smallest tappet start used
            // as Y.
            set
            {
                this.position = value;
                ((IModelFunction)this.innerFunction).Position = new ExtremumPoint2(this.Position.X,
                    this.GetMinimumPosition());
            }
        }

        /// <summary>
        /// No implementation needed.
        /// </summary>
        public override object Clone()
        {
            throw new System.NotImplementedException();
        }


        /// <summary>
        /// Calculates this model functions new end position by calculating the new X component from its child.
        /// </summary>
        public override ExtremumPoint EndPosition
        {
            get
            {
                return endPosition;
            }
            // Forwards the X coordinate to the inner function, with the largest tappet end used as
            // Y.
            set
            {
                this.endPosition = value;
                ((FunctionComponent)this.innerFunction).EndPosition = new ExtremumPoint2(this.EndPosition.X,
                    this.GetMaximumEndPosition());
            }
        }

        /// <summary>
        /// The functions overrides the reset margin method onto no implementation.
        /// </summary>
        public override void ResetMarginValues()
        {
        }

        #endregion
    }
}
