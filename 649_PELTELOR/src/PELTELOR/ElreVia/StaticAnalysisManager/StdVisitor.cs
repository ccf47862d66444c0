/*
 * Base visitor for the static-analysis walks. It implements IStdVisitor with an empty virtual
 * handler for every node kind, so each analysis overrides only the nodes it needs. Handlers that
 * return bool, together with DoIfStatement, DoCaseStatement and visitLValue, all default to false.
 * AddressCrossRefCalculator, MutuallyExclusiveTester and UsedVariablesCollector build on it,
 * overriding the variable, index-access, IF, CASE, address and lvalue handlers as each requires.
 */
using PELTELOR.ElreVia.Core.LanguageModel;


namespace PELTELOR.ElreVia.StaticAnalysisManager
{
	internal class StdVisitor : IStdVisitor
	{
		private StdTraverser m_traverser;
		/// <summary>
		/// Settable traverser reference; the subclasses shown keep and reset their own StdTraverser
		/// instead.
		/// </summary>
		public StdTraverser Traverser
		{
			get { return m_traverser; }
			set { m_traverser = value; }
		}


		#region literals


		/// <summary>
		/// Overridden by all three subclasses, each of which resolves the variable through the
		/// scope it was given.
		/// </summary>
		public virtual void visit(IVariableExpression variable)
		{
		}


		#endregion literals


		#region stdstatements

		public virtual void visit(ICompiledPOU cpou, IStatement parseTree)
		{
		}

		public virtual void visit(IWhileStatement whilst)
		{
		}

		public virtual void visit(IRepeatStatement repeat)
		{
		}

		public virtual void visit(IForStatement forloop)
		{
		}

		public virtual void visit(IExitStatement exit)
		{
		}

		public virtual void visit(IContinueStatement cont)
		{
		}

		public virtual void visit(ISequenceStatement seq)
		{
		}

		public virtual void visit(IAssignmentExpression assign)
		{
		}

		public virtual void visit(IIfStatement ifst)
		{
		}

		public virtual void visit(IReturnStatement returnst)
		{
		}

		public virtual void visit(IJumpStatement gotost)
		{
		}

		public virtual void visit(ILabelStatement label)
		{
		}

		public virtual void visit(ICommentStatement comment)
		{
		}

		public virtual void visit(IPragmaStatement pragma)
		{
		}

		public virtual void visit(IExpressionStatement expstat)
		{
		}

		public virtual void visit(ICallExpression call)
		{
		}

		public virtual void visit(IOperatorExpression op)
		{
		}

		public virtual void visit(ICastExpression cast)
		{
		}

		public virtual void visit(INewExpression newexp)
		{
		}

		public virtual void visit(ITypeExpression typeexp)
		{
		}

		public virtual void visit(IConversionExpression conv)
		{
		}

		public virtual void visit(IThisExpression thisexp)
		{
		}

		public virtual void visit(IBaseExpression baseexp)
		{
		}

		public virtual void visit(ILiteralExpression literal)
		{
		}

		public virtual void visit(IAddressExpression address)
		{
		}

		/// <summary>
		/// AddressCrossRefCalculator overrides this to return true after visiting the indexed
		/// variable itself; the default does nothing and returns false.
		/// </summary>
		public virtual bool visit(IIndexAccessExpression indexaccess)
		{
			return false;
		}

		/// <summary>
		/// Component access keeps this default, so none of the subclasses shown adds an offset for
		/// it.
		/// </summary>
		public virtual bool visit(ICompoAccessExpression compo)
		{
			return false;
		}

		public virtual void visit(IDeRefAccessExpression deref)
		{
		}

		public virtual void visit(IGlobalScopeExpression globexp)
		{
		}

		public virtual void visit(ISystemScopeExpression systemscope)
		{
		}

		public virtual void visit(IEmptyStatement empty)
		{
		}

		public virtual void visit(ICaseRangeExpression caserange)
		{
		}

		public virtual void visit(ICaseLabelStatement caselabel)
		{
		}

		public virtual void visit(ICaseStatement casest)
		{
		}

		public virtual void visit(INullExpression errorexp)
		{
		}

		public virtual void visit(IQualifiedNameExpression qne)
		{
		}

		public virtual void visit(IVariableDeclarationStatement vds)
		{
		}

		public virtual void visit(IVariableDeclarationListStatement vdls)
		{
		}

		public virtual void visit(IPOUDeclarationStatement pds)
		{
		}

		public virtual void visit(ITypeDeclarationStatement tds)
		{
		}

		public virtual void visit(IEnumDeclarationStatement eds)
		{
		}

		public virtual void visit(IEnumDeclarationListStatement eds)
		{
		}

		public virtual void visit(IDefineReference defref)
		{
		}

		public virtual void visit(IVariableReference varref)
		{
		}

		public virtual void visit(ITypeReference typeref)
		{
		}

		public virtual void visit(IPouReference pouref)
		{
		}

		public virtual void visit(IDefinedExpression defexp)
		{
		}

		public virtual void visit(IPragmaOperatorExpression popexp)
		{
		}

		public virtual void visit(IPragmaIfStatement pifst)
		{
		}

		public virtual void visit(IBreakPointStatement bpstate)
		{
		}

		public virtual void visit(IDefineStatement defstate)
		{
		}

		public virtual void visit(IHasTypeExpression hastype)
		{
		}

		public virtual void visit(IIsEnumTypeExpression isenumtype)
		{
		}

		public virtual void visit(IHasAttributeExpression hasattribute)
		{
		}

		public virtual void visit(IHasValueExpression hasvalue)
		{
		}

		public virtual void visit(IPragmaAssertion assertion)
		{
		}

		public virtual void visit(ICompilerVersionExpression compversion)
		{
		}

		public virtual void visit(IHasConstantValueExpression hasvalue)
		{
		}

		public virtual void visit(IStructureInitialization structInit)
		{
		}

		public virtual void visit(IArrayInitialization arrayInit)
		{
		}

		#endregion stdstatements

		/// <summary>
		/// MutuallyExclusiveTester sets both this flag and DoCaseStatement to true, together with
		/// its IF and CASE handlers.
		/// </summary>
		public virtual bool DoIfStatement
		{
			get { return false; }
		}

		public virtual bool DoCaseStatement
		{
			get { return false; }
		}

		/// <summary>
		/// AddressCrossRefCalculator overrides this to reset its gathered offset and size; the base
		/// leaves all state alone.
		/// </summary>
		public virtual bool visitLValue(IExpression exprLValue)
		{
			return false;
		}

	}
}
