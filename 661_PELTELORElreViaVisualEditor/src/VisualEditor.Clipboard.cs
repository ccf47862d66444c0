/*
 * Navigates to encoded source positions, runs the standard edit commands, and copies, cuts and
 * pastes visual elements in the visual editor. InternSelect splits a position, finds and selects
 * the element it names, and for each kind of position picks a property node to select and mark in
 * the property view. Compile positions may first trigger frame-parameter or data-array updates,
 * which save and reload the object through Update(bool). The standard command methods route
 * command GUIDs to the undo manager and to the Cut, Copy, Paste, Delete and SelectAll helpers.
 * Paste reads a clipboard byte array and deserializes objects one at a time inside one compound
 * undo action, preparing each element before adding it. Repeated pastes share the paste offset and
 * _gdLastPastedVisu, and Copy resets the offset in each open compound editor that supports it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml.Serialization;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.PropertyView2;
using PELTELOR.ElreVia.ToolBox;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.VisualEditor.WebBased;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using Microsoft.Win32;
using Newtonsoft.Json;

namespace PELTELOR.ElreVia.VisualEditor
{
	public partial class VisualEditor : UserControl, IVisualEditor3, IVisualEditor2, IVisualEditor, IEditorView, IView, IEditor, IPropertyViewModelProvider4, IPropertyViewModelProvider3, IPropertyViewModelProvider2, IPropertyViewModelProvider, IHasOnlineMode2, IHasOnlineMode, IHasTagToolBoxItems, IHasToolBoxItems2, IHasToolBoxItems, IGenericInterfaceExtensionProvider, IKeyHandlingView, IVisualElemListProvider, IHasAssociatedOnlineHelpTopic2, IHasAssociatedOnlineHelpTopic, INotifyOnVisibilityChanged, IPropertyViewModelProviderSaveWhenFocusedConditionally, IVisualEditorCopyPasteCounter, IPropertyView2Support {
		/// <summary>
		/// Returns true unless the property view stores a different edit offset than the one
		/// requested for the chosen node. When no element or node is found, the result stays true.
		/// </summary>
		private bool InternSelect(long nPosition, int nLength)
		{
			bool bRedundantPositionMarking = true;
			// Set only for an XY chart position on a config page; it skips the read-back check of
			// the edit offset.
			bool bGlobalPositionInstance = false;
			IVisualSourcePosition14 pos = APEnvironment.CreateVisualSourcePosition();
			long nPositionPart = 0;
			short nLinePositionPart = 0;
			// The column part goes into nColumn, which for configured-input positions later gains
			// extra bits in its upper half.
			PositionHelper.SplitPosition(nPosition, out nPositionPart, out nLinePositionPart);
			int nColumn = nLinePositionPart;
			pos.Position = nPositionPart;
			// A negative element number means no element is addressed, so the background and
			// profile branches at the end are tried instead.
			short nNr = pos.ElementNumber;
			if (nNr >= 0 && CurrentVisualElemList.Count > 0)
			{
				Focus();
				// Clears any existing selection, including web-based selections, so only the
				// located element ends up selected.
				SelectAll(bAll: false);
				IVisualElem newSelectedElem = null;
				IVisualElem conveyingElem = null;
				// Elements implementing IVisualElem6 are looked up by id, which can also yield a
				// conveying element that owns an input configuration. Otherwise the number is a
				// list index, bounds-checked against Count.
				if (CurrentVisualElemList[0] is IVisualElem6)
				{
					FindElementById(nNr, out newSelectedElem, out conveyingElem);
				}
				else if (nNr < CurrentVisualElemList.Count)
				{
					newSelectedElem = CurrentVisualElemList[nNr];
				}
				// The return value is discarded; the call is made only when the element has a
				// description tree.
				if (newSelectedElem != null && newSelectedElem.DescriptionTree != null)
				{
					newSelectedElem.GetPropertyRootNode();
				}
				IPropertyViewNode selectedNode = null;
				if (newSelectedElem != null)
				{
					// Both updates run only for compile positions and can show prompts or dialogs
					// and save and reload the object before a node is chosen.
					if (pos.CompilePosition)
					{
						UpdateArrayBasedElementsIfNecessary(newSelectedElem);
					}
					if (pos.CompilePosition)
					{
						UpdateFrameParametersIfNecessary(newSelectedElem, CurrentVisualObject);
					}
					ushort usError = 0;
					newSelectedElem.Selected = true;
					if (newSelectedElem is IVisualElem15)
					{
						((IVisualElem15)newSelectedElem).FirstSelected = true;
					}
					IVisualSourcePosition10 complete = pos;
					if (pos.IsTypeNodePosition)
					{
						short sTypeNodeId = pos.TypeNodeId;
						// A type node id of -1 leaves the element selected without choosing a
						// property node.
						if (sTypeNodeId != -1)
						{
							Debug.Assert(sTypeNodeId < 4096);
							// When the element type is not installed, the element is deselected
							// again and no node is chosen.
							if (Utilities.IsElementInstalled(newSelectedElem.TypeName))
							{
								IComplexInput refComplexInput = null;
								ITypeNode ttn = FindTypeNodeById(newSelectedElem, sTypeNodeId, out refComplexInput);
								if (ttn != null)
								{
									IVisualSourcePosition9 tnSourcePos = pos;
									// Sub-value positions address a node whose id is the type
									// node's CRC id with constant bits ORed in. Otherwise the
									// plain CRC id is looked up on the element, or on the complex
									// input when the type node belongs to one.
									if (tnSourcePos.IsSubValueConversion || tnSourcePos.IsSubValue)
									{
										long mask3 = 0L;
										mask3 |= 263882790666240L;
										mask3 |= 17592186044416L;
										long preId = ttn.CRCIdNumber;
										preId |= 17592186044416L & mask3;
										selectedNode = (newSelectedElem.GetPropertyNodeAsObject(preId) as IPropertyViewNode);
									}
									else if (refComplexInput == null)
									{
										selectedNode = (newSelectedElem.GetPropertyNodeAsObject(ttn.CRCIdNumber) as IPropertyViewNode);
									}
									else if (refComplexInput is IComplexInput4)
									{
										selectedNode = ((IComplexInput4)refComplexInput).GetPropertyViewNode(ttn.CRCIdNumber);
									}
								}
							}
							else
							{
								newSelectedElem.Selected = false;
							}
						}
					}
					else if (pos.ConfiguredInput)
					{
						IVisualSourcePosition14 configuredInputPos = pos;
						int eventNr = configuredInputPos.ConfiguredInputEventNr;
						int actionNr = configuredInputPos.ConfiguredInputActionNr;
						if (conveyingElem != null)
						{
							IInputConfiguration inputConfiguration = conveyingElem.InputConfiguration;
							// The event index is checked against the configured events, and the
							// node for the addressed action is looked up on the conveying element,
							// not on the selected one.
							if (eventNr >= 0 && eventNr < inputConfiguration.InputEvents.Length)
							{
								IInputAction inputAction = conveyingElem.InputConfiguration.InputEvents[eventNr].Actions[actionNr];
								selectedNode = (conveyingElem.GetPropertyNodeAsObject(inputAction) as IPropertyViewNode);
								// The low six bits of the raw position are shifted into the upper
								// 16 bits of nColumn. For example, raw low bits of 5 add 0x50000
								// to the column.
								int columnOffset = (int)(nPosition & 0x3F);
								nColumn |= columnOffset << 16;
							}
						}
					}
					else if (pos.ElementName)
					{
						Debug.Assert(newSelectedElem.InstanceName != null);
						selectedNode = (newSelectedElem.GetPropertyNodeAsObject(newSelectedElem.InstanceName) as IPropertyViewNode);
					}
					else if (pos.IsElementSpecificPosition(out usError))
					{
						// For a trace element, the node whose path is exactly "Trace" is chosen
						// and nLength is set to 0, so no edit offset is placed later.
						IVisualElemMember member = newSelectedElem.GetVisualElemMember("Trace");
						if (member != null && member.Value is ITraceMgrPacketContainer)
						{
							foreach (ITypeNode type in newSelectedElem.DescriptionTree.TypeNodes)
							{
								if ("Trace".Equals(type.CompletePath))
								{
									selectedNode = (newSelectedElem.GetPropertyNodeAsObject(type.CRCIdNumber) as IPropertyViewNode);
									nLength = 0;
									break;
								}
							}
						}
						// For an XY chart element, the error code goes to the configurator, and
						// the XYChart node is chosen only when the code belongs to its config
						// page.
						string xyChartMemberName = "XYChart";
						member = newSelectedElem.GetVisualElemMember(xyChartMemberName);
						if (member != null && member.Value is IXYChartPropertiesPacketContainer)
						{
							IXYChartConfigurator2 confIF = APEnvironment.XYChartConfigurator;
							confIF.SetPositionError(usError);
							bool bInConfigPage = confIF.IsInConfigPage(usError);
							foreach (ITypeNode type2 in newSelectedElem.DescriptionTree.TypeNodes)
							{
								if (bInConfigPage && xyChartMemberName.Equals(type2.CompletePath))
								{
									selectedNode = (newSelectedElem.GetPropertyNodeAsObject(type2.CRCIdNumber) as IPropertyViewNode);
									bGlobalPositionInstance = true;
									break;
								}
							}
						}
					}
					else if (complete != null && complete.IsAdditionalElementPosition() && Utilities.IsElementInstalled(newSelectedElem.TypeName))
					{
						selectedNode = FindPropertyViewNodeById(newSelectedElem, complete.PropertyViewNodeId);
					}
					// Shows the property view, refreshes its model and selects the node before
					// placing the edit position. An ArgumentOutOfRangeException from the offset
					// calls is ignored and leaves the result true.
					if (selectedNode != null)
					{
						IPropertyViewEx3 propertyView = AssurePropertyViewShown() as IPropertyViewEx3;
						if (propertyView != null)
						{
							propertyView.CheckEditorViewInFront();
							((IPropertyView)propertyView).UpdateModel();
							((IPropertyViewEx2)propertyView).ChangeSelection(new IPropertyViewNode[1] { selectedNode });
							try
							{
								if (nLength > 0)
								{
									propertyView.SetEditPositionOffset(selectedNode, 1, ControlPositionHelper.CombinePosition(nColumn, nLength), false);
									// A read-back that differs from the combined column and length
									// means the view did not take the requested mark.
									if (!bGlobalPositionInstance && propertyView.GetEditPositionOffset(selectedNode, 1) != ControlPositionHelper.CombinePosition(nColumn, nLength))
									{
										bRedundantPositionMarking = false;
									}
								}
							}
							catch (ArgumentOutOfRangeException)
							{
							}
						}
					}
				}
				// Repaints whether or not a property node was found.
				Invalidate();
			}
			else if (pos.VisuBackground)
			{
				// With no element, a background position opens the background editor with the
				// matching page preselected. Otherwise, a compile position flagged for a profile
				// update refreshes the visualization profile.
				OpenBackgroundEditor(pos);
			}
			else if (pos.CompilePosition && pos.VisualizationProfileToUpdate)
			{
				Utilities.UpdateVisualizationProfile();
			}
			return bRedundantPositionMarking;
		}

		/// <summary>
		/// Does nothing while online. When the element's frame parameters need an update, a message
		/// box asks how to proceed, and its choices are stored as options for next time. Only the
		/// update-all choice forces a save and reload through Update.
		/// </summary>
		private void UpdateFrameParametersIfNecessary(IVisualElem selElem, IVisualObject vo)
		{
			if (IsOnline())
			{
				return;
			}
			bool bForceUpdate = false;
			int iFrameInstanceId = 0;
			IMetaObjectStub visu;
			bool bUpdateNecessary = Utilities.CheckFrameParameterUpdateNecessary(vo, selElem, null, ref iFrameInstanceId, out visu);
			if (bUpdateNecessary)
			{
				UpdateFrameParametersMessage messageBox = new UpdateFrameParametersMessage(OptionHelper.UseDialogForFrameParameterUpdate, OptionHelper.UpdateAllForFrameParameterUpdate);
				// Fixed id under which this message box's window state and position are restored
				// and stored.
				Guid dialogStateId = new Guid("{6F31D5CD-20E4-4953-9CCF-ECF9651489B6}");
				DialogHelper.RestoreStateWithPosition(messageBox, dialogStateId);
				if (messageBox.ShowDialog(this) == DialogResult.OK)
				{
					OptionHelper.UseDialogForFrameParameterUpdate = messageBox.UpdateWithDialog;
					OptionHelper.UpdateAllForFrameParameterUpdate = messageBox.UpdateAll;
					if (messageBox.UpdateAll)
					{
						UpdateFrameParametersInAllVisualizations updater = new UpdateFrameParametersInAllVisualizations();
						string[] fileBatchArgs = updater.CreateBatchArguments();
						updater.ExecuteBatch(fileBatchArgs);
						bForceUpdate = true;
					}
					else if (visu != null)
					{
						UpdateFrameParametersDialog updateFrameParametersDialog = new UpdateFrameParametersDialog(((IObject)vo).MetaObject.ProjectHandle, ((IObject)vo).MetaObject.ObjectGuid, bUpdateTaskConfiguration: false, visu, selElem);
						Guid dialogStateIdUpdateFrameParameters = new Guid("{CFDA47B4-32C3-4786-88CD-EAC308A810F3}");
						DialogHelper.RestoreStateWithPosition(updateFrameParametersDialog, dialogStateIdUpdateFrameParameters);
						// Depending on the stored option, the per-element dialog is either shown
						// for confirmation or runs its updates directly. This branch leaves
						// bForceUpdate false.
						if (OptionHelper.UseDialogForFrameParameterUpdate)
						{
							updateFrameParametersDialog.ShowDialog(APEnvironment.FrameForm);
						}
						else
						{
							updateFrameParametersDialog.DoUpdates();
						}
						DialogHelper.StoreState(updateFrameParametersDialog, dialogStateIdUpdateFrameParameters);
					}
				}
				// The message box state is stored even when it was cancelled.
				DialogHelper.StoreState(messageBox, dialogStateId);
			}
			Update(bForceUpdate);
		}

		/// <summary>
		/// False does nothing. True saves and reloads the object, then removes and re-registers its
		/// language model, in that order.
		/// </summary>
		private void Update(bool bUpdate)
		{
			if (bUpdate)
			{
				Save(true);
				Reload();
				APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(_metaObject.ProjectHandle, _metaObject.ObjectGuid);
				if (_metaObject.Object is ILanguageModelProvider)
				{
					ILanguageModelProvider simpleLanguageModelProvider = (ILanguageModelProvider)_metaObject.Object;
					APEnvironment.LanguageModelMgr.PutLanguageModel(simpleLanguageModelProvider, false);
				}
			}
		}

		/// <summary>
		/// Does nothing while online. A table element is checked through a newly created updater,
		/// and any other element through the static check and the _tableElementDataArrayUpdater
		/// field. Either way, the user must answer Yes (the default is No) before the array is
		/// updated and the object is saved and reloaded.
		/// </summary>
		private void UpdateArrayBasedElementsIfNecessary(IVisualElem selElem)
		{
			if (IsOnline())
			{
				return;
			}
			bool bForceUpdate = false;
			if ("Table".Equals(selElem.ElementName) && "VisuFbElemTable".Equals(selElem.TypeName))
			{
				ITableElementDataArrayUpdater elementDataArrayUpdater = APEnvironment.CreateDataArrayComplexPropertyChangeListener();
				if (elementDataArrayUpdater != null && elementDataArrayUpdater.HasArrayDeclarationChanged(selElem, _metaObject.ObjectGuid) && PromptResult.Yes == APEnvironment.MessageService.Prompt(Strings.UpdateDataArray_Question, PromptChoice.YesNo, PromptResult.No, "VisualEditor_UpdateDataArray_Question_Prompt"))
				{
					elementDataArrayUpdater.UpdateDataArray(selElem, _metaObject.ObjectGuid);
					bForceUpdate = true;
				}
			}
			else if (TableElementDataArrayUpdater.HasArrayDeclarationChanged(selElem, _metaObject.ObjectGuid) && PromptResult.Yes == APEnvironment.MessageService.Prompt(Strings.UpdateDataArray_Question1, PromptChoice.YesNo, PromptResult.No, "VisualEditor_UpdateDataArray_Question1_Prompt"))
			{
				_tableElementDataArrayUpdater.UpdateDataArray(selElem, _metaObject.ObjectGuid);
				bForceUpdate = true;
			}
			Update(bForceUpdate);
		}

		/// <summary>
		/// pos may be null, which opens the editor on its default page.
		/// </summary>
		public void OpenBackgroundEditor(IVisualSourcePosition8 pos)
		{
			IVisualObject vo = CurrentVisualObject;
			IBackgroundSettings backgroundSettings = ((IVisualElemList3)vo.VisualElemList).Background;
			BackgroundEditor backgroundEditor = new BackgroundEditor();
			backgroundEditor.Initialize(this, vo.MetaObject.ProjectHandle, vo.MetaObject.ObjectGuid, backgroundSettings);
			if (pos != null)
			{
				if (pos.IsVisuBackgroundColor)
				{
					backgroundEditor.SelectColorPicker();
				}
				else if (pos.IsVisuBackgroundImage)
				{
					backgroundEditor.SelectImageEditorControl();
				}
			}
			if (backgroundEditor.ShowDialog(this) == DialogResult.OK)
			{
				// If no modifiable object is available, the dialog's values are discarded.
				if (GetObjectToModify() == null)
				{
					return;
				}
				backgroundSettings = ((IVisualElemList3)CurrentVisualObject.VisualElemList).Background;
				backgroundSettings.BackgroundBitmapId = backgroundEditor.BackgroundBitmapId;
				backgroundSettings.BackgroundColor = backgroundEditor.BackgroundColor;
				// Named colour and gradient settings exist only on IBackgroundSettings2; other
				// settings receive just the bitmap and colour values.
				if (backgroundSettings is IBackgroundSettings2)
				{
					((IBackgroundSettings2)backgroundSettings).NamedBackgroundColor = backgroundEditor.BackgroundNamedColor;
				}
				backgroundSettings.UseBackgroundBitmap = backgroundEditor.UseBackgroundBitmap;
				backgroundSettings.UseBackgroundColor = backgroundEditor.UseBackgroundColor;
				if (backgroundSettings is IBackgroundSettings2)
				{
					((IBackgroundSettings2)backgroundSettings).UseBackgroundGradient = backgroundEditor.UseBackgroundGradient;
					((IBackgroundSettings2)backgroundSettings).BackgroundGradient = backgroundEditor.BackgroundGradient;
				}
				Invalidate();
			}
		}

		/// <summary>
		/// Marking is not supported here: Mark and UnmarkAll do nothing, and ComparePositions
		/// reports all positions as equal.
		/// </summary>
		public void UnmarkAll(object tag)
		{
		}

		public IEditor Editor => this;

		public void Mark(long nPosition, int nLength, object tag)
		{
		}

		public int ComparePositions(long nPosition1, long nPosition2)
		{
			return 0;
		}

		/// <summary>
		/// Every command is disabled while an application is online, and unknown command GUIDs
		/// return false.
		/// </summary>
		public bool CanExecuteStandardCommand(Guid commandGuid)
		{
			if (OnlineState.OnlineApplication != Guid.Empty)
			{
				return false;
			}
			if (commandGuid == Guids.EditUndo)
			{
				return _undoMgr.CanUndo;
			}
			if (commandGuid == Guids.EditRedo)
			{
				return _undoMgr.CanRedo;
			}
			if (commandGuid == Guids.EditCut)
			{
				return CanCut;
			}
			if (commandGuid == Guids.EditCopy)
			{
				return CanCopy;
			}
			if (commandGuid == Guids.EditPaste)
			{
				return CanPaste;
			}
			if (commandGuid == Guids.EditDelete)
			{
				return CanDelete;
			}
			if (commandGuid == Guids.EditSelectAll)
			{
				return CanSelectAll;
			}
			return false;
		}

		public void ExecuteStandardCommand(Guid commandGuid)
		{
			// Undo and redo need a modifiable object, then refresh the property view, scroll area
			// and display.
			if (commandGuid == Guids.EditUndo)
			{
				if (GetObjectToModify() == null)
				{
					return;
				}
				_undoMgr.Undo();
				UpdatePropertyView();
				UpdateAutoScroll(Rectangle.Empty);
				Invalidate();
			}
			else if (commandGuid == Guids.EditRedo)
			{
				if (GetObjectToModify() == null)
				{
					return;
				}
				_undoMgr.Redo();
				UpdatePropertyView();
				UpdateAutoScroll(Rectangle.Empty);
				Invalidate();
			}
			else if (commandGuid == Guids.EditCut)
			{
				Cut();
			}
			else if (commandGuid == Guids.EditCopy)
			{
				Copy();
			}
			else if (commandGuid == Guids.EditPaste)
			{
				Paste();
			}
			else if (commandGuid == Guids.EditDelete)
			{
				Delete();
			}
			else if (commandGuid == Guids.EditSelectAll)
			{
				SelectAll();
			}
			// Every command, including an unrecognised one, ends with a repaint.
			Invalidate();
		}

		/// <summary>
		/// Both parts reduce to having at least one selected element.
		/// </summary>
		private bool CanCut => CanCopy && CanDelete;

		private void Cut()
		{
			try
			{
				// Copy runs first, so a failed copy throws before anything is deleted, and the
				// error is shown as a message.
				Copy();
				Delete();
			}
			catch (Exception ex)
			{
				APEnvironment.MessageService.Error(ex.Message, "VisualEditor_Cut_Error");
			}
		}

		private bool CanCopy => HasSelectedElements();

		private void Copy()
		{
			try
			{
				Cursor = Cursors.WaitCursor;
				CopyToClipboard();
				// After a copy, each open compound editor that implements the counter interface
				// restarts its paste offset.
				IEnumerable<CompoundVisualEditor> views = APEnvironment.Engine.Frame.GetViews(VisualEditorFactory.TypeGuid).OfType<CompoundVisualEditor>();
				foreach (CompoundVisualEditor view in views)
				{
					(view.VisualEditor as IVisualEditorCopyPasteCounter)?.ResetPasteOffset();
				}
			}
			catch (Exception ex)
			{
				APEnvironment.MessageService.Error(ex.Message, "VisualEditor_Copy_Error");
			}
			finally
			{
				Cursor = Cursors.Default;
			}
		}

		private bool CanPaste
		{
			get
			{
				// Paste is offered when the clipboard holds a byte array. Any exception while
				// reading the clipboard counts as nothing to paste.
				try
				{
					IDataObject iClipData = Clipboard.GetDataObject();
					if (iClipData != null && iClipData.GetDataPresent(typeof(byte[])))
					{
						return true;
					}
				}
				catch
				{
				}
				return false;
			}
		}

		private void Paste()
		{
			try
			{
				// Clipboard errors and paste errors are swallowed silently.
				IDataObject iClipData = Clipboard.GetDataObject();
				IMetaObject meta = GetObjectToModify();
				if (iClipData != null && iClipData.GetDataPresent(typeof(byte[])) && meta != null)
				{
					try
					{
						// One compound action covers the whole paste so that a single undo removes
						// every pasted element. The finally block closes it even if pasting
						// throws.
						_undoMgr.BeginCompoundAction("Paste");
						SetUseNonCompactElementId();
						ChunkedMemoryStream memStream = new ChunkedMemoryStream((byte[])iClipData.GetData(typeof(byte[])));
						// Clears the selection first; each pasted element is selected as it is
						// added, so only the pasted elements remain selected.
						SelectAll(bAll: false);
						PasteFromStream(memStream);
						memStream.Close();
						CurrentVisualElemList.Update(VisualUpdateFlags.ElementList);
						UpdatePropertyView();
						UpdateAutoScroll(Rectangle.Empty);
						Invalidate();
					}
					finally
					{
						_undoMgr.EndCompoundAction();
					}
				}
			}
			catch
			{
			}
		}

		private bool CanDelete => HasSelectedElements();

		private void Delete()
		{
			DeleteSelectedElements();
		}

		/// <summary>
		/// Requires more than one element.
		/// </summary>
		private bool CanSelectAll => CurrentVisualElemList.Count > 1;

		private void SelectAll()
		{
			// Lists implementing IVisualElem7 select only top-level elements; other lists select
			// everything.
			if (CurrentVisualElemList is IVisualElemList7)
			{
				((IVisualElemList7)CurrentVisualElemList).SelectAllTopLevel();
			}
			else
			{
				CurrentVisualElemList.SelectAll(true);
			}
			CheckSelectionForInstalledElements();
		}

		/// <summary>
		/// false clears all selections, including web-based ones. true selects every element and
		/// then checks the selection for installed elements.
		/// </summary>
		public void SelectAll(bool bAll)
		{
			if (!bAll)
			{
				WebBasedEditorIf?.RemoveAllSelections();
			}
			CurrentVisualElemList.SelectAll(bAll);
			if (bAll)
			{
				CheckSelectionForInstalledElements();
			}
			Invalidate();
		}

		public void SelectVisualElem(IVisualElem elem)
		{
			CurrentVisualElemList.SelectAll(false);
			elem.Selected = true;
			Invalidate();
			// The parameterless Control.Update paints the invalidated area immediately, unlike
			// Update(bool), which saves and reloads the object.
			Update();
		}

		/// <summary>
		/// Returns null unless the element is named "Trace" or has type VisuFbElemRuntimeTrace and
		/// its "Trace" member holds a packet container.
		/// </summary>
		private ITraceMgrPacketContainer GetTraceMgrPacketContainerIfElemIsTraceElement(IVisualElem elem)
		{
			ITraceMgrPacketContainer traceMgrPkgs = null;
			if ("Trace".Equals(elem.ElementName) || "VisuFbElemRuntimeTrace".Equals(elem.TypeName))
			{
				IVisualElemMember member = elem.GetVisualElemMember("Trace");
				if (member != null && member.Value != null && member.Value is ITraceMgrPacketContainer)
				{
					traceMgrPkgs = (ITraceMgrPacketContainer)member.Value;
				}
			}
			return traceMgrPkgs;
		}

		/// <summary>
		/// The dictionary is used as a set of distinct packet names with null values. It is empty
		/// when no modifiable object exists or the object does not implement IVisualObject6.
		/// </summary>
		private Dictionary<string, object> CollectAllTracePacketNames()
		{
			Dictionary<string, object> tracePacketNames = new Dictionary<string, object>();
			IMetaObject mo = GetObjectToModify();
			if (mo != null && mo.Object is IVisualObject)
			{
				IVisualObject6 vo = mo.Object as IVisualObject6;
				if (vo != null)
				{
					IVisualElem[] visualElems = vo.GetVisualElems(EVisualElemType.All).ToArray();
					foreach (IVisualElem elem in visualElems)
					{
						ITraceMgrPacketContainer traceMgrPkgs = GetTraceMgrPacketContainerIfElemIsTraceElement(elem);
						if (traceMgrPkgs != null && traceMgrPkgs.Packet != null && traceMgrPkgs.Packet.PacketName != null)
						{
							string name = traceMgrPkgs.Packet.PacketName;
							if (!tracePacketNames.ContainsKey(name))
							{
								tracePacketNames.Add(name, null);
							}
						}
					}
				}
			}
			return tracePacketNames;
		}

		/// <summary>
		/// itvl is null when no meta object exists. Exceptions while reading end the paste
		/// silently, and elements added before the failure stay in place. Any restriction hit is
		/// reported once, after all objects are read.
		/// </summary>
		private void PasteFromStream(Stream stream)
		{
			if (stream == null)
			{
				throw new ArgumentNullException("stream");
			}
			IArchiveReader reader = APEnvironment.CreateBinaryArchiveReader();
			bool bTargetVisuLightRestriction = false;
			ITargetVisuLight itvl = APEnvironment.CreateTargetVisuLight();
			if (_metaObject != null)
			{
				itvl.Initialize(_metaObject.ProjectHandle, _metaObject.ObjectGuid);
			}
			else
			{
				itvl = null;
			}
			Debug.Assert(reader != null);
			reader.Initialize(stream);
			try
			{
				TryPasteFromStream(reader, ref bTargetVisuLightRestriction, itvl);
			}
			catch (Exception)
			{
			}

			if (bTargetVisuLightRestriction)
			{
				string restrictionMessage = Strings.NotSupportedForTargetVisuLight_Error;

				APEnvironment.MessageService.Information(restrictionMessage, "VisualEditor_Paste");
			}
		}

		private void TryPasteFromStream(IArchiveReader reader, ref bool bTargetVisuLightRestriction, ITargetVisuLight itvl)
		{
			// Passed as null on every call. HandleTraceElement receives it by value, so each trace
			// element collects the names again from the object.
			Dictionary<string, object> htTracePacketNames = null;
			CompoundVisualEditor cve = APEnvironment.Engine.Frame.ActiveView as CompoundVisualEditor;
			bool bFirstTime = true;
			// Objects are loaded until Load returns null. After each one, the active compound
			// editor's guid, or Guid.Empty when there is none, is remembered as the last paste
			// target.
			for (object objLoad = reader.Load(); objLoad != null; objLoad = reader.Load())
			{
				PasteObjectLoad(ref bTargetVisuLightRestriction, itvl, htTracePacketNames, cve, bFirstTime, objLoad);
				bFirstTime = false;
				_gdLastPastedVisu = (cve?.ObjectGuid ?? Guid.Empty);
			}
			CheckSelectionForInstalledElements();
		}
		/// <summary>
		/// bLastPastedMatched is true when the clipboard's editor guid equals the active editor's
		/// guid (both null also counts), or else when the active editor was the last paste target.
		/// For example, copying in A and pasting into B gives false on the first paste and true on
		/// the next paste into B.
		/// </summary>
		private void PasteObjectLoad(ref bool bTargetVisuLightRestriction, ITargetVisuLight itvl, IDictionary<string, object> htTracePacketNames, CompoundVisualEditor compoundVisualEditor, bool bFirstTime, object objLoad)
		{
			bool bIsUnsupported = false;
			bool bRemoveElementProperties = false;
			IVisualElem elem = null;
			IHotkeyInput[] hotkeys = null;
			bool bLastPastedMatched = false;
			// A plain element has no hotkeys and leaves bLastPastedMatched false.
			if (objLoad is IVisualElem)
			{
				elem = objLoad as IVisualElem;
			}
			else if (objLoad is VisuEditorClipboardData)
			{
				VisuEditorClipboardData iVisuEditorClipboardData = (VisuEditorClipboardData)objLoad;
				elem = iVisuEditorClipboardData.VisualElement;
				hotkeys = iVisuEditorClipboardData.Hotkeys;
				Guid? editorGuid = iVisuEditorClipboardData.EditorGuid;
				Guid? ObjectGuid = compoundVisualEditor?.ObjectGuid;
				bLastPastedMatched = editorGuid.HasValue == ObjectGuid.HasValue && (!editorGuid.HasValue || editorGuid.GetValueOrDefault() == ObjectGuid.GetValueOrDefault());
				if (!bLastPastedMatched && _gdLastPastedVisu != Guid.Empty)
				{
					ObjectGuid = compoundVisualEditor?.ObjectGuid;
					Guid valueOrDefault = _gdLastPastedVisu;
					bLastPastedMatched = (ObjectGuid.HasValue && ObjectGuid.GetValueOrDefault() == valueOrDefault);
				}
			}
			HandleFirstTimeCall(bFirstTime, bLastPastedMatched);
			HandleTargetVisuLight(ref bTargetVisuLightRestriction, itvl, ref bIsUnsupported, ref bRemoveElementProperties, elem);
			// Unsupported elements are skipped, and only the restriction flag records them.
			if (elem != null && !bIsUnsupported)
			{
				elem.OwningObjectGuid = GetObjectToRead().ObjectGuid;
				RecursiveUpdateGuidsAndNames(elem);
				RemoveElementProperties(itvl, bRemoveElementProperties, elem);
				// Shifts the element by _iPasteOffset on both axes, with limitations applied only
				// when the offset is non-zero.
				OffsetElemWithLimitations(elem, _iPasteOffset, _iPasteOffset, _iPasteOffset != 0);
				elem.Selected = true;
				UpdateElementProperties(elem);
				HandleTraceElement(htTracePacketNames, elem);
				AddVisualElement(null, elem, false, elem.InstanceName, false);
				// Hotkeys are added after the element and refer to it by its Id.
				AddHotkeys(elem, hotkeys);
			}
		}

		private static void RemoveElementProperties(ITargetVisuLight itvl, bool bRemoveElementProperties, IVisualElem elem)
		{
			if (bRemoveElementProperties)
			{
				IVisualElemMemberList elemMemberList = ((IVisualElem5)elem).MemberList;
				// Iterates backwards so that removing a member does not shift members that have
				// not yet been visited.
				for (int iElemMemberIndex = elemMemberList.Count - 1; iElemMemberIndex >= 0; iElemMemberIndex--)
				{
					IVisualElemMember member = elemMemberList[iElemMemberIndex];
					if (!itvl.IsSupportedElementMember(elem, member.Id, false))
					{
						elemMemberList.Remove(member);
					}
				}
			}
		}

		/// <summary>
		/// Names follow "&lt;object name&gt;_Trace&lt;n&gt;", starting at the count of known names
		/// plus one and counting up past used names. For example, with known names {"Main_Trace2"},
		/// n starts at 2, collides, and becomes Main_Trace3.
		/// </summary>
		private void HandleTraceElement(IDictionary<string, object> htTracePacketNames, IVisualElem elem)
		{
			ITraceMgrPacketContainer traceMgrPkgs = GetTraceMgrPacketContainerIfElemIsTraceElement(elem);
			if (traceMgrPkgs != null)
			{
				if (htTracePacketNames == null)
				{
					htTracePacketNames = CollectAllTracePacketNames();
				}
				if (traceMgrPkgs.Packet != null)
				{
					int packetCounter = htTracePacketNames.Count + 1;
					string potentialNewPacketName = string.Format("{0}_Trace{1}", _metaObject.Name, packetCounter);
					while (htTracePacketNames.ContainsKey(potentialNewPacketName))
					{
						packetCounter++;
						potentialNewPacketName = string.Format("{0}_Trace{1}", _metaObject.Name, packetCounter);
					}
					// The new name is added to the set so that later checks against the same set
					// see it.
					traceMgrPkgs.Packet.PacketName = potentialNewPacketName;
					htTracePacketNames.Add(potentialNewPacketName, null);
				}
			}
		}

		/// <summary>
		/// Only IVisualElem6 elements get hotkeys, added as one undoable action through
		/// PerformUndoActions.
		/// </summary>
		private void AddHotkeys(IVisualElem elem, IHotkeyInput[] hotkeys)
		{
			if (hotkeys != null && elem is IVisualElem6)
			{
				IVisualElem6 elemWithId = (IVisualElem6)elem;
				PerformUndoActions(new IUndoableAction[1]
				{
					new AddHotkeysAction(this, hotkeys, elemWithId.Id)
				}, true);
			}
		}
	}
}
