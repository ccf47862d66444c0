/*
 * Supplies an expression whose only real content is a simple type built through the language model
 * builder at construction. Every other member returns null, false, zero or true, or does nothing,
 * so callers get a typed expression with no variable, signature, literal, position or data
 * location.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.OnlineManager.ApplicationDataLoader
{
	/// <summary>
	/// Expression to fake a monitored variable with unknown type.
	/// </summary>
	internal partial class EmptyExpression:IExpression5
	{
		public EmptyExpression()
		{
			// The manager is cast directly, but the builder is converted with as, so if it lacks
			// ILanguageModelBuilder5 the builder is null and the next line throws.
			ILanguageModelBuilder5 builder = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).CreateLanguageModelBuilder() as ILanguageModelBuilder5;
			// The type class is given as a raw numeric cast, and Type is set only here, so it is
			// the same for every instance.
			Type = builder.CreateSimpleType( (TypeClass)40 );
		}
		#region IExpression Members

		public ICompiledType Type { get; private set; }

		public ISignature GetSignatureEx( IScope scope )
		{
			return null;
		}

		/// <summary>
		/// Reports a constant for any scope and either value of bAllocatedOK.
		/// </summary>
		public bool IsConstant( IScope scope, bool bAllocatedOK )
		{
			return true;
		}

		public IVariable GetVariable( IScope scope )
		{
			return null;
		}

		public ISignature GetSignature( IScope scope )
		{
			return null;
		}

		public ILiteralValue Literal( IPrecompileScope scope )
		{
			return null;
		}

		#endregion

		#region IExpression2 Members

		public int ScratchOffset
		{
			get { return 0; }
		}

		#endregion

		#region IExpression3 Members

		public bool IsStatement
		{
			get { return false; }
		}

		#endregion

		#region IExpression4 Members

		public bool IsLiteral
		{
			get { return false; }
		}

		public ILiteralValue Literal( IScope scope )
		{
			return null;
		}

		#endregion

		#region IExpression5 Members

		public IDataLocation DataLocation( IScope scope )
		{
			return null;
		}

		#endregion

		#region IExprement Members

		public ISourcePosition Position
		{
			get { return null; }
		}

		public IBreakpoint SetBreakpoint( int nOffset, byte bySize )
		{
			return null;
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
			set
			{
				;// do nothing
			}
		}

		/// <summary>
		/// Errors and warnings are discarded, so nothing reported against this expression is kept.
		/// </summary>
		public void AddError( string stError )
		{
			;// do nothing
		}

		public void AddWarning( string stWarning )
		{
			;// do nothing
		}
		#endregion

		#region Visitor Members

		/// <summary>
		/// The visitor receives no callback, so a traversal passes over this node without visiting
		/// it.
		/// </summary>
		public void AcceptVisitor( IExprVisitor visitor )
		{
		}

		#endregion
	}
}
