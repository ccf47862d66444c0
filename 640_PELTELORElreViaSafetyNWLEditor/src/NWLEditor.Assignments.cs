/*
 * Editing commands for a network editor that work on the selected element: zoom pass-throughs,
 * adding an input pin, negation, edge triggers, set/reset, and inserting assignment, jump or
 * return outputs. Each command takes a string argument array. It gets the implementation object
 * and builds an NWLCurrentSelection from the arguments, starting at an offset that depends on the
 * command. It then changes the selected tree objects or their flags in place, passes the edited
 * current network to PerformAction through a ReplaceNetworkAction, and only after that selects or
 * restores the selection. In IL view, assignment insertion adds an IL statement through
 * InsertILLinesAction instead.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Diagnostics;
using System.Collections.Generic;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Bookmarks;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.AutoDeclare;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.Core.Compiler;
using PELTELOR.ElreVia.Core.Network;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Controls;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.ToolBox;
using PELTELOR.ElreVia.OnlineUI;

using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.Safety.NWLObject;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
    public partial class NWLEditor : UserControl, IHasToolBoxItems2, IHasBookmarks,
                                          IPrintableEx,
                                          ISafetyNWLEditor2, ISupportsMultiSelection,
                                          INotifyOnVisibilityChanged, IHasAssociatedOnlineHelpTopic,
                                          IEditorBasedFindReplace, IHasOnlineMode3
    {
        /// <summary>
        /// Passes the value straight to the graphics editor control, with no range check here.
        /// </summary>
        public void SetZoomFactor(float fZoomFactor)
        {
            _gfxEdControl.ZoomFactor = fZoomFactor;
        }

        /// <summary>
        /// Passes the flag straight to the graphics editor control.
        /// </summary>
        public void SetZoomButtonVisible(bool bEnabled)
        {
            _gfxEdControl.ZoomButtonVisible = bEnabled;
        }

        /// <summary>
        /// Inserts the input.
        /// </summary>
        /// <param name="arguments">The arguments.</param>
        internal void InsertInput(string[] arguments)
        {
            // If no implementation object is returned, the command does nothing.
            var nwlImplObj = GetImplementationObject(false);
            if (nwlImplObj != null)
            {
                // For this command, selection data starts at argument index 0, because no
                // command-specific argument comes before it.
                var nwlCurSel = new NWLCurrentSelection(arguments, 0, nwlImplObj, true);

                // Set only when one of the two branches really adds a pin; the network is
                // committed and the selection moved only in that case.
                var insertInput = false;
                
                // A network index of -1 means the arguments resolved to no network, so nothing is
                // changed.
                if (nwlCurSel.IndexCurrentNetwork != -1 && nwlCurSel.WorkObject != null)
                {
                    // One new operand is created up front; whichever branch runs adds it, and its
                    // operand id is later used to select it.
                    var boxTreeOperand = GetBoxTreeOperand();
                    // A conditional cast, so box is null when the focused work object is not a
                    // box.
                    var box = nwlCurSel.WorkObject as IBoxTreeBox2;
                    Tuple<string,string> boxparam = null;
                    // For boxes with extensible inputs, the name and type of the last existing
                    // input parameter are captured so the new pin can copy them; with 3 inputs,
                    // index 2 is read.
                    if (_adapter.ContainsExtensibleInputs(box))
                    {
                        boxparam = new Tuple<string, string>((box as IBoxTreeBox).InputParams.Names[(box as IBoxTreeBox).InputItemList.Count() -1 ], (box as IBoxTreeBox).InputParams.Types[(box as IBoxTreeBox).InputItemList.Count() - 1]);
                    }

                    // First case: the focus is on the box tree itself and the box has room, so the
                    // pin is appended at the end; for example, with a maximum of 4 pins and 3
                    // present, one more is allowed.
                    if (box != null && nwlCurSel.TypeOfFocusedElement == NWLElementType.NWLTREE && box.MaxInputPinCount > (box as IBoxTreeBox).InputItemList.Length)
                    {
                        (box as IBoxTreeBox).AppendInputItem(boxTreeOperand);

                        // Only IBoxTreeBox6 exposes per-input flags, so the matching parameter and
                        // the extensible flag are added only for those boxes.
                        if (boxparam != null && box is IBoxTreeBox6)
                        {
                            (box as IBoxTreeBox).InputParams.AppendParam(boxparam.Item1, boxparam.Item2);
                            // The newly appended pin is the last item, so its index is the count
                            // minus one.
                            var index = (box as IBoxTreeBox).InputItemList.Count() - 1; 
                            // The flag is read, marked extensible through the adapter and then
                            // written back with SetInputFlag, so the change is applied through the
                            // box.
                            var flag = (box as IBoxTreeBox6).InputFlags[index];
                            _adapter.SetFlagExtensible(flag, true);
                            (box as IBoxTreeBox6).SetInputFlag(index, flag);
                        }

                        insertInput = true;
                    }
                    else
                    {
                        // Otherwise the focused element is treated as one of a box's inputs; the
                        // parent box gets the new pin at the child's index, which moves that input
                        // and later ones one place to the right.
                        box = nwlCurSel.Parent as IBoxTreeBox2;
                        if (box != null && box.MaxInputPinCount > (box as IBoxTreeBox).InputItemList.Length)
                        {
                            (box as IBoxTreeBox).InsertInputItem(nwlCurSel.IndexInParent, boxTreeOperand);
                            // The parameter is inserted at the same index, so parameter names and
                            // types stay aligned with the input items.
                            if (boxparam != null)
                            {
                                (box as IBoxTreeBox).InputParams.InsertParam(nwlCurSel.IndexInParent, boxparam.Item1, boxparam.Item2);
                            }
                            insertInput = true;
                        }
                    }

                    // When no room was found in either case, nothing is committed and the
                    // selection is unchanged.
                    if (insertInput)
                    {
                        // Commits the edited network object back at its index.
                        PerformAction(new ReplaceNetworkAction(this, nwlCurSel.IndexCurrentNetwork, nwlCurSel.CurrentNetwork));

                        //select the new operand
                        Select(PositionHelper.CombinePosition(NWLElementPosition.Combine(boxTreeOperand.Operand.Id, 0), 0), boxTreeOperand.Operand.OperandExpr.Length);
                    }
                }
            }
        }

        /// <summary>
        /// Negates the selected element.
        /// </summary>
        /// <param name="arguments">The arguments.</param>
        internal void Negate(string[] arguments)
        {
            // As in the other commands, a missing implementation object ends the command silently.
            var nwlImplObj = GetImplementationObject(false);
            if (nwlImplObj != null)
            {
                // Selection data starts at argument index 0; the same arguments are later passed
                // to RestoreSelection.
                var nwlCurSel = new NWLCurrentSelection(arguments, 0, nwlImplObj, true);

                // Both a resolved network and a work object are required before any flag is
                // touched.
                if (nwlCurSel.IndexCurrentNetwork != -1 && nwlCurSel.WorkObject != null)
                {
                    // A plain operand is negated directly. In this branch and most others, rising
                    // and falling edges are cleared first, so negation and edge triggers do not
                    // coexist.
                    if (nwlCurSel.WorkObject is IOperand)
                    {
                        // Safe cast here, because the type test above already matched.
                        var operand = nwlCurSel.WorkObject as IOperand;
                        operand.Flags.Rtrig = false;
                        operand.Flags.Ftrig = false;
                        (operand.Flags as IFlags2).Negation2 = !Common.IsNegated(operand.Flags);
                    }
                    else
                    {
                        // With NewSemantics, the element type picks which object's flags change;
                        // otherwise the older path only toggles the work tree's own flags.
                        if (Common.NewSemantics)
                        {
                            // The box itself is negated only when the focus is on its command
                            // part.
                            if (nwlCurSel.WorkObject is IBoxTreeBox && nwlCurSel.TypeOfFocusedElement == NWLElementType.TREEBOXCOMMAND)
                            {
                                var box = nwlCurSel.WorkObject as IBoxTreeBox;
                                box.Flags.Rtrig = false;
                                box.Flags.Ftrig = false;
                                (box.Flags as IFlags2).Negation2 = !Common.IsNegated(box.Flags);
                            }
                            else if (nwlCurSel.WorkObject is IBoxTreeOperand &&
                                (nwlCurSel.TypeOfFocusedElement == NWLElementType.TREEOUTPUT || nwlCurSel.TypeOfFocusedElement == NWLElementType.NWLTREE))
                            {
                                // A box-tree operand is negated when the focus is on an output or
                                // on the tree element.
                                var operand = nwlCurSel.WorkObject as IBoxTreeOperand;
                                operand.Flags.Rtrig = false;
                                operand.Flags.Ftrig = false;
                                (operand.Flags as IFlags2).Negation2 = !Common.IsNegated(operand.Flags);
                            }
                            else if (nwlCurSel.Parent is IBoxTreeBox6)
                            {
                                // Otherwise the focus is on one of the parent box's inputs, and
                                // the per-input flag at IndexInParent is toggled.
                                var box = nwlCurSel.Parent as IBoxTreeBox6;
                                var index = nwlCurSel.IndexInParent;

                                // An index past the end of InputFlags changes nothing, but the
                                // network is still committed below.
                                if (index < box.InputFlags.Length)
                                {
                                    // Read, change, then write back through SetInputFlag, the same
                                    // pattern as in InsertInput.
                                    var flag = box.InputFlags[index];
                                    flag.Rtrig = false;
                                    flag.Ftrig = false;
                                    flag.Negation2 = !Common.IsNegated(flag);
                                    box.SetInputFlag(index, flag);
                                }

                            }
                            else if (nwlCurSel.Parent is IBoxTreeAssign)
                            {
                                // For an assignment, only its negation is toggled; this branch
                                // does not clear edge flags.
                                var box = nwlCurSel.Parent as IBoxTreeAssign;
                                (box.Flags as IFlags2).Negation2 = !Common.IsNegated(box.Flags);
                            }
                        }
                        else
                        {
                            // The legacy path flips the stored Negation2 bit directly, without
                            // calling Common.IsNegated.
                            var nwlTree = nwlCurSel.WorkObject as IBoxTree;
                            if (nwlTree != null)
                            {
                                nwlTree.Flags.Rtrig = false;
                                nwlTree.Flags.Ftrig = false;
                                (nwlTree.Flags as IFlags2).Negation2 = !(nwlTree.Flags as IFlags2).Negation2;
                            }
                        }
                    }

                    //store the change into the network editor object
                    PerformAction(new ReplaceNetworkAction(this, nwlCurSel.IndexCurrentNetwork, nwlCurSel.CurrentNetwork));

                    //select the stuff after editing
                    RestoreSelection(arguments);
                }
            }
        }

        /// <summary>
        /// switches the trigger of a variable
        /// </summary>
        /// <param name="arguments">Argument: command, network index, work network, element type, index</param>
        internal void Trigger(string[] arguments)
        {
            // A missing implementation object makes the command do nothing, although the mode
            // argument is still parsed.
            var nwlImplObj = GetImplementationObject(false);
            // Argument 0 is the trigger mode: 0 none, 1 cycle, 2 rising, 3 falling. A non-numeric
            // string throws from Convert.ToInt32.
            var trigger = Convert.ToInt32(arguments[0]);
            if (nwlImplObj != null)
            {
                // Selection data starts at index 1, because index 0 holds the mode.
                var nwlCurSel = new NWLCurrentSelection(arguments, 1, nwlImplObj, true);

                if (nwlCurSel.IndexCurrentNetwork != -1 && nwlCurSel.WorkObject != null)
                {
                    // Holds the flags to edit; the branches below fill it from an input pin, an
                    // assignment or the work tree.
                    IFlags2 flag = null;
                    // Stays null except in the input-pin case, where it later signals that the
                    // flag must be written back into the box.
                    IBoxTreeBox6 box = null;
                    // With NewSemantics, inputs and assignments use the parent's flags rather than
                    // the work object's own.
                    if (Common.NewSemantics && (nwlCurSel.TypeOfFocusedElement == NWLElementType.TREEINPUT || nwlCurSel.TypeOfFocusedElement == NWLElementType.TREEASSIGN))
                    {
                        if (nwlCurSel.TypeOfFocusedElement == NWLElementType.TREEINPUT)
                        {
                            // For an input, the per-input flag of the parent box is used.
                            box = nwlCurSel.Parent as IBoxTreeBox6;
                            if (box != null)
                            {
                                var index = nwlCurSel.IndexInParent;
                                // The bound is checked against InputItemList, while the flag is
                                // read from InputFlags at the same index.
                                if (index < box.InputItemList.Length)
                                {
                                    flag = box.InputFlags[index];
                                }
                            }
                        }
                        else if (nwlCurSel.TypeOfFocusedElement == NWLElementType.TREEASSIGN && nwlCurSel.Parent is IBoxTreeAssign && nwlCurSel.Parent.Flags is IFlags2)
                        {
                            // For an assignment, the parent assignment's flags are edited, but
                            // only if they support IFlags2.
                            flag = (IFlags2)nwlCurSel.Parent.Flags;
                        }
                                
                    }
                    else
                    {
                        // All other cases use the flags of the work object when it is a box tree.
                        var nwlTree = nwlCurSel.WorkObject as IBoxTree;
                        if (nwlTree != null)
                        {
                            // A conditional cast, so flag is null if the flags do not implement
                            // IFlags2.
                            flag = nwlTree.Flags as IFlags2;
                        }
                    }

                    // The assert is checked only in debug builds.
                    Debug.Assert(flag != null);

                    // Each case also clears Reset, so choosing an edge removes a reset marking.
                    switch (trigger)
                    {
                        //no edge
                        case 0:
                            // Returns early when no edge is set, so an unchanged network is
                            // neither committed nor reselected.
                            if (!flag.Rtrig && !flag.Ftrig) return;
                            flag.Reset = false;
                            flag.Rtrig = false;
                            flag.Ftrig = false;
                            break;
                        //cycle through the edges
                        case 1:
                            flag.Reset = false;
                            // Cycles rising to falling to none to rising; for example, with Rtrig
                            // set, the result is Ftrig only.
                            if (flag.Rtrig)
                            {
                                flag.Rtrig = false;
                                flag.Ftrig = true;
                            }
                            else if (flag.Ftrig)
                            {
                                flag.Rtrig = false;
                                flag.Ftrig = false;
                            }
                            else
                            {
                                flag.Rtrig = true;
                                flag.Ftrig = false;
                            }
                            break;
                        //rising edge
                        case 2:
                            // Already rising-only, so it returns without committing.
                            if (flag.Rtrig && !flag.Ftrig) return;
                            flag.Reset = false;
                            flag.Rtrig = true;
                            flag.Ftrig = false;
                            break;
                        //falling edge
                        case 3:
                            // Already falling-only, so it returns without committing.
                            if (!flag.Rtrig && flag.Ftrig) return;
                            flag.Reset = false;
                            flag.Rtrig = false;
                            flag.Ftrig = true;
                            break;
                        // An unknown mode returns before any commit, but the Reset change is
                        // skipped too, since Reset is only cleared inside valid cases.
                        default: return;//invalid arg
                    }
                    // Only the input-pin case needs the edited flag stored back at its index.
                    if (box != null)
                    {
                        box.SetInputFlag(nwlCurSel.IndexInParent, flag);
                    }

                    // Commits the network after the flag change.
                    PerformAction(new ReplaceNetworkAction(this, nwlCurSel.IndexCurrentNetwork, nwlCurSel.CurrentNetwork));

                    // Restores the selection from the arguments after the mode argument at index
                    // 0.
                    RestoreSelection(1, arguments);
                }
            }
        }


        /// <summary>
        /// Sets the reset of an operand or function block
        /// </summary>
        /// <param name="arguments">Argument: command, network index, work network, element type, index</param>
        internal void SetReset(string[] arguments)
        {
            var nwlImplObj = GetImplementationObject(false);
            // Argument 0 is the mode: 0 nothing, 1 toggle, 2 set, 3 reset.
            var opType = Convert.ToInt32(arguments[0]);
            
            if (nwlImplObj != null)
            {
                // Selection data starts at index 1, after the mode.
                var nwlCurSel = new NWLCurrentSelection(arguments, 1, nwlImplObj, true);

                if (nwlCurSel.IndexCurrentNetwork != -1 && nwlCurSel.WorkObject != null)
                {
                    // Only operand work objects are handled; anything else returns without a
                    // commit.
                    var operand = nwlCurSel.WorkObject as IOperand;
                    if (operand != null)
                    {
                        var flags = operand.Flags as IFlags2;
                        // The assert is checked only in debug builds.
                        Debug.Assert(flags != null);

                        // Every valid case clears both edge triggers.
                        switch (opType)
                        {
                            //nothing
                            case 0:
                                // Already plain, so it returns without committing.
                                if (!flags.Reset && !flags.Rtrig && !flags.Ftrig) return;
                                flags.Reset = false;
                                flags.Rtrig = false;
                                flags.Ftrig = false;
                                break;
                            //toggle set/reset
                            case 1:
                                // Toggle order as coded: with Set2 on, Reset is turned on; with
                                // only Reset on, it is turned off; with neither, Set2 is turned
                                // on. Set2 is never cleared here.
                                flags.Rtrig = false;
                                flags.Ftrig = false;
                                if (flags.Set2)
                                    flags.Reset = true;
                                else if (flags.Reset)
                                    flags.Reset = false;
                                else
                                    flags.Set2 = true;

                                break;
                            //set
                            case 2:
                                // Already set without edges, so it returns without committing.
                                if (flags.Set2 && !flags.Rtrig && !flags.Ftrig) return;
                                flags.Set2 = true;
                                flags.Rtrig = false;
                                flags.Ftrig = false;
                                break;
                            //reset
                            case 3:
                                // Already reset without edges, so it returns without committing.
                                if (flags.Reset && !flags.Rtrig && !flags.Ftrig) return;
                                flags.Reset = true;
                                flags.Rtrig = false;
                                flags.Ftrig = false;
                                break;
                            // An unknown mode returns without committing.
                            default: return;//invalid operand type
                        }//switch (opType)

                        // Commits the network after the flag change.
                        PerformAction(new ReplaceNetworkAction(this, nwlCurSel.IndexCurrentNetwork, nwlCurSel.CurrentNetwork));

                        // Restores the selection, skipping the mode argument at index 0.
                        RestoreSelection(1, arguments);
                    }
                }
            }//(nwlImplObj != null)
        }

        /// <summary>
        /// Inserts an assign operation.
        /// </summary>
        /// <param name="arguments">argument 0: command; argument 1: symbolname; argument 2: posINetworkItem</param>
        internal void InsertAssign(string[] arguments)
        {
            // The command name in argument 0 decides the kind of output; the "LD" variants of set
            // and reset count as set and reset.
            var isJmp = arguments[0] == "jump";
            var isRet = arguments[0] == "return";
            var isSet = (arguments[0] == "set") || (arguments[0] == "setLD");
            var isRes = (arguments[0] == "reset") || (arguments[0] == "resetLD");
            // A null symbol name becomes empty, and an empty name leaves the operand's default
            // expression.
            var sOperand = string.IsNullOrEmpty(arguments[1]) ? string.Empty : arguments[1];
            // Argument 2 is a position. Inside is used later to replace an existing assignment
            // output instead of inserting next to it.
            var posinNwlItem = Common.ToPosition(arguments[2]);
            var bInsert = posinNwlItem == Pos.Inside;
            // Selection data for this command starts at argument index 3.
            var nwlImplObj = GetImplementationObject(false);

            if (nwlImplObj != null)
            {
                var nwlCurSel = new NWLCurrentSelection(arguments, 3, nwlImplObj, true);

                // Without a resolved network there is nothing to insert into.
                if (nwlCurSel.IndexCurrentNetwork == -1)
                    return;

                // Graphical views build box-tree objects; the IL view inserts an IL statement in
                // the else branch.
                if (View != NWLDisplayMode.IL)
                {
                    IBoxTreeAssign assignBox;
                    IOperand op;
                    string opType;
                    long nSelectTo;
                    IFlags2 flag;

                    if (nwlCurSel.TypeOfFocusedElement == NWLElementType.NWLASSIGNMENTIN)
                    {
                        // A focus on an assignment's input or output forces the position to Right.
                        posinNwlItem = Pos.Right;
                    }
                    else if (nwlCurSel.TypeOfFocusedElement == NWLElementType.NWLASSIGNMENTOUT)
                    {
                        posinNwlItem = Pos.Right;
                    }
                    //create the assign box
                    assignBox = APEnvironment.CreateBoxTreeAssign();
                    // Operand for the new assignment output; some branches below use it without
                    // the new assignment box.
                    op = GetOperand();

                    // LD commands give a BOOL-typed, boolean operand; the others leave the type
                    // empty.
                    if (arguments[0] == "assignLD" || arguments[0] == "setLD" || arguments[0] == "resetLD")
                    {
                        opType = "BOOL";
                        (op as IOperand2).Boolean = true;
                    }
                    else {
                        opType = "";
                        (op as IOperand2).Boolean = false;
                    }

                    // Element type used for selection at the end; 0 unless this is a return, which
                    // uses OPERAND.
                    nSelectTo = 0;

                    if (isRet)
                    {
                        nSelectTo = NWLElementType.OPERAND;
                    }

                    flag = op.Flags as IFlags2;
                    // The assert is checked only in debug builds.
                    Debug.Assert(flag != null);

                    // Jump and return flags come straight from the command; reset is checked
                    // before set.
                    flag.Jump = isJmp;
                    flag.Return = isRet;
                    if (isRes)
                    {
                        flag.Reset = true;
                    }
                    else if (isSet)
                    {
                        flag.Set2 = true;
                    }
                    // Empty unless an LD command set BOOL above.
                    op.Type = opType;

                    // An empty symbol keeps the operand's default expression, which is later
                    // selected for editing.
                    if (!string.IsNullOrEmpty(sOperand))
                    {
                        op.OperandExpr = sOperand;
                    }

                    // Makes op the output of the new assignment; the branches below decide where
                    // the box, or only op, goes.
                    assignBox.Outputs.AppendOutputItem(op);

                    // Top-level cases: an empty network, a focus on an assignment's input or
                    // output, or an element with no parent.
                    if ((nwlCurSel.CurrentNetwork.NetworkItemCount == 0) ||
                        (nwlCurSel.TypeOfFocusedElement == NWLElementType.NWLASSIGNMENTIN) ||
                        (nwlCurSel.TypeOfFocusedElement == NWLElementType.NWLASSIGNMENTOUT) || nwlCurSel.Parent == null)
                    {
                        //empty box, insert trash
                        if (nwlCurSel.CurrentNetwork.NetworkItemCount == 0)
                        {
                            // In parenthesis view the right-hand side is a terminator with an
                            // empty input; otherwise a placeholder operand of the same type is
                            // used.
                            if (_dmView == NWLDisplayMode.PARENTHESIS)
                            {
                                //create trash
                                var trash = APEnvironment.CreateBoxTreeTerminator();
                                // Leaves input 0 of the terminator empty.
                                trash.SetInputTree(0, null);

                                //fill in assignment
                                assignBox.RValue = trash;
                            }
                            else
                            {
                                //create fake operand
                                var fake = GetBoxTreeOperand();
                                // The placeholder gets the same type as the output operand.
                                fake.Operand.Type = opType;

                                // The placeholder's Boolean flag follows whether View is
                                // PARENTHESIS.
                                if (fake.Operand is IOperand2)
                                    (fake.Operand as IOperand2).Boolean = View == NWLDisplayMode.PARENTHESIS;

                                //fill in assignment
                                assignBox.RValue = fake;
                            }
                            //add assignment
                            nwlCurSel.CurrentNetwork.AppendTree(assignBox);
                        }
                        //focussed editor item, insert item in list
                        else if (nwlCurSel.TypeOfFocusedElement == NWLElementType.NWLASSIGNMENTIN)
                        {
                            //select the selected item
                            var selItem = nwlCurSel.CurrentNetwork.GetTree(nwlCurSel.IndexNetworkItem);

                            //fill in assignment
                            assignBox.RValue = selItem;

                            //set the selected item to the assignment
                            nwlCurSel.CurrentNetwork.SetTree(nwlCurSel.IndexNetworkItem, assignBox);
                        }
                        else
                        {
                            // If the top-level item is already an assignment, op is added as
                            // another output and the new assignment box is not used.
                            var select = nwlCurSel.CurrentNetwork.GetTree(nwlCurSel.IndexNetworkItem);
                            if (select is IBoxTreeAssign)
                            {
                                var sel = select as IBoxTreeAssign;
                                sel.Outputs.AppendOutputItem(op);
                            }
                            else
                            {
                                //select the selected item
                                var selItem = nwlCurSel.CurrentNetwork.GetTree(nwlCurSel.IndexNetworkItem);

                                //fill in assignment
                                assignBox.RValue = selItem;

                                //set the selected item to the assignment
                                nwlCurSel.CurrentNetwork.SetTree(nwlCurSel.IndexNetworkItem, assignBox);
                            }
                        }
                    }
                    else
                    {
                        // In a nested element, an assignment work object, or an assignment parent
                        // focused as TREEASSIGN, gets op as an extra output.
                        if (nwlCurSel.WorkObject is IBoxTreeAssign)
                        {
                            (nwlCurSel.WorkObject as IBoxTreeAssign).Outputs.AppendOutputItem(op);
                        }
                        else if(nwlCurSel.Parent is IBoxTreeAssign && nwlCurSel.TypeOfFocusedElement == NWLElementType.TREEASSIGN)
                        {
                            (nwlCurSel.Parent as IBoxTreeAssign).Outputs.AppendOutputItem(op);
                        }
                        else if (nwlCurSel.Parent is IBoxTreeParallel)
                        {
                            //select the selected item
                            var selItem = nwlCurSel.CurrentNetwork.GetTree(nwlCurSel.IndexNetworkItem);

                            //fill in assignment
                            assignBox.RValue = selItem;

                            //set the selected item to the assignment
                            nwlCurSel.CurrentNetwork.SetTree(nwlCurSel.IndexNetworkItem, assignBox);
                        }
                        else
                        {
                            // A tree inside a box input is wrapped in the new assignment, which
                            // takes its place in the same input slot.
                            if (nwlCurSel.Parent is IBoxTreeBox parent && nwlCurSel.WorkObject is IBoxTree workObject)
                            {
                                //work object is a box we need to replace it.
                                assignBox.RValue = nwlCurSel.WorkObject as IBoxTree;

                                // The assignment's empty operand pins are checked through the
                                // adapter before it replaces the box input.
                                Adapter.CheckOperandEmptyPins(assignBox);
                                Common.ReplaceBoxInput(parent, nwlCurSel.IndexInParent, assignBox);
                            }

                            // Under an assignment parent, a focused operand gets a fresh operand,
                            // and any other work object is wrapped in a nested assignment.
                            if (nwlCurSel.Parent is IBoxTreeAssign pAssign)
                            {
                                //create operand
                                if (nwlCurSel.WorkObject is IOperand)
                                {
                                    // This new operand replaces op, so the later selection targets
                                    // it; the same command flags are applied again.
                                    op = GetOperand();
                                    flag = op.Flags as IFlags2;
                                    flag.Jump = isJmp;
                                    flag.Return = isRet;

                                    if (isSet)
                                    {
                                        flag.Set2 = true;
                                    }
                                    else if (isRes)
                                    {
                                        flag.Reset = true;
                                    }

                                    // The new operand copies the type of the parent assignment's
                                    // first output.
                                    if (pAssign.Outputs != null && pAssign.Outputs.List != null && pAssign.Outputs.List.Length > 0)
                                    {
                                        op.Type = pAssign.Outputs.List[0].Type;
                                    }

                                    if (!string.IsNullOrEmpty(sOperand))
                                    {
                                        op.OperandExpr = sOperand;
                                    }

                                    // With Inside, the output at the index is removed before
                                    // inserting, so 3 outputs stay 3; otherwise inserting at index
                                    // 1 makes 4.
                                    if (bInsert && !(nwlCurSel.IndexInParent > pAssign.Outputs.List.Count()))
                                    {
                                        pAssign.Outputs.RemoveOutputItem(nwlCurSel.IndexInParent);
                                    }

                                    // Inserts at IndexInParent, which moves the existing output
                                    // there and later ones one place right.
                                    pAssign.Outputs.InsertOutputItem(nwlCurSel.IndexInParent, op);
                                }
                                else
                                {
                                    //set the selected item to the assignment
                                    assignBox.RValue = nwlCurSel.WorkObject as IBoxTree;
                                    // The parent's right-hand side becomes the new assignment,
                                    // which now wraps the old work object.
                                    pAssign.RValue = assignBox;
                                }
                            }
                        }
                    }
                    //save update on network item
                    PerformAction(new ReplaceNetworkAction(this, nwlCurSel.IndexCurrentNetwork, nwlCurSel.CurrentNetwork));

                    // With a given symbol, the whole tree element is selected with length -1;
                    // otherwise the operand text is selected so it can be typed over.
                    if (!string.IsNullOrEmpty(sOperand))
                    {
                        Select(PositionHelper.CombinePosition(NWLElementPosition.Combine(op.Id, NWLElementType.NWLTREE), 0), -1);
                    }
                    else
                    {
                        Select(PositionHelper.CombinePosition(NWLElementPosition.Combine(op.Id, nSelectTo), 0), op.OperandExpr.Length);
                    }
                }//View != NWLDisplayMode.NWL_IL
                else
                {
                    // The IL path acts only when the network supports IL and IL is active;
                    // otherwise nothing happens.
                    var ilNetObj = nwlCurSel.CurrentNetwork as INetworkWithIL;
                    if (ilNetObj != null && ilNetObj.ILActive)
                    {
                        // IndexInParent is used as the IL line index here.
                        var iIndex = nwlCurSel.IndexInParent;
                        LList<IILStatement> ins = new LList<IILStatement>();
                        var ilNode = APEnvironment.CreateILStatement();

                        // -1 or an out-of-range index appends at the end; for example, with 5
                        // lines, index 7 becomes 5.
                        if (iIndex == -1 || iIndex >= ilNetObj.ILLineCount)//insert at end
                            iIndex = ilNetObj.ILLineCount;

                        // Created with Id -1; SelectILLine below uses whatever Id the node has
                        // after PerformAction.
                        ilNode.Id = -1;
                        ilNode.Operand = GetOperand();
                        ilNode.PostFix = "";
                        ilNode.PreFix = "";
                        // JMP for jump and RET for return; every other command, set and reset
                        // included, becomes ST.
                        if (isJmp)
                        {
                            ilNode.Operator = "JMP";
                        }
                        else if (isRet)
                        {
                            ilNode.Operator = "RET";
                        }
                        else
                        {
                            ilNode.Operator = "ST";
                        }
                        ins.Add(ilNode);

                        // Inserts the single-statement list at the chosen line in the current
                        // network.
                        var action = new InsertILLinesAction(this, nwlCurSel.IndexCurrentNetwork, iIndex, ins);
                        PerformAction(action);

                        // Selects the new IL line after the insertion has been performed.
                        SelectILLine(nwlCurSel.IndexCurrentNetwork, ilNode.Id, true);

                    }
                }
            }
        }
    }
}
