using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Project;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.ToolBox;
using PELTELOR.ElreVia.Bookmarks;
using PELTELOR.ElreVia.Commands;
using PELTELOR.ElreVia.OptionStorage;
using PELTELOR.ElreVia.OptionStorageWin;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.OnlineWin;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.Safety.NWLObject;
using PELTELOR.ElreVia.Core;

using PELTELOR.ElreVia.Core.Application;

#if !BRANCH44
#endif // if not BRANCH44

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
	public partial class NWLEditor : System.Windows.Forms.UserControl, IHasToolBoxItems2, IHasToolBoxItems, IHasBookmarks,
														IPrintableEx, INotifyOnVisibilityChanged,
														IHasAssociatedOnlineHelpTopic,	IEditorBasedFindReplace,
														ISupportsMultiSelection,	ISafetyNWLEditor2, ISafetyNWLEditor,
														IEditorView, IView, IEditor, IHasOnlineMode3, IHasOnlineMode2, IHasOnlineMode
	{
		bool CellSelectionHandler(GfxCell lastFocusedCell,  GfxCell clickedCell, bool bShift, bool bCtrl, GfxSelectionEvent selectionEvent)
		{

			bool success;

			if (clickedCell is NWLMonitoringTextCell)
			{
				RemoveToolTip();

				NWLContactCell contactCell = (clickedCell as NWLMonitoringTextCell).RelatedContact;
				if (contactCell != null)
				{
					_gfxEdControl.FocusedCell = contactCell;
					MoveToCell(contactCell);
				}

				_cellLastHover = null;

				success = true;
			}
			else if (clickedCell is NWLTextCell)
			{
				NWLNetworkCell networkCell = clickedCell.Parent as NWLNetworkCell;
				if (networkCell == null)
				{
					//something went wrong
					return false;
				}

				long lNetworkId = NWLElementPosition.GetItemId((long)networkCell.Tag);
				INWLImplementationObject implObj = GetImplementationObject(false);
				if (implObj == null)
				{
					//something went wrong
					return false;
				}

				INetworkWithIL networkWithIL = null;
				for (int i = 0; ; i++)
				{
					INetwork network = implObj.GetNetwork(i);
					if (network == null)
						break;
					if (network.Id != lNetworkId)
						continue;

					networkWithIL = network as INetworkWithIL;
					if (networkWithIL == null || !networkWithIL.ILActive)
					{
						//something went wrong
						return false;
					}

					break;
				}

				if (networkWithIL == null)
				{
					//something went wrong
					return false;
				}


				IILStatement il = null;
				int iLinesSkipped = -1;
				FindILLineById(networkWithIL, (long)clickedCell.Tag, ref il, ref iLinesSkipped);

				if (il == null)
				{
					//something went wrong, so don't create a selection
					return false;
				}

				if (selectionEvent == GfxSelectionEvent.LeftSingleClick)
				{
					// select the IIs
					IILStatement lastFocusedIL = null;
					int lastFocusedLinesSkipped = -1;
					if (bShift && (lastFocusedCell is NWLTextCell))
					{
						FindILLineById(networkWithIL, (long)lastFocusedCell.Tag, ref lastFocusedIL, ref lastFocusedLinesSkipped);
					}

					if (!bShift && !bCtrl)
					{
						_gfxEdControl.DeselectAll();
						_gfxEdControl.FocusedCell = null;
					}

					bool selected = !(bShift || bCtrl) || !(clickedCell.Selected);
					if (lastFocusedIL == null)
					{
						SelectCellsOfILLine(networkCell, il, selected);
					}
					else
					{
						int iStartLine = Math.Min(lastFocusedLinesSkipped, iLinesSkipped);
						int iEndLine = Math.Max(lastFocusedLinesSkipped, iLinesSkipped);
						for (int i = iStartLine; i <= iEndLine; i++)
						{
							SelectCellsOfILLine(networkCell, networkWithIL.GetILLine(i), selected);
						}
					}

					_gfxEdControl.FocusedCell = clickedCell;
				}
				success = true;
			}
			else if ((clickedCell is NWLNetworkCell) && (selectionEvent == GfxSelectionEvent.LeftSingleClick) && (bShift)) //shift-clicking on another network
			{
				if (lastFocusedCell == null)
				{
					return false;
				}
				NWLNetworkCell focusedNetworkCell = lastFocusedCell.TopLevelParent as NWLNetworkCell;
				int iFocusedPosition = 0;
				int iClickedPosition = 0;
				for (int i = 0; i < _gfxEdControl.Cells.Count; i++)
				{
					if (_gfxEdControl.Cells[i] == clickedCell)
					{
						iClickedPosition = i;
					}
					if (_gfxEdControl.Cells[i] == focusedNetworkCell)
					{
						iFocusedPosition = i;
					}
				}

				int iMin = Math.Min(iFocusedPosition, iClickedPosition);
				int iMax = Math.Max(iFocusedPosition, iClickedPosition);
				if (iMin < 0)
				{
					return false;
				}

				for (int i = iMin; i <= iMax; i++)
				{
					_gfxEdControl.Cells[i].Selected = true;
				}
				_gfxEdControl.FocusedCell = clickedCell;

				success = true;
			}
			else if ((clickedCell is NWLContactCell)
					&& (lastFocusedCell is NWLContactCell)
					&& (selectionEvent == GfxSelectionEvent.LeftSingleClick)
					&& (bShift || bCtrl))
			{
				//selecting contacts of a boxtree

				INWLImplementationObject inworec = GetImplementationObject(false);

				if (inworec == null)
				{
					return false;
				}

				NWLContactCell contactFrom = clickedCell as NWLContactCell;
				NWLContactCell contactTo = lastFocusedCell as NWLContactCell;
				if (contactFrom.Coil || contactTo.Coil || contactFrom.Parent != contactTo.Parent)
				{
					//selection of contacts within different networks are not possible
					return false;
				}

				lastFocusedCell.Selected = true;
				clickedCell.Selected = true;

				LList<string> rangePath = new LList<string>();
				string[] rangeArguments = GetSelectionAsArgument(rangePath, false);

				NWLCurrentSelection selection = new NWLCurrentSelection(rangeArguments, 0, inworec, false);
				BoxTreeRangeSelection rangeSelection = new BoxTreeRangeSelection(selection);
				if (rangeSelection.RangeParent != null)
				{
					IBoxTreeBox parentBox =	rangeSelection.RangeParent as IBoxTreeBox;
					if (parentBox != null)
					{
						string stBoxType = parentBox.BoxType.ToUpperInvariant().Trim();
						if (((stBoxType == "AND") || (stBoxType == "OR"))
							&& (rangeSelection.StartIndex >= 0)
							&& (rangeSelection.EndIndex > rangeSelection.StartIndex))
						{
							IBoxTree[] inputs = parentBox.InputItemList;
							for (int i = rangeSelection.StartIndex; i <= rangeSelection.EndIndex; i++)
							{
								SelectContactsOfBoxTree(inputs[i], contactFrom.Parent);
							}
						}
					}
				}

				_gfxEdControl.FocusedCell = clickedCell;
				success = true;
			}
			else
			{
				success = false;
			};

			return success;
		}

		public void SetEmptyOperandText(string stText)
		{
			NWLOptions.EmptyOperand = stText;
		}

		private void OnUpdateTick(object sender, EventArgs e)
		{
			// This method is called in regular intervals.

			// Perform the following actions in this order:
			// 1. Show delayed tool tip if requested.
			// 2. Update graphical representation of POU if requested.
			// 3. Update offsets of graphical tags if POU or viewport have changed.
			// 4. Update toolbox content if requested.
			// 5. Update monitoring fields (only if visible or is in foreground).

			if (SuppressUpdate)
				return;

			#region 01. Show delayed tool tip if requested

			if (!(_stToolTip == null) && (_iToolTipState <= 1) && IsHandleCreated)
			{
				switch (_iToolTipState)
				{
					case 0:
						//make sure the next timer event raises the tool tip (modal GUI actions might slow down this app)
						_iToolTipState = 1;
						break;

					case 1:
						_iToolTipState = 2;
						// Implementation comment: Synchronous tool tip controls are blocking. 
						// They can only be closed by an mouse wheel or mouse click.

						_controlToolTip.Show(_stToolTip, _win32windowEdControl, _xPosToolTip, _yPosToolTip);
						break;
				}
			}

			#endregion

			#region 02. Update graphical representation of POU if requested

			if (_adapter.AllLibrariesLoaded && _bUpdate && !_bUpdateSymbols)
			{
				_bUpdate = false;
				UpdateEditorContent(-1, -1, NetworkOperation.None);

				if (_nPositionDeferred != -1)
					Select(_nPositionDeferred, _nLengthDeferred);

				_nPositionDeferred = -1;
				_nLengthDeferred = -1;

				if (OnlineState.InstancePath != null)
				{
					// Online mode: Update list of monitored strings
					_monitor.SetMonitoringArea(_nVisibleNetworkFirst, _nVisibleNetworkLast);
				}
			}

			#endregion

			#region 03. Update offsets of graphical tags if POU or viewport have changed

			Point optOffset = Point.Empty;

			if (_bViewModeChanged)
			{
				_bViewModeChanged = false;

				// Set optOffset to new offset, which is the difference between last known AutoscrollPosition (_pLastPosition)
				// and a current modified scroll position
				// Implementation note: When loading a projects last view, viewport position
				// is different from the value, when checking the PartiallyVisible property
				// later. To compensate this, the NCBoxes position should be compensated by
				// an offset. Otherwise online values will display at a wrong position.
				optOffset = Point.Subtract(_pLastPosition, new Size(_gfxEdControl.AutoScrollPosition));
			}

			if (_gfxEdControl.AutoScrollPosition != _pLastPosition)
				_bViewportChanged = true;

			_pLastPosition = _gfxEdControl.AutoScrollPosition;

			if (!_adapter.AllLibrariesLoaded)
			{
				if (((ILanguageModelManager9)APEnvironment.LanguageModelMgr).PendingLibrariesInLoadQueue == 0)
				{
					//It is kind of (expected) failure that we have at least one pending library but we will not receive a NotifyLanguageModelLoadingCompleted() event anymore.
					//This can happen if there is a such a thing like environment.tmc that must be loaded before any other library is loaded (which is impossible according to our XMLin handling)
					// => don't try to update symbols (as we will probably crash again due to the missing pendding libraries)
					_gfxEdControl.DeselectAll();
					_gfxEdControl.FocusedCell = null;
					_gfxEdControl.Update();

					_bUpdate = false;
					_bUpdateSymbols = false;

					UpdateEditorContent(-1, -1, NetworkOperation.None);
					_adapter.AllLibrariesLoaded = true;

					if (_nPositionDeferred != -1)
						Select(_nPositionDeferred, _nLengthDeferred);

					_nPositionDeferred = -1;
					_nLengthDeferred = -1;
					return;
				}
			}
			else
			{
				_adapter.AllLibrariesLoaded = true;
			}

			if ((View == NWLDisplayMode.List) && (!_adapter.AllLibrariesLoaded))
			{
				//its too early for the list mode because updating the symbols (UpdateSymbols) requires that the EnumerationValues of enumerations are already known
				// as these enumeration values are required to obtain the correct IO type of enumeration variables (EnumVar-Boxes)
				return;
			}


			#endregion

			if (_bUpdateToolBox)
			{
				_toolBoxView.InvalidateItems(this);
				_bUpdateToolBox = false;
			}

			// Update monitoring fields if safety editor is displayed in foreground or is visible (docked)
			if ((_bVisible || (Common.NWLEditorInFront == this)) && (_bViewportChanged || _bUpdateSymbols))
			{

				// Update variables of BoxTrees and ILStatements, if viewport has changed
				bool bSelectionChanged = _bUpdateSymbols;
				_bViewportChanged = false;
				_bUpdateSymbols = false;

				int iIndexFirstVisibleNetwork;
				int iIndexLastVisibleNetwork;
				GetVisibleNetworks(optOffset, out iIndexFirstVisibleNetwork, out iIndexLastVisibleNetwork);
				if (iIndexFirstVisibleNetwork != -1)
				{
					if (iIndexLastVisibleNetwork < iIndexFirstVisibleNetwork)
					{
						//error in visible network detection, espcially with networks that are larger than the current viewport (due the zoom)
						iIndexLastVisibleNetwork = iIndexFirstVisibleNetwork;
					}

					// Update online data, if network range in viewport has changed
					if (_nVisibleNetworkFirst != iIndexFirstVisibleNetwork || _nVisibleNetworkLast != iIndexLastVisibleNetwork)
					{
						if (OnlineState.InstancePath != null)
						{
							// Set online mode: Update list of monitored strings
							_monitor.SetMonitoringArea(iIndexFirstVisibleNetwork, iIndexLastVisibleNetwork);
						}

						_nVisibleNetworkFirst = iIndexFirstVisibleNetwork;
						_nVisibleNetworkLast = iIndexLastVisibleNetwork;
					}

					//update the symbol infos (declared names of variables, instances, enumeration constants)
					INWLImplementationObject inw = GetImplementationObject(false);

					if (!bSelectionChanged)
					{
						SymbolInfoChange[] arrChange = UpdateSymbols(inw, iIndexFirstVisibleNetwork, Math.Min(iIndexLastVisibleNetwork + 1, inw.NetworkList.Length), View);
						int iOffset = 0;
						foreach (SymbolInfoChange change in arrChange)
						{
							switch (change)
							{
								case SymbolInfoChange.NewLayoutChange:
									UpdateEditorContent(iIndexFirstVisibleNetwork + iOffset, -1, NetworkOperation.ReCreate);
									break;
								case SymbolInfoChange.AttributeChange:
									UpdateElementContent(iIndexFirstVisibleNetwork + iOffset, -1);
									break;
								case SymbolInfoChange.NoChange:
									break;
							}
							iOffset++;
						}
					}
					else
					{
						//Bugfix #48364: We must ensure that the safety symbol updates doesnt affect the impact current selection

						if (Adapter.SkipUpdateSymbolsForCurrentSelection(_gfxEdControl, MessageIndicationController.DuringUpdateLanguageModel))
						{
							return;
						}

						long lPrevPosition;
						int iPrevLength;
						GetSelection(out lPrevPosition, out iPrevLength);
						//save it because it is modified (zeroed with GeneralActionsBeforeCommand on modifications) by the following actions CutSelection etc.

						GeneralActionsBeforeCommand();
						//bugfix 38583: Reason: While the PinGroups are re-created below, the internal dynamic modifications for hiding/showing 
						//these PinGroups must be removed. As said, these modifiactions are temporary. 
						//Therefore we don't need an undo stack entry, we don't need the indication of modified source, etc.

						UpdateSymbols(inw, -1, -1, View);
						_gfxEdControl.DeselectAll();
						_gfxEdControl.FocusedCell = null;
						_gfxEdControl.Update();
						UpdateEditorContent(-1, -1, NetworkOperation.None);

						//re-create the online elements like elementary monitoring, pin group behaviour etc.
						if (OnlineState.InstancePath != null)
						{
							_monitor.SetMonitoringArea(iIndexFirstVisibleNetwork, iIndexLastVisibleNetwork);
							_adapter.ApplyOnlineStateForSTSnippets(_onlineState, _bVisible);
						}

						if (_gfxEdControl.Focused)
						{
							Select(lPrevPosition, iPrevLength);
						}
					}
				}
			}




		}

		internal void UpdateEditorContentCommon(int iNetwork, long lNetworkID, NetworkOperation nwop, object oldImplObj, bool bMarkEverythingAsChanged)
		{
			_xWindowWidth = _gfxEdControl.Right - SystemInformation.VerticalScrollBarWidth;
			if (_xWindowWidth < 500)
			{
				_xWindowWidth = 500;
			}

			if (APEnvironment.Engine.OEMCustomization.HasValue(CSTCATEGORY_SAFETYEDITOR,
										CSTVALUE_SHOWVARGLOBALCOMMENT))
				ShowVarGlobalComment =
					APEnvironment.Engine.OEMCustomization.GetBoolValue(CSTCATEGORY_SAFETYEDITOR,
										CSTVALUE_SHOWVARGLOBALCOMMENT);

			INWLImplementationObject inwImplObj = GetImplementationObject(false);

			if (nwop != NetworkOperation.Modify)
			{
				//////////////////////////////////////////////////////////////////////////
				//if network is known - update symbols of specific changed network
				if (iNetwork != -1)
				{
					Debug.Assert(lNetworkID != -1);

					switch (nwop)
					{
						case NetworkOperation.Create:
							{
								// First create and set network exists. After this the symbols should be updated.
								_symbolInfoValid.Add(lNetworkID, false);
								UpdateSymbols(inwImplObj, iNetwork, iNetwork + 1, View);
							}
							break;
						case NetworkOperation.Delete:
							{
								// Remove network from the Signature-Hashtable
								_symbolInfoValid.Remove(lNetworkID);
							}
							break;
						case NetworkOperation.ReCreate:
							{
								//set network doesn't exist in first step.
								_symbolInfoValid[lNetworkID] = false;
								UpdateSymbols(inwImplObj, iNetwork, iNetwork + 1, View);
							}
							break;
						case NetworkOperation.Modify:
							break;
						case NetworkOperation.None:
							throw new ArgumentException("nwop");
					}
				}
				else //update symbols of all networks
				{
					UpdateSymbols(inwImplObj, -1, -1, View);
				}
			}

			using (Graphics gr = _gfxEdControl.CreateGraphics())
			{
				UpdateEditorContent(inwImplObj, oldImplObj, _gfxEdControl, iNetwork, nwop, _xWindowWidth, 32768, gr, false, bMarkEverythingAsChanged);
			}

			_adapter.ApplyOnlineStateForSTSnippets(_onlineState, _bVisible);
		}

		internal void UpdateEditorContent(int iNetwork, long lNetworkID, NetworkOperation nwop)
		{
			UpdateEditorContentCommon(iNetwork, lNetworkID, nwop, null, false);
		}

		/// <summary>
		///  updates the symbol infos of the associated symbols of a range of networks, and creates the according implementation sections 
		///  </summary>
		/// <param name="nwlImplObject">NWL implementation object</param>
		/// <param name="iStart">index of the first network to update, -1 for the first network</param>
		/// <param name="iEnd">index behind the last network to update, -1 for all networks</param>
		public SymbolInfoChange[] UpdateSymbols(INWLImplementationObject nwlImplObject, int iStart, int iEnd, NWLDisplayMode dm)
		{
			Debug.Assert(nwlImplObject != null);

			// Get list of networks
			INetwork[] inw = nwlImplObject.NetworkList;
			Debug.Assert(inw != null);

			if (iStart == -1 && iEnd == -1)
			{
				_symbolInfoValid.Clear();
			}

			if (iStart == -1)
			{
				iStart = 0;
			}

			if (iEnd == -1)
			{
				iEnd = inw.Length;
			}

			SymbolInfoChange[] arrChange = new SymbolInfoChange[iEnd - iStart];
			for (int i = iStart; i < iEnd; i++)
			{
				INetwork n = inw[i];
				arrChange[i - iStart] = UpdateSymbolInfoOfNetworkIfRequired(n, i, dm);
			}

			return arrChange;
		}


		/// <summary>
		/// updates the symbolInfos of a network's BoxTree if not already done and creates an implementation section
		///
		/// This is achieved by analysing the network with the BoxTreeSymbolInfoSetter visitor.
		/// </summary>
		/// <param name="inw">Network, which is to analyse</param>
		/// <returns>the kind of change that the setting of the symbol infos requires</returns>
		private SymbolInfoChange UpdateSymbolInfoOfNetworkIfRequired(INetwork inw, int nNetworkNum, NWLDisplayMode dm)
		{
			INetworkWithIL networkWithIL = inw as INetworkWithIL;

			// Create and set network exists. After this the symbols should be updated.
			bool exists = _symbolInfoValid.ContainsKey(inw.Id);

			if (!exists || ((exists) && (!_symbolInfoValid[inw.Id])))
			{
				// Build symbol entries.
				IPreCompileContext appContext = null; ;
				ISignature signature =
					APEnvironment.LanguageModelMgr.FindSignature(ObjectGuid, out appContext);

				BoxTreeSymbolInfoSetter bSymbolInfoSetter =
					new BoxTreeSymbolInfoSetter(ProjectHandle, ObjectGuid, _adapter, signature, appContext, dm, IsExcludedFromBuild, _pinGroupsOfObject);
				IBoxTreeVisitor safetySetter = _adapter.CreateSafetySetter(signature, appContext);

				bSymbolInfoSetter.TogglePinGroupState(this.OnBoxPinGroupStateToggled);

				if (networkWithIL != null && networkWithIL.ILActive)
				{
					for (int indexIL = 0; indexIL < networkWithIL.ILLineCount; indexIL++)
					{
						IOperand operand = networkWithIL.GetILLine(indexIL).Operand;
						bSymbolInfoSetter.SetOperandInfo(operand);
					}
				}
				else //Network is graphical, not in an IL-Section
				{
					for (int indexTree = 0; indexTree < inw.NetworkItemCount; indexTree++)
					{
						IBoxTree itreeRoot = inw.GetTree(indexTree);
						if (itreeRoot != null)
						{
							bSymbolInfoSetter.OutCommented = inw.OutCommented;
							itreeRoot.Visit(bSymbolInfoSetter);
						}
					}

					if (safetySetter != null)
					{
						IBoxTree newTree = inw.GetTree(0);
						if (newTree != null)
						{
							newTree.Visit(safetySetter);
						}

						_bSafetyInfoSet[inw.Id] = true;
					}
				}

				if (exists)
					_symbolInfoValid[inw.Id] = true;
				else
					_symbolInfoValid.Add(inw.Id, true);

				//copy the information about the pin groups to the field of the NWLEditor (because the linking can ensure only correct
				//index ranges for visible pin groups - this behaviour will be changed for 3.3 by introducing dynamic pin groups)
				_pinGroupsOfObject = bSymbolInfoSetter.PinGroupsOfObject;

				if (bSymbolInfoSetter.LayoutChangeRequired)
				{
					return SymbolInfoChange.NewLayoutChange;
				}
				else if (bSymbolInfoSetter.AttributeChange)
				{
					return SymbolInfoChange.AttributeChange;
				}
			}

			return SymbolInfoChange.NoChange;
		}

	}
}
