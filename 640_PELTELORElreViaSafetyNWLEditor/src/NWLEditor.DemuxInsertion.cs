/*
 * Edits a network of box trees in place to add a demultiplexer split or a parallel branch at the
 * current selection, then commits the edited network through PerformAction with a
 * ReplaceNetworkAction and selects the new element. InsertDemux reads a position and a selection
 * from its argument strings. It creates up to three demux nodes that share one VarId and rewires
 * the focused tree according to its kind and the focused cell. InsertParallelBranch takes two
 * selections. A range inside one wired box, or on one operand under an assignment, is handed to
 * InsertContact; a range within one network item is cut by a RangeCutter, rejoined under a new
 * parallel node and checked before it is committed.
 */
namespace PELTELOR.ElreVia.SafetyNWLEditor
{
	#region Using directives

	using System;
    using System.Diagnostics;

	using PELTELOR.ElreVia.Controls.Controls;
    using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Safety;
	using PELTELOR.ElreVia.Safety.NWLObject;
	using PELTELOR.ElreVia.Utilities;

	using SafetyStrings = PELTELOR.ElreVia.Safety.Strings;

    #endregion

    /// <summary>
    /// ISafetyNWLEditor implementation.
    /// </summary>
    public partial class NWLEditor
    {
        #region Utilities

