/*
 * Adds connection editing, network navigation, library loading and box-tree normalization to the
 * network editor control. Disconnect and Connect read the selection from command arguments, change
 * operand expressions and split points in the current network, then call NormalizeNetwork and
 * submit the network through a ReplaceNetworkAction before restoring the selection.
 * NormalizeBoxTree rewrites a box tree recursively: it collapses empty or single-input AND/OR
 * boxes, flattens nested ones and turns parallel branches into OR/AND boxes. A null result from it
 * tells the caller to drop or replace that branch. GoTo turns a label or number into a network and
 * selects it, and TryToInsertPlaceholderOrLibrary loads a library under the enclosing application
 * object.
 */
namespace PELTELOR.ElreVia.SafetyNWLEditor
{
	using System;
	using System.Collections.Generic;
	using System.Windows.Forms;
	using PELTELOR.ElreVia;
	using PELTELOR.ElreVia.ApplicationObject;
	using PELTELOR.ElreVia.Bookmarks;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Commands;
	using PELTELOR.ElreVia.Core.ComponentModel;
	using PELTELOR.ElreVia.Core.InputAssistant;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core.OnlineHelp;
	using PELTELOR.ElreVia.Core.Printing;
	using PELTELOR.ElreVia.Core.Views;
	using PELTELOR.ElreVia.OnlineUI;
	using PELTELOR.ElreVia.Core.Progress;
	using PELTELOR.ElreVia.Safety;
	using PELTELOR.ElreVia.Safety.NWLObject;
	using PELTELOR.ElreVia.ToolBox;
	using PELTELOR.ElreVia.Utilities;

	public partial class NWLEditor
		: UserControl, 
			IHasToolBoxItems2, 
			IHasToolBoxItems,
			IHasBookmarks, 
			IPrintableEx, 
			INotifyOnVisibilityChanged, 
			IHasAssociatedOnlineHelpTopic,
			IEditorBasedFindReplace, 
			ISupportsMultiSelection,
			ISafetyNWLEditor2, 
			ISafetyNWLEditor,
			IEditorView,
			IView,
			IEditor,
			IHasOnlineMode3,
			IHasOnlineMode2,
			IHasOnlineMode

