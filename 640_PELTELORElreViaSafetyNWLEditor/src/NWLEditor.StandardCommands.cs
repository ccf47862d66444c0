/*
 * Runs the standard edit commands of the network editor: cut, copy, delete, paste, undo and redo.
 * Cut is built from copy and then delete. Delete, copy and paste each build an NWLCurrentSelection
 * from the flattened selection and the current implementation object, then branch on the kind of
 * focused work object: whole network, IL line, box, assignment, operand or terminator. Most
 * structural edits end by normalizing the network, recording it through PerformAction with a
 * replace, insert or remove action, and calling Select to move focus to a surviving element.
 * Delete's finally block selects the network if nothing is left selected, and undo and redo go
 * through the undo manager inside a BeginUpdate/EndUpdate bracket.
 */
namespace PELTELOR.ElreVia.SafetyNWLEditor
{
	using System;
	using System.Diagnostics;
	using System.Windows.Forms;
	
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core.OnlineHelp;
	using PELTELOR.ElreVia.Core.Printing;
	using PELTELOR.ElreVia.Core.Views;
	using PELTELOR.ElreVia.Bookmarks;
	using PELTELOR.ElreVia.SafetyEditor;
	using PELTELOR.ElreVia.Safety.NWLObject;
	using PELTELOR.ElreVia.Safety;
	using PELTELOR.ElreVia.ToolBox;
	using PELTELOR.ElreVia.Utilities;

	public partial class NWLEditor : UserControl, IHasToolBoxItems2, IHasBookmarks, IPrintableEx, INotifyOnVisibilityChanged, IHasAssociatedOnlineHelpTopic, IEditorBasedFindReplace, ISupportsMultiSelection,ISafetyNWLEditor2
	{

#region ISafetyNWLEditor2 Member

