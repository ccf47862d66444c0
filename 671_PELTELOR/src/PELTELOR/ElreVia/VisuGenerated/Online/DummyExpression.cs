namespace PELTELOR.ElreVia.VisuGenerated.Online
{
    using System;
    using System.Diagnostics;
    using PELTELOR.ElreVia.Core.Compile;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Objects;

    /// <summary>
    /// A dumyy expression
    /// </summary>
    [DebuggerDisplay("DummyExpression: {_stExpression}, {_type}")]
    public class DummyExpression : IExpression, IExprement
    {
        #region private members
        /// <summary>
        /// The type may be null; ConstantOnlineVarRef passes null for a null constant.
        /// </summary>
        private ICompiledType _type;
        private string _stExpression;
        #endregion
        #region constructors
        /// <summary>
        /// Create a dummy expression
        /// </summary>
        /// <param name="type">
        /// Type
        /// </param>
        /// <param name="stExpression">
        /// Expression in iec format
        /// </param>
        public DummyExpression(ICompiledType type, string stExpression)
        {
            // Only the text is checked for null. ToString returns it, and callers such as
            // ConstantOnlineVarRef rely on that text.
            if (stExpression == null)
            {
                throw new ArgumentNullException("stExpression");
            }

            _type = type;
            _stExpression = stExpression;
        }
        #endregion

        #region overwrite

        /// <summary>
        /// Get a string representation of this expression.
        /// </summary>
        /// <returns>
        /// String representation of this expression.
        /// </returns>
        public override string ToString()
        {
            // The stored text is returned unchanged, e.g. "42" for a constant 42, or
            // "NullConstant" for a null constant.
            return _stExpression;
        }

        #endregion

        #region IExpression Members
        /// <summary>
        /// Expression type.
        /// </summary>
        public ICompiledType Type
        {
            get { return _type; }
        }

        /// <summary>
        /// If this expression was generated via 'ReverseEngineering' returns the offset to the scratch variable.
        /// </summary>
        public int ScratchOffset
        {
            // All members below return fixed values: no literal, data location, position,
            // breakpoint or code attributes. Errors, warnings and visitors are ignored.
            get { return 0; }
        }

        /// <summary>
        /// Returns true, if this expression is a statement expression.
        /// </summary>
        public bool IsStatement
        {
            get { return false; }
        }

        /// <summary>
        /// Returns true, if this expression is a literal value.
        /// </summary>
        public bool IsLiteral
        {
            get { return false; }
        }

        /// <summary>
        /// Get the literal value of the expression if the expression has only constant values. Return null if not.
        /// </summary>
        /// <param name="scope">
        /// Scope where we resolve the names.
        /// </param>
        /// <returns>
        /// Value if expression has constant value, null otherwise.
        /// </returns>
        public ILiteralValue Literal(IScope scope)
        {
            return null;
        }

        /// <summary>
        /// Get the data location (holder) of the expression.
        /// </summary>
        /// <param name="scope">
        /// Scope where we resolve the names.
        /// </param>
        /// <returns>
        /// Data location if any, null otherwise.
        /// </returns>
        public IDataLocation DataLocation(IScope scope)
        {
            return null;
        }

        /// <summary>
        /// Get the source position of the complete expression.
        /// </summary>
        public ISourcePosition Position
        {
            get { return null; }
        }

        /// <summary>
        /// Set breakpoint fo the expression.
        /// </summary>
        /// <param name="nOffset">
        /// Offset required for the codesegment
        /// </param>
        /// <param name="bySize">
        /// Size required for the codesegment
        /// </param>
        /// <returns>
        /// Breakpoint object used by the debugger.
        /// </returns>
        public IBreakpoint SetBreakpoint(int nOffset, byte bySize)
        {
            return null;
        }

        /// <summary>
        /// Breakpoint of the expression.
        /// </summary>
        public IBreakpoint Breakpoint
        {
            get { return null; }
        }

        /// <summary>
        /// Code generator attributes of the expression.
        /// </summary>
        public ICodeGeneratorAttributes CGAttributes
        {
            get { return null; }
            // The setter discards the value, so the getter always returns null.
            set { }
        }

        /// <summary>
        /// Add an error to this expression
        /// </summary>
        /// <param name="stError">
        /// String describing the error.
        /// </param>
        public void AddError(string stError)
        {
        }

        /// <summary>
        /// Add a warning to this expression
        /// </summary>
        /// <param name="stWarning">
        /// String describing the warning.
        /// </param>
        public void AddWarning(string stWarning)
        {
        }

        /// <summary>
        /// Called from IExpressionVisitor to let ourself be dispatched to the appropriate Visit callback
        /// </summary>
        /// <param name="visitor">
        /// The visitor we want a callback on
        /// </param>
        public void AcceptVisitor(IExprVisitor visitor)
        {
        }
        #endregion
    }
}
