/*
 * Looks through a syntax tree for the call expression that occupies the same source position as a
 * given reference call. SearchWithTraversal runs the standard tree traversal with this object as
 * the visitor. Of all the callbacks, only the one for calls does any work: it compares each
 * visited call's position with the reference and stores a match in Candidate. When a traverser is
 * attached, the first match also sets its Abort flag. Callers read Candidate after the search and
 * must expect null when no call matched.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.Refactoring
{
    /// <summary>
    /// Finds a call expression in a call tree that corresponds to a given reference
    /// call expression.
    /// </summary>
    internal class FindCallVisitor
        : IExprementVisitorNoTraversion
    {
        #region Fields

        /// <summary>
        /// Signature and precompile context are needed only to run the traversal in
        /// SearchWithTraversal.
        /// </summary>
        internal readonly ISignature4 Signature;

        internal readonly IPreCompileContext9 Precom;

        /// <summary>
        /// The reference call; its Position is read on every visited call without a null check, so
        /// it must carry a source position.
        /// </summary>
        internal readonly ICallExpression OriginalExpression;

        #endregion

        #region Properties

        /// <summary>
        /// The candidate call that matches the reference call.
        /// </summary>
        internal ICallExpression Candidate
        {
            // Stays null until a match is found and is not cleared between searches, so a reused
            // instance keeps an earlier match.
            get;
            private set;
        }

        #endregion

        #region .ctor

        internal FindCallVisitor(ISignature4 signature, IPreCompileContext9 precom
            , ICallExpression originalExpression)
        {
            Signature = signature;
            Precom = precom;
            OriginalExpression = originalExpression;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Unlike the min/max visitors, a null root is rejected with ArgumentNullException rather
        /// than ignored.
        /// </summary>
        internal void SearchWithTraversal(IExprement exprement)
        {
            if (exprement == null)
            {
                throw new ArgumentNullException("exprement");
            }

            Common.PreCompileUtilities7.DoStandardTreeTraversal(
                this, Signature, Precom, exprement);
        }

        #region IExprementVisitor Members

        /// <summary>
        /// Read by the call callback to stop the search; when it is null nothing stops the
        /// traversal, and a later matching call overwrites an earlier one in Candidate.
        /// </summary>
        public IStandardTraverser Traverser
        {
            get;
            set;
        }

        /// <summary>
        /// Matching compares only Position.PositionCombination of the two calls; callee, arguments
        /// and types play no part, and the visited call's Position must also be non-null.
        /// </summary>
        public void visit(ICallExpression call)
        {
            // The calls correspond if their source positions match:
            if (call.Position.PositionCombination == OriginalExpression.Position.PositionCombination)
            {
                Candidate = call;

                if (Traverser != null)
                {
                    // Sets the traverser's Abort flag so the traversal can end at the first match
                    // instead of walking the rest of the tree.
                    Traverser.Abort = true;
                }
            }
        }

        /// <summary>
        /// No other node kind can be the sought call, so these callbacks do nothing; a call nested
        /// under them is reported through the call callback when the traversal reaches it.
        /// </summary>
        public void visit(ICompiledPOU cpou)
        {
        }

        public void visit(IWhileStatement whilst)
        {
        }

        public void visit(IRepeatStatement repeat)
        {
        }

        public void visit(IForStatement forloop)
        {
        }

        public void visit(IExitStatement exit)
        {
        }

        public void visit(IContinueStatement cont)
        {
        }

        public void visit(ISequenceStatement seq)
        {
        }

        public void visit(IAssignmentExpression assign)
        {
        }

        public void visit(IIfStatement ifst)
        {
        }

        public void visit(IReturnStatement returnst)
        {
        }

        public void visit(IJumpStatement gotost)
        {
        }

        public void visit(ILabelStatement label)
        {
        }

        public void visit(ICommentStatement comment)
        {
        }

        public void visit(IPragmaStatement pragma)
        {
        }

        public void visit(IExpressionStatement expstat)
        {
        }

        public void visit(IOperatorExpression op)
        {
        }

        public void visit(IConversionExpression conv)
        {
        }

        public void visit(ICastExpression cast)
        {
        }

        public void visit(IThisExpression thisexp)
        {
        }

        public void visit(IBaseExpression baseexp)
        {
        }

        public void visit(ILiteralExpression literal)
        {
        }

        public void visit(IAddressExpression address)
        {
        }

        /// <summary>
        /// The access flag and scope do not matter for the search.
        /// </summary>
        public void visit(IVariableExpression variable, AccessFlag access, IPrecompileScope5 scope)
        {
        }

        public void visit(IIndexAccessExpression indexaccess)
        {
        }

        public void visit(ICompoAccessExpression compo, AccessFlag access, IPrecompileScope5 scope)
        {
        }

        public void visit(IDeRefAccessExpression deref)
        {
        }

        public void visit(IGlobalScopeExpression globexp)
        {
        }

        public void visit(ISystemScopeExpression systemscope)
        {
        }

        public void visit(IEmptyStatement empty)
        {
        }

        public void visit(ICaseRangeExpression caserange)
        {
        }

        public void visit(ICaseLabelStatement caselabel)
        {
        }

        public void visit(ICaseStatement casest)
        {
        }

        public void visit(IErrorExpression errorexp)
        {
        }

        public void visit(INullExpression errorexp)
        {
        }

        public void visit(IQualifiedNameExpression qne)
        {
        }

        public void visit(IVariableDeclarationStatement vds)
        {
        }

        public void visit(IVariableDeclarationListStatement vdls)
        {
        }

        public void visit(IPOUDeclarationStatement pds)
        {
        }

        public void visit(ITypeDeclarationStatement tds)
        {
        }

        public void visit(IEnumDeclarationStatement eds)
        {
        }

        public void visit(IEnumDeclarationListStatement eds)
        {
        }

        public void visit(IDefineReference defref)
        {
        }

        public void visit(IVariableReference varref)
        {
        }

        public void visit(ITypeReference typeref)
        {
        }

        public void visit(IPouReference pouref)
        {
        }

        public void visit(IDefinedExpression defexp)
        {
        }

        public void visit(IPragmaOperatorExpression popexp)
        {
        }

        public void visit(IPragmaIfStatement pifst)
        {
        }

        public void visit(IBreakPointStatement bpstate)
        {
        }

        public void visit(IDefineStatement defstate)
        {
        }

        public void visit(IHasTypeExpression hastype)
        {
        }

        public void visit(IIsEnumTypeExpression isenumtype)
        {
        }

        public void visit(IHasAttributeExpression hasattribute)
        {
        }

        public void visit(IHasValueExpression hasvalue)
        {
        }

        public void visit(IHasConstantValueExpression hasvalue)
        {
        }

        public void visit(IPragmaAssertion assertion)
        {
        }

        public void visit(ICompilerVersionExpression compversion)
        {
        }

        public void visit(INewExpression newexp)
        {
        }

        /// <summary>
        /// Last of the empty callbacks; any node kind added to the visitor interface needs a
        /// matching empty method here for the class to keep implementing it.
        /// </summary>
        public void visit(ITypeExpression newexp)
        {
        }
        #endregion
        #endregion
    }
}
