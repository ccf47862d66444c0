using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.AutoDeclare;
using PELTELOR.ElreVia.Bookmarks;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.Safety.NWLObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ToolBox;

namespace PELTELOR.ElreVia.SafetyNWLEditor {
	public partial class NWLEditor : UserControl, IHasToolBoxItems2, IHasBookmarks, IPrintableEx, INotifyOnVisibilityChanged, IHasAssociatedOnlineHelpTopic, IEditorBasedFindReplace, ISupportsMultiSelection, ISafetyNWLEditor2, IHasOnlineMode3 {

		#region IEditor2 Members

		public void InvalidateEditorContent(bool bImmediateUpdate) {
			long nPosition;
			int nLength;
			// The selection is read before the redraw and restored afterwards, because the rebuild
			// replaces the cells it refers to.
			GetSelection(out nPosition, out nLength);

			//initiate a complete update of the editor
			_nVisibleNetworkFirst = -1;
			_nVisibleNetworkLast = -1;
			_bViewportChanged = true;
			_bUpdate = true;
			if (bImmediateUpdate) {
				// Runs the update tick synchronously instead of waiting for the timer, so callers
				// see the rebuilt content on return.
				OnUpdateTick(null, null);
			}
			this.Select(nPosition, nLength);
		}

		#region IHasOnlineMode3 members

		/// <summary>
		/// Preregester all declatations to get better behaviur for automon.
		/// Needed so that the declaration table can be monitored also if the section where something is declared is off screen.
		/// </summary>
		/// <param name="instancePath"></param>
		private void PreregisterDeclarationsForMonitoring(string instancePath) {
			// Preregistration only happens when declaration monitoring is switched off and there
			// is a concrete instance path to prefix the declaration names with.
			var noDeclMonitoring = _adapter.GetNoDeclarationMonitoring() && !string.IsNullOrEmpty(instancePath);
			if (noDeclMonitoring) {
				// Get all declarations in the editor instance
				var poi = GetObjectToRead().Object as ISafetyPOUObject;
				if (poi != null && poi.Interface != null) {					
					foreach (ISafetyDeclarationTableEntry entry in poi.Interface.TableEntries) {
						// The watch expression is the instance path joined to the entry name with
						// a dot, for example "Prog.Inst" and "xStart" give "Prog.Inst.xStart".
						var varRef = ((ILanguageModelManager)APEnvironment.LanguageModelMgr).GetVarReference(instancePath + "." + entry.Name);
						if (varRef != null) {
							var oril = APEnvironment.OnlineMgr.CreateWatch(varRef);
							if (oril != null) {								
								// The watch only keeps the variable registered; monitoring stays
								// suspended until a visible cell actually needs the value.
								oril.SuspendMonitoring();
								//remember varrefs, after onlineapp is deactivated we cant release them.
								_dictPreregVarrefs.Add(oril);
							}
						}
					}
				}
			}
		}

		private void ReleaseRegisteredDeclarations() {
			// The list is emptied after the release pass, so each reference is released only once.
			foreach (IOnlineVarRef varRef in _dictPreregVarrefs) {
				varRef.Release();
			}
			_dictPreregVarrefs.Clear();
		}

		public OnlineState OnlineState {
			get { return _onlineState; }
			set {
				// The declarations are preregistered for monitoring only if the instance path changes.
				var fWantsToBeOnline = _onlineState.InstancePath != value.InstancePath;
				// actually we dont know and dont care, we want online it only when the view is visible.
				if (this.Adapter != null && this.Adapter.MonitoringMgr != null) {
					// Visibility is only taken into account when a monitoring manager exists; a
					// hidden view then neither registers declarations nor switches the adapter on
					// or off.
					fWantsToBeOnline &= _bVisible;
				}

				_onlineState = value;
				// The online view flag is derived from the new state, so it has to follow the
				// assignment above.
				_bShowOnlineView = this.Adapter.InOnlineMode(_onlineState);
				if (fWantsToBeOnline) {
					if (_bShowOnlineView) {
						// Pending edits are settled before the declaration watches are created and
						// the adapter switches to online mode.
						GeneralActionsBeforeCommand();
						this.PreregisterDeclarationsForMonitoring(_onlineState.InstancePath);
						_adapter.GoingOnline();
					}
					else {
						// Watches are released here while the online application is still
						// reachable; afterwards they can no longer be released.
						this.ReleaseRegisteredDeclarations();
						_adapter.GoingOffline();
					}
					// A full immediate redraw is needed after switching, because every cell
					// changes between the online and offline rendering.
					InvalidateEditorContent(true);
				}
			}
		}


