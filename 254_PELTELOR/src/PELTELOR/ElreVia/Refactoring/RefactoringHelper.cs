/*
 * Carries out textual refactorings on ITextDocument contents: renames, removing a variable
 * reference or call parameter, adding a call parameter, and reordering call parameters and
 * declarations. Each public entry point walks an ICrossRefCollection, which maps every
 * ICrossReferenceNode to an IRefactoringOperation, and dispatches each node to a private handler.
 * A handler finds the node's line by its line id and in-line offset, and asks the language model
 * manager for the enclosing expression or re-parses the text. It then edits the document through
 * the text-checked ReplaceText or through direct Remove/Insert at computed offsets. Results are
 * OR-combined so callers learn whether anything changed. Snippet entry points wrap strings in
 * temporary documents so the same handlers serve them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

using PELTELOR.ElreVia.Online;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Utilities;



namespace PELTELOR.ElreVia.Refactoring
{
    /// <summary>
    /// Has no instance fields, so every method works only on its arguments and on the shared
    /// APEnvironment and Common services.
    /// </summary>
    public class RefactoringHelper : IRefactoringHelper3
    {
        #region [IRefactoringHelper] members

        /// <summary>
        /// Handles only nodes whose mapped operation is an IRefactoringRenameOperation and skips
        /// all others. The guid compared against signature and property declarations is the one of
        /// the meta object that owns the embedded object.
        /// </summary>
        public bool PerformRenameInText(ICrossRefCollection crossReferences, IEmbeddedObject embeddedObject, ITextDocument textDocument)
        {
            bool result = false;

            foreach (ICrossReferenceNode crossRef in crossReferences)
            {
                IRefactoringRenameOperation refOp = crossReferences[crossRef] as IRefactoringRenameOperation;

                if (refOp != null)
                {
                    // The OR-assignment runs the rename for every node even after one has
                    // succeeded, so one failed replacement never hides later ones.
                    result |= PerformRenameInText(embeddedObject.OwnerObject.MetaObject.ObjectGuid, textDocument, refOp, crossRef);
                }
            }

            return result;
        }

        /// <summary>
        /// Filters nodes for signature renames. A node that is a POU call with a VOID type counts
        /// only when its identifier name equals the signature name, ignoring case; other nodes
        /// found inside that call statement are dropped. Such a node without a signature is
        /// dropped. Every other node counts. Example: the identifier "foo" in a call statement
        /// whose signature is named "Foo" is kept.
        /// </summary>
        private static bool IsRelevantCrossRef_ForSignatureRename_Textual(ICrossReferenceNode node)
        {
            if (node.IdentifierInfo != null && node.IdentifierInfo.Type != null
             && node.IdentifierInfo.Type.Class == TypeClass.VOID && node.IdentifierInfo.Flags.HasFlag(IdentifierInfoFlag.POUCall))
            {
                if (node.Signature == null)
                    return false;

                // only the function call in a call statement is to be considered, swallow all non-matching cross refs therein.
                return node.IdentifierInfo.Name.Equals(node.Signature.Name, StringComparison.InvariantCultureIgnoreCase);
            }
            else
                return true;
        }

        /// <summary>
        /// Picks one of four cases in this order: a signature rename at the declaration inside the
        /// renamed object, a property rename at its own declaration, any other rename except
        /// renaming a language-model-providing object, and otherwise nothing. Returns true only
        /// when a replacement actually took place.
        /// </summary>
        private bool PerformRenameInText(Guid objectGuid, ITextDocument textDocument, IRefactoringRenameOperation renameOperation, ICrossReferenceNode node)
        {
            bool result = false;

            string newName = renameOperation.NewName;
            string oldName = renameOperation.OldName;

            // Nodes that the signature-rename filter rejects leave the text unchanged and report
            // false.
            if (renameOperation is IRefactoringRenameSignatureOperation && !IsRelevantCrossRef_ForSignatureRename_Textual(node))
                return false;

            // Applies only at the DECL access inside the object whose guid matches the renamed
            // signature. A node without a Variable leaves the text unchanged.
            if (renameOperation is IRefactoringRenameSignatureOperation
             && renameOperation.Signature.ObjectGuid == objectGuid && node.AccessInfo.Access == AccessFlag.DECL)
            {
                if (node.Variable != null)
                {
                    if (node.Variable.Type is IUserdefType2 typeWithName)
                    {
                        // The first try uses the source position of the type's name expression.
                        // The try at the node's own position runs only when the first made no
                        // replacement.
                        ISourcePosition pos = typeWithName.NameExpression.Position;
                        result |= ReplaceText(oldName, newName, textDocument, pos.Position, pos.PositionOffset, (int)pos.Length);
                        if (!result)
                        {
                            result |= ReplaceText(oldName, newName, textDocument, node.Position, node.PositionOffset, (int)node.Length); // the specified type name may differ in case
                        }
                    }
                    else
                    {
                        result |= ReplaceText(oldName, newName, textDocument, node.Position, node.PositionOffset, (int)node.Length);
                    }
                }
            }
            else if (renameOperation is IRefactoringRenamePropertyOperation prop && prop.PropertyGuid == objectGuid && node.AccessInfo.Access == AccessFlag.DECL)
            {
                // suppress
            }
            else if (!(renameOperation is IRefactoringRenameLanguageModelProvidingObjectOperation)) // renaming the signatures container pou should not result in a change in the implemenation!
            {
                // check if the provided text is a shadowed text:
                // shadowed text = text for which another text will be inserted
                if (node is ICrossReferenceNode2 shadowingNodeInfo && shadowingNodeInfo.Shadowed)
                {                    
                    // A shadowed node carries its own old and new text, and these replace the
                    // operation's names. A null or empty new text leaves the text unchanged.
                    string shadowedOldText = shadowingNodeInfo.ShadowedOldText;
                    string shadowedNewText = shadowingNodeInfo.ShadowedNewText;

                    if (!String.IsNullOrEmpty(shadowedNewText))
                    {
                        result |= ReplaceText(shadowedOldText, shadowedNewText, textDocument, shadowingNodeInfo);
                    }
                }
                else if (node.MatchType.HasFlag(CrossReferenceMatchType.TextContentMatch))
                { 
                    // Only nodes flagged with TextContentMatch are replaced, and ReplaceText still
                    // checks that the text at the position equals the old name.
                    result |= ReplaceText(oldName, newName, textDocument, node);                    
                }
            }

            return result;
        }

        /// <summary>
        /// For a text that an object hands in itself (the task object's text provider): each node is renamed
        /// under the guid of the object it was found in.
        /// </summary>
        public bool PerformRenameInText(ICrossRefCollection crossReferences, ITextDocument searchedText, ITextDocument textDocument)
        {
            bool result = false;
            // Each node passes its own ObjectGuid, so the declaration checks in the core rename
            // compare against the object the node was found in and not against a caller-supplied
            // guid.
            foreach (ICrossReferenceNode crossRef in crossReferences)
            {
                if (crossReferences[crossRef] is IRefactoringRenameOperation refOp)
                    result |= PerformRenameInText(crossRef.ObjectGuid, textDocument, refOp, crossRef);
            }
            return result;
        }

        public bool PerformRenameInText(ICrossRefCollection crossReferences, Guid objectGuid, ITextDocument textDocument)
        {
            // Same loop as the embedded-object overload, but the caller supplies the guid used by
            // the signature and property declaration checks.
            bool result = false;

            foreach (ICrossReferenceNode crossRef in crossReferences)
            {
                IRefactoringRenameOperation refOp = crossReferences[crossRef] as IRefactoringRenameOperation;

                if (refOp != null)
                {
                    result |= PerformRenameInText(objectGuid, textDocument, refOp, crossRef);
                }
            }
            return result;
        }

        /// <summary>
        /// Replace the old text on the specified position in the textDocument with the new text without any context check!
        /// </summary>
        /// <param name="stOldText"></param>
        /// <param name="stNewText"></param>
        /// <param name="textDocument"></param>
        /// <param name="position"></param>
        /// <param name="positionOffset"></param>
        /// <param name="length"></param>
        /// <returns>true, iff an replacement took place </returns>
        public bool ReplaceText(string stOldText, string stNewText, ITextDocument textDocument, long position, short positionOffset, int length)
        {
            // All three arguments are mandatory; a null one throws ArgumentNullException before
            // the document is read.
            if (stOldText == null)
                throw new ArgumentNullException("stOldText");
            if (stNewText == null)
                throw new ArgumentNullException("stNewText");
            if (textDocument == null)
                throw new ArgumentNullException("textDocument");

            bool result = false;
            // Packs the line id and in-line offset into one position value for GetContentString.
            // Because length is passed by ref, a zero length is widened there to the word found at
            // the offset. The later Remove then uses that widened length.
            long currentPosition = PositionHelper.CombinePosition(position, positionOffset);
            string text = GetContentString(textDocument, ref currentPosition, ref length, true);

            // Replacement happens only when the text at the position equals the old text, ignoring
            // case. Example: line "x := myVar + 1", offset 5, length 5 reads "myVar", which
            // matches the old text "MYVAR". A null read, for a line id that is not found, never
            // matches.
            if (stOldText.Equals(text, StringComparison.OrdinalIgnoreCase))
            {
                // The position is the line id. The absolute offset is the line's start offset plus
                // positionOffset, and removal and insertion use that same offset, so the new text
                // takes the exact place of the old one even when the lengths differ.
                int line = textDocument.FindLineById(position);
                if (line >= 0)
                {
                    int offset = textDocument.GetLineStartOffset(line) + positionOffset;

                    textDocument.Remove(offset, length);
                    textDocument.Insert(offset, stNewText);

                    result = true;
                }
            }

            return result;
        }

        public bool ReplaceText(string stOldText, string stNewText, IEmbeddedObject embeddedObject, ITextDocument textDocument, long position, short positionOffset, int length)
        {
            // Forwards to the position-based ReplaceText, so the outcome depends only on the text,
            // document and position arguments.
            return ReplaceText(stOldText, stNewText, textDocument, position, positionOffset, length);
        }

        public bool ReplaceText(string stOldText, string stNewText, IEmbeddedObject embeddedObject, ITextDocument textDocument, ICrossReferenceNode crossReferenceNode)
        {
            // Takes position, offset and length from the node; the node's Length is cast to int
            // for the position-based overload.
            if (crossReferenceNode == null)
                throw new ArgumentNullException("crossReferenceNode");
            else
                return ReplaceText(stOldText, stNewText, textDocument, crossReferenceNode.Position, crossReferenceNode.PositionOffset, (int)crossReferenceNode.Length);
        }

        public bool ReplaceText(IRefactoringRenameOperation refRenameOperation, IEmbeddedObject embeddedObject,
            ITextDocument textDocument, ICrossReferenceNode crossReferenceNode)
        {
            // Uses the operation's OldName and NewName as the texts and the node's position as the
            // place to check and replace.
            if (refRenameOperation == null)
                throw new ArgumentNullException("refRenameOperation");
            else
                return ReplaceText(refRenameOperation.OldName, refRenameOperation.NewName, textDocument,
                    crossReferenceNode.Position, crossReferenceNode.PositionOffset, (int)crossReferenceNode.Length);
        }

        /// <summary>
        /// replaces within a textDocument at the position of the cross reference node.
        /// </summary>
        /// <param name="stOldText"></param>
        /// <param name="stNewText"></param>
        /// <param name="textDocument"></param>
        /// <param name="crossReferenceNode"></param>
        /// <returns></returns>
        public bool ReplaceText(string stOldText, string stNewText, ITextDocument textDocument, ICrossReferenceNode crossReferenceNode)
        {
            // Only the node is checked for null here; the texts and document are checked by the
            // position-based overload it forwards to.
            if (crossReferenceNode == null)
                throw new ArgumentNullException("crossReferenceNode");
            else
                return ReplaceText(stOldText, stNewText, textDocument, crossReferenceNode.Position, crossReferenceNode.PositionOffset, (int)crossReferenceNode.Length);
        }

        public bool ReplaceText(IRefactoringRenameOperation refRenameOperation, ITextDocument textDocument, ICrossReferenceNode crossReferenceNode)
        {
            // Same as the embedded-object overload that takes an operation: OldName is checked at
            // the node position and replaced by NewName.
            if (refRenameOperation == null)
                throw new ArgumentNullException("refRenameOperation");
            else
                return ReplaceText(refRenameOperation.OldName, refRenameOperation.NewName, textDocument,
                    crossReferenceNode.Position, crossReferenceNode.PositionOffset, (int)crossReferenceNode.Length);
        }
        public ICrossRefCollection CreateCrossRefCollection(IEnumerable<ICrossReferenceNode> nodes, IRefactoringOperation operation)
        {
            // The constant mapper assigns the same operation to every node of the new collection.
            return CreateCrossRefCollection(nodes, _ => operation);
        }

        public ICrossRefCollection CreateCrossRefCollection(IEnumerable<ICrossReferenceNode> nodes, CrossRefNodeMapper operationMapping)
        {
            // A list is used as it is; any other sequence is first materialised with ToLList. The
            // mapper decides which operation each node maps to.
            return new CrossRefCollection(nodes as IList<ICrossReferenceNode> ?? nodes.ToLList(), operationMapping);
        }

        public bool FindExternalRefactoringSupporterFor(Type operation, Type objectType, Type[] embeddedTypes, out ISupportExternalRefactoring supporter)
        {
            // Looks up, through Common, a supporter registered outside the object for this
            // operation and object type; the out value is meaningful only when true is returned.
            return Common.FindExternalRefactoringSupporterFor(operation, objectType, embeddedTypes, out supporter);
        }

        public bool FindExternalRefactoringSupporterFor(Type operation, Type embeddedObjectType, out ISupportEmbeddedExternalRefactoring supporter)
        {
            // Embedded-object variant of the lookup; CheckRefactoringSupportForEmbeddedObjects and
            // SplitBySupporter depend on it.
            return Common.FindExternalRefactoringSupporterFor(operation, embeddedObjectType, out supporter);
        }

        /// <summary>
        /// Checks, whether ALL candidates directly (no container iteration) support the given operation.
        /// </summary>
        public bool CheckRefactoringSupportForEmbeddedObjects(Type operation, params IEmbeddedObject[] candidates)
        {
            // Null candidates are skipped, and an empty array yields true. A candidate passes when
            // it implements ISupportRefactoring and supports the operation, or when an external
            // supporter is registered for its runtime type. The first candidate that passes
            // neither check ends the loop with false.
            foreach (IEmbeddedObject candidate in candidates)
            {
                if (candidate != null)
                {
                    ISupportRefactoring redObj = candidate as ISupportRefactoring;

                    if (redObj == null || !redObj.Supports(operation))
                    {
                        // external Search:
                        ISupportEmbeddedExternalRefactoring dummy;

                        if (!FindExternalRefactoringSupporterFor(operation, candidate.GetType(), out dummy))
                            // no special support for this embedded type:
                            return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Performs the common refactoring event for all the given embedded objects of an object. This covers some syntax checks and refactoring. (does not have to be textual!)
        /// </summary>
        /// <param name="refactoringEvent"></param>
        /// <param name="crossReferences"></param>
        /// <param name="candidates"></param>
        /// <returns></returns>
        public bool PerformRefactoringForEmbeddedObjects(RefactoringExecutionPerformerEventArgs refactoringEvent, ICrossRefCollection crossReferences, params IEmbeddedObject[] candidates)
        {
            // For each non-null candidate, the nodes are split into consecutive runs that share
            // one supporter, and each run is performed by the candidate itself or by the external
            // supporter. Results are OR-combined across all runs and candidates.
            bool result = false;

            foreach (IEmbeddedObject cand in candidates)
            {
                if (cand != null)
                {
                    IRefactoringOperation unsupportedOp;
                    // A non-null unsupportedOp means the split stopped at that operation and
                    // returned no runs.
                    IEnumerable<SameSupporterOperation> supporterOps = SplitBySupporter(crossReferences, cand, out unsupportedOp);

                    // Throws before any run of this candidate is performed, so a candidate with an
                    // unsupported operation gets no partial edits. Candidates handled earlier keep
                    // theirs.
                    if (unsupportedOp != null)
                        throw new InvalidOperationException(string.Format("No Refactoring Support found for operation {0}({1} on embedded object {2}",
                            unsupportedOp.Description, unsupportedOp.GetType().AssemblyQualifiedName, cand.GetType().AssemblyQualifiedName));

                    // The candidate itself performs runs whose ExternalSupporter is null.
                    // SplitBySupporter only creates such runs after the candidate's Supports check
                    // passed, so supporter is non-null whenever it is used below.
                    ISupportRefactoring supporter = cand as ISupportRefactoring;

                    foreach (SameSupporterOperation op in supporterOps)
                    {
                        ISupportEmbeddedExternalRefactoring externalSupporter = op.ExternalSupporter;
                        ICrossRefCollection ops = op.Collection;

                        if (externalSupporter == null)
                        {
                            result |= supporter.Perform(refactoringEvent, ops);
                        }
                        else
                        {
                            // The external supporter receives the embedded object explicitly,
                            // because it works on an object other than itself.
                            result |= externalSupporter.Perform(refactoringEvent, cand, ops);
                        }
                    }
                }
            }

            return result;
        }

        public bool IsAnyApplicationInPrimaryProjectOnline()
        {
            // Delegates to Common; the helper keeps no online state of its own.
            return Common.IsAnyApplicationInPrimaryProjectOnline();
        }

        public bool IsAnyDeviceInPrimaryProjectOnline()
        {
            // Delegates to Common, like the application check above.
            return Common.IsAnyDeviceInPrimaryProjectOnline();
        }


        /// <summary>
        /// One run of consecutive nodes with the supporter that performs them. A null
        /// ExternalSupporter means the embedded object performs the run itself.
        /// </summary>
        private struct SameSupporterOperation
        {
            internal ISupportEmbeddedExternalRefactoring ExternalSupporter;
            internal ICrossRefCollection Collection;
        }

        /// <summary>
        /// Splits the specified <paramref name="affectedNodes"/> into consecutive collections whose operations are supported by the same supporter.
        /// </summary>
        /// <param name="affectedNodes"></param>
        /// <param name="embeddedObject"></param>
        /// <param name="unsupportedOperation">First operation not supported by embedded object or an external supporter.</param>
        /// <returns>Consecutive <see cref="ICrossRefCollection"/>-instances together with assigned supporting object or <c>null</c>, if embedded object supports all operations in <paramref name="affectedNodes"/>.</returns>
        private static IEnumerable<SameSupporterOperation> SplitBySupporter(ICrossRefCollection affectedNodes, IEmbeddedObject embeddedObject, out IRefactoringOperation unsupportedOperation)
        {
            // Walks the nodes in collection order and starts a new run whenever the supporter
            // changes. Example: A (object supports), B and C (external X), D (object supports)
            // give [A]/null, [B,C]/X, [D]/null. Two consecutive object-supported nodes stay in one
            // run. A change between two different external supporters also flushes.
            List<SameSupporterOperation> result = new List<SameSupporterOperation>();

            List<ICrossReferenceNode> currentNodes = new List<ICrossReferenceNode>();

            ISupportRefactoring supporter = embeddedObject as ISupportRefactoring;
            ISupportEmbeddedExternalRefactoring currentExternalSupporter = null;

            foreach (ICrossReferenceNode refNode in affectedNodes)
            {
                // Fresh per node, because the embedded object's GetContentString takes both by ref
                // and may change them.
                long lAbsPos = PositionHelper.CombinePosition(refNode.Position, refNode.PositionOffset);
                int nLength = refNode.Length;

                IRefactoringOperation op = affectedNodes[refNode];

                // always allow refactoring outside the scope of the EO:
                AddVariable.AddVariableOperation av_op = op as AddVariable.AddVariableOperation;
                // An AddVariableOperation whose signature's POUType is Operator.Network skips the
                // test for text at the node's position, so such nodes are always grouped.
                bool lax = false;
                if ((av_op != null) && (av_op.Signature.POUType == Operator.Network))
                    lax = true;

                // A node for which the embedded object returns neither position text nor content
                // is skipped. It does not interrupt the current run.
                if (lax || !string.IsNullOrEmpty(embeddedObject.GetPositionText(refNode.Position)) || !string.IsNullOrEmpty(embeddedObject.GetContentString(ref lAbsPos, ref nLength, false)))
                {
                    // embedded objects OR text within the embedded element "associated" with this cross-reference node
                    if (supporter != null && supporter.Supports(op.GetType()))
                    {
                        // EO supports operation:
                        if ((currentExternalSupporter != null) && (currentNodes.Count > 0))
                        {
                            // Closes the external run before this object-supported node starts a
                            // new run; the run's collection keeps the original collection's
                            // operation mapping.
                            result.Add(new SameSupporterOperation
                            {
                                Collection = new CrossRefCollection(currentNodes, affectedNodes.GetOperationFor),
                                ExternalSupporter = currentExternalSupporter
                            });

                            currentNodes = new List<ICrossReferenceNode>();
                        }

                        currentNodes.Add(refNode);
                        currentExternalSupporter = null;
                    }
                    else
                    {
                        // try external supporter:
                        ISupportEmbeddedExternalRefactoring externalSupporter;

                        if (Common.FindExternalRefactoringSupporterFor(op.GetType(), embeddedObject.GetType(), out externalSupporter))
                        {
                            // Reference comparison: only the same supporter instance continues the
                            // current run.
                            if (currentExternalSupporter != externalSupporter)
                            {
                                // flush:
                                if (currentNodes.Count > 0)
                                {
                                    result.Add(new SameSupporterOperation
                                    {
                                        Collection = new CrossRefCollection(currentNodes, affectedNodes.GetOperationFor),
                                        ExternalSupporter = currentExternalSupporter
                                    });

                                    currentNodes = new List<ICrossReferenceNode>();
                                }
                            }

                            currentNodes.Add(refNode);
                            currentExternalSupporter = externalSupporter;
                        }
                        else
                        {
                            // The first node with no supporter at all ends the split. Earlier runs
                            // are discarded, and the caller receives null together with the
                            // operation.
                            unsupportedOperation = op;
                            return null; // supporter cannot be determined anymore!
                        }
                    }
                }
            }

            // Emits the last open run; when no node was kept, the result is an empty list and
            // unsupportedOperation is null.
            if (currentNodes.Count > 0)
            {
                result.Add(new SameSupporterOperation
                {
                    Collection = new CrossRefCollection(currentNodes, affectedNodes.GetOperationFor),
                    ExternalSupporter = currentExternalSupporter
                });
            }

            unsupportedOperation = null;
            return result;
        }

        public ICrossRefCollection EmptyCrossReferenceCollection
        {
            // Returns the single shared empty collection from CrossRefCollection instead of
            // creating a new one.
            get { return CrossRefCollection.EMTPY; }
        }

        /// <summary>
        /// nPosition packs a line id and an in-line offset, and an unknown line id yields null. A
        /// zero length with bWord reads the word at the offset and updates both ref values to it. A
        /// zero length without bWord reads the whole line, with the offset set to 0 and the length
        /// set to the line length. A non-zero length reads a span from the absolute offset. Any
        /// exception while reading yields null.
        /// </summary>
        public string GetContentString(ITextDocument textDocument, ref long nPosition, ref int nLength, bool bWord)
        {
            if (textDocument == null)
                throw new ArgumentNullException("textDocument");

            long lPure;
            short nOffs;
            PositionHelper.SplitPosition(nPosition, out lPure, out nOffs);
            int line = textDocument.FindLineById(lPure);
            if (line < 0)
                return null;

            string st;
            try
            {
                if (nLength == 0)
                {
                    if (bWord)
                    {
                        st = textDocument.GetLineText(line);
                        // An empty line, or an offset at or beyond the line end, has no word to
                        // read.
                        if (string.IsNullOrEmpty(st) || nOffs >= st.Length)
                            return null;
                        int nWordStart = TextUtilities.FindWordStart(st, nOffs);
                        int nWordEnd = TextUtilities.FindWordEnd(st, nOffs + 1);
                        int nLineStart = textDocument.GetLineStartOffset(line);
                        nPosition = PositionHelper.CombinePosition(lPure, (short)(nWordStart - nLineStart));
                        nLength = nWordEnd - nWordStart;
                        st = st.Substring(nWordStart, nLength);
                    }
                    else
                    {
                        nPosition = PositionHelper.CombinePosition(lPure, 0);
                        nLength = textDocument.GetLineLength(line);
                        st = textDocument.GetLineText(line);
                    }
                }
                else
                {
                    // Example of a negative length: offset 10 with length -4 reads the 4
                    // characters that end at offset 10, starting at offset 6.
                    int nPos = textDocument.GetLineStartOffset(line) + nOffs;
                    int nLen = nLength;
                    if (nLen < 0)
                    {
                        nPos += nLen;
                        nLen = -nLen;
                    }
                    // Clips the span at the document end. Example: document length 100, start 98,
                    // length 5 reads 2 characters. The ref length is not changed here.
                    if (nPos + nLen > textDocument.Length)
                        nLen = textDocument.Length - nPos;
                    st = textDocument.GetText(nPos, nLen);
                }
            }
            catch
            {
                st = null;
            }
            return st;
        }

        public bool PerformRemoveVariableInText(ICrossRefCollection crossReferences, Guid objectGuid, ITextDocument textDocument)
        {
            // Only nodes mapped to IRefactoringRemoveVariableOperation are processed; each is
            // handled on its own and the results are OR-combined.
            bool result = false;

            foreach (ICrossReferenceNode crossRef in crossReferences)
            {
                IRefactoringRemoveVariableOperation refOp = crossReferences[crossRef] as IRefactoringRemoveVariableOperation;

                if (refOp != null)
                {
                    result |= PerformRemoveVariableInText(textDocument, refOp, crossRef);
                }
            }
            return result;
        }

        public bool PerformAddVariableInText(ICrossRefCollection crossReferences, Guid objectGuid, ITextDocument textDocument)
        {
            // Only nodes mapped to IRefactoringAddVariableOperation are processed; the results are
            // OR-combined.
            bool result = false;

            foreach (ICrossReferenceNode crossRef in crossReferences)
            {
                IRefactoringAddVariableOperation refOp = crossReferences[crossRef] as IRefactoringAddVariableOperation;

                if (refOp != null)
                {
                    result |= PerformAddVariableInText(textDocument, refOp, crossRef);
                }
            }
            return result;
        }

        /// <summary>
        /// Checks whether node refers to an attribute inside a variable declaration and if the variable is decorated with the specific attribute
        /// and removes the text of the variable name if this is the case.
        /// </summary>
        /// <param name="textDocument"></param>
        /// <param name="node"></param>
        /// <param name="attribute"></param>
        /// <param name="operationResult"></param>
        /// <returns></returns>
        private bool HandleRemoveInAttributeIfPresent(ITextDocument textDocument, ICrossReferenceNode node, string attribute, out bool operationResult)
        {
            // The line is taken from the access position, not from the node position. Spaces are
            // removed before the prefix test, so "{attribute 'pin_presentation_order' := ...}"
            // starts with the attribute text "{attribute'pin_presentation_order". On a match, the
            // node's name is replaced by an empty string, and operationResult tells whether that
            // replacement happened.
            operationResult = false;
            int lineIndex = textDocument.FindLineById(node.AccessInfo.Position.Position);
            string lineText = textDocument.GetLineText(lineIndex);
            if (lineText.Replace(" ", string.Empty).StartsWith(attribute))
            {
                // ignore if the ref. is in an attribute (like pin_presentation_order)
                operationResult = ReplaceText(node.Name, string.Empty, textDocument, node.Position, node.PositionOffset, node.Length);
                return true;
            }
            return false;
        }

        private bool PerformRemoveVariableInText(ITextDocument textDocument, IRefactoringRemoveVariableOperation removeOperation, ICrossReferenceNode node)
        {
            // Only assigning, reading, writing or calling accesses are handled; any other access,
            // such as a pure declaration, returns false with no edit.
            AccessFlag k = node.AccessInfo.Access;
            if (!k.HasFlag(AccessFlag.ASIGN) && !k.HasFlag(AccessFlag.READ) && !k.HasFlag(AccessFlag.WRITE) && !k.HasFlag(AccessFlag.CALL))
                // since everything else cannot been handled or has no effect on a well typed program:
                return false;

            DebugPrintReferencePositions(textDocument, node);

            IPreCompileContext enclosingPrecom;

            // Tries a control statement, then an expression, then the last variable at the access
            // position, and stops at the first hit; enclosingPrecom comes from the successful
            // lookup.
            IExprement enclosingExprement = APEnvironment.LanguageModelMgr.FindExpressionAtSourcePosition(node.AccessInfo.Position, WhatToFind.CONTROLSTATEMENT, out enclosingPrecom);
            if (enclosingExprement == null)
                enclosingExprement = APEnvironment.LanguageModelMgr.FindExpressionAtSourcePosition(node.AccessInfo.Position, WhatToFind.EXPRESSION, out enclosingPrecom);
            if (enclosingExprement == null)
                enclosingExprement = APEnvironment.LanguageModelMgr.FindExpressionAtSourcePosition(node.AccessInfo.Position, WhatToFind.LASTVARIABLE, out enclosingPrecom);

            if (enclosingExprement == null)
            {
                bool inAttrCheckResult;
                // When no expression encloses the reference, a reference inside a
                // pin_presentation_order attribute is still removed from the attribute text.
                if (HandleRemoveInAttributeIfPresent(textDocument, node, "{attribute'pin_presentation_order", out inAttrCheckResult))
                    return inAttrCheckResult;

                // ignore if no enclosing expression can be found (a TextDocument does not have to text, but can contain {...}-blocks, MapObjects, etc.):
                return false;
            }

            // The context must be an IPreCompileContext9 and the signature an ISignature4; any
            // other type makes these casts throw InvalidCastException.
            IPreCompileContext9 precom9 = (IPreCompileContext9)enclosingPrecom;
            ISignature4 signature = (ISignature4)enclosingPrecom.GetSignature(node.AccessInfo.Position.ObjectGuid);
            // Narrows the enclosing statement to the sub-expression at the access position;
            // without one, nothing is edited.
            IExpression subExpression = LmmAnalyzer.FindMatchingSubExpressionForControlStatements(enclosingExprement, node.AccessInfo.Position, signature, precom9);
            if (subExpression == null)
                return false;

            // For a call of the removed variable, a successful replacement ends here. If the text
            // at the node does not match, the sub-expression handling below still runs.
            if (k.HasFlag(AccessFlag.CALL))
            {
                // calls of the removed variable are replaced by a placeholder:
                if (ReplaceText(node.Name, "_REFACTOR_", textDocument, node.Position, node.PositionOffset, node.Length))
                    return true;
            }

            ICallExpression call;
            IAssignmentExpression assignment;
            // Dispatch by the kind of sub-expression: calls and assignments have their own removal
            // rules, and anything else gets a placeholder or a component-access cut.
            if ((call = subExpression as ICallExpression) != null)
                return PerformRemoveVariableInCall(textDocument, removeOperation, node, call, signature, precom9);
            else if ((assignment = subExpression as IAssignmentExpression) != null)
                return PerformRemoveVariableInAssignment(textDocument, removeOperation, node, assignment, signature, precom9, enclosingExprement);
            else
                return PerformRemoveVariableInOrdinaryExpression(textDocument, removeOperation, node, subExpression, signature, precom9);
        }

        private bool PerformRemoveVariableInOrdinaryExpression(ITextDocument textDocument, IRefactoringRemoveVariableOperation removeOperation, ICrossReferenceNode node, IExpression expression, ISignature4 signature, IPreCompileContext9 precom9)
        {
            // Applies only when the right side of a component access is the removed variable. The
            // offset combines the node's line with the in-line offset of the whole access
            // expression, and that expression's full length is removed.
            if (expression is ICompoAccessExpression co && LmmAnalyzer.ExpressionMatchesVariablePosition(co.Right, node.AccessInfo.Position, signature, precom9))
            {
                // this means that the variable is used as part of a CompoAccess expression. 
                // It indicates that the decl part has already been deleted. 
                // Here we remove the .<varname> part only (not the var name itself).

                int line = textDocument.FindLineById(node.Position);
                int offset = textDocument.GetLineStartOffset(line) + co.Position.PositionOffset;

                textDocument.Remove(offset, (int)co.Position.Length);
                return true; // even if the remaining expression may only consist of something like "Instance." anymore... (left work needs to be done manually)
            }
            else
            {
                // The placeholder replaces the variable's original name, and only if that name is
                // really found at the node position.
                return ReplaceText(removeOperation.Variable.OrgName, "_REFACTOR_", textDocument, node);
            }
        }

        /// <summary>
        /// Removes a cross reference from a call expression. Which can be used in a parameter assignment or as condition, which can be one of NOT, TRUE, FALSE, Direct Variable, Variable, FieldOf Expression
        /// </summary>
        /// <param name="textDocument">The text file</param>
        /// <param name="removeOperation">The operation</param>
        /// <param name="node"></param>
        /// <param name="call"></param>
        /// <param name="signature"></param>
        /// <param name="precom9"></param>
        /// <returns></returns>
        private bool PerformRemoveVariableInCall(ITextDocument textDocument, IRefactoringRemoveVariableOperation removeOperation, ICrossReferenceNode node, ICallExpression call, ISignature4 signature, IPreCompileContext9 precom9)
        {
            // A removed variable used as the callee or as the call condition cannot be dropped, so
            // its name is replaced by the placeholder.
            if (call.Callee != null && LmmAnalyzer.ExpressionMatchesVariablePosition(call.Callee, node.AccessInfo.Position, signature, precom9))
            {
                return ReplaceText(removeOperation.Variable.OrgName, "_REFACTOR_", textDocument, node);
            }
            else if (call.Condition != null && LmmAnalyzer.ExpressionMatchesVariablePosition(call.Condition, node.AccessInfo.Position, signature, precom9))
            {
                return ReplaceText(removeOperation.Variable.OrgName, "_REFACTOR_", textDocument, node);
            }

            MinMaxOffsetVisitor h = new MinMaxOffsetVisitor(textDocument, signature, precom9);
            // The parameter assignments come back in text order with their minimum and maximum
            // offsets, so neighbours can be used to find the separators.
            List<AssignmentExpressionWithOffset> inputs = h.OrderParameterExpressions(call);

            // step1: detection of matching parameter expression
            for (int i = 0; i < inputs.Count; i++)
            {
                IAssignmentExpression assignment = inputs[i].Assignment;
                IExpression left = assignment.LValue;
                IExpression right = assignment.RValue;

                bool removeParameter = false;
                string stReplaceWith = null;

                // The variable is the formal parameter on the left, as in "x := expr". The
                // parameter is kept with a placeholder when the right side has side effects or the
                // variable is a constant; otherwise the whole parameter is removed.
                if (LmmAnalyzer.ExpressionMatchesVariablePosition(left, node.AccessInfo.Position, signature, precom9))
                {
                    if (Common.PreCompileUtilities7.ExpressionHasSideEffects(right, signature, precom9) || removeOperation.Variable.HasFlag(VarFlag.Constant))  // if the variable is a constant named variable
                        stReplaceWith = removeOperation.Variable.OrgName;
                    else
                        removeParameter = true;
                }
                else if (LmmAnalyzer.ExpressionMatchesVariablePosition(right, node.AccessInfo.Position, signature, precom9))
                {
                    // An implicit parameter has no formal name. Its right-side text is replaced
                    // when it has side effects or the variable is constant; otherwise the
                    // parameter is removed. A named parameter whose right side is the variable
                    // always gets the placeholder.
                    if (left is INullExpression)
                    {
                        if (Common.PreCompileUtilities7.ExpressionHasSideEffects(right, signature, precom9) || removeOperation.Variable.HasFlag(VarFlag.Constant))
                            stReplaceWith = right.ToString();
                        else
                            removeParameter = true;
                    }
                    else
                    {
                        stReplaceWith = removeOperation.Variable.OrgName;
                    }
                }

                if (stReplaceWith != null)
                {
                    // Only the first parameter that matches is handled; the method returns as soon
                    // as it has acted on it.
                    return ReplaceText(stReplaceWith, "_REFACTOR_", textDocument, node);
                }
                else if (removeParameter)
                {
                    // The search for the closing comma or bracket runs from this parameter's end
                    // up to the next parameter's start, or up to its own end for the last one.
                    // Deletion starts at this parameter's start unless a comma search moves it.
                    int upperOffset = inputs[i].MinOffset;
                    int lowerOffset = i == inputs.Count - 1 ? inputs[i].MaxOffset : inputs[i + 1].MinOffset;


                    int nEnd;
                    bool foundComma;
                    bool bracketFound;
                    LmmAnalyzer.FindCommaOrBracketAfterParameterAssignment(textDocument, inputs[i].MaxOffset, lowerOffset, out nEnd, out foundComma, out bracketFound);
                    
                    int? commaOfs = null;
                    int? commaLen = null;
                   
                    //Set the start position, so a delete will start at the beginning.
                    int nStart = upperOffset;
                    
                    // When a comma follows, the text between the previous parameter's end (or this
                    // parameter's start, for the first one) and this parameter's start is searched
                    // for a comma or bracket. A found token is recorded for removal as well.
                    if (foundComma)
                    {
                        int  previousOffset = i == 0 ? upperOffset : inputs[i - 1].MaxOffset;
                        IToken token;
                        LmmAnalyzer.FindCommaOrBrackedBeforeParameterAssignment(textDocument, previousOffset, inputs[i].MinOffset, bracketFound, out nStart, out token);
                        if (token != null)
                        {
                            commaOfs = previousOffset + token.SourceOffset;
                            commaLen = token.Length;
                        }
                    }

                    // Keeps the end of the removal inside the document.
                    if (nEnd > textDocument.Length - 1)
                    {
                        nEnd = textDocument.Length - 1;
                    }
                    //delete text from nStart until nEnd
                    textDocument.Remove(nStart, nEnd - nStart);

                    // The recorded separator is removed only if it still lies before the last
                    // character. Its length is shortened until it ends inside the document, since
                    // the first Remove has already shortened the text.
                    if (commaOfs.HasValue && commaOfs.Value < textDocument.Length - 1)
                    {
                        while (commaOfs.Value + commaLen.Value >= textDocument.Length)
                            commaLen = commaLen - 1;
                        textDocument.Remove(commaOfs.Value, commaLen.Value);
                    }
                    return true;
                }
            }

            return false;
        }

        private bool PerformRemoveVariableInAssignment(ITextDocument textDocument, IRefactoringRemoveVariableOperation removeOperation, ICrossReferenceNode node, IAssignmentExpression assignment, ISignature4 signature, IPreCompileContext9 precom9, IExprement enclosingExprement)
        {
            bool result = false;

            IExpression left = assignment.LValue;
            IExpression right = assignment.RValue;

            // The assignment target is the removed variable. With side effects on the right, only
            // the name becomes the placeholder, so the right side is still evaluated. Otherwise
            // the whole statement is deleted.
            if (LmmAnalyzer.ExpressionMatchesVariablePosition(left, node.AccessInfo.Position, signature, precom9))
            {
                if (Common.PreCompileUtilities7.ExpressionHasSideEffects(right, signature, precom9))
                    result |= ReplaceText(removeOperation.Variable.OrgName, "_REFACTOR_", textDocument, node);
                else
                {
                    int line = textDocument.FindLineById(enclosingExprement.Position.Position);
                    int lineOffset = textDocument.GetLineStartOffset(line);

                    int offset = lineOffset + enclosingExprement.Position.PositionOffset;

                    // The statement length comes from re-parsing the current text at the
                    // statement's position; the in-line offset comes from the statement's own
                    // position.
                    int length = LmmAnalyzer.ReparseExprementLength(textDocument, enclosingExprement, signature, precom9);
                    bool removalIntoLineStart = LmmAnalyzer.IsLineNoise(textDocument.GetLineText(line).Substring(0, (int)enclosingExprement.Position.PositionOffset));

                    // The remainder is taken from the line on which the statement ends, so a
                    // statement over several lines is measured to its true end.
                    int lineEnd = textDocument.FindLineByOffset(offset + length);
                    int lineStartEnd = textDocument.GetLineStartOffset(lineEnd);

                    string sRemainder = textDocument.GetLineText(lineEnd).Substring((offset + length) - lineStartEnd);
                    bool removalIntoLineEnd = LmmAnalyzer.IsLineNoise(sRemainder);

                    // Example: a statement at in-line offset 4 with length 7. If IsLineNoise
                    // accepts the 4 leading characters, removal starts at the line start with
                    // length 11. If the rest of the end line is also noise, its length is added,
                    // and one more character is removed when the document continues, taking the
                    // line ending along.
                    if (removalIntoLineStart)
                    {
                        // consider ";" in the beginning of the line, which has to be deleted since the assignment
                        offset = lineOffset;
                        length += enclosingExprement.Position.PositionOffset;
                    }
                    if (removalIntoLineEnd)
                    {
                        // consider line ending:
                        length += sRemainder.Length;
                    }
                    if (removalIntoLineStart && removalIntoLineEnd && textDocument.Length > offset + length)
                    {                        
                        length++;
                    }

                    textDocument.Remove(offset, length);
                    return true;
                }
            }

            // A removed variable read on the right side is replaced by the placeholder; this also
            // runs when the left side matched but had side effects.
            if (LmmAnalyzer.ExpressionMatchesVariablePosition(right, node.AccessInfo.Position, signature, precom9))
            {
                result |= ReplaceText(removeOperation.Variable.OrgName, "_REFACTOR_", textDocument, node);
            }

            return result;
        }

        private bool PerformAddVariableInText(ITextDocument textDocument, IRefactoringAddVariableOperation addOperation, ICrossReferenceNode node)
        {
            DebugPrintReferencePositions(textDocument, node);

            // Only call accesses can take a new parameter; any other access leaves the text
            // unchanged.
            if (!node.AccessInfo.Access.HasFlag(AccessFlag.CALL))
                return false;

            IPreCompileContext precom;
            // Without a call expression at the access position, nothing is inserted.
            ICallExpression call = APEnvironment.LanguageModelMgr.FindExpressionAtSourcePosition(node.AccessInfo.Position, WhatToFind.CALLEXPRESSION, out precom) as ICallExpression;
            if (call == null)
                return false;

            IPreCompileContext9 precom9 = (IPreCompileContext9)precom;
            ISignature4 signature = (ISignature4)precom.GetSignature(node.AccessInfo.Position.ObjectGuid);

            Trace.WriteLine("------------------------------");
            Trace.WriteLine("Original Call: " + call);
            Trace.WriteLine("------------------------------");

            // A call with no input or output assignments goes straight to insertion into its empty
            // parentheses.
            if ((call.InputAssigns != null && call.InputAssigns.Length > 0) || (call.OutputAssigns != null && call.OutputAssigns.Length > 0))
            {
                IScanner scan = APEnvironment.LanguageModelMgr.CreateScanner("", true, true, true, true);
                string stSnippet = APEnvironment.STSnippetProvider.GetLanguageModelSnippet(textDocument, scan);

                scan.Initialize(stSnippet);
                scan.IncludeComments = scan.IncludePragmas = true;
                scan.IncludeWhitespaces = scan.IncludeEndOfLines = false;
                IParser3 pars = (IParser3)APEnvironment.LanguageModelMgr.CreateParser(scan);

                ISequenceStatement statement = pars.ParseStatement();
                ICallExpression reparsedCall = LmmAnalyzer.FindCallExpressionInStatement(signature, precom9, statement, call);

                MinMaxOffsetVisitor h = new MinMaxOffsetVisitor(textDocument, signature, precom9);

                bool hasInputParameters = reparsedCall.InputAssigns != null && reparsedCall.InputAssigns.Length > 0;
                bool hasOutputParameters = reparsedCall.OutputAssigns != null && reparsedCall.OutputAssigns.Length > 0;

                // If the re-parsed call has no parameters even though the original had some,
                // insertion falls through to the empty-parentheses path.
                bool useParameterList = hasInputParameters || hasOutputParameters;

                IVariable[] newParameterList = addOperation.Signature.All;
                bool useSignature = newParameterList != null && newParameterList.Length > 0;

                if (useParameterList)
                {
                    // input or output list contains anything

                    List<AssignmentExpressionWithOffset> inputs = h.OrderParameterExpressions(reparsedCall);
                    bool isMultiline = CheckMultiLine(reparsedCall);

                    if (useSignature)
                    {
                        // create a reverse lookup of the various input parameters
                        Dictionary<string, AssignmentExpressionWithOffset> parametersByName = new Dictionary<string, AssignmentExpressionWithOffset>(StringComparer.OrdinalIgnoreCase);
                        // Case-insensitive lookup of existing parameters by name. Assign-kind
                        // entries are keyed by their right-side text, others by their left side; a
                        // later entry with the same text overwrites an earlier one.
                        foreach (AssignmentExpressionWithOffset ax in inputs)
                        {
                            if (ax.Assignment.KindOf == Operator.Assign)
                                parametersByName[ax.Assignment.RValue.ToString()] = ax; // ax.Assignment.LValue is for instance OUT-assignments not an IVariableExpression!
                            else
                                parametersByName[ax.Assignment.LValue.ToString()] = ax;
                        }

                        // Searches backwards from the parameter just before the new one. Example:
                        // signature a, b, c, d, a new parameter at position 3, and a call "a := 1,
                        // c := 2". The search checks c first and finds it, so the new parameter
                        // goes after "c := 2".
                        for (int p2 = addOperation.VariablePosition - 1; p2 >= 0; p2--) // iterate through variables which are before <<newParam>> backwards
                        {
                            IVariable vx = newParameterList[p2];

                            AssignmentExpressionWithOffset pexpr;
                            if (parametersByName.TryGetValue(vx.Name, out pexpr))
                            {
                                return PerformAddCallParameterAfterOtherParameter(textDocument, addOperation, pexpr, isMultiline);
                            }
                        }
                    }

                    // When no earlier signature parameter appears in the call, or the signature is
                    // empty, the new parameter is appended after the last existing one.
                    AssignmentExpressionWithOffset lastParameter = inputs[inputs.Count - 1];
                    return PerformAddCallParameterAfterOtherParameter(textDocument, addOperation, lastParameter, isMultiline);
                }
            }

            return PerformAddCallParameterIntoEmptyBraces(textDocument, addOperation, call, signature, precom9);
        }

        /// <summary>
        /// Reports a multi-line call when any assignment, left side or right side has a position
        /// line id other than the first one seen; null positions are ignored.
        /// </summary>
        private static bool CheckMultiLine(ICallExpression call)
        {
            long? expectedFirstId = null;

            foreach (IAssignmentExpression assignment in call.InputAssigns.ConcatNullable(call.OutputAssigns))
            {
                if (CheckMultiLinePosition(assignment.Position, ref expectedFirstId))
                    return true;

                IExpression lvalue = assignment.LValue;
                if (lvalue != null && CheckMultiLinePosition(lvalue.Position, ref expectedFirstId))
                    return true;

                IExpression rvalue = assignment.RValue;
                if (rvalue != null && CheckMultiLinePosition(rvalue.Position, ref expectedFirstId))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Records the first line id and then reports true on the first id that differs from it.
        /// </summary>
        private static bool CheckMultiLinePosition(ISourcePosition position, ref long? firstId)
        {
            if (position == null)
                return false;

            long nPosition = position.Position;
            if (firstId.HasValue)
            {
                if (firstId.Value != nPosition)
                    return true;
            }
            else
            {
                firstId = nPosition;
            }
            return false;
        }

        private static bool PerformAddCallParameterIntoEmptyBraces(ITextDocument textDocument, IRefactoringAddVariableOperation addOperation, ICallExpression call, ISignature4 signature, IPreCompileContext9 precom9)
        {
            // Collects the largest offset of the callee and condition, so the search for the
            // opening parenthesis starts after them.
            MinMaxOffsetVisitor v = new MinMaxOffsetVisitor(textDocument, signature, precom9);
            v.RegisterWithTraversal(call.Callee);
            v.RegisterWithTraversal(call.Condition);

            int maxOffs = v.MaxOffset;
            // The search bound is the end of the call expression on its line: line start plus
            // in-line offset plus length. The compiler version check widens it by 2.
            int line = textDocument.GetLineStartOffset(textDocument.FindLineById(call.Position.Position)) + call.Position.PositionOffset + call.Position.Length;
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 12, 0))
                line += 2;

            int nOpeningParens = LmmAnalyzer.FindOpeningParenthesesOfCall(textDocument, maxOffs, line);
            // Inserts the parameter declaration at the offset returned by the parenthesis search.
            textDocument.Insert(nOpeningParens, addOperation.ParameterAssignmentDeclaration);

            return true;
        }

        private static bool PerformAddCallParameterAfterOtherParameter(ITextDocument textDocument, IRefactoringAddVariableOperation addOperation, AssignmentExpressionWithOffset parameter, bool bMultiLine)
        {
            // Inserts directly after the anchor parameter's last offset. Example: in "F(a := 1)"
            // with the declaration "b := 2", the text ", b := 2" goes after "1", giving "F(a := 1,
            // b := 2)".
            int maxOffs = parameter.MaxOffset;

            int line = textDocument.FindLineByOffset(maxOffs);
            int lineOffs = textDocument.GetLineStartOffset(line);
            // For a multi-line call, the text from the line start to the anchor's end is kept. It
            // is used only if it is whitespace, as indentation after the comma and line break.
            string stDummy = bMultiLine ? textDocument.GetText(lineOffs, maxOffs - lineOffs) : "";

            string stLine = addOperation.ParameterAssignmentDeclaration;

            StringBuilder stInserter = new StringBuilder(stDummy.Length + stLine.Length + 2);

            if (bMultiLine)
                stInserter.Append(",\n");
            else
                stInserter.Append(", ");

            if (stDummy.Length > 0 && string.IsNullOrWhiteSpace(stDummy))
            {
                stInserter.Append(stDummy);
            }

            stInserter.Append(stLine);

            textDocument.Insert(maxOffs, stInserter.ToString());
            return true;
        }

        private void DebugPrintReferencePositions(ITextDocument textDocument, ICrossReferenceNode node)
        {
            // Runs only with a debugger attached, so normal runs pay nothing for it.
            if (!Debugger.IsAttached)
                return;

            try
            {
                // for debugging purposes:
                long pos = node.Position;
                short offs = node.PositionOffset;
                short len = node.Length;

                int zero = 0;
                // With length zero and no word mode, GetContentString returns the node's whole
                // line, which is printed with tabs shown as '?'.
                string stSnippet = GetContentString(textDocument, ref pos, ref zero, false);

                Trace.WriteLine(string.Format("{0} - {1} - {2} :", node.AccessInfo, node.AccessText, node.AddressText));
                Trace.WriteLine(stSnippet.Replace('\t', '?'));

                // Builds a marker line: spaces up to the node's offset, then one '^' per character
                // of the node, or a single '!' for a zero-length node.
                StringBuilder sb = new StringBuilder(offs + len + 1);
                for (int i = 0; i < offs; i++)
                    sb.Append(' ');

                if (len != 0)
                    for (int i = 0; i < len; i++)
                        sb.Append('^');
                else
                    sb.Append('!');
                Trace.WriteLine(sb.ToString());

                IPreCompileContext precom;
                // Prints the text of the last variable expression at the access position, taken
                // from the document when it has a position and otherwise from its ToString.
                IExprement x = APEnvironment.LanguageModelMgr.FindExpressionAtSourcePosition(node.AccessInfo.Position, WhatToFind.LASTVARIABLE, out precom);

                if (x != null)
                {
                    string stX = null;
                    if (x.Position != null)
                    {
                        long pos2 = x.Position.PositionCombination;
                        int len2 = x.Position.Length;

                        stX = GetContentString(textDocument, ref pos2, ref len2, false);
                    }
                    if (stX == null)
                        stX = x.ToString();

                    foreach (string stExprLine in stX.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
                        Trace.WriteLine("| " + stExprLine);

                }
                else
                {
                    Trace.WriteLine("! No exprement found at position!");
                }

                Trace.WriteLine("");
            }
            catch (Exception e)
            {
                // Any failure in the debug output is traced and swallowed, so it never stops the
                // refactoring.
                Trace.WriteLine("Problems during debug output:");
                Trace.WriteLine(e);
            }
        }
        #endregion

        public bool SupportsStandardOperationForText(Type operation)
        {
            // True for the eight operation families that PerformStandardOperationForTextDocument
            // dispatches, including any type assignable to one of them.
            return typeof(IRefactoringRenameVariableOperation).IsAssignableFrom(operation)
                || typeof(IRefactoringRenamePropertyOperation).IsAssignableFrom(operation)
                || typeof(IRefactoringRenameTransitionOperation).IsAssignableFrom(operation)
                || typeof(IRefactoringRenameSignatureOperation).IsAssignableFrom(operation)
                || typeof(IRefactoringRenameLanguageModelProvidingObjectOperation).IsAssignableFrom(operation)
                || typeof(IRefactoringReorderVariablesOperation2).IsAssignableFrom(operation)
                || typeof(IRefactoringAddVariableOperation).IsAssignableFrom(operation)
                || typeof(IRefactoringRemoveVariableOperation).IsAssignableFrom(operation);
        }

        public bool PerformStandardOperationForTextDocument(RefactoringExecutionPerformerEventArgs refactoringEvent, ICrossRefCollection crossReferences, Guid objectGuid, ITextDocument textDocument)
        {
            // Dispatch order is rename, remove variable, add variable, reorder; each node is
            // handled by the first family its operation implements.
            bool modified = false;

            foreach (ICrossReferenceNode node in crossReferences)
            {
                IRefactoringOperation refOp = crossReferences[node];

                IRefactoringRenameOperation rename = refOp as IRefactoringRenameOperation;
                if (rename != null)
                {
                    modified |= PerformRenameInText(objectGuid, textDocument, rename, node);
                    continue;
                }

                IRefactoringRemoveVariableOperation remVar = refOp as IRefactoringRemoveVariableOperation;
                if (remVar != null)
                {
                    modified |= PerformRemoveVariableInText(textDocument, remVar, node);
                    continue;
                }

                IRefactoringAddVariableOperation addVar = refOp as IRefactoringAddVariableOperation;
                if (addVar != null)
                {
                    modified |= PerformAddVariableInText(textDocument, addVar, node);
                    continue;
                }

                IRefactoringReorderVariablesOperation2 reorder = refOp as IRefactoringReorderVariablesOperation2;

                if (reorder != null)
                {
                    modified |= PerformReorderVariableInText(textDocument, reorder, node);
                    continue;
                }

                // Any other operation throws, after the nodes before it have already changed the
                // document.
                throw new NotImplementedException(refOp.GetType().AssemblyQualifiedName);
            }

            return modified;
        }


        public bool PerformStandardOperationForTextSnippets(RefactoringExecutionPerformerEventArgs refactoringEvent, ICrossRefCollection crossReferences, Guid objectGuid, IList<KeyValuePair<long, string>> textSnippets, out IList<bool> modifiedSnippets)
        {
            // Builds one line per snippet, each given the snippet's key as its line id, so results
            // can be read back by key after the edits.
            ITextDocument2 doc = APEnvironment.CreateTextDocument();

            foreach (KeyValuePair<long, string> kvp in textSnippets)
            {
                string currentText = kvp.Value.TrimEnd('\r', '\n');
                // Find unused id, but try not changing used ones:
                FreeIdGenerator unused = new FreeIdGenerator(textSnippets);
                doc.SetUniqueIdGenerator(unused);

                // Each snippet must be a single line after trailing CR/LF are trimmed; an inner
                // line break throws InvalidOperationException.
                if (currentText.Contains('\r') || currentText.Contains('\n'))
                    throw new InvalidOperationException(string.Format("Linebreaks within snippet '{0}' @ {1}", kvp.Value, kvp.Key));
                doc.Insert(doc.Length, currentText);
                doc.SetLineId(doc.LineCount - 1, kvp.Key);
                doc.Insert(doc.Length, "\n");
            }


            // When nothing changed, modifiedSnippets is null and textSnippets is left as it was.
            bool result = this.PerformStandardOperationForTextDocument(refactoringEvent, crossReferences, objectGuid, doc);

            if (result)
            {
                modifiedSnippets = new LList<bool>(textSnippets.Count);

                for (int i = 0; i < textSnippets.Count; i++)
                {
                    // Reads each line back by its original key. A changed snippet is written back
                    // in place under the same key, and its flag is set. Example: snippets (7, "a
                    // := b") and (9, "c := d") after renaming b to x become (7, "a := x") with
                    // flags true, false.
                    long postId = textSnippets[i].Key;
                    string currentText = GetLineById(doc, postId).TrimEnd('\r', '\n');

                    if (currentText != textSnippets[i].Value)
                    {
                        textSnippets[i] = new KeyValuePair<long, string>(postId, currentText);
                        modifiedSnippets.Add(true);
                    }
                    else
                        modifiedSnippets.Add(false);
                }
            }
            else
                modifiedSnippets = null;

            return result;
        }

        public bool PerformStandardOperationForTextSnippet(RefactoringExecutionPerformerEventArgs refactoringEvent, ICrossRefCollection crossReferences, Guid objectGuid, long position, ref string textSnippet)
        {
            // Wraps the snippet in its own document; the snippet string is replaced only when the
            // operations report a change.
            STSnippetTextDocument txtDoc = new STSnippetTextDocument(textSnippet);

            bool result = this.PerformStandardOperationForTextDocument(refactoringEvent, crossReferences, objectGuid, txtDoc);
            if (result)
                textSnippet = txtDoc.Text;
            return result;
        }

        public ITextDocument CreateTextDocument(IEnumerable<KeyValuePair<long, string>> linePairs)
        {
            ITextDocument2 result = APEnvironment.CreateTextDocument();

            foreach (KeyValuePair<long, string> p in linePairs)
            {
                // Each pair adds an empty line with the pair's id, and the text goes one character
                // before the document end, which places it on that new line.
                result.AppendEmptyLine(p.Key);
                result.Insert(result.Length - 1, p.Value.TrimEnd('\r', '\n'));
            }

            return result;
        }
        public ITextDocument CreateTextDocument(long positionId, string stText)
        {
            ITextDocument2 result = APEnvironment.CreateTextDocument();

            // Single-line form of the document built from line pairs, with the given id on its
            // only line.
            result.AppendEmptyLine(positionId);
            result.Insert(result.Length - 1, stText.TrimEnd('\r', '\n'));

            return result;
        }

        public string GetLineById(ITextDocument textDocument, long positionId)
        {
            // Resolves the line index from the id and returns that line's text.
            int nLine = textDocument.FindLineById(positionId);
            return textDocument.GetLineText(nLine);
        }

        public LineNumberMapper Combine(LineNumberMapper first, LineNumberMapper second)
        {
            // A FakeLineNumberMapper argument is dropped in favour of the other. Otherwise the
            // first mapper is asked, and -1 passes the position to the second. Example: first(42)
            // = -1 and second(42) = 17 give 17.
            if (first == FakeLineNumberMapper)
                return second;
            else if (second == FakeLineNumberMapper)
                return first;
            else
                return position =>
                {
                    int result = first(position);
                    if (result == -1)
                        result = second(position);
                    return result;
                };
        }

        public LineNumberMapper Combine(params LineNumberMapper[] mappers)
        {
            // Forwards the array to the generic Combine.
            return Combine<LineNumberMapper[]>(mappers);
        }

        public LineNumberMapper Combine<T>(T mappers) where T : IEnumerable<LineNumberMapper>
        {
            // The sequence is enumerated anew on each call of the returned mapper. The first
            // result other than -1 wins; an empty sequence or all -1 results give -1.
            return position =>
            {
                foreach (var singleMapping in mappers)
                {
                    var mapped = singleMapping(position);

                    if (mapped != -1)
                        return mapped;
                }
                return -1;
            };
        }

        public LineNumberMapper FakeLineNumberMapper
        {
            // Maps every position to 0 and never to -1, so in the generic Combine it ends the
            // search wherever it stands.
            get { return _ => 0; }
        }

        public LineNumberMapper FindLineNumberMapper(IMetaObject mo, out ISupportExternalLineNumberMapping supporter)
        {
            // Delegates the mapper lookup for a meta object to Common; supporter is set by that
            // lookup.
            return Common.FindLineNumberMapper(mo, out supporter);
        }

        public LineNumberMapper FindLineNumberMapper(IMetaObject mo, IEmbeddedObject embeddedObject, out ISupportEmbeddedExternalLineNumberMapping supporter)
        {
            // Embedded-object variant of the mapper lookup, also delegated to Common.
            return Common.FindLineNumberMapper(mo, embeddedObject, out supporter);
        }

        /// <summary>
        /// Performs reordering of input parameter lists. Also works in textual snippets, for instance in CFC XMLs.
        /// </summary>
        /// <param name="textDocument"></param>
        /// <param name="reorderOperation"></param>
        /// <param name="node"></param>
        /// <returns></returns>
        private bool PerformReorderVariableInText(ITextDocument textDocument, IRefactoringReorderVariablesOperation2 reorderOperation, ICrossReferenceNode node)
        {
            // DECL is tested first, so a node flagged with both DECL and CALL is treated as a
            // declaration. A write access only prints a debug message and returns false.
            AccessFlag accessFlags = node.AccessInfo.Access;

            // Since IRefactoringReorderVariablesOperation-derivations makes only sense for function-like-POUs (at least for the moment)
            // AccessFlag.DECL for the signature declaration place and AccessFlag.CALL for any other SCs item seems to be appropriate:

            if (accessFlags.HasFlag(AccessFlag.DECL))
                // variable declaration
                return PerformReorderVariableInDeclarationPart(textDocument, reorderOperation, node);
            else if (accessFlags.HasFlag(AccessFlag.CALL))
                // track variable usages, only considering the function call itself (since it what needs to be reordered)
                return PerformReorderVariableInImplementationPart(textDocument, reorderOperation, node);
            else
            {
                if (accessFlags.HasFlag(AccessFlag.WRITE))
                    Debug.WriteLine("   --> Writing to arguments of POUs is not allowed in textual languages!");
                return false;
            }
        }

        /// <summary>
        /// Reorders parameter assignments within a unique POU call expression because of variables being reordered.
        /// </summary>
        private bool PerformReorderVariableInImplementationPart(ITextDocument textDocument, IRefactoringReorderVariablesOperation2 reorderOperation, ICrossReferenceNode node)
        {
            AccessFlag accessFlags = node.AccessInfo.Access;

            // Callers reach this only for call accesses; the assertion checks that.
            Trace.Assert(accessFlags.HasFlag(AccessFlag.CALL));
            DebugPrintReferencePositions(textDocument, node);

            IPreCompileContext precom;
            // Without a call expression at the access position, or without a call sub-expression,
            // nothing is reordered.
            IExprement enclosingExpression = APEnvironment.LanguageModelMgr.FindExpressionAtSourcePosition(node.AccessInfo.Position, WhatToFind.CALLEXPRESSION,
                            out precom);
            if (enclosingExpression == null)
                return false;

            IPreCompileContext9 precom9 = (IPreCompileContext9)precom;
            ISignature4 signature = (ISignature4)precom.GetSignature(node.AccessInfo.Position.ObjectGuid);

            // (1) determine final substring in Document
            ICallExpression code = LmmAnalyzer.FindMatchingSubExpressionForControlStatements(enclosingExpression, node.AccessInfo.Position, signature, precom9) as ICallExpression;

            if (code == null)
                // only CallExpression-instances are to be handled
                return false;

            MinMaxOffsetVisitor h = new MinMaxOffsetVisitor(textDocument, signature, precom9);
            // Parameter assignments come back in text order with their offsets; a call without
            // parameters returns false.
            List<AssignmentExpressionWithOffset> exprs = h.OrderParameterExpressions(code);

            if (exprs.Count == 0)
                return false;    // nothing to do here, since no parameters are present

            // (2) find substring for each assignment and execute transformation
            SnippetExtender extender = new SnippetExtender(textDocument.Text);
            IVariable[] inputparams = reorderOperation.Signature.AllInputs;
            IVariable[] refactoredList = new IVariable[exprs.Count];

            for (int i = 0; i < exprs.Count; i++)
            {
                var entry = exprs[i].Assignment;

                IVariable v;
                // An implicit parameter is matched to the input at the same index, and one beyond
                // the inputs maps to null and is not moved. Assign-kind entries are matched by
                // their right-side text and others by their left side, both looked up in the
                // signature.
                if (entry.LValue is INullExpression)
                {
                    // Parameter assignment is implicit, thus it hasn't any name at all, -> not rename able (position is insignificant):
                    if (i < inputparams.Length)
                    {
                        v = inputparams[i];
                    }
                    else
                    {
                        v = null;
                        // refactoring not affected: This can (only!) happen for V3.5.8.20-, if the POU has TOOMANYARGS, since the TooManyArguments error will always swallow all implicit assignments!
                    }
                }
                else if (entry.KindOf == Operator.Assign)
                {
                    string stLeft = entry.RValue.ToString();
                    v = reorderOperation.Signature[stLeft];
                }
                else
                {
                    string stRight = entry.LValue.ToString();
                    v = reorderOperation.Signature[stRight];
                }

                refactoredList[i] = v;
            }

            // Slot i receives the i-th parameter present in the call, in the new order. Example:
            // "F(a := 1, b := 2, c := 3)" with new order c, a, b maps slot 0 to c, slot 1 to a and
            // slot 2 to b, so all three slots change.
            ICollection<IVariable> vars = new HashSet<IVariable>(refactoredList.OfType<IVariable>());
            IVariable[] rearrangeCoupling = new IVariable[exprs.Count]; // may contain null for not rearranged parameters
            Dictionary<IVariable, Tuple<string, int, bool>> displacements = new Dictionary<IVariable, Tuple<string, int, bool>>(exprs.Count);

            IEnumerator<IVariable> newOrder = reorderOperation.NewOrder.Where(vars.Contains).GetEnumerator();
            Tuple<int, int, bool>[] parameterExtents = new Tuple<int, int, bool>[exprs.Count];
            for (int i = 0; i < refactoredList.Length; i++)
            {
                var formalParameter = refactoredList[i];
                if (formalParameter != null)
                {
                    Trace.Assert(newOrder.MoveNext(), "new order enumerator cut short!");
                    var newAssignmentParameter = newOrder.Current;
                    // Slots whose parameter stays in place keep their text. For a moved parameter,
                    // its current text with context is stored under that parameter, and the slot's
                    // extent is stored under the slot index.
                    if (!ReferenceEquals(newAssignmentParameter, formalParameter))
                    {
                        rearrangeCoupling[i] = newAssignmentParameter;
                        AssignmentExpressionWithOffset offs = exprs[i];

                        int lowerOffset, upperOffset, upperLength;
                        bool newLineBefore = false;
                        int commaPos;
                        bool needsComma;
                        extender.ExtendCallWithContext(offs.MinOffset, offs.Length, out lowerOffset, out upperOffset, out upperLength, out commaPos, out  needsComma, out newLineBefore);
                        string snippetTrimmed = textDocument.GetText(lowerOffset, upperLength);

                        // When the extender reports a line break before the parameter, a carriage
                        // return is appended to its saved text.
                        if (newLineBefore)
                            snippetTrimmed += "\r";

                        displacements.Add(formalParameter, Tuple.Create(snippetTrimmed, commaPos - lowerOffset, needsComma));
                        parameterExtents[i] = Tuple.Create(lowerOffset, upperLength, needsComma);
                    }
                }
            }

            // Every parameter in the filtered new order must have been taken by a slot.
            Trace.Assert(!newOrder.MoveNext());

            if (displacements.Count == 0)
                return false;   // nothing to do within this changed snippet
            // Rewrites slots from the last to the first, so the offsets of earlier slots stay
            // valid. Each slot's text is replaced by the saved text of its new parameter, with the
            // comma adapted to the slot.
            for (int i = rearrangeCoupling.Length - 1; i >= 0; i--)
            {
                var newVariable = rearrangeCoupling[i];
                if (newVariable != null)
                {
                    var extent = parameterExtents[i];
                    textDocument.Remove(extent.Item1, extent.Item2);
                    var dispText = displacements[newVariable];

                    string snippet = CutOrAddCommaIfNecessary(dispText.Item1, dispText.Item2, dispText.Item3, extent.Item3);

                    textDocument.Insert(extent.Item1, snippet);
                }
            }

            return true;
        }

        /// <summary>
        /// Adapts a moved parameter's text to the comma needs of its new slot. Example: "a := 1,"
        /// with the comma at 6 becomes "a := 1" when no comma is needed. "c := 3" with position 6
        /// becomes "c := 3," when one is needed.
        /// </summary>
        private static string CutOrAddCommaIfNecessary(string snippet, int commapos, bool hascomma, bool needscomma)
        {
            if (hascomma == needscomma)
                return snippet;
            else
            {
                if (hascomma)
                    return snippet.Substring(0, commapos) + snippet.Substring(commapos + 1);
                else
                {
                    Trace.Assert(needscomma);
                    return snippet.Substring(0, commapos) + "," + snippet.Substring(commapos);
                }
            }
            
        }

        #region Reordering of Declaration Part

        private bool PerformReorderVariableInDeclarationPart(ITextDocument textDocument, IRefactoringReorderVariablesOperation2 reorderOperation, ICrossReferenceNode node)
        {
            IScanner scan = APEnvironment.LanguageModelMgr.CreateScanner("", true, true, true, true);
            string stSnippet = APEnvironment.STSnippetProvider.GetLanguageModelSnippet(textDocument, scan);

            scan.Initialize(stSnippet);
            scan.IncludeComments = scan.IncludePragmas = true;
            scan.IncludeWhitespaces = scan.IncludeEndOfLines = false;
            IParser3 pars = (IParser3)APEnvironment.LanguageModelMgr.CreateParser(scan);

            // For declaration statements, no compile context or reference mode is needed, since no identifiers can be resolved there:

            IStatement declStatement = pars.ParseVariableDeclarationList();
            SnippetExtender extender = new SnippetExtender(textDocument.Text);

            // (1) determine final substring in Document
            IPOUDeclarationStatement x = declStatement as IPOUDeclarationStatement;

            // When the parse yields a sequence, the first POU declaration statement inside it is
            // used instead.
            if (x == null && declStatement is ISequenceStatement stat)
            {
                // used for <VarDeclList> inside ST snippets:
                x = stat.Statements?.OfType<IPOUDeclarationStatement>()?.FirstOrDefault();
            }

            IPreCompileContext9 precom9 = (IPreCompileContext9)APEnvironment.LanguageModelMgr.GetPrecompileContextOfSignature(reorderOperation.Signature);

            // Without a POU declaration statement, nothing is reordered.
            if (x == null)
            {
                // no declaration found
                return false;
            }

            Dictionary<string, IVariableDeclarationStatement> decl = new Dictionary<string, IVariableDeclarationStatement>(StringComparer.OrdinalIgnoreCase);
            Dictionary<string, string> declstr = new Dictionary<string, string>(decl.Count, StringComparer.OrdinalIgnoreCase);
            Dictionary<string, int> locations = new Dictionary<string, int>(decl.Count, StringComparer.OrdinalIgnoreCase);
            List<string> order = new List<string>(reorderOperation.NewOrder.Count);

            Dictionary<IVariableDeclarationStatement, Tuple<int, int>> schnippsAndPositions = new Dictionary<IVariableDeclarationStatement, Tuple<int, int>>();
            // get declarations indexed by variable name, do not use scd.AllVariables!
            string retain = null, persis = null, constant = null;
            // Only declaration lists flagged Retain, Persistent or Constant are collected. Each
            // declaration statement is recorded with its extended text extent, and each name is
            // mapped to its statement, its text snippet and its insertion offset.
            foreach (IVariableDeclarationListStatement ddecl in x.DeclarationLists)
            {
                if (ddecl.Declarations != null && ddecl.Declarations.Length > 0)
                {
                    if (ddecl.Flags.HasFlag(VarFlag.Retain) || ddecl.Flags.HasFlag(VarFlag.Persistent) || ddecl.Flags.HasFlag(VarFlag.Constant))
                    {
                        foreach (IVariableDeclarationStatement ds in ddecl.Declarations)
                        {
                            if (ds.VariableNames != null && ds.VariableNames.Length > 0)
                            {
                                List<IVariableExpression> xd = ds.VariableNames.OfType<IVariableExpression>().ToList();
                                int count = xd.Count;
                                if (count > 0)
                                {
                                    long pos = ds.Position.Position;
                                    short posoffs = ds.Position.Length;

                                    int local = textDocument.FindLineById(pos);
                                    int line = textDocument.GetLineStartOffset(local) + ds.Position.PositionOffset; // first TextPosition with linenumber, relative to LineOffset

                                    int lowerOffset, upperOffset, length;
                                    bool newLineBefore = false;

                                    // The extender widens the statement's span with surrounding
                                    // context; the saved snippet is the document text over that
                                    // span.
                                    extender.ExtendDeclarationWithContext(line, posoffs, out lowerOffset, out upperOffset, out length, ref newLineBefore);
                                    string snippetTrimmed = textDocument.GetText(lowerOffset, length);

                                    if (newLineBefore)
                                        snippetTrimmed += "\r";

                                    schnippsAndPositions.Add(ds, Tuple.Create(lowerOffset, length));

                                    IVariableExpression xd0 = xd[0];
                                    if (count == 1)
                                    {
                                        decl.Add(xd0.Name, ds);

                                        declstr.Add(xd0.Name, snippetTrimmed);

                                        locations.Add(xd0.Name, lowerOffset);
                                        order.Add(xd0.Name);
                                    }
                                    else
                                    {
                                        // separate declared variables into new declaration lists, if neccessary:
                                        MinMaxOffsetVisitor minmaxo = new MinMaxOffsetVisitor(textDocument, (ISignature4)reorderOperation.Signature, precom9);
                                        foreach (IVariableExpression v in xd)
                                        {
                                            minmaxo.visit(v, default(AccessFlag), null);
                                        }

                                        int localstart = minmaxo.MinOffset;
                                        // A statement declaring several names stays whole when its
                                        // names follow one another in the new order; its single
                                        // snippet is stored under the first name.
                                        if (VariablesAreInContinousSubsequence(xd, reorderOperation))
                                        {
                                            foreach (IVariableExpression v in xd)
                                            {
                                                decl.Add(v.Name, ds);
                                                order.Add(v.Name);
                                            }

                                            declstr.Add(xd0.Name, snippetTrimmed);

                                            locations.Add(xd0.Name, lowerOffset);
                                        }
                                        else
                                        {
                                            int localend = minmaxo.Length;

                                            // Otherwise one copy per name is built, with the name
                                            // list swapped for that name. Example: "    a, b :
                                            // INT;" with the names spanning 4 characters from
                                            // offset 4 gives a prefix of 4 and a suffix from
                                            // offset 8. This yields "    a : INT;" and "    b :
                                            // INT;".
                                            int preflen = localstart - lowerOffset;
                                            int sufflen = preflen + localend;
                                            int suffprim = snippetTrimmed.Length - sufflen;

                                            foreach (IVariableExpression v in xd)
                                            {
                                                decl.Add(v.Name, ds);

                                                locations.Add(v.Name, lowerOffset);
                                                order.Add(v.Name);

                                                StringBuilder x8 = new StringBuilder(snippetTrimmed.Length);

                                                x8.Append(snippetTrimmed, 0, preflen);
                                                x8.Append(v.Name);
                                                x8.Append(snippetTrimmed, sufflen, suffprim);

                                                declstr.Add(v.Name, x8.ToString());
                                            }
                                        }


                                    }

                                    // Keeps the first name of the first statement in each flag's
                                    // list as the anchor where all snippets with that flag are
                                    // re-inserted.
                                    if (retain == null && ddecl.Flags.HasFlag(VarFlag.Retain))
                                        retain = xd0.Name;
                                    else if (persis == null && ddecl.Flags.HasFlag(VarFlag.Persistent))
                                        persis = xd0.Name;
                                    else if (constant == null && ddecl.Flags.HasFlag(VarFlag.Constant))
                                        constant = xd0.Name;
                                }
                            }
                        }
                    }
                }
            }

            List<IVariable> rord = reorderOperation.NewOrder.ToList();
            rord.Reverse();

            // Names are processed from the last to the first. Each declaration statement's span is
            // removed once, the first time one of its names is met.
            order.Reverse();
            foreach (string v in order)
            {
                IVariableDeclarationStatement sd = decl[v];

                Tuple<int, int> kvp;
                if (schnippsAndPositions.TryGetValue(sd, out kvp))
                {
                    textDocument.Remove(kvp.Item1, kvp.Item2);
                    schnippsAndPositions.Remove(sd);
                }

                VarFlag flags = default(VarFlag);
                if (StringComparer.OrdinalIgnoreCase.Equals(v, retain))
                    flags = VarFlag.Retain;
                else if (StringComparer.OrdinalIgnoreCase.Equals(v, persis))
                    flags = VarFlag.Persistent;
                else if (StringComparer.OrdinalIgnoreCase.Equals(v, constant))
                    flags = VarFlag.Constant;

                // At an anchor, the snippets of every variable with that flag are inserted at the
                // same offset in reverse new order. Example: new order c, a, b inserts b, then a
                // before it, then c, so the text reads c, a, b.
                if (flags != default(VarFlag))
                {
                    int loco = locations[v];
                    foreach (IVariable v2 in rord)
                    {
                        string stSchnipps;
                        if (v2.GetFlag(flags) && declstr.TryGetValue(v2.OrgName, out stSchnipps) && !string.IsNullOrEmpty(stSchnipps))
                            textDocument.Insert(loco, stSchnipps);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Determines whether or not all passed <paramref name="variableExpressions"/> constitute a continous subsequence in their reorder operation.
        /// </summary>
        /// <remarks>
        /// In one sense, this function seems to recalculate a <c>Core.LanguageModel.IVariableDeclarationStatement.Declarer</c>-property (which would be really greate to have!). 
        /// On the other hand, since refactoring is a creative application domain changing the document, the original declaration parts can have changed, the new snippets nevertheless need to be continuous, 
        /// so (re-)calucating this fact in the "new document state" seems to be useful, either. This false-postitive detection is even partially necessarry to not transform
        ///
        /// VAR
        ///     a,b,c,d,e: INT;
        /// IN_OUT
        ///     f: INT;
        /// END_VAR
        ///
        /// ...into
        ///
        /// IN_OUT
        ///     f: INT;
        /// VAR
        ///     a: INT;
        ///     b: INT;
        ///     c: INT;
        ///     d: INT;
        /// END_VAR
        /// 
        /// where a,b,c,d is a continuous subsequence in the new document, with f being between both iff a,b,c,d is decomposed into separate declaration lists.
        /// </remarks>
        /// <param name="variableExpressions">Sequential set of variable expressions from one IVariableDeclarationStatement.</param>
        /// <param name="reorderOperation"></param>
        /// <returns>True, iff passed <paramref name="variableExpressions"/>'s are continuous in their <see cref="IRefactoringReorderVariablesOperation"/>, thus a <see cref="IVariableDeclarationStatement"/> needing decomposition.</returns>
        private bool VariablesAreInContinousSubsequence(List<IVariableExpression> variableExpressions, IRefactoringReorderVariablesOperation2 reorderOperation)
        {
            // Checks that each name's index in the new order is exactly one more than the previous
            // name's index. Example: indices 3 and 4 give true, 3 and 5 give false, and a single
            // name gives true.
            string vz1 = variableExpressions[0].Name;
            int x1 = reorderOperation.NewIndexOf(reorderOperation.Signature[vz1]);

            for (int j = 1; j < variableExpressions.Count; j++)
            {
                string vz2 = variableExpressions[j].Name;
                int x2 = reorderOperation.NewIndexOf(reorderOperation.Signature[vz2]);

                int expected = x1 + 1;
                if (x2 != expected)
                    return false;

                x1 = x2;
            }

            return true;
        }


        #endregion


        /// <summary>
        /// Hands out line ids for the snippet document that avoid a set of ids already used; the
        /// candidate starts at 0 and only moves upward.
        /// </summary>
        private class FreeIdGenerator : IUniqueIdGenerator
        {
            private long _candidate;
            private readonly HashSet<long> _usedIds = new HashSet<long>();
            internal FreeIdGenerator(long position)
            {
                _usedIds.Add(position);
            }

            internal FreeIdGenerator(IList<KeyValuePair<long, string>> textSnippets)
            {
                foreach (var kvp in textSnippets)
                    _usedIds.Add(kvp.Key);
            }

            public void Reset() { throw new NotImplementedException(); }
            /// <summary>
            /// When set, GetNext returns this id instead of searching; marking it as used clears
            /// the value again.
            /// </summary>
            internal long? NextId = null;

            /// <summary>
            /// Without marking, repeated calls return the same id. Example: with used ids {0, 1,
            /// 3}, GetNext(true) returns 2, and the next GetNext(true) skips 2 and 3 and returns 4.
            /// </summary>
            public long GetNext(bool bMarkAsUsed)
            {
                if (NextId.HasValue)
                    _candidate = NextId.Value;
                else
                {
                    while (_usedIds.Contains(_candidate))
                    {
                        _candidate++;
                    }
                }

                if (bMarkAsUsed)
                {
                    _usedIds.Add(_candidate);
                    NextId = null;
                }

                return _candidate;
            }
            /// <summary>
            /// Records an id as taken so the search skips it later.
            /// </summary>
            public void Use(long nId)
            {
                _usedIds.Add(nId);
            }
            public bool IsUsed(long nId)
            {
                // Reports whether an id was seeded, marked by GetNext or added by Use.
                return _usedIds.Contains(nId);
            }

            public void RestoreFromString(string st)
            {
                throw new NotImplementedException();
            }

            public string StoreToString()
            {
                throw new NotImplementedException();
            }
        }
    }
}
