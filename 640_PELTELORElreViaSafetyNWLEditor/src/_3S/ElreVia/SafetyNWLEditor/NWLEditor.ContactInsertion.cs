/*
 * Inserts a Boolean contact or a network label into the current network of the graphical network
 * editor, driven by string argument arrays. InsertContact builds a BOOL operand, reads the focused
 * element through NWLCurrentSelection and may move the requested position to the right. It then
 * takes one of several paths: regroup a selected range, wrap a parallel branch, insert into an
 * existing box of the same type, replace a slot, or wrap the focused element in a new AND or OR
 * box. Each successful path normalizes the tree, records the changed network with a
 * ReplaceNetworkAction and selects the contact's text. InsertLabel gives a network without a label
 * the default text "Label" and selects it.
 */
namespace PELTELOR.ElreVia.SafetyNWLEditor
{
    using PELTELOR.ElreVia.Controls.Controls;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Printing;
    using PELTELOR.ElreVia.Core.Views;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.OnlineUI;
    using PELTELOR.ElreVia.Safety;
    using PELTELOR.ElreVia.Safety.NWLObject;
    using PELTELOR.ElreVia.Utilities;
    using System;
    using System.Linq;

    public partial class NWLEditor : System.Windows.Forms.UserControl, PELTELOR.ElreVia.ToolBox.IHasToolBoxItems2, PELTELOR.ElreVia.ToolBox.IHasToolBoxItems, PELTELOR.ElreVia.Bookmarks.IHasBookmarks, IPrintableEx, PELTELOR.ElreVia.Core.Views.INotifyOnVisibilityChanged, PELTELOR.ElreVia.Core.OnlineHelp.IHasAssociatedOnlineHelpTopic, IEditorBasedFindReplace, ISupportsMultiSelection, ISafetyNWLEditor2, ISafetyNWLEditor, IEditorView, IView, IEditor, IHasOnlineMode3, IHasOnlineMode2, IHasOnlineMode
    {
        /// <summary>
        /// Returns the new contact's Id on success and -1 when there is no implementation object or
        /// no current network. bParallel picks the kind of box that joins the contact to existing
        /// logic: OR when true, AND when false.
        /// </summary>
        internal long InsertContact(string[] arguments, bool bParallel)
        {
            // Focus kinds compared with selection.TypeOfFocusedElement and combined with element
            // ids by NWLElementPosition.Combine when a selection is built; all of them sit in the
            // bits from 44 upward.
            const long focusOperand = 1L << 44;
            const long focusBoxBuildIn = 2L << 44;
            const long focusParallel = 5L << 44;
            const long focusBoxTextPin = 6L << 44;
            const long focusDemuxGroupOutput = 7L << 44;
            const long focusBoxValue = 8L << 44;
            const long focusBoxLinks = 9L << 44;
            const long focusCoCell = 11L << 44;

            NWLCurrentSelection selection;
            BoxTreeRangeSelection rangeSelection;
            string rangeBoxType;
            Operator rangeCallType;
            IBoxTreeBox newBox = null;
            // arguments[0] equal to 1 makes the contact negated. Convert.ToInt32 throws on text
            // that is not a number, so the caller must pass a numeric string here.
            bool negation = Convert.ToInt32(arguments[0]) == 1;
            string operandText = arguments[1] != string.Empty ? arguments[1] : string.Empty;
            // arguments[2] gives the requested insert position (Left, Right, Down or Inside)
            // relative to the focused element.
            Pos pos = Common.ToPosition(arguments[2]);
            bool isContactOverContactCell = false;
            string boxType;
            Operator callType;
            if (bParallel)
            {
                boxType = "OR";
                callType = Operator.Or;
            }
            else
            {
                boxType = "AND";
                callType = Operator.And;
            }
            INWLImplementationObject impl = this.GetImplementationObject(false);
            if (impl != null)
            {
                // Selection data start at index 3 because indexes 0 to 2 hold negation, operand
                // text and position.
                selection = new NWLCurrentSelection(arguments, 3, impl, true);
                // With no current network nothing is changed and the method falls through to
                // return -1.
                if (selection.IndexCurrentNetwork != -1)
                {
                    //Erzeuge Kontakt (Operand vom Typ BOOL)
                    IBoxTreeOperand boxTreeContact = GetBoxTreeOperand();
                    // A contact is always a BOOL operand, whatever text it gets later.
                    boxTreeContact.Operand.Type = "BOOL";
                    // Dropping Inside onto a focused contact cell means replacing that element
                    // with the new contact instead of joining it in series or parallel.
                    isContactOverContactCell = (pos == Pos.Inside) && (_gfxEdControl.FocusedCell != null) &&
                        (_gfxEdControl.FocusedCell is NWLContactCell);
                    // The operand's Boolean flag is set only when the editor shows the contact
                    // display mode.
                    if (boxTreeContact.Operand is IOperand2)
                    {
                        (boxTreeContact.Operand as IOperand2).Boolean = (this.View == NWLDisplayMode.Contact);
                    }

                    (((IBoxTree)boxTreeContact).Flags as IFlags2).Negation2 = negation;

                    if (!String.IsNullOrEmpty(operandText))
                    {
                        boxTreeContact.Operand.OperandExpr = operandText;
                    }

                    // Non-null only when the focused object is itself a parallel branch; this
                    // later keeps the range path out and sends the parallel path in.
                    IBoxTreeParallel boxTreeParallel = selection.WorkObject as IBoxTreeParallel;
                    // First matching rule wins, and every rule forces Pos.Right, so for these
                    // focus kinds the contact always goes after the focused element. Left or
                    // Inside requests on a box's built-in part, operands, links, demux outputs,
                    // empty terminators and parallel markers all become Right.
                    if (selection.WorkObject is IBoxTreeDemux && pos == Pos.Left)
                    {
                        //Vorhandener Operator wird rechts von CurrentSelection eingefügt.
                        pos = Pos.Right;
                    }
                    else if (selection.TypeOfFocusedElement == focusCoCell)
                    {
                        pos = Pos.Right;
                    }
                    else if (selection.WorkObject is IBoxTreeBox && selection.TypeOfFocusedElement == focusBoxBuildIn && (pos == Pos.Left || pos == Pos.Inside))
                    {
                        //Vorhandener Operator wird rechts von CurrentSelection eingefügt.
                        pos = Pos.Right;
                    }
                    else if (((selection.WorkObject is IBoxTreeOperand) || (selection.WorkObject is IBoxTreeBox)) && selection.TypeOfFocusedElement == focusOperand)
                    {
                        //Vorhandener Operator wird rechts von CurrentSelection eingefügt.
                        pos = Pos.Right;
                    }
                    else if (selection.WorkObject is IBoxTreeBox && selection.Parent is IBoxTreeAssign && pos == Pos.Left)
                    {
                        pos = Pos.Right;
                    }
                    else if ((selection.WorkObject is IBoxTreeDemux) && selection.TypeOfFocusedElement == focusDemuxGroupOutput && pos == Pos.Inside)
                    {
                        pos = Pos.Right;
                    }
                    else if (selection.TypeOfFocusedElement == focusBoxLinks)
                    {
                        pos = Pos.Right;
                    }
                    else if (selection.WorkObject is IBoxTreeTerminator && ((selection.WorkObject as IBoxTreeTerminator).Input == null))
                    {
                        pos = Pos.Right;
                    }
                    else if (selection.WorkObject is IBoxTreeParallel && selection.TypeOfFocusedElement == focusParallel)
                    {
                        pos = Pos.Right;
                    }
                    else if ((selection.WorkObject is IBoxTreeOperand) && selection.TypeOfFocusedElement == focusParallel)
                    {
                        pos = Pos.Right;
                    }
                    // Built from the selection to find a contiguous run of inputs
                    // (StartIndex..EndIndex) inside one parent box or assignment.
                    rangeSelection = new BoxTreeRangeSelection(selection);
                    // The range path runs only for a range with a parent, a focus that is not a
                    // parallel branch, and no drop onto a contact cell.
                    if ((rangeSelection.RangeParent != null) && (boxTreeParallel == null) && (!isContactOverContactCell))
                    {
                        IBoxTreeBox boxTree = null;
                        // For an assignment the box that holds the range is its right-hand value;
                        // the cast yields null when that value is not a box, and the range path is
                        // skipped.
                        if (rangeSelection.RangeParent is IBoxTreeAssign)
                        {
                            boxTree = (rangeSelection.RangeParent as IBoxTreeAssign).RValue as IBoxTreeBox;
                        }
                        else
                        {
                            boxTree = (rangeSelection.RangeParent as IBoxTreeBox);
                        }
                        if (boxTree != null)
                        {
                            // Upper-cased and trimmed so that a type stored as " and" or "Or"
                            // still matches the AND/OR test below.
                            rangeBoxType = boxTree.BoxType.ToUpperInvariant().Trim();
                            rangeCallType = boxTree.CallType;
                            bool boxOrdinary = false;
                            if (boxTree is IBoxTreeBox4)
                            {
                                boxOrdinary = (boxTree as IBoxTreeBox4).Ordinary;
                            }

                            //Elemente aus INSTANZ verschieben ...
                            if ((boxOrdinary == false) && (rangeBoxType == "AND" || rangeBoxType == "OR"))
                            {
                                // The range is moved into a new box of the same type and call type
                                // as the box it came from, so its logic is kept while it becomes a
                                // single input.
                                IBoxTreeBox treeBox = APEnvironment.CreateBoxTreeBox();
                                treeBox.BoxType = rangeBoxType;
                                treeBox.CallType = rangeCallType;
                                treeBox.Instance.OperandExpr = null;
                                IBoxTree[] lInput = boxTree.InputItemList;
                                IBoxTreeBox6 boxtree6 = boxTree as IBoxTreeBox6;
                                IBoxTreeBox6 treebox6 = treeBox as IBoxTreeBox6;
                                // Each pass removes the input at StartIndex, so the live list
                                // shifts left and StartIndex always points at the next item to
                                // move, while lInput is the array read before the loop and is
                                // indexed by i. Example: inputs [a,b,c,d,e] with range 1..3 move
                                // b, c and d into treeBox and leave [a,e].
                                for (int i = rangeSelection.StartIndex; i <= rangeSelection.EndIndex; i++)
                                {
                                    treeBox.AppendInputItem(lInput[i]);
                                    if ((boxtree6 != null) && (treebox6 != null))
                                    {
                                        // CopyFlags gets the flag entry of the input just appended
                                        // to treeBox and the source box's entry at StartIndex,
                                        // which still belongs to the same item because it is
                                        // removed only on the next line.
                                        this.CopyFlags(treebox6.InputFlags[treebox6.InputFlags.Length - 1], boxtree6.InputFlags[rangeSelection.StartIndex]);
                                    }
                                    
                                    boxTree.RemoveInputItem(rangeSelection.StartIndex);
                                }
                                // The new box has the requested type (AND or OR) and joins the
                                // regrouped range with the contact. With range 1..3 above and
                                // Pos.Right the source ends as [a, box(treeBox, contact), e].
                                newBox = APEnvironment.CreateBoxTreeBox();
                                newBox.BoxType = boxType;
                                newBox.CallType = callType;
                                newBox.Instance.OperandExpr = null;
                                // Right or Down places the contact after the group; Left or Inside
                                // places it before.
                                if (pos == Pos.Right || pos == Pos.Down)
                                {
                                    newBox.AppendInputItem(treeBox);
                                    newBox.AppendInputItem(boxTreeContact);
                                }
                                else
                                {
                                    newBox.AppendInputItem(boxTreeContact);
                                    newBox.AppendInputItem(treeBox);
                                }
                                boxTree.InsertInputItem(rangeSelection.StartIndex, newBox);
                                this.NormalizeBoxTree(selection.CurrentNetwork.GetTree(selection.IndexNetworkItem)); //For LD Networks that are transformed into FBD-style ...
                                // The whole current network object is passed to the action after
                                // it has been changed in place.
                                this.PerformAction(new ReplaceNetworkAction(this, selection.IndexCurrentNetwork, selection.CurrentNetwork));
                                if (!String.IsNullOrEmpty(operandText))
                                {
                                    // When text was given the contact's text pin is selected with
                                    // length -1; otherwise the operand's default text is selected
                                    // over its full length so typing replaces it.
                                    this.Select(PositionHelper.CombinePosition(NWLElementPosition.Combine(boxTreeContact.Id, focusBoxTextPin), 0), -1);
                                }
                                else
                                {
                                    this.Select(PositionHelper.CombinePosition(NWLElementPosition.Combine(boxTreeContact.Operand.Id, 0), 0), boxTreeContact.Operand.OperandExpr.Length);
                                }
                                return (boxTreeContact).Id; //No further (LD-specific) actions to perform ...
                            }
                            // Parallel insert on a focused parallel marker: the whole box that
                            // holds the range is wrapped, not just the range.
                            if (bParallel && selection.TypeOfFocusedElement == focusParallel)
                            {
                                IBoxTree lTree = null;
                                // The explorer finds the tree element that contains boxTree so the
                                // new box can be hung where boxTree was.
                                INWLElementExplorer explorer = APEnvironment.CreateElementExplorer();
                                explorer.Find(boxTree.Id, selection.CurrentNetwork);
                                lTree = explorer.Parent as IBoxTree;
                                if (lTree != null)
                                {
                                    newBox = APEnvironment.CreateBoxTreeBox();
                                    newBox.BoxType = boxType;
                                    newBox.CallType = callType;
                                    newBox.Instance.OperandExpr = null;
                                    // Only Pos.Down puts the existing box first; every other
                                    // position, Right included, puts the contact first.
                                    if (pos == Pos.Down)
                                    {
                                        newBox.AppendInputItem(boxTree);
                                        newBox.AppendInputItem(boxTreeContact);
                                    }
                                    else
                                    {
                                        newBox.AppendInputItem(boxTreeContact);
                                        newBox.AppendInputItem(boxTree);
                                    }
                                    // The new box takes input 0 of the found parent, the slot that
                                    // held boxTree before.
                                    lTree.SetInputTree(0, newBox);
                                    this.NormalizeBoxTree(selection.CurrentNetwork.GetTree(selection.IndexNetworkItem));
                                    this.PerformAction(new ReplaceNetworkAction(this, selection.IndexCurrentNetwork, selection.CurrentNetwork));
                                    if (!String.IsNullOrEmpty(operandText))
                                    {
                                        this.Select(PositionHelper.CombinePosition(NWLElementPosition.Combine(boxTreeContact.Id, focusBoxTextPin), 0), -1);
                                    }
                                    else
                                    {
                                        this.Select(PositionHelper.CombinePosition(NWLElementPosition.Combine(boxTreeContact.Operand.Id, 0), 0), boxTreeContact.Operand.OperandExpr.Length);
                                    }
                                    return (boxTreeContact).Id; //No further (LD-specific) actions to perform ...
                                }
                            }
                        }
                    }

                    // The focused object may be a bare operand rather than a tree node; the block
                    // below then looks for the tree operand that wraps it.
                    IBoxTree parent = selection.WorkObject as IBoxTree;
                    if (parent == null && selection.WorkObject is IOperand)
                    {
                        IBoxTreeOperand boxTreeOp = null;
                        // The wrapper is looked up in the parent box's inputs at IndexInParent
                        // after a bounds check, in an assignment's right-hand value at index 0, or
                        // in the network item itself when there is no parent.
                        if (selection.Parent is IBoxTreeBox)
                        {
                            IBoxTreeBox boxTreeParent = (IBoxTreeBox)selection.Parent;
                            IBoxTree[] lInput = boxTreeParent.InputItemList;
                            if (selection.IndexInParent >= 0 && selection.IndexInParent < lInput.Length)
                            {
                                boxTreeOp = lInput[selection.IndexInParent] as IBoxTreeOperand;
                            }
                        }
                        else if (selection.Parent is IBoxTreeAssign && selection.IndexInParent == 0)
                        {
                            boxTreeOp = (selection.Parent as IBoxTreeAssign).RValue as IBoxTreeOperand;
                        }
                        else if (selection.Parent == null)
                        {
                            boxTreeOp = selection.CurrentNetwork.GetTree(selection.IndexNetworkItem) as IBoxTreeOperand;
                        }
                        // The wrapper counts only when its Operand is the very object that is
                        // focused; otherwise parent stays null and no insert path below runs.
                        if (boxTreeOp != null && boxTreeOp.Operand == selection.WorkObject)
                        {
                            parent = boxTreeOp;
                        }
                    }

                    // No focused object means the contact is added at the end of the network.
                    if (selection.WorkObject == null)
                    {
                        // An empty network, or one whose last item is null, simply receives the
                        // contact as a new item.
                        if (selection.CurrentNetwork.NetworkItemCount == 0 || selection.CurrentNetwork.GetTree(selection.CurrentNetwork.NetworkItemCount - 1) == null)
                        {
                            selection.CurrentNetwork.AppendTree(boxTreeContact);
                        }
                        else
                        {
                            newBox = APEnvironment.CreateBoxTreeBox();
                            newBox.BoxType = boxType;
                            newBox.CallType = callType;
                            newBox.Instance.OperandExpr = null;
                            // Otherwise the last item is joined with the contact in a new box, for
                            // example an assignment y := a becomes y := AND(a, contact) when
                            // bParallel is false.
                            int networkItemIndex = selection.CurrentNetwork.NetworkItemCount - 1;
                            // For an assignment only its right-hand value is wrapped so the
                            // assignment target stays in place; any other item is wrapped whole
                            // and put back in its slot.
                            IBoxTreeAssign boxtreeAssign = selection.CurrentNetwork.GetTree(networkItemIndex) as IBoxTreeAssign;
                            if (boxtreeAssign != null)
                            {
                                newBox.AppendInputItem(boxtreeAssign.RValue);
                                newBox.AppendInputItem(boxTreeContact);
                                boxtreeAssign.RValue = newBox;
                            }
                            else
                            {
                                newBox.AppendInputItem(selection.CurrentNetwork.GetTree(networkItemIndex));
                                newBox.AppendInputItem(boxTreeContact);
                                selection.CurrentNetwork.SetTree(networkItemIndex, newBox);
                            }
                        }
                    }
                    else if (parent != null)
                    {
                        IBoxTreeBox parentBox = selection.Parent as IBoxTreeBox;
                        IBoxTreeDemux parentDemux = selection.Parent as IBoxTreeDemux;
                        if (boxTreeParallel != null)
                        {
                            // On a parallel branch's value slot the contact is set only when the
                            // slot is empty; a filled slot is left as it is.
                            if (selection.TypeOfFocusedElement == focusBoxValue)
                            {
                                if (boxTreeParallel.Input == null)
                                {
                                    boxTreeParallel.SetInputTree(0, boxTreeContact);
                                }
                            }
                            else if (selection.TypeOfFocusedElement == focusParallel)
                            {
                                // A focused parallel marker is always followed in series: the
                                // branch and the contact go into an AND box regardless of
                                // bParallel.
                                newBox = APEnvironment.CreateBoxTreeBox();
                                newBox.BoxType = "AND";
                                newBox.CallType = Operator.And;
                                newBox.Instance.OperandExpr = null;
                                newBox.AppendInputItem(boxTreeParallel);
                                newBox.AppendInputItem(boxTreeContact);
                                // The AND box takes input 0 of the parallel's parent, or the
                                // network item's slot when the parallel is at top level.
                                if (selection.Parent != null)
                                {
                                    selection.Parent.SetInputTree(0, newBox);
                                }
                                else
                                {
                                    selection.CurrentNetwork.SetTree(selection.IndexNetworkItem, newBox);
                                }
                            }
                        }
                        else
                        {
                            // On a drop over a contact cell the contact replaces the focused
                            // element in whatever slot holds it: an assignment's right-hand value,
                            // a demux input, a box input or a network item.
                            if (isContactOverContactCell)
                            {
                                // create dropped assignment
                                if (parentBox == null && selection.Parent is IBoxTreeAssign)
                                {
                                    (selection.Parent as IBoxTreeAssign).RValue = boxTreeContact;
                                }
                                else if (parentBox == null && parentDemux != null)
                                {
                                    (parentDemux).SetInputTree(0, boxTreeContact);
                                }
                                else if (parentBox != null)
                                {
                                    Common.ReplaceBoxInput(parentBox, selection.IndexInParent, boxTreeContact);
                                }
                                else
                                {
                                    selection.CurrentNetwork.SetTree(selection.IndexNetworkItem, boxTreeContact);
                                }
                                //Zieloperand wird Inhalt von ContactCell
                            }
                            else
                            {
                                // When the parent box already has the requested type the contact
                                // becomes a sibling instead of nesting a new box. Example:
                                // AND(a,b,c) with b at index 1 and Pos.Right gives
                                // AND(a,b,contact,c); any other position inserts at 1, before b.
                                if (((parentBox != null) && parentBox.BoxType.ToUpperInvariant().Trim() == boxType))
                                //Einfügen einfachen Elements in vorhandene Reihenschaltung
                                {
                                    if (pos == Pos.Right)
                                        parentBox.InsertInputItem(selection.IndexInParent + 1, boxTreeContact);
                                    else
                                        parentBox.InsertInputItem(selection.IndexInParent, boxTreeContact);
                                }
                                else if (parentDemux != null) //Create Seriesconnection ...
                                {
                                    // A terminator under a demux is an empty slot, so the contact
                                    // replaces it; any other element is wrapped with the contact
                                    // in a new box that takes the demux input.
                                    if (((selection.WorkObject is IBoxTreeTerminator)))
                                        parentDemux.SetInputTree(0, boxTreeContact);
                                    else
                                    {
                                        newBox = APEnvironment.CreateBoxTreeBox();
                                        newBox.BoxType = boxType;
                                        newBox.CallType = callType;
                                        newBox.Instance.OperandExpr = null;
                                        if (pos == Pos.Right || pos == Pos.Down)
                                        {
                                            newBox.AppendInputItem(parent);
                                            newBox.AppendInputItem(boxTreeContact);
                                        }
                                        else
                                        {
                                            newBox.AppendInputItem(boxTreeContact);
                                            newBox.AppendInputItem(parent);
                                        }
                                        parentDemux.SetInputTree(0, newBox);
                                    }
                                }
                                else
                                {
                                    // parent can be an assignment only when it came straight from
                                    // WorkObject, so the cast below finds the same object; its
                                    // right-hand value is wrapped with the contact.
                                    if (parent is IBoxTreeAssign)
                                    {
                                        IBoxTreeAssign boxTreeAssign = selection.WorkObject as IBoxTreeAssign;
                                        newBox = APEnvironment.CreateBoxTreeBox();
                                        newBox.BoxType = boxType;
                                        newBox.CallType = callType;
                                        newBox.Instance.OperandExpr = null;
                                        newBox.AppendInputItem(boxTreeAssign.RValue);
                                        newBox.AppendInputItem(boxTreeContact);
                                        boxTreeAssign.RValue = newBox;
                                    }
                                    else if (parentBox != null && parent is IBoxTreeOperand &&
                                        String.IsNullOrEmpty((parent as IBoxTreeOperand).Operand.OperandExpr))
                                    {
                                        // An operand box input with no text is a placeholder and
                                        // is replaced by the contact.
                                        Common.ReplaceBoxInput(parentBox, selection.IndexInParent, boxTreeContact);
                                    }
                                    else if (parent is IBoxTreeTerminator  /*Texteingabe*/)
                                    {
                                        // A terminator stands for an open slot and is overwritten
                                        // in its parent at the same index.
                                        selection.Parent.SetInputTree(selection.IndexInParent, boxTreeContact);
                                    }
                                    else if (parent is IBoxTreeParallel && selection.TypeOfFocusedElement == focusBoxValue)
                                    {
                                        //first write in parallel element
                                        IBoxTreeParallel parallel = parent as IBoxTreeParallel;
                                        // Writing into an empty parallel's value slot sets its
                                        // input 0 directly.
                                        parallel.SetInputTree(0, boxTreeContact);
                                    }
                                    else
                                    {
                                        // General case: the focused element and the contact go
                                        // into a new box, and that box is then hung into the slot
                                        // the element came from.
                                        newBox = APEnvironment.CreateBoxTreeBox();
                                        newBox.BoxType = boxType;
                                        newBox.CallType = callType;
                                        newBox.Instance.OperandExpr = null;
                                        if (pos == Pos.Right || pos == Pos.Down)
                                        {
                                            newBox.AppendInputItem(parent);
                                            newBox.AppendInputItem(boxTreeContact);
                                        }
                                        else
                                        {
                                            newBox.AppendInputItem(boxTreeContact);
                                            newBox.AppendInputItem(parent);
                                        }

                                        if (selection.Parent == null)
                                        {
                                            // At network level the new box is inserted at the
                                            // item's index, which shifts the old item to index+1,
                                            // where it is removed; together the two calls replace
                                            // the item.
                                            selection.CurrentNetwork.InsertTree(selection.IndexNetworkItem, newBox);
                                            selection.CurrentNetwork.RemoveNetworkItem(selection.IndexNetworkItem + 1);
                                        }
                                        else if (parentBox != null)
                                        {
                                            Common.ReplaceBoxInput(parentBox, selection.IndexInParent, newBox);
                                        }
                                        else if (selection.Parent is IBoxTreeParallel)
                                        {
                                            IBoxTreeParallel parallel = selection.Parent as IBoxTreeParallel;
                                            int pos2 = selection.IndexInParent;
                                            // IndexInParent -1 means the element is the parallel's
                                            // main input, set through SetInputTree(0); any other
                                            // index addresses one of its branches through Set.
                                            if (pos2 == -1)
                                            {
                                                parallel.SetInputTree(0, newBox);
                                            }
                                            else
                                            {
                                                parallel.Set(pos2, newBox);
                                            }
                                        }
                                        else if (selection.Parent is IBoxTreeAssign)
                                        {
                                            IBoxTreeAssign ba = selection.Parent as IBoxTreeAssign;
                                            if (ba != null)
                                            {
                                                ba.RValue = newBox;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Normalization needs a valid network item index; the replace action and
                    // selection run either way.
                    if (selection.IndexNetworkItem != -1)
                        this.NormalizeBoxTree(selection.CurrentNetwork.GetTree(selection.IndexNetworkItem)); //For LD Networks that are transformed into FBD-style ...
                    this.PerformAction(new ReplaceNetworkAction(this, selection.IndexCurrentNetwork, selection.CurrentNetwork));
                    if (!String.IsNullOrEmpty(operandText))
                    {
                        this.Select(PositionHelper.CombinePosition(NWLElementPosition.Combine(boxTreeContact.Id, focusBoxTextPin), 0), -1);
                    }
                    else
                    {
                        this.Select(PositionHelper.CombinePosition(NWLElementPosition.Combine(boxTreeContact.Operand.Id, 0), 0), boxTreeContact.Operand.OperandExpr.Length);
                    }
                    // The new contact's Id lets the caller address the inserted element.
                    return (boxTreeContact).Id;
                }
            }
            return -1;
        }

        /// <summary>
        /// Selection data start at index 0 here, since no other values come before them.
        /// </summary>
        internal void InsertLabel(string[] arguments)
        {
            // Focus kind for the label text; it has the same value as focusBoxBuildIn in
            // InsertContact but is compared in a different context.
            const long focusLabelDescription = 2L << 44;

            INWLImplementationObject impl = this.GetImplementationObject(false);

            if (impl != null)
            {
                NWLCurrentSelection nwlCSel = new NWLCurrentSelection(arguments, 0, impl, true);
                // Only a network whose label is null or empty gets one; an existing label is left
                // unchanged and nothing is selected.
                if (nwlCSel.CurrentNetwork != null && string.IsNullOrEmpty(nwlCSel.CurrentNetwork.Label))
                {
                    this.PerformAction(new ChangeTextAction(this, nwlCSel.IndexCurrentNetwork, nwlCSel.CurrentNetwork.Id, NWLTextType.Label, "Label"));
                    // The label description is selected over 5 characters, the length of the text
                    // "Label" just set, so typing replaces the whole default.
                    this.Select(PositionHelper.CombinePosition(NWLElementPosition.Combine(nwlCSel.CurrentNetwork.Id, focusLabelDescription), 0), 5);
                }
            }
        }

    }
}