		// Called by the monitor only
		public void ApplyMonitorState(IOnlineVarRef onlineVarRef, ulong ulCurrentCycle) {
			GfxCell cell = _monitor.GetCell(onlineVarRef);
			Debug.Assert(cell != null);
			
			var cellWithMonitoringTest = cell as NWLTextCell;
			var monitoringTextCell = cell as NWLMonitoringTextCell;

			var onlineValue = cell as IHasOnlineValue;

			//Initialization of flow control flag. It depends on all flow controls located at outputs
			//If every flow control is reached then the flag will be set, because the current element can be interpreted as reached
			bool bFlowReached = false;
			// The flow state of a cell counts as reached when its watched expression is a flow
			// reference that was reached, or when it is a coil; a coil is marked reached without
			// changing its displayed flow state.
			if (_bFlowControlEnabled) {
				var aVarRefs = new IOnlineVarRef[] { onlineVarRef };
				var aExpressions = APEnvironment.OnlineMgr.GetMonitoringExpressions(aVarRefs);
				if (aExpressions != null && aExpressions.Length > 0) {
					//the monitoring expression
					var me = aExpressions[0];
					if (me.VarRef != null) {

						//Check, if the target operand (output is a flow control, a reached state is true if the flow control is reached by any kind of flow.
						IFlowVarRef flowVarRef = me.VarRef as IFlowVarRef;
						if (flowVarRef != null) {
							if (onlineValue.Online != null) {
								if (flowVarRef.Reached) {
									onlineValue.Online.FlowState = FlowControlState.FlowReached;
									if (monitoringTextCell != null && monitoringTextCell.RelatedContact != null) {
										// The contact belonging to this monitoring cell mirrors
										// the same flow state, so both parts of the element are
										// drawn alike.
										monitoringTextCell.RelatedContact.Online.FlowState = FlowControlState.FlowReached;
									}
									bFlowReached = true;
								}
								else {
									if (flowVarRef.GetFlag(VarRefFlag.IsCoil)) {
										bFlowReached = true;
									}
									else {
										onlineValue.Online.FlowState = FlowControlState.FlowNotReached;
										if (monitoringTextCell != null && monitoringTextCell.RelatedContact != null) {
											monitoringTextCell.RelatedContact.Online.FlowState = FlowControlState.FlowNotReached;
										}
									}
								}
							}
						}
					}
				}
			}
			else {
				//Once flow control is switched off, permanently set the flow state to monitoring.	
				if (onlineValue.Online != null) {
					// With flow control off, every monitored cell is held in the plain monitored
					// state regardless of earlier flow results.
					onlineValue.Online.FlowState = FlowControlState.Monitored;
				}
			}

			if (cellWithMonitoringTest != null) {
				bool bFunction = false, bFunctionBlock = false;
				string stValueToDisplay = _adapter.MonitorValueToDisplay(
					onlineVarRef,
					monitoringTextCell,
					ConverterTable.Singleton.GetConverter(onlineVarRef, _onlineState.OnlineApplication),
					ulCurrentCycle,
					ref bFunction,
					_bFlowControlEnabled);
				// Prepared values are shown in angle brackets after the current value; unforce
				// requests get fixed markers instead of a formatted value.
				var strActiveBindings = string.Empty;
				
				if (monitoringTextCell != null && onlineVarRef.PreparedValue != null) {
					if (onlineVarRef.PreparedValue == PreparedValues.Unforce) {
						strActiveBindings = "<Unforce>";
					}
					else if (onlineVarRef.PreparedValue == PreparedValues.UnforceAndRestore) {
						strActiveBindings = "<UnforceRestore>";
					}
					else {
						// Any other prepared value is formatted like a function block result,
						// which also marks the cell as shortened below.
						bFunctionBlock = true;
						strActiveBindings = "<" + Common.GetTextDisplay(
							onlineVarRef.PreparedValue,
							onlineVarRef.Expression.Type,
							null,
							ConverterTable.Singleton.GetConverter(onlineVarRef, _onlineState.OnlineApplication),
							ref bFunctionBlock) + ">";
					}
				}

				if (monitoringTextCell != null) {
					if (bFunction || bFunctionBlock) {
						monitoringTextCell.Shortened = true;
					}
					else {
						monitoringTextCell.Shortened = false;
					}
				}

				string stText = string.Empty;
				string stAuxCellText = string.Empty;

				// When an auxiliary cell exists it carries the prepared value text, and the main
				// cell text stays empty.
				if(monitoringTextCell != null && monitoringTextCell.AuxMonitoringCell != null) {
					stText = "";
					stAuxCellText = strActiveBindings;
				}
				else {
					// Forced or constant values get a leading space, which leaves room for the
					// marker drawn in front of the text.
					stText = (monitoringTextCell != null && (monitoringTextCell.Forced | monitoringTextCell.Constant) ? " " : "") + stValueToDisplay + strActiveBindings;
					stAuxCellText = "";
				}

				// Boolean values on an operand with an auxiliary cell are shown by colour only.
				if ((stValueToDisplay == "TRUE" || stValueToDisplay == "FALSE") && monitoringTextCell != null && monitoringTextCell.AuxMonitoringCell != null) {
					//Display the logical values in the operand cells.
					cellWithMonitoringTest.Text = stText;
					bool fInverse = false;
					// A negated contact inverts the colouring, so a FALSE value on a negated
					// contact is drawn as TRUE.
					if (monitoringTextCell.ContactModifier == '/') {
						fInverse = true;
					}
					if (stValueToDisplay == "TRUE") {

						cellWithMonitoringTest.Attributes = fInverse ? Attrs.White : Attrs.True;
					}
					else if (stValueToDisplay == "FALSE") {
						cellWithMonitoringTest.Attributes = fInverse ? Attrs.True : Attrs.White;       //so !(a.x) is shown [TRUE] for a.x==FALSE
					}
					monitoringTextCell.Forced = onlineVarRef.Forced;
					monitoringTextCell.Prepared = onlineVarRef.PreparedValue;
					monitoringTextCell.AuxMonitoringCell.Prepared = onlineVarRef.PreparedValue;

					if (onlineVarRef.PreparedValue != null) {
						monitoringTextCell.AuxMonitoringCell.Text = stAuxCellText;
						if (onlineVarRef.PreparedValue is bool) {
							var value = (bool)onlineVarRef.PreparedValue;
							if (value) {
								monitoringTextCell.AuxMonitoringCell.Attributes = Attrs.True;
							}
							else {
								monitoringTextCell.AuxMonitoringCell.Attributes = Attrs.False;
							}
						}
						else {
							monitoringTextCell.AuxMonitoringCell.Attributes = Attrs.MonitoringBox;
						}
						// Restores the original auxiliary size while a prepared value exists;
						// without one the auxiliary cell is collapsed to zero size unless the
						// value is forced or constant.
						monitoringTextCell.AuxMonitoringCell.Size = monitoringTextCell.AuxMonitoringCell.SizeOriginal;
					}
					else if (onlineVarRef.PreparedValue == null) {
						if (monitoringTextCell.Forced || monitoringTextCell.Constant) {
						}
						else {
							//Value was once wirtten, so restore old no visible value
							monitoringTextCell.AuxMonitoringCell.Size = Size.Empty;
						}
					}
				}
				else if (cellWithMonitoringTest is NWLUnselectableTextCell) {
					//first if statement is for ENO EN. Boolean values are rendered different.
					if (stValueToDisplay == "TRUE") {
						cellWithMonitoringTest.Attributes = Attrs.Active;
					}
					else {
						cellWithMonitoringTest.Attributes = Attrs.Operand;
					}
				}
				//no advanced value coming from file or as prepared 
				else {
					//Show the flow control box even no value is present on IECExpression Text monitoring.
					if (!_bFlowControlEnabled || !string.IsNullOrEmpty(stText)) {
						cellWithMonitoringTest.Text = stText;
					}
					if (stValueToDisplay == "TRUE") {

						// With flow control on, a cell that the flow did not reach is always grey,
						// whatever its value.
						if (_bFlowControlEnabled) {
							if (bFlowReached) {
								cellWithMonitoringTest.Attributes = Attrs.TrueReached;
							}
							else {
								cellWithMonitoringTest.Attributes = Attrs.Gray;
							}
						}
						else {
							cellWithMonitoringTest.Attributes = Attrs.True;
						}
					}
					else if (stValueToDisplay == "FALSE") {
						if (_bFlowControlEnabled) {
							if (bFlowReached) {
								cellWithMonitoringTest.Attributes = Attrs.FalseReached;
							}
							else {
								cellWithMonitoringTest.Attributes = Attrs.Gray;
							}
						}
						else {
							cellWithMonitoringTest.Attributes = Attrs.False;
						}
					}
					else {
						if (_bFlowControlEnabled) {
							if (bFlowReached) {
								cellWithMonitoringTest.Attributes = Attrs.FlowControlBox;
							}
							else {
								cellWithMonitoringTest.Attributes = Attrs.Gray;
							}
						}
						else {
							cellWithMonitoringTest.Attributes = Attrs.MonitoringBox;
						}
					}

					if (monitoringTextCell != null) {
						monitoringTextCell.Forced = onlineVarRef.Forced;
						monitoringTextCell.Prepared = onlineVarRef.PreparedValue;
					}
				}


				// Size is recomputed on the cell that actually carries the prepared text: the
				// auxiliary cell if there is one, otherwise the main cell.
				if (monitoringTextCell != null && monitoringTextCell.AuxMonitoringCell != null) {
					monitoringTextCell.AuxMonitoringCell.Prepared = onlineVarRef.PreparedValue;
					monitoringTextCell.AuxMonitoringCell.Text = stAuxCellText;
					UpdateTextCellSize(monitoringTextCell.AuxMonitoringCell, monitoringTextCell.AuxMonitoringCell.SizeOriginal, onlineVarRef.PreparedValue != null, onlineVarRef.Forced);
				}
				else if (monitoringTextCell != null) {
					UpdateTextCellSize(monitoringTextCell, monitoringTextCell.SizeOriginal, onlineVarRef.PreparedValue != null, onlineVarRef.Forced);
				}
			}
			
				if (cell != null) {
					cell.Invalidate();
					NWLNetworkCell networkCell = cell.TopLevelParent as NWLNetworkCell;
					if (networkCell != null) {
						// when scrolling from the last visible network to the next non-visible network, clear the IOnlineValueTable
						// otherwise a wrong table is cached and used for monitoring the next non-visible network
						// not optimal, but simple
						if (_nCurrentlyPaintedNetwork != networkCell.Number) {
							// The cached online value table belongs to the network currently being
							// painted; an update for another network clears it, so no stale table
							// is reused.
							_ovTable.Clear();
						}
					}

					if (networkCell != null) {
						// start a new flow control calculation to find sources that provides a new flow control signal
						if (!bFlowReached && _bFlowControlEnabled) {
							bFlowReached = HasFlowControlReachedCells(networkCell);
						}

						networkCell.FlowReached = bFlowReached;
						networkCell.Invalidate();
					}
				}              
			}

