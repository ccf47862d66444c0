namespace Lanrovel.Motion.Implementations.Model.Functions.NormedFunctions {
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using Common;
    using Contracts.Math;
    using Contracts.Model.Functions;
    using Contracts.Model.Functions.NormedFunctions;

    /// <summary>
    /// Represents a function on the normed interval.
    /// </summary>
    public abstract class NormedFunctionBase : IAdjustableConditionsFunction, INormedFunction, IBoundedFunction, IAccelerationConditions, IEndCondition, IExtremumPointLister, AccelerationStartConditionFunction, IAccelerationConditions2, IJerkConditions, IDegreeBounds, IConditionAdjustability {
        #region members

        /// <summary>
        /// The number set instance used to underlay all calculations.
        /// </summary>
        private INumberSet mNumberFactory;

        /// <summary>
        /// The tolerance regarded as almost equal to zero.
        /// </summary>
        private INumber mKindOfZero;

        /// <summary>
        /// The number one used in the calculations.
        /// </summary>
        private INumber mKindOfOne;

        /// <summary>
        /// The start values for the search of extremum points.
        /// </summary>
        private readonly double[] mValues;
        #endregion

        #region methods

        /// <inheritdoc />
        public abstract INumber Evaluate(byte degree, INumber x);

        #region condition properties
        /// <inheritdoc/>
        public abstract bool IsVelocityStartConditionAdjustable { get; }

        /// <inheritdoc />
        public abstract INumber VelocityStartCondition { get; set; }

        /// <inheritdoc/>
        public abstract bool IsVelocityEndConditionAdjustable { get; }

        /// <inheritdoc />
        public abstract INumber VelocityEndCondition { get; set; }

        /// <inheritdoc/>
        public abstract bool IsAccelerationStartConditionAdjustable { get; }

        /// <inheritdoc />
        public abstract INumber AccelerationStartCondition { get; set; }

        /// <inheritdoc />
        public abstract bool IsAccelerationEndConditionAdjustable { get; }

        /// <inheritdoc />
        public abstract INumber AccelerationEndCondition { get; set; }

        /// <inheritdoc />
        public abstract bool IsJerkStartConditionAdjustable { get; }

        /// <inheritdoc />
        public abstract INumber JerkStartCondition { get; set; }

        /// <inheritdoc />
        public abstract bool IsJerkEndConditionAdjustable { get; }

        /// <inheritdoc />
        public abstract INumber JerkEndCondition { get; set; }
        #endregion

        /// <summary>
        /// Initializes all fields like constants, members, et cetera.
        /// </summary>
        protected abstract void InitializeMembers();

        /// <inheritdoc />
        public abstract INormedFunction Clone();
        #endregion

        #region properties

        /// <inheritdoc />
        public INumberSet NumberFactory {
            // Setting a non-null factory recreates the epsilon and one constants and then calls
            // InitializeMembers, so subclasses can build their coefficients from the new number
            // set. Setting null keeps the old constants.
            get => this.mNumberFactory;
            set {
                this.mNumberFactory = value;

                if(this.mNumberFactory != null) {
                    this.mKindOfZero = this.mNumberFactory.CreateNumber(NumberKind.Epsilon);
                    this.mKindOfOne = this.mNumberFactory.CreateNumber(NumberKind.One);
                    this.InitializeMembers();
                }
            }
        }

        /// <inheritdoc />
        public virtual byte MaximumDegree {
            get { return 0; }
        }
        #endregion

        /// <summary>
        /// Evaluates a native factor to the given x value.
        /// </summary>
        /// <param name="degree">The degree of the factor.</param>
        /// <param name="x">The value to call the polynomial at.</param>
        /// <param name="ab">The multiplicands of the factor.</param>
        /// <returns>The value of the function at the point <paramref name="x"/>.</returns>
        protected INumber EvaluatePolynomial(byte degree, INumber x, ReadOnlyCollection<INumber> ab) {
            // Degrees beyond the coefficient count give zero, since every term has been
            // differentiated away. Note that degree >= 0 always holds for a byte.
            if(degree >= 0 && degree <= ab.Count - 1) {
                // The walk starts at x^0 = 1 and multiplies by x after each term, so no power is
                // ever computed directly.
                INumber xaOne = this.mKindOfOne; // (xaOne = x^a) our current combination of x^a + (see below) is x^a = 1
                INumber sum = this.NumberFactory.CreateNumber(NumberKind.Zero);

                // The j-th term of the degree-th derivative is ab[degree + j] * x^j times the
                // falling factorial (j+1)...(j+degree). For example, with degree 2 and j = 1 that
                // is ab[3] * x * 2 * 3.
                for(int j = 0; j <= ab.Count - 1 - degree; j += 1) { // go through all resulting multiplicands
                    INumber result = xaOne.Mul(ab[degree + j]);

                    for(int i = 1; i <= degree; i += 1) {
                        result = result.Mul(j + i);
                    }

                    sum = sum.Add(result);
                    // Evaluation stops once the sum turns NaN, because further terms cannot
                    // recover it. The NaN is returned as is.
                    if(sum.IsNaN()) {
                        break;
                    }

                    xaOne = xaOne.Mul(x);
                }

                return sum;
            }

            return this.NumberFactory.CreateNumber(NumberKind.Zero);
        }

        /// <inheritdoc />
        public INumber Minimum(byte degree) {
            // With no interior minimum found, zero is returned. This is the start value of a
            // normed profile, not the true minimum of the derivative.
            ExtremumPoint[] pts = this.GetAllMinimumPoints(degree);
            if(pts.Length > 0) {
                ExtremumPoint minPt = pts[0];
                for(int i = 1; i < pts.Length; i += 1) {
                    if(pts[i].Y.IsLessThan(minPt.Y)) {
                        minPt = pts[i];
                    }
                }

                return minPt.Y;
            }

            return this.NumberFactory.CreateNumber(NumberKind.Zero);
        }

        /// <inheritdoc />
        public INumber Maximum(byte degree) {
            // With no interior maximum found, one is returned. This is the end value of a normed
            // profile.
            ExtremumPoint[] pts = this.GetAllMaximumPoints(degree);
            if(pts.Length > 0) {
                ExtremumPoint maxPt = pts[0];
                for(int i = 1; i < pts.Length; i += 1) {
                    if(pts[i].Y.IsGreaterThan(maxPt.Y)) {
                        maxPt = pts[i];
                    }
                }

                return maxPt.Y;
            }

            return this.NumberFactory.CreateNumber(NumberKind.One);
        }

        /// <inheritdoc />
        public ExtremumPoint[] GetAllMinimumPoints(byte degree) {
            // Derivatives are searched at degree + 1 and tested at degree + 2, so this cap keeps
            // RefineByNewton under its own limit of 26.
            if(degree > 25) {
                throw new ArgumentOutOfRangeException(nameof(degree));
            }

            List<ExtremumPoint> points = new List<ExtremumPoint>();
            // A candidate counts as a root only if the derivative at it is below 4095/4096. This
            // is a loose acceptance level on the unit scale, not a precision bound.
            INumber tolerance = this.NumberFactory.CreateNumber((double)4095 / 4096);

            // Evaluate all unique minimum points from the given polynomal scalar factors
            for(int i = 0; i < this.mValues.Length; i += 1) {
                List<INumber> deeperScalars = new List<INumber>();

                // Each start value can produce up to MaximumDegree - degree roots. Every new root
                // is deflated away in the next Newton run, so later passes converge to different
                // roots. The first rejected candidate ends the pass for that start value.
                for(int j = 0; j < this.MaximumDegree - degree; j += 1) {
                    INumber s = this.RefineByNewton((byte)(degree + 1), this.NumberFactory.CreateNumber(this.mValues[i]), deeperScalars.ToArray());

                    if(!MathHelper.Abs(this.Evaluate((byte)(degree + 1), s)).IsLessThan(tolerance)) {
                        break;
                    }

                    deeperScalars.Add(s);

                    // Only roots inside [0, 1] with a non-negative next derivative are kept as
                    // minima. Points closer than 0.0005 to an existing one count as duplicates.
                    if(s.IsGreaterOrEqualThan(0) && s.IsLessOrEqualThan(1) && this.Evaluate((byte)(degree + 2), s).IsGreaterOrEqualThan(0)) {
                        bool exists = false;
                        foreach(ExtremumPoint point in points) {
                            if(MathHelper.Abs(point.X.Sub(s)).IsLessThan(0.0005)) {
                                exists = true;

                                break;
                            }
                        }

                        if(!exists) {
                            points.Add(new ExtremumPoint2(s, this.Evaluate(degree, s)));
                        }
                    }
                }
            }

            return points.ToArray();
        }

        /// <inheritdoc />
        public ExtremumPoint[] GetAllMaximumPoints(byte degree) {
            // The same cap as the minimum search applies, keeping RefineByNewton below its degree
            // limit of 26.
            if(degree > 25) {
                throw new ArgumentOutOfRangeException(nameof(degree));
            }

            List<ExtremumPoint> points = new List<ExtremumPoint>();
            INumber tolerance = this.NumberFactory.CreateNumber((double)4095 / 4096);

            // Evaluate all unique maximum points from the given polynomal scalar factors
            for(int i = 0; i < this.mValues.Length; i += 1) {
                List<INumber> deeperScalars = new List<INumber>();

                for(int j = 0; j < this.MaximumDegree - degree; j += 1) {
                    INumber s = this.RefineByNewton((byte)(degree + 1), this.NumberFactory.CreateNumber(this.mValues[i]), deeperScalars.ToArray());

                    if(!MathHelper.Abs(this.Evaluate((byte)(degree + 1), s)).IsLessThan(tolerance)) {
                        break;
                    }

                    deeperScalars.Add(s);

                    // The mirror of the minimum search: roots in [0, 1] with a non-positive next
                    // derivative are maxima. A root with a zero second derivative therefore
                    // appears in both lists.
                    if(s.IsGreaterOrEqualThan(0) && s.IsLessOrEqualThan(1) && this.Evaluate((byte)(degree + 2), s).IsLessOrEqualThan(0)) {
                        bool exists = false;
                        foreach(ExtremumPoint point in points) {
                            if(MathHelper.Abs(point.X.Sub(s)).IsLessThan(0.0005)) {
                                exists = true;

                                break;
                            }
                        }

                        if(!exists) {
                            points.Add(new ExtremumPoint2(s, this.Evaluate(degree, s)));
                        }
                    }
                }
            }

            return points.ToArray();
        }

        /// <summary>
        /// Refines a root of the derivative of the given degree by Newton iterations, excluding the roots already found.
        /// </summary>
        /// <param name="degree">The degree of the derivative whose root is searched.</param>
        /// <param name="x">The start value of the iteration.</param>
        /// <param name="ab">The roots already found.</param>
        /// <returns>The refined root.</returns>
        protected INumber RefineByNewton(int degree, INumber x, INumber[] ab) {
            // Evaluate is called at degree + 1, so 26 keeps every call within a byte-sized degree
            // of at most 27.
            if(degree > 26) {
                throw new ArgumentOutOfRangeException(nameof(degree));
            }

            INumber xDegree = x;

            // Runs at most 11 steps. It stops early on an exact root, a zero correction, or a step
            // no larger than the epsilon.
            for(int n = 0; n <= 10; n += 1) {
                INumber fsAbove = this.Evaluate((byte)(degree + 1), xDegree);
                INumber fReal = this.Evaluate((byte)degree, xDegree);
                if(fReal.IsEqualTo(0)) {
                    break;
                }

                // This is the Newton step with deflation: 1/x_new = f'/f - sum 1/(x - ai) for the
                // roots ai already found. It drives the search away from those roots without
                // dividing the polynomial.
                INumber overallSum = fsAbove.Div(fReal);

                // Iterate the lower polynomial scalars
                foreach(INumber ai in ab) {
                    // If xDegree lands exactly on an earlier root, this divides by zero in the
                    // number set.
                    overallSum = overallSum.Sub(this.mKindOfOne.Div(xDegree.Sub(ai)));
                }

                if(overallSum.IsEqualTo(0)) {
                    break;
                }

                INumber newtonFraction = this.mKindOfOne.Div(overallSum);
                xDegree = xDegree.Sub(newtonFraction);
                // The check comes after the update, so the last small correction is still applied.
                if(MathHelper.Abs(newtonFraction).IsLessOrEqualThan(this.mKindOfZero)) {
                    break;
                }
            }

            return xDegree;
        }
    }
}
