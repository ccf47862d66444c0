/*
 * Models the straight line f(x) = x on the normed interval [0..1]. Evaluate is the core: every
 * condition and bound property reads its value from it at x = 0 or x = 1. None of the conditions
 * can be adjusted, and the setters either discard the value or throw. NumberFactory must be set
 * before any evaluating member is used, because each of them creates its numbers through it.
 */
namespace Lanrovel.Motion.Implementations.Model.Functions.NormedFunctions {
    using System;
    using Contracts.Math;
    using Contracts.Model.Functions;
    using Contracts.Model.Functions.NormedFunctions;

    /// <summary>
    /// Represents a normed straight line function.
    /// </summary>
    public class NormedStraightLineFunction : INormedStraightLineFunction, INormedFunction, IBoundedFunction, IAccelerationConditions, IEndCondition, IExtremumPointLister, AccelerationStartConditionFunction, IAccelerationConditions2, IJerkConditions, IDegreeBounds, IConditionAdjustability {
        #region members

        /// <summary>
        /// The number set instance used to underlay all calculations.
        /// </summary>
        private INumberSet mNumberFactory;
        #endregion

        #region properties

        /// <inheritdoc />
        public INumberSet NumberFactory {
            get { return this.mNumberFactory; }
            set { this.mNumberFactory = value; }
        }

        /// <inheritdoc/>
        public byte MaximumDegree {
            get { return 0; }
        }
        #endregion

        #region methods

        /// <inheritdoc />
        public INormedFunction Clone() {
            // The clone receives the same number set reference, so both instances share one
            // factory object.
            return new NormedStraightLineFunction {
                NumberFactory = this.NumberFactory
            };
        }

        /// <inheritdoc />
        public override string ToString() {
            return Resources.LocalizedText18;
        }

        /// <inheritdoc />
        public INumber Evaluate(byte degree, INumber x) {
            // The range check runs before the degree is looked at, so derivative queries outside
            // [0..1] also throw; for example, Evaluate(1, 1.5) throws instead of returning the
            // constant slope 1.
            if(x.IsLessThan(0) || x.IsGreaterThan(1)) {
                throw new ArgumentOutOfRangeException(nameof(x), x, "The value must be within the nominal interval [0..1].");
            }

            if(degree == 0) {
                // Degree 0 hands back the caller's own x instance, not a new number.
                return x;
            }

            if(degree == 1) {
                // The first derivative of x is the constant slope 1 everywhere on the interval.
                return this.NumberFactory.CreateNumber(1);
            }

            // Every degree from 2 upward is zero, because a straight line has no curvature.
            return this.NumberFactory.CreateNumber(NumberKind.Zero);
        }

        /// <inheritdoc />
        public ExtremumPoint[] GetAllMinimumPoints(byte degree) {
            // A straight line has no interior turning points, so both extremum listers return
            // empty arrays.
            return new ExtremumPoint[0];
        }

        /// <inheritdoc />
        public ExtremumPoint[] GetAllMaximumPoints(byte degree) {
            return new ExtremumPoint[0];
        }

        /// <inheritdoc />
        public INumber Minimum(byte degree) {
            // Degree 0 has its minimum at x = 0, where f(0) = 0. Degree 1 yields 1 because the
            // slope is constant. Higher degrees fall back to zero.
            INumber x = this.NumberFactory.CreateNumber(NumberKind.Zero);
            switch(degree) {
                case 0: return x;

                case 1: return this.Evaluate(1, x);

                default: return x;
            }
        }

        /// <inheritdoc />
        public INumber Maximum(byte degree) {
            INumber x = this.NumberFactory.CreateNumber(NumberKind.Zero);
            switch(degree) {
                // The largest position value is reached at the right end, where f(1) = 1.
                case 0: return this.NumberFactory.CreateNumber(NumberKind.One);

                case 1: return this.Evaluate(1, x);

                default: return x;
            }
        }
        #endregion
        #region condition properties

        /// <inheritdoc />
        public bool IsVelocityStartConditionAdjustable => false;

        /// <inheritdoc />
        public INumber VelocityStartCondition {
            // Reads the slope at x = 0, which is 1. The setter discards any value because the
            // condition is not adjustable.
            get { return this.Evaluate(1, this.NumberFactory.CreateNumber(NumberKind.Zero)); }
            set {
                // Ignore
            }
        }

        /// <inheritdoc />
        public bool IsVelocityEndConditionAdjustable => false;

        /// <inheritdoc />
        public INumber VelocityEndCondition {
            // Reads the slope at x = 1, which is also 1.
            get { return this.Evaluate(1, this.NumberFactory.CreateNumber(NumberKind.One)); }
            set {
                // Ignore
            }
        }

        /// <inheritdoc />
        public bool IsAccelerationStartConditionAdjustable => false;

        /// <inheritdoc />
        public INumber AccelerationStartCondition {
            // Evaluates degree 3 at x = 0, which yields zero.
            get { return this.Evaluate(3, this.NumberFactory.CreateNumber(NumberKind.Zero)); }
            set {
                // Ignore
            }
        }

        /// <inheritdoc />
        public bool IsAccelerationEndConditionAdjustable => false;

        /// <inheritdoc />
        public INumber AccelerationEndCondition {
            get { return this.Evaluate(3, this.NumberFactory.CreateNumber(NumberKind.One)); }
            set {
                // Ignore
            }
        }

        /// <inheritdoc />
        public bool IsJerkStartConditionAdjustable => false;

        /// <inheritdoc />
        public INumber JerkStartCondition {
            // Evaluates degree 2 at x = 0, which yields zero. Unlike the velocity and acceleration
            // setters, which silently ignore the value, this setter throws.
            get { return this.Evaluate(2, this.NumberFactory.CreateNumber(NumberKind.Zero)); }
            set {
                throw new NotSupportedException();
            }
        }

        /// <inheritdoc />
        public bool IsJerkEndConditionAdjustable => false;

        /// <inheritdoc />
        public INumber JerkEndCondition {
            get { return this.Evaluate(2, this.NumberFactory.CreateNumber(NumberKind.One)); }
            set {
                throw new NotSupportedException();
            }
        }
        #endregion
    }
}