		public void OnVisibilityChanged(bool bVisible) {
			_bVisible = bVisible;
			if (this._adapter.AllowUpdate(_bViewOpened)) {
				_adapter.VisibilityChanged(bVisible);
				// For Monitoring of ST-Snippets
				_adapter.ApplyOnlineStateForSTSnippets(_onlineState, _bVisible);			
			}
		}

		public void EnableVisibilityChangeNotification() {
			// not needed
		}

		#endregion

		public void ViewVisibilityChanged(bool bVisible, bool bSmallPOU) {
			if (bVisible) {
				if (!_bUpdate) {
					_bUpdate = true;
				}
				// Resetting the visible range makes the next tick register monitoring for whatever
				// is now on screen.
				_nVisibleNetworkFirst = _nVisibleNetworkLast = -1;
				_bViewportChanged = true;
				_updateTimer.Start();

				OnUpdateTick(null, null);

				//Rebuild storage context in case of making the view visible after tab deactivation
				if (bSmallPOU && _gfxEdControl.Cells.Count == 0) {
					UpdateEditorContent(-1, -1, PELTELOR.ElreVia.Safety.NWLObject.NetworkOperation.None);
				}
			}
			else {
                // Passing -1 for both bounds stops monitoring of every network while the view is
                // hidden.
                _monitor.SetMonitoringArea(-1,-1);
				_updateTimer.Stop();
			}
		}

