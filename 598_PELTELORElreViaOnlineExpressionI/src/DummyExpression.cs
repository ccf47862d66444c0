using PELTELOR.ElreVia.Core.LanguageModel;
using System;
namespace PELTELOR.ElreVia.OnlineExpressionInterpreter
{
    /// <summary>
    /// Empty implementation of expression.
    /// </summary>
    public class DummyExpression : IExpression, IExprement
    {
        private ICompiledType _type;
        private string _stExpression;
        /// <summary>
        /// Initializes a new instance of the <see cref="DummyExpression"/> class.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="stExpression">The exact source presentation of the constant.</param>
        public DummyExpression(ICompiledType type, string stExpression)
        {
            if (stExpression == null)
                throw new ArgumentNullException("stExpression");

            _type = type;
            _stExpression = stExpression;
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // The stored source text is returned unchanged, so the text shows as the expression
            // itself.
            return _stExpression;
        }

        #region IExpression Members

        /// <summary>
        /// Type, type or basetype
        /// </summary>
        /// <value></value>
        public ICompiledType Type
        {
            get
            {
                return _type;
            }
        }

        #endregion

        #region IExprement Members

        /// <summary>
        /// Offset in scratch memory or 0 if it is not allowed
        /// </summary>
        /// <value></value>
        public int ScratchOffset
        {
            // 0 means no scratch memory is used.
            get { return 0; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is statement.
        /// </summary>
        /// <value><c>true</c> if this instance is statement; otherwise, <c>false</c>.</value>
        public bool IsStatement
        {
            get { return false; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is literal
        /// </summary>
        /// <value><c>true</c> if this instance is literal; otherwise, <c>false</c>.</value>
        public bool IsLiteral
        {
            // Reports false even for a constant, so callers never take the literal path; Literal
            // below returns null to match.
            get { return false; }
        }

        /// <summary>
        /// Get literal, if IsLiteral
        /// </summary>
        /// <param name="scope">Scope for accessing references of the literal expression (for type conversion).</param>
        /// <returns></returns>
        public ILiteralValue Literal(IScope scope)
        {
            return null;
        }

        /// <summary>
        /// Datalocation of this expression
        /// </summary>
        /// <param name="scope"></param>
        /// <returns></returns>
        public IDataLocation DataLocation(IScope scope)
        {
            // There is no data location, since the value does not live in controller memory.
            return null;
        }

        /// <summary>
        /// Source position
        /// </summary>
        /// <value></value>
        public ISourcePosition Position
        {
            get { return null; }
        }

        /// <summary>
        /// Set a breakpoint in this specified offset and size.
        /// </summary>
        /// <param name="nOffset">The offset.</param>
        /// <param name="bySize">Size of the breakpoint.</param>
        /// <returns></returns>
        public IBreakpoint SetBreakpoint(int nOffset, byte bySize)
        {
            // Breakpoints are not supported: none is created and null is returned.
            return null;
        }

        /// <summary>
        /// Breakpoint of statement expression or null
        /// </summary>
        /// <value></value>
        public IBreakpoint Breakpoint
        {
            get { return null; }
        }

        /// <summary>
        /// Code generator attributes
        /// </summary>
        /// <value></value>
        public ICodeGeneratorAttributes CGAttributes
        {
            get
            {
                return null;
            }
            // The assignment is dropped; the getter always returns null.
            set
            {
            }
        }

        /// <summary>
        /// Adds an error.
        /// </summary>
        /// <param name="stError">The error.</param>
        public void AddError(String stError)
        {
        }

        /// <summary>
        /// Adds a warning.
        /// </summary>
        /// <param name="stWarning">The warning.</param>
        public void AddWarning(String stWarning)
        {
        }

        /// <summary>
        /// Inits the visitor pattern.
        /// </summary>
        /// <param name="visitor"></param>
        public void AcceptVisitor(IExprVisitor visitor)
        {
        }
        #endregion
    }
}
