/*
 * Gives visitors that measure how much source a syntax tree covers a shared base.
 * RegisterWithTraversal hands a non-null root to the standard tree traversal with this object as
 * the visitor. Every visit callback then passes its node to the private Register, which skips null
 * nodes and forwards the node's Position to the abstract Register that each subclass implements to
 * widen its own bounds. Node semantics play no role: each node kind is treated alike, except that
 * a compiled POU contributes its parse tree and a compiler-version node is cast to IExpression
 * first. The document, signature and precompile context are fixed at construction and shared with
 * subclasses.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.Refactoring
{
    /// <summary>
    /// Base class for visitors which determine min and max over all exprements
    /// that they encounter while traversing. We are not really interested in
    /// the semantics here, so all methods are implemented trivially.
    /// </summary>
    internal abstract class AbstractMinMaxVisitor : IExprementVisitorNoTraversion
    {
        #region Fields

        /// <summary>
        /// Lets subclasses map a source position's id to a line number and a line start offset; the
        /// traversal itself is never given the document.
        /// </summary>
        internal readonly TextDocument.ITextDocument TextDocument;

        /// <summary>
        /// Passed together with Precom to every traversal this visitor starts; MinMaxOffsetVisitor
        /// also hands both on to the child visitors it creates.
        /// </summary>
        internal readonly ISignature4 Signature;

        internal readonly IPreCompileContext9 Precom;

        #endregion

        #region .ctor

        /// <summary>
        /// Widens the subclass's bounds by one source position. It receives each visited node's
        /// Position without any null check, so implementations must return early on null. A
        /// subclass may also call it directly, as MinMaxOffsetVisitor does with a call's own
        /// position.
        /// </summary>
        protected abstract void Register(ISourcePosition position);

        internal AbstractMinMaxVisitor(TextDocument.ITextDocument textDocument, ISignature4 signature
            , IPreCompileContext9 precom)
        {
            TextDocument = textDocument;
            Signature = signature;
            Precom = precom;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Starts the standard tree traversal at exprement with this object as the visitor, so each
        /// node the traversal reaches comes back through one of the visit methods below. A null
        /// root is ignored rather than rejected, which lets callers pass optional parts such as a
        /// call's condition without checking them first.
        /// </summary>
        internal void RegisterWithTraversal(IExprement exprement)
        {
            if (exprement != null)
            {
                Common.PreCompileUtilities7.DoStandardTreeTraversal(
                    this, Signature, Precom, exprement);
            }
        }

        /// <summary>
        /// Common funnel for all visit callbacks: drops a null node and forwards the node's
        /// Position, which may itself be null, to the abstract overload.
        /// </summary>
        private void Register(IExprement exprement)
        {
            if (exprement == null)
            {
                return;
            }

            Register(exprement.Position);
        }

        #region IExprementVisitor Members

        public IStandardTraverser Traverser
        {
            get;
            set;
        }

        /// <summary>
        /// A compiled POU contributes the position of its parse tree, not its own; a null parse
        /// tree adds nothing.
        /// </summary>
        public void visit(ICompiledPOU cpou)
        {
            Register(cpou.ParseTree);
        }

        public void visit(IWhileStatement whilst)
        {
            Register(whilst);
        }

        public void visit(IRepeatStatement repeat)
        {
            Register(repeat);
        }

        public void visit(IForStatement forloop)
        {
            Register(forloop);
        }

        public void visit(IExitStatement exit)
        {
            Register(exit);
        }

        public void visit(IContinueStatement cont)
        {
            Register(cont);
        }

        public void visit(ISequenceStatement seq)
        {
            Register(seq);
        }

        public void visit(IAssignmentExpression assign)
        {
            Register(assign);
        }

        public void visit(IIfStatement ifst)
        {
            Register(ifst);
        }

        public void visit(IReturnStatement returnst)
        {
            Register(returnst);
        }

        public void visit(IJumpStatement gotost)
        {
            Register(gotost);
        }

        public void visit(ILabelStatement label)
        {
            Register(label);
        }

        public void visit(ICommentStatement comment)
        {
            Register(comment);
        }

        public void visit(IPragmaStatement pragma)
        {
            Register(pragma);
        }

        public void visit(IExpressionStatement expstat)
        {
            Register(expstat);
        }

        public void visit(ICallExpression call)
        {
            Register(call);
        }

        public void visit(IOperatorExpression op)
        {
            Register(op);
        }

        public void visit(IConversionExpression conv)
        {
            Register(conv);
        }

        public void visit(ICastExpression cast)
        {
            Register(cast);
        }

        public void visit(IThisExpression thisexp)
        {
            Register(thisexp);
        }

        public void visit(IBaseExpression baseexp)
        {
            Register(baseexp);
        }

        public void visit(ILiteralExpression literal)
        {
            Register(literal);
        }

        public void visit(IAddressExpression address)
        {
            Register(address);
        }

        /// <summary>
        /// The access flag and scope have no bearing on positions and are ignored; only the node's
        /// extent counts.
        /// </summary>
        public void visit(IVariableExpression variable, AccessFlag access, IPrecompileScope5 scope)
        {
            Register(variable);
        }

        public void visit(IIndexAccessExpression indexaccess)
        {
            Register(indexaccess);
        }

        public void visit(ICompoAccessExpression compo, AccessFlag access, IPrecompileScope5 scope)
        {
            Register(compo);
        }

        public void visit(IDeRefAccessExpression deref)
        {
            Register(deref);
        }

        public void visit(IGlobalScopeExpression globexp)
        {
            Register(globexp);
        }

        public void visit(ISystemScopeExpression systemscope)
        {
            Register(systemscope);
        }

        /// <summary>
        /// Empty statements still count when they carry a position, so they can stretch the bounds
        /// like any other node.
        /// </summary>
        public void visit(IEmptyStatement empty)
        {
            Register(empty);
        }

        public void visit(ICaseRangeExpression caserange)
        {
            Register(caserange);
        }

        public void visit(ICaseLabelStatement caselabel)
        {
            Register(caselabel);
        }

        public void visit(ICaseStatement casest)
        {
            Register(casest);
        }

        public void visit(IErrorExpression errorexp)
        {
            Register(errorexp);
        }

        public void visit(INullExpression errorexp)
        {
            Register(errorexp);
        }

        public void visit(IQualifiedNameExpression qne)
        {
            Register(qne);
        }

        public void visit(IVariableDeclarationStatement vds)
        {
            Register(vds);
        }

        public void visit(IVariableDeclarationListStatement vdls)
        {
            Register(vdls);
        }

        public void visit(IPOUDeclarationStatement pds)
        {
            Register(pds);
        }

        public void visit(ITypeDeclarationStatement tds)
        {
            Register(tds);
        }

        public void visit(IEnumDeclarationStatement eds)
        {
            Register(eds);
        }

        public void visit(IEnumDeclarationListStatement eds)
        {
            Register(eds);
        }

        public void visit(IDefineReference defref)
        {
            Register(defref);
        }

        public void visit(IVariableReference varref)
        {
            Register(varref);
        }

        public void visit(ITypeReference typeref)
        {
            Register(typeref);
        }

        public void visit(IPouReference pouref)
        {
            Register(pouref);
        }

        public void visit(IDefinedExpression defexp)
        {
            Register(defexp);
        }

        public void visit(IPragmaOperatorExpression popexp)
        {
            Register(popexp);
        }

        public void visit(IPragmaIfStatement pifst)
        {
            Register(pifst);
        }

        public void visit(IBreakPointStatement bpstate)
        {
            Register(bpstate);
        }

        public void visit(IDefineStatement defstate)
        {
            Register(defstate);
        }

        public void visit(IHasTypeExpression hastype)
        {
            Register(hastype);
        }

        public void visit(IIsEnumTypeExpression isenumtype)
        {
            Register(isenumtype);
        }

        public void visit(IHasAttributeExpression hasattribute)
        {
            Register(hasattribute);
        }

        public void visit(IHasValueExpression hasvalue)
        {
            Register(hasvalue);
        }

        public void visit(IHasConstantValueExpression hasvalue)
        {
            Register(hasvalue);
        }

        public void visit(IPragmaAssertion assertion)
        {
            Register(assertion);
        }

        /// <summary>
        /// The compiler-version node goes through an as-cast to IExpression; if it is not one, the
        /// cast yields null and nothing is registered.
        /// </summary>
        public void visit(ICompilerVersionExpression compversion)
        {
            Register(compversion as IExpression);
        }

        public void visit(INewExpression newexp)
        {
            Register(newexp);
        }

        /// <summary>
        /// Like every callback here, this registers only the node itself; nested nodes add their
        /// positions only when the traversal visits them in turn.
        /// </summary>
        public void visit(ITypeExpression newexp)
        {
            Register(newexp);
        }

        #endregion
        #endregion
    }
}
