using System;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Utilities;

namespace _3S.ElreVia.Refactoring.Rename
{
    /// <summary>
    /// Renaming variable refactoring.
    /// </summary>
    [DebuggerDisplay("{ToolTip}")]
    internal sealed class RenameVariableOperation
        : AbstractRenameVariableOrPropertyOperation, IRefactoringRenameVariableOperation, IRefactoringOperation2
    {
        /// <summary>
        /// variable.OrgName is read in the base initializer before the null check below runs, so a
        /// null variable fails there first.
        /// </summary>
        public RenameVariableOperation(ISignature signature, IVariable variable, string stReason, string newName) :
            base(signature, variable.OrgName, stReason, newName,
                APEnvironment.CrossReferenceService.GetQualifiedNameOfSignature(signature) + "." + variable.OrgName)
        {
            if (variable is null)
                throw new ArgumentNullException(nameof(variable));
            this.Variable = variable;
        }

        #region implementation

        public override string ToolTip
        {
            get
            {
                return
                    String.Format(Properties.Resources.RenameVariableToolTip, OldName, QualifiedName, ObjectPath, NewName);
            }
        }

        #endregion

        #region IRefactoringOperation Members

        public override bool Conflicts(IRefactoringOperation other)
        {
            if (other is IMultiRefactoringOperation)
                return other.Conflicts(this);

            var variableRenameOther = other as IRefactoringRenameVariableOperation;
            if (variableRenameOther != null)
            {
                // A conflict needs both the same signature and the same variable; renames of
                // different variables in one signature can run together.
                if (variableRenameOther.Signature == Signature && variableRenameOther.Variable == Variable)
                {
                    return true;
                }
            }

            return false;
        }

        #endregion

        #region IRefactoringOperation2 Members

        /// <exclude/>
        public bool IsAffectedBy(ICrossReferenceNode additionalNode, ICrossReferenceNode baseNode,
                                 IRefactoringOperation causativeOperation)
        {
            var info = additionalNode.IdentifierInfo;
            if (info is null)
                return false;
            var va = info.Variable;
            if (va is null)
                return false;
            return va == Variable;
        }

        #endregion

        #region IRefactoringRenameVariableOperation Members

        public IVariable Variable
        {
            get;
            private set;
        }

        #endregion

        #region IRefactoringRenameOperation Members
        
        /// <exclude/>
        public override void FindCrossReferences(out ICrossRefCollection crossRefs)
        {
            LList<ICrossReferenceNode> filtered = new LList<ICrossReferenceNode>();

            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 9, 0))
            {
                foreach (ICrossReferenceNode node in APEnvironment.CrossReferenceService
                .GetCrossReferenceNodesWithinApplication(
                    Signature,
                    Variable,
                    NewName,
                    CrossRefSearchType.AllSearch,
                    XREF_OCCURENCE,
                    XREF_MATCH_TYPE,
                    GuidApplication))
                {
                    // Namespace-qualified accesses are excluded from the rename in both search
                    // paths.
                    if ((node.AccessInfo.Access & AccessType.NameSpaceAccess) != 0) continue; //see MS-1801

                    filtered.Add(node);
                }
            }
            else
            {
                foreach (ICrossReferenceNode node in APEnvironment.CrossReferenceService
                    .GetCrossReferenceNodesWithinApplication(
                    OldName,
                    NewName,
                    Signature.ObjectGuid,
                    CrossRefSearchType.AllSearch,
                    XREF_OCCURENCE,
                    XREF_MATCH_TYPE,
                    GuidApplication))
                {                    
                    if ((node.AccessInfo.Access & AccessType.NameSpaceAccess) != 0) continue; //see MS-1801

                   /* MS-1704; work-around (bad)*/
                    if (IsBlatantlyWrongCrossRef(node))
                        continue;

                    filtered.Add(node);
                }
            }

            crossRefs = Common.Helper.CreateCrossRefCollection(filtered, 
                this);
        }

        /// <summary>
        /// Returns true only when the reference clearly resolves to another signature; whenever
        /// information is missing it returns false, so the reference is kept.
        /// </summary>
        bool IsBlatantlyWrongCrossRef(ICrossReferenceNode node)
        {
            var exprPos = node.AccessInfo == null ? null : node.AccessInfo.Position;
            if (exprPos is null)
                return false;

            /* check whether we refer to the same signature the xref refers to. in other words - check whether the xref is relevant at all */
            var sigProvider = Signature as ISignature6;
            if (sigProvider is null || sigProvider.PrecompileId == -1)
                return false;

            IPreCompileContext context;
            var possiblyTarget = APEnvironment.LanguageModelMgr.FindExpressionAtSourcePosition(exprPos, 
                WhatToFind.Precontext_DocMode, out context) as IVariableExpression3;
            if (context is null || possiblyTarget is null || 
                possiblyTarget.PrecompileSignatureId == -1)
                return false;

            /* bad assumption - we say that the xref is invalid when 
             * there is no at least minimal indication that it might have been caused by our refactoring change.
             * this assumption is clearly and sadly invalid, but we do not know any better way to distinguish between
             * 2 xrefs in the same context - without doing the renaming and then checking whether everything has been 
             * reloaded ok 
             * (..just to counter-argument 'bout the case-insensitive comparison - bad syntax valid in st is
             * after all something more unavoid-able than case sensitiveness..)*/
            if (node.Name.Equals(NewName, StringComparison.InvariantCultureIgnoreCase) ||
                possiblyTarget.Name.Equals(NewName, StringComparison.InvariantCultureIgnoreCase)) return false;

            // A reference is dropped only when its expression resolves to a different precompiled
            // signature than the one being renamed.
            if (possiblyTarget.PrecompileSignatureId != sigProvider.PrecompileId) return true; 
            
            return false;
        }

        #endregion
    }
}
