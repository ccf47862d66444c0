/*
 * Builds a declaration-style description of a variable or POU signature, and pastes a box tree
 * from the clipboard into the current network by combining it with the selected element under a
 * new AND or OR box. LadderPaste reads the clipboard tree, clears its ids, builds an
 * NWLCurrentSelection and hands both to PasteIfPossible, which picks a rewrite from the shape of
 * the selection and the paste direction. Each successful rewrite edits the network in place,
 * passes it to PerformAction as a ReplaceNetworkAction, and then selects the pasted tree. Further
 * helpers find the selected IL lines of a network, pick a remaining top-level tree after a delete,
 * and remove a box input while choosing what to select next.
 */
using System;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Diagnostics;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.ToolBox;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.Safety.NWLObject;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Bookmarks;
using PELTELOR.ElreVia.Online;
using PELTELOR.ElreVia.OnlineUI;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
    public partial class NWLEditor : UserControl, IHasToolBoxItems2, IHasBookmarks, IPrintableEx, ISafetyNWLEditor2, INotifyOnVisibilityChanged, IHasAssociatedOnlineHelpTopic, IEditorBasedFindReplace, ISupportsMultiSelection, IHasOnlineMode3
    {
        /// <summary>
        /// Builds the text and type pair for an item. A variable gives a line shaped like its
        /// declaration; otherwise a signature gives its POU kind and qualified name. Either may be
        /// followed by a shortened comment. For example, an input constant x of type INT in
        /// signature FB1 yields "VAR_INPUT CONSTANT FB1.x : INT". The method returns null only for
        /// a signature whose POU type is not in the switch. The type part stays null unless a
        /// variable with a known type was given.
        /// </summary>
        private ItemInfo GetItemInfo(IPreCompileContext pcc, ISignature signature, IVariable variable)
        {
            LStringBuilder b = new LStringBuilder();
            IType t = null;
            string comment = null;

            // A variable takes priority over a signature. When both are given, the signature only
            // qualifies the variable name.
            if (variable != null)
            {
                // Section flags are checked in a fixed order and the first match wins, so a
                // variable flagged both global and input is shown as VAR_GLOBAL. With none of
                // these flags it falls back to plain VAR.
                if (variable.GetFlag(VarFlag.bGlobal))
                    b.Append("VAR_GLOBAL ");
                else if (variable.GetFlag(VarFlag.bInOut))
                    b.Append("VAR_IN_OUT ");
                else if (variable.GetFlag(VarFlag.bInput))
                    b.Append("VAR_INPUT ");
                else if (variable.GetFlag(VarFlag.bOutput))
                    b.Append("VAR_OUTPUT ");
                else if (variable.GetFlag(VarFlag.bStat))
                    b.Append("VAR_STAT ");
                else if (variable.GetFlag(VarFlag.bTemp))
                    b.Append("VAR_TEMP ");
                else
                    b.Append("VAR ");

                // Qualifiers can stack after the section keyword, always in the order CONSTANT,
                // RETAIN, PERSISTENT.
                if (variable.GetFlag(VarFlag.bConstant))
                    b.Append("CONSTANT ");

                if (variable.GetFlag(VarFlag.bRetain))
                    b.Append("RETAIN ");

                if (variable.GetFlag(VarFlag.bPersistent))
                    b.Append("PERSISTENT ");

                if (signature != null)
                    b.Append(signature.OrgName + ".");
                b.Append(variable.OrgName + " ");

                if (variable.Address != null)
                    b.Append("AT " + variable.Address.ToString() + " ");

                // A missing type is shown as "?" and leaves t null, so the returned ItemInfo
                // carries no type.
                if (variable.Type != null)
                {
                    b.Append(": " + variable.Type.ToString());
                    t = variable.Type;
                }
                else
                    b.Append(": ?");

                // The initial value goes on its own line after the declaration, and only when
                // GetInitialization returns non-empty text.
                if (variable.Initial != null)
                {
                    string initValue = Common.GetInitialization(variable.Initial, string.Empty, string.Empty);
                    if (!string.IsNullOrEmpty(initValue))
                        b.Append("\r\n" + Strings.InitialValue + " : " + initValue);
                }

                comment = variable.Comment;
            }
            else if (signature != null)
            {
                // Any POU type outside these cases ends the method with null, so callers get no
                // ItemInfo for it rather than an empty one.
                switch (signature.POUType)
                {
                    case Operator.lTYPE:
                        b.Append("TYPE ");
                        break;
                    case Operator.lFUNCTIONBLOCK:
                        b.Append("FUNCTION_BLOCK ");
                        break;
                    case Operator.lPROGRAM:
                        b.Append("PROGRAM ");
                        break;
                    case Operator.lFUNCTION:
                        b.Append("FUNCTION ");
                        break;
                    case Operator.lGLOBALVARSEG:
                        b.Append("VAR_GLOBAL ");
                        break;
                    case Operator.lACCESSVARSEG:
                        b.Append("VAR_ACCESS ");
                        break;
                    case Operator.lCONFIGVARSEG:
                        b.Append("VAR_CONFIG ");
                        break;
                    case Operator.lMETHOD:
                        b.Append("METHOD ");
                        break;
                    case Operator.lACTION:
                        b.Append("ACTION ");
                        break;
                    case Operator.lPROPERTY:
                        b.Append("PROPERTY ");
                        break;
                    default:
                        return null;
                }

                // The parent prefix is added only when the parent guid is set and the precompile
                // context resolves it; otherwise the bare name is shown.
                if (signature.ParentObjectGuid != Guid.Empty)
                {
                    ISignature parentSignature = pcc.GetSignature(signature.ParentObjectGuid);
                    if (parentSignature != null)
                        b.Append(parentSignature.OrgName + ".");
                }
                b.Append(signature.OrgName);

                if (!string.IsNullOrEmpty(signature.LibraryPath))
                    b.Append(" [" + signature.LibraryPath + "]");

                // Only this signature path reads the comment from this attribute; the variable
                // path uses the variable's own Comment.
                if (signature.HasAttribute("''DOCU__COMMENT"))
                    comment = signature.GetAttributeValue("''DOCU__COMMENT");

            }

            if (!string.IsNullOrEmpty(comment))
            {
                // Summary tags are stripped, then line breaks and tabs become spaces, so the
                // comment fits on one appended line.
                comment = comment.Replace("<summary>", string.Empty).Replace("</summary>", string.Empty);

                comment = comment.Replace('\r', ' ').Replace('\n', ' ').Replace('\t', ' ');

                // The replace repeats until no double space is left, because one pass turns three
                // spaces into two.
                while (comment.IndexOf("  ") >= 0)
                    comment = comment.Replace("  ", " ");

                comment = comment.Trim();
                // Trimming happens before the cut to 80 characters; a 100-character comment keeps
                // its first 80, possibly ending mid-word.
                if (comment.Length > 80)
                    comment = comment.Substring(0, 80);

                // Checked again because a comment made only of summary tags or whitespace is empty
                // after cleaning.
                if (!string.IsNullOrEmpty(comment))
                    b.Append(Environment.NewLine + comment);
            }

            return new ItemInfo(b.ToString(), t);
        }

        /// <summary>
        /// If the provided box tree (Wire, Operand, Box, Assign, etc.) can be pasted.
        /// </summary>
        /// <param name="nwlcursel"></param>
        /// <param name="ibt"></param>
        /// <param name="pos"></param>
        /// <returns></returns>
        private bool PasteIfPossible(NWLCurrentSelection nwlcursel, IBoxTree ibt, Pos pos)
        {
            // The range selection supplies RangeParent together with StartIndex and EndIndex,
            // which are used below as positions in RangeParent's inputs.
            BoxTreeRangeSelection brs = new BoxTreeRangeSelection(nwlcursel);
            if (brs.RangeParent != null)
            {
                IBoxTreeBox bt = brs.RangeParent as IBoxTreeBox;
                if (bt != null)
                {
                    // The box type is compared upper-cased and trimmed, so for example " and" is
                    // treated as AND.
                    string strType = bt.BoxType.ToUpperInvariant().Trim();

                    #region selection of AND or OR boxes
                    //pasting above or below selection
                    if (strType == "AND" || strType == "OR")
                    {
                        // Every branch uses the same rule: Up or Down joins by OR, and Left or
                        // Right joins by AND.
                        string strBoxType;
                        Operator op;
                        if (pos == Pos.Up || pos == Pos.Down)
                        {
                            strBoxType = "OR";
                            op = Operator.lOR;
                        }
                        else
                        {
                            strBoxType = "AND";
                            op = Operator.lAND;
                        }

                        // The new box copies the selected box's type and call type, so it regroups
                        // the selected range under a box of the same kind. For example, selecting
                        // inputs 1..2 of AND(a,b,c,d) and pasting p to the right gives AND(a,
                        // AND(AND(b,c), p), d).
                        IBoxTreeBox ibtNew = APEnvironment.CreateBoxTreeBox();
                        ibtNew.BoxType = bt.BoxType;
                        ibtNew.CallType = bt.CallType;
                        ibtNew.Instance.OperandExpr = null;

                        IBoxTree[] children = bt.InputItemList;
                        // children is read once before the loop, and each pass removes at
                        // StartIndex, so the range is taken off the front of the selection while
                        // children[i] supplies the items in order.
                        for (int i = brs.StartIndex; i <= brs.EndIndex; i++)
                        {
                            ibtNew.AppendInputItem(children[i]);
                            bt.RemoveInputItem(brs.StartIndex);
                        }

                        IBoxTreeBox ibtNew2 = APEnvironment.CreateBoxTreeBox();
                        ibtNew2.BoxType = strBoxType;
                        ibtNew2.CallType = op;
                        ibtNew2.Instance.OperandExpr = null;
                        // Left or Up puts the pasted tree first and Right or Down puts it second,
                        // which keeps its drawn position on the requested side.
                        if (pos == Pos.Left || pos == Pos.Up)
                        {
                            ibtNew2.AppendInputItem(ibt);
                            ibtNew2.AppendInputItem(ibtNew);
                        }
                        else
                        {
                            ibtNew2.AppendInputItem(ibtNew);
                            ibtNew2.AppendInputItem(ibt);
                        }

                        // Inserting at StartIndex, where the range was removed, keeps the group at
                        // the selection's old place among the box inputs.
                        bt.InsertInputItem(brs.StartIndex, ibtNew2);

                        // The whole top-level tree of the network item is normalized after the
                        // edit and before the network is handed to PerformAction. The selection is
                        // then moved onto the pasted tree's id.
                        NormalizeBoxTree(nwlcursel.CurrentNetwork.GetTree(nwlcursel.IndexNetworkItem));
                        PerformAction(new ReplaceNetworkAction(this, nwlcursel.IndexCurrentNetwork, nwlcursel.CurrentNetwork));
                        Select(PositionHelper.CombinePosition(NWLElementPosition.Combine(ibt.Id, 105553116266496L), 0), 0);

                        return true;
                    }
                    else
                    #endregion selection of AND or OR boxes
                    {
                        #region selection of other boxes
                        // Here only the single input at StartIndex is wrapped together with the
                        // pasted tree.
                        string strBoxType;
                        Operator op;
                        if (pos == Pos.Up || pos == Pos.Down)
                        {
                            strBoxType = "OR";
                            op = Operator.lOR;
                        }
                        else
                        {
                            strBoxType = "AND";
                            op = Operator.lAND;
                        }

                        IBoxTreeBox ibtNew = APEnvironment.CreateBoxTreeBox();
                        ibtNew.BoxType = strBoxType;
                        ibtNew.CallType = op;
                        ibtNew.Instance.OperandExpr = null;

                        // When StartIndex lies outside the inputs, nothing has been changed and
                        // control falls through to return false.
                        if (bt.InputItemList.Length > brs.StartIndex)
                        {
                            IBoxTree ibtSelected = bt.InputItemList[brs.StartIndex];
                            IBoxTreeOperand ibtOperand = ibtSelected as IBoxTreeOperand;
                            if (ibtOperand != null)
                            {
                                // A selected operand that is neither BOOL nor SAFEBOOL
                                // (case-insensitive) rejects the paste before anything is
                                // modified. A selected input that is not an operand is accepted
                                // without a type check.
                                if (string.Compare(ibtOperand.Operand.Type, "BOOL", StringComparison.OrdinalIgnoreCase) != 0 &&
                                    string.Compare(ibtOperand.Operand.Type, "SAFEBOOL", StringComparison.OrdinalIgnoreCase) != 0)
                                    return false;
                            }

                            if (pos == Pos.Left || pos == Pos.Up)
                            {
                                ibtNew.AppendInputItem(ibt);
                                ibtNew.AppendInputItem(ibtSelected);
                            }
                            else
                            {
                                ibtNew.AppendInputItem(ibtSelected);
                                ibtNew.AppendInputItem(ibt);
                            }

                            // The new box takes the selected input's slot, so the old input now
                            // lives inside it.
                            Common.ReplaceBoxInput(bt, brs.StartIndex, ibtNew);

                            NormalizeBoxTree(nwlcursel.CurrentNetwork.GetTree(nwlcursel.IndexNetworkItem));
                            PerformAction(new ReplaceNetworkAction(this, nwlcursel.IndexCurrentNetwork, nwlcursel.CurrentNetwork));
                            Select(PositionHelper.CombinePosition(NWLElementPosition.Combine(ibt.Id, 105553116266496L), 0), 0);

                            return true;
                        }
                        #endregion selection of other boxes
                    }
                }
                else
                {
                    // When RangeParent is not a box, only an assignment whose RValue is an operand
                    // is handled; anything else falls through to return false.
                    IBoxTreeAssign ibta = brs.RangeParent as IBoxTreeAssign;

                    #region selection on a RValue
                    if (ibta != null)
                    {
                        IBoxTreeOperand ibtOrigOperand = ibta.RValue as IBoxTreeOperand;
                        if (ibtOrigOperand != null)
                        {
                            string strBoxType;
                            Operator op;
                            if (pos == Pos.Up || pos == Pos.Down)
                            {
                                strBoxType = "OR";
                                op = Operator.lOR;
                            }
                            else
                            {
                                strBoxType = "AND";
                                op = Operator.lAND;
                            }

                            IBoxTreeBox ibtNew = APEnvironment.CreateBoxTreeBox();

                            ibtNew.BoxType = strBoxType;
                            ibtNew.CallType = op;
                            ibtNew.Instance.OperandExpr = null;

                            if (pos == Pos.Left || pos == Pos.Up)
                            {
                                ibtNew.AppendInputItem(ibt);
                                ibtNew.AppendInputItem(ibtOrigOperand);
                            }
                            else
                            {
                                ibtNew.AppendInputItem(ibtOrigOperand);
                                ibtNew.AppendInputItem(ibt);
                            }

                            // Replacing the RValue moves the original operand inside the new box,
                            // e.g. RValue x pasted Down with p gives OR(x, p).
                            ibta.RValue = ibtNew;

                            NormalizeBoxTree(nwlcursel.CurrentNetwork.GetTree(nwlcursel.IndexNetworkItem));
                            PerformAction(new ReplaceNetworkAction(this, nwlcursel.IndexCurrentNetwork, nwlcursel.CurrentNetwork));
                            Select(PositionHelper.CombinePosition(NWLElementPosition.Combine(ibt.Id, 105553116266496L), 0), 0);

                            return true;
                        }
                    }
                    #endregion selection on a RValue
                }
            }
            else
            {
                #region ibtParent == null
                // With no range parent, the rewrite depends on the selection's Parent, the work
                // object and the network item.
                if (nwlcursel.Parent is IBoxTreeParallel)
                {
                    IBoxTreeParallel par = nwlcursel.Parent as IBoxTreeParallel;
                    // The new box joins the selection and the pasted tree by OR for Up or Down and
                    // by AND for Left or Right.
                    IBoxTreeBox boxNew = APEnvironment.CreateBoxTreeBox();
                    boxNew.BoxType = (pos == Pos.Up || pos == Pos.Down) ? "OR" : "AND";
                    boxNew.CallType = (pos == Pos.Up || pos == Pos.Down) ? Operator.lOR : Operator.lAND;
                    boxNew.Instance.OperandExpr = null;

                    if (pos == Pos.Left || pos == Pos.Up)
                    {
                        boxNew.AppendInputItem(ibt);
                        boxNew.AppendInputItem(nwlcursel.WorkObject as IBoxTree);
                    }
                    else
                    {
                        boxNew.AppendInputItem(nwlcursel.WorkObject as IBoxTree);
                        boxNew.AppendInputItem(ibt);
                    }

                    // An index of -1 means the selection has no slot in the parallel element, so
                    // the new box goes into input 0 via SetInputTree; otherwise it replaces the
                    // selected slot.
                    if (nwlcursel.IndexInParent == -1)
                        par.SetInputTree(0, boxNew);
                    else
                        par.Set(nwlcursel.IndexInParent, boxNew);

                    PerformAction(new ReplaceNetworkAction(this, nwlcursel.IndexCurrentNetwork, nwlcursel.CurrentNetwork));
                    // Unlike the branches above, this selects through Common.GetElementPos with
                    // the current display mode and passes -1 as the second argument.
                    Select(PositionHelper.CombinePosition(Common.GetElementPos(ibt, _dmView), 0), -1);
                    return true;
                }
                else if ((ibt is IBoxTreeOperand && _dmView == NWLDisplayMode.LD &&
                    ((nwlcursel.CurrentNetwork.GetTree(nwlcursel.IndexNetworkItem) is IBoxTreeOperand && nwlcursel.WorkObject is IBoxTreeOperand) ||
                     (nwlcursel.CurrentNetwork.GetTree(nwlcursel.IndexNetworkItem) is IBoxTreeBox && nwlcursel.WorkObject is IBoxTreeBox))))
                    {
                        IBoxTreeBox ibtNew = APEnvironment.CreateBoxTreeBox();
                        string strType;
                        Operator op;
                        if (pos == Pos.Up || pos == Pos.Down)
                        {
                            strType = "OR";
                            op = Operator.lOR;
                        }
                        else
                        {
                            strType = "AND";
                            op = Operator.lAND;
                        }
                        ibtNew.BoxType = strType;
                        ibtNew.CallType = op;

                        if (pos == Pos.Left || pos == Pos.Up)
                        {
                            ibtNew.AppendInputItem(ibt);
                            ibtNew.AppendInputItem(nwlcursel.WorkObject as IBoxTree);
                        }
                        else
                        {
                            ibtNew.AppendInputItem(nwlcursel.WorkObject as IBoxTree);
                            ibtNew.AppendInputItem(ibt);
                        }
                        // Under a demux the new box replaces the selected demux input. Otherwise
                        // the top-level item is replaced by inserting the new box at its index and
                        // then removing the old item, which has moved to index + 1.
                        if (nwlcursel.Parent is IBoxTreeDemux)
                        {
                            IBoxTreeDemux ibtTmpParent = nwlcursel.Parent as IBoxTreeDemux;
                            ibtTmpParent.SetInputTree(nwlcursel.IndexInParent, ibtNew);
                        }
                        else
                        {
                            nwlcursel.CurrentNetwork.InsertTree(nwlcursel.IndexNetworkItem, ibtNew);
                            nwlcursel.CurrentNetwork.RemoveNetworkItem(nwlcursel.IndexNetworkItem + 1);
                        }
                        PerformAction(new ReplaceNetworkAction(this, nwlcursel.IndexCurrentNetwork, nwlcursel.CurrentNetwork));
                        Select(PositionHelper.CombinePosition(Common.GetElementPos(ibt, _dmView), 0), -1);
                        return true;
                    }

                    // For an assignment with an RValue, the join is always AND with the pasted
                    // tree placed after the old RValue, whatever pos is.
                    IBoxTreeAssign ibtaTmp = nwlcursel.CurrentNetwork.GetTree(nwlcursel.IndexNetworkItem) as IBoxTreeAssign;
                    if (ibtaTmp != null && ibtaTmp.RValue != null)
                    {
                        IBoxTreeBox ibtNew = APEnvironment.CreateBoxTreeBox();

                        ibtNew.BoxType = "AND";
                        ibtNew.CallType = Operator.lAND;
                        ibtNew.Instance.OperandExpr = null;
                        ibtNew.AppendInputItem(ibtaTmp.RValue);
                        ibtNew.AppendInputItem(ibt);
                        ibtaTmp.RValue = ibtNew;

                        NormalizeBoxTree(nwlcursel.CurrentNetwork.GetTree(nwlcursel.IndexNetworkItem));
                        PerformAction(new ReplaceNetworkAction(this, nwlcursel.IndexCurrentNetwork, nwlcursel.CurrentNetwork));
                        Select(PositionHelper.CombinePosition(Common.GetElementPos(ibt, _dmView), 0), -1);
                        return true;
                    }

                    // A top-level box focused with this element type is wrapped as AND(box,
                    // pasted) and replaces the network item by the same insert-then-remove order
                    // as above.
                    if (nwlcursel.WorkObject is IBoxTreeBox && nwlcursel.TypeOfFocusedElement == 35184372088832L && nwlcursel.Parent == null)
                    {
                        IBoxTreeBox ibtTmpParent = nwlcursel.WorkObject as IBoxTreeBox;
                        IBoxTreeBox ibtNew = APEnvironment.CreateBoxTreeBox();
                        ibtNew.BoxType = "AND";
                        ibtNew.CallType = Operator.lAND;
                        ibtNew.AppendInputItem(ibtTmpParent);
                        ibtNew.AppendInputItem(ibt);
                        nwlcursel.CurrentNetwork.InsertTree(nwlcursel.IndexNetworkItem, ibtNew);
                        nwlcursel.CurrentNetwork.RemoveNetworkItem(nwlcursel.IndexNetworkItem + 1);
                        PerformAction(new ReplaceNetworkAction(this, nwlcursel.IndexCurrentNetwork, nwlcursel.CurrentNetwork));
                        Select(PositionHelper.CombinePosition(Common.GetElementPos(ibt, _dmView), 0), -1);
                        return true;
                    }

                    // A demux work object is wrapped as AND(demux, pasted), and SetTree replaces
                    // the network item directly.
                    if (nwlcursel.WorkObject is IBoxTreeDemux)
                    {
                        IBoxTreeBox ibtNew = APEnvironment.CreateBoxTreeBox();
                        ibtNew.BoxType = "AND";
                        ibtNew.CallType = Operator.lAND;
                        ibtNew.Instance.OperandExpr = null;
                        ibtNew.AppendInputItem(nwlcursel.WorkObject as IBoxTree);
                        ibtNew.AppendInputItem(ibt);
                        nwlcursel.CurrentNetwork.SetTree(nwlcursel.IndexNetworkItem, ibtNew);
                        PerformAction(new ReplaceNetworkAction(this, nwlcursel.IndexCurrentNetwork, nwlcursel.CurrentNetwork));
                        Select(PositionHelper.CombinePosition(Common.GetElementPos(ibt, _dmView), 0), -1);
                        return true;
                    }
                    #endregion ibtParent == null
                }

                // Every false return leaves the network unchanged: each path that edits the tree
                // ends in return true.
                return false;
        }

        /// <summary>
        /// Paste to the current position on the current network
        /// </summary>
        /// <param name="position">The current Position</param>
        /// <param name="arguments"></param>
        /// <returns>True for succeeded and False for failed</returns>
        internal bool LadderPaste(string[] arguments, Pos position)
        {
            // The clipboard content is taken through _adapter.ClipboardTree; anything that is not
            // a box tree makes the paste fail.
            IBoxTree ibt = GetObjectFromClipboard(_adapter.ClipboardTree) as IBoxTree;
            if (ibt != null)
            {
                // Ids are cleared before the tree enters the network. PasteIfPossible then selects
                // the pasted tree through ibt.Id as it stands after insertion.
                ibt.ClearID();

                INWLImplementationObject nwlio = GetImplementationObject(false);

                // The selection is rebuilt from the command arguments against the current
                // implementation object, and PasteIfPossible reads it to locate the target.
                NWLCurrentSelection nwlcursel = new NWLCurrentSelection(arguments, 0, nwlio, true);

                return PasteIfPossible(nwlcursel, ibt, position);
            }
            else
                return false;
        }


        #region DataHelper
        /// <summary>
        /// Returns, in ascending order, the indices of the IL lines of a network that have at least
        /// one selected cell in the editor.
        /// </summary>
        private int[] GetILStatementSelection(INetworkWithIL inwil)
        {
            LList<int> liIndizes = new LList<int>();
            GfxCellCollection gcc = _gfxEdControl.Cells;
            GfxCellCollection gcc2 = null;

            // The network's cell is found by comparing each cell Tag with the network id combined
            // with 0. The first match supplies the child cells.
            long nid = NWLElementPosition.Combine(inwil.Id, 0);

            for (int i = 0; i < gcc.Count; i++)
            {
                NWLNetworkCell nnc = gcc[i] as NWLNetworkCell;
                if (nnc != null && nnc.Tag is long && (long)nnc.Tag == nid)
                {
                    gcc2 = nnc.Cells;
                    break;
                }
            }

            for (int i = 0; i < inwil.ILLineCount; i++)
            {
                IILStatement ils = inwil.GetILLine(i);
                // A line counts when a selected cell's item id equals the line's id or its
                // operand's id. The break adds each line at most once, however many of its cells
                // are selected.
                for (int n = 0; n < gcc2.Count; n++)
                {
                    if (gcc2[n].Selected)
                    {
                        long selectedId = NWLElementPosition.GetItemId((long)gcc2[n].Tag);
                        if (ils.Id == selectedId || (ils.Operand != null && ils.Operand.Id == selectedId))
                        {
                            liIndizes.Add(i);
                            break;
                        }
                    }
                }
            }

            return liIndizes.ToArray();
        }
        #endregion DataHelper

        /// <summary>
        /// Returns the first non-null tree at or after iStartIndex, else the last non-null tree
        /// before it, else null. For example, with items [T, null, null] and start 1, the forward
        /// scan finds nothing and the backward scan returns T at index 0.
        /// </summary>
        private IBoxTree GetTopLevelTreeAfterDelete(INetwork inw, int iStartIndex)
        {
            int i;
            for (i = iStartIndex; i < inw.NetworkItemCount; i++)
            {
                if (inw.GetTree(i) != null)
                    break;
            }
            if (i >= inw.NetworkItemCount)
            {
                for (i = inw.NetworkItemCount - 1; i >= 0; i--)
                {
                    if (inw.GetTree(i) != null)
                        break;
                }
            }
            return i >= 0 ? inw.GetTree(i) : null;
        }

        /// <summary>
        /// Remove input item from BoxTree
        /// </summary>
        /// <param name="ibtb">Parent box</param>
        /// <param name="nInputToRemove">Index of input to remove</param>
        /// <returns>Select NWL position id for select of next input</returns>
        private long RemoveBoxInput(IBoxTreeBox ibtb, int nInputToRemove)
        {
            // The assert only runs in debug builds; release builds do not check ibtb.
            System.Diagnostics.Debug.Assert(ibtb != null);

            long selectNWLid = -1;

            // The input is removed first, so the list read next already reflects the removal.
            ibtb.RemoveInputItem(nInputToRemove);

            IBoxTree[] inputTree = ibtb.InputItemList;

            // When any input remains, the selection moves to an input. For example, removing index
            // 2 of three inputs leaves two, and 2 is not below 2, so the last input (index 1) is
            // chosen.
            if (nInputToRemove < inputTree.Length || inputTree.Length != 0)
            {
                IBoxTree inputToSelect;

                if (nInputToRemove < inputTree.Length)
                    inputToSelect = inputTree[nInputToRemove];
                else
                    inputToSelect = inputTree[inputTree.Length - 1];

                // The default element type is used unless the view is LD and the chosen input is
                // an operand whose type is exactly BOOL or SAFEBOOL.
                long typeToSelect = 17592186044416L;
                if (_dmView == NWLDisplayMode.LD)
                {
                    IBoxTreeOperand ibto = inputToSelect as IBoxTreeOperand;
                    if (ibto != null && (ibto.Operand.Type == "BOOL" || ibto.Operand.Type == "SAFEBOOL"))
                    {
                        typeToSelect = 105553116266496L;
                    }
                }

                selectNWLid = NWLElementPosition.Combine(inputToSelect.Id, typeToSelect);
            }
            else
                selectNWLid = NWLElementPosition.Combine(ibtb.Id, 105553116266496L); //Select box

            // The parameter name is removed only when the box has a name at that index, so boxes
            // with fewer names than inputs are left as they are.
            if (ibtb.InputParams.Names.Length > nInputToRemove)
            {
                ibtb.InputParams.RemoveParam(nInputToRemove);
            }

            return selectNWLid;
        }
    }
}