		/// <summary>
		/// Mark all networks as modified
		/// </summary>
		public void MarkEverythingAsChanged() {
			_adapter.MarkEverythingAsChanged();
		}

		/// <summary>
		/// Clear editor state modification indications
		/// </summary>
		public void ClearChangeMarkings() {
			_adapter.ClearChangeMarkings();
		}

		public long[] GetIdsOfSelectedNetworks() {
			// The selection result is cached; the cache must be reset elsewhere whenever the
			// selection changes. Networks with item id -1 are left out.
			if (_cachedSelection == null) {
				LList<long> llistIds = new LList<long>();
				foreach (GfxCell cell in _gfxEdControl.Cells) {
					NWLNetworkCell networkCell = cell as NWLNetworkCell;
					if (networkCell != null && networkCell.Selected) {
						long nItemId = networkCell.ItemId;
						if (nItemId != -1) {
							llistIds.Add(nItemId);
						}
					}
				}
				_cachedSelection = llistIds.ToArray();
			}
			return _cachedSelection;
		}

		public IEnumerable<SourceRange> GetSelection() {

			var oCurrentSelection = new NWLCurrentSelection(_gfxEdControl);

			long nIdNetwork = oCurrentSelection.ItemIdCurrentNetwork;
			PELTELOR.ElreVia.Safety.NWLObject.INetwork network = null;
			// Ids with a sub id do not denote a stored network, so lookup in the list is only
			// tried for plain ids; otherwise the last work network is used.
			if (nIdNetwork != UniqueIdGenerator.EmptyItemId && UniqueIdGenerator.HasSubId(nIdNetwork) == false) {
				network = ((GetObjectToRead().Object) as INWLImplementationObject)?.NetworkList.FirstOrDefault(n => ((INWLItem)n).Id == nIdNetwork); // saved
			}
			if (network == null) {
				network = oCurrentSelection.LastWorkNetworkObject as PELTELOR.ElreVia.Safety.NWLObject.INetwork;  // not yet saved
				if (network != null) {
					nIdNetwork = ((INWLItem)network).Id;
				}
			}
			
			if (network != null) {
				yield return new SourceRange(NWLElementPosition.Combine(NWLElementPosition.GetNetworkId(nIdNetwork), 0), 0);
			}
		}

