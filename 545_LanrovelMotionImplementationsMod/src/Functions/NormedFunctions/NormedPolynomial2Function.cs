using System;
using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Contracts.Model.Functions.NormedFunctions;
using System.Collections.Generic;

namespace Lanrovel.Motion.Implementations.Model.Functions.NormedFunctions;

/// <summary>
/// Implementation of the interface INormedPolynomial2Function
/// </summary>
public class NormedPolynomial2Function : NormedFunctionBase, INormedPolynomial2Function
{
    #region Private Fields
    private bool isVelocityStartConditionAdjustable = true;
    private INumber velocityStartCondition;
    private INumber velocityEndCondition;
    private INumber c0;
    private INumber c1;
    private INumber c2;
    #endregion

    #region Initialize Function

    /// <summary>
    /// Initialize the members of the class
    /// </summary>
    protected override void InitializeMembers()
    {
        // The coefficients must exist before Evaluate runs below. With all of them zero, both
        // stored velocities start out as 0.
        Coefficient0 = NumberFactory.CreateNumber(NumberKind.Zero);
        Coefficient1 = NumberFactory.CreateNumber(NumberKind.Zero);
        Coefficient2 = NumberFactory.CreateNumber(NumberKind.Zero);

        velocityStartCondition = Evaluate(1, NumberFactory.CreateNumber(NumberKind.Zero));
        velocityEndCondition = Evaluate(1, NumberFactory.CreateNumber(NumberKind.One));
        isVelocityStartConditionAdjustable = true;
        // With start mode and vStart 0 this yields c1 = 0 and c2 = 1, so the end velocity is 2
        // while the stored end condition stays 0.
        CalculateFunctionParameters();
    }

    /// <summary>
    /// Clone the CurveNormedFunction
    /// </summary>
    /// <returns>The cloned object</returns>
    public override INormedFunction Clone()
    {
        NormedPolynomial2Function newCurveNormedFunction =
            new NormedPolynomial2Function { NumberFactory = NumberFactory };
        // InitializeMembers sets the defaults first. The copied conditions then overwrite them,
        // and the coefficients are recomputed from those conditions.
        newCurveNormedFunction.InitializeMembers();
        newCurveNormedFunction.velocityStartCondition = velocityStartCondition;
        newCurveNormedFunction.velocityEndCondition = velocityEndCondition;
        newCurveNormedFunction.isVelocityStartConditionAdjustable = isVelocityStartConditionAdjustable;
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
        List<INumber> parameters = [Coefficient0, Coefficient1, Coefficient2];
        return EvaluatePolynomial(degree, x, parameters.AsReadOnly());
    }
    #endregion

    #region Public Properties
    /// <summary>
    /// Maximum supported degree of the function
    /// </summary>
    public override byte MaximumDegree => 2;

    /// <summary>
    /// Indicates if the start velocity condition can be adjusted by the user
    /// <para>Example: A movement without adjustable start velocity is a ramp to velocity. That function uses a start velocity of 0</para> 
    /// </summary>
    /// <returns>True, if the start velocity condition can be adjusted by the user</returns>
    public override bool IsVelocityStartConditionAdjustable => isVelocityStartConditionAdjustable;

    /// <summary>
    /// Velocity condition at the start (A value aX == 0)
    /// </summary>
    public override INumber VelocityStartCondition
    {
        // When the start is not adjustable, the start velocity follows from the end condition, as
        // f'(0) = 2 - vEnd. The stored field is kept untouched and is used again once the mode
        // switches back.
        get => IsVelocityStartConditionAdjustable
            ? velocityStartCondition
            : Evaluate(1, NumberFactory.CreateNumber(NumberKind.Zero));
        set
        {
            // The value is stored even when the start is not adjustable. In that case it does not
            // change the curve until SetVelocityStartConditionAdjustable(true) is called.
            velocityStartCondition = value;
            CalculateFunctionParameters();
        }
    }

    /// <summary>
    /// Indicates if the end velocity condition can be adjusted by the user
    /// <para>Example: A movement without adjustable end velocity is a ramp from velocity. That function uses a end velocity of 0</para> 
    /// </summary>
    /// <returns>True, if the end velocity condition can be adjusted by the user</returns>
    public override bool IsVelocityEndConditionAdjustable => !isVelocityStartConditionAdjustable;

    /// <summary>
    /// Velocity condition at the end (A value bX == 1)
    /// </summary>
    public override INumber VelocityEndCondition
    {
        // When the end is not adjustable, the end velocity is derived as f'(1) = 2 - vStart.
        get => IsVelocityEndConditionAdjustable ? velocityEndCondition : Evaluate(1, NumberFactory.CreateNumber(NumberKind.One));
        set
        {
            // This is stored in either mode, but it only shapes the curve while the start is not
            // adjustable.
            velocityEndCondition = value;
            CalculateFunctionParameters();
        }
    }

