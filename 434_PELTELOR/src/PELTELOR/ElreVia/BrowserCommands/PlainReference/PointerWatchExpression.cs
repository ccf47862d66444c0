/*
 * Wraps a reference-typed expression so that it appears as a pointer to the same base type. Only
 * Type differs from the original. Position, literal data, data location, errors, warnings and
 * visitor calls all go to the wrapped expression, while breakpoint and code-generator members do
 * nothing and return null.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Diagnostics;

namespace PELTELOR.ElreVia.BrowserCommands.PlainReference
{
	internal sealed partial class PointerWatchExpression : IExpression
	{
		internal PointerWatchExpression(IExpression orgExpression)
		{
			this._orgExpression = orgExpression;
			// Debug.Assert runs only in debug builds; in other builds, a type that is not a
			// reference type makes refType null, and the next line throws at refType.Base.
			IReferenceType refType = _orgExpression.Type as IReferenceType;
			Debug.Assert(refType != null, "A PointerWatchExpression can be only used with IReferenceType");
			// The builder must implement ILanguageModelBuilder12; if it does not, the as cast
			// yields null and CreatePointerType throws.
			IPointerType pointerType = (APEnvironment.LanguageModelMgr.CreateLanguageModelBuilder() as ILanguageModelBuilder12).CreatePointerType(refType.Base);
			// The as cast leaves Type null if the created pointer type is not an ICompiledType.
			this._type = pointerType as ICompiledType;
		}

		public IBreakpoint Breakpoint
		{
			get { return null; }
		}

		public ICodeGeneratorAttributes CGAttributes
		{
			get
			{
				return null;
			}
			// The assigned attributes are discarded, so the getter keeps returning null.
			set { }
		}

		public bool IsLiteral
		{
			get { return this._orgExpression.IsLiteral; }
		}

		public bool IsStatement
		{
			get { return false; }
		}

		public ISourcePosition Position
		{
			get { return this._orgExpression.Position; }
		}

		public int ScratchOffset
		{
			get { return this._orgExpression.ScratchOffset; }
		}

		public ICompiledType Type
		{
			get { return _type; }
		}

		public void AcceptVisitor(IExprVisitor visitor)
		{
			// The visitor is handed the original expression, so it sees the reference type and
			// never this pointer view.
			this._orgExpression.AcceptVisitor(visitor);
		}

		public void AddError(string stError)
		{
			this._orgExpression.AddError(stError);
		}

		public void AddWarning(string stWarning)
		{
			this._orgExpression.AddWarning(stWarning);
		}

		public IDataLocation DataLocation(IScope scope)
		{
			return this._orgExpression.DataLocation(scope);
		}

		public ILiteralValue Literal(IScope scope)
		{
			return this._orgExpression.Literal(scope);
		}

		public IBreakpoint SetBreakpoint(int nOffset, byte bySize)
		{
			return null;
		}
	}
}