		[SuppressMessage("AP.Naming", "AvoidReservedWords")]
		public void Select(IEnumerable<SourceRange> selection) {
		}

		#region Action Handling

		internal void ProcessConversionBox(string[] arguments) {
			string sType1 = string.Empty;
			string sType2 = string.Empty;
			var ibtPOU = GetImplementationObject(false);
			if (ibtPOU == null) {
				return;
			}
			var currentSel = new NWLCurrentSelection(arguments, 4, ibtPOU, true);
			if (currentSel.IndexCurrentNetwork == -1) {
				return;
			}
			IBoxTree myBTObject = currentSel.WorkObject as IBoxTree;
			IBoxTree myBTParentObject = currentSel.Parent;
			// Without any parent the selected element stands alone, so a selected box provides its
			// first output type as the source and the target stays unknown.
			if (myBTParentObject == null && currentSel.ParentParent == null) {//interlocking
				if (myBTObject == null) {
				}
				else if (myBTObject is IBoxTreeBox) {
					IBoxTreeBox ibtbObject = myBTObject as IBoxTreeBox;
					string[] inputtypes, outputtypes;
					Common.GetBoxTypes(ibtbObject, ObjectGuid, out inputtypes, out outputtypes);
					if (outputtypes != null && outputtypes.Length != 0) {
						sType1 = outputtypes[0];
					}
					sType2 = "???";
				}
			}
			else {
				// With a parent, the source type comes from analysing the selected subtree and the
				// target type from the slot it is connected to in the parent.
				TypeAnalyzer typevisitor = new TypeAnalyzer(currentSel);
				myBTObject.Visit(typevisitor);
				sType1 = typevisitor.Type;
				if (myBTParentObject is IBoxTreeAssign) {
					if (((myBTParentObject as IBoxTreeAssign)).Outputs.List[0] != null) {
						sType2 = ((myBTParentObject as IBoxTreeAssign)).Outputs.List[0].Type;
					}
				}
				else if (myBTParentObject is IBoxTreeBox) {
					IBoxTreeBox ibtbParentObject = myBTParentObject as IBoxTreeBox;
					string[] inputtypes, outputtypes;
					Common.GetBoxTypes(ibtbParentObject, ObjectGuid, out inputtypes, out outputtypes);
					switch (currentSel.PositionInBox) {
					case PositionInBox.Input:
						if (inputtypes != null && inputtypes.Length > currentSel.IndexInParent) {
							sType2 = inputtypes[currentSel.IndexInParent];
						}
						break;
					case PositionInBox.Output:
						if (outputtypes != null && outputtypes.Length > currentSel.IndexInParent) {
							sType2 = outputtypes[currentSel.IndexInParent];
						}
						break;
					case PositionInBox.None:
						if (currentSel.TypeOfFocusedElement == 17592186044416L && inputtypes != null && inputtypes.Length > currentSel.IndexInParent) {
							sType2 = inputtypes[currentSel.IndexInParent];
						}
						break;
					}
					
				}
			}
			// Missing types become "???", so the name always has the form "SOURCE_TO_TARGET", for
			// example "INT_TO_???".
			if (string.IsNullOrEmpty(sType1)) {
				sType1 = "???";
			}
			if (string.IsNullOrEmpty(sType2)) {
				sType2 = "???";
			}
			arguments[0] = sType1 + "_TO_" + sType2;  // arguments[0]: name of the conversion box
		}

