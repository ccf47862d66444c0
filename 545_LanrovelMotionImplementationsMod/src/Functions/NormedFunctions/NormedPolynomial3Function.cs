using System;
using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Contracts.Model.Functions.NormedFunctions;
using System.Collections.Generic;

namespace Lanrovel.Motion.Implementations.Model.Functions.NormedFunctions;

/// <summary>
/// Implementation of the interface INormedPolynomial3Function
/// </summary>
public class NormedPolynomial3Function : NormedFunctionBase, INormedPolynomial3Function
{
    #region Private Fields
    private INumber velocityStartCondition;
    private INumber velocityEndCondition;
    private INumber c0;
    private INumber c1;
    private INumber c2;
    private INumber c3;
    #endregion

    #region Initialize Function

    /// <summary>
    /// Initialize the members of the class
    /// </summary>
    protected override void InitializeMembers()
    {
        // These defaults are the values the formulas below produce for vStart = vEnd = 0, namely
        // c2 = 3 and c3 = -2. They must be set before the velocities are evaluated, so both
        // velocities start at 0 without calling CalculateFunctionParameters.
        Coefficient0 = NumberFactory.CreateNumber(NumberKind.Zero);
        Coefficient1 = NumberFactory.CreateNumber(NumberKind.Zero);
        Coefficient2 = NumberFactory.CreateNumber(3);
        Coefficient3 = NumberFactory.CreateNumber(-2);

        velocityStartCondition = Evaluate(1, NumberFactory.CreateNumber(NumberKind.Zero));
        // This evaluates the derivative at x = 0, not at x = 1. Under these defaults both points
        // give velocity 0.
        velocityEndCondition = Evaluate(1, NumberFactory.CreateNumber(NumberKind.Zero));
    }

    /// <summary>
    /// Clone the CurveNormedFunction
    /// </summary>
    /// <returns>The cloned object</returns>
    public override INormedFunction Clone()
    {
        NormedPolynomial3Function newCurveNormedFunction =
            new NormedPolynomial3Function { NumberFactory = NumberFactory };
        // InitializeMembers requires NumberFactory, which is assigned in the object initializer
        // first. The copied conditions then replace the defaults before the recompute.
        newCurveNormedFunction.InitializeMembers();
        newCurveNormedFunction.velocityStartCondition = velocityStartCondition;
        newCurveNormedFunction.velocityEndCondition = velocityEndCondition;

        newCurveNormedFunction.CalculateFunctionParameters();
        return newCurveNormedFunction;
    }
    #endregion

    #region Public Functions
    /// <summary>
    /// Evaluates this curve of a point x normed to 1
    /// </summary>
    /// <param name="degree">Derivative degree of the function. Example: 0 is b(x), 1 is b'(x), 2 is b''(x), ...</param>
    /// <param name="x">Point x normed to 1</param>
    /// <returns>Normed output of this function</returns>
    public override INumber Evaluate(byte degree, INumber x)
    {
        List<INumber> parameters = [Coefficient0, Coefficient1, Coefficient2, Coefficient3];
        return EvaluatePolynomial(degree, x, parameters.AsReadOnly());
    }
    #endregion

    #region Public Properties
    /// <summary>
    /// Maximum supported degree of the function
    /// </summary>
    public override byte MaximumDegree => 3;

    /// <summary>
    /// Indicates if the start velocity condition can be adjusted by the user
    /// <para>Example: A movement without adjustable start velocity is a ramp to velocity. That function uses a start velocity of 0</para> 
    /// </summary>
    /// <returns>True, if the start velocity condition can be adjusted by the user</returns>
    public override bool IsVelocityStartConditionAdjustable => true;

    /// <summary>
    /// Velocity condition at the start (A value aX == 0)
    /// </summary>
    public override INumber VelocityStartCondition
    {
        get => velocityStartCondition;
        set
        {
            velocityStartCondition = value;
            // Setting either velocity recomputes all four coefficients, because c2 and c3 each
            // depend on both conditions.
            CalculateFunctionParameters();
        }
    }

    /// <summary>
    /// Indicates if the end velocity condition can be adjusted by the user
    /// <para>Example: A movement without adjustable end velocity is a ramp from velocity. That function uses a end velocity of 0</para> 
    /// </summary>
    /// <returns>True, if the end velocity condition can be adjusted by the user</returns>
    public override bool IsVelocityEndConditionAdjustable => true;

    /// <summary>
    /// Velocity condition at the end (A value bX == 1)
    /// </summary>
    public override INumber VelocityEndCondition
    {
        get => velocityEndCondition;
        set
        {
            velocityEndCondition = value;
            CalculateFunctionParameters();
        }
    }