    {
		/// <summary>
		/// Item type codes compared against NWLCurrentSelection.TypeOfSelectedItems; Disconnect and
		/// Connect act only on selected items of these two types and ignore every other item.
		/// </summary>
		private const long InputNodeItemType = 17592186044416L;
		private const long OutputNodeItemType = 35184372088832L;

		#region IAL commands Disconnect / Connect

		/// <summary>
		/// Cuts each selected input or output node loose from its split point, then normalizes the
		/// network and submits it as one replace action.
		/// </summary>
		internal void Disconnect(string[] arguments)
		{
			INWLImplementationObject nwlImplementaionObject = GetImplementationObject(false);
			
			if(nwlImplementaionObject != null)
			{
				// If no current network can be resolved from the arguments, IndexCurrentNetwork is
				// -1 and nothing is changed.
				NWLCurrentSelection nwlCurrentSelection = new NWLCurrentSelection(arguments,0,nwlImplementaionObject,true);
				
				if(nwlCurrentSelection.IndexCurrentNetwork != -1)
				{
					for(int i = 0; i < nwlCurrentSelection.SelectedItems.Length; i++)
					{
                        //new created inputs and outputs are clones of a template
                        //if the operand or the box changes an inputs or outputs
                        //all other inputs and outputs may be changed
						if(nwlCurrentSelection.TypeOfSelectedItems[i] == InputNodeItemType || 
							nwlCurrentSelection.TypeOfSelectedItems[i] == OutputNodeItemType)
						{
							INWLItem item = nwlCurrentSelection.SelectedItems[i];
							// A node item is either an operand itself or a box tree operand that
							// wraps one; items yielding no operand are skipped.
							IOperand operand = item as IOperand;
							if(operand == null)
							{
								IBoxTreeOperand boxTreeOperand = item as IBoxTreeOperand;
								if(boxTreeOperand != null)
								{
									operand = boxTreeOperand.Operand;
								}
							}
							if(operand != null)
							{								
								// Only a split point with exactly the same expression counts;
								// overwriting the node's expression with the fixed literal is what
								// breaks the link.
								for(int j = 0; j < nwlCurrentSelection.CurrentNetwork.NetworkItemCount; j++)
								{
                                    IOperand splitPoint = nwlCurrentSelection.CurrentNetwork.GetSplitPoint(j);
									if(splitPoint != null)
									{
										if(splitPoint.OperandExpr == operand.OperandExpr)
										{
											operand.OperandExpr = "???";
                                            //remove only one operand, other inputs and outputs may be still connected
											break;
										}
									}
								}								
							}
						}
					}
					// Normalization and the replace action run even when no selected item matched
					// a split point.
					NormalizeNetwork(nwlCurrentSelection.CurrentNetwork);
					PerformAction(new ReplaceNetworkAction(this,nwlCurrentSelection.IndexCurrentNetwork,nwlCurrentSelection.CurrentNetwork));
					RestoreSelection(arguments);					
				}							
			}
		}

		/// <summary>
		/// Joins selected sources to one target through a shared split point. The target is an
		/// input-node operand or a top-level box of the network; the sources are output-node
		/// operands or box tree operands that carry an operand.
		/// </summary>
		internal void Connect(string[] arguments)
		{
			INWLImplementationObject nwlImplementaionObject = GetImplementationObject(false);
			
			if(nwlImplementaionObject != null)
			{
				NWLCurrentSelection nwlCurrentSelection = new NWLCurrentSelection(arguments,0,nwlImplementaionObject,false);
				if(nwlCurrentSelection.IndexCurrentNetwork != -1)
				{
					INWLItem nwlItem = null;
					int treeIndex = -1;
					// counter counts sources, nwlItem holds the target and arglength its position
					// in the selection; with several targets the last one wins.
					int counter = 0;
					int arglength = -1;
					for(int i = 0; i < nwlCurrentSelection.SelectedItems.Length; i++)
					{						
						long type = nwlCurrentSelection.TypeOfSelectedItems[i];
						if(type == InputNodeItemType ||
							type == OutputNodeItemType)
						{
							INWLItem item = nwlCurrentSelection.SelectedItems[i];							
							if(item is IOperand)
							{
								if(type == InputNodeItemType)
								{
									nwlItem = item;
									arglength = i;
								}
								else	//there must be at least one operand not connected to a box
								{
									counter++;
								}
							}
							else
							{
								if(item is IBoxTreeOperand && ((IBoxTreeOperand)item).Operand != null)	//there must be at least one operand not connected to a box
								{
									counter++;									
								}
								else
								{
									if(item is IBoxTreeBox)
									{
										// A box is accepted as target only if it is itself one of
										// the network's top-level trees; treeIndex remembers
										// where, so Connect can later replace that tree with an
										// assignment.
										for(int j = 0; j < nwlCurrentSelection.CurrentNetwork.NetworkItemCount; j++)
										{
											if(item == nwlCurrentSelection.CurrentNetwork.GetTree(j))
											{
												treeIndex = j;
												nwlItem = item;
												arglength = i;
												break;
											}
										}
									}									
								}								
							}
						}
					}
					// Both a target and at least one source are needed, otherwise an error message
					// is shown and the network stays untouched.
					if(nwlItem == null || counter == 0)
					{
						APEnvironment.Engine.Frame.MessageService.Error(Strings.NWLCmdErrConnect);
					}
					else
					{
						// The arguments are copied so that only slot 1 is changed, taking the
						// target's entry from arglength + 2; the selection is then rebuilt on that
						// target while RestoreSelection later uses the original arguments.
						String[] args = new String[arguments.Length];
						arguments.CopyTo(args,0);
						args[1] = arguments[arglength + 2];
											
						nwlCurrentSelection = new NWLCurrentSelection(args,0,nwlImplementaionObject,true);
       
						IOperand operand = null;

						IBoxTreeBox boxTreeBox = nwlCurrentSelection.WorkObject as IBoxTreeBox;
						if(boxTreeBox != null)
						{
							IOperand[] outputs = boxTreeBox.Outputs.List;
							if(outputs.Length > 0)
							{
								//if the box has more than one outputs, all remaining output items must be initialized with a proper operand
								for(int i = 0; i < outputs.Length; i++)
								{
									// A missing output gets a new operand: inserting at i shifts
									// the empty slot to i + 1, which is then removed, so the
									// output count stays the same. With several such slots,
									// operand keeps the last one created.
									if(outputs[i] == null)
									{
										operand = GetOperand();
										boxTreeBox.Outputs.InsertOutputItem(i, operand);
										boxTreeBox.Outputs.RemoveOutputItem(i + 1);
									}
								}
							}
							else
							{
								//the box has no output, assign it to a new operand
								operand = GetOperand();
                                
                                // A box without outputs is wrapped in an assignment to a new
                                // operand, and that assignment replaces the box's top-level tree
                                // at treeIndex.
                                IBoxTreeAssign boxTreeAssign = APEnvironment.CreateBoxTreeAssign();
								boxTreeAssign.RValue = boxTreeBox;
                                boxTreeAssign.Outputs.AppendOutputItem(operand);
								nwlCurrentSelection.CurrentNetwork.SetTree(treeIndex,boxTreeAssign);
							}							
						}
						else
						{
							operand = nwlCurrentSelection.WorkObject as IOperand;
							if(operand == null)
							{
								return;
							}
						}
							
						
						String splitPointString = null;

                        //after the selected item, search the first split point using the same operand expression as the selected one.
						for(int i = nwlCurrentSelection.IndexNetworkItem + 1; i < nwlCurrentSelection.CurrentNetwork.NetworkItemCount; i++)
						{							
							IOperand sp = nwlCurrentSelection.CurrentNetwork.GetSplitPoint(i);
							if(sp != null && sp.OperandExpr == operand.OperandExpr)
							{
								splitPointString = sp.OperandExpr;
								break;
							}
						}

						INWLImplementationObject sessionRoot = GetImplementationObject(true);
						if(sessionRoot == null)
						{
                            return;
						}
                        //no common split points found, create a new one
						if(splitPointString == null)
						{
							int count = sessionRoot.GetNextBranchCounter();
							splitPointString = count.ToString("_B0000");
							int index;
							// The new split point goes in front of the first existing split point
							// after the target, or at the end of the network when there is none.
							for(index = nwlCurrentSelection.IndexNetworkItem + 1; index < nwlCurrentSelection.CurrentNetwork.NetworkItemCount; index++)
							{
								if(nwlCurrentSelection.CurrentNetwork.GetSplitPoint(index) != null)
								{
									break;
								}
							}
							IOperand op = GetOperand();
							op.OperandExpr = splitPointString;
							nwlCurrentSelection.CurrentNetwork.InsertSplitPoint(index,op);
							operand.OperandExpr = splitPointString;
						}
                        //the connect source must be replaced by the actual split point operand expression
						for(int i = 0; i < nwlCurrentSelection.SelectedItems.Length; i++)
						{
							INWLItem item = nwlCurrentSelection.SelectedItems[i];
							IOperand db = item as IOperand;
							if(db != null)
							{
								db.OperandExpr = splitPointString;	
							}
							else
							{
								IBoxTreeOperand bto = item as IBoxTreeOperand;
								if(bto != null && bto.Operand != null)
								{
									bto.Operand.OperandExpr = splitPointString;
								}
							}
						}
						// Branches are sorted before normalization, and the action is submitted
						// only after both steps.
						SortBranches(nwlCurrentSelection.CurrentNetwork);
						NormalizeNetwork(nwlCurrentSelection.CurrentNetwork);						
						PerformAction(new ReplaceNetworkAction(this,nwlCurrentSelection.IndexCurrentNetwork,nwlCurrentSelection.CurrentNetwork));
						RestoreSelection(arguments);					
						
					}  
				}
			}
		}

		#endregion

		#region IHasToolBoxItems2

		/// <summary>
		/// Only sets the flag; the tool box items are rebuilt where _bUpdateToolBox is read.
		/// </summary>
		private void InvalidateToolBoxItems()
		{
			_bUpdateToolBox = true;
		}

		#endregion

		#region FlowControlEnabled

		public bool FlowControlEnabled
		{
			get
			{
				return _bFlowControlEnabled;
			}
			set
			{
				// The editor content is invalidated only when the value really changes, so setting
				// the same value again costs nothing.
				if (_bFlowControlEnabled != value)
				{
					InvalidateEditorContent(false);
				}
				_bFlowControlEnabled = value;

			}
		}

		#endregion

		#region IObjectNotification Members

		public bool NotifyOnly()
		{
			return false;
		}

        #endregion IObjectNotification Members

        #region Placeholder Library

        /// <summary>
        /// Accepts either "#placeholder:library" or a plain library name. Empty input is ignored,
        /// and the text is trimmed before parsing.
        /// </summary>
        public void TryToInsertPlaceholderOrLibrary(string stPlaceholderOrFixVersionLibrary, bool bSystemLibrary)
        {
            if (String.IsNullOrEmpty(stPlaceholderOrFixVersionLibrary))
            {
                return;
            }

            stPlaceholderOrFixVersionLibrary = stPlaceholderOrFixVersionLibrary.Trim();

            int projectHandle = _pouEditor.ProjectHandle;
            //walk up from the editor object to the application object
            Guid parentGuid = _pouEditor.ObjectGuid;
            // Walks parent GUIDs up until an application object is found. If none is found, the
            // loop ends with Guid.Empty, and that value is passed to the loader.
            while (parentGuid != Guid.Empty)
            {
                IMetaObjectStub objectPtr = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, parentGuid);
                if (typeof(IApplicationObject).IsAssignableFrom(objectPtr.ObjectType))
                {
                    break;
                }
                parentGuid = objectPtr.ParentObjectGuid;
            }
            
            try
            {
                //Placeholder notation #name := library
                if (stPlaceholderOrFixVersionLibrary.StartsWith("#"))
                {
                    // For "#P:L" the first colon splits the text: characters 1 up to the colon
                    // give the placeholder, the rest gives the library, and both are trimmed.
                    int iDelimiter = stPlaceholderOrFixVersionLibrary.IndexOf(':');
                    if (iDelimiter != -1)
                    {
                        string stPlaceholder = stPlaceholderOrFixVersionLibrary.Substring(1, iDelimiter-1).Trim();
                        string stLibrary = stPlaceholderOrFixVersionLibrary.Substring(iDelimiter + 1, stPlaceholderOrFixVersionLibrary.Length-iDelimiter-1).Trim();
                        APEnvironment.LibraryLoader.LoadPlaceholderLibrary(stPlaceholder, stLibrary, projectHandle, parentGuid, Guid.Empty, bSystemLibrary);
                    }
                }
                //just library name notation
                else
                {
                    APEnvironment.LibraryLoader.LoadLibrary(stPlaceholderOrFixVersionLibrary, projectHandle, parentGuid, bSystemLibrary);
                }
            }
            catch //do nothing if there is no such library which the selected text mentions
            {
                
            }

         }
            