		#endregion Action Handling

		private void OnControlClick(object sender, EventArgs e) {
			// Clicking a prepared auto name cell again keeps it open instead of declaring the
			// name.
			if (_gfxEdControl.FocusedCell is NWLTextCell && ((NWLTextCell)_gfxEdControl.FocusedCell).AutoTextPrepared) {
				// refocus the same autoname textcell (i.e. when just clicked on it)
				return;
			}
			GfxCell currentCell = _gfxEdControl.FocusedCell;
			if (_autoNameTextCell != null && _autoNameTextCell != currentCell) {
				_autoNameTextCell.EndEdit(false);
				// The proposed name is only declared when the user left it unchanged; an edited
				// name is not declared here.
				if (!string.IsNullOrEmpty(this.LastAutoName) && !string.IsNullOrEmpty(_autoNameTextCell.Text) &&
					this.LastAutoName == _autoNameTextCell.Text) {
					_autoNameTextCell.Focus();
					_autoNameTextCell.AutoTextPrepared = false;   // set flag for declaration
					DeclareAutoname();
					if (currentCell != null) {
						currentCell.Focus();                        // point the keyboard focus and the prefix again to the previously focused cell
					}
				}
			}
			// The handler removes itself, so it runs for only one click after an auto name was
			// proposed.
			_gfxEdControl.Click -= new EventHandler(OnControlClick);
		}

		internal void Repair(string[] arguments) {
			_adapter.RepairImplementation();
		}

		private void AutoPrepareInstance(IBoxTreeBox ibtbToInsert) {
			// A name is proposed only for an unnamed instance of a known box type, with auto
			// naming enabled and the object included in the build.
			if (ibtbToInsert.Instance != null && ibtbToInsert.Instance.OperandExpr == "???"       //instance rename does not work
                && ibtbToInsert.BoxType != "???"
				&& SmartCodingOptionsHelper.EnableFBAutoName && !IsExcludedFromBuild) {
				IAutoNameServiceProvider autoNameServiceProvider = APEnvironment.TryCreateAutoNameServiceProvider();
				if (autoNameServiceProvider != null) {
					string stAutoName = autoNameServiceProvider.AutoNameSerice.GetNameProposal(this.ProjectHandle, this.ObjectGuid, ibtbToInsert.BoxType);
					ibtbToInsert.Instance.OperandExpr = stAutoName;
					this.LastAutoName = stAutoName;
				}
			}
		}
		/// <summary>
		/// Searches the cell tree depth first and stops at the first element whose flow state is
		/// reached; connection, connector and brace connector cells are ignored because they only
		/// pass the signal on. Returns false for a cell without children.
		/// </summary>
		internal bool HasFlowControlReachedCells(GfxCell cell) {
			for (int nO = 0; nO < cell.Cells.Count; ++nO) {
				GfxCell elemCell = cell.Cells[nO];
				if (elemCell is IHasOnlineValue && ((IHasOnlineValue)elemCell).Online != null) {
					if (elemCell is NWLConnectionCell || elemCell is AbstractNWLConnectorCell || elemCell is NWLBraceConnectorCell) {
						continue;
					}
					if (((IHasOnlineValue)elemCell).Online.FlowState == FlowControlState.FlowReached) {
						return true;
					}
				}
				else if (elemCell is GfxContainerCell) {
					bool bSubResult = HasFlowControlReachedCells(elemCell);
					if (bSubResult) {
						return true;
					}
				}
			}
			return false;
		}

