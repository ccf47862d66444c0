using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.OnlineExpressionInterpreter.NaNChecks
{
    /// <summary>
    /// Implementation of the <see cref="T:INaNCheck"/> interface.
    /// This class detects division by zero
    /// </summary>
    /// <remarks>
    /// You need to be aware that the check might change the global
    /// state of the <see cref="T:ExpressionTreeEvaluator"/> instance as it might split
    /// <see cref="T:IExpressions"/> into several pieces for further examination.
    /// E.g: ANY_TO_UDINT(X) / ANY_TO_UDINT(Y) will be split into three strings:
    ///     String1: ANY_TO_UDINT(X)
    ///     String2: ANY_TO_UDINT(Y)
    ///     String3: ANY_TO_UDINT(X) / ANY_TO_UDINT(Y)
    /// </remarks>
    internal sealed class DivistionByZeroCheck : INaNCheck
    {
        #region Private Members

        /// <summary>
        /// Holds one entry per open sub-expression check. Every BeforeCheckSubExpression must be
        /// matched by exactly one AfterCheckSubExpression, in LIFO order, because the instance is a
        /// shared singleton.
        /// </summary>
        private readonly Stack<int> _startPositions;

        private ExpressionTreeEvaluator _ete;

        #endregion

        /// <summary>
        /// Initialize a new instance of the <see cref="T:PELTELOR.ElreVia.OnlineExpressionInterpreter.DivistionByZeroCheck"/> class
        /// </summary>
        private DivistionByZeroCheck()
        {
            //
            // Prepare new container where we can store our start
            // positions of sub expressions
            //
            _startPositions = new Stack<int>();
        }

        /// <summary>
        /// The singleton instance of <see cref="T:PELTELOR.ElreVia.OnlineExpressionInterpreter.DivistionByZeroCheck"/>
        /// </summary>
        internal static DivistionByZeroCheck Instance { get; }
            = new DivistionByZeroCheck();

        #region INaNCheck Implementation

        /// <summary>
        /// Gets a value on which operand <see cref="T:IOperatorExpression"/> of the parent
        /// <see cref="T:IOperatorExpression"/> to perform the check on
        /// </summary>
        public int WhichOperandToCheck
        {
            //
            // Check the second operand to determine if the
            // parent was a division operator
            // (ANY_TO_UDINT(X) / [SOMETHING]) where [SOMETHING]
            // needs to be checked for zero.
            //
            get { return 1; }
        }

        /// <summary>
        /// Records where the operand's text will begin in ConstantExpr. The evaluator must only
        /// append to that string before the matching AfterCheckSubExpression call.
        /// </summary>
        public void BeforeCheckSubExpression(PELTELOR.ElreVia.OnlineExpressionInterpreter.ExpressionTreeEvaluator ete)
        {
            //
            // Store instance of ExpressionTreeEvaluator to work with
            //
            _ete = ete;

            //
            // Store the current start position of the
            // expression ANY_TO_XXXX([Expression])
            //
            _startPositions.Push(_ete.ConstantExpr.Length);
        }

        /// <summary>
        /// Returns false only for a divisor that evaluates to signed, unsigned or floating zero
        /// (0.0 == -0.0 counts too). Example: ConstantExpr "A / " pushes 4; after evaluation "A /
        /// 0" gives "0", and the call returns false. If ConstantExpr has shrunk below the recorded
        /// start, Substring throws.
        /// </summary>
        public bool AfterCheckSubExpression()
        {
            //
            // Determine start position of our expression we need to check
            // in ExpressionTreeEvaluator's m_stConstantExpression
            //
            int nStartPosition = _startPositions.Peek();

            //
            // Get current expression string "ConstantExpr", which
            // must have been changed due to the evaluation
            // of the expression ANY_TO_XXXX([Expression])
            //
            string stConstantExpressionNew = _ete.ConstantExpr;

            //
            // Determine length of expression that must
            // have been injected
            //
            int nLengthOfExpression = stConstantExpressionNew.Length - nStartPosition;

            //
            // Remove element from stack
            //
            _startPositions.Pop();

            //
            // Get expression that was injected to "ConstantExpr" string
            //
            string stInjectedConstantExpr = stConstantExpressionNew.Substring(nStartPosition,
                nLengthOfExpression);

            //
            // Return success, if no expression found, to
            // prevent crashes later
            //
            if (String.IsNullOrEmpty(stInjectedConstantExpr))
                return true;

            //
            // Evaluate expression "Expression"
            // to check if its is zero
            //
            ILiteralValue evaluatedLiteral = _ete.GetLiteralValue(stInjectedConstantExpr);

            //
            // If there is no evaluated literal
            // then this is not a division by zero
            //
            if (null == evaluatedLiteral)
                return true;

            //
            // Check of literal is zero
            //
            if ((KindOfLiteral.SignedLong == evaluatedLiteral.KindOf &&
                0 == evaluatedLiteral.SignedLong) ||
                (KindOfLiteral.UnsignedLong == evaluatedLiteral.KindOf &&
                0 == evaluatedLiteral.UnsignedLong) ||
                (KindOfLiteral.FloatingPoint == evaluatedLiteral.KindOf &&
                0.0 == evaluatedLiteral.Float))
            {
                //
                // We got a division by zero, tell the caller
                // to abort the operation.
                //
                return false;
            }

            //
            // Divisor is not zero, division can go on.
            //
            return true;
        }

        #endregion
    }
}