    /// <summary>
    /// Indicates if the acceleration start condition can be adjusted by the user
    /// Example: A movement without adjustable acceleration start condition cannot fulfil this condition with a polynomial of degree 2
    /// </summary>
    public override bool IsAccelerationStartConditionAdjustable => false;

    /// <summary>
    /// Acceleration condition at the start (A value aX == 0)
    /// </summary>
    public override INumber AccelerationStartCondition
    {
        // For a quadratic the acceleration is constant, 2 * c2, so the start and end values are
        // always equal.
        get => Evaluate(MaximumDegree, NumberFactory.CreateNumber(NumberKind.Zero));
        set
        {
            // Can not set this value
        }
    }

    /// <summary>
    /// Indicates if the acceleration end condition can be adjusted by the user
    /// Example: A movement without adjustable acceleration end condition cannot fulfil this condition with a polynomial of degree 2
    /// </summary>
    public override bool IsAccelerationEndConditionAdjustable => false;

    /// <summary>
    /// Acceleration condition at the end (A value bX == 1)
    /// </summary>
    public override INumber AccelerationEndCondition
    {
        get => Evaluate(MaximumDegree, NumberFactory.CreateNumber(NumberKind.One));
        set
        {
            // Can not set this value
        }
    }
    /// <summary>
    /// Indicates if the jerk start condition can be adjusted by the user
    /// Example: A movement without adjustable jerk start condition cannot fulfil this condition with a polynomial of degree 2
    /// </summary>
    public override bool IsJerkStartConditionAdjustable => false;

    /// <summary>
    /// Jerk condition at the start (A value aX == 0)
    /// </summary>
    public override INumber JerkStartCondition { get => NumberFactory.CreateNumber(NumberKind.Zero); set => throw new NotImplementedException(); }

    /// <summary>
    /// Indicates if the jerk end condition can be adjusted by the user
    /// Example: A movement without adjustable jerk end condition cannot fulfil this condition with a polynomial of degree 2
    /// </summary>
    public override bool IsJerkEndConditionAdjustable => false;

    /// <summary>
    /// Jerk condition at the end (A value bX == 1)
    /// </summary>
    public override INumber JerkEndCondition { get => NumberFactory.CreateNumber(NumberKind.Zero); set => throw new NotImplementedException(); }

    /// <summary>
    /// Gets a string representing the function of this class
    /// </summary>
    /// <returns>The resulting string</returns>
    public override string ToString()
    {
        return Resources.LocalizedText10;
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
    /// Set the function parameters Velocity Condition Start
    /// </summary>
    /// <param name="isAdjustable">Is the start velocity condition adjustable</param>
    public void SetVelocityStartConditionAdjustable(bool isAdjustable)
    {
        // Switching the mode recomputes the coefficients from the stored condition of the newly
        // adjustable side.
        isVelocityStartConditionAdjustable = isAdjustable;
        CalculateFunctionParameters();
    }

    /// <summary>
    /// Calculates the function parameters from the given start/end conditions
    /// </summary>
    private void CalculateFunctionParameters()
    {
        // The curve always runs from f(0) = 0 to f(1) = 1, and only one velocity can be chosen.
        // With start mode, c1 = vStart and c2 = 1 - vStart, so f'(1) = 2 - vStart. For example,
        // vStart 0.5 gives c1 0.5, c2 0.5 and an end velocity of 1.5. With end mode, c1 = 2 - vEnd
        // and c2 = vEnd - 1, so f'(0) = 2 - vEnd and f'(1) = vEnd.
        if (IsVelocityStartConditionAdjustable)
        {
            Coefficient0 = NumberFactory.CreateNumber(NumberKind.Zero);
            // This reads the property getter. In this branch the getter returns the stored field,
            // so there is no recursion back into the polynomial.
            Coefficient1 = VelocityStartCondition;
            Coefficient2 = NumberFactory.CreateNumber(NumberKind.One).Sub(VelocityStartCondition);
        }
        else
        {
            Coefficient0 = NumberFactory.CreateNumber(NumberKind.Zero);
            // MaximumDegree is used here as the number 2, so c1 = 2 - vEnd. Changing MaximumDegree
            // would change this coefficient as well.
            Coefficient1 = NumberFactory.CreateNumber(MaximumDegree).Sub(VelocityEndCondition);
            // In this branch VelocityEndCondition is adjustable, so its getter returns the stored
            // field.
            Coefficient2 = VelocityEndCondition.Sub(NumberFactory.CreateNumber(NumberKind.One));
        }
    }

    #endregion
}