        #endregion Placeholder Library

        #region GoTo

		public void GoTo()
		{
			INWLImplementationObject nwlImplementaionObject = GetImplementationObject(false);
			if (nwlImplementaionObject != null)
			{
				int networkCount = nwlImplementaionObject.NetworkList.Length;
				if (networkCount > 0)
				{
					// Labels are trimmed and mapped to 1-based network numbers, which are the
					// numbers the dialog works with.
					LDictionary<string, int> labels = new LDictionary<string, int>();
					for (int i = 0; i < networkCount; ++i)
					{
						INetwork network = nwlImplementaionObject.GetNetwork(i);
						if (!String.IsNullOrEmpty(network.Label))
						{
							labels.Add(network.Label.Trim(), i + 1);
						}
					}
					using (GoToDialog dialog = new GoToDialog(networkCount, labels))
					{
						if (dialog.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
						{
							String stTargetNetwork = dialog.TargetNetwork;
							int targetNetwork = -1;
							// A known label wins over a number. If the text is neither, TryParse
							// leaves 0, which the range check rejects.
							if (labels.TryGetValue(stTargetNetwork, out targetNetwork))
							{
							}
							else
							{
								Int32.TryParse(stTargetNetwork, out targetNetwork);
							}

							// Only 1..networkCount is accepted; with 5 networks, entering "3"
							// selects the network at index 2.
							if (targetNetwork <= networkCount && targetNetwork > 0)
							{
								Select(PositionHelper.CombinePosition(NWLElementPosition.Combine(((INWLItem)nwlImplementaionObject.GetNetwork(targetNetwork - 1)).Id, 0), 0), 0);
							}
						}
					}
				}
			}
		}

		#endregion GoTo

		#region Box Tree Handling
		/// <summary>
		/// Returns the tree to use in place of ibt, which may be ibt itself after in-place edits, a
		/// different subtree, or null. Operands and terminators are kept as they are, and unknown
		/// tree kinds give null.
		/// </summary>
		internal IBoxTree NormalizeBoxTree(IBoxTree ibt)
		{
			IBoxTree res;
			if(ibt is IBoxTreeOperand)
			{
				res = ibt;
			}
			else if (ibt is IBoxTreeTerminator)
			{
				res = ibt;
			}
			else if(ibt is IBoxTreeAssign)
			{
				IBoxTreeAssign boxTreeAssign = ibt as IBoxTreeAssign;
				IBoxTreeBox boxTreeBox = boxTreeAssign.RValue as IBoxTreeBox;
				// An assignment from an AND/OR box with no inputs becomes an assignment of a TRUE
				// operand of the default boolean type.
				if(boxTreeBox != null && (boxTreeBox.BoxType.ToUpperInvariant().Trim() == "AND" || boxTreeBox.BoxType.ToUpperInvariant().Trim() == "OR") && boxTreeBox.InputItemList.Length == 0)
				{
					IBoxTreeOperand op = GetBoxTreeOperand();
					op.Operand.OperandExpr = "TRUE";
					op.Operand.Type = Ad.DefaultBooleanType;
					boxTreeAssign.RValue = op;
				}
				else
				{
					IBoxTree nb = NormalizeBoxTree(boxTreeAssign.RValue);
					// A box whose normalization yields null is also replaced by TRUE, so the
					// assignment never takes an empty box as its value.
					if(nb == null && boxTreeAssign.RValue is IBoxTreeBox)
					{
						IBoxTreeOperand trueOp = GetBoxTreeOperand();
						trueOp.Operand.OperandExpr = "TRUE";
						trueOp.Operand.Type = Ad.DefaultBooleanType;
						nb = trueOp;
					}
					if(nb != boxTreeAssign.RValue)
					{
						boxTreeAssign.RValue = nb;
					}
				}
				res = boxTreeAssign;				
			}
			else if(ibt is IBoxTreeBox)
			{
				IBoxTreeBox boxTreeBox = ibt as IBoxTreeBox;
				IBoxTree[] trees = boxTreeBox.InputItemList;

				// if the box is an ordinary box (feedback or controlled or no assignment expressions are allowed)
				// when it contains an or/and box, this must not be removed
				bool skipMode = ibt is IBoxTreeBox4 && ((IBoxTreeBox4)ibt).Ordinary;
				
				if (Common.GetEnByPropertyOrParam(boxTreeBox))
					skipMode = true;
				
				for(int i = 0; i < trees.Length; i++)
				{										
					IBoxTree newBranch = NormalizeBoxTree(trees[i]);					
					// A null result from a child box is not written back; such empty AND/OR
					// children are removed or replaced further down.
					if(trees[i] != newBranch && !(newBranch == null && trees[i] is IBoxTreeBox))
					{
                        boxTreeBox.SetInputTree(i, newBranch);
						//copy the flags, if the new input branch has also only one BOOL input (box tree of the branch)
						if(trees[i] is IBoxTreeBox6 && ((IBoxTreeBox6)trees[i]).InputFlags.Length == 1)
						{                            
							// The child's single input flag moves to the slot the child occupied,
							// so a flag such as a negation survives the child's removal.
							CopyFlags(((IBoxTreeBox6)boxTreeBox).InputFlags[i], ((IBoxTreeBox6)trees[i]).InputFlags[0]);
						}
					}
				}
				
                //remove inputs consisting of an or/and operator without inputs
				String upperBoxType = boxTreeBox.BoxType.ToUpperInvariant().Trim();
                if (upperBoxType == "AND" || upperBoxType == "OR")
                {
	                // The instance expression is cleared on every AND/OR box, so it is treated as
	                // an operator and not as an instance.
	                boxTreeBox.Instance.OperandExpr = null;
                    // Empty inputs are removed back to front so that removing one input does not
                    // shift the indices still to be visited.
                    for (int i = trees.Length -1; i >= 0; i--)
                    {
						IBoxTreeOperand op = trees[i] as IBoxTreeOperand;
						if(op == null)
						{	                            
							IBoxTreeBox bb = trees[i] as IBoxTreeBox;
							if(bb != null &&  (bb.BoxType.ToUpperInvariant().Trim() == "AND" || bb.BoxType.ToUpperInvariant().Trim() == "OR") && bb.InputItemList.Length == 0)
							{
								boxTreeBox.RemoveInputItem(i);
							}
                        }
                    }
					
					//if the inputs of an or/and box includes other or/and boxes as operands
					//these will be removed (compress mode) and their operands will be moved to
					//the original or/and box.
					trees = boxTreeBox.InputItemList;
					// Working from the end keeps the lower indices valid while a merged child's
					// inputs are spliced in at its position. For example, OR(a, OR(b, c)) becomes
					// OR(a, b, c), with the input flags copied along.
					for(int i = trees.Length - 1; i >= 0; --i)
					{
						IBoxTreeBox ibtb = trees[i] as IBoxTreeBox;
						if(ibtb != null && ibtb.BoxType.ToUpperInvariant().Trim() == boxTreeBox.BoxType.ToUpperInvariant().Trim() && !skipMode && !Common.GetEnByPropertyOrParam(ibtb))
						{
							bool ordinary = ibtb is IBoxTreeBox4 && ((IBoxTreeBox4)ibtb).Ordinary;
							if(!ordinary)
							{
								boxTreeBox.RemoveInputItem(i);
								
								IBoxTree[] subTrees = ibtb.InputItemList;
								for(int j = 0; j < subTrees.Length; j++)
								{
									boxTreeBox.InsertInputItem(i + j, subTrees[j]);
									if(boxTreeBox is IBoxTreeBox6 && ibtb is IBoxTreeBox6)
									{										
										CopyFlags(((IBoxTreeBox6)boxTreeBox).InputFlags[i + j],((IBoxTreeBox6)ibtb).InputFlags[j]);
									}
								}
							}
						}
                    }
                    
                    //if the or/and box remains with only one operand
                    //remove the box/tree since it has no functionality
					if(trees.Length  == 1)
					{
						res = trees[0];
					}
                    //or/and box without inputs is removed
                    else if(trees.Length == 0)
					{						
                        // A null result tells a parallel parent to drop this branch. Box and
                        // assignment parents replace or remove the empty box themselves.
                        res = null;
					}
                    // the split point was used in or/and boxes without any further labeled connectiveness
                    //again remove box/tree
                    else if(trees.Length == 2 && trees[0] is IBoxTreeTerminator && trees[1] is IBoxTreeOperand)
                    {
                        res = trees[1];
                    }
                    else
                    {
                        res = boxTreeBox;
                    }

                }
                else //for BoxTreeBox, not BoxTreeAssign and not OR/AND-Boxes
                {
                    //remove empty OR/ND-boxes fromt tree and replace it by TRUE-operand
					trees = boxTreeBox.InputItemList;
					// In other boxes an empty AND/OR input is replaced in place by a TRUE operand,
					// so the input count and positions stay the same.
					for(int i = trees.Length - 1; i >= 0; --i)
					{
						IBoxTreeBox ibtb = trees[i] as IBoxTreeBox;
						if(ibtb != null && (ibtb.BoxType.ToUpperInvariant().Trim() == "AND" || ibtb.BoxType.ToUpperInvariant().Trim() == "OR") && ibtb.InputItemList.Length == 0)
						{							
							boxTreeBox.RemoveInputItem(i);
							IBoxTreeOperand op = GetBoxTreeOperand();
							op.Operand.OperandExpr = "TRUE";
							op.Operand.Type = Ad.DefaultBooleanType;							
							boxTreeBox.InsertInputItem(i,op);										
						}							

                    }                    
                    res = boxTreeBox;
                }
			}
			else if(ibt is IBoxTreeDemux)
			{
				IBoxTreeDemux ibtd = ibt as IBoxTreeDemux;
				if(ibtd.Input != null)
				{
					// Only the demux input is normalized; the demux itself is kept.
					IBoxTree ibt1 = NormalizeBoxTree(ibtd.Input);
					ibtd.SetInputTree(0,ibt1);
				}
				res = ibt;
            }
			else if(ibt is IBoxTreeParallel)
			{
				IBoxTreeParallel ibtp = ibt as IBoxTreeParallel;
                // Branches are visited back to front so that removing a branch that normalizes to
                // null leaves the indices still to be visited unchanged.
                for (int i = ibtp.Trees.Length - 1; i >= 0; --i )
                {
                    IBoxTree parallelParallel = ibtp.GetTree(i);
					IBoxTree newParallelParallel = NormalizeBoxTree(parallelParallel);
					if(newParallelParallel == null)
					{
						ibtp.Remove(i);
					}
					else if(newParallelParallel != parallelParallel)
					{
						ibtp.Set(i, newParallelParallel);
					}
                }
				IBoxTree input = ibtp.Input;
				IBoxTree newInput;
				// A terminator input counts as no input and is set to null.
				if(input is IBoxTreeTerminator)
					newInput = null;
				else
					newInput = NormalizeBoxTree(ibtp.Input);

				if(input != newInput)
				{
					ibtp.SetInputTree(0, newInput);
				}

								
				//change (true) -> (x) -> ( ( x1 ) (x2) ) into ( (true) -> ( x1 ) ( (true) -> (x2) )

				for(int i = 0; i < ibtp.Trees.Length; i++)
				{
					IBoxTree secPara = ibtp.GetTree(i);
					if(secPara is IBoxTreeParallel)
					{
						IBoxTreeParallel inp1tp = secPara as IBoxTreeParallel;
						if(inp1tp.Input == null || inp1tp.Input is IBoxTreeTerminator)
						{                            
							// A nested parallel without a real input is merged into this one: its
							// first branch takes its slot and the others are inserted after it.
							// For example, [A, P(x1, x2), B] becomes [A, x1, x2, B], and i += j -
							// 1 skips past x2.
							ibtp.Set(i, inp1tp.Trees[0]);
							
							//process more than one parallels, unlikely..., but who knows
							int j;
							for(j = 1; j < inp1tp.Trees.Length; j++)
							{
								IBoxTree secSecPara = inp1tp.Trees[j];
								if(i + j < ibtp.Trees.Length)
								{
									ibtp.Insert(i + j, secSecPara);
								}
								else
								{
									ibtp.Append(secSecPara);
								}
                            }
							i += j - 1;
						}
					}
                }
                INWLTypeProvider it = APEnvironment.CreateTypeProvider();
				bool matchAND = true;
				for(int i = 0; i < ibtp.Trees.Length; i++)
				{
					IBoxTree toBoolTest = ibtp.GetTree(i);
					// Every branch must pass the pure-ladder test for the parallel to be
					// rewritten. With no branches the flag stays true and an OR box without inputs
					// is built.
					matchAND &= it.IsPureLadder(toBoolTest, _dmView, TypeHandlingMode.UseValueType, false, null);
				}
				
				if(matchAND) //in the case of check Or operator
				{
					IBoxTreeBox orOper = APEnvironment.CreateBoxTreeBox();
					orOper.BoxType = "OR";
					orOper.CallType = Operator.Or;
					orOper.Instance.OperandExpr = null;
					for(int i = 0; i < ibtp.Trees.Length;++i)
					{
						orOper.AppendInputItem(ibtp.GetTree(i));
					}
					// With an input, the result is AND(input, OR(branches)); without one, it is
					// the OR box alone.
					if(ibtp.Input != null)
					{
						IBoxTreeBox andOper = APEnvironment.CreateBoxTreeBox();
						andOper.BoxType = "AND";
						andOper.CallType = Operator.And;
						andOper.Instance.OperandExpr = null;
						andOper.AppendInputItem(ibtp.Input);
						andOper.AppendInputItem(orOper);
						res = andOper;
					}
					else
					{
						res = orOper;
						
					}
				}
				else
				{
					res = ibt;
				}
				
			}
			else
			{
				res = null;
			}
			return res;
		}
		#endregion Box Tree Handling
    }
}