		//Updates the size of text boxes. Perform this function only if monitoring has finished the update tick
		private void UpdateTextCellSize(NWLTextCell textCell, Size szOriginal, bool bPrepared, bool bForced) {
			// Complex monitoring cells keep their own size, and cells not attached to a control
			// cannot be measured.
			if (textCell is NWLComplexMonitoringTextCell) {
				return;
			}
			if (textCell.Control == null) {
				return;
			}
			Debug.Assert(textCell != null);
			Size sz = szOriginal;
			using (Graphics g = textCell.Control.CreateGraphics()) {
				// The measured text width is extended by the cell height, which reserves a square
				// of space next to the text; forced cells get one more square plus a pixel for the
				// force marker.
				sz.Width = g.MeasureString(textCell.Text, this.Font).ToSize().Width;
				sz.Width += sz.Height;
			}
			if (bForced) {
				sz.Width += sz.Height + 1;
			}
			// The cell only grows to fit its text while a value is prepared or forced; otherwise
			// it goes back to its original size.
			if (bPrepared || bForced) {
				if (textCell.Size != sz) {
					textCell.Size = sz;
				}
			}
			else {
				if (textCell.Size != szOriginal) {
					textCell.Size = szOriginal;
				}
			}
		}

		private void CreateNewNetworkIfNecessary(ref LList<string> printArgs, ref INWLImplementationObject ibtImplObject, GfxCell cell,
			                                       Pos dropVertical, object ibDroppedObject) {
			var network = cell as NWLNetworkCell;
			// Dropping above or below a network cell creates a new network first, unless a network
			// itself is being dropped; the selection arguments and implementation object are then
			// replaced by those of the new network.
			if (network != null && (dropVertical == Pos.Down || dropVertical == Pos.Up)) {  // insert contact parallel to other one
				if (ibDroppedObject != (object)NWLToolBoxItem.Network && (!(ibDroppedObject is PELTELOR.ElreVia.Safety.NWLObject.INetwork))) {
					// since an empty network is inserted a new network
					LList<string> printArgs_NetworkCase = new LList<string>();
					ExecuteCommand(Common.GUID_COMMANDINSERTNETWORK, new string[] { dropVertical.ToString() });
					this.GetSelectionAsArgument(printArgs_NetworkCase, false);
					ibtImplObject = GetImplementationObject(false);
					printArgs = printArgs_NetworkCase;
				}
			}
		}

