/*
 * Implements the visual editor's selection-driven commands: frame-selection and frame-parameter
 * dialogs, image choice, grouping and ungrouping, lookups of a single selected element of a given
 * type, type-node searches, and generic interface extension forwarding. Most members read
 * CurrentVisualElemList.SelectedElements as their input. When a selection is moved,
 * GroupOrUngroupIfNecessary hands AddElementsToGroup and RemoveElementsFromGroup to
 * CheckForGroupUngroupAction as handlers. That method checks the shared parent with
 * HasSameNestedElementParent, locates a containing group with IsInGroupLocation, and filters with
 * ShouldAddElemToGroup. The group edits run as actions through PerformUndoActions, are mirrored
 * into WebBasedEditorIf when it is present, and end with Invalidate.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.CommandLine;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Projects;
using PELTELOR.ElreVia.Core.Session;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.Command;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.PropertyView2;
using PELTELOR.ElreVia.PropertyView.Editors;
using PELTELOR.ElreVia.UnitConversionObject;
using PELTELOR.ElreVia.VisualEditor.Frameselection;
using PELTELOR.ElreVia.VisualEditor.WebBased;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualPaintCommands;
using PELTELOR.ElreVia.TraceConfigInterface;
using PELTELOR.ElreVia.TrendRecordingObjects;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.Commands;
using PELTELOR.ElreVia.VisuGenerated;
using System.Windows.Media;
using PELTELOR.ElreVia.Core.UI;
using System.Linq.Expressions;
using System.Diagnostics.Contracts;
using PELTELOR.ElreVia.CompilerInterface;
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.ToolBox;
using static PELTELOR.ElreVia.VisualEditor.VisualEditor;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.Core.Components;
using Newtonsoft.Json;
using PELTELOR.ElreVia.ApplicationObject;

namespace PELTELOR.ElreVia.VisualEditor
{
	public partial class VisualEditor : UserControl, IVisualEditor3, IVisualEditor2, IVisualEditor,
		PELTELOR.ElreVia.Core.Views.IEditorView, PELTELOR.ElreVia.Core.Views.IView, PELTELOR.ElreVia.Core.Objects.IEditor,
		PELTELOR.ElreVia.PropertyView.IPropertyViewModelProvider4, PELTELOR.ElreVia.PropertyView.IPropertyViewModelProvider3,
		PELTELOR.ElreVia.PropertyView.IPropertyViewModelProvider2, PELTELOR.ElreVia.PropertyView.IPropertyViewModelProvider,
		PELTELOR.ElreVia.OnlineUI.IHasOnlineMode2, PELTELOR.ElreVia.OnlineUI.IHasOnlineMode,
		PELTELOR.ElreVia.ToolBox.IHasTagToolBoxItems, PELTELOR.ElreVia.ToolBox.IHasToolBoxItems2, PELTELOR.ElreVia.ToolBox.IHasToolBoxItems,
		PELTELOR.ElreVia.Core.IGenericInterfaceExtensionProvider, PELTELOR.ElreVia.Core.Views.IKeyHandlingView, IVisualElemListProvider,
		PELTELOR.ElreVia.Core.OnlineHelp.IHasAssociatedOnlineHelpTopic2, PELTELOR.ElreVia.Core.OnlineHelp.IHasAssociatedOnlineHelpTopic,
		PELTELOR.ElreVia.Core.Views.INotifyOnVisibilityChanged,
		PELTELOR.ElreVia.PropertyView.IPropertyViewModelProviderSaveWhenFocusedConditionally, IVisualEditorCopyPasteCounter,
		PELTELOR.ElreVia.PropertyView2.IPropertyView2Support
	{
		/// <summary>
		/// Shows the frame selection dialog, seeded with the frame's current references and with
		/// whether the element is named "Reference". Only on OK are the chosen visualizations
		/// applied; cancelling changes neither the element nor the stored dialog placement.
		/// </summary>
		private void ShowFrameSelectionEditor(IVisualElem6 elem6, IVisualFrameInfo frameinfo, bool bFromInit)
		{
			var myDlg = new FrameSelectionEditor(_metaObject.ProjectHandle, _metaObject.ObjectGuid,
																						Utilities.GetFrameReferenceObjects(frameinfo), elem6.ElementName.Equals("Reference"));
			// The same GUID keys both RestoreStateWithPosition and StoreState, so the dialog
			// reopens with its last stored placement.
			var LocationGuid = new Guid("{F4D34BA8-2144-4573-B05B-FEC5EC68E741}");

			DialogHelper.RestoreStateWithPosition(myDlg, LocationGuid);

			if (myDlg.ShowDialog(this) == DialogResult.OK)
			{
				DialogHelper.StoreState(myDlg, LocationGuid);

				// Dialog state has already been stored at this point, so a null target only skips
				// the element change.
				IMetaObject objToModify = GetObjectToModify();
				if (objToModify == null)
				{
					return;
				}

				PerformUndoActions(new IUndoableAction[]
					{new ChangeFrameReferencesAction(this, elem6.Id, myDlg.SelectedVisualizations)}, true);

				// The direct resize runs only when called from initialization, and it is skipped
				// when the TypeName is VisuFbTabControl. The branch below tests ElementName
				// "TabControl" instead.
				if (!elem6.TypeName.Equals("VisuFbTabControl") && bFromInit)
				{
					PerformResizeOfFrameAndUpdateScalingValue(myDlg, elem6);
				}

				if (elem6.ElementName.Equals("TabControl"))
				{
					// Reload comes before CheckForUpdateOfScalingValue, and both only run during
					// initialization. The notification, property view refresh and repaint after
					// this block run for any TabControl element.
					if (bFromInit)
					{
						Reload();
						CheckForUpdateOfScalingValue(myDlg, elem6);
					}
					OnVisualElementChanged(elem6, null);
					UpdatePropertyView();
					Invalidate();
				}

			}
		}

		/// <summary>
		/// Opens the parameter dialog for the first visualization in frameinfo only when that visu
		/// has no hierarchical properties and has variables to parameterize; otherwise nothing is
		/// shown. ContainedVisualizations must hold at least one entry, because indexing an empty
		/// collection raises an exception that the catch below does not handle.
		/// </summary>
		private void ShowUpdateFrameParametersDialog(IVisualElem6 elem6, IVisualFrameInfo frameinfo)
		{
			try
			{
				int iDeviceHandle;
				Guid gdDeviceIdent;
				// The visualization is searched for starting from the parent object's GUID; when
				// it is not found, the method ends without any dialog.
				if (APEnvironment.CreateVisualizationAlgorithmHelper().FindVisualization(
						frameinfo.ContainedVisualizations[0],
						_metaObject.ProjectHandle,
						_metaObject.ParentObjectGuid,
						out iDeviceHandle,
						out gdDeviceIdent))
				{

					IMetaObjectStub stubVisu = APEnvironment.ObjectMgr.GetMetaObjectStub(
						_metaObject.ProjectHandle, _metaObject.ObjectGuid);

					IVisualInterfaceService visInterfaceSrvc = APEnvironment.CreateVisualInterfaceService();

					IVisualObject visu = APEnvironment.ObjectMgr.GetObjectToRead(iDeviceHandle, gdDeviceIdent).Object as IVisualObject;

					visInterfaceSrvc.Initialize(visu);

					// Only the variables requested for initialization are examined to decide
					// whether anything needs parameterizing.
					var variables = visInterfaceSrvc.GetVariables(GetVariablesRequest.Initialization);

					if (!ContainsHierarchicalProperties(visu) && ContainsVariablesToParameterize(variables))
					{
						IMetaObjectStub newframestub = APEnvironment.ObjectMgr.GetMetaObjectStub(iDeviceHandle, gdDeviceIdent);

						UpdateFrameParametersDialog dlg = new UpdateFrameParametersDialog(stubVisu.ProjectHandle, stubVisu.ObjectGuid, false, newframestub, elem6);

						var LocationGuid = new Guid("{CFDA47B4-32C3-4786-88CD-EAC308A810F3}");

						DialogHelper.RestoreStateWithPosition(dlg, LocationGuid);

						// Unlike the frame selection dialog, this one is owned by
						// APEnvironment.FrameForm. Its placement is stored whatever the dialog
						// result.
						dlg.ShowDialog(APEnvironment.FrameForm);

						DialogHelper.StoreState(dlg, LocationGuid);
					}
				}
			}
			catch (UpdateFrameParametersNothingToDoException)
			{
				//do nothing
			}
		}

		/// <summary>
		/// Requires exactly one selected element, named "Image" and implementing IVisualElem6;
		/// otherwise it throws InvalidOperationException. An image whose m_stStaticID member holds
		/// a non-empty value is left unchanged.
		/// </summary>
		internal void ExecuteChooseImage()
		{
			IVisualElem[] elems = CurrentVisualElemList.SelectedElements;
			if (elems.Length != 1 || elems[0].ElementName != "Image")
			{
				throw new InvalidOperationException(Strings.SingleSelectedImageNecessary);
			}

			IVisualElem6 elem = elems[0] as IVisualElem6;
			if (elem == null)
			{
				throw new InvalidOperationException("Implementation of IVisualElem6 necessary");
			}

			if (elem is IVisualElem8)
			{
				var strMemberValue = (elem as IVisualElem8).GetVisualElemMember("m_stStaticID", false, null);

				if (strMemberValue != null)
				{
					if (!String.IsNullOrEmpty(strMemberValue.Value.ToString()))
					{
						//find Image only if currently no static Id is set
						return;
					}
				}
			}

			var Img_Helper = APEnvironment.CreateInputAssistantImagePoolTreeTableViewEditor();
			Img_Helper.Initialize(_metaObject.ProjectHandle, _metaObject.ObjectGuid);

			// A null or empty return from the image pool dialog is treated as no choice, so
			// SetImageRect is not called.
			string imagestr = Img_Helper.OpenImagePoolInputAssistantDialog(null, this, string.Empty);

			if (!string.IsNullOrEmpty(imagestr))
			{
				SetImageRect(imagestr, elem);
			}
		}

		/// <summary>
		/// Groups the selection under a fresh id. The identifications are collected in selection
		/// order.
		/// </summary>
		internal void GroupSelectedElements()
		{
			var ids = new List<Guid>();
			foreach (var elem in CurrentVisualElemList.SelectedElements)
			{
				ids.Add(elem.Identification);
			}

			// SetUseNonCompactElementId runs before UniqueId is read, so the id passed to the
			// action is obtained after that call.
			SetUseNonCompactElementId();
			var uniqueId = UniqueId;
			PerformUndoActions(new IUndoableAction[] {new GroupSelectedElementsAction(this, ids.ToArray(), uniqueId)},
				true);

			Invalidate();
		}

		internal void UngroupSelectedGroups()
		{
			// Only selected elements that Utilities.IsGroupElement accepts are ungrouped, and
			// other selected elements are ignored. With no selected groups, the action receives an
			// empty array.
			var groups = CurrentVisualElemList.SelectedElements.Where(elem => Utilities.IsGroupElement(elem)).ToArray();
			PerformUndoActions(new IUndoableAction[] {new UngroupSelectedGroupsAction(this, groups)}, true);

			Invalidate();
		}
		/// <summary>
		/// Resets the three outputs before the recursive search, which only ever sets them.
		/// Example: suppose a group at (0,0,200,200) holds a nested group at (10,10,50,50), and the
		/// selection bounds are (20,20,10,10). Both groups contain the bounds, and the nested one
		/// is visited later, so ident ends as the nested group's id.
		/// </summary>
		private void IsInGroupLocation(Rectangle surrRect, IVisualElem elemGroup, IVisualElem elemToInsert, out bool bIsInGroup, out Guid ident, out bool alreadyContained)
		{
			bIsInGroup = false;
			ident = Guid.Empty;
			alreadyContained = false;
			IsInGroupLocationRecursive(surrRect, elemGroup, elemToInsert, ref bIsInGroup, ref ident, ref alreadyContained);
		}

		/// <summary>
		/// Visits groups depth-first, and each containing group overwrites the outputs, so the last
		/// match in visit order wins. alreadyContained reflects only that last match.
		/// </summary>
		private void IsInGroupLocationRecursive(Rectangle surrRect, IVisualElem elemGroup, IVisualElem elemToInsert, ref bool bIsInGroup, ref Guid ident, ref bool alreadyContained)
		{
			Rectangle rGroup = new Rectangle();
			var groupElem = elemGroup as IVisualElem13;
			if (groupElem != null)
			{
				ScaledElementPropertiesCache.DetermineFrameType(elemGroup.DescriptionTree);
				groupElem.GetRect(ref rGroup, true, true, true);

				// Excluding elemToInsert stops a selected group from being reported as its own
				// target.
				if (rGroup.Contains(surrRect) && elemToInsert != elemGroup)
				{
					bIsInGroup = true;
					ident = elemGroup.Identification;
					var iVisualElem13 = elemToInsert as IVisualElem13;
					alreadyContained = iVisualElem13 != null && iVisualElem13.NestedElementParent == elemGroup;
				}

				// Nested groups are searched whether or not this group's rectangle contained
				// surrRect.
				foreach (var elem in groupElem.NestedElements)
				{
					if (Utilities.IsGroupElement(elem))
					{
						var ele13 = elem as IVisualElem13;
						if (ele13 != null)
						{
							IsInGroupLocationRecursive(surrRect, elem, elemToInsert, ref bIsInGroup, ref ident, ref alreadyContained);
						}
					}
				}
			}
		}
		
		internal bool HasSameNestedElementParent()
		{
			bool bHasParent;
			return HasSameNestedElementParent(CurrentVisualElemList.SelectedElements, out bHasParent);
		}

		internal bool HasSameNestedElementParent(out bool bHasParent)
		{
			return HasSameNestedElementParent(CurrentVisualElemList.SelectedElements, out bHasParent);
		}

		/// <summary>
		/// Returns true when every element implements IVisualElem13 and either none has a nested
		/// parent or all share the same one; bHasParent tells which case applied. An empty array
		/// returns false. Trace: parents [P, P] give true with bHasParent true, while [P, null] and
		/// [null, P] both give false.
		/// </summary>
		internal bool HasSameNestedElementParent(IVisualElem[] elems, out bool bHasParent)
		{
			bHasParent = false;
			if (elems.Length < 1)
			{
				return false;
			}

			IVisualElem actNPE = null;
			int iIndex = 0;
			foreach (var vElem in elems)
			{
				var vElem13 = vElem as IVisualElem13;
				if (vElem13 == null)
				{
					return false;
				}

				// Only the first element may fix the reference parent. A later element with a
				// parent after a parentless first element fails in the third branch below.
				if (vElem13.NestedElementParent != null && actNPE == null && iIndex == 0)
				{
					actNPE = vElem13.NestedElementParent;
				}
				else if (vElem13.NestedElementParent == null && actNPE != null)
				{
					return false;
				}
				else if (vElem13.NestedElementParent != null && actNPE == null && iIndex != 0)
				{
					return false;
				}
				else if (vElem13.NestedElementParent != null && actNPE != null && iIndex != 0 && vElem13.NestedElementParent != actNPE)
				{
					return false;
				}

				iIndex++;
			}

			bHasParent = actNPE != null;
			return true;
		}

		private void GroupOrUngroupIfNecessary(bool shiftPressed)
		{
			// The ungroup handler always receives the move flag from CheckForGroupUngroupAction,
			// and the lambdas convert the id lists to arrays.
			CheckForGroupUngroupAction(shiftPressed,
				(group, affectedElems) => AddElementsToGroup(group, affectedElems.ToArray()),
				(group, affectedElems, moveOnly) => RemoveElementsFromGroup(group, affectedElems.ToArray(), moveOnly));
		}

		/// <summary>
		/// if necessary ask the current group-handling and perform the neccessary actions
		/// </summary>
		/// <param name="shiftPressed"/>
		/// <param name="groupHandler"/>
		/// <param name="ungroupHandler"/>
		private void CheckForGroupUngroupAction(bool shiftPressed, GroupHandler groupHandler, UngroupHandler ungroupHandler)
		{
			Debug.Assert(groupHandler != null, "groupHandler != null");
			Debug.Assert(ungroupHandler != null, "ungroupHandler != null");
			// check for group/ungroup
			bool bHasSameParent = false;
			// A false result also covers an empty selection, which protects the
			// selectedElements[0] accesses below. Success also guarantees that every selected
			// element implements IVisualElem13, so the casts that follow succeed.
			if (!HasSameNestedElementParent(CurrentVisualElemList.SelectedElements, out bHasSameParent))
			{
				return;
			}

			var affectedElemIds = new List<Guid>();

			foreach (var affectedElem in CurrentVisualElemList.SelectedElements)
			{
				affectedElemIds.Add(affectedElem.Identification);
			}

			var selectedElements = new List<IVisualElem>();
			selectedElements.AddRange(CurrentVisualElemList.SelectedElements);

			var actSelectedElem = selectedElements[0] as IVisualElem13;

			// Builds the union of all selected rectangles, using Rectangle.Empty as the "not yet
			// set" marker. Example: (10,10,20,20) and (40,5,10,10) give (10,5,40,25).
			Rectangle surrR = new Rectangle();
			foreach (var vElem in selectedElements)
			{
				Rectangle r = new System.Drawing.Rectangle();
				((IVisualElem13)vElem).GetRect(ref r, true, true, true);
				if (surrR == Rectangle.Empty)
				{
					surrR = r;
				}
				else
				{
					surrR = Rectangle.Union(r, surrR);
				}
			}

			// bHasSameParent is checked first, so NestedElementParent is known to be non-null
			// before it is dereferenced. This block only runs when that parent is a GroupBox whose
			// frame type is ScaleType.Pos.
			if (bHasSameParent && ScaledElementPropertiesCache.DetermineFrameType(((IVisualElem13)selectedElements[0]).NestedElementParent.DescriptionTree) == ScaleType.Pos &&
				((IVisualElem13)selectedElements[0]).NestedElementParent.ElementName == "GroupBox")
			{
				Rectangle gridRect = new Rectangle();
				var nestedVisElem13 = actSelectedElem.NestedElementParent as IVisualElem13;
				if (nestedVisElem13 != null)
				{
					nestedVisElem13.GetRect(ref gridRect, true, true, true);
				}
				else
				{
					// A parent without IVisualElem13 uses the three-argument GetRect, with its
					// origin then reset to zero.
					actSelectedElem.NestedElementParent.GetRect(ref gridRect, true, true);
					gridRect.X = 0;
					gridRect.Y = 0;
				}

				// first check if must be ungrouped
				if (!gridRect.Contains(surrR))
				{
					// Example: for a GroupBox at (0,0,100,100), selection bounds of (90,90,20,20)
					// reach 110, so the elements are removed from it in move mode.
					ungroupHandler.Invoke(actSelectedElem.NestedElementParent.Identification, affectedElemIds.ToArray(), true);
				}
				else
				{
					var actIdent = actSelectedElem.NestedElementParent.Identification;
					Guid insertLocationIdent;
					bool bIsInGroup, alreadyContained;
					IsInGroupLocation(surrR, actSelectedElem.NestedElementParent, selectedElements[0], out bIsInGroup, out insertLocationIdent, out alreadyContained);
					// The selection leaves its GroupBox in move mode only when it lies inside a
					// different nested group that it does not already belong to, and
					// ShouldAddElemToGroup agrees.
					if (insertLocationIdent != Guid.Empty && actIdent != insertLocationIdent && !alreadyContained)
					{
						if (ShouldAddElemToGroup(insertLocationIdent, shiftPressed))
						{
							ungroupHandler.Invoke(actSelectedElem.NestedElementParent.Identification, affectedElemIds, true);
						}
					}
				}
			}

			// The loop below scans this copy, so changes the handlers make to
			// CurrentVisualElemList do not alter the set being scanned.
			var allElements = new List<IVisualElem>();

			foreach (IVisualElem vElem in CurrentVisualElemList)
			{
				allElements.Add(vElem);
			}

			foreach (var vElem in allElements)
			{
				// Candidates are unselected groups other than the first selected element. Every
				// candidate that contains the bounds can invoke groupHandler, so one call may add
				// to more than one group.
				if (Utilities.IsGroupElement(vElem) &&
					vElem is IVisualElem13 &&
				  vElem != selectedElements[0] &&
					!vElem.Selected)
				{
					Guid insertLocationIdent;
					bool bIsInGroup, alreadyContained;
					IsInGroupLocation(surrR, vElem, selectedElements[0], out bIsInGroup, out insertLocationIdent, out alreadyContained);
					if (bIsInGroup && !alreadyContained)
					{
						if (ShouldAddElemToGroup(insertLocationIdent, shiftPressed))
						{
							groupHandler.Invoke(insertLocationIdent, affectedElemIds);
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns false for an unknown id. Otherwise, Shift inverts the result: an element for
		/// which IsGroupElement(ielem, true) is false accepts elements by default and refuses them
		/// with Shift held, and one for which it is true does the reverse.
		/// </summary>
		private bool ShouldAddElemToGroup(Guid groupIdent, bool shiftPressed)
		{
			var ielem = FindElementByIdentification(groupIdent);
			if (ielem == null)
			{
				return false;
			}
			else
			{
				return !Utilities.IsGroupElement(ielem, true) ^ shiftPressed;
			}
		}

		/// <summary>
		/// The undoable action runs first, and the elements are then looked up and mirrored into
		/// the web-based editor. That mirroring is skipped when WebBasedEditorIf is null.
		/// </summary>
		internal void AddElementsToGroup(Guid gdGroup, Guid[] selectedIds)
		{
			PerformUndoActions(new IUndoableAction[] {new AddElementsToGroupAction(this, selectedIds, gdGroup)}, true);

			var actGrp = FindElementByIdentification(gdGroup);
			foreach (var id in selectedIds)
			{
				var actElem = FindElementByIdentification(id);
				WebBasedEditorIf?.AddElementToGroup(actElem, actGrp);
			}

			Invalidate();
		}
		/// <summary>
		/// In delete mode, the web-based editor removal and its lookups happen before the action
		/// runs. In move mode, the lookups and RemoveElementFromGroup happen after it.
		/// </summary>
		internal void RemoveElementsFromGroup(Guid gdGroup, Guid[] selectedIds, bool bMoveInsteadOfDelete)
		{
			if (!bMoveInsteadOfDelete)
			{
				foreach(var id in selectedIds)
				{
					var actElem = FindElementByIdentification(id);
					WebBasedEditorIf?.RemoveElement(actElem);
				}
			}

			PerformUndoActions(new IUndoableAction[]
				{new RemoveElementsFromGroupAction(this, selectedIds, gdGroup, bMoveInsteadOfDelete)}, true);

			if (bMoveInsteadOfDelete)
			{
				var actGrp = FindElementByIdentification(gdGroup);
				foreach(var id in selectedIds)
				{
					var actElem = FindElementByIdentification(id);
					WebBasedEditorIf?.RemoveElementFromGroup(actElem, actGrp);
				}
			}

			Invalidate();
		}

		/// <summary>
		/// Runs the same action as RemoveElementsFromGroup, but leaves the web-based editor
		/// untouched.
		/// </summary>
		internal void MoveElementsInGroup(Guid gdGroup, Guid[] selectedIds, bool bMoveInsteadOfDelete)
		{
			PerformUndoActions(new IUndoableAction[]
				{new RemoveElementsFromGroupAction(this, selectedIds, gdGroup, bMoveInsteadOfDelete)}, true);

			Invalidate();
		}
		/// <summary>
		/// Reorders the elements within the group, with direction and step taken from bInFront and
		/// bByOne.
		/// </summary>
		internal void MoveElementsInGroupOrder(Guid gdGroup, Guid[] selectedIds, bool bInFront, bool bByOne)
		{
			PerformUndoActions(new IUndoableAction[] { new MoveElementsInGroupAction(this, selectedIds, gdGroup, bInFront, bByOne) }, true);
			Invalidate();
		}

		/// <summary>
		/// Null unless exactly one element is selected, its TypeName matches case-insensitively,
		/// and it implements IVisualElem8. The banner and trace properties below follow the same
		/// rule.
		/// </summary>
		internal IVisualElem8 CurrentlySelectedAlarmTable
		{
			get
			{
				IVisualElem8 ret = null;

				IVisualElem[] elems = CurrentVisualElemList.SelectedElements;
				if (elems.Length == 1 && elems[0].TypeName.Equals("VisuFbElemAlarmTable", StringComparison.OrdinalIgnoreCase))
				{
					ret = elems[0] as IVisualElem8;
				}

				return ret;
			}
		}

		internal IVisualElem8 CurrentlySelectedAlarmBanner
		{
			get
			{
				IVisualElem8 ret = null;

				IVisualElem[] elems = CurrentVisualElemList.SelectedElements;
				if (elems.Length == 1 && elems[0].TypeName.Equals("VisuFbElemAlarmBanner", StringComparison.OrdinalIgnoreCase))
				{
					ret = elems[0] as IVisualElem8;
				}

				return ret;
			}
		}

		internal IVisualElem8 CurrentlySelectedTrace
		{
			get
			{
				IVisualElem8 ret = null;

				IVisualElem[] elems = CurrentVisualElemList.SelectedElements;
				if (elems.Length == 1 && elems[0].TypeName.Equals("VisuFbElemRuntimeTrace", StringComparison.OrdinalIgnoreCase))
				{
					ret = elems[0] as IVisualElem8;
				}

				return ret;
			}
		}

		/// <summary>
		/// returns the currently selected trend if any
		/// </summary>
		/// <param name="iIndexOfTrendWithinAllTrends">if returned trend is not null: index of trend element with respect to other trend elements (1 based)</param>
		/// <returns>the currently selected trend if any, null otherwise</returns>
		internal IVisualElem8 GetCurrentlySelectedTrend(out int iIndexOfTrendWithinAllTrends)
		{
			return GetCurrentlySelectedElement("VisuFbElemTrend", out iIndexOfTrendWithinAllTrends);
		}

		/// <summary>
		/// returns the currently selected trend if any
		/// </summary>
		/// <param name="iIndexOfXYChartdWithinAllTrends">if returned chart is not null: index of chart element with respect to other chart elements (1 based)</param>
		/// <returns>the currently selected trend if any, null otherwise</returns>
		internal IVisualElem8 GetCurrentlySelectedXYChart(out int iIndexOfXYChartdWithinAllTrends)
		{
			return GetCurrentlySelectedElement("VisuFbElemXYChart", out iIndexOfXYChartdWithinAllTrends);
		}

		/// <summary>
		/// The index counts elements of the given TypeName in CurrentVisualElemList up to and
		/// including the selected one, and it is -1 when nothing matches. Example: for [Trend,
		/// Rect, Trend(selected)], the result is 2. If the selected element is not in this list,
		/// the index ends as the total count of that type.
		/// </summary>
		internal IVisualElem8 GetCurrentlySelectedElement(string elementName, out int iIndexOfWithinAllElements)
		{
			iIndexOfWithinAllElements = -1;

			IVisualElem8 ret = null;

			IVisualElem[] elems = CurrentVisualElemList.SelectedElements;
			if (elems.Length == 1 && elems[0].TypeName.Equals(elementName, StringComparison.OrdinalIgnoreCase))
			{
				ret = elems[0] as IVisualElem8;
			}

			if (ret != null)
			{
				IVisualElemList lst = CurrentVisualElemList;
				int iCnt = lst.Count;
				int i = 0;
				iIndexOfWithinAllElements = 0;
				bool found = false;
				while (i < iCnt && !found)
				{
					IVisualElem act = lst[i];
					if (act.TypeName.Equals(elementName, StringComparison.OrdinalIgnoreCase))
					{
						iIndexOfWithinAllElements++;
						found = (act == ret);
					}
					// i stops advancing once the match is found, which ends the loop with the
					// counter at the match.
					if (!found)
					{
						i++;
					}
				}
			}

			return ret;
		}

		internal void UpdateAndInvalidate()
		{
			UpdatePropertyView();
			Invalidate();
		}

		private ITypeNode FindTypeNodeById(IVisualElem elem, short sId, out IComplexInput complexInput)
		{
			return FindTypeNodeByPredicate(elem, node => node.IdNumber == sId, out complexInput);
		}

		/// <summary>
		/// Only the root's direct children are compared with sID, without descending further. Null
		/// is returned when the root is not an IPropertyViewNode2.
		/// </summary>
		private IPropertyViewNode FindPropertyViewNodeById(IVisualElem elem, string sID)
		{
			Debug.Assert(elem != null);
			Debug.Assert(sID != null);

			IPropertyViewNode2 rootNode = elem.GetPropertyRootNode() as IPropertyViewNode2;
			if (rootNode != null)
			{
				for (int i = 0; i < rootNode.ChildCount; i++)
				{
					IPropertyViewNode3 node = rootNode.GetChild(i) as IPropertyViewNode3;
					if (node != null && node.GetId() == sID)
					{
						return node;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Performs the same two-stage search as FindTypeNodeByPredicate.
		/// </summary>
		private ITypeNode FindPropertyNodeByPredicate(IVisualElem elem, Predicate<ITypeNode> pred, out IComplexInput complexInput)
		{
			complexInput = null;
			foreach (var tn in elem.DescriptionTree.TypeNodes)
			{
				ITypeNode res = FindTypeNodeByPred(tn, pred);
				if (res != null)
				{
					return res;
				}
			}

			foreach (var ci in elem.InputConfiguration.ComplexInputs)
			{
				foreach (var tn in ci.DescriptionTree.TypeNodes)
				{
					ITypeNode res = FindTypeNodeByPred(tn, pred);
					if (res != null)
					{
						complexInput = ci;
						return res;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Searches the element's own description tree first, then each complex input's tree in
		/// order. complexInput is non-null only when the match came from a complex input.
		/// </summary>
		private ITypeNode FindTypeNodeByPredicate(IVisualElem elem, Predicate<ITypeNode> pred, out IComplexInput complexInput)
		{
			complexInput = null;
			foreach (var tn in elem.DescriptionTree.TypeNodes)
			{
				ITypeNode res = FindTypeNodeByPred(tn, pred);
				if (res != null)
				{
					return res;
				}
			}

			foreach (var ci in elem.InputConfiguration.ComplexInputs)
			{
				foreach (var tn in ci.DescriptionTree.TypeNodes)
				{
					ITypeNode res = FindTypeNodeByPred(tn, pred);
					if (res != null)
					{
						complexInput = ci;
						return res;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Performs a pre-order depth-first search in which the parent is tested before its
		/// children, and the first match found is returned.
		/// </summary>
		private ITypeNode FindTypeNodeByPred(ITypeNode tnParent, Predicate<ITypeNode> pred)
		{
			Debug.Assert(tnParent != null);
			Debug.Assert(pred != null);
			if (pred(tnParent))
			{
				return tnParent;
			}

			foreach (ITypeNode tn in tnParent)
			{
				ITypeNode res = FindTypeNodeByPred(tn, pred);

				if (res != null)
				{
					return res;
				}
			}

			return null;
		}

		/// <summary>
		/// Returns null when the opened view is not an IPropertyView.
		/// </summary>
		private IPropertyView AssurePropertyViewShown()
		{
			return APEnvironment.Engine.Frame.OpenView(Guids.EffectivePropertyViewFactoryGuid, null) as IPropertyView;
		}

		/// <summary>
		/// Only sets the logout flag and records the current tick count as its start time; no
		/// logout happens in this handler.
		/// </summary>
		private void OnVisuConnectionError(object sender, EventArgs e)
		{
			_bLogoutOnNextMonitoringTick = true;
			_lLogoutOnNextMonitoringTickStartTime = Utilities.TickCount;
		}

#region IGenericInterfaceExtensionProvider
		/// <summary>
		/// Forwards to _baseGenericInterfaceExtensionProvider and throws NotImplementedException
		/// when it is null. DetachFromEvent and RaiseEvent below behave the same way.
		/// </summary>
		public void AttachToEvent(string stEvent, GenericEventDelegate callback)
		{
			if (_baseGenericInterfaceExtensionProvider != null)
			{
				_baseGenericInterfaceExtensionProvider.AttachToEvent(stEvent, callback);
			}
			else
			{
				throw new NotImplementedException();
			}
		}

		public void DetachFromEvent(string stEvent, GenericEventDelegate callback)
		{
			if (_baseGenericInterfaceExtensionProvider != null)
			{
				_baseGenericInterfaceExtensionProvider.DetachFromEvent(stEvent, callback);
			}
			else
			{
				throw new NotImplementedException();
			}
		}

		public void RaiseEvent(string stEvent, XmlDocument eventData)
		{
			if (_baseGenericInterfaceExtensionProvider != null)
			{
				_baseGenericInterfaceExtensionProvider.RaiseEvent(stEvent, eventData);
			}
			else
			{
				throw new NotImplementedException();
			}
		}

		/// <summary>
		/// Exactly seven names report true, using case-sensitive matching. Any other non-null name
		/// returns false, and null throws.
		/// </summary>
		public bool IsFunctionAvailable(string stFunction)
		{
			if (stFunction == null)
			{
				throw new ArgumentNullException("stFunction");
			}

			switch (stFunction)
			{
				case "GetTopmostNode":
				case "SetTopmostNode":
				case "GetExpandedNodes":
				case "SetExpandedNodes":
				case "DoNotSaveProvider":
				case "GetExpansionType":
				case "GetPersistenceGuid":
					return true;
				default:
					return false;
			}
		}
#endregion
	}
}
