/*
 * Turns a drop on the network editor canvas into an edit of the current implementation object. It
 * maps the mouse point to canvas coordinates, picks the most specific cell under it, makes that
 * cell the only selection, and reads the selection back as command arguments. It then branches on
 * the data format carried by the drag. Trees, networks, boxes and outputs dragged inside the
 * editor are cloned with their IDs cleared and inserted through editor commands or through
 * undoable network actions. Text is resolved to a declared variable or parsed as an expression,
 * and anything else is treated as a toolbox item mapped to an insert command.
 */
namespace PELTELOR.ElreVia.SafetyNWLEditor {

	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Diagnostics;

	using PELTELOR.ElreVia.Utilities;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core.Views;
	using PELTELOR.ElreVia.Core.Printing;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.OnlineUI;

	using PELTELOR.ElreVia.ToolBox;
	using PELTELOR.ElreVia.Bookmarks;
	using PELTELOR.ElreVia.Controls.Controls;
	using PELTELOR.ElreVia.Safety;
	using PELTELOR.ElreVia.Safety.NWLObject;

	public partial class NWLEditor : System.Windows.Forms.UserControl, IHasToolBoxItems2, IHasBookmarks, IPrintableEx, INotifyOnVisibilityChanged, Core.OnlineHelp.IHasAssociatedOnlineHelpTopic, IEditorBasedFindReplace, ISupportsMultiSelection, ISafetyNWLEditor2, IEditorView, IHasOnlineMode3 {
		#region Event-Handler