		/// <summary>
		/// Any GUID other than the six handled here does nothing. Because every branch sits inside
		/// the implementation-object check, undo and redo also do nothing when no implementation
		/// object is available.
		/// </summary>
		public void ExecuteStandardCommand(Guid commandGuid)
		{
			// Cut runs copy before delete, so the clipboard is filled while the selection still
			// exists; in the other order, copy would read a selection that had already been
			// removed.
			if (commandGuid == Common.GUID_EDITCUT)
			{
				ExecuteStandardCommand(Common.GUID_EDITCOPY);
				ExecuteStandardCommand(Common.GUID_EDITDELETE);
				return;	
			}
			// When this returns null, the method ends without running any command.
			INWLImplementationObject picob = GetImplementationObject(false);
			if (picob != null)
			{
				// Copy leaves the model untouched, so only the other commands run the shared
				// pre-command actions.
				if (commandGuid != Common.GUID_EDITCOPY)
					GeneralActionsBeforeCommand();
				// The selection is flattened into a string array, and each branch below builds an
				// NWLCurrentSelection from it to resolve the network, network item, parent chain
				// and focused element type.
				string[] argument = GetSelectionAsArgument(new LList<string>(), true);
				if (commandGuid == Common.GUID_EDITDELETE)
				{
					// Delete and paste pass true as the last constructor flag, while copy passes
					// false.
					NWLCurrentSelection sel = new NWLCurrentSelection(argument, 0, picob, true);
                    // deleteHide holds the element position to focus after a delete. It stays at
                    // -1 when no branch has chosen one.
                    long deleteHide = -1;
                    // The try/finally makes every delete path, including the early returns, end
                    // with the check that selects the current network when no cell is selected.
                    try
                    {
                        if (sel.CurrentNetwork == null)
						{
							return;
						}

                        // The adapter gets the first chance at the delete. Any result other than
                        // -1 means it has already changed the network and returned the element id
                        // to focus, so none of the generic branches run.
                        long focus = Adapter.TrySpecificDelete(sel);
                        if (focus != -1)
                        {
                            PerformAction(new ReplaceNetworkAction(this, sel.IndexCurrentNetwork, sel.CurrentNetwork));
                            Select(PositionHelper.CombinePosition(NWLElementPosition.Combine(focus, 0), (short)0), -1);
                            return;
                        }
                        // With no work object, focus on a network's comment, title or label only
                        // empties that text cell. The network itself is kept, and no PerformAction
                        // is recorded here.
                        if (sel.WorkObject == null)
						{
							if (sel.TypeOfFocusedElement == NWLElementPosition.Comment || sel.TypeOfFocusedElement == NWLElementPosition.Title ||
								sel.TypeOfFocusedElement == NWLElementPosition.Label)
							{
								_gfxEdControl.FocusedCell.Text = "";
								Select(PositionHelper.CombinePosition(NWLElementPosition.Combine(((INWLItem)sel.CurrentNetwork).Id, 0), (short)0), -1);
								return;
							}                        
						}
						// A demultiplexer removes the whole network item that contains it, not
						// just a part of it.
						if (sel.WorkObject is IBoxTreeDemux)
						{
							// The item is removed and the network normalized before the replace
							// action is recorded, so the recorded network is the normalized one.
							sel.CurrentNetwork.RemoveNetworkItem(sel.IndexNetworkItem);
							NormalizeNetwork(sel.CurrentNetwork);
							PerformAction(new ReplaceNetworkAction(this, sel.IndexCurrentNetwork, sel.CurrentNetwork));
							// GetTopLevelTreeAfterDelete finds a top-level tree near the removed
							// index. When it finds none, focus falls back to the network itself.
							IBoxTree o = GetTopLevelTreeAfterDelete(sel.CurrentNetwork, sel.IndexNetworkItem);
							if (o != null)
							{
								Select(PositionHelper.CombinePosition(Common.GetElementPos(o, this._dmView), (short)0), -1);
								return;
							}
							Select(PositionHelper.CombinePosition(NWLElementPosition.Combine(((INWLItem)sel.CurrentNetwork).Id, 0), (short)0), -1);
							return;
						}
						// Focus on the box-enable conjunction deletes the entire network item.
						// Focus then goes to the same element type on the neighbouring top-level
						// tree when there is one.
						if (sel.TypeOfFocusedElement == NWLElementPosition.BOXENABLECONJUNCTION )
						{
							sel.CurrentNetwork.RemoveNetworkItem(sel.IndexNetworkItem);
							NormalizeNetwork(sel.CurrentNetwork);
							PerformAction(new ReplaceNetworkAction(this, sel.IndexCurrentNetwork, sel.CurrentNetwork));
							IBoxTree boxTree = GetTopLevelTreeAfterDelete(sel.CurrentNetwork, sel.IndexNetworkItem);
							if (boxTree != null)
							{
								Select(PositionHelper.CombinePosition(NWLElementPosition.Combine(((INWLItem)boxTree).Id, NWLElementPosition.BOXENABLECONJUNCTION), (short)0), -1);
								return;
							}
							Select(PositionHelper.CombinePosition(NWLElementPosition.Combine(((INWLItem)sel.CurrentNetwork).Id, 0), (short)0), -1);
							return;
                        }
						#region Is there a whole Network selected, when the Focus is on a Cell
						// No work object but a valid network index means the focus is on a
						// network-level cell, and every network whose id is among the selected
						// items is deleted.
						if (sel.WorkObject == null && sel.IndexCurrentNetwork != -1)
						{
							INetwork[] networkList = picob.NetworkList;
							int firstIndex = -1;
							LList<int> removedIndices = new LList<int>();
							// Networks are scanned in editor order, so removedIndices ascends and
							// firstIndex is the lowest match. For example, with network ids 10, 20
							// and 30 and ids 30 and 20 selected, removedIndices is 1, 2 and
							// firstIndex is 1.
							for (int i = 0; i < networkList.Length; i++)
							{
								INetwork network = networkList[i];
								for (int j = sel.SelectedItems.Length - 1; j >= 0; j--)
								{
									if (((INWLItem) network).Id == sel.SelectedItems[j].Id)
									{
										// A stored _startPointSel that points into a network about
										// to be removed is cleared.
										if (_startPointSel != null && ((INWLItem)_startPointSel.CurrentNetwork).Id == ((INWLItem) network).Id)
											_startPointSel = null;
										if (firstIndex == -1)
										{
											// firstIndex records the first removed index, which is where
											// the selection should land afterwards.
											firstIndex = i;
										}
										removedIndices.Add(i);
									}
								}
							}
							// If no selected id matched any network, the current network index
							// becomes the target for the later focus.
							if (firstIndex == -1)
							{
								firstIndex = sel.IndexCurrentNetwork;
							}
							if (removedIndices.Count > 0)
							{
								// All indices go into one RemoveMultipleNetworksAction, not one
								// action per network. When nothing matched, no action is recorded.
								PerformAction(new RemoveMultipleNetworksAction(this, removedIndices));
							}
							// The list has changed after the removal, so it is re-read. If the old
							// first index is now past the end, it is clamped to the last network.
							// An empty list leaves firstIndex at -1 and nothing is selected.
							picob = GetImplementationObject(false);
							int networkCount = picob.NetworkList.Length;
							// For example, removing indices 1 and 2 out of three networks leaves
							// one network, so firstIndex 1 is clamped to 0 and that network is
							// focused.
							if (firstIndex >= networkCount)
							{
								firstIndex = networkCount - 1;
							}
							long networkId = -1L;
							if (firstIndex >= 0)
							{
								networkId = ((INWLItem)picob.GetNetwork(firstIndex)).Id;
							}
							if (networkId != -1L)
							{
								Select(PositionHelper.CombinePosition(NWLElementPosition.Combine(networkId, 0), (short)0), -1);
								return;
							}
							return;
						}

						#endregion Is there a whole Network selected, when the Focus is on a Cell
						#region Delete an Command in IL
						// In a network whose IL view is active, delete removes the selected IL
						// statements instead of box-tree elements. If no statement is selected,
						// nothing changes.
						if (sel.WorkObject != null && sel.CurrentNetwork is INetworkWithIL && (sel.CurrentNetwork as INetworkWithIL).ILActive)
						{
							INetworkWithIL networkWithIL = sel.CurrentNetwork as INetworkWithIL;
							int[] iLStatementSelection = GetILStatementSelection(networkWithIL);
							if (iLStatementSelection.Length != 0)
							{
								// focusedLine tracks the focused line index. Each removed line before it
								// shifts the index down by one.
								int focusedLine = sel.IndexInParent;
								for (int k = iLStatementSelection.Length - 1; k >= 0; k--)
								{
									if (iLStatementSelection[k] < focusedLine)
									{
										focusedLine--;
									}
									networkWithIL.RemoveILLine(iLStatementSelection[k]);
								}
								PerformAction(new ReplaceNetworkAction(this, sel.IndexCurrentNetwork, sel.CurrentNetwork));
								// The adjusted line is focused if it still exists. Otherwise, when
								// more than one line remains, the last line is focused. In every
								// other case focus is left to the finally block.
								if (networkWithIL.ILLineCount > focusedLine)
								{
									SelectILLine(sel.IndexCurrentNetwork, ((INWLItem)networkWithIL.GetILLine(focusedLine)).Id, true);
									return;
								}
								if (networkWithIL.ILLineCount > 1)
								{
									SelectILLine(sel.IndexCurrentNetwork, ((INWLItem)networkWithIL.GetILLine(networkWithIL.ILLineCount - 1)).Id, true);
								}
								return;
							}
							return;
						}
						#endregion Delete an Command in IL
						#region normal Pou
						// Every branch below needs a current network index. Without one the delete
						// stops here, and only the finally block runs.
						if (sel.IndexCurrentNetwork == -1)
						{
							return;
						}
						// BoxTreeRangeSelection derives a parent and a start and end input index
						// from the selection. RangeParent is null when the selection gives no such
						// range.
						BoxTreeRangeSelection boxTreeRange = new BoxTreeRangeSelection(sel);
						#endregion Select a Range in Box-Tree
						if (boxTreeRange.RangeParent != null)
						{
							#region Remove Input-Items in Box-Tree with Input-Range
							IBoxTreeBox rangeBox = boxTreeRange.RangeParent as IBoxTreeBox;
							if (rangeBox != null)
							{
								string boxType = rangeBox.BoxType.ToUpperInvariant().Trim();
								// Only AND and OR boxes, matched ignoring case and surrounding
								// spaces, lose a range of inputs as a block. The range must span
								// at least two inputs (EndIndex greater than StartIndex).
								if ((boxType == "AND" || boxType == "OR") && boxTreeRange.StartIndex >= 0 && boxTreeRange.EndIndex > boxTreeRange.StartIndex)
								{
									// Inputs are removed from the highest index down so the lower
									// indices stay valid. For example, StartIndex 1 and EndIndex 3
									// removes inputs 3, 2 and then 1.
									for (int inputIndex = boxTreeRange.EndIndex; inputIndex >= boxTreeRange.StartIndex; inputIndex--)
									{
										rangeBox.RemoveInputItem(inputIndex);
									}
									// When NormalizeBoxTree returns null for the edited item, the
									// whole network item is removed.
									IBoxTree boxTree = NormalizeBoxTree(sel.CurrentNetwork.GetTree(sel.IndexNetworkItem));
									if (boxTree == null)
									{
										sel.CurrentNetwork.RemoveNetworkItem(sel.IndexNetworkItem);
									}
									NormalizeNetwork(sel.CurrentNetwork);
									PerformAction(new ReplaceNetworkAction(this, sel.IndexCurrentNetwork, sel.CurrentNetwork));
									// No explicit Select follows, so the finally block picks the
									// network when the removal left nothing selected.
									return;
								}
							}
							#endregion Remove Input-Items in Box-Tree with Input-Range
						}
						#region Remove an Operand in Assign
						if (sel.WorkObject is IOperand)
						{
							#region remove Comment in Operand in Assign
							// With focus on an operand's comment cell or its main cell (type 0),
							// only an editable text cell is emptied. The operand and its place in
							// the tree are kept.
							if (sel.TypeOfFocusedElement == NWLElementPosition.Comment || sel.TypeOfFocusedElement == 0L)
							{
								if (_gfxEdControl.FocusedCell is NWLTextCell && (_gfxEdControl.FocusedCell as NWLTextCell).Editable)
								{
									_gfxEdControl.FocusedCell.Text = "";
								}
								return;
							}
							#endregion remove COmment in Operand in Assign
							#region remove Operand in Assign

							IOperand operand = sel.WorkObject as IOperand;
							// An operand whose parent is an assignment is one of that assignment's
							// outputs.
							IBoxTreeAssign ibox = sel.Parent as IBoxTreeAssign;
							if (ibox != null)
							{
								// Outputs are scanned from last to first, and an output whose id
								// is among the selected items is removed. While more than one
								// output remains, just that output goes. When it is the only
								// output, the whole assignment is replaced by its right-hand tree.
								for (int i = ibox.Outputs.List.Length - 1; i >= 0; --i)
								{
									IOperand io = ibox.Outputs.List[i];
									for (int j = 0; j < sel.SelectedItems.Length; j++)
									{
										if (sel.SelectedItems[j].Id == ((INWLItem)io).Id)
										{
											if (ibox.Outputs.List.Length > 1)
											{
												ibox.Outputs.RemoveOutputItem(i);
												if (i < ibox.Outputs.List.Length)
												{
													// Focus goes to the output now at the removed index,
													// or to the last output when the removed one was
													// last. For example, deleting b from a, b, c focuses
													// c, and deleting c focuses b. Model view uses the
													// INTERLINK3 cell and the other views use
													// INTERLINK2.
													deleteHide = NWLElementPosition.Combine(((INWLItem)ibox.Outputs.List[i]).Id,
														( _dmView == NWLDisplayMode.Model ? NWLElementPosition.INTERLINK3 : NWLElementPosition.INTERLINK2 ));
												}
												else
												{
													deleteHide = NWLElementPosition.Combine(((INWLItem)ibox.Outputs.List[ibox.Outputs.List.Length - 1]).Id,
														_dmView == NWLDisplayMode.Model ? NWLElementPosition.INTERLINK3 : NWLElementPosition.INTERLINK2);
												}
												break;
											}
											else
											{
												if (sel.ParentParent != null)
												{
													// A nested assignment is replaced in its
													// grandparent's input slot by its right-hand tree,
													// so the signal feeding the assignment stays
													// connected.
													sel.ParentParent.SetInputTree(sel.IndexInParentParent, ibox.RValue);
													deleteHide = Common.GetVisibleElementOfTree(ProjectHandle, ObjectGuid, _dmView, sel.ParentParent, -1, true, true, false);
													break;
												}
												// Inserting at the item index pushes the assignment
												// to index + 1, where it is then removed. The
												// right-hand tree ends up in the assignment's old
												// position.
												sel.CurrentNetwork.InsertTree(sel.IndexNetworkItem, ibox.RValue);
												sel.CurrentNetwork.RemoveNetworkItem(sel.IndexNetworkItem + 1);

												deleteHide = Common.GetVisibleElementOfTree(ProjectHandle, ObjectGuid, _dmView, ibox.RValue, -1, true, true, false);
												break;
											}
										}
									}
								}
								NormalizeNetwork(sel.CurrentNetwork);
								PerformAction(new ReplaceNetworkAction(this, sel.IndexCurrentNetwork, sel.CurrentNetwork));
								if (deleteHide != -1)
								{
									Select(PositionHelper.CombinePosition(deleteHide, (short)0), -1);
								}
								return;
							}							
							IBoxTreeBox parentBox = sel.Parent as IBoxTreeBox;
							if (parentBox != null)
							{
								// Focus on the operand's main cell (type 0) empties its
								// expression, address, symbol comment and comment but keeps the
								// pin. IOperand5 operands store address and symbol comment in
								// TheAddress and TheSymbolComment.
								if(sel.TypeOfFocusedElement == 0L)
								{
									operand.OperandExpr = string.Empty;
									if (operand is IOperand5)
									{
										((IOperand5)operand).TheAddress = ((IOperand5)operand).TheSymbolComment = operand.Comment = string.Empty;
									}
									else
									{
										operand.Address = operand.SymbolComment = operand.Comment = string.Empty;
									}
									PerformAction(new ReplaceNetworkAction(this, sel.IndexCurrentNetwork, sel.CurrentNetwork));
									Select(PositionHelper.CombinePosition(NWLElementPosition.Combine(((INWLItem)operand).Id, 0), (short)0), -1);
									return;
								}
								else if (parentBox.Outputs.List.Length > sel.IndexInParent)
								{
									// The output and the output parameter at the same index are
									// removed together. The parameter is removed only when that
									// many parameter names exist.
									parentBox.Outputs.RemoveOutputItem(sel.IndexInParent);
									if (parentBox.OutputParams.Names.Length > sel.IndexInParent)
									{
										parentBox.OutputParams.RemoveParam(sel.IndexInParent);
									}

									if (_dmView == NWLDisplayMode.Model)
									{
										NormalizeBoxTree(sel.CurrentNetwork.GetTree(sel.IndexNetworkItem));
									}
									NormalizeNetwork(sel.CurrentNetwork);
                                    PerformAction(new ReplaceNetworkAction(this, sel.IndexCurrentNetwork, sel.CurrentNetwork));
									// The output now at the deleted index is focused, or the last
									// output if the deleted one was last. For example, deleting
									// index 2 of three outputs leaves two, so outputIndex is 1.
									int outputIndex;
									if (sel.IndexInParent < parentBox.Outputs.List.Length)
                                    {
                                        outputIndex = sel.IndexInParent;
                                    }
                                    else
                                    {
                                        outputIndex = parentBox.Outputs.List.Length - 1; 
                                    }
                                    // An outputIndex of 0, or of -1 when no outputs remain,
                                    // focuses the box itself. The short-circuit keeps the list
                                    // from being indexed at -1.
                                    if ((outputIndex > 0) && (parentBox.Outputs.List[outputIndex] != null))
                                    {
                                        deleteHide = NWLElementPosition.Combine(((INWLItem) parentBox.Outputs.List[outputIndex]).Id,NWLElementPosition.INTERLINK2);
                                    }
                                    else
                                    {
                                        deleteHide = Common.GetElementPos(parentBox, _dmView);
                                    }
									Select(PositionHelper.CombinePosition(deleteHide, (short)0), -1);
								}
                                return;
							}
							#endregion remove Operand in Assign
						}
						#endregion Remove an Operand in Assign
						#region Remove an Operand / Input in Box
						else if (sel.WorkObject is IBoxTreeBox)
						{
							IBoxTreeBox box = sel.WorkObject as IBoxTreeBox;
							if (box != null)
							{
								#region delete Boolean- or Enumerationvalue 
								// Focus on the box's value cell (type 0) only empties that cell's
								// text. The box stays in place.
								if(sel.TypeOfFocusedElement == 0L )
								{
									_gfxEdControl.FocusedCell.Text = "";
									return;
								}
                                #endregion delete Boolean- or Enumerationvalue 
                                #region delete a Box
                                // mainInput is the index of the input that carries the signal through
                                // the box. When a box is removed, that input replaces it.
                                int mainInput = Adapter.MainInput(box);
								// tree is the element to focus after the delete. Null sends focus
								// to the network.
								IBoxTree tree = null;
								// A box with no parent is the root tree of its network item.
								if (sel.Parent == null)
								{
                                    #region Remove an root Table Box
                                    // Focus on INTERLINK3 of a root box that has its main input
                                    // present removes the box. SmartDelete returns how many
                                    // input/output pairs are kept as separate assignments; this
                                    // happens only when that count is positive and the box is not
                                    // the last item of the network.
                                    if (box.InputItemList.Length > mainInput && sel.TypeOfFocusedElement == NWLElementPosition.INTERLINK3)
									{
										int iRemoveItem = Adapter.SmartDelete(box);
										if (iRemoveItem > 0 && sel.IndexNetworkItem < (sel.CurrentNetwork.NetworkItemCount - 1))
										{
											IBoxTree[] treeItems = box.InputItemList;
											IOperand[] outputItems = box.Outputs.List;
											// Each kept pair becomes a new assignment inserted
											// after the box. For example, a count of 2 with the
											// box at item 3 inserts at 4 and 5, and after the box
											// is removed those assignments move to 3 and 4. Pairs
											// with a null input or output are skipped.
											for (int i = 0; i < iRemoveItem && i < treeItems.Length && i < outputItems.Length; i++)
											{
												if (treeItems[i] != null && outputItems[i] != null)
												{
													// The input tree becomes the new assignment's
													// right-hand side, and the output operand becomes
													// its only output.
													IBoxTreeAssign rescueAssign = APEnvironment.CreateBoxTreeAssign();
													IOperand operand = GetOperand();
													rescueAssign.RValue = treeItems[i];
													rescueAssign.Outputs.AppendOutputItem(outputItems[i]);
													sel.CurrentNetwork.InsertTree(sel.IndexNetworkItem + i + 1, rescueAssign);
												}
											}
											sel.CurrentNetwork.RemoveNetworkItem(sel.IndexNetworkItem);
										}
										else
                                        {
                                            #region Remove an empty Operand, but not the Input
                                            // When the main input is an operand with an empty
                                            // expression, nothing of value would replace the box,
                                            // so the whole item is removed.
                                            if (box.InputItemList[mainInput] is IBoxTreeOperand && String.IsNullOrEmpty((box.InputItemList[mainInput] as IBoxTreeOperand).Operand.OperandExpr))
                                            {
                                                sel.CurrentNetwork.RemoveNetworkItem(sel.IndexNetworkItem);
                                            }
                                            #endregion Remove an empty Operand, but not the Input

                                            else
											{
												// A set MainInputIndex on IBoxTreeBox7 takes
												// precedence over mainInput as the input that replaces
												// the box.
												sel.CurrentNetwork.SetTree(sel.IndexNetworkItem, box is IBoxTreeBox7 && ((IBoxTreeBox7)box).MainInputIndex.HasValue ?
													box.InputItemList[((IBoxTreeBox7)box).MainInputIndex.Value]    :
													box.InputItemList[mainInput]);
											}
										}
									}
                                    #endregion Remove an root Table Box
                                    #region Remove an root Operand Box
                                    else if (sel.TypeOfFocusedElement == NWLElementPosition.INTERLINK3)
                                    {
                                        sel.CurrentNetwork.RemoveNetworkItem(sel.IndexNetworkItem);
                                    }
                                    #endregion Remove an root Operand Box
                                    else
									{
										// Any other focus on a root box removes only the first
										// null output, together with its parameter when one exists
										// at that index. When no output is null nothing changes,
										// and a box without outputs is removed.
										IOperand[] outputs = box.Outputs.List;
										if (outputs.Length != 0)
										{
											for (int l = 0; l < outputs.Length; ++l)
											{
												if (outputs[l] == null)
												{
													box.Outputs.RemoveOutputItem(l);
													if (box.OutputParams.Names.Length > l)
													{
														box.OutputParams.RemoveParam(l);
														break;
													}
													break;
												}
											}
										}
										else
										{
											sel.CurrentNetwork.RemoveNetworkItem(sel.IndexNetworkItem);
										}
									}
									// After any root-level change, focus goes to the top-level
									// tree found near the old item index.
									tree = GetTopLevelTreeAfterDelete(sel.CurrentNetwork, sel.IndexNetworkItem);
								}
								else
								{
                                    // A box inside a parallel branch is removed by
                                    // RemoveElementInParallelBranch, which also does the recording
                                    // and focusing.
                                    if ((sel.Parent is IBoxTreeParallel) && (sel.IndexInParent >= 0))
                                    {
                                        RemoveElementInParallelBranch(sel);
                                        return;
                                    }
                                    #region Remove an Operand im Box from a Table Box
                                    // INTERLINK3 focus on a nested box replaces it in its parent
                                    // with its main input. When _bKeepInputOperand is set and that
                                    // input is an operand, a fresh operand from GetBoxTreeOperand
                                    // takes the box's place instead.
                                    if (box.InputItemList.Length > mainInput && sel.TypeOfFocusedElement == NWLElementPosition.INTERLINK3)
									{
										if (box.InputItemList[mainInput] is IBoxTreeOperand && this._bKeepInputOperand)
										{
											sel.Parent.SetInputTree(sel.IndexInParent, GetBoxTreeOperand());
										}
										else
										{
											sel.Parent.SetInputTree(sel.IndexInParent, box.InputItemList[mainInput]);
										}
										tree = box.InputItemList[mainInput];
										// The parent's pins are checked again after the
										// replacement, and deleteHide gets the visible element of
										// the main-input tree for the later Select.
										this.Adapter.CheckOperandEmptyPins(sel.Parent);
										deleteHide = Common.GetVisibleElementOfTree(ProjectHandle, ObjectGuid, _dmView, box.InputItemList[mainInput], -1, true, true, false);
									}
                                    #endregion Remove an Operand im Box from a Table Box
                                    #region Remove an Operand im Box from a Operand Box
                                    else
									{
										// Otherwise the box's slot in the parent gets an empty
										// operand. The network items that CollectSources finds for
										// this item in the branch map from BranchExplorer are
										// removed as well.
										BranchExplorer branchExp = new BranchExplorer(sel.CurrentNetwork);
										LDictionary<int, BranchInformation> branchicDic = branchExp.Branches;
										LList<int> delnetwIdx = new LList<int>();
										if (branchicDic != null)
										{
											CollectSources(branchicDic, sel.IndexNetworkItem, delnetwIdx);
										}
										IBoxTreeOperand empty = GetBoxTreeOperand();
										tree = empty;
										sel.Parent.SetInputTree(sel.IndexInParent, empty);
										// Sorting and then reversing gives descending indices, so
										// each removal leaves the indices still to be removed
										// valid. For example, 2, 5, 3 becomes 5, 3, 2.
										delnetwIdx.Sort();
										delnetwIdx.Reverse();
										foreach (int r in delnetwIdx)
										{
											sel.CurrentNetwork.RemoveNetworkItem(r);
										}
									}
                                    #endregion Remove an Operand im Box from a Operand Box
                                }
								// In model view the edited item is normalized only when its index
								// still exists, because root removals can make the network
								// shorter.
								if (_dmView == NWLDisplayMode.Model && sel.IndexNetworkItem != -1 && sel.IndexNetworkItem < sel.CurrentNetwork.NetworkItemCount)
								{
									NormalizeBoxTree(sel.CurrentNetwork.GetTree(sel.IndexNetworkItem));
								}
								NormalizeNetwork(sel.CurrentNetwork);
                                PerformAction(new ReplaceNetworkAction(this, sel.IndexCurrentNetwork, sel.CurrentNetwork));
                                if (tree != null)
								{
									// deleteHide already holds a full position and goes to Select
									// directly. The tree's own position is used only when no
									// deleteHide was set.
									if (deleteHide != -1)
									{
										Select(deleteHide, -1);
									}
									else
									{
										Select(PositionHelper.CombinePosition(Common.GetElementPos(tree, _dmView), (short)0), -1);
									}
								}
								else
								{
									Select(PositionHelper.CombinePosition(NWLElementPosition.Combine(((INWLItem)sel.CurrentNetwork).Id, 0), (short)0), -1);
								}
								return;
                                #endregion Remove an Opperator or an Operand in a Box
                            }	
						}
						#endregion Remove an Operand / Input in Box
						#region Remove a Assign
						// A top-level assignment is removed as a network item, while a nested one
						// is replaced in its parent by its right-hand tree so the signal it
						// carried stays connected.
						if (sel.WorkObject is IBoxTreeAssign)
						{
							IBoxTreeAssign boxTreeAssign = sel.WorkObject as IBoxTreeAssign;
							IBoxTree tree = null;
							if (sel.Parent == null &&
								sel.IndexNetworkItem != -1)
							{
								sel.CurrentNetwork.RemoveNetworkItem(sel.IndexNetworkItem);
								tree = GetTopLevelTreeAfterDelete(sel.CurrentNetwork, sel.IndexNetworkItem);
							}
							else if (sel.Parent != null)
							{
								sel.Parent.SetInputTree(sel.IndexInParent, boxTreeAssign.RValue);
								tree = boxTreeAssign.RValue;
							}
							if (_dmView == NWLDisplayMode.Model && sel.IndexNetworkItem != -1 && sel.IndexNetworkItem < sel.CurrentNetwork.NetworkItemCount)
							{
								NormalizeBoxTree(sel.CurrentNetwork.GetTree(sel.IndexNetworkItem));
							}
							NormalizeNetwork(sel.CurrentNetwork);
							PerformAction(new ReplaceNetworkAction(this, sel.IndexCurrentNetwork, sel.CurrentNetwork));
							if (tree != null)
							{
								Select(PositionHelper.CombinePosition(Common.GetElementPos(tree, _dmView), (short)0), -1);
								return;
							}
							Select(PositionHelper.CombinePosition(NWLElementPosition.Combine(((INWLItem)sel.CurrentNetwork).Id, 0), (short)0), -1);
							return;
						}
						#endregion Remove a Assign
						#region Remove a Cell in Box (the removed Cell was an Operand)
						// The branches below handle an operand tree, chosen by the type of its
						// parent: a box, an assignment, a demultiplexer or a parallel branch. An
						// operand with no parent is a whole network item.
						if (sel.WorkObject is IBoxTreeOperand)
						{
							IBoxTreeOperand boxTreeOperand = sel.WorkObject as IBoxTreeOperand;
							int enInputCount = 0;
							if (sel.Parent != null)
							{
								if (sel.Parent is IBoxTreeBox2)
								{
									IBoxTreeBox2 parentBox = sel.Parent as IBoxTreeBox2;
									// The box type is compared ignoring case and surrounding
									// spaces, which matches the checks used in the range branches.
									string boxType = parentBox.BoxType.ToUpperInvariant().Trim();
									// enInputCount becomes 1 when the box has an EN input. That input
									// occupies index 0 and does not count toward the minimum pin
									// count.
									if (Common.GetEnByPropertyOrParam(parentBox))
                                    {
                                        enInputCount = 1;
                                    }
                                    #region	Remove an Operand in a Box with an EN
                                    // Deleting the EN input (index 0 on a box with EN), or
                                    // deleting with INTERLINK3 focus on a box other than AND or
                                    // OR, leaves the pin in place. Its content becomes a
                                    // terminator whose input is null.
                                    if (sel.IndexInParent == 0 && enInputCount == 1 || 
                                        (sel.TypeOfFocusedElement == NWLElementPosition.INTERLINK3 && boxType != "AND" && boxType != "OR"))
									{
										IBoxTreeTerminator boxTreeTerminator = APEnvironment.CreateBoxTreeTerminator();
										boxTreeTerminator.SetInputTree(0, null);
										parentBox.SetInputTree(sel.IndexInParent, boxTreeTerminator);
										PerformAction(new ReplaceNetworkAction(this, sel.IndexCurrentNetwork, sel.CurrentNetwork));
										Select(PositionHelper.CombinePosition(NWLElementPosition.Combine(((INWLItem)boxTreeTerminator).Id, 0), (short)0), -1);
										return;
									}
                                    #endregion	Remove an Operand in a Box with an EN
                                    #region Remove an only Operand in a box
                                    // For this focused element type the operand's text fields are
                                    // emptied and the adapter's SetItemSafe is called with false.
                                    // The pin stays.
                                    if (sel.TypeOfFocusedElement == 70368744177664L)
									{
										boxTreeOperand.Operand.OperandExpr = string.Empty;
										IOperand5 operand5 = boxTreeOperand.Operand as IOperand5;
										if (operand5 != null)
										{
											operand5.TheAddress = (operand5.TheSymbolComment = (operand5.Comment = string.Empty));
										}
										else
										{
											boxTreeOperand.Operand.Address = (boxTreeOperand.Operand.SymbolComment = (boxTreeOperand.Operand.Comment = string.Empty));
										}
										Adapter.SetItemSafe(boxTreeOperand, false);
										PerformAction(new ReplaceNetworkAction(this, sel.IndexCurrentNetwork, sel.CurrentNetwork));
										Select(PositionHelper.CombinePosition(NWLElementPosition.Combine(((INWLItem)boxTreeOperand.Operand).Id, 0), (short)0), -1);
										return;
									}
                                    #endregion Remove an only Operand in a box
                                    #region Remove an inputnumber of the Box3
                                    // A pin is removed only while the box keeps more inputs than
                                    // its minimum plus the EN input. For example, with a minimum
                                    // of 2 and EN present, 4 inputs allow removal but 3 do not.
                                    // RemoveBoxInput returns the position to focus.
                                    if (boxTreeOperand != null && parentBox.InputItemList.Length > parentBox.MinInputPinCount + enInputCount)
									{
										long result = this.RemoveBoxInput(parentBox, sel.IndexInParent);
										if (_dmView == NWLDisplayMode.Model && sel.IndexNetworkItem != -1)
										{
											NormalizeBoxTree(sel.CurrentNetwork.GetTree(sel.IndexNetworkItem));
										}
										NormalizeNetwork(sel.CurrentNetwork);
										PerformAction(new ReplaceNetworkAction(this, sel.IndexCurrentNetwork, sel.CurrentNetwork));
										Select(PositionHelper.CombinePosition(result, (short)0), -1);
										return;
									}
									#endregion Remove an inputnumber of the Box3
									#region Remove an input if Box2 has only 2 inputs
									// An AND or OR box with two inputs is at its minimum, so the
									// box itself is replaced by the other input. 1 - IndexInParent
									// picks it: deleting input 0 keeps input 1, and the other way
									// round.
									if (boxTreeOperand != null && parentBox.InputItemList.Length == 2 && (boxType == "AND" || boxType == "OR"))
									{
										int outputindex = 1 - sel.IndexInParent;
										IBoxTree otherInput = parentBox.InputItemList[outputindex];
										if (sel.ParentParent != null)
										{
											// In a parallel grandparent, an index of -1 goes to
											// input slot 0 through SetInputTree. Any other index
											// goes through Set.
											if (sel.ParentParent is IBoxTreeParallel)
											{
												int parentIndex = sel.IndexInParentParent;
												if (parentIndex == -1)
												{
													(sel.ParentParent as IBoxTreeParallel).SetInputTree(0, otherInput);
												}
												else
												{
													(sel.ParentParent as IBoxTreeParallel).Set(parentIndex, otherInput);
												}
											}
											else
											{
												sel.ParentParent.SetInputTree(sel.IndexInParentParent, otherInput);
											}
										}
										else
										{
											sel.CurrentNetwork.SetTree(sel.IndexNetworkItem, otherInput);
										}
										if (_dmView == NWLDisplayMode.Model && sel.IndexNetworkItem != -1)
										{
											NormalizeBoxTree(sel.CurrentNetwork.GetTree(sel.IndexNetworkItem));
										}
										NormalizeNetwork(sel.CurrentNetwork);
										PerformAction(new ReplaceNetworkAction(this, sel.IndexCurrentNetwork, sel.CurrentNetwork));
										Select(PositionHelper.CombinePosition(Common.GetElementPos(otherInput, _dmView), (short)0), -1);
										return;
									}
									#endregion Remove an input if Box2 has only 2 inputs
                                }
                                else
                                {
                                    #region Remove an Operand of an Assign or 
                                    // Under an assignment, unless focus is on that special element
                                    // type, the right-hand side (input 0) becomes a terminator
                                    // with a null input. This branch does not return early and
                                    // goes on to the shared return.
                                    if (sel.Parent is IBoxTreeAssign)
									{
										if (sel.TypeOfFocusedElement != 70368744177664L)
										{
											IBoxTreeAssign iBoxTreeAssign = sel.Parent as IBoxTreeAssign;
											IBoxTreeTerminator boxTreeTerminator = APEnvironment.CreateBoxTreeTerminator();
											boxTreeTerminator.SetInputTree(0, null);
											iBoxTreeAssign.SetInputTree(0, boxTreeTerminator);
											PerformAction(new ReplaceNetworkAction(this, sel.IndexCurrentNetwork, sel.CurrentNetwork));
											Select(PositionHelper.CombinePosition(Common.GetElementPos(boxTreeTerminator, _dmView), (short)0), -1);
										}
									}
                                    #endregion Remove an Operand of an Assign or 
                                    else if (sel.Parent is IBoxTreeDemux)
									{
										// An operand under a demultiplexer is replaced by a
										// terminator with a null input, so the demultiplexer keeps
										// its input slot.
										IBoxTreeTerminator boxTreeTerminator = APEnvironment.CreateBoxTreeTerminator();
										boxTreeTerminator.SetInputTree(0, null);
										sel.Parent.SetInputTree( sel.IndexInParent, boxTreeTerminator);
										PerformAction(new ReplaceNetworkAction(this, sel.IndexCurrentNetwork, sel.CurrentNetwork));
										Select(PositionHelper.CombinePosition(NWLElementPosition.Combine(((INWLItem)boxTreeTerminator).Id, 0), (short)0), -1);
										return;
									}
									else
									{
										if (sel.Parent is IBoxTreeParallel)
										{
											RemoveElementInParallelBranch(sel);
											return;
										}
									}
								}
							}
							else
							{
								// An operand with no parent is a whole network item and is removed
								// like one. Focus goes to the nearest top-level tree, or to the
								// network.
								sel.CurrentNetwork.RemoveNetworkItem(sel.IndexNetworkItem);
								NormalizeNetwork(sel.CurrentNetwork);
								PerformAction(new ReplaceNetworkAction(this, sel.IndexCurrentNetwork, sel.CurrentNetwork));
								IBoxTree o = GetTopLevelTreeAfterDelete(sel.CurrentNetwork, sel.IndexNetworkItem);
								if (o != null)
								{
									Select(PositionHelper.CombinePosition(Common.GetElementPos(o, _dmView), (short)0), -1);
									return;
								}
								Select(PositionHelper.CombinePosition(NWLElementPosition.Combine(((INWLItem)sel.CurrentNetwork).Id, 0), (short)0), -1);
							}
							return;
						}
						#endregion Remove a Cell in Box (the removed Cell was an Operand)
						#region Remove a Cell, which contains a End-Box
						if (sel.WorkObject is IBoxTreeTerminator)
						{
							long focusId = -1L;
							IBoxTreeBox parentBox = sel.Parent as IBoxTreeBox;
							if (parentBox != null)
							{
								// For this focused element type, the terminator's input pin is
								// removed from the box through RemoveBoxInput.
								if (sel.TypeOfFocusedElement == 17592186044416L )
								{
									focusId = this.RemoveBoxInput(sel.Parent as IBoxTreeBox, sel.IndexInParent);
									if (_dmView == NWLDisplayMode.Model && sel.IndexNetworkItem != -1)
									{
										NormalizeBoxTree(sel.CurrentNetwork.GetTree(sel.IndexNetworkItem));
									}
								}
                                #region delete a Terminator with an Operand in a Box
                                else
								{
									// For any other focus, the terminator is swapped for an
									// operand with an empty expression, whose Boolean flag is
									// cleared when it implements IOperand2. Focus then goes to the
									// parent box.
									IBoxTreeOperand emptyOperand = GetBoxTreeOperand();
                                    emptyOperand.Operand.OperandExpr = "";
                                    IOperand2 operand2 = emptyOperand.Operand as IOperand2;
                                    if (operand2 != null)
                                    {
                                        (emptyOperand.Operand as IOperand2).Boolean = false;
                                    }
                                    // The swap happens only if the index is inside the parent's
                                    // input list. Otherwise focusId stays -1.
                                    if (sel.IndexInParent < parentBox.InputItemList.Length)
									{
										parentBox.SetInputTree(sel.IndexInParent, emptyOperand);
										focusId = ((INWLItem)parentBox).Id;
									}
								}
                                #endregion delete a Terminator with an Operand in a Box
                            }
							NormalizeNetwork(sel.CurrentNetwork);
							PerformAction(new ReplaceNetworkAction(this, sel.IndexCurrentNetwork, sel.CurrentNetwork));
							Select(PositionHelper.CombinePosition(focusId, (short)0), -1);
						}
						#endregion Remove a Cell, which contains a End-Box
					}
					finally
					{
						// Any delete path, including one that throws, ends with the network itself
						// selected when no cell is selected and a current network exists.
						if (_gfxEdControl.SelectedCells.Count == 0 && sel.CurrentNetwork != null)
						{
							Select(PositionHelper.CombinePosition(((INWLItem)sel.CurrentNetwork).Id, 0), -1);
						}
					}
					// Delete never goes on to the copy, paste, undo or redo branches.
					return;
				}
                if (commandGuid == Common.GUID_EDITCOPY)
                {
                    // A focused text cell copies only its text, and empty text leaves the
                    // clipboard unchanged. Either way the method returns, so no structural copy is
                    // made from a text cell.
                    if (_gfxEdControl.FocusedCell is NWLTextCell)
                    {
                        string clipboardText = (_gfxEdControl.FocusedCell as NWLTextCell).Text;
                        if (!string.IsNullOrEmpty(clipboardText))
                        {
                            Clipboard.SetText(clipboardText);
                        }
                        return;
                    }
					NWLCurrentSelection sel = new NWLCurrentSelection(argument, 0, picob, false);
					if (sel.CurrentNetwork == null)
					{
						return;
					}
					#region copy Network
					// Whole-network copy puts every selected network into a new implementation
					// object, whose owner is set to the edited object. That object is placed on
					// the clipboard under ClipboardNetworkList, which paste checks first.
					if (sel.WorkObject == null)
					{
						INWLImplementationObject inwlimplementationObject = (INWLImplementationObject)Adapter.CreateNWLImplementationObject();
						((IEmbeddedObject)inwlimplementationObject).OwnerObject = this.GetObjectToRead().Object;
						INetwork[] networkList = picob.NetworkList;
						// Networks are appended in editor order, not selection order.
						for (int i = 0; i < networkList.Length; i++)
						{
							INetwork network = networkList[i];
							for (int j = sel.SelectedItems.Length - 1; j >= 0; j--)
							{
								if (((INWLItem)network).Id == sel.SelectedItems[j].Id)
								{
									inwlimplementationObject.AppendNetwork(network);
								}
							}
						}
						PutObjectToClipboard(inwlimplementationObject, this.Adapter.ClipboardNetworkList);
						return;
					}
					#endregion copy Network
					#region copy Box or Assign
					if (sel.TypeOfFocusedElement == NWLElementPosition.BOXENABLECONJUNCTION)
					{
						// With focus on the box-enable conjunction, the whole network item tree is
						// copied under ClipboardTree.
						PutObjectToClipboard(sel.CurrentNetwork.GetTree(sel.IndexNetworkItem), Adapter.ClipboardTree);
						return;
					}
					#endregion copy Box or Assign
					#region copy Command in IL
					if (sel.WorkObject != null && sel.CurrentNetwork is INetworkWithIL && (sel.CurrentNetwork as INetworkWithIL).ILActive)
					{
						INetworkWithIL networkWithIL = sel.CurrentNetwork as INetworkWithIL;
						int[] iLStatementSelection = GetILStatementSelection(networkWithIL);
						if (iLStatementSelection.Length != 0)
						{
							// The selected IL lines are appended in selection order to a scratch
							// network that is never placed in the editor. It goes on the clipboard
							// under "NWL_ILStatements", the format paste looks for in the IL
							// branch.
							INetworkWithIL scratchNetwork = APEnvironment.CreateNetwork() as INetworkWithIL;
							for (int k = 0; k < iLStatementSelection.Length; k++)
							{
								scratchNetwork.AppendILLine(networkWithIL.GetILLine(iLStatementSelection[k]));
							}
							PutObjectToClipboard(scratchNetwork, "NWL_ILStatements");
							return;
						}
						return;
					}
					#endregion copy Command in IL
					#region copy normal pou
					if (sel.WorkObject != null)
					{
						BoxTreeRangeSelection boxTreeRange = new BoxTreeRangeSelection(sel);
						if (boxTreeRange.RangeParent != null)
						{
							IBoxTreeBox rangeBox = boxTreeRange.RangeParent as IBoxTreeBox;
							if (rangeBox != null)
							{
								string boxType = rangeBox.BoxType.ToUpperInvariant().Trim();
								// A range of at least two inputs on an AND or OR box is copied as
								// a new box of the same type and call type. Its instance
								// expression is null, and it holds only inputs StartIndex through
								// EndIndex inclusive; for example, 1 to 2 copies two inputs.
								if ((boxType == "AND" || boxType == "OR") && boxTreeRange.StartIndex >= 0 && boxTreeRange.EndIndex > boxTreeRange.StartIndex)
								{
									IBoxTreeBox rangeCopy = APEnvironment.CreateBoxTreeBox();
									rangeCopy.BoxType = boxType;
									rangeCopy.CallType = rangeBox.CallType;
									rangeCopy.Instance.OperandExpr = null;
									IBoxTree[] inputItemList = rangeBox.InputItemList;
									for (int l = boxTreeRange.StartIndex; l <= boxTreeRange.EndIndex; l++)
									{
										rangeCopy.AppendInputItem(inputItemList[l]);
									}
									PutObjectToClipboard(rangeCopy, Adapter.ClipboardTree);
									return;
								}
							}
						}
						if (sel.WorkObject is IBoxTree)
						{
							// A box focused on INTERLINK3 is copied in the in-line format. When
							// the box is the right-hand side of a top-level assignment, the
							// assignment is copied instead, because the in-line paste branch
							// accepts either a box or an assignment.
							if (sel.WorkObject is IBoxTreeBox && sel.TypeOfFocusedElement == NWLElementPosition.INTERLINK3)
							{
								if (sel.Parent != null && sel.Parent is IBoxTreeAssign && sel.ParentParent == null)
								{
									PutObjectToClipboard(sel.Parent, Adapter.ClipboardTreeInLine);
								}
								else
								{
									PutObjectToClipboard(sel.WorkObject, Adapter.ClipboardTreeInLine);
								}
							}
							else
							{
								// Any other tree is copied under the plain tree format, which
								// paste inserts or substitutes as a whole.
								PutObjectToClipboard(sel.WorkObject, Adapter.ClipboardTree);
							}
							return;
						}
						if (sel.WorkObject is IOperand)
						{
							// A work object that is neither a tree nor an operand copies nothing.
							PutObjectToClipboard(sel.WorkObject, Adapter.ClipboardOperand);
						}
					}
					#endregion copy normal pou
					return;
				}
                if (commandGuid == Common.GUID_EDITPASTE)
                {
                    #region paste selection

                    NWLCurrentSelection currentSelection = new NWLCurrentSelection(argument, 0, picob, true);
                    #region paste string in NWLTextCell
                    // Clipboard text is applied to a focused title, network comment or label, or
                    // to an operand's main cell or comment, through ChangeTextAction. Paste does
                    // not return afterwards, so the structured formats below are still tried.
                    if (Clipboard.ContainsText())
                    {
                        string txt = Clipboard.GetText();

                        if (currentSelection.WorkObject == null)
                        {
                            if (currentSelection.TypeOfFocusedElement == NWLElementPosition.Title)
                            {
                                PerformAction(new ChangeTextAction(this, currentSelection.IndexCurrentNetwork, ((INWLItem)currentSelection.CurrentNetwork).Id, NWLTextType.Title, txt));
                                Select(PositionHelper.CombinePosition(NWLElementPosition.Combine(((INWLItem)currentSelection.CurrentNetwork).Id, NWLElementPosition.Title), (short)0), -1);
                            }
                            else if (currentSelection.TypeOfFocusedElement == NWLElementPosition.Comment)
                            {
                                PerformAction(new ChangeTextAction(this, currentSelection.IndexCurrentNetwork, ((INWLItem)currentSelection.CurrentNetwork).Id, NWLTextType.NetworkComment, txt));
                                Select(PositionHelper.CombinePosition(NWLElementPosition.Combine(((INWLItem)currentSelection.CurrentNetwork).Id, NWLElementPosition.Comment), (short)0), -1);
                            }
                            else if (currentSelection.TypeOfFocusedElement == NWLElementPosition.Label)
                            {
                                PerformAction(new ChangeTextAction(this, currentSelection.IndexCurrentNetwork, ((INWLItem)currentSelection.CurrentNetwork).Id, NWLTextType.Label, txt));
                                Select(PositionHelper.CombinePosition(NWLElementPosition.Combine(((INWLItem)currentSelection.CurrentNetwork).Id, NWLElementPosition.Label), (short)0), -1);
                            }
                        }
                        else if (currentSelection.WorkObject is IOperand)
                        {
                            IOperand opr = (currentSelection.WorkObject as IOperand);
                            if (currentSelection.TypeOfFocusedElement == 0L)
                            {
                                PerformAction(new ChangeTextAction(this, currentSelection.IndexCurrentNetwork, ((INWLItem)opr).Id, NWLTextType.Operand, txt));
                                Select(PositionHelper.CombinePosition(NWLElementPosition.Combine(((INWLItem)opr).Id, 0L), (short)0), -1);
                            }
                            else if (currentSelection.TypeOfFocusedElement == NWLElementPosition.Comment)
                            {
                                PerformAction(new ChangeTextAction(this, currentSelection.IndexCurrentNetwork, ((INWLItem)opr).Id, NWLTextType.OperandComment, txt));
                                Select(PositionHelper.CombinePosition(NWLElementPosition.Combine(((INWLItem)opr).Id, NWLElementPosition.Comment), (short)0), -1);
                            }
                        }
                    }
                    #endregion paste string in NWLTextCell

                    // The structured formats are tried in a fixed order: network list, single
                    // network, IL lines, tree, in-line box or assignment, then operand. The first
                    // one present is pasted.
                    INWLImplementationObject newNetworks = GetObjectFromClipboard(Adapter.ClipboardNetworkList) as INWLImplementationObject;
                    // A modification record with Changed and Inserted cleared drives a tree
                    // modification processor. The adapter applies it to every pasted tree.
                    IModification2 mss = new Modification();
                    ((IModification)mss).Changed = false;
                    mss.Inserted = false;
                    IBoxTreeVisitor processor = Adapter.CreateTreeModificationProcessor(mss, null);
                    INetwork newN;
                    if (newNetworks != null)
                    {
                        LList<INetwork> insertList = new LList<INetwork>();
                        // The loop relies on GetNetwork returning null past the last network.
                        for (int n = 0; (newN = newNetworks.GetNetwork(n)) != null; ++n)
                        {
                            if (newN != null)
                            {
                                (newN as INWLItem).Id = -1;
                                for (int n2 = 0; n2 < newN.NetworkItemCount; ++n2)
                                {
                                    IBoxTree tree = newN.GetTree(n2);
                                    if (tree != null)
                                    {
                                        Adapter.AcceptModificationProcessor(tree, processor);
                                        tree.ClearID();
                                    }
                                }
                                INetworkWithIL networkIL = newN as INetworkWithIL;
                                if (networkIL != null)
                                {
                                    for (int n2 = 0; n2 < networkIL.ILLineCount; ++n2)
                                    {
                                        IILStatement ilStat2 = networkIL.GetILLine(n2);
                                        (ilStat2 as INWLItem).Id = -1;
                                        (ilStat2.Operand as INWLItem).Id = -1;
                                    }
                                }
                                insertList.Add(newN);
                            }
                        }
                        // All pasted networks go in with one InsertMultipleNetworksAction at the
                        // current network index.
                        PerformAction(new InsertMultipleNetworksAction(this, currentSelection.IndexCurrentNetwork, insertList));
                        // The first pasted network is read back after insertion and focused using
                        // its Id at that point.
                        newN = newNetworks.GetNetwork(0);
                        if (newN != null)
                            Select(PositionHelper.CombinePosition(NWLElementPosition.Combine(((INWLItem)newN).Id, 0), (short)0), -1);
                        return;
                    }
                    newN = GetObjectFromClipboard(Adapter.ClipboardNetwork) as INetwork;
                    if (newN != null)
                    {
                        (newN as INWLItem).Id = -1;

                        for (int n = 0; n < newN.NetworkItemCount; ++n)
                        {
                            IBoxTree tree = newN.GetTree(n);
                            if (tree != null)
                            {
                                Adapter.AcceptModificationProcessor(tree, processor);
                                tree.ClearID();
                            }
                        }
						INetworkWithIL networkIL = newN as INetworkWithIL;
						if (networkIL != null)
						{
							for (int n = 0; n < networkIL.ILLineCount; ++n)
							{
								IILStatement ilStat = networkIL.GetILLine(n);
								(ilStat as INWLItem).Id = -1;
								(ilStat.Operand as INWLItem).Id = -1;
							}
						}
						PerformAction(new InsertNetworkAction(this, currentSelection.IndexCurrentNetwork, newN));
                        Select(PositionHelper.CombinePosition(NWLElementPosition.Combine(((INWLItem)newN).Id, 0), (short)0), -1);
                        return;
                    }
					// The remaining formats paste into a network, so a selection without one ends
					// the paste.
					if (currentSelection.CurrentNetwork == null)
					{
						return;
					}
					INetworkWithIL newLines = GetObjectFromClipboard("NWL_ILStatements") as INetworkWithIL;
					INetworkWithIL curNw3 = currentSelection.CurrentNetwork as INetworkWithIL;
					if (newLines != null && curNw3 != null && curNw3.ILActive)
					{
						// The insertion point is the focused line. An index of -1 or past the end
						// appends instead; for example, with 5 lines and IndexInParent -1, the
						// insert starts at 5.
						int insertIndex = currentSelection.IndexInParent;
						if (insertIndex == -1 || insertIndex > curNw3.ILLineCount)
						{
							insertIndex = curNw3.ILLineCount;
						}
						for (int l = 0; l < newLines.ILLineCount; ++l)
						{
							IILStatement ilStat = newLines.GetILLine(l);
							if (ilStat != null)
							{
								(ilStat as INWLItem).Id = -1;
								(ilStat.Operand as INWLItem).Id = -1;
								// Offsetting by l keeps the pasted lines in their copied order and
								// puts them before the previously focused line.
								curNw3.InsertILLine(insertIndex + l, ilStat);
							}
						}
						PerformAction(new ReplaceNetworkAction(this, currentSelection.IndexCurrentNetwork, curNw3));
						// Focus goes to the first pasted line.
						SelectILLine(currentSelection.IndexCurrentNetwork, ((INWLItem)curNw3.GetILLine(insertIndex)).Id, true);
						return;
					}
					IBoxTree newTree = GetObjectFromClipboard(Adapter.ClipboardTree) as IBoxTree;
					if (newTree != null)
					{
						newTree.ClearID();
						// On the box-enable conjunction only a model-view PasteIfPossible to the
						// right is tried. If it fails, the network is normalized and recorded
						// without a structural change.
						if (currentSelection.TypeOfFocusedElement == NWLElementPosition.BOXENABLECONJUNCTION)
						{
							if (_dmView == NWLDisplayMode.Model && PasteIfPossible(currentSelection, newTree, Pos.Right))
							{
								return;
							}
						}
						else if (currentSelection.WorkObject == null)
						{
							// With no work object, the adapter decides whether the tree is
							// appended to the network or set into it.
							Adapter.AppendOrSetTree(currentSelection, newTree);
						}
						else
						{
							// In model view a left-side PasteIfPossible is tried first. If it
							// succeeds, the method returns.
							if (_dmView == NWLDisplayMode.Model && this.PasteIfPossible(currentSelection, newTree, Pos.Left))
							{
								return;
							}
							if (currentSelection.Parent == null)
							{
								// In model view, pasting an operand onto a root operand combines
								// both into a new AND box, with the pasted operand first. Any
								// other case replaces the item with the pasted tree using the
								// insert-then-remove step.
								if (_dmView == NWLDisplayMode.Model && newTree is IBoxTreeOperand && currentSelection.WorkObject is IBoxTreeOperand)
								{
									IBoxTreeBox boxTreeBox = APEnvironment.CreateBoxTreeBox();
									boxTreeBox.BoxType = "AND";
									boxTreeBox.CallType = Operator.ExpressionType;
									boxTreeBox.AppendInputItem(newTree);
									boxTreeBox.AppendInputItem(currentSelection.WorkObject as IBoxTree);
									currentSelection.CurrentNetwork.InsertTree(currentSelection.IndexNetworkItem, boxTreeBox);
									currentSelection.CurrentNetwork.RemoveNetworkItem(currentSelection.IndexNetworkItem + 1);
								}
								else
								{
									currentSelection.CurrentNetwork.InsertTree(currentSelection.IndexNetworkItem, newTree);
									currentSelection.CurrentNetwork.RemoveNetworkItem(currentSelection.IndexNetworkItem + 1);
								}
							}
							else
							{
								// Under an assignment, the pasted tree becomes the right-hand
								// side, or an operand is ANDed with the current operand as at root
								// level.
								IBoxTreeAssign ibt = currentSelection.Parent as IBoxTreeAssign;
								if (ibt != null)
								{
									if (_dmView == NWLDisplayMode.Model && newTree is IBoxTreeOperand && currentSelection.WorkObject is IBoxTreeOperand)
									{
										IBoxTreeBox boxTreeBox = APEnvironment.CreateBoxTreeBox();
										boxTreeBox.BoxType = "AND";
										boxTreeBox.CallType = Operator.ExpressionType;
										boxTreeBox.AppendInputItem(newTree);
										boxTreeBox.AppendInputItem(currentSelection.WorkObject as IBoxTree);
										ibt.RValue = boxTreeBox;
									}
									else
									{
										ibt.RValue = newTree;
									}
								}
								else
								{
									IBoxTreeBox2 parentBox = currentSelection.Parent as IBoxTreeBox2;
									IBoxTreeDemux ibd = currentSelection.Parent as IBoxTreeDemux;
									if (parentBox != null)
									{
										// Under a box, the pasted tree is inserted at the focused
										// index. If that goes over MaxInputPinCount, the shifted
										// old input is removed, so the paste replaces it. For
										// example, with a maximum of 2 and inputs a, b, pasting at
										// 0 gives n, a, b and then n, b.
										parentBox.InsertInputItem(currentSelection.IndexInParent, newTree);
										if (parentBox.MaxInputPinCount < parentBox.InputItemList.Length)
										{
											parentBox.RemoveInputItem(currentSelection.IndexInParent + 1);
										}
									}
									else if(_dmView == NWLDisplayMode.Model && newTree is IBoxTreeOperand && currentSelection.WorkObject is IBoxTreeOperand && ibd != null ) 
									{
										IBoxTreeBox boxTreeBox = APEnvironment.CreateBoxTreeBox();
										boxTreeBox.BoxType = "AND";
										boxTreeBox.CallType = Operator.ExpressionType;
										boxTreeBox.Instance.OperandExpr = null;
										boxTreeBox.AppendInputItem(currentSelection.WorkObject as IBoxTreeOperand);
										boxTreeBox.AppendInputItem(newTree);
										ibd.SetInputTree(0, boxTreeBox);
									}
									else
									{
										// Any other parent returns before anything is normalized
										// or recorded.
										return;
									}
								}
							}
						}
						NormalizeNetwork(currentSelection.CurrentNetwork);
                        PerformAction(new ReplaceNetworkAction(this, currentSelection.IndexCurrentNetwork, currentSelection.CurrentNetwork));
                        // Focus goes to the pasted tree's own element.
                        Select(PositionHelper.CombinePosition(Common.GetElementPos(newTree, _dmView), (short)0), -1);
						return;
					}
					else
					{
						// The in-line format is read twice, once cast to a box and once to an
						// assignment. Only the matching cast is non-null.
						IBoxTreeBox newBox = GetObjectFromClipboard(Adapter.ClipboardTreeInLine) as IBoxTreeBox;
						IBoxTreeAssign newAssign = GetObjectFromClipboard(Adapter.ClipboardTreeInLine) as IBoxTreeAssign;
						
						if (newBox != null || newAssign != null)
						{
							long result = 0L;
							// Into a non-empty network only the right-hand box of a copied
							// assignment is pasted. An empty network gets the whole assignment in
							// the branch further down.
							if (newBox == null && newAssign != null && currentSelection.CurrentNetwork.NetworkItemCount != 0)
							{
								newBox = newAssign.RValue as IBoxTreeBox;
							}
							if (newBox != null)
							{
								int mainInput = Adapter.MainInput(newBox);
								// The copied main-input tree is dropped and an empty operand takes
								// its place. The main input is filled from the paste target below.
								if (newBox.InputItemList.Length > mainInput &&
									!(newBox.InputItemList[mainInput] is IBoxTreeOperand))
								{
									newBox.SetInputTree(mainInput, GetBoxTreeOperand());
								}
								newBox.ClearID();
								if (currentSelection.WorkObject == null)
								{
									// add box to network
									Adapter.AppendBoxToNetwork(currentSelection, newBox);
								}
								else
								{
									// At root level the existing item becomes the new box's main
									// input, and ReplaceOrSetTree puts the box in the item's
									// place.
									if (currentSelection.Parent == null)
									{
										if (newBox.InputItemList.Length > mainInput)
										{
											newBox.SetInputTree(mainInput, currentSelection.CurrentNetwork.GetTree(currentSelection.IndexNetworkItem));
										}
										_adapter.ReplaceOrSetTree(currentSelection, currentSelection.IndexNetworkItem, newBox);
									}
									else
									{
										IBoxTreeAssign ibox = currentSelection.Parent as IBoxTreeAssign;
										if (ibox != null)
										{
											// Under an assignment the box goes between the
											// assignment and its old right-hand side, which
											// becomes the box's main input.
											IBoxTree oldParallel = ibox.RValue;
											ibox.RValue = newBox;
											if (newBox.InputItemList.Length > mainInput)
											{
												newBox.SetInputTree(mainInput, oldParallel);
											}
										}
										else
										{
											IBoxTreeBox parentBox = currentSelection.Parent as IBoxTreeBox;
											if (parentBox != null)
											{
												IBoxTree oldParallel = parentBox.InputItemList[currentSelection.IndexInParent];
												parentBox.SetInputTree(currentSelection.IndexInParent, newBox);
												// Under a box, the displaced input becomes the new
												// box's main input unless it is an operand whose
												// expression is empty or contains "?". In that case
												// the new box keeps its empty operand.
												if (newBox.InputItemList.Length > mainInput &&
													!(oldParallel.IsOperand() && (String.IsNullOrEmpty((oldParallel as IBoxTreeOperand).Operand.OperandExpr)
													|| (oldParallel as IBoxTreeOperand).Operand.OperandExpr.Contains("?"))))
												{
													newBox.SetInputTree(mainInput, oldParallel);
												}
											}
											else
											{
												return;
											}
										}
									}
								}
								// result is the pasted box's id, used afterwards to focus its
								// INTERLINK3 cell.
								result = ((INWLItem)newBox).Id; 
							}
							else if (newAssign != null && newAssign.RValue is IBoxTreeBox && currentSelection.CurrentNetwork.NetworkItemCount == 0)
							{
								newAssign.ClearID();
								IBoxTreeBox rvalueBox = newAssign.RValue as IBoxTreeBox;
								// In an empty network the copied assignment is appended whole. If
								// its right-hand box's first input is not an operand, an empty
								// operand replaces it.
								if (!(rvalueBox.InputItemList[0] is IBoxTreeOperand))
								{
									rvalueBox.SetInputTree(0, GetBoxTreeOperand());
								}
								currentSelection.CurrentNetwork.AppendTree(newAssign);
								result = ((INWLItem)rvalueBox).Id;
							}
                            Adapter.CheckOperandEmptyPins(newBox);
							NormalizeNetwork(currentSelection.CurrentNetwork);
                            PerformAction(new ReplaceNetworkAction(this, currentSelection.IndexCurrentNetwork, currentSelection.CurrentNetwork));
                            Select(PositionHelper.CombinePosition(NWLElementPosition.Combine(result, NWLElementPosition.INTERLINK3), (short)0), -1);
						}
						else
						{
							// The operand format is pasted only with focus on an operand that has
							// a parent.
							if (currentSelection.Parent != null &&
								currentSelection.WorkObject is IOperand)
							{
								IOperand operand = (GetObjectFromClipboard(this._adapter.ClipboardOperand) as IOperand);
								if (operand != null)
								{
									(operand as INWLItem).Id = -1;
									IBoxTreeAssign parentAssign = currentSelection.Parent as IBoxTreeAssign;
									if (parentAssign != null)
									{
										// Under an assignment the operand is inserted as an extra
										// output at the focused index, so no output is replaced.
										parentAssign.Outputs.InsertOutputItem(currentSelection.IndexInParent, operand);
									}
									else
									{
										IBoxTreeBox parentBox = currentSelection.Parent as IBoxTreeBox;
										IOperand5 operand5 = operand as IOperand5;
										if (parentBox != null)
										{
											// Under a box, an input slot gets a new operand tree
											// built from the copied operand's fields and flags. An
											// output is replaced by insert-then-remove, and the
											// instance keeps its object but takes the copied
											// fields.
											switch(currentSelection.PositionInBox)
											{
												case PositionInBox.Input:
													Debug.Assert((currentSelection.IndexInParent < parentBox.InputItemList.Length));
													IBoxTreeOperand boxTreeOperand = GetBoxTreeOperand();
													IOperand5 newOperand5 = boxTreeOperand.Operand as IOperand5;
													if (newOperand5 != null && operand5 != null)
													{
														newOperand5.TheAddress = operand5.TheAddress;
														newOperand5.TheSymbolComment = operand5.TheSymbolComment;
													}
													else
													{
														boxTreeOperand.Operand.Address = operand.Address;
														boxTreeOperand.Operand.SymbolComment = operand.SymbolComment;
													}
													boxTreeOperand.Operand.Comment = operand.Comment;
													boxTreeOperand.Operand.OperandExpr = operand.OperandExpr;
													CopyFlags(boxTreeOperand.Operand.Flags, operand.Flags);
													parentBox.SetInputTree(currentSelection.IndexInParent, boxTreeOperand);
													break;
												case PositionInBox.Output:
													parentBox.Outputs.InsertOutputItem(currentSelection.IndexInParent, operand);
													parentBox.Outputs.RemoveOutputItem(currentSelection.IndexInParent + 1);
													break;
												case PositionInBox.Instance:
													IOperand5 zop = parentBox.Instance as IOperand5;
													if (zop != null && operand5 != null)
													{
														zop.TheAddress = operand5.TheAddress;
														zop.TheSymbolComment = operand5.TheSymbolComment;
													}
													parentBox.Instance.Address = operand.Address;
													parentBox.Instance.SymbolComment = operand.SymbolComment;
													parentBox.Instance.Comment = operand.Comment;
													CopyFlags(parentBox.Instance.Flags, operand.Flags);
													parentBox.Instance.OperandExpr = operand.OperandExpr;
													break;
											}
										}
										else
										{
											return;
										}
									}
                                    // The recorded replace action happens only once the operand
                                    // has been placed under an assignment or a box. Focus then
                                    // goes to the pasted operand's INTERLINK2 cell.
                                    PerformAction(new ReplaceNetworkAction(this, currentSelection.IndexCurrentNetwork, currentSelection.CurrentNetwork));
                                    Select(PositionHelper.CombinePosition(NWLElementPosition.Combine(((INWLItem)operand).Id, NWLElementPosition.INTERLINK2), (short)0), -1);
								}
							}
						}
					}
                    #endregion paste selection
                }
                else if (commandGuid == Common.GUID_EDITUNDO)
                {
                    #region undo
                    // Undo runs only when the undo manager has a step. It runs between BeginUpdate
                    // and EndUpdate on the graphic control, and the language model is flagged for
                    // update so it follows the restored network.
                    if (_undoMgr.CanUndo)
                    {
                        _gfxEdControl.BeginUpdate();
                        _undoMgr.Undo();
                        MessageIndicationController.SetUpdateLanguageModelRequired();
                        _gfxEdControl.EndUpdate();
                    }
                    #endregion undo
                }
                else if (commandGuid == Common.GUID_EDITREDO)
                {
                    #region redo
                    // Redo mirrors undo: it runs only when a step is available, inside the same
                    // update bracket, and flags the language model for update.
                    if (_undoMgr.CanRedo)
                    {
                        _gfxEdControl.BeginUpdate();
                        _undoMgr.Redo();
                        MessageIndicationController.SetUpdateLanguageModelRequired();
                        _gfxEdControl.EndUpdate();
                    }
                    #endregion redo
                }
			}
		}
#endregion //ISafetyNWLEditor2 Member
	}
}
