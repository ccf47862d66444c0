using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Precompiler;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.NWLObject
{
    /// <summary>
    /// Refactoring implementation that renames all occurrences of a certain symbol
    /// in the NWL code of a target object.
    /// </summary>
    internal class NWLRefactorRenamer : AbstractNWLRefactorer
    {
        internal NWLRefactorRenamer(IDictionary<long, ICrossRefCollection> dict, IUniqueIdGenerator idGenerator)
            : base(dict, idGenerator)
        {

        }

        /// <summary>
        /// Renames the symbol occurrences referenced by the cross references of the target element.
        /// </summary>
        /// <param name="lId">The id of the target element to change.</param>
        /// <param name="st">The identifier to change within the target element.</param>
        /// <param name="bShiftAllowed">True, if other characters in the target element may be shifted
        /// to make new space for the new identifier name. Needs to be false, if a complete
        /// new text is to be generated (e.g. label).</param>
        /// <param name="bSimplyChangeText">Do not replace a symbol but the txt entry of a statement (Ref: NWLRefactorRenamer.Process(IILStatement iILStatement), PDO 73651)</param>
        /// <param name="bOperand">True, if the target element is an operand.</param>
        /// <param name="bChanged">True if the target element has been changed.</param>
        /// <returns>The text value of the modified target element.</returns>
        private string Change(long lId, string st, bool bShiftAllowed, bool bSimplyChangeText, bool bOperand, out bool bChanged)
        {
            // Copy of the incoming text; stResult starts equal to it, so the input is returned
            // unchanged when no cross reference applies.
            string st1 = st;
            bool bTempChanged = true;
            ICrossRefCollection crossRefs;
            string stResult = st1;
            bChanged = false;

            // Elements without an entry in the cross-reference dictionary are never touched, and
            // bChanged stays false.
            if (_dict.TryGetValue(lId, out crossRefs))
            {
                // Process the cross refs of this element.
                foreach (ICrossReferenceNode crossRefNode in crossRefs)
                {
                    IRefactoringRenameOperation rrop = crossRefs[crossRefNode] as IRefactoringRenameOperation;

                    // handle renaming of variables referenced by function instances
                    if (bOperand && _currentNetwork != null)
                    {
                        IRefactoringRenameSignatureOperation rrsop = rrop as IRefactoringRenameSignatureOperation;

                        if (rrsop != null)
                        {
                            IOperand4 op = _currentNetwork.GetItemById(lId) as IOperand4;

                            if (op != null && op.IsInstance)
                            {

                                // For an instance operand only Ref accesses are considered; every
                                // other access kind of this node is skipped.
                                if (crossRefNode.AccessInfo?.Access != AccessFlag.Ref)
                                    continue;
                                IPrecompileCrossReferenceNode2 node = crossRefNode as IPrecompileCrossReferenceNode2;
                                if (node != null &&
                                    node.ReferencedSignature.ObjectGuid == rrsop.Signature.ObjectGuid)
                                {

                                    // An instance operand whose referenced signature belongs to
                                    // the renamed object is rewritten from offset 0 over the old
                                    // name's length, and processing stops at the first such match.
                                    bChanged |= DoTextChangeIfPossible(ref stResult, rrsop.NewName, rrsop.OldName,
                                        0 /* operand ids are at position 0 */, rrsop.OldName.Length, true);
                                    // Returning here means later cross refs of the same element
                                    // are not applied.
                                    return stResult;
                                }
                                continue;
                            }

                            ISignature s = rrsop.Signature;
                            if (s != null && s.All != null && s.All.Length > 0)
                            {
                                // A parameter of the renamed signature that carries the operand's
                                // text blocks renaming unless the signature is a function block or
                                // program.
                                if (s.All.Any(p => p.OrgName.Equals(st, StringComparison.OrdinalIgnoreCase)))
                                {
                                    if (s.POUType != Operator.FunctionBlock && s.POUType != Operator.ProgramPOU)
                                        return stResult;
                                }
                            }
                        }
                    }

                    if (rrop != null)
                    {
                        string stNewName = rrop.NewName;
                        string stOldName = rrop.OldName;
                        short positionOffset = crossRefNode.PositionOffset;
                        int length = crossRefNode.Length;
                        if (crossRefNode.AccessInfo.Access != AccessFlag.Label)
                        {
                            // The variable-parameter slot id (element id combined with the fixed
                            // constant, as in Process(IOperand)) with Read access is skipped here.
                            if (NWLElementPosition.Combine(lId, 246290604621824L) == crossRefNode.Position &&
                                crossRefNode.AccessInfo.Access == AccessFlag.Read)         // bugfix 2016-02-24: if the user was typing out labels together with commands, the label was wrongly worked on afterwards
                            {
                                continue;
                            }
                            else if (crossRefNode is ICrossReferenceNode2 && ((ICrossReferenceNode2)crossRefNode).Shadowed)
                            {
                                // Shadowed references carry their own old/new text, which replaces
                                // the plain rename names.
                                string stNewShadowed = ((ICrossReferenceNode2)crossRefNode).ShadowedNewText;
                                if (!string.IsNullOrEmpty(stNewShadowed))
                                {
                                    bChanged |= DoTextChangeIfPossible(ref stResult, stNewShadowed, ((ICrossReferenceNode2)crossRefNode).ShadowedOldText, positionOffset, length, bShiftAllowed);

                                }
                            }
                            else if (crossRefNode.MatchType.HasFlag(CrossReferenceMatchType.ExactMatch))
                            {
                                // When bSimplyChangeText is set, the whole text is replaced, but
                                // only on an exact case-insensitive match with the old name;
                                // positions are ignored.
                                if (!bSimplyChangeText)
                                {
                                    bChanged |= DoTextChangeIfPossible(ref stResult, stNewName, stOldName, positionOffset, length, bShiftAllowed);
                                }
                                else
                                {
                                    if (st.Equals(stOldName, StringComparison.OrdinalIgnoreCase))
                                    {
                                        stResult = stNewName;
                                        bChanged |= bTempChanged;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return stResult;
        }


        /// <summary>
        /// ILine Change:
        /// - crossrefs to instances of fbs are not included in the dictionary
        /// - crossrefs to variables from the operator part of ILines are semantically like crossrefs from the operands
        ///   (in refactor.cs the ilop stuff has been hacked in)
        /// </summary>
        /// <param name="iILStatement">The ILStatement to modify.</param>
        protected override void Process(IILStatement iILStatement)
        {
            bool bChanged = false;
            string strTemp = string.Empty;

            // if it's an il call and the il head element is renamed
            if (_ilHeadStatement != null && Common.IsValidIECIdentifier(iILStatement.Operator) && _dict.ContainsKey(_ilHeadStatement.Operand.Id))
            {
                // For an IL call argument line, the rename comes from the head statement's
                // operand, and the operator text is replaced as a whole.
                strTemp = this.Change(_ilHeadStatement.Operand.Id, iILStatement.Operator, false, true, false, out bChanged);
            }
            // else: if the ilopt directly references a variable (not an instance)
            else if (!Common.IsValidIECIdentifier(iILStatement.Operator) && _dict.ContainsKey(iILStatement.Id))
            {
                strTemp = this.Change(iILStatement.Id, iILStatement.Operator, false, false, false, out bChanged);
            }
            else if (_dict.ContainsKey(iILStatement.Id))
            {
                strTemp = this.Change(iILStatement.Id, iILStatement.Operator, false, false, false, out bChanged);
            }

            // An empty result is never written back, even when a change was reported.
            if (bChanged && !string.IsNullOrEmpty(strTemp))
            {
                iILStatement.Operator = strTemp;
                _bModified = true;
            }
        }


        protected override void Process(IOperand iop)
        {
            bool bChanged;
            // Shifting of neighbouring text is allowed only in the textual model when the
            // expression needs brackets.
            bool bTextualLanguageModel = _bTextualLanguageModel && Common.BracketsRequired(iop.OperandExpr);
            string strNewText = Change(iop.Id, iop.OperandExpr, bTextualLanguageModel, false, true, out bChanged);

            if (!bChanged)
            {
                //Change the expression for a variable parameter
                strNewText = Change(NWLElementPosition.Combine(iop.Id, 246290604621824L), iop.OperandExpr, bTextualLanguageModel, false, true, out bChanged);
            }

            if (bChanged)
            {
                iop.OperandExpr = strNewText;
                _bModified = true;
                return;
            }

            // Fallback: the operand may be an output connection of a box whose output parameter
            // names need renaming.
            ICrossRefCollection crossRefs = null;
            _dict.TryGetValue(iop.Id, out crossRefs);

            if (crossRefs != null)
            {
                CollectItemsVisitor civ = new CollectItemsVisitor(item =>
                {
                    IBoxTreeBox boxItem = item as IBoxTreeBox;
                    if (boxItem == null)
                    {
                        return false;
                    }
                    // Only boxes that list this exact operand among their outputs are collected.
                    if (boxItem.Outputs.List != null && boxItem.Outputs.List.Contains(iop))
                    {
                        return true;
                    }

                    return false;
                });
                if (_currentNetwork != null)
                {
                    _currentNetwork.Accept(civ);
                }
                foreach (INWLItem child in civ.Result)
                {
                    if (child is IBoxTreeBox)
                    {
                        IBoxTreeBox btbInArray = child as IBoxTreeBox;
                        foreach (ICrossReferenceNode crossRefNode in crossRefs)
                        {
                            IRefactoringRenameOperation rrop = crossRefs[crossRefNode] as IRefactoringRenameOperation;
                            ISignature signature = null;
                            if (rrop is IRefactoringRenameSignatureOperation)
                            {
                                signature = ((IRefactoringRenameSignatureOperation)rrop).Signature;
                            }
                            if (rrop != null)
                            {
                                string stOldName = rrop.OldName;
                                strNewText = rrop.NewName;
                                _bModified |= HandleOutputParams(strNewText, stOldName, btbInArray, signature);
                            }
                        }
                    }
                }
            }
        }

        private bool HandleOutputParams(string stNewName, string stOldName, IBoxTreeBox ibtb, ISignature signature)
        {
            bool retval = false;
            //check whether the function block has an output parameter that needs renaming
            for (int i = 0; i < ibtb.OutputParams.Names.Length; i++)
            {
                string stParamName = ibtb.OutputParams.Names[i];
                string stParamType = ibtb.OutputParams.Types[i];
                // Parameters named like a non-FB, non-program signature are skipped, as they
                // cannot be renamed.
                if (signature != null && signature.OrgName.Equals(stParamName, StringComparison.OrdinalIgnoreCase)
                    && signature.POUType != Operator.FunctionBlock && signature.POUType != Operator.ProgramPOU)
                {
                    //if param cannot be renamed according to NWL syntax rules, skip it
                    continue;
                }
                // Only the first matching parameter is renamed; remove-then-insert at the same
                // index keeps its type and position.
                if (string.Equals(stParamName, stOldName, StringComparison.OrdinalIgnoreCase))
                {
                    ibtb.OutputParams.RemoveParam(i);
                    ibtb.OutputParams.InsertParam(i, stNewName, stParamType);
                    retval |= true;
                    break;
                }
            }
            return retval;
        }
        
        protected override void Process(ISTSnippet snippet)
        {
            bool bChanged = false;
            ICrossRefCollection crossRefs = null;
            _dict.TryGetValue(snippet.Id, out crossRefs);

            ISTImplementationObject ic = snippet.Snippet;
            // Cross refs stored per line id of the snippet are merged with those of the snippet
            // itself.
            for (int i = 0; i < ic.TextDocument.LineCount; i++)
            {
                long lId = ic.TextDocument.GetLineId(i);

                ICrossRefCollection crossRefColl = null;
                if (_dict.TryGetValue(lId, out crossRefColl))
                {
                    if (crossRefs != null && crossRefColl != null)
                    {
                        crossRefs = crossRefs.GetUnion(crossRefColl);
                    }
                    else
                    {
                        crossRefs = crossRefColl;
                    }
                }
            }

            if (crossRefs != null)
            {
                string stSnippetText = snippet.Snippet.TextDocument.Text;
                Dictionary<short, ICrossReferenceNode> dict = new Dictionary<short, ICrossReferenceNode>();

                // Order all cross refs per occurrence of the symbol within the snippet
                foreach (ICrossReferenceNode crossRefNode in crossRefs)
                {
                    short nPositionOffset = crossRefNode.PositionOffset;
                    // get the position of the line in which the cross ref occurrence was found,
                    // but only if it is actually inside the snippet line!
                    int nLineInPropVarList = snippet.Snippet.TextDocument.FindLineById(crossRefNode.Position);
                    if (nLineInPropVarList >= 0)
                    {
                        short nLineOffset = (short)snippet.Snippet.TextDocument.GetLineStartOffset(nLineInPropVarList);
                        nPositionOffset += nLineOffset;
                    }
                    // Dictionary.Add throws if two cross refs resolve to the same absolute offset.
                    dict.Add(nPositionOffset, crossRefNode);
                }

                // Do all cross ref changes starting at the end of the snippet text
                // so that once all text sections of the cross refs are different,
                // becuse the new names have been introduced.
                foreach (var item in dict.OrderByDescending(p => p.Key))
                {
                    ICrossReferenceNode crossRefNode = item.Value;
                    IRefactoringRenameOperation rrop = crossRefs[crossRefNode] as IRefactoringRenameOperation;
                    if (rrop == null)
                    {
                        continue;
                    }
                    string stOldName = rrop.OldName;
                    string stNewName = rrop.NewName;

                    string stNewText = string.Empty;
                    string stOldText = stOldName;
                    // The text document is given the id generator before any change that may
                    // create line ids.
                    snippet.Snippet.TextDocument.SetUniqueIdGenerator(_idGenerator);
                    short nPositionOffset = item.Key;
                    if (crossRefNode is ICrossReferenceNode2 && ((ICrossReferenceNode2)crossRefNode).Shadowed)
                    {
                        stNewText = ((ICrossReferenceNode2)crossRefNode).ShadowedNewText;
                        stOldText = ((ICrossReferenceNode2)crossRefNode).ShadowedOldText;
                    }
                    else if (crossRefNode.MatchType.HasFlag(CrossReferenceMatchType.ExactMatch))
                    {
                        stNewText = stNewName;
                    }
                    if (!string.IsNullOrEmpty(stNewText) && ChangeTextPossible(stSnippetText, stOldText, nPositionOffset, crossRefNode.Length))
                    {
                        bChanged |= DoTextChangeIfPossible(ref stSnippetText, stNewText, stOldText,
                            nPositionOffset, crossRefNode.Length, false);
                    }
                }

                if (bChanged)
                {
                    // The document text is assigned once, after all replacements are done on a
                    // local copy.
                    snippet.Snippet.TextDocument.Text = stSnippetText;
                }
            }

            if (bChanged)
            {
                _bModified = true;
            }
        }

        protected override void Process(IBoxTreeBox ibtb)
        {
            // Label accesses never rename boxes or parameters.
            const bool TRUE = true;
            // 1. Look for the symboll to change in the cross ref collection.
            bool bChanged = false;
            ICrossRefCollection crossRefs = GetCrossReferencesByBox(ibtb);

            if (crossRefs == null)
            {
                return;
            }
            // Find the element to change
            foreach (ICrossReferenceNode crossRefNode in crossRefs)
            {
                if (crossRefNode.AccessInfo.Access == AccessFlag.Label)
                {
                    continue;
                }

                IRefactoringRenameOperation rrop = crossRefs[crossRefNode] as IRefactoringRenameOperation;
                if (rrop == null)
                {
                    continue;
                }

                ISignature signature = null;
                if (rrop is IRefactoringRenameSignatureOperation)
                {
                    signature = ((IRefactoringRenameSignatureOperation)rrop).Signature;
                }
                string stOldName = rrop.OldName;
                string stNewName = rrop.NewName;

                // 2. Check if BOX TO EXECUTE == SYMBOL and modify if this is the case.

                if (signature != null && BoxTypeComposes(ibtb, stOldName))
                {
                    // The box type is examined only for signature renames whose old name is a
                    // component of the type split at '.' or '#'.
                    bChanged |= ProcessBoxType(ibtb, crossRefNode, stOldName, stNewName);
                }

                // 3. Rename the symbol in the input parameters and
                //      in the input symbols

                for (int i = 0; i < ibtb.InputParams.Names.Length; i++)
                {
                    string stName = ibtb.InputParams.Names[i];
                    string stType = ibtb.InputParams.Types[i];
                    // A parameter carrying the signature's own name is left alone here regardless
                    // of POU type.
                    if (signature != null && signature.OrgName.Equals(stName, StringComparison.OrdinalIgnoreCase))
                    {
                        //if param cannot be renamed according to NWL syntax rules, skip it
                        continue;
                    }
                    if (string.Equals(stName, stOldName, StringComparison.OrdinalIgnoreCase))
                    {
                        ibtb.InputParams.RemoveParam(i);
                        ibtb.InputParams.InsertParam(i, stNewName, stType);
                        bChanged |= TRUE;
                        break;
                    }
                }

                // 4. Rename the symbol in the output parameters

                bChanged |= HandleOutputParams(stNewName, stOldName, ibtb, signature);
            }

            if (bChanged)
            {
                _bModified = true;
            }
        }

        private bool BoxTypeSimilarTo(IBoxTreeBox ibtb, string stName)
        {
            return ibtb.BoxType.ToLowerInvariant() == stName.ToLowerInvariant();
        }

        private bool BoxTypeComposes(IBoxTreeBox ibtb, string stName)
        {
            // Example: type "Lib.Fb#X" splits into "Lib", "Fb", "X"; renaming "Fb" matches
            // case-insensitively.
            return ibtb.BoxType.Split(new[] { '.', '#' }).Any(cmp =>
                    cmp.Equals(stName, StringComparison.OrdinalIgnoreCase));
        }

        private bool ProcessBoxType(IBoxTreeBox ibtb, ICrossReferenceNode node, string stOldName, string stNewName)
        {
            bool bChanged = false;
            string oldBoxText = ibtb.BoxType;
            if (node is ICrossReferenceNode2 && ((ICrossReferenceNode2)node).Shadowed)
            {
                string stNewShadowed = ((ICrossReferenceNode2)node).ShadowedNewText;
                if (!string.IsNullOrEmpty(stNewShadowed) && BoxTypeSimilarTo(ibtb, ((ICrossReferenceNode2)node).ShadowedOldText))
                {
                    ibtb.BoxType = stNewShadowed;
                    bChanged |= true;
                }
            }
            // Shadowed updates are still applied before this check; non-exact matches stop here.
            if (!node.MatchType.HasFlag(CrossReferenceMatchType.ExactMatch))
            {
                return bChanged;
            }
            if (BoxTypeSimilarTo(ibtb, stOldName))
            {
                ibtb.BoxType = stNewName;
                bChanged |= true;
            }
            else if (BoxTypeComposes(ibtb, stOldName))
            {
                // check that we are not double-replacing the symbol in this case(as when boxtype contains the replacement), see PDO 62815
                // (but don't check if stNewName has a '.' in it - then we know we need to change e.g "Plugin.Myfb.Execute" in "Plugin.Myfb.Execute2")
                if (!oldBoxText.ToLowerInvariant().Contains(stNewName.ToLowerInvariant()) || oldBoxText.Contains("."))
                {
                    // Positional replacement first; if the cross-ref position does not fit, the
                    // first case-insensitive occurrence of the old name is replaced instead.
                    if (ChangeTextPossible(oldBoxText, stOldName, node.PositionOffset, node.Length))
                    {
                        bChanged = DoTextChangeIfPossible(ref oldBoxText, stNewName, stOldName, node.PositionOffset, node.Length, false);
                        ibtb.BoxType = oldBoxText;
                    }
                    else if (!oldBoxText.Equals(stNewName, StringComparison.OrdinalIgnoreCase))
                    {
                        string stBoxType = oldBoxText;
                        int nPosition = oldBoxText.IndexOf(stOldName, StringComparison.OrdinalIgnoreCase);
                        if (nPosition >= 0)
                        {
                            stBoxType = stBoxType.Remove(nPosition, stOldName.Length);
                            stBoxType = stBoxType.Insert(nPosition, stNewName);
                            ibtb.BoxType = stBoxType;
                            bChanged = true;
                        }
                    }
                }
            }
            return bChanged;
        }
    }
}
