/*
 * A minimal expression that carries only the compiled type of a device parameter. Its other
 * members return null, zero, false or an empty string, or do nothing, and setting a breakpoint
 * throws.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.OnlineManager
{
    internal class ParameterExpression : IExpression
    {
        /// <summary>
        /// Stored as given without a null check, and returned unchanged by Type.
        /// </summary>
        private readonly ICompiledType _type;


        public ParameterExpression(ICompiledType type)
        {
            _type = type;
        }

        #region IExpression

        public IDataLocation  DataLocation(IScope scope)
        {
 	        // Always null, so no data location can be resolved from this expression in any scope.
 	        return null;
        }

        #endregion

        #region IExprement

        public int ScratchOffset
        {
            get { return 0; }
        }

        public bool IsLiteral
        {
            get { return false; }
        }

        public bool IsStatement
        {
            get { return false; }
        }
        public ILiteralValue Literal(IScope scope)
        {
            return null;
        }

        public ICompiledType Type
        {
            get { return _type; }
        }

        public IBreakpoint SetBreakpoint(int nOffset, byte bySize)
        {
            // Always throws, so callers that try to place breakpoints on expressions must not
            // reach this type.
            throw new InvalidOperationException("A breakpoint cannot be set on a parameter");
        }

        #endregion

        #region ICookie

        public ISourcePosition Position
        {
            get { return null; }
        }

        #endregion

        #region ICGAttributes

        public ICodeGeneratorAttributes CGAttributes
        {
            get
            {
                return null;
            }
            // Assigned values are discarded, so the getter keeps returning null.
            set
            {
                // just to keep the interface happy
            }
        }
        #endregion

        public override string ToString()
        {
            return "";
        }

        public void AddError(string stError)
        {
        }

        public void AddWarning(string stWarning)
        {
        }

        /// <summary>
        /// The visitor is never called, so visitor passes see no children or content here.
        /// </summary>
        public void AcceptVisitor(IExprVisitor visitor)
        {
        }

        public IBreakpoint Breakpoint
        {
            get { return null; }
        }
    }
}
