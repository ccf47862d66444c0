/*
 * Builds a new network with default content and inserts it into the edited object next to the
 * current network. The editor's display mode (IL, graphic or otherwise ladder) and the matching
 * option from Options.Singleton decide what goes into the new network. A second option decides
 * what gets selected afterwards: the whole network or an element inside it. The insertion runs as
 * an InsertNetworkAction passed to PerformAction. The element chosen for selection is then turned
 * into a position through NWLElementPosition.Combine and PositionHelper.CombinePosition and handed
 * to Select.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ToolBox;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.Safety.NWLObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Bookmarks;
using PELTELOR.ElreVia.UndoManager;
using PELTELOR.ElreVia.OnlineUI;


// ReSharper disable ArrangeThisQualifier

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
    public partial class NWLEditor : UserControl,
        IHasToolBoxItems2,
        IHasToolBoxItems,
        IHasBookmarks,
        IPrintableEx,
        INotifyOnVisibilityChanged,
        IHasAssociatedOnlineHelpTopic,
        IEditorBasedFindReplace,
        ISupportsMultiSelection,
        PELTELOR.ElreVia.Safety.ISafetyNWLEditor2,
        PELTELOR.ElreVia.Safety.ISafetyNWLEditor,
        IEditorView,
        IView,
        IEditor,
        IHasOnlineMode3,
        IHasOnlineMode2,
        IHasOnlineMode
    {
        #region Actions

        /// <summary>
        /// arguments[0] gives the insert direction, and the arguments from index 1 on describe the
        /// current selection. If no implementation object is available, nothing is created or
        /// inserted.
        /// </summary>
        internal void InsertNetwork(string[] arguments)
        {
            INWLImplementationObject implobj = GetImplementationObject(false);
            if (implobj != null)
            {
                // The selection is parsed from arguments starting at index 1. Its
                // IndexCurrentNetwork is the anchor for the insert index at the end.
                NWLCurrentSelection current = new NWLCurrentSelection(arguments, 1, implobj, false);
                INetwork nw = APEnvironment.CreateNetwork();
                // Only Pos.Down is tested later. Any other position inserts at the current
                // network's index.
                Pos pos = Common.ToPosition(arguments[0]);
                // first and positionFlags record what gets selected after insertion. Every switch
                // case below assigns both.
                INWLItem first = null;
                long positionFlags = 0;

                // Networks that do not implement INetworkWithIL get no IL or FBD flags. They also
                // can never take the IL branch, so in IL display mode such a network falls through
                // to the ladder branch.
                INetworkWithIL nwil = nw as INetworkWithIL;
                if (nwil != null)
                    nwil.ILValid = nwil.FBDValid = true;

                if (_dmView == NWLDisplayMode.IL && nwil != null)
                {
                    nwil.ILActive = true;

                    IILStatement st1 = null, st2 = null;
                    // The option value picks the content: 1 gives an LD/ST statement pair, 2 gives
                    // a single CAL statement, and 0 or any other value gives one statement with an
                    // empty operator.
                    switch (Options.Singleton.DefaultILNetworkContent)
                    {
                        case 1:
                            st1 = APEnvironment.CreateILStatement();
                            st1.Operator = "LD";
                            st1.Id = -1;
                            st1.Operand = GetOperand();
                            st1.PostFix = "";
                            st1.PreFix = "";
                            st2 = APEnvironment.CreateILStatement();
                            st2.Operator = "ST";
                            st2.Id = -1;
                            st2.Operand = GetOperand();
                            st2.PostFix = "";
                            st2.PreFix = "";
                            // In each IL case, ActivateIL is called with this editor's ObjectGuid
                            // before any statement is appended.
                            nwil.ActivateIL(ObjectGuid);
                            nwil.AppendILLine(st1);
                            nwil.AppendILLine(st2);
                            // With 0 the whole network is selected. Any other value selects the LD
                            // statement's operand, so the user can type the first operand straight
                            // away.
                            if (Options.Singleton.AfterInsertionSelectIL == 0)
                            {
                                first = nw;
                                positionFlags = 0;
                            }
                            else
                            {
                                first = st1.Operand;
                                positionFlags = 0;
                            }
                            break;

                        case 2:
                            st1 = APEnvironment.CreateILStatement();
                            st1.Operator = "CAL";
                            st1.Id = -1;
                            st1.Operand = GetOperand();
                            // Unlike the LD/ST case, the CAL operand's expression is cleared to an
                            // empty string.
                            st1.Operand.OperandExpr = "";
                            st1.PostFix = "";
                            st1.PreFix = "";
                            nwil.ActivateIL(ObjectGuid);
                            nwil.AppendILLine(st1);
                            if (Options.Singleton.AfterInsertionSelectIL == 0)
                            {
                                first = nw;
                                positionFlags = 0;
                            }
                            else
                            {
                                first = st1.Operand;
                                positionFlags = 0;
                            }
                            break;

                        case 0:
                        default:
                            st1 = APEnvironment.CreateILStatement();
                            st1.Operator = "";
                            st1.Id = -1;
                            st1.Operand = GetOperand();
                            st1.Operand.OperandExpr = "";
                            st1.PostFix = "";
                            st1.PreFix = "";
                            nwil.ActivateIL(ObjectGuid);
                            nwil.AppendILLine(st1);
                            if (Options.Singleton.AfterInsertionSelectIL == 0)
                            {
                                first = nw;
                                positionFlags = 0;
                            }
                            else
                            {
                                // Here the statement itself is selected rather than its operand,
                                // because the operator is empty too.
                                first = st1;
                                positionFlags = 0;
                            }
                            break;
                    }
                }
                else if (_dmView == NWLDisplayMode.Graphic)
                {
                    IBoxTreeOperand op;
                    IBoxTreeAssign output;
                    IOperand operand;
                    IBoxTreeBox box;
                    IBoxTreeOperand op1;
                    IBoxTreeOperand op2;
                    // Graphic content mirrors the IL choices: 1 gives an assignment from one
                    // operand to one output, 2 gives a box with two inputs, and 0 or any other
                    // value leaves the network empty.
                    switch (Options.Singleton.DefaultFBDNetworkContent)
                    {
                        case 1:
                            op = GetBoxTreeOperand();
                            output = APEnvironment.CreateBoxTreeAssign();
                            operand = GetOperand();
                            output.Outputs.AppendOutputItem(operand);
                            // The operand tree becomes input 0 of the assignment, and the output
                            // operand receives its value.
                            output.SetInputTree(0, op);
                            nw.AppendTree(output);
                            if (Options.Singleton.AfterInsertionSelectFBD == 0)
                            {
                                first = nw;
                                positionFlags = 0;
                            }
                            else
                            {
                                // Selecting inside the network picks the input operand, not the
                                // output.
                                first = op.Operand;
                                positionFlags = 0;
                            }
                            break;

                        case 2:
                            box = APEnvironment.CreateBoxTreeBox();
                            // Both the box type and its instance expression start as "???", and
                            // the two input operands come from GetBoxTreeOperand.
                            box.BoxType = "???";
                            box.Instance.OperandExpr = "???";
                            op1 = GetBoxTreeOperand();
                            op2 = GetBoxTreeOperand();
                            box.AppendInputItem(op1);
                            box.AppendInputItem(op2);
                            nw.AppendTree(box);
                            if (Options.Singleton.AfterInsertionSelectFBD == 0)
                            {
                                first = nw;
                                positionFlags = 0;
                            }
                            else
                            {
                                first = box;
                                // Only box selection passes a nonzero flag value.
                                // NWLElementPosition.Combine merges it with the box's Id, while
                                // every other case combines the Id with 0.
                                positionFlags = 105553116266496L;
                            }
                            break;

                        case 0:
                        default:
                            // An empty network has no inner element, so the network itself is
                            // selected whatever the selection option says.
                            first = nw;
                            positionFlags = 0;
                            break;
                    }
                }
                else
                {
                    //LD
                    IBoxTreeOperand op;
                    IBoxTreeAssign output;
                    IOperand operand;
                    IBoxTreeBox box;
                    IBoxTreeOperand op1;
                    IBoxTreeOperand op2;
                    // Ladder uses the same three content shapes as the graphic case, driven by
                    // DefaultLDNetworkContent and AfterInsertionSelectLD.
                    switch (Options.Singleton.DefaultLDNetworkContent)
                    {
                        case 1:
                            op = GetBoxTreeOperand();
                            // Both the contact operand and the output operand are typed BOOL. The
                            // Boolean property is only set on operands that also implement
                            // IOperand2.
                            op.Operand.Type = "BOOL";
                            if (op.Operand is IOperand2)
                                (op.Operand as IOperand2).Boolean = true;
                            output = APEnvironment.CreateBoxTreeAssign();
                            operand = GetOperand();
                            operand.Type = "BOOL";
                            if (operand is IOperand2)
                                (operand as IOperand2).Boolean = true;
                            output.Outputs.AppendOutputItem(operand);
                            output.SetInputTree(0, op);
                            nw.AppendTree(output);
                            if (Options.Singleton.AfterInsertionSelectLD == 0)
                            {
                                first = nw;
                                positionFlags = 0;
                            }
                            else
                            {
                                first = op.Operand;
                                positionFlags = 0;
                            }
                            break;

                        case 2:
                            box = APEnvironment.CreateBoxTreeBox();
                            // This box is built exactly as in the graphic case, with "???" type
                            // and instance and two fresh input operands.
                            box.BoxType = "???";
                            box.Instance.OperandExpr = "???";
                            op1 = GetBoxTreeOperand();
                            op2 = GetBoxTreeOperand();
                            box.AppendInputItem(op1);
                            box.AppendInputItem(op2);
                            nw.AppendTree(box);
                            if (Options.Singleton.AfterInsertionSelectLD == 0)
                            {
                                first = nw;
                                positionFlags = 0;
                            }
                            else
                            {
                                first = box;
                                positionFlags = 105553116266496L;
                            }
                            break;

                        case 0:
                        default:
                            first = nw;
                            positionFlags = 0;
                            break;
                    }
                }

                // Down inserts after the current network. For example, with IndexCurrentNetwork 3,
                // Down inserts at 4 and any other position inserts at 3, which puts the new
                // network before the current one.
                if (pos == Pos.Down)
                    PerformAction(new InsertNetworkAction(this, current.IndexCurrentNetwork + 1, nw));
                else
                    PerformAction(new InsertNetworkAction(this, current.IndexCurrentNetwork, nw));
                // Selection happens after the insert action has run, so the Ids of the new
                // elements refer to content already in the object. The position is built from
                // first.Id and positionFlags, combined with a short of 0.
                if (first != null)
                    Select(PositionHelper.CombinePosition(NWLElementPosition.Combine(first.Id, positionFlags), (short)0), 0);
            }
        }
        #endregion
    }
}