    /// <summary>
    /// Indicates if the acceleration start condition can be adjusted by the user
    /// Example: A movement without adjustable acceleration start condition cannot fulfil this condition with a polynomial of degree 3
    /// </summary>
    public override bool IsAccelerationStartConditionAdjustable => false;

    /// <summary>
    /// Acceleration condition at the start (A value aX == 0)
    /// </summary>
    public override INumber AccelerationStartCondition
    {
        // The acceleration is f''(x) = 2*c2 + 6*c3*x. With the defaults it is 6 at the start and
        // -6 at the end.
        get => Evaluate(2, NumberFactory.CreateNumber(NumberKind.Zero));
        set => throw new NotImplementedException();
    }

    /// <summary>
    /// Indicates if the acceleration end condition can be adjusted by the user
    /// Example: A movement without adjustable acceleration end condition cannot fulfil this condition with a polynomial of degree 3
    /// </summary>
    public override bool IsAccelerationEndConditionAdjustable => false;

    /// <summary>
    /// Acceleration condition at the end (A value bX == 1)
    /// </summary>
    public override INumber AccelerationEndCondition
    {
        get => Evaluate(2, NumberFactory.CreateNumber(NumberKind.One));
        set => throw new NotImplementedException();
    }

    /// <summary>
    /// Indicates if the jerk start condition can be adjusted by the user
    /// Example: A movement without adjustable jerk start condition cannot fulfil this condition with a polynomial of degree 3
    /// </summary>
    public override bool IsJerkStartConditionAdjustable => false;

    /// <summary>
    /// Jerk condition at the start (A value aX == 0)
    /// </summary>
    public override INumber JerkStartCondition
    {
        // The jerk is constant, 6 * c3, so the start and end values are equal. With the defaults
        // it is -12.
        get => Evaluate(3, NumberFactory.CreateNumber(NumberKind.Zero));
        set => throw new NotImplementedException();
    }

    /// <summary>
    /// Indicates if the jerk end condition can be adjusted by the user
    /// Example: A movement without adjustable jerk end condition cannot fulfil this condition with a polynomial of degree 3
    /// </summary>
    public override bool IsJerkEndConditionAdjustable => false;

    /// <summary>
    /// Jerk condition at the end (A value bX == 1)
    /// </summary>
    public override INumber JerkEndCondition
    {
        get => Evaluate(3, NumberFactory.CreateNumber(NumberKind.One));
        set => throw new NotImplementedException();
    }

    /// <summary>
    /// Gets a string representing the function of this class
    /// </summary>
    /// <returns>The resulting string</returns>
    public override string ToString()
    {
        return Resources.LocalizedText11;
    }
    #endregion

    #region Public Members

    /// <summary>
    /// Function parameter of c0
    /// </summary>
    public INumber Coefficient0
    {
        get => c0;
        private set => c0 = value;
    }

    /// <summary>
    /// Function parameter of c1
    /// </summary>
    public INumber Coefficient1
    {
        get => c1;
        private set => c1 = value;
    }

    /// <summary>
    /// Function parameter of c2
    /// </summary>
    public INumber Coefficient2
    {
        get => c2;
        private set => c2 = value;
    }

    /// <summary>
    /// Function parameter of c3
    /// </summary>
    public INumber Coefficient3
    {
        get => c3;
        private set => c3 = value;
    }

    /// <summary>
    /// Calculates the function parameters from the given start/end conditions
    /// </summary>
    private void CalculateFunctionParameters()
    {
        // The coefficients give f(0) = 0, f(1) = 1, f'(0) = vStart and f'(1) = vEnd. Here c1 +
        // 2*c2 + 3*c3 reduces to vEnd, and c1 + c2 + c3 reduces to 1. For example, vStart 1 and
        // vEnd 1 give c1 1, c2 0 and c3 0, which is the line f(x) = x.
        Coefficient0 = NumberFactory.CreateNumber(NumberKind.Zero);
        Coefficient1 = VelocityStartCondition;
        // c2 = 3 - 2*vStart - vEnd.
        Coefficient2 = NumberFactory.CreateNumber(3).Sub(VelocityStartCondition.Mul(2)).Sub(VelocityEndCondition);
        // c3 must be computed after c2, because it uses the new Coefficient2. Reversing these two
        // lines would build c3 from the previous c2.
        Coefficient3 = VelocityEndCondition.Sub(VelocityStartCondition).Sub(Coefficient2.Mul(2)).Div(3);
    }
    #endregion
}
