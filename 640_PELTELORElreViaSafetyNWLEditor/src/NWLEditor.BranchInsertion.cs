/*
 * Implements two commands of the NWL editor that restructure the box trees of the selected
 * network. Both build an NWLCurrentSelection from the command arguments and change
 * sel.CurrentNetwork in place. Both end by handing the whole network to PerformAction as a
 * ReplaceNetworkAction. InsertBranch moves the selected subtree or operand into a new branch
 * variable named from the implementation's branch counter, adds a split point with that name, and
 * makes the former consumer read the variable. InsertParallel wraps the selected box and a new
 * placeholder BOOL operand in a parallel element fed by the box's former first input, then selects
 * the new operand.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Diagnostics;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.SafetyEditor;
using PELTELOR.ElreVia.ToolBox;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.Commands;
using PELTELOR.ElreVia.Core.UndoManager;
using PELTELOR.ElreVia.Bookmarks;

using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.Safety.NWLObject;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
    #region Standard-NWL-Editor

    /// <summary>
    /// NWL-Editor
    /// </summary>
    public partial class NWLEditor : UserControl, IHasToolBoxItems2, IHasToolBoxItems, IHasBookmarks, IPrintableEx, INotifyOnVisibilityChanged, IHasAssociatedOnlineHelpTopic, IEditorBasedFindReplace, ISupportsMultiSelection, ISafetyNWLEditor2, ISafetyNWLEditor, IEditorView, IView, IEditor, IHasOnlineMode3, IHasOnlineMode2, IHasOnlineMode
    {
        #region Commands

        /// <summary>
        /// Returns without change when there is no implementation object, no current network (index
        /// -1) or no work object, or when the selection is neither a tree nor an operand whose
        /// parent is a box.
        /// </summary>
        internal void InsertBranch(string[] arguments)
        {
            INWLImplementationObject impl = this.GetImplementationObject(false);
            if (impl != null)
            {
                NWLCurrentSelection sel = new NWLCurrentSelection(arguments, 1, impl, true);

                if (sel.IndexCurrentNetwork != -1 && sel.WorkObject != null)
                {
                    // Either cast may give null; the code below picks subtree mode when omNewTree
                    // is set and operand-rename mode otherwise.
                    IBoxTree omNewTree = sel.WorkObject as IBoxTree;
                    IOperand omNewOperand = sel.WorkObject as IOperand;
                    IBoxTree ptrTreeParent = sel.Parent;
                    int iNoOfParentPin = sel.IndexInParent;

                    #region Wenn aus Box an INPIN clicked, wird erneut and Inpin gezeichnet

                    // For an operand selected under this element-type constant, a branch can only
                    // be made inside an AND box; the inputs before the clicked pin are regrouped
                    // first.
                    if (sel.WorkObject is IBoxTreeOperand && sel.TypeOfFocusedElement == 105553116266496L)
                    {
                        //Box
                        IBoxTreeBox ptrInPinTree = ptrTreeParent as IBoxTreeBox;
                        // Example: an AND with inputs a, b, c, d and pin 2 clicked moves a and b
                        // into a new AND. The original becomes (newAND, c, d), and the pin resets
                        // to 0 so the new AND is the subtree that gets branched.
                        if (ptrInPinTree != null && ptrInPinTree.BoxType.ToUpperInvariant().Trim() == "AND" && iNoOfParentPin > 0)
                        {
                            //beschaltet ab Pin 0 <> 1: Es ist ein "AND" --> uebernehme Pin 0 bis (z.B.) 1 in neue "AND"-Box
                            IBoxTree[] omInPinTree = ptrInPinTree.InputItemList;

                            IBoxTreeBox omNewAndBox = APEnvironment.CreateBoxTreeBox();
                            omNewAndBox.BoxType = "AND";
                            for (int i = 0; i < iNoOfParentPin; i++)
                            {
                                omNewAndBox.AppendInputItem(omInPinTree[i]);
                                // Each pass removes the current first input, so after
                                // iNoOfParentPin passes the first iNoOfParentPin original inputs
                                // are gone from the old box.
                                ptrInPinTree.RemoveInputItem(0);
                            }
                            omNewTree = omNewAndBox;
                            ptrInPinTree.InsertInputItem(0, omNewAndBox);
                            iNoOfParentPin = 0;
                        }
                        else
                        {
                            // A non-AND parent or pin 0 leaves the network untouched.
                            return;
                        }
                    }
                    #endregion
                    if (omNewTree != null || (omNewOperand != null &&
                                              ptrTreeParent is IBoxTreeBox))
                    {
                        //im Ast:      --o0-------
                        //                 |
                        //             ----o1------
                        string sNewAddress; string sOldAddress = "???";

                        // The implementation fetched with true supplies the branch counter; if it
                        // is missing, the command stops here.
                        INWLImplementationObject ptrImplProgram = this.GetImplementationObject(true);
                        if (ptrImplProgram == null)
                            return;


                        int scount = ptrImplProgram.GetNextBranchCounter();
                        // The custom format puts the literal prefix "_B" before a number padded to
                        // four digits, e.g. counter 7 gives "_B0007" and 12345 gives "_B12345".
                        sNewAddress = scount.ToString("_B0000");
                        IBoxTree omTree = null;

                        if (omNewTree != null)
                        {
                            // Teilast wird neuem Operanden zugewiesen
                            // Erstellung des neuen Operands
                            IOperand omNewOp = GetOperand();
                            // Subtree mode: the selected subtree becomes the right side of a new
                            // assignment to the branch variable.
                            omNewOp.OperandExpr = sNewAddress;
                            // Erstellung der Zuweisung
                            var omNewAs = APEnvironment.CreateBoxTreeAssign();
                            omNewAs.Outputs.AppendOutputItem(omNewOp);
                            omNewAs.RValue = omNewTree;
                            // Hinzufuegen der Zuweisung vor dem Wurzelbaum von omNewTree
                            omTree = sel.CurrentNetwork.GetTree(sel.IndexNetworkItem);
                            // The assignment takes the root's slot and the root is kept in omTree.
                            // After the insert the old root sits at index + 1, which is why that
                            // index is removed next.
                            sel.CurrentNetwork.InsertTree(sel.IndexNetworkItem, omNewAs);
                            // alter Baum wird entfernt
                            sel.CurrentNetwork.RemoveNetworkItem(sel.IndexNetworkItem + 1);
                        }
                        else
                        {
                            // neuem Operand wird alter zugewiesen
                            // Umbennenung existierenden Operand
                            sOldAddress = omNewOperand.OperandExpr;

                            // Operand mode: the clicked operand now writes the branch variable,
                            // and its old name is kept in sOldAddress for the assignment built
                            // below.
                            omNewOperand.OperandExpr = sNewAddress;
                        }

                        // The split point is placed no earlier than right after the edited item.
                        var lNewPos = sel.IndexNetworkItem + 1;

                        if (_dmView == NWLDisplayMode.Statement)
                        {
                            // Am Ende vom vorderen Programmteil wird eingehaengt
                            for (; lNewPos < sel.CurrentNetwork.NetworkItemCount; lNewPos++)
                            {
                                // In statement view the split point goes in front of the next
                                // existing split point, or at the end of the network if none
                                // follows.
                                IOperand omTest = sel.CurrentNetwork.GetSplitPoint(lNewPos);
                                if (omTest != null) break;
                            }
                        }


                        // Erstellung des Abzweigs
                        IOperand omSplitOperand = GetOperand();
                        omSplitOperand.OperandExpr = sNewAddress;
                        sel.CurrentNetwork.InsertSplitPoint(lNewPos, omSplitOperand);

                        // Alten Verweis ersetzen
                        IBoxTreeOperand omNewBoxOperand = GetBoxTreeOperand();
                        // This reference to the branch variable replaces the moved subtree in its
                        // former parent.
                        omNewBoxOperand.Operand.OperandExpr = sNewAddress;

                        if (omNewTree != null)
                        {
                            // Tree wird der neuen Operanden-MergeBox zugewiesen

                            if (ptrTreeParent != null)
                            {
                                if (ptrTreeParent is IBoxTreeBox)
                                {
                                    IBoxTreeBox ptrBox = ptrTreeParent as IBoxTreeBox;
                                    // The parent's input at the clicked pin (0 after AND
                                    // regrouping) now reads the branch variable instead of the
                                    // subtree.
                                    Common.ReplaceBoxInput(ptrBox, iNoOfParentPin, omNewBoxOperand);
                                }
                                else if (ptrTreeParent is IBoxTreeAssign)
                                {
                                    // Neuer Eingang
                                    IBoxTreeAssign ptrAssign = ptrTreeParent as IBoxTreeAssign;
                                    // An assignment parent gets the reference as its whole right
                                    // side.
                                    ptrAssign.RValue = omNewBoxOperand;
                                }
                                else
                                    Debug.Assert(false, "No parent found");
                            }
                        }

                        // Statement view: first skip empty items, then move past the run of trees
                        // that follows, ending on the next empty item or at the end. Otherwise the
                        // position is one past the new split point.
                        if (_dmView == NWLDisplayMode.Statement)
                        {
                            // Einsparung des Programmteils (evtl. Freiraum entstehen lassen)
                            for (; lNewPos < sel.CurrentNetwork.NetworkItemCount; lNewPos++)
                            {
                                if (sel.CurrentNetwork.GetTree(lNewPos) != null) break;
                            }
                            for (; lNewPos < sel.CurrentNetwork.NetworkItemCount; lNewPos++)
                            {
                                if (sel.CurrentNetwork.GetTree(lNewPos) == null) break;
                            }
                        }
                        else
                            lNewPos = lNewPos + 1;

                        // Einsparung des neuAst-Programmteils (neue Zuweisung wird hinzugefuegt)
                        if (omTree != null && ptrTreeParent != null)
                        {
                            // The old root, now reading the branch variable, is placed after the
                            // split point. lNewPos advances so the new branch assignment follows
                            // it.
                            sel.CurrentNetwork.InsertTree(lNewPos, omTree);
                            lNewPos++;

                        }
                        // Erstellung des neuen Astes (eine neue Zuweisung wird hinzugefuegt)
                        IBoxTreeAssign omAssign = APEnvironment.CreateBoxTreeAssign();
                        omNewBoxOperand = GetBoxTreeOperand();
                        omNewBoxOperand.Operand.OperandExpr = sNewAddress;
                        IOperand omAssignOperand = GetOperand();
                        // In operand mode the new assignment writes the old operand name from the
                        // branch variable. In subtree mode the output operand is left as
                        // GetOperand returns it.
                        if (omNewOperand != null)
                        {
                            omAssignOperand.OperandExpr = sOldAddress;
                        }

                        omAssign.Outputs.AppendOutputItem(omAssignOperand);
                        omAssign.RValue = omNewBoxOperand;
                        // The new branch is an assignment whose right side reads the branch
                        // variable.
                        sel.CurrentNetwork.InsertTree(lNewPos, omAssign);

                        // Branches are reordered before the changed network is passed on as a
                        // replacement for the network at its index.
                        SortBranches(sel.CurrentNetwork);

                        this.PerformAction( new ReplaceNetworkAction( this, sel.IndexCurrentNetwork, sel.CurrentNetwork ) );
                    }
                }
            }
        }


        

        /// <summary>
        /// Reads arguments[0] as the negation flag and arguments[2] as a position. Only a selected
        /// box whose first input is non-null is changed; every other selection leaves the network
        /// as it was.
        /// </summary>
        internal void InsertParallel(string[] arguments)
        {
            INWLImplementationObject impl = this.GetImplementationObject(false);
            if (impl != null)
            {
                NWLCurrentSelection sel = new NWLCurrentSelection(arguments, 3, impl, true);
                
                if (sel.IndexCurrentNetwork != -1)
                {
                    // Only the value 1 means negated. Convert.ToInt32 throws on a non-numeric
                    // string.
                    bool bNegation = Convert.ToInt32(arguments[0]) == 1;
                    IBoxTreeOperand omOperand = GetBoxTreeOperand();
                    // The new operand starts as a BOOL placeholder named "???".
                    omOperand.Operand.OperandExpr = "???";
                    omOperand.Operand.Type = "BOOL";
                    // Negation is only set when the operand's flags implement IFlags2; otherwise
                    // the flag is dropped.
                    if (omOperand.Flags is IFlags2)
                    {
                        (omOperand.Flags as IFlags2).Negation2 = bNegation;
                    }
                    Pos lPosition = Common.ToPosition(arguments[2]);

                    if (sel.WorkObject is IBoxTreeBox){
                        IBoxTreeBox ptrBox = sel.WorkObject as IBoxTreeBox;
                        if (ptrBox.InputItemList.Length != 0)
                        {
                            // Setze ins erste Inpin
                            IBoxTree omOldTree = ptrBox.InputItemList[0];
                            IBoxTree omParent = sel.Parent;

                            if (omOldTree != null)
                            {
                                IBoxTreeParallel omNewTree = APEnvironment.CreateBoxTreeParallel();
                                omNewTree.Mode = OperationMode.debug;
                                // A terminator with an empty input replaces the box's first input.
                                // This detaches the old tree so it can feed the parallel element
                                // instead.
                                IBoxTreeTerminator omTermi = APEnvironment.CreateBoxTreeTerminator();
                                omTermi.SetInputTree(0, null);
                                ptrBox.SetInputTree(0, omTermi);

                                // Pos.Up puts the new operand before the box in the parallel; any
                                // other position puts it after.
                                if (lPosition == Pos.Up)
                                {
                                    omNewTree.Append(omOperand);
                                    omNewTree.Append(ptrBox);
                                }
                                else
                                {
                                    omNewTree.Append(ptrBox);
                                    omNewTree.Append(omOperand);
                                }

                                // The box's former first input now drives the whole parallel
                                // element.
                                omNewTree.SetInputTree(0, omOldTree);

                                // The parallel takes the box's former place, and the slot is
                                // chosen by the kind of parent.
                                if (omParent is IBoxTreeAssign)
                                {
                                    IBoxTreeAssign ptrAssign = omParent as IBoxTreeAssign;
                                    ptrAssign.SetInputTree(0, omNewTree);                                
                                }
                                else if (omParent is IBoxTreeBox)
                                {
                                    // Zur Zeit alle AND - Bedingungen
                                    BoxTreeRangeSelection psel = new BoxTreeRangeSelection( sel );
                                    // For a box parent, the range selection supplies the enclosing
                                    // box and the start index of the slot that the parallel
                                    // replaces.
                                    if (psel.RangeParent != null && psel.RangeParent is IBoxTreeBox)
                                    {
                                        IBoxTreeBox ptrBoxAnd = psel.RangeParent as IBoxTreeBox;
                                        if (ptrBoxAnd.BoxType.ToUpperInvariant().Trim() == "AND")
                                        {
                                            ptrBoxAnd.SetInputTree(psel.StartIndex, omNewTree);
                                        }
                                        else
                                        {
                                            ptrBoxAnd.SetInputTree(psel.StartIndex, omNewTree);
                                        }
                                    }
                                }
                                else if (omParent is IBoxTreeDemux)
                                {
                                    IBoxTreeDemux omDemux = omParent as IBoxTreeDemux;
                                    omDemux.SetInputTree(0, omNewTree);
                                }
                                else if (omParent is IBoxTreeParallel)
                                {
                                    IBoxTreeParallel omParallel = omParent as IBoxTreeParallel;
                                    // With no index in the parent, -1 is passed to SetInputTree;
                                    // otherwise the parallel replaces the item at that index.
                                    if (sel.IndexInParent == -1)
                                    {
                                        omParallel.SetInputTree(-1, omNewTree);
                                    }
                                    else
                                    {
                                        omParallel.Set(sel.IndexInParent, omNewTree);
                                    }
                                }
                                else if (omParent == null)
                                {
                                    // With no parent, the box was a network root, so the parallel
                                    // replaces that network item directly.
                                    sel.CurrentNetwork.SetTree(sel.IndexNetworkItem, omNewTree);
                                }

                                this.PerformAction(new ReplaceNetworkAction(this, sel.IndexCurrentNetwork, sel.CurrentNetwork));

                                // Selects the new operand by combining its Id with the same
                                // element-type constant tested in InsertBranch.
                                Select(PositionHelper.CombinePosition(NWLElementPosition.Combine(omOperand.Id, 105553116266496L), 0), -1);

                            }
                        }
                    }
                }
            }
        }


        #endregion
    }
    #endregion
}