        /// <summary>
        /// Inserts a "demultiplexer" at the specified position.
        /// </summary>
        /// <param name="arguments">First parameter of arguments must 
        /// be a position.</param>
        /// <exception cref="FormatException">First parameter can't 
        /// interpret as position.</exception>
		internal void InsertDemux(string[] arguments)
		{
			// The object fetched here is used as a null gate and as context for the selection; the
			// one that supplies the branch counter is fetched again below with true.
			INWLImplementationObject icImpObj =
				GetImplementationObject(false);
            // Parsed before the null check, so arguments[0] is always interpreted, even when no
            // implementation object is found.
            Pos position = Common.ToPosition(arguments[0]);
			if (icImpObj != null)
			{
				IBoxTreeDemux newDemux = null;
				// The selection is built from the arguments starting at index 1, because index 0
				// holds the position.
				NWLCurrentSelection selStart = new
					NWLCurrentSelection(arguments, 1, icImpObj, true);

				// Nothing changes unless a network index other than -1 and a work object are
				// present.
				if ((selStart.IndexCurrentNetwork != -1)
					&& selStart.WorkObject != null)
				{
					// tree is null when the focused object is not a box tree; in that case the
					// method makes no change and commits nothing.
					IBoxTree tree = selStart.WorkObject as IBoxTree;
					IOperand op = selStart.WorkObject as IOperand;
					IBoxTree parent = selStart.Parent;
					IBoxTree parentParent = selStart.ParentParent;
					INWLImplementationObject nwlImplObj =
						GetImplementationObject(true);

					if (nwlImplObj != null && tree != null)
					{
						// Focus on an existing demux adds one more demux with the same VarId as a
						// separate network item, and no new branch counter is taken.
						if (tree is IBoxTreeDemux)
						{
							IBoxTreeDemux otherDemux = tree as IBoxTreeDemux;
							int iVarId = otherDemux.VarId;

							IBoxTreeDemux demux1 = APEnvironment.
								CreateBoxTreeDemux();
							demux1.VarId = iVarId;
							demux1.SetInputTree(0, null);
							newDemux = demux1;

							if (position == Pos.Up)
							{
								// there already is a demux
								selStart.CurrentNetwork.
									InsertTree(selStart.IndexNetworkItem, demux1);
							}
							else if (position == Pos.Down)
							{
								// other demux
								if (selStart.IndexNetworkItem + 1 <
									selStart.CurrentNetwork.NetworkItemCount)
								{
									// Inserting after the focused item needs a following item to
									// exist; with 3 items and focus at index 2, 3 is not less than
									// 3, so the demux is appended instead.
									selStart.CurrentNetwork.
										InsertTree(selStart.IndexNetworkItem + 1, demux1);
								}
								// last item
								else
								{
									selStart.CurrentNetwork.AppendTree(demux1);
								}
							}
						}
						else
						{
							IBoxTreeDemux demux1 = APEnvironment.CreateBoxTreeDemux();
							IBoxTreeDemux demux2 = APEnvironment.CreateBoxTreeDemux();
							IBoxTreeDemux demux3 = APEnvironment.CreateBoxTreeDemux();
							// One counter value is taken per call and shared by all three demuxes,
							// which links them as one branch.
							int nextBranchCounter = nwlImplObj.GetNextBranchCounter();
							// Captured before any edit, so the original network item can still be
							// reinserted or rewired after demux1 overwrites its slot.
							IBoxTree focusedTree = selStart.CurrentNetwork.
								GetTree(selStart.IndexNetworkItem);

							// The range is used only to find the enclosing box (RangeParent) and
							// the end index of the selection within it.
							BoxTreeRangeSelection range =
								new BoxTreeRangeSelection(selStart);
							// The AND-box handling below is skipped when the focused element type
							// equals any of the three listed constants.
							if (range.RangeParent != null &&
								selStart.TypeOfFocusedElement != 0x400000000000L &&
								selStart.TypeOfFocusedElement != 0x200000000000L &&
								selStart.TypeOfFocusedElement != 0x900000000000L)
							{
								IBoxTreeBox otherBox = range.RangeParent as IBoxTreeBox;
								// Focus on the left connector of input 0 of a non-ordinary AND
								// box: demux2 becomes the box's new first input, demux1 is a new
								// first network item fed by a terminator, and demux3 is a new last
								// item.
								if ((otherBox != null) &&
									_gfxEdControl.FocusedCell is NWLNavigationConnectorCell &&
									(_gfxEdControl.FocusedCell as
									NWLNavigationConnectorCell).Position == Pos.Left &&
									range.EndIndex == 0 && otherBox.BoxType.ToUpperInvariant().Trim() ==
									"AND" && !(otherBox as IBoxTreeBox4).Ordinary)
								{
									demux1.VarId = nextBranchCounter;
									IBoxTreeTerminator tempTerminator =
										APEnvironment.CreateBoxTreeTerminator();
									tempTerminator.SetInputTree(0, null);
									demux1.SetInputTree(0, tempTerminator);

									demux2.VarId = nextBranchCounter;
									otherBox.InsertInputItem(0, demux2);
									demux3.VarId = nextBranchCounter;
									demux3.SetInputTree(0, null);

									selStart.CurrentNetwork.AppendTree(demux3);
									selStart.CurrentNetwork.InsertTree(0, demux1);

									// The selection goes to the trailing demux3 when the focus had
									// a parent, and otherwise to demux2 inside the box.
									if (parent != null)
										newDemux = demux3;
									else
										newDemux = demux2;

									// This branch commits the sorted network and returns, so it
									// does not reach the common commit at the end.
									PerformAction(
										new ReplaceNetworkAction(this,
										selStart.IndexCurrentNetwork,
										SortSubnetworks(selStart.CurrentNetwork)));

									if (newDemux != null)
									{
										Select(PositionHelper.CombinePosition(
											NWLElementPosition.Combine(newDemux.Id,
											0x700000000000L), 0), 0);
									}

									return;
                                }
								else if ((otherBox != null) && otherBox.BoxType.ToUpperInvariant().Trim()
									== "AND" && !(otherBox as IBoxTreeBox4).Ordinary)
								{
									// Elsewhere in a non-ordinary AND box, the leading inputs move
									// into a new AND box that feeds demux1. demux1 replaces the
									// focused network item, and demux2 takes the place of the
									// moved inputs at the head of the old box.
									IBoxTreeBox box = APEnvironment.CreateBoxTreeBox();
									box.BoxType = "AND";
									box.CallType = Operator.OP_AND;
									box.Instance.OperandExpr = null;
									IBoxTree[] inputItemList = otherBox.InputItemList;
									// count is the number of leading inputs moved, and it includes
									// the focused input for a contact cell or a right connector;
									// for example, EndIndex 2 with a contact cell focused moves
									// inputs 0, 1 and 2.
									int count = range.EndIndex;
									if (_gfxEdControl.FocusedCell is NWLContactCell)
										count++;
									else if (_gfxEdControl.FocusedCell is
										NWLNavigationConnectorCell &&
										(_gfxEdControl.FocusedCell as
										NWLNavigationConnectorCell).Position == Pos.Right)
									{
										count++;
									}

									// Each step reads index i from the list fetched before the
									// loop and removes input 0 from otherBox.
									for (int i = 0; i < count; i++)
									{
										box.AppendInputItem(inputItemList[i]);
										otherBox.RemoveInputItem(0);
									}

									demux1.VarId = nextBranchCounter;
									demux1.SetInputTree(0, box);
									// demux1 takes the focused item's slot; the original item is
									// still held as focusedTree.
									selStart.CurrentNetwork.SetTree(selStart.IndexNetworkItem,
										demux1);

									demux2.VarId = nextBranchCounter;
									demux2.SetInputTree(0, null);
									otherBox.InsertInputItem(0, demux2);

									// With a grandparent, the shortened box goes back into it and
									// the original item is reinserted right after demux1; without
									// one, the shortened box becomes a separate last network item.
									if (parentParent != null)
									{
										parentParent.SetInputTree(selStart.IndexInParentParent,
											otherBox);
										if (selStart.IndexNetworkItem + 1 <
											selStart.CurrentNetwork.NetworkItemCount)
										{
											selStart.CurrentNetwork.
												InsertTree(selStart.IndexNetworkItem + 1, focusedTree);
										}
										else
										{
											selStart.CurrentNetwork.
												AppendTree(focusedTree);
										}
									}
									else
									{
										selStart.CurrentNetwork.
											AppendTree(otherBox);
                                    }

									demux3.VarId = nextBranchCounter;
									demux3.SetInputTree(0, null);
									selStart.CurrentNetwork.AppendTree(demux3);

									if (parentParent != null)
										newDemux = demux3;
									else
										newDemux = demux2;

									// Both the new item at the focused index and the original tree
									// are normalized before the commit.
									NormalizeBoxTree(selStart.CurrentNetwork.
										GetTree(selStart.IndexNetworkItem));
									NormalizeBoxTree(focusedTree);

									PerformAction(
										new ReplaceNetworkAction(this,
										selStart.IndexCurrentNetwork,
										SortSubnetworks(selStart.CurrentNetwork)));

									if (newDemux != null)
									{
										Select(PositionHelper.CombinePosition(
											NWLElementPosition.Combine(newDemux.Id,
											0x700000000000L), 0), 0);
									}

									return;
								}
							}

							// On any other connector cell, demux2 is placed at the focused tree
							// and demux1 starts a new first network item fed by a terminator.
							if (_gfxEdControl.FocusedCell is NWLNavigationConnectorCell)
							{
								demux1.VarId = nextBranchCounter;
								IBoxTreeTerminator tempTerminator = APEnvironment.CreateBoxTreeTerminator();
								tempTerminator.SetInputTree(0, null);
								demux1.SetInputTree(0, tempTerminator);
								
								demux2.VarId = nextBranchCounter;
								// An operand gets a new AND box that holds demux2 and then the
								// operand. At top level the box is inserted before the original
								// item, and the original item, shifted to index + 1, is removed.
								if (tree is IBoxTreeOperand)
								{
									IBoxTreeBox tempBox = APEnvironment.CreateBoxTreeBox();
									tempBox.BoxType = "AND";
									tempBox.CallType = Operator.OP_AND;
									tempBox.Instance.OperandExpr = null;

									tempBox.AppendInputItem(demux2);
									tempBox.AppendInputItem(tree);

									if (parent != null)
									{
										parent.SetInputTree(selStart.IndexInParent, tempBox);
									}
									else
                                    {
										selStart.CurrentNetwork.InsertTree(selStart.IndexNetworkItem, tempBox);
										selStart.CurrentNetwork.RemoveNetworkItem(selStart.IndexNetworkItem + 1);
									}
								}
								else
								{
                                    // For any other tree kind, demux2 is set as input 0 of the
                                    // focused tree.
                                    tree.SetInputTree(0, demux2);
								}

								demux3.VarId = nextBranchCounter;
								demux3.SetInputTree(0, null);

								selStart.CurrentNetwork.AppendTree(demux3);
								// Inserting at index 0 shifts every existing item down by one,
								// which includes the appended demux3.
								selStart.CurrentNetwork.InsertTree(0, demux1);

								if (parent != null == true)
								{
									newDemux = demux3;
								}
								else
								{
									newDemux = demux2;
								}
							}
							else
							{
								// With a box, operand or parallel tree focused (not a connector),
								// demux1 replaces the focused network item and takes over the
								// focused part as its input; demux2 goes where that part was.
								if ((tree is IBoxTreeBox) || tree.IsOperand() ==
									true || tree is IBoxTreeParallel)
								{
									demux1.VarId = nextBranchCounter;
									selStart.CurrentNetwork.
										SetTree(selStart.IndexNetworkItem, demux1);
									demux2.VarId = nextBranchCounter;
									demux2.SetInputTree(0, null);

									// When the focus is input 0 of its parent, the focused tree
									// feeds demux1 and demux2 replaces it in the parent; the
									// original item, now holding demux2, is reinserted after
									// demux1.
									if (parent != null &&
										selStart.IndexInParent == 0)
									{
										parent.SetInputTree(selStart.IndexInParent, demux2);
										demux1.SetInputTree(0, tree);

										if (selStart.IndexNetworkItem + 1 <
											selStart.CurrentNetwork.NetworkItemCount)
										{
											selStart.CurrentNetwork.
												InsertTree(selStart.IndexNetworkItem + 1, focusedTree);
										}
										else
										{
											selStart.CurrentNetwork.
												AppendTree(focusedTree);
										}
									}
									else
									{
										// For a later input, the whole parent moves under demux1
										// and demux2 takes the parent's slot in the grandparent.
										if (parentParent != null &&
											selStart.IndexInParent > 0)
										{
											parentParent.SetInputTree(
												selStart.IndexInParentParent, demux2);
											demux1.SetInputTree(0, parent);

											if (selStart.IndexNetworkItem + 1 <
												selStart.CurrentNetwork.NetworkItemCount)
											{
												selStart.CurrentNetwork.
													InsertTree(selStart.IndexNetworkItem + 1, focusedTree);
											}
											else
											{
												selStart.CurrentNetwork.
													AppendTree(focusedTree);
											}
										}
										else
										{
											// With neither case applying, the whole original item
											// feeds demux1 and demux2 alone becomes a new last
											// item.
											demux1.SetInputTree(0, focusedTree);
											// new last item
											selStart.CurrentNetwork.
												AppendTree(demux2);
										}
									}

									demux3.VarId = nextBranchCounter;
									demux3.SetInputTree(0, null);
									selStart.CurrentNetwork.AppendTree(demux3);

									// Only the item at the focused index, which now starts with
									// demux1, is normalized here.
									NormalizeBoxTree(selStart.CurrentNetwork.
										GetTree(selStart.IndexNetworkItem));

									if (parent != null)
										newDemux = demux3;
									else
										newDemux = demux2;
								}
								else
								{
									// For an assignment, its right-hand value moves under demux1,
									// which replaces the assignment item, and demux2 becomes the
									// new right-hand value; the assignment is then reinserted
									// after demux1.
									if (tree is IBoxTreeAssign)
									{
										demux1.VarId = nextBranchCounter;
										demux1.SetInputTree(0, (tree as
											IBoxTreeAssign).RValue);
										selStart.CurrentNetwork.SetTree(
											selStart.IndexNetworkItem, demux1);

										demux2.VarId = nextBranchCounter;
										demux2.SetInputTree(0, null);
                                        // The network item itself must be an assignment, not only
                                        // the focused work object, because its RValue is
                                        // reassigned.
                                        Debug.Assert(focusedTree is IBoxTreeAssign);
										(focusedTree as IBoxTreeAssign).RValue = demux2;

										if (selStart.IndexNetworkItem + 1 <
											selStart.CurrentNetwork.NetworkItemCount)
										{
											selStart.CurrentNetwork.InsertTree(
												selStart.IndexNetworkItem + 1, focusedTree);
										}
										else
										{
											selStart.CurrentNetwork.
												AppendTree(focusedTree);
										}

										demux3.VarId = nextBranchCounter;
										demux3.SetInputTree(0, null);
										selStart.CurrentNetwork.AppendTree(demux3);

										newDemux = demux3;
									}
									else
                                    {
										// A terminator is wrapped like a box. Any other tree kind
										// leaves newDemux null, so the network is still committed
										// below but nothing is selected.
										if (tree is IBoxTreeTerminator)
										{
											demux1.VarId = nextBranchCounter;
											demux1.SetInputTree(0, tree);
											selStart.CurrentNetwork.
												SetTree(selStart.IndexNetworkItem, demux1);

											demux2.VarId = nextBranchCounter;
											demux2.SetInputTree(0, null);

											if (parent != null)
											{
												parent.SetInputTree(selStart.IndexInParent, demux2);
												if (selStart.IndexNetworkItem + 1 <
													selStart.CurrentNetwork.NetworkItemCount)
												{
													selStart.CurrentNetwork.
														InsertTree(selStart.IndexNetworkItem + 1, focusedTree);
												}
												else
												{
													selStart.CurrentNetwork.
														AppendTree(focusedTree);
												}
											}
											else
											{
												selStart.CurrentNetwork.
													AppendTree(demux2);
											}

											demux3.VarId = nextBranchCounter;
											demux3.SetInputTree(0, null);
											selStart.CurrentNetwork.AppendTree(demux3);

											if (parent != null)
												newDemux = demux3;
											else
												newDemux = demux2;
										}
									}
								}
							}
						}

						// Common commit for every path that did not return early, including the
						// case where no demux was created.
						PerformAction(
							new ReplaceNetworkAction(this,
							selStart.IndexCurrentNetwork,
							SortSubnetworks(selStart.CurrentNetwork)));

						if (newDemux != null)
						{
							Select(PositionHelper.CombinePosition(
								NWLElementPosition.Combine(newDemux.Id,
								0x700000000000L), 0), 0);
						}
					}
				}
			}
		}

