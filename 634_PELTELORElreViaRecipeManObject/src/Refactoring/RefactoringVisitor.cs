/*
 * Applies refactoring operations to one recipe definition by walking the cross references grouped
 * by position. Each node is mapped back through SourcePositionHelperImpl to a recipe variable and
 * to the field hit: its name, minimum or maximum. Remove operations delete the variable or clear
 * the bound. Rename operations substitute text at the node's offset in that field. A table of
 * handled positions stops a second rename at the same position, and Modified reports whether any
 * edit happened.
 */
using System.Collections;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.RecipeManObject.Refactoring
{
    /// <summary>
    /// Visitor class to visit all crossreferences that are also RefactoringOperations collected by the XRefCollector.
    /// </summary>
    internal class RefactoringVisitor
    {
        /// <summary>
        /// Cross references grouped by position id; when null, DoAction does nothing.
        /// </summary>
        private IDictionary<long, ICrossRefCollection> _dict;
        private bool _bModified;
        /// <summary>
        /// Holds the collection currently being walked and is reset to null after each collection.
        /// </summary>
        private ICrossRefCollection _crossRefsInUse = null;

        /// <summary>
        /// The object is only asserted here and is not stored; the object to edit is passed again
        /// to Visit. The asserts run only in debug builds.
        /// </summary>
        public RefactoringVisitor(IDictionary<long, ICrossRefCollection> dict, IRecipeDefinitionObject obj)
        {
            System.Diagnostics.Debug.Assert(dict != null);
            System.Diagnostics.Debug.Assert(obj != null);

            _dict = dict;
            _bModified = false;
        }

        public void Visit(IRecipeDefinitionObject obj)
        {
            if (obj == null)
            {
                throw new System.ArgumentNullException("obj");
            }
            DoAction(obj);
        }

        public bool Modified
        {
            get { return _bModified; }
        }

        private void DoAction(IRecipeDefinitionObject obj)
        {
            if (_dict == null)
            {
                return;
            }

            // Translates a cross-reference position into the recipe variable and the field it
            // falls in.
            SourcePositionHelperImpl sph = new SourcePositionHelperImpl(obj);
            // Keys are positions already renamed. ContainsKey is checked before Add, because Add
            // throws on a duplicate key.
            Hashtable htHandled = new Hashtable();

            foreach (ICrossRefCollection cr in _dict.Values)
            {
                if (cr != null)
                {
                    _crossRefsInUse = cr;
                    foreach (ICrossReferenceNode xrefnode in _crossRefsInUse)
                    {
                        // Each node maps to its operation; the remove and rename checks run
                        // independently on the same node.
                        IRefactoringRenameOperation rename = _crossRefsInUse[xrefnode] as IRefactoringRenameOperation;
                        IRefactoringRemoveVariableOperation remove = _crossRefsInUse[xrefnode] as IRefactoringRemoveVariableOperation;

                        // A removal at the name deletes the whole variable, while one in a bound
                        // clears only that bound to an empty string; other position kinds are
                        // ignored.
                        if ( remove != null )
                        {
                            ISourcePositionInfo spi = sph.GetPositionInfo(xrefnode.Position);

                            if ( spi.Variable != null )
                            {
                                RecipeVariable rv = spi.Variable as RecipeVariable;
                                if ( rv != null )
                                {
                                    switch ( spi.VariableDetails )
                                    {
                                        case VariablePositionInfo.VariableName:
                                            obj.Variables.Remove(rv);
                                            _bModified = true;
                                            break;
                                        case VariablePositionInfo.MinValue:
                                            rv.Boundaries.LowerBound = "";
                                            _bModified = true;
                                            break;
                                        case VariablePositionInfo.MaxValue:
                                            rv.Boundaries.UpperBound = "";
                                            _bModified = true;
                                            break;
                                    }
                                }
                            }
                        }

                        if (rename != null)
                        {
                            // Other rename kinds, such as renames of other objects, leave the
                            // definition untouched.
                            if (rename is IRefactoringRenameVariableOperation || rename is IRefactoringRenameSignatureOperation)
                            {
                                string stNewText = rename.NewName;
                                string stOldText = rename.OldName;

                                IRefactoringRenameSignatureOperation rnm = rename as IRefactoringRenameSignatureOperation;
                                // A signature rename applies only when the signature could start a
                                // variable path.
                                if (rnm == null || SignatureNameMightBePartOfVariablePath(rnm.Signature))
                                {
                                    // For shadow matches, the node's shadowed texts replace the
                                    // operation's names, provided it implements
                                    // ICrossReferenceNode2.
                                    if (xrefnode.MatchType == CrossReferenceMatchType.ShadowPositionMatch)
                                    {
                                        ICrossReferenceNode2 x2 = xrefnode as ICrossReferenceNode2;
                                        if (x2 != null)
                                        {
                                            stNewText = x2.ShadowedNewText;
                                            stOldText = x2.ShadowedOldText;
                                        }
                                    }
                                    else if (xrefnode.MatchType.HasFlag(CrossReferenceMatchType.PositionMatch))
                                    {
                                        stNewText = rename.NewName;
                                    }

                                    // The name field changes on a write with WriteOrRead
                                    // occurrence or a read with any other occurrence; the two
                                    // bound conditions reduce to any read. Example: a Read node
                                    // with Exact occurrence, as CreateXRefNodes produces, at
                                    // MinValue is applied, while a Write node at MinValue is
                                    // skipped.
                                    var isWrite = xrefnode.AccessInfo.Access == AccessFlag.Write;
                                    var isRead = xrefnode.AccessInfo.Access == AccessFlag.Read;
                                    var isNotWriteOrRead = xrefnode.Occurence != CrossRefOccurence.WriteOrRead;
                                    var isWriteOrRead = xrefnode.Occurence == CrossRefOccurence.WriteOrRead;
                                    if ((isWrite || isRead) && !htHandled.ContainsKey(xrefnode.Position))
                                    {
                                        // Variable renames use every qualifying node; signature
                                        // renames use only nodes searched as POU.
                                        if (!(rename is IRefactoringRenameSignatureOperation) || xrefnode.SearchType == CrossRefSearchType.POU)
                                        {
                                            // block for "normal" renames
                                            {
                                                ISourcePositionInfo spi = sph.GetPositionInfo(xrefnode.Position);

                                                if ( spi.Variable != null )
                                                {
                                                    RecipeVariable rv = spi.Variable as RecipeVariable;
                                                    if ( rv != null )
                                                    {
                                                        switch ( spi.VariableDetails )
                                                        {
                                                            case VariablePositionInfo.VariableName:
                                                                if ((isWrite & isWriteOrRead) || (isRead & isNotWriteOrRead))
                                                                {
                                                                    htHandled.Add(xrefnode.Position, null);
                                                                    // Passes the node's offset within the name, the old
                                                                    // text's length and the new text to
                                                                    // Common.GetReplacement, and stores the result.
                                                                    rv.VariableNameInternal = Common.GetReplacement(rv.VariableName, xrefnode.PositionOffset,
                                                                        stOldText.Length, stNewText);
                                                                    _bModified = true;
                                                                }
                                                                break;

                                                            case VariablePositionInfo.MinValue:
                                                                if ((isRead & isWriteOrRead) || (isRead & isNotWriteOrRead))
                                                                {
                                                                    System.Diagnostics.Debug.Assert(rv.Boundaries != null);
                                                                    htHandled.Add(xrefnode.Position, null);
                                                                    // Same replacement as for the name, applied to the
                                                                    // lower bound text.
                                                                    rv.Boundaries.LowerBound = Common.GetReplacement(rv.Boundaries.LowerBound, xrefnode.PositionOffset,
                                                                        stOldText.Length, stNewText);
                                                                    _bModified = true;
                                                                }
                                                                break;

                                                            case VariablePositionInfo.MaxValue:
                                                                if ((isRead & isWriteOrRead) || (isRead & isNotWriteOrRead))
                                                                {
                                                                    System.Diagnostics.Debug.Assert(rv.Boundaries != null);
                                                                    htHandled.Add(xrefnode.Position, null);
                                                                    // Same replacement as for the name, applied to the
                                                                    // upper bound text.
                                                                    rv.Boundaries.UpperBound = Common.GetReplacement(rv.Boundaries.UpperBound, xrefnode.PositionOffset,
                                                                        stOldText.Length, stNewText);
                                                                    _bModified = true;
                                                                }
                                                                break;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    _crossRefsInUse = null;
                }
            }

        }

        /// <summary>
        /// True for function blocks, or for functions not flagged as method, property, constructor
        /// or destructor. Example: a FUNCTION carrying the Method flag returns false, so a rename
        /// of that signature is not applied here.
        /// </summary>
        static private bool SignatureNameMightBePartOfVariablePath(ISignature sign)
        {
            var op = sign.POUType;

            return
                op == Operator.FUNCTION_BLOCK ||
                (op == Operator.FUNCTION &&
                 !sign.GetFlag(SignatureFlag.Method) &&
                 !sign.GetFlag(SignatureFlag.Property) &&
                 !sign.GetFlag(SignatureFlag.Constructor) &&
                 !sign.GetFlag(SignatureFlag.Destructor));
        }


    }
}
