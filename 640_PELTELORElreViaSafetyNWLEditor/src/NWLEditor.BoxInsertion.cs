namespace PELTELOR.ElreVia.SafetyNWLEditor
{
	#region using
	using System;
	using System.Collections.Generic;
	using System.Drawing.Design;
	using System.Drawing.Printing;
	using System.IO.Ports;
	using System.ComponentModel.Design;
	using System.Security.Cryptography;
	using System.Security.Cryptography.X509Certificates;
	using System.Security.Cryptography.Xml;
	using System.Windows.Forms;
	using System.Linq;

	using PELTELOR.ElreVia.Bookmarks;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Application;
	using PELTELOR.ElreVia.Core.Commands;
	using PELTELOR.ElreVia.Core.Compiler;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Core.Messages;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.ImplementationObject;
	using PELTELOR.ElreVia.Core.OnlineHelp;
	using PELTELOR.ElreVia.Core.Options;
	using PELTELOR.ElreVia.Core.Printing;
	using PELTELOR.ElreVia.Core.Undo;
	using PELTELOR.ElreVia.Core.Views;
	using PELTELOR.ElreVia.Controls;
	using PELTELOR.ElreVia.Online;
	using PELTELOR.ElreVia.OnlineUI;
	using PELTELOR.ElreVia.ToolBox;
	using PELTELOR.ElreVia.Core.InputAssistant;
	using PELTELOR.ElreVia.POUImage;
	using PELTELOR.ElreVia.Safety;
	using PELTELOR.ElreVia.Safety.NWLObject;

	using PELTELOR.ElreVia.DeviceObject;

	using Utilities = global::PELTELOR.ElreVia.Utilities;
	#endregion

	public partial class NWLEditor {

		/// <summary>
		/// Inserts ibtbToInsert at the selection and returns its Id. When the focused box is
		/// replaced, the inserted box takes over that box's Id. In graphic mode, all edits to the
		/// network are recorded through a single ReplaceNetworkAction. In instruction list mode,
		/// call lines are inserted instead and the box tree itself is not placed.
		/// </summary>
		internal long InsertBox(NWLCurrentSelection nwlcursel, IBoxTreeBox ibtbToInsert, Pos position, int iDefaultInput, bool bInsertEnEnoCommand, bool bDragDropOperation, bool bUnknownBox, bool bUpdateParamsCommand=false) {
			if (this._dmView != NWLDisplayMode.IL) {
				//	list to collect indices of obsolete, empty tree roots
				Utilities.LList<int> collEmptyTreeIndices;

				//	condition to rebuild complete network (insert at position 0 into empty network)
				bool bNoInputNoOutputParams = ibtbToInsert.InputParams.Names.Length == 0 && ibtbToInsert.InputItemList.Length == 0;
				bool bOutputNotExisting = ibtbToInsert.OutputParams.Names.Length == 0;
				// The operand of the inserted box is marked as an instance before anything else
				// uses it.
				if (ibtbToInsert.Instance != null && ibtbToInsert.Instance is IOperand4 && !(ibtbToInsert.Instance as IOperand4).IsInstance) {
					(ibtbToInsert.Instance as IOperand4).IsInstance = true;
				}

				// -1 selects the first input as the default.
				if (iDefaultInput == -1) {
					iDefaultInput = 0;
				}

				IBoxTreeBox currentFBTree = nwlcursel.WorkObject as IBoxTreeBox;

				if (bNoInputNoOutputParams && bOutputNotExisting) {
					// The insert rebuilds the network, e.g. insert a function without evaluable signature!
					if (ibtbToInsert.Instance != null && ibtbToInsert.Instance.OperandExpr == "???" && currentFBTree != null && currentFBTree.Instance != null && currentFBTree.Instance.OperandExpr != null && currentFBTree.Instance.OperandExpr.Trim().Length > 0)
						ibtbToInsert.Instance.OperandExpr = currentFBTree.Instance.OperandExpr;

					// Always removes index 0 until the network is empty; the box then becomes the
					// only item.
					while (nwlcursel.CurrentNetwork.NetworkItemCount > 0)
						nwlcursel.CurrentNetwork.RemoveNetworkItem(0);

					AutoPrepareInstance(ibtbToInsert);
					// A negative item index is clamped to 0.
					nwlcursel.CurrentNetwork.InsertTree(nwlcursel.IndexNetworkItem < 0 ? 0 : nwlcursel.IndexNetworkItem, ibtbToInsert);
					PerformAction(new ReplaceNetworkAction(this, nwlcursel.IndexCurrentNetwork, nwlcursel.CurrentNetwork));
					return ibtbToInsert.Id;
				}

				//	condition to insert replacement item at specified network position
				bool bWOReplaceCurrentAndEnONotLeave = false;
				//	set if the main output of the replaced box does not exist in the inserted box
				bool bMainOutputLost = false;
				if (currentFBTree != null) {
					if (nwlcursel.TypeOfFocusedElement == (long)FocusedElementMask.ParameterValue || nwlcursel.TypeOfFocusedElement == (long)FocusedElementMask.ParameterName || nwlcursel.TypeOfFocusedElement == (long)FocusedElementMask.ParameterTypeText) {
						bWOReplaceCurrentAndEnONotLeave = false;
					} else {
						bWOReplaceCurrentAndEnONotLeave = true;
					}
				}

				// the current box is only replaced if the rung side connection (cut) is focused
				if (currentFBTree != null && nwlcursel.TypeOfFocusedElement != (long)FocusedElementMask.RungSideConnectionCut && nwlcursel.TypeOfFocusedElement != 0L) {
					currentFBTree = null;
				}

				// the current box to change
				IBoxTree georgeTree = null;
				// georgeTree stays null when nothing is selected and the network is empty.
				if (nwlcursel.WorkObject != null || nwlcursel.CurrentNetwork.NetworkItemCount != 0) {
					georgeTree = nwlcursel.CurrentNetwork.GetTree(nwlcursel.IndexNetworkItem);
				}

				if (nwlcursel.WorkObject == null || nwlcursel.TypeOfFocusedElement == (long)FocusedElementMask.PointOnRung) {
					//	target position < 0...(iLength + 1), iLength == 0
					if (nwlcursel.CurrentNetwork.NetworkItemCount == 0) {
						nwlcursel.CurrentNetwork.AppendTree(ibtbToInsert);
					} else {
						if (nwlcursel.TypeOfFocusedElement == (long)FocusedElementMask.PointOnRung) {
							if (ibtbToInsert.InputItemList.Length != 0)
								Common.ReplaceBoxInput(ibtbToInsert, 0, georgeTree);
							nwlcursel.CurrentNetwork.SetTree(nwlcursel.IndexNetworkItem, ibtbToInsert);
						} else {
							if (ibtbToInsert.InputItemList.Length != 0)
								Common.ReplaceBoxInput(ibtbToInsert, iDefaultInput, georgeTree);
							nwlcursel.CurrentNetwork.SetTree(nwlcursel.IndexNetworkItem, ibtbToInsert);
						}
					}
				} else {
					// Field replacement, and we need to save all inputs from the pasted field
					if (currentFBTree != null) {
						if ((ibtbToInsert.Instance != null && ibtbToInsert.Instance.OperandExpr == "???" && currentFBTree.Instance != null && currentFBTree.Instance.OperandExpr != null && currentFBTree.Instance.OperandExpr.Trim().Length > 0)) {
							ibtbToInsert.Instance.OperandExpr = currentFBTree.Instance.OperandExpr;
						}

						// The replacement inherits the Id and flags of the replaced box, so
						// anything referring to that Id keeps pointing at this position.
						ibtbToInsert.Id = currentFBTree.Id;
						CopyFlags(ibtbToInsert.Flags, currentFBTree.Flags);

						IBoxTreeBox6 currentFBEx6Tree = currentFBTree as IBoxTreeBox6;
						IBoxTreeBox6 insertFBEx6Tree = ibtbToInsert as IBoxTreeBox6;

						int insertedInputItemListLength = ibtbToInsert.InputItemList.Length;
						int currentInputItemListLength = currentFBTree.InputItemList.Length;

						string[] insertedInputParamsNames = ibtbToInsert.InputParams.Names;
						string[] currentInputParamsNames = currentFBTree.InputParams.Names;

						string[] insertedOutputParamsNames = ibtbToInsert.OutputParams.Names;
						string[] currentOutputParamsNames = currentFBTree.OutputParams.Names;
						//	condition that inserted box has no outputs, then remove all box outputs
						if (insertedOutputParamsNames.Length == 0) {
							while (ibtbToInsert.Outputs.List.Length != 0)
								ibtbToInsert.Outputs.RemoveOutputItem(0);
						}

						//	input and output tree are unchanged
						bool bExtensible = _adapter.ContainsExtensibleInputs(ibtbToInsert);
						// Pins are matched by name only when both boxes have the same type (case
						// and surrounding spaces ignored), the box is known, the call type is one
						// of those listed and there are no extensible inputs. In every other case,
						// connections are copied by position in the else branch.
						if (currentFBTree.BoxType.ToUpperInvariant().Trim() == ibtbToInsert.BoxType.ToUpperInvariant().Trim() &&
							bUnknownBox == false &&
							insertedInputParamsNames != null && currentInputParamsNames != null &&
							(currentFBTree.CallType == Operator.FB || currentFBTree.CallType == Operator.FC || currentFBTree.CallType == Operator.Box || currentFBTree.CallType == Operator.vBox || currentFBTree.CallType == Operator.jmpC) && !bExtensible) {
							//	complex problem:	input params are sorted in numerical order (0, 1, 2, ...)
							//						for variable input pins (EN, IN1, IN2, ...) it is not guaranteed that
							//						input index 0 = EN, index 1 = IN1, index 2 = IN2
							//						here we have to consider explicitly the name of the input param

							//	iterate through all input params of the inserted box
							for (int iRepl = 0; iRepl < System.Math.Max(currentInputParamsNames.Length, insertedInputParamsNames.Length); iRepl++) {
								// Indices beyond the inserted box's pin names come only from the
								// old box and are skipped.
								if (iRepl < insertedInputParamsNames.Length) {
									string pinName = insertedInputParamsNames[iRepl];
									//	check the current saved box connections to input pins
									for (int iInIndex = 0; iInIndex < currentInputItemListLength; iInIndex++) {
										//	if we found the right match for this saved input connection, so set it up and remove the other extra
										if (iInIndex < currentInputParamsNames.Length && pinName == currentInputParamsNames[iInIndex]) {
											//	insert the right connection
											ibtbToInsert.InsertInputItem(iRepl, currentFBTree.InputItemList[iInIndex]);
											//	check for input flags
											if (currentFBEx6Tree != null && insertFBEx6Tree != null) {
												// The input flags are copied from the old pin index
												// to the new one, so flags follow the pin name
												// rather than the position.
												insertFBEx6Tree.SetInputFlag(iRepl, currentFBEx6Tree.InputFlags[iInIndex]);
											}

											//	remove the old one
											ibtbToInsert.RemoveInputItem(iRepl + 1);
											break;
										}
									}
								}
							}

							//	iterate through all outputs of the inserted box
							for (int iRepl = 0; iRepl < ibtbToInsert.Outputs.List.Length; iRepl++) {
								string pinName = insertedOutputParamsNames[iRepl];
								//	check the current saved box connections to output pins
								for (int iOutIndex = 0; iOutIndex < currentOutputParamsNames.Length; iOutIndex++) {
									//	old box does not have outputs
									if (currentFBTree.Outputs.List.Length == 0) {
										continue;
									}

									//	if we found the right match for this saved output connection, so set it up and remove the other extra
									if (pinName == currentOutputParamsNames[iOutIndex]) {
										//	the old box output is NULL for current index
										if ((object)currentFBTree.Outputs.List[iOutIndex] == null) {
											//	and another current output isn't NULL, so we should reorganize
											for (int i = 0; i < ibtbToInsert.Outputs.List.Length; i++) {
												// Every other empty output of the inserted box gets
												// a fresh operand before the saved output is placed
												// at iRepl.
												if (((object)ibtbToInsert.Outputs.List[i] == null) && !(i == iRepl)) {
													//	insert a new operand
													IOperand operandToInsert = GetOperand();
													ibtbToInsert.Outputs.InsertOutputItem(i, operandToInsert);
													ibtbToInsert.Outputs.RemoveOutputItem(i + 1);
												}
											}
										}

										ibtbToInsert.Outputs.InsertOutputItem(iRepl, currentFBTree.Outputs.List[iOutIndex]);
										// Insert then remove, so the output at iRepl is replaced
										// and the output count stays the same.
										ibtbToInsert.Outputs.RemoveOutputItem(iRepl + 1);
										break;
									}
								}
							}

							//	special FB with ENO
							if (Common.GetEnoByPropertyOrParam(ibtbToInsert)) {
								// remove the main output and insert ENO at first position
								int? iMOIndexIns = Common.GetBoxMainOutputIndex(ibtbToInsert);
								// With ENO, a main output that is not already first is removed,
								// and an empty slot is put at index 0 instead.
								if (iMOIndexIns.HasValue && iMOIndexIns != 0) {
									ibtbToInsert.Outputs.RemoveOutputItem(iMOIndexIns.Value);
									ibtbToInsert.Outputs.InsertOutputItem(0, null);
								}
							}

							int? iMainOutputIndex = Common.GetBoxMainOutputIndex(currentFBTree);
							if (iMainOutputIndex.HasValue && iMainOutputIndex.Value < currentOutputParamsNames.Length) {
								string sMainOutputName = currentOutputParamsNames[iMainOutputIndex.Value];
								bool bFound = false;
								foreach (string sNewOutputParamName in insertedOutputParamsNames) {
									if (sNewOutputParamName == sMainOutputName) {
										bFound = true;
										break;
									}
								}

								// This becomes true when the inserted box has no output with the
								// name of the old main output. The network item is then replaced
								// as a whole further down.
								bMainOutputLost = !bFound;
							}
						} else {
							//	input and output tree are changed
							//	copy all input connections of currentFBTree, append inputs if currentFBTree has more
							for (int i = 0; i < currentFBTree.InputItemList.Length; i++) {
								if (i < insertedInputItemListLength) {
									Common.ReplaceBoxInput(ibtbToInsert, i, currentFBTree.InputItemList[i]);
									if (currentFBEx6Tree != null && insertFBEx6Tree != null) {
										insertFBEx6Tree.SetInputFlag(i, currentFBEx6Tree.InputFlags[i]);
									}
								} else if (((object)ibtbToInsert is IBoxTreeBox2) && (i < ((IBoxTreeBox2)ibtbToInsert).MaxInputPinCount)) {
									ibtbToInsert.AppendInputItem(currentFBTree.InputItemList[i]);
									if (currentFBEx6Tree != null && insertFBEx6Tree != null) {
										insertFBEx6Tree.SetInputFlag(i, currentFBEx6Tree.InputFlags[i]);
									}
								}
							}

							//	set box outputs: save old outputs of ibtb
							IOperand[] initialOutputs = currentFBTree.Outputs.List;
							int ibtbEffectiveOutputsCount = ibtbToInsert.Outputs.List.Length;

							//	assign outputs of initial FB to new FB
							for (int i = 0; i < initialOutputs.Length; i++) {
								//	remove old output
								if (i < ibtbEffectiveOutputsCount) {
									// Together with the insert below, this replaces output i in
									// place. Old outputs past the new box's count are appended
									// instead.
									ibtbToInsert.Outputs.RemoveOutputItem(i);
								}

								IOperand localIBTOutput = initialOutputs[i];

								//	if the initial output is empty and the new box already has an empty output, assign an operand
								if ((object)localIBTOutput == null && ibtbToInsert.Outputs.List.Any(p => (object)p == null)) {
									localIBTOutput = GetOperand();
								}

								if (i < ibtbEffectiveOutputsCount) {
									ibtbToInsert.Outputs.InsertOutputItem(i, localIBTOutput);
								} else {
									ibtbToInsert.Outputs.AppendOutputItem(localIBTOutput);
								}
							}

							//	remove unnecessary additional outputs
							int insertedInputParamsNamesLength = ibtbToInsert.OutputParams.Names.Length;
							int insertedInputsLength = ibtbToInsert.Outputs.List.Length;

							// The loop runs downwards so the indices still to be removed stay
							// valid. For example, 5 outputs with 3 output names remove index 4 and
							// then index 3.
							for (int i = insertedInputsLength - 1; i >= insertedInputParamsNamesLength; i--) {
								ibtbToInsert.Outputs.RemoveOutputItem(i);
							}

							//	set inputs: check the number of input pins and append box trees if necessary
							int insertedInputParamsLength = ibtbToInsert.InputParams.Names.Length;
							int actualInputsCount = ibtbToInsert.InputItemList.Length;

							// Missing inputs are padded with operands up to the number of input
							// names. For example, 2 connected inputs and 4 names append 2
							// operands.
							for (int i = actualInputsCount; i < insertedInputParamsLength; i++) {
								ibtbToInsert.AppendInputItem(GetBoxTreeOperand());
							}
						}
					}

					// These are recomputed after the connections were carried over, because
					// copying inputs and trimming outputs can change both conditions.
					if (ibtbToInsert.InputParams.Names.Length == 0 && ibtbToInsert.InputItemList.Length == 0) {
						bNoInputNoOutputParams = true;
					}
					if (ibtbToInsert.OutputParams.Names.Length == 0) {
						bOutputNotExisting = true;
					}

					//	collect indices of obsolete, empty trees
					collEmptyTreeIndices = new Utilities.LList<int>();

					// ProcessNetworkCut fills collEmptyTreeIndices; those items are removed only
					// at the end, after all SetTree calls on IndexNetworkItem.
					ProcessNetworkCut(nwlcursel, ibtbToInsert, collEmptyTreeIndices, bMainOutputLost);

					//	left side
					if (nwlcursel.InParallelBranch) {
						//	condition for this special case: user pressed left side (position == Pos.Left where pos is direction or parameter)
						//	of a first parallel element (nwlcursel.IndexInParent == 0)
						//	workobject is terminator or operand
						if ((nwlcursel.Parent is IBoxTreeBox && nwlcursel.IndexInParent == 0 && (nwlcursel.WorkObject is IBoxTreeTerminator) || (nwlcursel.WorkObject is IBoxTreeOperand && position == Pos.Left))) {
							// On the left side of the first parallel element, input 0 of the
							// inserted box is set to a terminator.
							ibtbToInsert.SetInputTree(0, APEnvironment.CreateBoxTreeTerminator());
						}
					}

					//	function "box == operand" and focused underline
					if (nwlcursel.WorkObject is IBoxTreeAssign) {
						IBoxTreeAssign iboAssign = nwlcursel.WorkObject as IBoxTreeAssign;
						if (nwlcursel.Parent is IBoxTreeBox) {
							//	parent is a box with at least 2 inputs
							//	so we insert the inserted comparison at work object position + 1 (this inserts relation == from right side)
							IBoxTreeBox insertedBox = (nwlcursel.Parent as IBoxTreeBox);
							IBoxTree operandPos = insertedBox.InputItemList[nwlcursel.IndexInParent];
							insertedBox.SetInputTree(nwlcursel.IndexInParent, ibtbToInsert);
							if (ibtbToInsert.InputItemList.Length != 0) {
								ibtbToInsert.SetInputTree(0, operandPos);
							}
						} else if (nwlcursel.Parent is IBoxTreeAssign) {
							IBoxTreeAssign parentAssign = nwlcursel.Parent as IBoxTreeAssign;
							if (ibtbToInsert.InputItemList.Length != 0) {
								ibtbToInsert.SetInputTree(0, iboAssign);
								parentAssign.SetInputTree(0, ibtbToInsert);
							}
						} else {
							ibtbToInsert.InsertInputItem(iDefaultInput, iboAssign.RValue);
							// The old right-hand value is inserted at the default input, and the
							// placeholder that was pushed behind it is removed when one exists.
							if (ibtbToInsert.InputItemList.Length > 1 + iDefaultInput) {
								ibtbToInsert.RemoveInputItem(iDefaultInput + 1);
							}

							iboAssign.RValue = ibtbToInsert;
						}
					}
					//	function box == box
					else if (nwlcursel.WorkObject is IBoxTreeBox && nwlcursel.Parent is IBoxTreeDemux && !bWOReplaceCurrentAndEnONotLeave) {
						IBoxTreeBox MergingTree = nwlcursel.WorkObject as IBoxTreeBox;
						IBoxTreeDemux ParentTree = nwlcursel.Parent as IBoxTreeDemux;

						if (ibtbToInsert.InputItemList.Length > 1) {
							if (ibtbToInsert is IBoxTreeBox8) {
								int connIndex = -1, mainIndex;
								Common.GetIndicesToConnect(ibtbToInsert, null, this.ProjectHandle, this.ObjectGuid,
								                           (INWLImplementationObject)GetImplementationObject(false), out connIndex, out mainIndex);

								Common.ReplaceBoxInput(ibtbToInsert, connIndex, MergingTree);
							} else {
								Common.ReplaceBoxInput(ibtbToInsert, 0, MergingTree);
							}
						}
						ParentTree.SetInputTree(nwlcursel.IndexInParent, ibtbToInsert);

						// box == demux and insert behind box
					} else if (nwlcursel.WorkObject is IBoxTreeDemux && nwlcursel.Parent is IBoxTreeAssign) {
						IBoxTreeDemux CompleteTree = nwlcursel.WorkObject as IBoxTreeDemux;
						IBoxTreeAssign ParentTree = nwlcursel.Parent as IBoxTreeAssign;

						int iDummyIndex = -1;
						if (!bNoInputNoOutputParams) {
							if (ibtbToInsert is IBoxTreeBox8) {
								int connIndex = -1, mainIndex;
								Common.GetIndicesToConnect(ibtbToInsert, null, this.ProjectHandle, this.ObjectGuid,
								                           (INWLImplementationObject)GetImplementationObject(false), out connIndex, out mainIndex);

								Common.ReplaceBoxInput(ibtbToInsert, connIndex, CompleteTree);
							} else {
								ibtbToInsert.InsertInputItem(0, CompleteTree);
								// With the demux inserted at 0, the former first input moves to 1
								// and is removed if more than one input remains.
								iDummyIndex = 1;
							}
						}
						if (ibtbToInsert.InputItemList.Length > 1) {
							if (iDummyIndex >= 0)
								ibtbToInsert.RemoveInputItem(iDummyIndex);
						}
						ParentTree.RValue = ibtbToInsert;
					}

					// insert behind the contact, e.g. contact EN and insert relation + operand
					else if (nwlcursel.WorkObject is IBoxTreeDemux && nwlcursel.Parent is IBoxTreeBox && !bWOReplaceCurrentAndEnONotLeave) {
						IBoxTreeDemux ibtd = nwlcursel.WorkObject as IBoxTreeDemux;
						if (ibtbToInsert.InputItemList.Length != 0) {
							IBoxTreeBox ibtParent = nwlcursel.Parent as IBoxTreeBox;
							if (ibtbToInsert is IBoxTreeBox8) {
								int connIndex = -1, mainIndex;
								Common.GetIndicesToConnect(ibtbToInsert, null, this.ProjectHandle, this.ObjectGuid,
								                           (INWLImplementationObject)GetImplementationObject(false), out connIndex, out mainIndex);

								Common.ReplaceBoxInput(ibtbToInsert, connIndex, ibtd);
							} else {
								Common.ReplaceBoxInput(ibtbToInsert, 0, ibtd);
							}
							ibtParent.SetInputTree(nwlcursel.IndexInParent, ibtbToInsert);

						} else {
							// Find the next outer parallel element and set the inserted box there.

							BranchParentFinder finder = new BranchParentFinder();

							// Without inputs, the box cannot take the contact, so it is set into
							// the enclosing parallel element instead.
							georgeTree.Visit(finder);
							IBoxTree branch = finder.Parent;

							if (branch != null) {
								branch.SetInputTree(finder.IndexInParent, ibtbToInsert);
							}
						}
					}

					//	the main output of the replaced box is lost: replace the complete tree
					else if (bMainOutputLost) {
						// The item is removed and re-inserted at the same index, replacing the
						// whole tree.
						nwlcursel.CurrentNetwork.RemoveNetworkItem(nwlcursel.IndexNetworkItem);
						nwlcursel.CurrentNetwork.InsertTree(nwlcursel.IndexNetworkItem, ibtbToInsert);
					}

					//	demux as work object: connect it to the inserted box
					else if (nwlcursel.WorkObject is IBoxTreeDemux) {
						IBoxTreeDemux ibtd = nwlcursel.WorkObject as IBoxTreeDemux;
						if (ibtbToInsert.InputItemList.Length != 0) {
							if (ibtbToInsert is IBoxTreeBox8) {
								int connIndex = -1, mainIndex;
								Common.GetIndicesToConnect(ibtbToInsert, null, this.ProjectHandle, this.ObjectGuid,
								                           (INWLImplementationObject)GetImplementationObject(false), out connIndex, out mainIndex);

								Common.ReplaceBoxInput(ibtbToInsert, connIndex, ibtd);
							} else {
								Common.ReplaceBoxInput(ibtbToInsert, 0, ibtd);
							}

							if (nwlcursel.Parent == null) {
								nwlcursel.CurrentNetwork.SetTree(nwlcursel.IndexNetworkItem, ibtbToInsert);
							} else if (nwlcursel.Parent is IBoxTreeDemux) {
								IBoxTreeDemux demuxParent = nwlcursel.Parent as IBoxTreeDemux;
								demuxParent.SetInputTree(0, ibtbToInsert);
							}
						} else {
							if (nwlcursel.Parent == null) {
								nwlcursel.CurrentNetwork.SetTree(nwlcursel.IndexNetworkItem, ibtbToInsert);
							} else {
								nwlcursel.Parent.SetInputTree(nwlcursel.IndexInParent, ibtbToInsert);
							}
						}
					}

					//	special case for conditional function, we have the next tree is terminating tree
					else if (nwlcursel.WorkObject is IBoxTreeTerminator) {
						//	terminating always at end of network
						if (nwlcursel.Parent != null) // rung is empty without parent- nothing to do (parent is null)
						{
							nwlcursel.Parent.SetInputTree(nwlcursel.IndexInParent, ibtbToInsert);
						}
					}

					//	function block in conditional input negation
					else if (nwlcursel.Parent is IBoxTreeDemux) {
						IBoxTreeDemux demuxParent = nwlcursel.Parent as IBoxTreeDemux;

						// if I insert a box into a negated contact with input...
						if (nwlcursel.WorkObject is IBoxTreeBox) {
							// replace input of current parent
							demuxParent.SetInputTree(0, ibtbToInsert);
						}
						//	operand of box
						else if (nwlcursel.WorkObject is IBoxTreeOperand) {
							IBoxTreeOperand iboOperand = nwlcursel.WorkObject as IBoxTreeOperand;
							ibtbToInsert.SetInputTree(0, iboOperand);
							demuxParent.SetInputTree(0, ibtbToInsert);
						}

						//	set the current element to the current demux
						nwlcursel.CurrentNetwork.SetTree(nwlcursel.IndexNetworkItem, demuxParent);
					} else if (nwlcursel.Parent == null) {
						if (nwlcursel.WorkObject != null) {
							//	box after box
							if (nwlcursel.WorkObject is IBoxTreeOperand && position == Pos.Left) {
								IBoxTreeBox ibtb = APEnvironment.CreateBoxTreeBox();
								// A NOP AND box joins the inserted box and the existing tree in
								// series, with the inserted box first, on the left.
								ibtb.BoxType = "AND";
								ibtb.CallType = Operator.NOP;
								ibtb.Instance.OperandExpr = null; // unset the instance, to avoid direct contact reactions...
								ibtb.AppendInputItem(ibtbToInsert);
								ibtb.AppendInputItem(georgeTree);
								nwlcursel.CurrentNetwork.SetTree(nwlcursel.IndexNetworkItem, ibtb);
							} else if (currentFBTree == null) {
								// when an instruction box is inserted at current position
								if (ibtbToInsert.InputItemList.Length != 0) {
									//	if we drag and drop something and not pressing the left arrow (currentTreeNotChanged),
									//	and the box is UPDATEPARAMETERS or a BOOL negation the contacts are switched in the way
									//	so the new operand is connected INSTEAD OF THE OLD ONE
									if (!bUpdateParamsCommand && ibtbToInsert.CallType == Operator.FC && georgeTree is IBoxTreeBox) {
										IBoxTreeBox ibtreboxGeorgeTree = georgeTree as IBoxTreeBox;
										AdaptBoxConnectionsByAttributeAndType(ibtreboxGeorgeTree, ibtbToInsert, true);
										nwlcursel.CurrentNetwork.SetTree(nwlcursel.IndexNetworkItem, ibtbToInsert);
									} else {
										Common.ReplaceBoxInput(ibtbToInsert, iDefaultInput, georgeTree);
										nwlcursel.CurrentNetwork.SetTree(nwlcursel.IndexNetworkItem, ibtbToInsert);
									}

								} else {
									//	be aware: this condition is true at the beginning of insertion into an empty nwl
									if (nwlcursel.Parent == null) {
										nwlcursel.CurrentNetwork.SetTree(nwlcursel.IndexNetworkItem, ibtbToInsert);
									} else {
										nwlcursel.Parent.SetInputTree(nwlcursel.IndexInParent, ibtbToInsert);
									}
								}
							} else {
								if (ibtbToInsert.InputItemList.Length != 0) {
									//	if we drag and drop something and not pressing the left arrow (currentTreeNotChanged),
									//	and the box is UPDATEPARAMETERS or a BOOL negation the contacts are switched in the way
									//	so the new operand is connected INSTEAD OF THE OLD ONE
									if (!bUpdateParamsCommand && ibtbToInsert.CallType == Operator.FC && georgeTree is IBoxTreeBox8 && (georgeTree as IBoxTreeBox8).MainInputIndex.HasValue) {
										IBoxTreeBox8 insertedGeorgeTree = georgeTree as IBoxTreeBox8;

										IBoxTree[] insertInputList = insertedGeorgeTree.InputItemList;
										IBoxTreeBox ibtMainInput = insertInputList[insertedGeorgeTree.MainInputIndex.Value] as IBoxTreeBox;
										if (ibtMainInput != null) {
											AdaptBoxConnectionsByAttributeAndType(ibtMainInput, ibtbToInsert, true);
											nwlcursel.CurrentNetwork.SetTree(nwlcursel.IndexNetworkItem, ibtbToInsert);
										} else {
											nwlcursel.CurrentNetwork.SetTree(nwlcursel.IndexNetworkItem, ibtbToInsert);
										}
									} else {
										nwlcursel.CurrentNetwork.SetTree(nwlcursel.IndexNetworkItem, ibtbToInsert);
									}
								} else {
									if (nwlcursel.Parent == null) {
										nwlcursel.CurrentNetwork.SetTree(nwlcursel.IndexNetworkItem, ibtbToInsert);
									} else {
										nwlcursel.Parent.SetInputTree(nwlcursel.IndexInParent, ibtbToInsert);
									}
								}
							}
						} else {
							nwlcursel.CurrentNetwork.RemoveNetworkItem(nwlcursel.IndexNetworkItem);

							// The item was removed first, so an index past the new count means the
							// box is appended at the end.
							if (nwlcursel.IndexNetworkItem > nwlcursel.CurrentNetwork.NetworkItemCount)
								nwlcursel.CurrentNetwork.AppendTree(ibtbToInsert);
							else
								nwlcursel.CurrentNetwork.InsertTree(nwlcursel.IndexNetworkItem, ibtbToInsert);
						}
					} else if (nwlcursel.Parent is IBoxTreeBox) {

						IBoxTreeBox iBTBParent = nwlcursel.Parent as IBoxTreeBox;
						if (
							nwlcursel.WorkObject is IBoxTreeOperand && nwlcursel.TypeOfFocusedElement == (long)FocusedElementMask.RungSideConnectionCut
							&& (object)currentFBTree == null
							&& iBTBParent.BoxType.ToUpperInvariant().Trim() == "AND") {
							// set up a new box, an AND compare with the existing box
							IBoxTreeBox newBox = APEnvironment.CreateBoxTreeBox();

							int positionOffset = 0;
							// Inserting on the right also moves the focused input into the new
							// AND. For example, with IndexInParent 1 and Right, inputs 0 and 1 are
							// moved.
							if (position == Pos.Right) {
								positionOffset = 1;
							}

							newBox.BoxType = "AND";
							newBox.CallType = Operator.NOP;
							newBox.Instance.OperandExpr = null; // unset the instance, to avoid direct contact reactions...
							IBoxTree[] insertInputList = iBTBParent.InputItemList;
							// insertInputList is a snapshot taken before any removal, while the
							// parent's own list shrinks. Because of that, index 0 is removed each
							// time, and the check below uses the snapshot length.
							for (int i = 0; i < nwlcursel.IndexInParent + positionOffset; i++) {
								// copy all inputs to the new box, which are listed before...
								newBox.AppendInputItem(insertInputList[i]);
								iBTBParent.RemoveInputItem(0);
							}

							// append the new box to the old box
							if (newBox.InputItemList.Length != 0) {
								ibtbToInsert.InsertInputItem(0, newBox);

								if (ibtbToInsert.InputItemList.Length > 1) {
									ibtbToInsert.RemoveInputItem(1);
								}
							}

							// If all inputs were moved, the box is appended; otherwise it goes in
							// front of the remaining inputs.
							if (nwlcursel.IndexInParent + positionOffset >= insertInputList.Length) {
								iBTBParent.AppendInputItem(ibtbToInsert);
							} else {
								iBTBParent.InsertInputItem(0, ibtbToInsert);
							}

								// The network item is only reset when normalisation returned a
								// different tree object.
								IBoxTree newBoxNormalized = NormalizeBoxTree(georgeTree);
								if (!Object.ReferenceEquals(newBoxNormalized, georgeTree)) {
									nwlcursel.CurrentNetwork.SetTree(nwlcursel.IndexNetworkItem, newBoxNormalized);
								}
						

						} else {
							if (position == Pos.Left && FocusedCell is NWLContactCell) {
								// insert as additional element
								if ((object)currentFBTree == null) {
									IBoxTreeBox newBox = APEnvironment.CreateBoxTreeBox();
									newBox.BoxType = "AND";
									newBox.CallType = Operator.NOP;
									newBox.Instance.OperandExpr = null; // unset the instance, to avoid direct contact reactions...
									newBox.AppendInputItem(ibtbToInsert);
									newBox.AppendInputItem(iBTBParent.InputItemList[nwlcursel.IndexInParent]);

									Common.ReplaceBoxInput(iBTBParent, nwlcursel.IndexInParent, newBox);
								}
							} else {
								if (!bUpdateParamsCommand && ibtbToInsert.CallType == Operator.FC && iBTBParent.InputItemList[nwlcursel.IndexInParent] is IBoxTreeBox && currentFBTree == null) {
									AdaptBoxConnectionsByAttributeAndType(iBTBParent.InputItemList[nwlcursel.IndexInParent] as IBoxTreeBox, ibtbToInsert, true);
									
									IBoxTreeBox helpBoxTree = iBTBParent;
									IBoxTreeBox ibtreboxGeorgeTree = iBTBParent.InputItemList[nwlcursel.IndexInParent] as IBoxTreeBox;
									// as we are switching the bool change box, if it has the dataflow attribute we have to reconnect wherever this box is connected to...
									if (helpBoxTree.CallType == Operator.FC && Common.SignatureContainsDataFlowAttribute(helpBoxTree, this.ProjectHandle, this.ObjectGuid, VarFlag.select_func)) {
										AdaptBoxConnectionsByAttributeAndType(ibtbToInsert, helpBoxTree, false);
										// The loop searches downwards, and only the last matching
										// input is turned back into an operand.
										for (int i = helpBoxTree.InputItemList.Length; i-- > 0; ) {
											if (helpBoxTree.InputItemList[i] == ibtreboxGeorgeTree) {
												// if you find it, replace it by an operand again...
												IBoxTreeOperand newOperand = GetBoxTreeOperand();
												Common.ReplaceBoxInput(helpBoxTree, i, newOperand);
												break;
											}
										}
									} else {
										Common.ReplaceBoxInput(iBTBParent, nwlcursel.IndexInParent, ibtbToInsert);
									}

									nwlcursel.CurrentNetwork.SetTree(nwlcursel.IndexNetworkItem, georgeTree);
								} else {
									//	if this is copy/paste, the current functionblock positioninput connection has not to be transferred to the newly inserted one
									if ((object)currentFBTree == null) {
										// With _bKeepInputOperand, the focused input is not
										// carried into the inserted box.
										if (_bKeepInputOperand) {
										} else {
											// The default input is filled only when the inserted
											// box has that many inputs.
											if (ibtbToInsert.InputItemList.Length > iDefaultInput) {
												Common.ReplaceBoxInput(ibtbToInsert, iDefaultInput, iBTBParent.InputItemList[nwlcursel.IndexInParent]);
											}
										}
									}
									Common.ReplaceBoxInput(iBTBParent, nwlcursel.IndexInParent, ibtbToInsert);
									_adapter.CheckOperandEmptyPins(ibtbToInsert);
								}
							}
						}
					} else if (nwlcursel.Parent is IBoxTreeAssign) {
						IBoxTreeAssign iBTAParent = nwlcursel.Parent as IBoxTreeAssign;

						//	same as above, box after box, but is not directly after a monitor edit.
						if (nwlcursel.WorkObject is IBoxTreeOperand && nwlcursel.TypeOfFocusedElement == (long)FocusedElementMask.RungSideConnectionCut && position != Pos.Right && currentFBTree == null) {
							IBoxTreeBox newBox = APEnvironment.CreateBoxTreeBox();
							newBox.BoxType = "AND";
							newBox.CallType = Operator.NOP;
							newBox.Instance.OperandExpr = null; // unset the instance, to avoid direct contact reactions...
							newBox.AppendInputItem(ibtbToInsert);
							newBox.AppendInputItem(iBTAParent.RValue);
							iBTAParent.RValue = newBox;
						} else {
							if (currentFBTree == null) {
								if (iBTAParent.RValue is IBoxTreeBox) {
									AdaptBoxConnectionsByAttributeAndType(iBTAParent.RValue as IBoxTreeBox, ibtbToInsert, false);
								} else {
									if (!bNoInputNoOutputParams)
										ibtbToInsert.InsertInputItem(0, iBTAParent.RValue);

									// The right-hand value now at index 0 pushed the placeholder
									// back, and it is removed when present.
									if (ibtbToInsert.InputItemList.Length > 1 + iDefaultInput) {
										ibtbToInsert.RemoveInputItem(1 + iDefaultInput);
									}
								}
							}
							iBTAParent.RValue = ibtbToInsert;
						}
					} else if (nwlcursel.Parent is IBoxTreeParallel) {
						IBoxTreeParallel parallelParent = nwlcursel.Parent as IBoxTreeParallel;

						bool treeChanged = false;
						if (currentFBTree == null) {
							if (nwlcursel.WorkObject != null && nwlcursel.IndexInParent != -1) {
								if (!bNoInputNoOutputParams && !bOutputNotExisting) {
									if (nwlcursel.WorkObject is IBoxTreeOperand && position == Pos.Left) {
										IBoxTreeBox newBox = APEnvironment.CreateBoxTreeBox();
										newBox.BoxType = "AND";
										newBox.CallType = Operator.NOP;
										newBox.Instance.OperandExpr = null; // unset the instance, to avoid direct contact reactions...
										newBox.AppendInputItem(ibtbToInsert);
										newBox.AppendInputItem(nwlcursel.WorkObject as IBoxTreeOperand);
										parallelParent.Set(nwlcursel.IndexInParent, newBox);
										treeChanged = true;
									} else {
										ibtbToInsert.SetInputTree(0, nwlcursel.WorkObject as IBoxTree);
										parallelParent.Set(nwlcursel.IndexInParent, ibtbToInsert);
									}
								} else {
									if (nwlcursel.WorkObject is IBoxTreeOperand) {
										// positioned on last '>' character (dummy operand) - insert statement like operand and preserve backwards semantic
										IBoxTreeBox ibtbAndStatement = APEnvironment.CreateBoxTreeBox();
										ibtbAndStatement.BoxType = "AND";
										ibtbAndStatement.CallType = Operator.NOP;
										ibtbAndStatement.Instance.OperandExpr = null; // unset the instance, to avoid direct contact reactions...

										if (position == Pos.Left) {
											ibtbAndStatement.AppendInputItem(ibtbToInsert); // statement AND operand
											ibtbAndStatement.AppendInputItem(nwlcursel.WorkObject as IBoxTreeOperand);
											parallelParent.Set(nwlcursel.IndexInParent, ibtbAndStatement); // connected network -> set
										} else {
											if (!bNoInputNoOutputParams)
												ibtbAndStatement.AppendInputItem(nwlcursel.WorkObject as IBoxTreeOperand); // operand AND statement
                      
											ibtbAndStatement.AppendInputItem(ibtbToInsert);
											parallelParent.Set(nwlcursel.IndexInParent, ibtbAndStatement); // connected network -> set
										}
									} else {
										parallelParent.Set(nwlcursel.IndexInParent, ibtbToInsert); // dangling branch at end of network -> set
									}
								}
							}
						}

						// IndexInParent -1 means the element sits in input 0 of the parallel
						// element itself rather than in one of its branches.
						if (nwlcursel.IndexInParent == -1) {
							if (nwlcursel.WorkObject is IBoxTreeOperand) {
								if (position == Pos.Left) {
									IBoxTreeBox newBox = APEnvironment.CreateBoxTreeBox();
									newBox.BoxType = "AND";
									newBox.CallType = Operator.NOP;
									newBox.Instance.OperandExpr = null; // unset the instance, to avoid direct contact reactions...
									newBox.AppendInputItem(ibtbToInsert);
									if (!bOutputNotExisting)
										newBox.AppendInputItem(nwlcursel.WorkObject as IBoxTreeOperand);
									parallelParent.SetInputTree(0, newBox);
								} else {
									if (!bNoInputNoOutputParams)
										ibtbToInsert.SetInputTree(0, nwlcursel.WorkObject as IBoxTreeOperand);
									parallelParent.SetInputTree(0, ibtbToInsert);
								}
							} else {
								parallelParent.SetInputTree(0, ibtbToInsert);
							}
						} else {
							// The branch is set only if the AND wrapping above did not already set
							// it.
							if (treeChanged == false) {
								parallelParent.Set(nwlcursel.IndexInParent, ibtbToInsert);
							}
						}
					}

					//	remove obsolete, empty trees from the highest index downwards
					collEmptyTreeIndices.Sort();
					// Removal has to go from the highest index down, because each removal shifts
					// the later items forward. For example, with indices {2, 5}, item 5 is removed
					// first and then item 2. Ascending order would remove the wrong item.
					collEmptyTreeIndices.Reverse();

					// A box without outputs is always placed as the whole network item, overriding
					// the placement done above.
					if (bOutputNotExisting) {
						nwlcursel.CurrentNetwork.SetTree(nwlcursel.IndexNetworkItem, ibtbToInsert);
					}

					// For a box without pins, the next outer parallel element gets a fresh operand
					// in place of the branch.
					if (bNoInputNoOutputParams) {
						//	the next outer parallel element gets an operand
						BranchParentFinder finder = new BranchParentFinder();
						georgeTree.Visit(finder);
						IBoxTree branch = finder.Parent;
						if (branch != null) {
							IBoxTreeOperand newOperand = GetBoxTreeOperand();
							branch.SetInputTree(finder.IndexInParent, newOperand);
						}
					}

					foreach (int iEmptyTreeIndex in collEmptyTreeIndices) {
						nwlcursel.CurrentNetwork.RemoveNetworkItem(iEmptyTreeIndex);
					}
				}

				_adapter.CheckOperandEmptyPins(ibtbToInsert);

				AutoPrepareInstance(ibtbToInsert);
				// Recorded as one replace action for the whole network, so the insert is undone in
				// a single step.
				PerformAction(new ReplaceNetworkAction(this, nwlcursel.IndexCurrentNetwork, nwlcursel.CurrentNetwork));
			} else {
				if (nwlcursel.CurrentNetwork != null) {
					INetworkWithIL inil = nwlcursel.CurrentNetwork as INetworkWithIL;
					if (inil != null && inil.ILActive) {
						int iIndexIL = nwlcursel.IndexInParent;

						// An index of -1, or one past the last line, appends the lines at the end
						// of the list.
						if (iIndexIL == -1 || !(iIndexIL < inil.ILLineCount)) {
							iIndexIL = inil.ILLineCount;
						}
	
						Utilities.LList<IILStatement> insertedILStmt = new Utilities.LList<IILStatement>();
						switch (ibtbToInsert.CallType) {
								//	call with connections to its parameters
							case Operator.jmpC:
							case Operator.FC:
							case Operator.Box: {
								IILStatement iilsLine = APEnvironment.CreateILStatement();
								iilsLine.Id = -1;
								iilsLine.Operand = GetOperand();

								// The CAL operand is the instance name when there is one;
								// otherwise it is the box type.
								if (ibtbToInsert.Instance.OperandExpr != null) {
									iilsLine.Operand.OperandExpr = ibtbToInsert.Instance.OperandExpr;
								} else {
									iilsLine.Operand.OperandExpr = ibtbToInsert.BoxType;
								}

								iilsLine.PostFix = "(";
								iilsLine.PreFix = "";
								iilsLine.Operator = "CAL";

								//	insert input pins
								string[] inputParams = ibtbToInsert.InputParams.Names;
								// Each pass adds the line built in the previous pass, so the CAL
								// line is added first. The line built last is still pending after
								// both loops. For example, with inputs IN1 and IN2 and output Q,
								// the lines become CAL x(, IN1 :=, IN2 :=, Q =>, and only Q is
								// still pending here.
								for (int iInput = 0; iInput < inputParams.Length; iInput++) {
									insertedILStmt.Add(iilsLine);
									iilsLine = APEnvironment.CreateILStatement();
									iilsLine.Id = -1;
									iilsLine.Operand = GetOperand();
									iilsLine.Operator = inputParams[iInput];
									iilsLine.PostFix = ",";
									iilsLine.PreFix = ":=";
								}

								//	insert output pins
								string[] outputParams = ibtbToInsert.OutputParams.Names;
								for (int iOutput = 0; iOutput < outputParams.Length; iOutput++) {
									insertedILStmt.Add(iilsLine);
									iilsLine = APEnvironment.CreateILStatement();
									iilsLine.Id = -1;
									iilsLine.Operand = GetOperand();
									iilsLine.Operator = outputParams[iOutput];
									iilsLine.PostFix = ",";
									iilsLine.PreFix = "=>";
								}

								// If the box has no pins, the pending line is still the CAL line
								// with "(" and becomes "()". Otherwise the pending line is the
								// last pin line, and its "," is replaced by the closing ")".
								if (iilsLine.PostFix == "(") {
									iilsLine.PostFix = "()";
								} else {
									iilsLine.PostFix = ")";
								}

								insertedILStmt.Add(iilsLine);
								break;
							}
							default: {
								IILStatement iilsLine = APEnvironment.CreateILStatement();
								iilsLine.Id = -1;
								iilsLine.Operand = GetOperand();
								iilsLine.Operand.OperandExpr = "";
								iilsLine.PostFix = "";
								iilsLine.PreFix = "";
								iilsLine.Operator = ibtbToInsert.BoxType;
								insertedILStmt.Add(iilsLine);
								IBoxTree[] inList = ibtbToInsert.InputItemList;

								// The loop starts at 1 because the first input has no operand line
								// of its own. Input 1 fills the operand of the operator line, and
								// each further input gets its own "???" line. For example, three
								// inputs give two lines in total.
								for (int i = 1; i < inList.Length; i++) {
									if (i == 1) {
										iilsLine.Operand.OperandExpr = "???";
									} else {
										iilsLine = APEnvironment.CreateILStatement();
										iilsLine.Id = -1;
										iilsLine.Operator = "";
										iilsLine.Operand = GetOperand();
										iilsLine.Operand.OperandExpr = "???";
										iilsLine.PostFix = "";
										iilsLine.PreFix = "";
										insertedILStmt.Add(iilsLine);
									}
								}

								break;
							}
						}
						PerformAction(new InsertILLinesAction(this, nwlcursel.IndexCurrentNetwork, iIndexIL, insertedILStmt));
						// Selects the first inserted line by the Id it holds after the action has
						// run.
						this.SelectILLine(nwlcursel.IndexCurrentNetwork, insertedILStmt[0].Id, true);
					}
				}
			}

			long id = ibtbToInsert.Id;

			return id;
		}

	}
}