        /// <summary>
        /// Inserts a parallel branch between <paramref name="selStart"/> 
        /// and <paramref name="selEnd"/>.
        /// </summary>
        /// <param name="selStart">Start position.</param>
        /// <param name="selEnd">End position.</param>
        /// <param name="position">Position of parallel branch.</param>
        /// <returns>Id and position of the element after 
        /// insert or -1 if insert failed.</returns>
        internal long InsertParallelBranch(NWLCurrentSelection selStart,
            NWLCurrentSelection selEnd, Pos position)
        {
            Debug.Assert(selStart != null);
            Debug.Assert(selEnd != null);

            // The RangeCutter fills these five trees: the left part, the head and tail of the
            // middle part, and the head and tail of the right part.
            IBoxTree treeLeft = null;
            IBoxTree treeMiddleHead = null;
            IBoxTree treeMiddleTail = null;
            IBoxTree treeRightHead = null;
            IBoxTree treeRightTail = null;

            // The provider is initialized for this project and object before it is used in the
            // Wired checks and by the RangeCutter.
            INWLTypeProvider typeProvider =
    APEnvironment.CreateTypeProvider();
            typeProvider.Initialize(ProjectHandle,
                ObjectGuid);

            // When both ends sit in the same wired box, the inputs in the range are selected as
            // contacts and InsertContact adds the branch below them.
            if (selStart.Parent is IBoxTreeBox &&
                selEnd.Parent is IBoxTreeBox)
            {
                IBoxTreeBox parent1 = selStart.Parent as IBoxTreeBox;
                IBoxTreeBox parent2 = selEnd.Parent as IBoxTreeBox;
                if (parent1.Id == parent2.Id && typeProvider.Wired(parent2,
                    _dmView, TypeHandlingMode.Normal, true, null))
                {
                    // The order of the two selections does not matter. For indexes 3 and 1, inputs
                    // 1 and 2 are selected; lastIndex itself is excluded by the < test.
                    int firstIndex = Math.Min(selStart.IndexInParent,
                        selEnd.IndexInParent);
                    int lastIndex = Math.Max(selStart.IndexInParent,
                        selEnd.IndexInParent);
                    _startPointSel = null;
                    // Argument list "0", empty string and Down; GetSelectionAsArgument combines it
                    // with the current selection for InsertContact.
                    LList<string> ele = new LList<string>();
                    ele.Add("0");
                    ele.Add("");
                    ele.Add(Pos.Down.ToString());
                    GfxCell parentCell = FocusedCell.Parent;
                    _gfxEdControl.DeselectAll();
                    IBoxTree[] inputItemList = parent1.InputItemList;
                    for (int i = firstIndex; i < lastIndex; i++)
                    {
                        SelectContactsOfBoxTree(inputItemList[i], parentCell);
                    }
                    string[] argumentsArray = GetSelectionAsArgument(ele, false);
                    long elementIdOfFirstContact = InsertContact(argumentsArray, 
                        true);
                    // The returned and selected id combines the first contact's id with a fixed
                    // element constant and 0.
                    long newId = PositionHelper.CombinePosition(
                        NWLElementPosition.Combine(elementIdOfFirstContact, 0x600000000000L),
                        0);
                    Select(newId, -1);
                    return newId;
                }
            }
            else if (selStart.WorkObject is IBoxTreeOperand &&
                selEnd.WorkObject is IBoxTreeOperand &&
                (selStart.WorkObject as IBoxTreeOperand).Id ==
                (selEnd.WorkObject as IBoxTreeOperand).Id &&
                selStart.Parent is IBoxTreeAssign)
            {
                // Both ends are the same operand under an assignment, so that operand is selected
                // first and a contact is inserted below it.
                _startPointSel = null;
                LList<string> ele = new LList<string>();
                ele.Add("0");
                ele.Add("");
                ele.Add(Pos.Down.ToString());

                Select(PositionHelper.CombinePosition(
                    NWLElementPosition.Combine((selStart.WorkObject as IBoxTreeOperand).Id, 0x600000000000L),
                    0), -1);
                string[] argumentsArray = GetSelectionAsArgument(ele, false);
                long elementIdOfFirstContact = InsertContact(argumentsArray, true);
                long newId = PositionHelper.CombinePosition(
                    NWLElementPosition.Combine(elementIdOfFirstContact, 
                    0x600000000000L),
                    0);
                Select(newId, -1);
                return newId;
            }

            // Same tree and same focused element position at both ends form an empty range, so -1
            // is returned with nothing changed.
            if (selStart.WorkObject is IBoxTree &&
                selEnd.WorkObject is IBoxTree &&
                (selStart.WorkObject as IBoxTree).Id ==
                (selEnd.WorkObject as IBoxTree).Id &&
                selStart.PositionOfFocusedElement ==
                selEnd.PositionOfFocusedElement)
            {
                return -1;
            }

            // The cutter visits the whole tree of the end selection's network item to split it
            // around the range.
            RangeCutter rangeCutter = new RangeCutter(selStart, selEnd,
                typeProvider, _dmView);
            selEnd.CurrentNetwork.GetTree(selEnd.IndexNetworkItem).Visit(rangeCutter);
            treeLeft = rangeCutter.LeftTree;
            treeMiddleHead = rangeCutter.MiddleTreeHead;
            treeMiddleTail = rangeCutter.MiddleTreeTail;
            treeRightHead = rangeCutter.RightTreeHead;
            treeRightTail = rangeCutter.RightTreeTail;

            // A wired box at the right head gets an empty input 0, which the parallel node fills
            // below through SetInputTree(0, ...).
            if (treeRightHead is IBoxTreeBox)
            {
                if (typeProvider.Wired(treeRightHead as IBoxTreeBox,
                    _dmView, TypeHandlingMode.Normal, true, null))
                {
                    (treeRightHead as IBoxTreeBox).InsertInputItem(0, null);
                }

            }
            // Only a range within one network item that the cutter accepts is joined; otherwise
            // the method returns -1 without a commit.
            if (selStart.IndexCurrentNetwork == selEnd.IndexCurrentNetwork &&
                selStart.IndexNetworkItem == selEnd.IndexNetworkItem &&
                !rangeCutter.InvalidOperation)
            {
                // The parallel node takes the left part as input 0 and has two branches: the cut
                // middle part and a new BOOL operand.
                IBoxTreeParallel las = APEnvironment.CreateBoxTreeParallel();

                las.Mode = OperationMode.Ordinary;
                las.SetInputTree(0, treeLeft);

                IBoxTreeOperand op = GetBoxTreeOperand();
                op.Operand.OperandExpr = "???";
                op.Operand.Type = "BOOL";

                // The Boolean flag is set only when the view is IL.
                if (op.Operand is IOperand2)
                {
                    (op.Operand as IOperand2).Boolean =
                        (View == NWLDisplayMode.IL);
                }

                // Up places the new operand branch first; any other position places it after the
                // middle part.
                if (position == Pos.Up)
                {
                    las.Append(op);
                    las.Append(treeMiddleTail);
                }
                else
                {
                    las.Append(treeMiddleTail);
                    las.Append(op);
                }


                // When the cut was inside a parallel branch, the result goes back into that
                // branch's slot: the parallel node feeds the right head, and the right tail fills
                // the slot.
                if (rangeCutter.CurrentParallelBranch != null)
                {
                    if (treeRightTail != null)
                    {
                        treeRightHead.SetInputTree(0, las);
                        rangeCutter.CurrentParallelBranch.Set(
                            rangeCutter.TreeIndexOfCurrentParallelBranch, treeRightTail);
                    }
                    else
                    {
                        rangeCutter.CurrentParallelBranch.Set(
                             rangeCutter.TreeIndexOfCurrentParallelBranch, las);
                    }
                }
                else
                {
                    // Otherwise the right tail, fed by the parallel node, replaces the whole
                    // network item; when nothing lies to the right, the parallel node itself does.
                    if (treeRightHead != null)
                    {
                        treeRightHead.SetInputTree(0, las);
                        selEnd.CurrentNetwork.SetTree(selEnd.IndexNetworkItem,
                            treeRightTail);
                    }
                    else
                    {
                        selEnd.CurrentNetwork.SetTree(selEnd.IndexNetworkItem,
                            las);
                    }
                }

                // The checker stops at the first error. On failure a message is shown and -1 is
                // returned before PerformAction, so no commit happens.
                INWLChecker checker = APEnvironment.CreateGeneralNWLChecker();
                checker.Initialize(CheckingOptions.ReturnOnFirstError);
                if (!checker.Check(selEnd.CurrentNetwork))
                {
                    APEnvironment.Engine.MessageService.Information(
                        SafetyStrings.NWLErrOperationFailed);
                    _startPointSel = null;
                    return -1;
                }

                // Normalization happens only after the network passes the check.
                NormalizeBoxTree(selEnd.CurrentNetwork.GetTree(selEnd.IndexNetworkItem));

                _startPointSel = null;
                PerformAction(new ReplaceNetworkAction(this, selEnd.IndexCurrentNetwork,
                    selEnd.CurrentNetwork));
                // The new operand becomes the selection, and its combined id is the return value.
                long newId = PositionHelper.CombinePosition(
                    NWLElementPosition.Combine(op.Id, 0x600000000000L),
                    0);
                Select(newId, -1);
                return newId;
            }

            // Reached when the selections lie in different network items or the cutter reports an
            // invalid operation.
            return -1;
        }
        #endregion Utilities
    }
}