		/// <summary>
		/// Each format branch builds its NWLCurrentSelection from the arguments collected after the
		/// drop target was selected, so it describes the target rather than whatever was selected
		/// before the drag. Exceptions are rethrown after drawing is resumed.
		/// </summary>
		private void OnDragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			// dragData first holds the toolbox item, if any, to detect a branch point. Each format
			// branch then overwrites it with the object stored under its own format.
			object dragData = null;
			// Filled by GetSelectionAsArgument only when a cell lies behind the drop point, and
			// otherwise left empty. CreateNewNetworkIfNecessary receives it by ref and may change
			// it, so arrays built from it must be taken after that call.
			LList<string> lstArgs = new LList<string>();
			// Stays null unless the drop cell's tag carries one of two specific position types.
			// Later branches use a non-null value to insert a contact instead of taking other
			// paths.
			IBoxTreeBox boxBehind = null;
			INetwork network = null;
			try
			{
				if (e == null)
					return;
				// Suspends drawing only when the drag started from this same editor object,
				// compared through the static begin-drag GUID.
				if (s_guidBeginDragObj == ObjectGuid)
					_gfxEdControl.BeginUpdate();

				// Without an implementation object there is no network to edit, so the drop is
				// ignored.
				INWLImplementationObject nImplObj = GetImplementationObject(false);
				if (nImplObj == null)
					return;
				// DragEventArgs gives screen coordinates, so the point is converted to client
				// coordinates first and then to canvas coordinates. Hit testing and
				// GetDropPosition both work in canvas space.
				Point ptCanvasPos = _gfxEdControl.PointToCanvas(_gfxEdControl.PointToClient(new Point(e.X, e.Y)));
				// The safety editor lets its adapter move the drop point before hit testing, so
				// every later lookup uses the adjusted point.
				if (Ad.IsSafetyEditor)
					ptCanvasPos = this.Adapter.ReassignDropPoint(ptCanvasPos);
				GfxCell cellBehind = null;
				// Several nested cells can lie under one point, so all of them are collected and a
				// priority order decides which one is the target.
				GfxCellCollection cellsBehind = _gfxEdControl.GetAllCellsAt(ptCanvasPos);
				bool bBranchPoint = false;

				// Only used here to detect a dragged branch point, which changes which cell kind
				// takes priority in the loop below.
				dragData = Tools.ToolBoxItemFromDataObject(e.Data);
				if (dragData != null && dragData == NWLToolBoxItem.LDBranchPoint)
					bBranchPoint = true;

				// First pass, first match in collection order wins. A branch point targets a
				// navigation connector cell, and anything else targets a contact cell.
				foreach (GfxCell cell in cellsBehind)
				{
					if (bBranchPoint && cell is NWLNavigationConnectorCell)
					{
						cellBehind = cell as AbstractNWLConnectorCell;
						break;
					}
					if (cell is NWLContactCell && !bBranchPoint)
					{
						cellBehind = cell as NWLContactCell;
						break;
					}
				}
				
				// Fallback when the first pass found nothing: the first drop-capable cell that is
				// neither a navigation connector nor a common connector.
				if (cellBehind == null)
				{
					for (int i = 0; i < cellsBehind.Count; i++)
					{
						GfxCell nextCellBehind = cellsBehind[i];
						if (nextCellBehind is INWLDropCell && !(nextCellBehind is NWLNavigationConnectorCell)
							&& !(nextCellBehind is NWLCommonConnectorCell))
						{
							cellBehind = nextCellBehind;
							break;
						}
					}
				}
				// Text drawn inside a box is not itself a target, so the drop is redirected to the
				// enclosing box cell.
				if (cellBehind is NWLUnselectableTextCell && cellBehind.Parent is NWLBoxCell)
					cellBehind = cellBehind.Parent;
				// dropCell is null when the chosen cell cannot accept drops. In that case pos
				// stays Pos.None in every branch, since GetDropPosition is never called.
				INWLDropCell dropCell = cellBehind as INWLDropCell;
				Pos pos = Pos.None;
				// Computed from the drop cell before the selection changes. The tree branch uses
				// it to decide whether an operand dropped above becomes an assignment.
				bool bCoilOrExecutionControl = (dropCell is NWLContactCell && (dropCell as NWLContactCell).Coil) || dropCell is NWLExecutionControlCell;

				// Replaces the previous selection with the drop target so that
				// GetSelectionAsArgument, and every NWLCurrentSelection built from it, refers to
				// the drop target.
				_gfxEdControl.DeselectAll();
				if (cellBehind != null)
				{
					cellBehind.Selected = true;
					_gfxEdControl.FocusedCell = cellBehind;
				}
				// Focus goes to the user control first and then to the graphics control, leaving
				// keyboard focus on the canvas that now shows the selected target.
				this.Focus();
				_gfxEdControl.Focus();

				if (cellBehind != null)
				{
					// Network cell numbers start at 1 while GetNetwork takes a zero-based index.
					// For example, a target inside network cell 3 reads network index 2.
					NWLNetworkCell netCell = cellBehind.TopLevelParent as NWLNetworkCell;
					network = nImplObj.GetNetwork(netCell.Number - 1);
					GetSelectionAsArgument(lstArgs, false);

					// A cell's Int64 tag encodes an element position. Only the two position types
					// tested here lead to a box lookup by item id in the target network.
					if (cellBehind.Tag != null && cellBehind.Tag is Int64)
					{
						if (NWLElementPosition.GetPositionType((Int64)cellBehind.Tag) == 0x800000000000L
							|| NWLElementPosition.GetPositionType((Int64)cellBehind.Tag) == 0x900000000000L)
						{
							long lItemId = NWLElementPosition.GetItemId((Int64)cellBehind.Tag);
							boxBehind = network.GetItemById(NWLElementPosition.GetItemId(lItemId)) as IBoxTreeBox;
						}
					}
				}

				// Resets the drop context on each network cell, so no network keeps drop state
				// once the drop has been handled.
				foreach (NWLNetworkCell cell in _gfxEdControl.Cells)
					cell.SetDropContext(null);

				// Formats are tested in a fixed order: tree, networks, box, output, string, then
				// toolbox item or sequence. Only the first present format is handled.
				if (e.Data.GetDataPresent("DragNWLTree"))
				{
					dragData = e.Data.GetData("DragNWLTree");
					System.Diagnostics.Debug.Assert(dragData != null);
					// The drop cell decides where the point lies relative to itself, for example
					// Left, Right, Up, Down, Inside, Begin or End.
					if (dropCell != null)
						pos = dropCell.GetDropPosition(dragData, ptCanvasPos);
					// May add a network and update lstArgs and nImplObj by reference, so the
					// selection below is built only after this call.
					CreateNewNetworkIfNecessary(ref lstArgs, ref nImplObj, cellBehind, pos, dragData);
					// Above or below a whole network cell means the tree is placed at the start of
					// that network.
					if (cellBehind is NWLNetworkCell && (pos == Pos.Up || pos == Pos.Down))
						pos = Pos.Begin;

					string[] arrArgs = new string[lstArgs.Count];
					lstArgs.CopyTo(arrArgs);
					NWLCurrentSelection sel = new NWLCurrentSelection(arrArgs, 0, nImplObj, true);
					// A drop target connector always receives the element on its right, whatever
					// position the cell reported.
					if (dropCell is NWLDropTargetConnectorCell)
						pos = Pos.Right;

					// The dragged tree is cloned and its IDs are cleared, so the inserted copy
					// does not share item IDs with the source.
					ICloneable cloneable = dragData as ICloneable;
					System.Diagnostics.Debug.Assert(cloneable != null);
					IBoxTree newTree = cloneable.Clone() as IBoxTree;
					newTree.ClearID();

					// Treats an operand as an assignment in three cases: dropped to the right of
					// an element of one focused type; dropped above an operand of a coil or
					// execution control of another type; or dropped at the end of a network with
					// no work object and no focused type.
					bool bAssign = dragData is IBoxTreeOperand
						&& ((sel.TypeOfFocusedElement == 0x500000000000L && pos == Pos.Right)
							|| (bCoilOrExecutionControl && sel.WorkObject is IOperand && sel.TypeOfFocusedElement == 0x600000000000L && pos == Pos.Up)
							|| (sel.WorkObject == null && sel.TypeOfFocusedElement == 0L && pos == Pos.End));

					// After the assign command, the operand's flags are reapplied by follow-up
					// commands. Negation wins over a rising edge, and a rising edge wins over a
					// falling edge, with argument "2" for rising and "3" for falling.
					if (bAssign)
					{
						IBoxTreeOperand operand = dragData as IBoxTreeOperand;
						string stExpr = operand.Operand.OperandExpr;
						ExecuteCommand(Common.GUID_COMMANDINSERTASSIGN, new string[] { "assign", stExpr, pos.ToString() });
						if (Common.IsNegated(((IBoxTree)operand).Flags))
							((IAdapterCommands)_adapter).ExecuteCommandNegate(new string[0]);
						else if (((IBoxTree)operand).Flags.Rtrig)
							((IAdapterCommands)_adapter).ExecuteCommandSetReset(new string[] { "2" });
						else if (((IBoxTree)operand).Flags.Ftrig)
							((IAdapterCommands)_adapter).ExecuteCommandSetReset(new string[] { "3" });
					}
					else if (dragData is IBoxTreeOperand && (boxBehind != null || sel.TypeOfFocusedElement == 0x700000000000L))
					{
						// An operand dropped on a box, or on an element of the tested focused
						// type, becomes a contact. Negation travels as "1" or "0" in the first
						// argument, and edge flags follow as trigger commands.
						IBoxTreeOperand operand = dragData as IBoxTreeOperand;
						((IAdapterCommands)_adapter).ExecuteCommandInsertContact(new string[] { Common.IsNegated(((IBoxTree)operand).Flags) ? "1" : "0", operand.Operand.OperandExpr, pos.ToString() });
						if (((IBoxTree)operand).Flags.Rtrig)
							((IAdapterCommands)_adapter).ExecuteCommandTrigger(new string[] { "2" });
						else if (((IBoxTree)operand).Flags.Ftrig)
							((IAdapterCommands)_adapter).ExecuteCommandTrigger(new string[] { "3" });
					}
					else if (dragData is IBoxTree)
					{
						// With nothing selected in the target network, the tree is only appended
						// for a Begin position. Any other position leaves the network unchanged.
						if (sel.WorkObject == null)
						{
							if (pos == Pos.Begin)
							{
								// The network object is changed directly. The ReplaceNetworkAction
								// then records that change, and the new tree is selected at its
								// element position with a sub-position of 0.
								sel.CurrentNetwork.AppendTree(newTree);
								PerformAction(new ReplaceNetworkAction(this, sel.IndexCurrentNetwork, sel.CurrentNetwork));
								Select(PositionHelper.CombinePosition(Common.GetElementPos(newTree, _dmView), (short)0), -1);
							}
						}
						else if (sel.WorkObject is IBoxTreeTerminator)
						{
							// A terminator is a placeholder input, so the new tree takes its slot
							// in the parent at the same input index.
							if (sel.Parent != null)
							{
								sel.Parent.SetInputTree(sel.IndexInParent, newTree);
								PerformAction(new ReplaceNetworkAction(this, sel.IndexCurrentNetwork, sel.CurrentNetwork));
								Select(PositionHelper.CombinePosition(Common.GetElementPos(newTree, _dmView), (short)0), -1);
							}
						}
						else if (_dmView == NWLDisplayMode.LD && DraggedCell is NWLContactCell && dragData is IBoxTreeOperand && pos == Pos.Inside)
						{
							// A contact dropped inside another contact in LD view is replaced by a
							// fresh operand that copies only the expression and flags of the
							// dragged one.
							IBoxTreeOperand newOperand = GetBoxTreeOperand();
							newOperand.Operand.OperandExpr = ((IBoxTreeOperand)dragData).Operand.OperandExpr;
							CopyFlags(((IBoxTree)newOperand).Flags, ((IBoxTreeOperand)dragData).Operand.Flags);
							if (sel.Parent != null)
								sel.Parent.SetInputTree(sel.IndexInParent, (IBoxTree)newOperand);
							PerformAction(new ReplaceNetworkAction(this, sel.IndexCurrentNetwork, sel.CurrentNetwork));
						}
						else if (_dmView == NWLDisplayMode.LD && !(DraggedCell is NWLBoxConnectorCell) && PasteIfPossible(sel, newTree, pos))
						{
							// In LD view, a paste of the cloned tree relative to the selection is
							// tried. A successful paste is recorded and the new tree selected.
							PerformAction(new ReplaceNetworkAction(this, sel.IndexCurrentNetwork, sel.CurrentNetwork));
							Select(PositionHelper.CombinePosition(Common.GetElementPos(newTree, _dmView), (short)0), -1);
						}
						else if (DraggedCell is NWLBoxConnectorCell && sel.Parent is IBoxTreeBox)
						{
							// Dragging a box connector moves a pin. For an input, the connector's
							// old slot gets an empty operand and the dragged tree goes to the
							// selected index. For an output, the main output index is updated and
							// the connector's output is replaced by a fresh operand.
							NWLBoxConnectorCell connectorCell = DraggedCell as NWLBoxConnectorCell;
							if (connectorCell.Input)
							{
								Common.ReplaceBoxInput(sel.Parent as IBoxTreeBox, connectorCell.Index, GetBoxTreeOperand());
								Common.ReplaceBoxInput(sel.Parent as IBoxTreeBox, sel.IndexInParent, dragData as IBoxTree);
							}
							else
							{
								IBoxTreeBox parentBox = sel.Parent as IBoxTreeBox;
								Common.ChangeBoxMainOutputIndex(parentBox, null, sel.IndexInParent);
								parentBox.Outputs.RemoveOutputItem(connectorCell.Index);
								parentBox.Outputs.InsertOutputItem(connectorCell.Index, (IOperand)GetOperand());
							}
							PerformAction(new ReplaceNetworkAction(this, sel.IndexCurrentNetwork, sel.CurrentNetwork));
						}
						else
						{
							// No case matched, so the drop reports no effect.
							e.Effect = System.Windows.Forms.DragDropEffects.None;
						}
					}
				}
				else if (e.Data.GetDataPresent("DragNWLNetworks"))
				{
					// Dragged networks are inserted as copies; only an INetwork array is handled.
					dragData = e.Data.GetData("DragNWLNetworks");
					System.Diagnostics.Debug.Assert(dragData != null);
					if (dropCell != null)
						pos = dropCell.GetDropPosition(dragData, ptCanvasPos);
					if (dragData is INetwork[])
					{
						string[] arrArgs = new string[lstArgs.Count];
						lstArgs.CopyTo(arrArgs);
						NWLCurrentSelection sel = new NWLCurrentSelection(arrArgs, 0, nImplObj, true);
						LList<INetwork> lstNetworks = new LList<INetwork>();
						// Null entries are skipped. Each copy gets Id -1, its trees have their IDs
						// cleared, and each IL line and its operand get Id -1, so nothing in the
						// copy reuses an ID from the source.
						foreach (INetwork draggedNetwork in dragData as INetwork[])
						{
							if (draggedNetwork == null)
								continue;
							ICloneable cloneable = draggedNetwork as ICloneable;
							System.Diagnostics.Debug.Assert(cloneable != null);
							INetwork newNetwork = cloneable.Clone() as INetwork;
							((INWLItem)newNetwork).Id = -1L;
							for (int j = 0; j < newNetwork.NetworkItemCount; j++)
							{
								IBoxTree tree = newNetwork.GetTree(j);
								if (tree != null)
									tree.ClearID();
							}
							// Only networks that also carry IL lines need their line IDs reset.
							INetworkWithIL networkWithIL = newNetwork as INetworkWithIL;
							if (networkWithIL != null)
							{
								for (int j = 0; j < networkWithIL.ILLineCount; j++)
								{
									IILStatement ilLine = networkWithIL.GetILLine(j);
									((INWLItem)ilLine).Id = -1L;
									((INWLItem)ilLine.Operand).Id = -1L;
								}
							}
							lstNetworks.Add(newNetwork);
						}

						// Down inserts after the current network and other positions insert before
						// it. For example, with current index 4, Down inserts at 5 and Up inserts
						// at 4.
						if (pos == Pos.Down)
							PerformAction(new InsertMultipleNetworksAction(this, sel.IndexCurrentNetwork + 1, lstNetworks));
						else
							PerformAction(new InsertMultipleNetworksAction(this, sel.IndexCurrentNetwork, lstNetworks));

						// The first inserted copy is selected through its Id, which is read after
						// the insert action has run.
						if (lstNetworks.Count > 0 && lstNetworks[0] != null)
							Select(PositionHelper.CombinePosition(NWLElementPosition.Combine(((INWLItem)lstNetworks[0]).Id, 0L), (short)0), -1);
					}
				}
				else if (e.Data.GetDataPresent("DragNWLBox"))
				{
					// A dragged box is cloned, its IDs are cleared, and it is inserted through
					// InsertBox.
					dragData = e.Data.GetData("DragNWLBox");
					System.Diagnostics.Debug.Assert(dragData != null);
					if (dropCell != null)
						pos = dropCell.GetDropPosition(dragData, ptCanvasPos);
					if (dragData is IBoxTreeBox)
					{
						ICloneable cloneable = dragData as ICloneable;
						System.Diagnostics.Debug.Assert(cloneable != null);
						IBoxTreeBox newBox = cloneable.Clone() as IBoxTreeBox;
						((IBoxTree)newBox).ClearID();
						// Called after cloning but before the selection is built, because it may
						// add a network and change the selection arguments.
						CreateNewNetworkIfNecessary(ref lstArgs, ref nImplObj, cellBehind, pos, dragData);
						string[] arrArgs = new string[lstArgs.Count];
						lstArgs.CopyTo(arrArgs);
						NWLCurrentSelection sel = new NWLCurrentSelection(arrArgs, 0, nImplObj, true);

						// A first input that is an operand is kept unless the box is dropped to
						// the Left; in the Fbd default view a flag is also set to keep that
						// operand. Otherwise the first input becomes a new empty operand, set to
						// BOOL TRUE when the type provider reports the old input as pure ladder.
						if (newBox.InputItemList.Length > 0)
						{
							IBoxTree firstInput = newBox.InputItemList[0];
							IBoxTreeOperand inputOperand = GetBoxTreeOperand();
							if (firstInput is IBoxTreeOperand && pos != Pos.Left)
							{
								if (nImplObj.DefaultViewMode == "Fbd")
									_bKeepInputOperand = true;
							}
							else
							{
								// The type provider is bound to this project and object before it
								// is queried, and the query is skipped when no provider is
								// created.
								INWLTypeProvider typeProvider = APEnvironment.CreateTypeProvider();
								if (typeProvider != null)
								{
									typeProvider.Initialize(ProjectHandle, ObjectGuid);
									if (typeProvider.IsPureLadder(firstInput, _dmView, TypeHandlingMode.Strict, true, null))
									{
										inputOperand.Operand.Type = "BOOL";
										inputOperand.Operand.OperandExpr = "TRUE";
										(inputOperand.Operand as IOperand2).Boolean = true;
									}
								}
								Common.ReplaceBoxInput(newBox, 0, inputOperand);
							}
						}

						// Dropping inside a box makes the new box match the target's EN and ENO
						// pins. The target is ignored for the two focused element types tested
						// here.
						if (pos == Pos.Inside)
						{
							IBoxTreeBox targetBox = sel.WorkObject as IBoxTreeBox;
							if (sel.TypeOfFocusedElement == 0x200000000000L || sel.TypeOfFocusedElement == 0x100000000000L)
								targetBox = null;
							if (targetBox != null)
							{
								bool bTargetEn = Common.GetEnByPropertyOrParam(targetBox);
								bool bTargetEno = Common.GetEnoByPropertyOrParam(targetBox);
								bool bNewEn = Common.GetEnByPropertyOrParam(newBox);
								bool bNewEno = Common.GetEnoByPropertyOrParam(newBox);

								// EN is always input 0. When the target lacks it, both the input
								// item and its parameter are removed, and IBoxTreeBox5 also has
								// its En flag cleared.
								if (!bTargetEn && bNewEn)
								{
									newBox.RemoveInputItem(0);
									newBox.InputParams.RemoveParam(0);
									if (newBox is IBoxTreeBox5)
										(newBox as IBoxTreeBox5).En = false;
								}
								if (!bTargetEno && bNewEno)
								{
									newBox.Outputs.RemoveOutputItem(0);
									newBox.OutputParams.RemoveParam(0);
									if (newBox is IBoxTreeBox5)
										(newBox as IBoxTreeBox5).Eno = false;
								}
								// When the target has EN and the new box does not, an empty
								// operand and an "EN" BOOL parameter are inserted at index 0.
								if (bTargetEn && !bNewEn)
								{
									newBox.InsertInputItem(0, (IBoxTree)GetBoxTreeOperand());
									newBox.InputParams.InsertParam(0, "EN", "BOOL");
									if (newBox is IBoxTreeBox5)
										(newBox as IBoxTreeBox5).En = true;
								}
								// Null outputs are first filled with fresh operands, and then a
								// null ENO output goes in at index 0. For example, outputs [null,
								// x] become [op, x] and then [null, op, x].
								if (bTargetEno && !bNewEno)
								{
									IOperand[] outputs = newBox.Outputs.List;
									for (int j = 0; j < outputs.Length; j++)
									{
										if (outputs[j] == null)
										{
											newBox.Outputs.RemoveOutputItem(j);
											newBox.Outputs.InsertOutputItem(j, (IOperand)GetOperand());
										}
									}
									newBox.Outputs.InsertOutputItem(0, (IOperand)null);
									newBox.OutputParams.InsertParam(0, "ENO", "BOOL");
									if (newBox is IBoxTreeBox5)
										(newBox as IBoxTreeBox5).Eno = true;
								}
							}
						}
						// All paths of the box branch end here, whatever happened to the box's EN
						// and ENO pins above.
						InsertBox(sel, newBox, pos, -1, false, true, false, false);
					}
				}
				else if (e.Data.GetDataPresent("DragNWLOutput"))
				{
					// A dragged output operand is reinserted as a coil, return, jump or contact,
					// depending on where it lands.
					dragData = e.Data.GetData("DragNWLOutput");
					System.Diagnostics.Debug.Assert(dragData != null);
					if (dropCell != null)
						pos = dropCell.GetDropPosition(dragData, ptCanvasPos);
					// Unlike the box branch, this runs before the type check, so a network may be
					// created even when the data is not an IOperand.
					CreateNewNetworkIfNecessary(ref lstArgs, ref nImplObj, cellBehind, pos, dragData);
					if (dragData is IOperand)
					{
						string[] arrArgs = new string[lstArgs.Count];
						lstArgs.CopyTo(arrArgs);
						NWLCurrentSelection sel = new NWLCurrentSelection(arrArgs, 0, nImplObj, true);
						IOperand operand = dragData as IOperand;
						// The same flags object is read through IFlags for Return and Jump and
						// through IFlags2 for Reset, Set2 and Negation2.
						IFlags2 flags = operand.Flags as IFlags2;
						System.Diagnostics.Debug.Assert(flags != null);
						string stExpr = operand.OperandExpr;

						// Inserted as an output at the end of an empty network, to the right of or
						// onto an element of the tested focused types, or at any Up or Down
						// position.
						bool bInsertAsOutput = (sel.WorkObject == null && dropCell is NWLNetworkCell && pos == Pos.End)
							|| (sel.TypeOfFocusedElement == 0x500000000000L && pos == Pos.Right)
							|| sel.TypeOfFocusedElement == 0x700000000000L
							|| pos == Pos.Down || pos == Pos.Up;

						if (bInsertAsOutput)
						{
							if (cellBehind is NWLNetworkCell && (pos == Pos.Down || pos == Pos.Up))
								pos = Pos.Begin;
							// The command is chosen in fixed precedence: return, jump, reset coil,
							// set coil, then a plain coil with negation applied afterwards.
							if (((IFlags)flags).Return)
								ExecuteCommand(Common.GUID_COMMANDINSERTRETURN, new string[] { "return", stExpr, pos.ToString() });
							else if (((IFlags)flags).Jump)
								ExecuteCommand(Common.GUID_COMMANDINSERTJUMP, new string[] { "jump", stExpr, pos.ToString() });
							else if (flags.Reset)
								ExecuteCommand(Common.GUID_COMMANDINSERTASSIGN, new string[] { "resetLD", stExpr, pos.ToString() });
							else if (flags.Set2)
								ExecuteCommand(Common.GUID_COMMANDINSERTASSIGN, new string[] { "setLD", stExpr, pos.ToString() });
							else
							{
								ExecuteCommand(Common.GUID_COMMANDINSERTASSIGN, new string[] { "assignLD", stExpr, pos.ToString() });
								if (flags.Negation2)
									((IAdapterCommands)_adapter).ExecuteCommandNegate(new string[0]);
							}
						}
						else if (sel.WorkObject == null && dropCell is NWLNetworkCell && pos == Pos.Begin)
						{
							((IAdapterCommands)_adapter).ExecuteCommandInsertContact(new string[] { "0", stExpr, pos.ToString() });
							// On a contact the flags map to edge triggers: Reset gives "3", Set2
							// gives "2", and otherwise negation is applied.
							if (flags.Reset)
								((IAdapterCommands)_adapter).ExecuteCommandTrigger(new string[] { "3" });
							else if (flags.Set2)
								((IAdapterCommands)_adapter).ExecuteCommandTrigger(new string[] { "2" });
							else if (flags.Negation2)
								((IAdapterCommands)_adapter).ExecuteCommandNegate(new string[0]);
						}
						else if (sel.WorkObject is IOperand && (dropCell is NWLContactCell || dropCell is NWLExecutionControlCell))
						{
							// Only coil contacts and execution controls are expected here, so the
							// output replaces an existing output element with the same command
							// precedence as above.
							System.Diagnostics.Debug.Assert((dropCell is NWLContactCell && (dropCell as NWLContactCell).Coil) || dropCell is NWLExecutionControlCell);
							if (((IFlags)flags).Return)
								ExecuteCommand(Common.GUID_COMMANDINSERTRETURN, new string[] { "return", stExpr, pos.ToString() });
							else if (((IFlags)flags).Jump)
								ExecuteCommand(Common.GUID_COMMANDINSERTJUMP, new string[] { "jump", stExpr, pos.ToString() });
							else if (flags.Reset)
								ExecuteCommand(Common.GUID_COMMANDINSERTASSIGN, new string[] { "resetLD", stExpr, pos.ToString() });
							else if (flags.Set2)
								ExecuteCommand(Common.GUID_COMMANDINSERTASSIGN, new string[] { "setLD", stExpr, pos.ToString() });
							else
							{
								ExecuteCommand(Common.GUID_COMMANDINSERTASSIGN, new string[] { "assignLD", stExpr, pos.ToString() });
								if (flags.Negation2)
									((IAdapterCommands)_adapter).ExecuteCommandNegate(new string[0]);
							}
						}
						else if (dragData is IOperand && boxBehind != null)
						{
							((IAdapterCommands)_adapter).ExecuteCommandInsertContact(new string[] { "0", stExpr, pos.ToString() });
							if (flags.Reset)
								((IAdapterCommands)_adapter).ExecuteCommandTrigger(new string[] { "3" });
							else if (flags.Set2)
								((IAdapterCommands)_adapter).ExecuteCommandTrigger(new string[] { "2" });
							else if (flags.Negation2)
								((IAdapterCommands)_adapter).ExecuteCommandNegate(new string[0]);
						}
						else if (sel.WorkObject is IBoxTreeOperand)
						{
							// Left and Right insert a contact in series, and any other position
							// inserts it in parallel.
							string[] arrCommandArgs = new string[] { "0", stExpr, pos.ToString() };
							if (pos == Pos.Left || pos == Pos.Right)
								((IAdapterCommands)_adapter).ExecuteCommandInsertContact(arrCommandArgs);
							else
								((IAdapterCommands)_adapter).ExecuteCommandInsertContactParallel(arrCommandArgs);
							if (flags.Reset)
								((IAdapterCommands)_adapter).ExecuteCommandTrigger(new string[] { "3" });
							else if (flags.Set2)
								((IAdapterCommands)_adapter).ExecuteCommandTrigger(new string[] { "2" });
							else if (flags.Negation2)
								((IAdapterCommands)_adapter).ExecuteCommandNegate(new string[0]);
						}
						else if (sel.WorkObject is IBoxTreeAssign)
						{
							// On an assignment only one focused element type is handled. Left adds
							// a contact before it, Right adds an output after it, and other
							// positions change nothing.
							if (sel.TypeOfFocusedElement == 0x500000000000L)
							{
								if (pos == Pos.Left)
								{
									((IAdapterCommands)_adapter).ExecuteCommandInsertContact(new string[] { "0", stExpr, pos.ToString() });
									if (flags.Reset)
										((IAdapterCommands)_adapter).ExecuteCommandTrigger(new string[] { "3" });
									else if (flags.Set2)
										((IAdapterCommands)_adapter).ExecuteCommandTrigger(new string[] { "2" });
									else if (flags.Negation2)
										((IAdapterCommands)_adapter).ExecuteCommandNegate(new string[0]);
								}
								else if (pos == Pos.Right)
								{
									if (((IFlags)flags).Return)
										ExecuteCommand(Common.GUID_COMMANDINSERTRETURN, new string[] { "return", stExpr, pos.ToString() });
									else if (((IFlags)flags).Jump)
										ExecuteCommand(Common.GUID_COMMANDINSERTJUMP, new string[] { "jump", stExpr, pos.ToString() });
									else if (flags.Reset)
										ExecuteCommand(Common.GUID_COMMANDINSERTASSIGN, new string[] { "resetLD", stExpr, pos.ToString() });
									else if (flags.Set2)
										ExecuteCommand(Common.GUID_COMMANDINSERTASSIGN, new string[] { "setLD", stExpr, pos.ToString() });
									else
									{
										ExecuteCommand(Common.GUID_COMMANDINSERTASSIGN, new string[] { "assignLD", stExpr, pos.ToString() });
										if (flags.Negation2)
											((IAdapterCommands)_adapter).ExecuteCommandNegate(new string[0]);
									}
								}
							}
						}
						else
						{
							// No case matched, so the drop reports no effect.
							e.Effect = System.Windows.Forms.DragDropEffects.None;
						}
					}
				}
				else if (e.Data.GetDataPresent("System.String"))
				{
					// Plain text is reduced to one trimmed line and then resolved as a variable or
					// as an expression.
					dragData = e.Data.GetData("System.String");
					if (dragData is string)
					{
						string[] arrArgs = new string[lstArgs.Count];
						lstArgs.CopyTo(arrArgs);
						NWLCurrentSelection sel = new NWLCurrentSelection(arrArgs, 0, nImplObj, true);
						if (dropCell != null)
							pos = dropCell.GetDropPosition(dragData, ptCanvasPos);

						// Only the first line counts. For example, "  a.b\r\nc " trims to
						// "a.b\r\nc" and is cut to "a.b".
						string stText = (dragData as string).Trim();
						if (!string.IsNullOrEmpty(stText))
						{
							int nLineEnd = stText.IndexOf("\r\n");
							if (nLineEnd != -1)
								stText = stText.Substring(0, nLineEnd);
							// The drop reports no effect to the source, and drawing resumes before
							// any insert command runs.
							e.Effect = System.Windows.Forms.DragDropEffects.None;
							_gfxEdControl.EndUpdate();

							IType type;
							// Finds a variable to declare for the text and returns its type
							// through the out parameter. An empty result sends the text to the
							// expression parser below.
							string stVariable = Common.GetVariableToDeclare(ObjectGuid, stText, out type);
							// In the safety editor, a non-user-defined variable dropped on a box
							// becomes an extra input if the box has room. For example,
							// MaxInputPinCount 4 with 3 inputs appends, while 4 inputs falls
							// through.
							if (Ad.IsSafetyEditor && !string.IsNullOrEmpty(stVariable) && type != null && cellBehind is NWLBoxCell)
							{
								if (type.Class != TypeClass.Userdef)
								{
									IBoxTreeBox2 targetBox = sel.WorkObject as IBoxTreeBox2;
									IBoxTreeOperand inputOperand = GetBoxTreeOperand();
									inputOperand.Operand.OperandExpr = stText;
									if (targetBox.MaxInputPinCount > ((IBoxTreeBox)targetBox).InputItemList.Length)
									{
										((IBoxTreeBox)targetBox).AppendInputItem((IBoxTree)inputOperand);
										PerformAction(new ReplaceNetworkAction(this, sel.IndexCurrentNetwork, sel.CurrentNetwork));
										// Selects the appended input and returns, so none of the
										// generic handling below runs.
										Select(PositionHelper.CombinePosition(((INWLItem)inputOperand.Operand).Id, (short)0), -1);
										return;
									}
								}
							}

							// Text cells are excluded, so a variable dropped on text goes to the
							// expression parser and ChangeText instead.
							if (!string.IsNullOrEmpty(stVariable) && type != null && !(cellBehind is NWLTextCell))
							{
								// A user-defined type becomes a box instance named after the
								// variable, only at Begin, Inside a box or operand, or Left of the
								// tested element type.
								if (type.Class == TypeClass.Userdef)
								{
									if ((sel.WorkObject == null && pos == Pos.Begin)
										|| (sel.WorkObject is IBoxTreeBox && pos == Pos.Inside)
										|| (sel.WorkObject is IBoxTreeOperand && pos == Pos.Inside)
										|| (sel.TypeOfFocusedElement == 0x500000000000L && pos == Pos.Left))
									{
										ExecuteCommand(Common.GUID_COMMANDINSERTBOX, new string[] { type.ToString(), stVariable, "-1", pos.ToString() });
									}
								}
								else if (type.Class == TypeClass.Bool)
								{
									if ((sel.TypeOfFocusedElement == 0x500000000000L && pos == Pos.Right)
										|| (sel.WorkObject is IOperand && sel.Parent is IBoxTreeAssign && pos == Pos.Up))
									{
										ExecuteCommand(Common.GUID_COMMANDINSERTASSIGN, new string[] { "assign", stVariable, pos.ToString() });
									}
									else
									{
										string[] arrCommandArgs = new string[] { "0", stVariable, pos.ToString() };
										if (pos == Pos.Left || pos == Pos.Right || pos == Pos.Inside)
											((IAdapterCommands)_adapter).ExecuteCommandInsertContact(arrCommandArgs);
										else
											((IAdapterCommands)_adapter).ExecuteCommandInsertContactParallel(arrCommandArgs);
									}
								}
								else if (sel.TypeOfFocusedElement == 0L && pos == Pos.Begin)
								{
									((IAdapterCommands)_adapter).ExecuteCommandInsertContact(new string[] { "0", stVariable, pos.ToString() });
								}
							}
							else
							{
								// Text that did not resolve is parsed. Only plain variable,
								// component access or index access expressions are accepted, and
								// they replace the text of the current selection.
								IScanner scanner = ((ILanguageModelManager)APEnvironment.LanguageModelMgr).CreateScanner(stText, false, false, false, false);
								IParser2 parser = ((ILanguageModelManager)APEnvironment.LanguageModelMgr).CreateParser(scanner) as IParser2;
								if (parser != null)
								{
									IExpression expression = parser.ParseExpression();
									if (expression != null && (expression is IVariableExpression || expression is ICompoAccessExpression || expression is IIndexAccessExpression))
									{
										LList<string> lstTextArgs = new LList<string>();
										GetSelectionAsArgument(lstTextArgs, false);
										// ChangeText takes the new text first, followed by the
										// selection arguments.
										lstTextArgs.Insert(0, expression.ToString());
										ChangeText(lstTextArgs.ToArray(), false);
										// Selects the drop cell again, using its tag position
										// combined with item 0.
										if (cellBehind != null && cellBehind.Tag != null && cellBehind.Tag is Int64)
											Select(PositionHelper.CombinePosition(NWLElementPosition.Combine((Int64)cellBehind.Tag, 0L), (short)0), -1);
									}
								}
							}
						}
					}
				}
				else
				{
					// The toolbox path: either a toolbox item or, when none is found, a sequence
					// statement.
					dragData = Tools.ToolBoxItemFromDataObject(e.Data);
					if (dropCell != null)
						pos = dropCell.GetDropPosition(dragData, ptCanvasPos);
					CreateNewNetworkIfNecessary(ref lstArgs, ref nImplObj, cellBehind, pos, dragData);
					// One position string serves every command below.
					string stPos = pos.ToString();

					if (dragData != null)
					{
						// Standard-specific commands get the first chance, and when they handle
						// the item nothing else runs. Operators pass an empty instance and a fixed
						// input count such as "2" or "3"; function blocks pass "???" and "-1".
						// Unlisted items are inserted as a box named after the item.
						if (Tools.Singleton.MaybeExecuteStandardSpecificCommand(this, dragData, stPos))
						{
						}
						else if (dragData == NWLToolBoxItem.Network)
							ExecuteCommand(Common.GUID_COMMANDINSERTNETWORK, new string[] { stPos });
						else if (dragData == NWLToolBoxItem.Input)
							ExecuteCommand(Common.GUID_COMMANDINSERTINPUT, new string[0]);
						else if (dragData == NWLToolBoxItem.And2)
							ExecuteCommand(Common.GUID_COMMANDINSERTBOX, new string[] { "AND", "", "2", stPos });
						else if (dragData == NWLToolBoxItem.And3)
							ExecuteCommand(Common.GUID_COMMANDINSERTBOX, new string[] { "AND", "", "3", stPos });
						else if (dragData == NWLToolBoxItem.Or2)
							ExecuteCommand(Common.GUID_COMMANDINSERTBOX, new string[] { "OR", "", "2", stPos });
						else if (dragData == NWLToolBoxItem.Or3)
							ExecuteCommand(Common.GUID_COMMANDINSERTBOX, new string[] { "OR", "", "3", stPos });
						else if (dragData == NWLToolBoxItem.Xor2)
							ExecuteCommand(Common.GUID_COMMANDINSERTBOX, new string[] { "XOR", "", "2", stPos });
						else if (dragData == NWLToolBoxItem.Add2)
							ExecuteCommand(Common.GUID_COMMANDINSERTBOX, new string[] { "ADD", "", "2", stPos });
						else if (dragData == NWLToolBoxItem.Add3)
							ExecuteCommand(Common.GUID_COMMANDINSERTBOX, new string[] { "ADD", "", "3", stPos });
						else if (dragData == NWLToolBoxItem.Sub)
							ExecuteCommand(Common.GUID_COMMANDINSERTBOX, new string[] { "SUB", "", "2", stPos });
						else if (dragData == NWLToolBoxItem.Mul)
							ExecuteCommand(Common.GUID_COMMANDINSERTBOX, new string[] { "MUL", "", "2", stPos });
						else if (dragData == NWLToolBoxItem.Div)
							ExecuteCommand(Common.GUID_COMMANDINSERTBOX, new string[] { "DIV", "", "2", stPos });
						else if (dragData == NWLToolBoxItem.Eq)
							ExecuteCommand(Common.GUID_COMMANDINSERTBOX, new string[] { "EQ", "", "2", stPos });
						else if (dragData == NWLToolBoxItem.Ne)
							ExecuteCommand(Common.GUID_COMMANDINSERTBOX, new string[] { "NE", "", "2", stPos });
						else if (dragData == NWLToolBoxItem.Lt)
							ExecuteCommand(Common.GUID_COMMANDINSERTBOX, new string[] { "LT", "", "2", stPos });
						else if (dragData == NWLToolBoxItem.Le)
							ExecuteCommand(Common.GUID_COMMANDINSERTBOX, new string[] { "LE", "", "2", stPos });
						else if (dragData == NWLToolBoxItem.Gt)
							ExecuteCommand(Common.GUID_COMMANDINSERTBOX, new string[] { "GT", "", "2", stPos });
						else if (dragData == NWLToolBoxItem.Ge)
							ExecuteCommand(Common.GUID_COMMANDINSERTBOX, new string[] { "GE", "", "2", stPos });
						else if (dragData == NWLToolBoxItem.Rtrig)
							ExecuteCommand(Common.GUID_COMMANDINSERTBOX, new string[] { "R_TRIG", "???", "-1", stPos });
						else if (dragData == NWLToolBoxItem.Ftrig)
							ExecuteCommand(Common.GUID_COMMANDINSERTBOX, new string[] { "F_TRIG", "???", "-1", stPos });
						else if (dragData == NWLToolBoxItem.Rs)
							ExecuteCommand(Common.GUID_COMMANDINSERTBOX, new string[] { "RS", "???", "-1", stPos });
						else if (dragData == NWLToolBoxItem.Sr)
							ExecuteCommand(Common.GUID_COMMANDINSERTBOX, new string[] { "SR", "???", "-1", stPos });
						else if (dragData == NWLToolBoxItem.Ton)
							ExecuteCommand(Common.GUID_COMMANDINSERTBOX, new string[] { "TON", "???", "-1", stPos });
						else if (dragData == NWLToolBoxItem.Tof)
							ExecuteCommand(Common.GUID_COMMANDINSERTBOX, new string[] { "TOF", "???", "-1", stPos });
						else if (dragData == NWLToolBoxItem.LDCtu || dragData == NWLToolBoxItem.Ctu)
							ExecuteCommand(Common.GUID_COMMANDINSERTBOX, new string[] { "CTU", "???", "-1", stPos });
						else if (dragData == NWLToolBoxItem.LDCtd || dragData == NWLToolBoxItem.Ctd)
							ExecuteCommand(Common.GUID_COMMANDINSERTBOX, new string[] { "CTD", "???", "-1", stPos });
						else if (dragData == NWLToolBoxItem.LDMove || dragData == NWLToolBoxItem.Move)
							ExecuteCommand(Common.GUID_COMMANDINSERTBOX, new string[] { "MOVE", "", "-1", stPos });
						else if (dragData == NWLToolBoxItem.Sel)
							ExecuteCommand(Common.GUID_COMMANDINSERTBOX, new string[] { "SEL", "", "3", stPos });
						else if (dragData == NWLToolBoxItem.Mux)
							ExecuteCommand(Common.GUID_COMMANDINSERTBOX, new string[] { "MUX", "", "3", stPos });
						else if (dragData == NWLToolBoxItem.Not)
							ExecuteCommand(Common.GUID_COMMANDINSERTBOX, new string[] { "NOT", "", "1", stPos });
						else if (dragData == NWLToolBoxItem.Limit)
							ExecuteCommand(Common.GUID_COMMANDINSERTBOX, new string[] { "LIMIT", "", "3", stPos });
						else if (dragData == NWLToolBoxItem.Assignment)
							ExecuteCommand(Common.GUID_COMMANDINSERTASSIGN, new string[] { "assign", "", stPos });
						else if (dragData == NWLToolBoxItem.Coil)
							ExecuteCommand(Common.GUID_COMMANDINSERTASSIGN, new string[] { "assignLD", "", stPos });
						else if (dragData == NWLToolBoxItem.CoilSet)
							ExecuteCommand(Common.GUID_COMMANDINSERTASSIGN, new string[] { "setLD", "", stPos });
						else if (dragData == NWLToolBoxItem.CoilReset)
							ExecuteCommand(Common.GUID_COMMANDINSERTASSIGN, new string[] { "resetLD", "", stPos });
						else if (dragData == NWLToolBoxItem.Jump)
							ExecuteCommand(Common.GUID_COMMANDINSERTJUMP, new string[] { "jump", "", stPos });
						else if (dragData == NWLToolBoxItem.Return)
							ExecuteCommand(Common.GUID_COMMANDINSERTRETURN, new string[] { "return", "", stPos });
						else if (dragData == NWLToolBoxItem.SF_Antivalent)
							ExecuteCommand(Common.GUID_COMMANDINSERTBOX, new string[] { "SF_Antivalent", "???", "-1", stPos });
						else if (dragData == NWLToolBoxItem.SF_EDM)
							ExecuteCommand(Common.GUID_COMMANDINSERTBOX, new string[] { "SF_EDM", "???", "-1", stPos });
						else if (dragData == NWLToolBoxItem.SF_EmergencyStop)
							ExecuteCommand(Common.GUID_COMMANDINSERTBOX, new string[] { "SF_EmergencyStop", "???", "-1", stPos });
						else if (dragData == NWLToolBoxItem.SF_EnableSwitch)
							ExecuteCommand(Common.GUID_COMMANDINSERTBOX, new string[] { "SF_EnableSwitch", "???", "-1", stPos });
						else if (dragData == NWLToolBoxItem.SF_Equivalent)
							ExecuteCommand(Common.GUID_COMMANDINSERTBOX, new string[] { "SF_Equivalent", "???", "-1", stPos });
						else if (dragData == NWLToolBoxItem.SF_ESPE)
							ExecuteCommand(Common.GUID_COMMANDINSERTBOX, new string[] { "SF_ESPE", "???", "-1", stPos });
						else if (dragData == NWLToolBoxItem.SF_GuardLocking)
							ExecuteCommand(Common.GUID_COMMANDINSERTBOX, new string[] { "SF_GuardLocking", "???", "-1", stPos });
						else if (dragData == NWLToolBoxItem.SF_GuardMonitoring)
							ExecuteCommand(Common.GUID_COMMANDINSERTBOX, new string[] { "SF_GuardMonitoring", "???", "-1", stPos });
						else if (dragData == NWLToolBoxItem.SF_ModeSelector)
							ExecuteCommand(Common.GUID_COMMANDINSERTBOX, new string[] { "SF_ModeSelector", "???", "-1", stPos });
						else if (dragData == NWLToolBoxItem.SF_MutingPar)
							ExecuteCommand(Common.GUID_COMMANDINSERTBOX, new string[] { "SF_MutingPar", "???", "-1", stPos });
						else if (dragData == NWLToolBoxItem.SF_MutingPar_2Sensor)
							ExecuteCommand(Common.GUID_COMMANDINSERTBOX, new string[] { "SF_MutingPar_2Sensor", "???", "-1", stPos });
						else if (dragData == NWLToolBoxItem.SF_MutingSeq)
							ExecuteCommand(Common.GUID_COMMANDINSERTBOX, new string[] { "SF_MutingSeq", "???", "-1", stPos });
						else if (dragData == NWLToolBoxItem.SF_OutControl)
							ExecuteCommand(Common.GUID_COMMANDINSERTBOX, new string[] { "SF_OutControl", "???", "-1", stPos });
						else if (dragData == NWLToolBoxItem.SF_SafetyRequest)
							ExecuteCommand(Common.GUID_COMMANDINSERTBOX, new string[] { "SF_SafetyRequest", "???", "-1", stPos });
						else if (dragData == NWLToolBoxItem.SF_TestableSafetySensor)
							ExecuteCommand(Common.GUID_COMMANDINSERTBOX, new string[] { "SF_TestableSafetySensor", "???", "-1", stPos });
						else if (dragData == NWLToolBoxItem.SF_TwoHandControlTypeII)
							ExecuteCommand(Common.GUID_COMMANDINSERTBOX, new string[] { "SF_TwoHandControlTypeII", "???", "-1", stPos });
						else if (dragData == NWLToolBoxItem.SF_TwoHandControlTypeIII)
							ExecuteCommand(Common.GUID_COMMANDINSERTBOX, new string[] { "SF_TwoHandControlTypeIII", "???", "-1", stPos });
						else if (dragData == NWLToolBoxItem.SF_RS)
							ExecuteCommand(Common.GUID_COMMANDINSERTBOX, new string[] { "SF_RS", "???", "-1", stPos });
						else if (dragData == NWLToolBoxItem.SF_SR)
							ExecuteCommand(Common.GUID_COMMANDINSERTBOX, new string[] { "SF_SR", "???", "-1", stPos });
						else if (dragData == NWLToolBoxItem.SF_CTD)
							ExecuteCommand(Common.GUID_COMMANDINSERTBOX, new string[] { "SF_CTD", "???", "-1", stPos });
						else if (dragData == NWLToolBoxItem.SF_CTUD)
							ExecuteCommand(Common.GUID_COMMANDINSERTBOX, new string[] { "SF_CTUD", "???", "-1", stPos });
						else if (dragData == NWLToolBoxItem.SF_CTU)
							ExecuteCommand(Common.GUID_COMMANDINSERTBOX, new string[] { "SF_CTU", "???", "-1", stPos });
						else if (dragData == NWLToolBoxItem.SF_TOF)
							ExecuteCommand(Common.GUID_COMMANDINSERTBOX, new string[] { "SF_TOF", "???", "-1", stPos });
						else if (dragData == NWLToolBoxItem.SF_TON)
							ExecuteCommand(Common.GUID_COMMANDINSERTBOX, new string[] { "SF_TON", "???", "-1", stPos });
						else if (dragData == NWLToolBoxItem.SF_TP)
							ExecuteCommand(Common.GUID_COMMANDINSERTBOX, new string[] { "SF_TP", "???", "-1", stPos });
						else if (dragData == NWLToolBoxItem.SF_F_TRIG)
							ExecuteCommand(Common.GUID_COMMANDINSERTBOX, new string[] { "SF_F_TRIG", "???", "-1", stPos });
						else if (dragData == NWLToolBoxItem.SF_R_TRIG)
							ExecuteCommand(Common.GUID_COMMANDINSERTBOX, new string[] { "SF_R_TRIG", "???", "-1", stPos });
						else
							ExecuteCommand(Common.GUID_COMMANDINSERTBOX, new string[] { (dragData as IToolBoxItem).Name, "???", "-1", pos.ToString() });
					}
					else
					{
						// Without a toolbox item, a dragged sequence statement becomes a new
						// network inserted at the current network index.
						ISequenceStatement sequence = GetDragInfo(e.Data) as ISequenceStatement;
						if (sequence != null)
						{
							e.Effect = System.Windows.Forms.DragDropEffects.Copy;
							if (nImplObj != null)
							{
								string[] arrArgs = new string[lstArgs.Count];
								lstArgs.CopyTo(arrArgs);
								// Unlike the other branches, this selection is built with false as
								// its last argument.
								NWLCurrentSelection sel = new NWLCurrentSelection(arrArgs, 0, nImplObj, false);
								INetwork newNetwork = APEnvironment.CreateNetwork();
								newNetwork.SetStatement(sequence, _pouEditor.ObjectGuid);
								PerformAction(new InsertNetworkAction(this, sel.IndexCurrentNetwork, newNetwork));
								this.Focus();
							}
						}
						else
						{
							e.Effect = System.Windows.Forms.DragDropEffects.None;
						}
					}
					// Resumes drawing for the toolbox and sequence path.
					_gfxEdControl.EndUpdate();
				}
			}
			catch (Exception e1)
			{
				// Drawing is resumed before the exception is rethrown, so a failed drop does not
				// leave the canvas suspended.
				_gfxEdControl.EndUpdate();
				throw e1;
			}
		}
		#endregion Event-Handler
	}
}
