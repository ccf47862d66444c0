/*
 * Measures the span of document text covered by a syntax tree, as absolute character offsets. Each
 * registered source position becomes a start offset (line start plus in-line offset) and an end
 * offset (start plus length), and these widen the running minimum and maximum.
 * OrderParameterExpressions applies this to a call and also measures every parameter assignment
 * with fresh child visitors, returning the wrappers sorted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Refactoring
{
    /// <summary>
    /// Determines the size of the region of the text document, that is changed
    /// by an exprement.
    /// </summary>
    /// <remarks>
    /// We traverse the exprement and accumulate the minimum
    /// and maximum offset of all exprements, that we encounter along the way.  
    /// </remarks>
    internal sealed class MinMaxOffsetVisitor
        : AbstractMinMaxVisitor
    {
        #region Fields

        /// <summary>
        /// Start at the opposite extremes so the first registered position sets both bounds;
        /// HasInformation reports whether that has happened.
        /// </summary>
        private int _minOffset = int.MaxValue;

        private int _maxOffset = int.MinValue;

        #endregion

        #region .ctor

        internal MinMaxOffsetVisitor(ITextDocument textDocument, ISignature4 signature, IPreCompileContext9 precom)
            : base(textDocument, signature, precom)
        {
        }

        #endregion

        #region Properties

        internal bool HasInformation
        {
            get
            {
                return _minOffset < int.MaxValue
                    && _maxOffset > int.MinValue;
            }
        }

        internal int MinOffset
        {
            get
            {
                // Read MinOffset, MaxOffset and Length only when HasInformation is true; otherwise
                // they come back as int.MaxValue and int.MinValue, and Length wraps around.
                return Math.Max(_minOffset, 0);
            }
        }

        internal int MaxOffset
        {
            get
            {
                return Math.Min(_maxOffset, TextDocument.Length);
            }
        }

        internal int Length
        {
            get
            {
                return MaxOffset - MinOffset;
            }
        }

        #endregion

        #region Methods

        internal List<AssignmentExpressionWithOffset> OrderParameterExpressions(ICallExpression call)
        {
            // The call's own position, its callee and its optional condition widen this visitor's
            // range before the parameters are added.
            Register(call.Position);
            RegisterWithTraversal(call.Callee);
            RegisterWithTraversal(call.Condition);

            var result = new List<AssignmentExpressionWithOffset>();
            var parameters = call.InputAssigns.ConcatNullable(call.OutputAssigns);
            foreach (var param in parameters)
            {
                // Separate visitors for each side keep each parameter's lvalue and rvalue ranges
                // apart; the wrapper then widens this visitor, so the total covers all parameters.
                var lvalueOff = new MinMaxOffsetVisitor(TextDocument, Signature, Precom);
                lvalueOff.RegisterWithTraversal(param.LValue);

                var rvalueOff = new MinMaxOffsetVisitor(TextDocument, Signature, Precom);
                rvalueOff.RegisterWithTraversal(param.RValue);

                var wrapper = new AssignmentExpressionWithOffset(param, lvalueOff, rvalueOff);
                Register(wrapper);
                result.Add(wrapper);
            }

            result.Sort();
            return result;
        }

        private void Register(AssignmentExpressionWithOffset other)
        {
            if (_minOffset > other.MinOffset)
            {
                _minOffset = other.MinOffset;
            }

            if (_maxOffset < other.MaxOffset)
            {
                _maxOffset = other.MaxOffset;
            }
        }

        protected override void Register(ISourcePosition position)
        {
            if (position == null)
            {
                return;
            }

            int lineNumber = TextDocument.FindLineById(position.Position);
            if (lineNumber == -1)
            {
                return;
            }

            // Example: a position on a line starting at offset 120, with PositionOffset 4 and
            // Length 6, spans offsets 124 to 130. Positions whose id maps to no line (-1) were
            // already skipped above.
            int startOffset = TextDocument.GetLineStartOffset(lineNumber)
                + position.PositionOffset;
            int endOffset = startOffset + position.Length;
            if (_minOffset > startOffset)
            {
                _minOffset = startOffset;
            }

            if (_maxOffset < endOffset)
            {
                _maxOffset = endOffset;
            }
        }
        #endregion
    }
}
