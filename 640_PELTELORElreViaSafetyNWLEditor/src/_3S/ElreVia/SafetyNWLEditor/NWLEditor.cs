/*
 * Editing and online helpers for the NWL network editor control: wiring a box into another box's
 * inputs, preparing values of monitored variables for forcing, and removing an element from a
 * parallel branch. PrepareValue unwraps the online value of a cell to its variable reference. It
 * then either cycles a prepared boolean through its states or opens the change/force value dialog
 * until a value of the right type is accepted or the user cancels. RemoveElementInParallelBranch
 * edits the box tree in place, collapses a parallel that is left with one branch into its
 * surroundings, and then records the edited network as one ReplaceNetworkAction before moving the
 * selection. The methods share the control's online state (its online application) and its
 * graphics editor control.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using System.Linq;

//ElreVia Services
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.ToolBox;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Attributes;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Core.UndoManager;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Bookmarks;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.Safety.NWLObject;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Compiler;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;

using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.EngineWin;

using PELTELOR.ElreVia.SafetyNWLEditor;

using fenvavelControls = PELTELOR.ElreVia.Controls;
using io = PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
    public partial class NWLEditor : UserControl, IHasToolBoxItems2, IHasBookmarks, IPrintableEx, INotifyOnVisibilityChanged, IHasAssociatedOnlineHelpTopic, IEditorBasedFindReplace, ISupportsMultiSelection, ISafetyNWLEditor2, IHasOnlineMode3
    {
        /// <summary>
        /// Asks Common.GetIndicesToConnect for the input slot of boxToBeInserted and the main
        /// output index to use. When bAdaptMainOutput is set, it moves inputBox's main output to
        /// that index. It then puts inputBox into that slot unless it is already one of the box's
        /// inputs, so a repeated call does not wire it in twice.
        /// </summary>
        private void AdaptBoxConnectionsByAttributeAndType(IBoxTreeBox inputBox, IBoxTreeBox boxToBeInserted, Boolean bAdaptMainOutput)
        {
            Int32 iIndex;
            Int32 iMainOutputIndex;

            Common.GetIndicesToConnect(boxToBeInserted, inputBox, this.ProjectHandle, this.ObjectGuid, GetImplementationObject(false), out iIndex, out iMainOutputIndex);
            if (bAdaptMainOutput)
            {
                // A null index means the input box reports no main output, and nothing is changed;
                // an equal index needs no change either.
                Int32? iMainOutputIndexOfInput = Common.GetBoxMainOutputIndex(inputBox);
                if (iMainOutputIndexOfInput.HasValue && iMainOutputIndexOfInput.Value != iMainOutputIndex)
                {
                    IOperand op = GetOperand();
                    Common.ChangeBoxMainOutputIndex(inputBox, op, iMainOutputIndex);
                }
            }

            // Membership is checked on the whole input list, not only on slot iIndex, so a box
            // already connected at another slot is left where it is.
            if (!boxToBeInserted.InputItemList.Contains((IBoxTree)inputBox))
            {
                Common.ReplaceBoxInput(boxToBeInserted, iIndex, inputBox);
            }
        }

        /// <summary>
        /// Prefers the IChangeForceValueService2 overload, which receives the compiled type and the
        /// application Guid. Otherwise it falls back to the base call, which gets the type as a
        /// string and no application. The caller stores oPreparedValue only when this returns true.
        /// </summary>
        private static bool ChangeForceValueServiceInvoke(IChangeForceValueService cfs, string stExpression, ICompiledType cType, string stCurrentValue, ref object oPreparedValue, bool bForced, Guid application)
        {
            if (cfs is IChangeForceValueService2)
            {
                return ((IChangeForceValueService2)cfs).Invoke(stExpression, cType, stCurrentValue, ref oPreparedValue, bForced, application);
            }
            return cfs.Invoke(stExpression, cType.ToString(), stCurrentValue, ref oPreparedValue, bForced);
        }

        /// <summary>
        /// Debug.Assert only checks in debug builds, so a null Online in release makes the type
        /// tests below fail and the method returns at the variable check.
        /// </summary>
        internal void PrepareValue(IHasOnlineValue cellOnline)
        {
            Debug.Assert(cellOnline.Online != null);

            IOnlineVarRef varRef = null;
            IVarRef vr = null;
            NWLVarRefOnlineValue valrefonlineValue = cellOnline.Online as NWLVarRefOnlineValue;
            if (valrefonlineValue != null)
            {
                varRef = valrefonlineValue.OnlineVarRef;
                vr = valrefonlineValue.VarRef;
            }
            else
            {
                // A negated value is looked through to its original value; if that is not a
                // variable reference either, varRef stays null and the method returns below.
                if (cellOnline.Online is NWLNegatedOnlineValue)
                {
                    valrefonlineValue = (cellOnline.Online as NWLNegatedOnlineValue).OriginalValue as NWLVarRefOnlineValue;
                    if (valrefonlineValue != null)
                    {
                        varRef = valrefonlineValue.OnlineVarRef;
                        vr = valrefonlineValue.VarRef;
                    }
                }
            }

            // vr is assigned together with varRef, so once this check passes vr is non-null as
            // well.
            if (varRef == null || varRef.Expression == null || varRef.Expression.Type == null)
            {
                //nothing to prepare or to force => variable not available or invalid
                return;
            }
            // Variables with a complex address are silently skipped: no message and no change to
            // the prepared value.
            if (vr.AddressInfo is IComplexAddressInfo)
            {
                //do nothing
            }
            else
                if (varRef is IOnlineVarRef6 && ((IOnlineVarRef6)varRef).FlowControl)
            {
                //////Control Parameter, don't offer
                ((IEngine)APEnvironment.Engine).MessageService.Error(Strings.NWLErrCouldNotPrepareOrForceFlow);
            }
            else
                    if (vr.GetFlag(VarRefFlag.IsConstant))
            {
                ((IEngine)APEnvironment.Engine).MessageService.Error(Strings.NWLErrCouldNotPrepareOrForceConstants);
            }
            else
            {
                // An enum whose monitoring expression resolves to a constant value is reported and
                // left unprepared before any state check.
                if (varRef.Expression.Type.Class == TypeClass.Enum)
                {
                    if (varRef is IOnlineVarRef6)
                    {
                        IMonitoringExpression me = (varRef as IOnlineVarRef6).GetMonitoringExpression();
                        if (me != null && me.VarRef != null && me.VarRef.ConstantValue != null)
                        {
                            ((IEngine)APEnvironment.Engine).MessageService.Information(Strings.NWLErrCouldNotForceEnum);
                            return;
                        }
                    }
                }

                // Only a variable in Good state can be prepared; anything else only produces an
                // information message.
                if (varRef.State != VarRefState.Good)
                {
                    ((IEngine)APEnvironment.Engine).MessageService.Information(Strings.NWLErrCouldNotForceInvalid);
                }
                else
                    if (varRef.Expression.Type.Class == TypeClass.Bool)
                {
                    //toogle the flag
                    if (varRef.Forced)
                    {
                        // An already forced boolean is not cycled; the dialog is opened instead so
                        // the user can choose a new value or unforce it.
                        IChangeForceValueService cfs = APEnvironment.CreateChangeForceValueService();
                        Debug.Assert(cfs != null);

                        object o = varRef.PreparedValue;
                        if (ChangeForceValueServiceInvoke(cfs, varRef.Expression.ToString(), varRef.Expression.Type, varRef.Value.ToString(), ref o, varRef.Forced, _onlineState.OnlineApplication))
                        {
                            varRef.PreparedValue = o;
                        }
                    }
                    else
                    {
                        // Cycle for an unforced boolean, traced from the code: with current value
                        // false, the prepared value goes none to true, then true to false, then
                        // false to none. With current value true, it goes none to false, false to
                        // true, and true to none.
                        bool bVal = (bool)varRef.Value;

                        //preparedValue not (yet) valid => new value
                        bool? bNew = null;
                        // The Unforce and UnforceAndRestore markers, and any prepared value that
                        // is not a bool, count as no preparation, so the next click starts the
                        // cycle again.
                        if ((varRef.PreparedValue != null))
                        {
                            if (varRef.PreparedValue == PreparedValues.Unforce || varRef.PreparedValue == PreparedValues.UnforceAndRestore)
                                bNew = null;
                            else if (varRef.PreparedValue is bool)
                                bNew = (bool)varRef.PreparedValue;
                        }
                        if (bVal)
                        {
                            if (!bNew.HasValue)
                                bNew = false;
                            else if (bNew.Value)
                                bNew = null;
                            else
                                bNew = true;
                        }
                        else
                        {
                            if (!bNew.HasValue)
                                bNew = true;
                            else if (bNew.Value)
                                bNew = false;
                            else
                                bNew = null;
                        }

                        // Writing null clears the preparation for this variable.
                        varRef.PreparedValue = bNew;
                    }
                }
                else
                {
                    //show modal input dialog
                    IChangeForceValueService cfs = APEnvironment.CreateChangeForceValueService();
                    Debug.Assert(cfs != null);

                    // Starting from the existing prepared value lets the dialog show what is
                    // already prepared.
                    object o = varRef.PreparedValue;

                    //loop until there is a value with right type or user cancels
                    while (ChangeForceValueServiceInvoke(cfs, varRef.Expression.ToString(), varRef.Expression.Type, varRef.Value.ToString(), ref o, varRef.Forced, _onlineState.OnlineApplication))
                    {
                        // The PreparedValue setter may throw for a value of the wrong type. Then
                        // an error is shown and continue reopens the dialog with the rejected
                        // entry still in o. A successful assignment breaks out, and a cancelled
                        // dialog ends the loop through Invoke returning false.
                        try
                        {
                            varRef.PreparedValue = o;
                        }
                        catch
                        {
                            string msg = string.Format(Strings.WrongValueType, varRef.Expression.Type);
                            ((IEngine)APEnvironment.Engine).MessageService.Error(msg);
                            continue;
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Plain flag backed by _bDuringAutoDeclare; no logic runs when it is set.
        /// </summary>
        internal Boolean DuringAutoDeclare
        {
            get { return (this._bDuringAutoDeclare); }
            set { this._bDuringAutoDeclare = value; }
        }

        /// <summary>
        /// Method to extract element that is at selection and is within the parallel branch
        /// </summary>
        /// <param name="nwlcursel"></param>
        internal void RemoveElementInParallelBranch(NWLCurrentSelection nwlcursel)
        {
            // Only a selection whose parent is a parallel is handled; for any other parent the
            // method does nothing and records no action.
            IBoxTreeParallel parallel = nwlcursel.Parent as IBoxTreeParallel;
            Int32 index = nwlcursel.IndexInParent;

            if (parallel != null)
            {
                // An index of -1 means the selection has no branch slot in the parallel, so the
                // parallel's input at slot 0 is cleared instead of removing a branch.
                if (index == -1)
                {
                    parallel.SetInputTree(0, null);
                    this.PerformAction(new ReplaceNetworkAction(this, nwlcursel.IndexCurrentNetwork, nwlcursel.CurrentNetwork));
                    this.Select(PositionHelper.CombinePosition(NWLElementPosition.Combine(parallel.Id, 0), 0), -1);
                }
                else
                {
                    // The finder supplies the parent and the last element of a branch; otherBranch
                    // starts as the selected branch and is replaced further down when the parallel
                    // collapses.
                    ParallelBranchParentFinder ppfSel = new ParallelBranchParentFinder(parallel, index);
                    IBoxTree selParent = ppfSel.Parent;
                    IBoxTree selLastElement = ppfSel.LastElement;
                    IBoxTree otherBranch = parallel.Trees[index];

                    if (nwlcursel.WorkObject is IBoxTreeBox)
                    {
                        // remove the current selected element
                        IBoxTreeBox exBox = nwlcursel.WorkObject as IBoxTreeBox;
                        // A box with inputs is spliced out by putting its first input in its
                        // place. If that input is a terminator, the branch would be empty and is
                        // removed as a whole. A box with no inputs leaves the branch unchanged.
                        if (exBox.InputItemList.Length > 0)
                        {
                            if (exBox.InputItemList[0] is IBoxTreeTerminator)
                            {
                                parallel.Remove(index);
                            }
                            else
                            {
                                parallel.Set(index, exBox.InputItemList[0]);
                            }
                        }
                    }
                    else
                        if (nwlcursel.WorkObject is IBoxTreeOperand)
                    {
                        // remove the current selected element
                        parallel.Remove(index);
                    }

                    // With one branch left the parallel is dissolved, and its own input (selInput)
                    // has to be reattached to the end of the surviving branch. A missing input is
                    // replaced by a new terminator with an empty input.
                    if (parallel.Trees.Length == 1)
                    {
                        IBoxTree selInput = parallel.Input;
                        if (selInput == null)
                        {
                            IBoxTreeTerminator nboxTerminator = APEnvironment.CreateBoxTreeTerminator();
                            nboxTerminator.SetInputTree(0, null);
                            selInput = nboxTerminator;
                        }

                        otherBranch = parallel.Trees[0];
                        ppfSel = new ParallelBranchParentFinder(parallel, 0);
                        IBoxTree otherBranchParent = ppfSel.Parent;
                        IBoxTree otherBranchLastElement = ppfSel.LastElement;

                        // If the surviving branch ends in an operand, the input and that operand
                        // are joined by a new two-input AND box placed at input 0 of the branch's
                        // parent. If it ends in a terminator, the input simply takes the
                        // terminator's place.
                        if (otherBranchParent is IBoxTreeBox || otherBranchParent is IBoxTreeAssign)
                        {
                            if (otherBranchLastElement is IBoxTreeOperand)
                            {
                                IBoxTreeBox newAndBox = APEnvironment.CreateBoxTreeBox();
                                newAndBox.BoxType = "AND";
                                newAndBox.CallType = Operator.OperatorCall;
                                newAndBox.AppendInputItem(selInput);
                                newAndBox.AppendInputItem(otherBranchLastElement);
                                otherBranchParent.SetInputTree(0, newAndBox);
                            }
                            else if (otherBranchLastElement is IBoxTreeTerminator)
                            {
                                otherBranchParent.SetInputTree(0, selInput);
                            }
                        }
                        else if (otherBranchParent is IBoxTreeParallel)
                        {
                            if (otherBranchLastElement is IBoxTreeOperand)
                            {
                                IBoxTreeBox newAndBox = APEnvironment.CreateBoxTreeBox();
                                newAndBox.BoxType = "AND";
                                newAndBox.CallType = Operator.OperatorCall;
                                newAndBox.AppendInputItem(selInput);
                                newAndBox.AppendInputItem(otherBranchLastElement);
                                otherBranchParent.SetInputTree(0, newAndBox);
                            }
                            else if (otherBranchLastElement is IBoxTreeTerminator)
                            {
                                otherBranchParent.SetInputTree(0, selInput);
                            }
                        }
                        else if (otherBranchParent == null)
                        {
                            if (otherBranchLastElement is IBoxTreeOperand)
                            {
                                IBoxTreeBox newAndBox = APEnvironment.CreateBoxTreeBox();
                                newAndBox.BoxType = "AND";
                                newAndBox.CallType = Operator.OperatorCall;
                                newAndBox.AppendInputItem(selInput);
                                newAndBox.AppendInputItem(otherBranchLastElement);
                                otherBranch = newAndBox;
                            }
                        }

                        // The surviving branch is normalized before it replaces the parallel at
                        // its old position.
                        otherBranch = NormalizeBoxTree(otherBranch);

                        // The branch is put where the parallel sat. That is a branch slot if the
                        // grandparent is a parallel with a valid index, otherwise the
                        // grandparent's input slot, and the network's item at IndexNetworkItem
                        // when there is no grandparent.
                        if (nwlcursel.ParentParent != null)
                        {
                            if (nwlcursel.ParentParent is IBoxTreeParallel && nwlcursel.IndexInParentParent > -1)
                            {
                                (nwlcursel.ParentParent as IBoxTreeParallel).Set(nwlcursel.IndexInParentParent, otherBranch);
                            }
                            else
                            {
                                nwlcursel.ParentParent.SetInputTree(nwlcursel.IndexInParentParent, otherBranch);
                            }
                        }
                        else
                        {
                            nwlcursel.CurrentNetwork.SetTree(nwlcursel.IndexNetworkItem, otherBranch);
                        }
                    }

                    // The tree was edited in place, so the whole current network is recorded as a
                    // single replace action, and the selection then moves to position 0 of
                    // otherBranch.
                    this.PerformAction(new ReplaceNetworkAction(this, nwlcursel.IndexCurrentNetwork, nwlcursel.CurrentNetwork));
                    this.Select(PositionHelper.CombinePosition(NWLElementPosition.Combine(otherBranch.Id, 0), 0), -1);
                }
            }
        }
        /// <summary>
        /// Gives the text of the focused cell only when it is an NWLTextCell; for any other cell,
        /// or when no cell has focus, it returns an empty string.
        /// </summary>
        public String TextOfSelectedElement
        {
            get { return this._gfxEdControl.FocusedCell is NWLTextCell ? (this._gfxEdControl.FocusedCell as NWLTextCell).Text : ""; }
        }
    }
}
