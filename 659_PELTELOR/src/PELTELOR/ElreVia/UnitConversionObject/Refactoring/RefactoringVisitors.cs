/*
 * Visitors that write refactoring changes into a unit conversion object. Visit checks for null and
 * calls DoAction once; each visitor then walks the cross-reference collections grouped by position
 * and reports through Modified whether anything changed. _crossRefsInUse is set while a collection
 * is being processed and makes a nested DoAction return at once. The rename visitor replaces text
 * at the referenced positions, while the remove/add visitor passes each node to the object's own
 * refactoring helper.
 */
using System.Collections.Generic;

using PELTELOR.ElreVia.LanguageModelUtilities;

using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.Utilities;

using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.UnitConversionObject.Refactoring
{
    internal class RefactoringRenameVisitor : AbstractUnitConversionVisitor
    {
        private IDictionary<long, ICrossRefCollection> _dict;
        private bool _bModified;

        private ICrossRefCollection _crossRefsInUse;
        private IUnitConversionObject _convObject;
        private IReplaceConversionPart _findReplaceObj;

        public RefactoringRenameVisitor(IDictionary<long, ICrossRefCollection> dict, IUnitConversionObject convObj)
        {
            _dict = dict;
            _bModified = false;
            _convObject = convObj;
            // Without IReplaceConversionPart the replace target stays null, no text is written and
            // Modified stays false.
            if (convObj is IReplaceConversionPart)
            {
                _findReplaceObj = convObj as IReplaceConversionPart;
            }
        }


        public bool Modified { get { return _bModified; } }

        protected override void DoAction(IUnitConversionObject obj)
        {
            // Guard against a nested call while a collection is in progress.
            if (_crossRefsInUse != null) return;
            foreach (ICrossRefCollection crossRef in _dict.Values)
            {
                if (crossRef != null)
                {
                    _crossRefsInUse = crossRef;
                    foreach (ICrossReferenceNode node in _crossRefsInUse)
                    {
                        IRefactoringRenameOperation operation = _crossRefsInUse[node] as IRefactoringRenameOperation;
                        // Operations whose signature POU type is Operator.DirectlyDerivedType are
                        // dropped here.
                        if (operation != null && operation.Signature.POUType == Operator.DirectlyDerivedType) { operation = null; }
                        if (operation != null)
                        {
                            string strNewName = null;
                            string strOldName = operation.OldName;
                            // A shadowed match takes both old and new text from the node, if it is
                            // an ICrossReferenceNode2; a node with the Primary flag uses the
                            // operation's new name; any other match type gets no new name and is
                            // skipped.
                            if ((CrossReferenceMatchType.Shadowed) == node.MatchType)
                            {
                                ICrossReferenceNode2 node2 = node as ICrossReferenceNode2;
                                if (node2 != null) { strNewName = node2.ShadowedNewText; strOldName = node2.ShadowedOldText; }
                            }
                            else if (node.MatchType.HasFlag(CrossReferenceMatchType.Primary))
                            {
                                strNewName = operation.NewName;
                            }
                            if (!string.IsNullOrEmpty(strNewName) && _findReplaceObj != null)
                            {
                                // Position and offset are combined into one value; the length
                                // replaced is that of the old text, so an old name "Speed"
                                // replaces 5 characters starting there.
                                long lPos = PositionHelper.CombinePosition(node.Position, node.PositionOffset);
                                _findReplaceObj.ReplaceConversionPart(lPos, strOldName.Length, strNewName);
                                _bModified = true;
                            }
                        }
                    }
                    // Cleared so the next collection, and any later Visit, is not blocked by the
                    // guard.
                    _crossRefsInUse = null;
                }
            }
        }
    }

    internal class RefactoringRemoveOrAddVisitor : AbstractUnitConversionVisitor
    {
        private IDictionary<long, ICrossRefCollection> _dict;
        private bool _bModified;

        private ICrossRefCollection _crossRefsInUse;
        private IUnitConversionObject _convObject;
        private IUnitConversionRefactoringHelper _unitConvRefactorHelper;
        private IRefactoringHelper3 _refactoringHelper3;
        private RefactoringExecutionPerformerEventArgs _refactoringEvent;

        public RefactoringRemoveOrAddVisitor(IDictionary<long, ICrossRefCollection> dict, IUnitConversionObject convObj, IRefactoringHelper3 refactoringHelper3, RefactoringExecutionPerformerEventArgs refactoringEvent)
        {
            _dict = dict;
            _bModified = false;
            _convObject = convObj;
            _refactoringHelper3 = refactoringHelper3;
            _refactoringEvent = refactoringEvent;

            // Without this interface the helper stays null and no node is refactored.
            if (convObj is IUnitConversionRefactoringHelper)
            {
                _unitConvRefactorHelper = convObj as IUnitConversionRefactoringHelper;
            }
        }


        public bool Modified { get { return _bModified; } }

        protected override void DoAction(IUnitConversionObject obj)
        {
            if (_crossRefsInUse != null) return;
            foreach (ICrossRefCollection crossRef in _dict.Values)
            {
                if (crossRef != null)
                {
                    _crossRefsInUse = crossRef;
                    foreach (ICrossReferenceNode node in _crossRefsInUse)
                    {
                        // Each node is passed with its whole collection and the object's guid; a
                        // true result marks the object as modified.
                        if (_unitConvRefactorHelper != null && _unitConvRefactorHelper.Refactor(_refactoringHelper3, _refactoringEvent, crossRef, _convObject.MetaObject.ObjectGuid, node)) {
                            _bModified = true;
                        }
                        // The guard is cleared after every node rather than after the whole
                        // collection.
                        _crossRefsInUse = null;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Base for both visitors: Visit throws ArgumentNullException on null and otherwise calls
    /// DoAction once, which does nothing unless overridden.
    /// </summary>
    internal abstract class AbstractUnitConversionVisitor
    {
        public void Visit(IUnitConversionObject obj)
        {
            if (obj == null)
                throw new System.ArgumentNullException("obj");

            this.DoAction(obj);
        }

        protected virtual void DoAction(IUnitConversionObject obj) { }
    }
}
