namespace Lanrovel.Motion.Contracts.Presenter.Adapters
{
    using System.Collections.ObjectModel;
    using Lanrovel.Motion.Contracts.Math;
    using MotionNumber = Lanrovel.Motion.Contracts.Math.INumber;

    /// <summary>
    /// Represents a curve.
    /// </summary>
    public interface ICurveAdapter : INumberProvider
    {
        /// <summary>
        /// Gets the curve id.
        /// </summary>
        int CurveId { get; }

        /// <summary>
        /// Gets the curve name.
        /// </summary>
        string Name { get; }
    }

    /// <summary>
    /// Represents a constant curve.
    /// </summary>
    public interface IConstantCurveAdapter : ILambdaAdapter, IVelocityStartConditionAdapter, IVelocityEndConditionAdapter, IAccelerationStartConditionAdapter, IAccelerationEndConditionAdapter, IJerkStartConditionAdapter, IJerkEndConditionAdapter
    {
        /// <summary>
        /// Gets the constant value.
        /// </summary>
        MotionNumber Constant { get; }
    }

    /// <summary>
    /// Represents a straight line curve.
    /// </summary>
    public interface ISlopeCurveAdapter : IScalableCurveAdapter, IVelocityStartConditionAdapter, IVelocityEndConditionAdapter, IAccelerationStartConditionAdapter, IAccelerationEndConditionAdapter, IJerkStartConditionAdapter, IJerkEndConditionAdapter
    {
        /// <summary>
        /// Gets the slope.
        /// </summary>
        MotionNumber Slope { get; }

        /// <summary>
        /// Gets the intercept.
        /// </summary>
        MotionNumber Intercept { get; }
    }

    /// <summary>
    /// Represents a polynomial curve.
    /// </summary>
    public interface IPolynomialCurveAdapter : IScalableCurveAdapter, IVelocityStartConditionAdapter, IVelocityEndConditionAdapter, IAccelerationStartConditionAdapter, IAccelerationEndConditionAdapter, IJerkStartConditionAdapter, IJerkEndConditionAdapter
    {
        /// <summary>
        /// Gets the coefficients of the polynomial.
        /// </summary>
        ReadOnlyCollection<MotionNumber> Coefficients { get; }
    }

    /// <summary>
    /// Represents a polynomial curve of degree 2.
    /// </summary>
    public interface IQuadraticAdapter : IPolynomialCurveAdapter
    {
        /// <summary>
        /// Coefficient i multiplies the i-th power of the position. Coefficient0 is the constant
        /// term and Coefficient2 the quadratic one. These mirror the Coefficients collection of the
        /// base interface.
        /// </summary>
        MotionNumber Coefficient0 { get; }
        MotionNumber Coefficient1 { get; }
        MotionNumber Coefficient2 { get; }
    }

    /// <summary>
    /// Represents a polynomial curve of degree 3.
    /// </summary>
    public interface ICubicAdapter : IPolynomialCurveAdapter
    {
        /// <summary>
        /// Coefficient0 to Coefficient3 give the terms of degree 0 to 3 in ascending order. They
        /// are the same values as Coefficients[0] to Coefficients[3].
        /// </summary>
        MotionNumber Coefficient0 { get; }
        MotionNumber Coefficient1 { get; }
        MotionNumber Coefficient2 { get; }
        MotionNumber Coefficient3 { get; }
    }

    /// <summary>
    /// Represents a polynomial curve of degree 5.
    /// </summary>
    public interface IQuinticAdapter : IPolynomialCurveAdapter
    {
        /// <summary>
        /// Six coefficients for degree 5, in ascending order of power. With positions at 0 and 1,
        /// the value at 1 is the sum of all six coefficients.
        /// </summary>
        MotionNumber Coefficient0 { get; }
        MotionNumber Coefficient1 { get; }
        MotionNumber Coefficient2 { get; }
        MotionNumber Coefficient3 { get; }
        MotionNumber Coefficient4 { get; }
        MotionNumber Coefficient5 { get; }
    }

    /// <summary>
    /// Represents a polynomial curve of degree 7.
    /// </summary>
    public interface IOcticCurveAdapter : IPolynomialCurveAdapter
    {
        /// <summary>
        /// Eight coefficients give a polynomial of degree 7, in ascending order of power. The
        /// interface name does not match the degree stated in its summary, so go by the degree.
        /// </summary>
        MotionNumber Coefficient0 { get; }
        MotionNumber Coefficient1 { get; }
        MotionNumber Coefficient2 { get; }
        MotionNumber Coefficient3 { get; }
        MotionNumber Coefficient4 { get; }
        MotionNumber Coefficient5 { get; }
        MotionNumber Coefficient6 { get; }
        MotionNumber Coefficient7 { get; }
    }
}