		public bool UndoableReplace(long nPosition, int nLength, string stReplacement) {
			bool retValue = false;
			long nItemId;
			short nChar;
			PositionHelper.SplitPosition(nPosition, out nItemId, out nChar);
			long nOldPosition;
			int nOldLength;
			GetSelection(out nOldPosition, out nOldLength);
			// it is only about replacing text in an element
			long nOldItemId;
			short nOldChar;
			PositionHelper.SplitPosition(nOldPosition, out nOldItemId, out nOldChar);
			string stTextOfElement = null;
			// When the target element is already selected its text is used directly; otherwise
			// each network is searched and the found cell is selected so the change command acts
			// on it.
			if (nOldItemId == nItemId) {
				//the cell is selected
				stTextOfElement = this.TextOfSelectedElement;
			}
			else {
				//the cell must be searched
				GfxCell cell = null;
				for (int i = 0; i < _gfxEdControl.Cells.Count; i++) {
					NWLNetworkCell n = _gfxEdControl.Cells[i] as NWLNetworkCell;
					if (n != null) {
						// select some text in the network
						n.Focus();
						cell = FindCell(nItemId, n);
						if (cell != null) {
							// a target row (cell) is found
							if (cell is NWLExecutionControlCell) {
								// then we choose the text cell
								cell = ((NWLExecutionControlCell)cell).GetTextCell();
							}
							stTextOfElement = cell.Text;

							_gfxEdControl.DeselectAll();
							_gfxEdControl.FocusedCell = null;
							cell.Focus();
							_gfxEdControl.Focus();
							break;
						}
					}
				}
			}
			if (!string.IsNullOrEmpty(stTextOfElement)) {
				// Position nChar and nLength index into the element text; the replacement is
				// spliced in at the same position.
				stTextOfElement = stTextOfElement.Remove(nChar, nLength);
				stTextOfElement = stTextOfElement.Insert(nChar, stReplacement);
				try {
                    GeneralActionsBeforeCommand();
					// The flag marks the change as coming from replace and is reset in the finally
					// block even when the change fails.
					_bTextChangedByReplaceCommand = true;
					// mostly copied from CmdChange
					LList<string> printArgs = new LList<string>();

					this.GetSelectionAsArgument(printArgs, false);
					printArgs.Insert(0, stTextOfElement);
					retValue = ChangeText(printArgs.ToArray(), false);
				}
				finally {
					_bTextChangedByReplaceCommand = false;
				}
				// The old selection is restored at its position, with -1 as the length.
				this.Select(nOldPosition, -1);
				return retValue;
			}
			return false;
		}

		/// <summary>
		/// Monitoring definition events for ONLINE variables of individual EN-Cells
		/// </summary>
		/// <param name="varEnRef">Online monitoring variable of EN-Cell</param>

		private void OnOnlineEnVarRefChanged(IOnlineVarRef varEnRef) {
			if (varEnRef != null) {
				GfxCell cell = _monitor.GetENCell(varEnRef);
				Debug.Assert(cell != null);
				
				NWLTextCell textCell = cell as NWLTextCell;
				NWLBoxCell boxCell = cell.Parent as NWLBoxCell;

				if (textCell != null) {
					string stValueToDisplay = string.Empty;
					switch (varEnRef.State) {
					case VarRefState.None:
						// Only a value in the None state is formatted; any other state is shown as
						// "???" and treated as a disabled EN.
						bool bFuncOrFuncBlock = true;
						stValueToDisplay = Common.GetTextDisplay(varEnRef.Value,
							varEnRef.Expression.Type,
							null,
							ConverterTable.Singleton.GetConverter(varEnRef, _onlineState.OnlineApplication),
							ref bFuncOrFuncBlock);
						break;
					default:
						stValueToDisplay = "???";
						break;
					}
					bool boolEnValue = stValueToDisplay == "TRUE";

					if (boxCell != null) {
						foreach (GfxCell childCell in boxCell.Cells) {
							NWLUnselectableTextCell unselectablePart = childCell as NWLUnselectableTextCell;
							if (unselectablePart != null) {
								if (unselectablePart.Text == "EN" || unselectablePart.Text == "ENO") {
									// EN and ENO labels are shown active when EN is TRUE; all
									// other box parts are drawn as inactive when EN is FALSE.
									unselectablePart.Attributes = boolEnValue ? Attrs.Active : Attrs.Operand;
								}
								else {
									unselectablePart.Attributes = boolEnValue ? Attrs.Operand : Attrs.Inactive;
								}
							}
							else if (childCell is NWLTextCell) {
								childCell.Attributes = boolEnValue ? Attrs.Operand : Attrs.Inactive;
							}
						}
						// The box online value is 1 while enabled and null while disabled.
						if (boolEnValue) {
							((NWLConstantOnlineValue)boxCell.Online).Value = 1;
						}
						else {
							((NWLConstantOnlineValue)boxCell.Online).Value = null;
						}
					}
				}
				if (cell != null) {
					cell.Invalidate();
					NWLNetworkCell networkCell = cell.TopLevelParent as NWLNetworkCell;
					if (networkCell != null) {
						// when scrolling from the last visible network to the next non-visible network, clear the IOnlineValueTable
						// otherwise a wrong table is cached and used for monitoring the next non-visible network
						// not optimal, but simple
						if (_nCurrentlyPaintedNetwork != networkCell.Number) {
							_ovTable.Clear();
						}

						networkCell.Invalidate();
					}
				}
			}
		}
		#endregion IEditor2 Members
	}
}
