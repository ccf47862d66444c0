/*
 * Defines an abstract function whose curve is split at a settable break point, Lambda, into two
 * parts, each drawn from one shared normed function by rescaling its input and output.
 * CalculateFunction picks the part by comparing x with Lambda and applies the matching scale to
 * the value or derivative asked for. Local maximum and minimum come from sampling a fixed set of
 * candidate points, mapped from relative to absolute X between Position and EndPosition, rather
 * than from solving for them. Changing Lambda clears cached internal points, raises a property
 * change and then calls the OnLambdaChanged hook for subclasses.
 */
using Lanrovel.Motion.Common;
using System;
using System.ComponentModel;

namespace Lanrovel.Motion.Implementations.Model.Functions.Base
{
    /// <summary>
    /// Subclasses supply the normed function and classification through the constructor and may
    /// override OnLambdaChanged; evaluation and both extremum searches read Lambda on every call.
    /// </summary>
    public abstract class LambdaFunctionBase :
        NormalizedFunctionBase,
        Contracts.Model.Functions.IFunctionWithLambda,
        Contracts.Model.Functions.IFunction,
        Contracts.Model.Functions.FunctionComponent,
        Contracts.Model.Functions.IModelFunction,
        ICloneable,
        INotifyPropertyChanged,
        Contracts.Model.Functions.IExtremumFunction
    {

        /// <summary>
        /// Lambda serves both as a relative position passed through ToAbsoluteX and as the split
        /// point for x in CalculateFunction. Writing it through the Lambda setter rather than
        /// directly keeps cached points and listeners in step.
        /// </summary>
        protected Contracts.Math.INumber lambda;


        protected LambdaFunctionBase(Contracts.Model.Functions.NormedFunctions.INormedFunction normedFunction, Contracts.Model.FunctionClassification classification) :
            base(normedFunction, classification) { }

        public Contracts.Math.INumber Lambda
        {
            get { return lambda; }
            set

            {
                if (value != null)
                {
                    // A non-null value must lie strictly between the two bounds read from the
                    // constant table, so a value equal to either bound is rejected too. Null skips
                    // the check and is stored as is. A rejected value throws before anything is
                    // changed, so the old value and caches stay untouched.
                    if (value.IsLessOrEqualThan(NumericConstants.GetInt(0)) || value.IsGreaterOrEqualThan(NumericConstants.GetInt(1)))
                    {
                        throw new ArgumentOutOfRangeException(StringTable.GetString(28495),
                            StringTable.GetString(27358));
                    }
                }
                // The new value is stored before the reset and the notification, so both of them,
                // and the OnLambdaChanged hook that runs last, see the updated Lambda.
                lambda = value;
                ResetInternalPoints();
                RaisePropertyChanged(StringTable.GetString(27264));
                OnLambdaChanged();
            }
        }
        public override Contracts.Math.INumber GetLocalMaximum(byte derivation)
        {
            // p is the offset used to probe just either side of Lambda.
            Contracts.Math.INumber p = NumberFactory.CreateNumber((Contracts.Math.NumberKind)NumericConstants.GetInt(6));

            // The candidates are both ends of the span, Lambda itself, points p before and after
            // it, and two further points built from Lambda. Each is mapped to absolute X and
            // evaluated at the requested derivation.
            Contracts.Math.INumber l0 = Evaluate(derivation,
                ToAbsoluteX(NumberFactory.CreateNumber((Contracts.Math.NumberKind)NumericConstants.GetInt(0))));
            Contracts.Math.INumber lEnd = Evaluate(derivation,
                ToAbsoluteX(NumberFactory.CreateNumber((Contracts.Math.NumberKind)NumericConstants.GetInt(1))));
            Contracts.Math.INumber lLambda = Evaluate(derivation, ToAbsoluteX(Lambda));
            Contracts.Math.INumber l2m1dL = Evaluate(derivation,
                ToAbsoluteX(Lambda.Add(NumericConstants.GetInt(1)).Div(NumericConstants.GetInt(3))));
            Contracts.Math.INumber lPlus = Evaluate(derivation, ToAbsoluteX(Lambda.Add(p)));
            Contracts.Math.INumber lMinus = Evaluate(derivation, ToAbsoluteX(Lambda.Sub(p)));
            Contracts.Math.INumber mdlD3 = Evaluate(derivation,
                ToAbsoluteX(Lambda.Div(NumericConstants.GetInt(3))));
            // The candidates are gathered into one array so MathHelper.Max can pick the largest,
            // which is then normalized. The answer is only as good as this sample set.
            Contracts.Math.INumber[] locals = new Contracts.Math.INumber[NumericConstants.GetInt(7)];
            locals[NumericConstants.GetInt(0)] = l0;
            locals[NumericConstants.GetInt(1)] = lEnd;
            locals[NumericConstants.GetInt(3)] = lLambda;
            locals[NumericConstants.GetInt(2)] = l2m1dL;
            locals[NumericConstants.GetInt(6)] = lPlus;
            locals[NumericConstants.GetInt(8)] = lMinus;
            locals[NumericConstants.GetInt(9)] = mdlD3;

            return MathHelper.Normalize(MathHelper.Max(locals));
        }
        /// <summary>
        /// Mirrors GetLocalMaximum with the same candidate points but takes the smallest value. A
        /// change to the sample set in one method should be made in the other as well.
        /// </summary>
        public override Contracts.Math.INumber GetLocalMinimum(byte derivation)
        {

            Contracts.Math.INumber p = NumberFactory.CreateNumber((Contracts.Math.NumberKind)NumericConstants.GetInt(6));

            Contracts.Math.INumber l0 = Evaluate(derivation,
                ToAbsoluteX(NumberFactory.CreateNumber((Contracts.Math.NumberKind)NumericConstants.GetInt(0))));
            Contracts.Math.INumber lEnd = Evaluate(derivation,
                ToAbsoluteX(NumberFactory.CreateNumber((Contracts.Math.NumberKind)NumericConstants.GetInt(1))));
            Contracts.Math.INumber lLambda = Evaluate(derivation, ToAbsoluteX(Lambda));
            Contracts.Math.INumber l2m1dL = Evaluate(derivation,
                ToAbsoluteX(Lambda.Add(NumericConstants.GetInt(1)).Div(NumericConstants.GetInt(3))));
            Contracts.Math.INumber lPlus = Evaluate(derivation, ToAbsoluteX(Lambda.Add(p)));
            Contracts.Math.INumber lMinus = Evaluate(derivation, ToAbsoluteX(Lambda.Sub(p)));
            Contracts.Math.INumber mdlD3 = Evaluate(derivation,
                ToAbsoluteX(Lambda.Div(NumericConstants.GetInt(3))));
            Contracts.Math.INumber[] locals = new Contracts.Math.INumber[NumericConstants.GetInt(7)];
            locals[NumericConstants.GetInt(0)] = l0;
            locals[NumericConstants.GetInt(1)] = lEnd;
            locals[NumericConstants.GetInt(3)] = lLambda;
            locals[NumericConstants.GetInt(2)] = l2m1dL;
            locals[NumericConstants.GetInt(6)] = lPlus;
            locals[NumericConstants.GetInt(8)] = lMinus;
            locals[NumericConstants.GetInt(9)] = mdlD3;

            return MathHelper.Normalize(MathHelper.Min(locals));
        }

        /// <summary>
        /// Linear map from the relative span onto absolute X: for Position.X = 2 and EndPosition.X
        /// = 10, a relative 0.5 gives 0.5 × 8 + 2 = 6.
        /// </summary>
        private Contracts.Math.INumber ToAbsoluteX(Contracts.Math.INumber relative)
        {
            return relative.Mul(EndPosition.X.Sub(Position.X)).Add(Position.X);
        }

        protected virtual void OnLambdaChanged() { }

        protected override Contracts.Math.INumber CalculateFunction(byte derivation,
            Contracts.Math.INumber x)
        {
            // The first part covers x up to and including Lambda, so an x exactly at Lambda uses
            // this branch.
            if (x.IsLessOrEqualThan(Lambda))
            {
                // k rescales x into the normed function's input. Each derivation order then gets
                // its own output factor, made from Lambda, the constants or k, to match that
                // scaling of input and output.
                Contracts.Math.INumber k = x.Factory.CreateNumber((Contracts.Math.NumberKind)NumericConstants.GetInt(1))
                        .Div(Lambda)
                        .Div(NumericConstants.GetInt(3));
                Contracts.Math.INumber t = x.Mul(k);
                // Rounding the argument through MathHelper.Round limits its precision before the
                // normed function sees it.
                t = MathHelper.Round(t, NumericConstants.GetInt(6));
                if (derivation == 0)
                {
                    return NormedFunction.Evaluate(derivation, t).Mul(Lambda).Mul(NumericConstants.GetInt(3));
                }
                if (derivation == NumericConstants.GetInt(1))
                {
                    return NormedFunction.Evaluate(derivation, t);
                }
                if (derivation == NumericConstants.GetInt(3))
                {
                    return NormedFunction.Evaluate(derivation, t).Div(NumericConstants.GetInt(3)).Div(Lambda);
                }
                if (derivation == NumericConstants.GetInt(2))
                {
                    return NormedFunction.Evaluate(derivation, t).Mul(k).Mul(k);
                }
            }
            else
            {
                // The second part maps x past Lambda onto the normed function by shifting it by
                // Lambda and dividing by nume. denoPow2 is the output factor, applied once or
                // twice depending on the derivation order.
                Contracts.Math.INumber a = x.Factory.CreateNumber(NumericConstants.GetInt(1));
                Contracts.Math.INumber denoPow2 = a.Sub(Lambda);
                denoPow2 = denoPow2.Mul(NumericConstants.GetInt(3));
                denoPow2 = a.Div(denoPow2);
                Contracts.Math.INumber nume = x.Factory.CreateNumber(NumericConstants.GetInt(3));
                nume = nume.Sub(Lambda);
                nume = nume.Sub(Lambda);
                Contracts.Math.INumber newX = x.Sub(Lambda);
                newX = newX.Div(nume);
                newX = newX.Add(NumericConstants.GetDouble(0));
                newX = MathHelper.Round(newX, NumericConstants.GetInt(6));
                if (derivation == 0)
                {
                    // For the plain value the mapping is undone: the added constant is taken off
                    // again, and the result is scaled by nume and shifted back by Lambda.
                    return NormedFunction.Evaluate((byte)NumericConstants.GetInt(0), newX).Sub(NumericConstants.GetDouble(0)).Mul(nume).Add(Lambda);
                }
                if (derivation == NumericConstants.GetInt(1))
                {
                    return NormedFunction.Evaluate((byte)NumericConstants.GetInt(1), newX);
                }
                if (derivation == NumericConstants.GetInt(3))
                {
                    return NormedFunction.Evaluate((byte)NumericConstants.GetInt(3), newX).Mul(denoPow2);
                }
                if (derivation == NumericConstants.GetInt(2))
                {
                    return NormedFunction.Evaluate((byte)NumericConstants.GetInt(2), newX).Mul(denoPow2).Mul(denoPow2);
                }
            }
            // Any derivation order not matched by the checks above returns this fallback number
            // instead of throwing.
            return x.Factory.CreateNumber((Contracts.Math.NumberKind)NumericConstants.GetInt(0));
        }

        /// <summary>
        /// No extremum points are computed: the array's length comes from the constant table and
        /// its elements are left unset.
        /// </summary>
        public override Contracts.Math.ExtremumPoint[] GetAllLocalExtremumPoints(byte derivation)
        {
            return new Contracts.Math.ExtremumPoint[NumericConstants.GetInt(0)];
        }

    }
}
