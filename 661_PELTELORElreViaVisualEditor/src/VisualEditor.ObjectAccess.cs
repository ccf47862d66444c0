namespace PELTELOR.ElreVia.VisualEditor
{
	using System.Runtime.CompilerServices;
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.Drawing;
	using System.Windows.Forms;
	using System;

	using PELTELOR.ElreVia;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core.Undo;
	using PELTELOR.ElreVia.Core.Printing;
	using PELTELOR.ElreVia.Core.Views;
	using PELTELOR.ElreVia.Core.Messages;
	using PELTELOR.ElreVia.DeviceObject;

	using PELTELOR.ElreVia.Controls.Controls;
	using PELTELOR.ElreVia.OnlineUI;
	using PELTELOR.ElreVia.Online;
	using PELTELOR.ElreVia.PropertyView;
	using PELTELOR.ElreVia.TaskConfigUtilities;

	using PELTELOR.ElreVia.VisualElem;

	using PELTELOR.ElreVia.VisualObject;

	using PELTELOR.ElreVia.VisualEditor.OfflinePainting;
	using PELTELOR.ElreVia.VisualEditor.WebBased;
	using PELTELOR.ElreVia.TraceConfigInterface;
	using PELTELOR.ElreVia.VisuGenerated;
	using PELTELOR.ElreVia.VisualElemRepository;


	/// <summary>
	/// User control for editing visualization objects graphically
	/// </summary>
	public partial class VisualEditor : UserControl, IVisualEditor
	{
		#region Methods

		private bool IsSnappingStopByKey(SnapActivityType activity, Point mousePos)
		{
			bool hasChanged = false;
			// While Alt is held, snapping stays suspended and snap state is cleared on every call;
			// releasing Alt restarts snapping from the current mouse position.
			if ((Control.ModifierKeys == Keys.Alt))
			{
				hasChanged = true;
				if(!_isSnappingStopByKey)
				{
					_isSnappingStopByKey = true;
					// The first Alt press during a start activity reports no change, because there
					// is no running snap to interrupt yet.
					if((activity == SnapActivityType.SnapStart) || IsStartAsPointActivity(activity))
					{
						hasChanged = false;
					}
				}
				DoResetForStart();
				_slRender = null;
				HandleSnapInWebBasedEditor(_slRender);
			}
			else
			{
				if(_isSnappingStopByKey)
				{
					_isSnappingStopByKey = false;
					// FRQ 433 - restarting does not work when clicking directly on an element
					SnapLineApproachDirections lineDirection;
					PerformSnapActivity(SnapActivityType.SnapReset, mousePos, out lineDirection);
					// Snapping must be reset before restarting, and restarted the same way it was
					// last begun (as a point or as a normal start), otherwise a restart by
					// clicking directly on an element fails.
					if (IsStartAsPointActivity(_lastStartType))
					{
						PerformSnapActivity(SnapActivityType.SnapReStartAsPoint, mousePos, out lineDirection);
					}
					else
					{
						PerformSnapActivity(SnapActivityType.SnapStart, mousePos, out lineDirection);
					}
					// End of FRQ 433
					_slRender = null;
					HandleSnapInWebBasedEditor(_slRender);
					hasChanged = true;
				}
			}

			return hasChanged;
		}

		private void DoResetForStart()
		{
			_lineSnappedDirHor = null;
			_lineSnappedDirVer = null;
			// Reset the 'done' flag for both lines
			SnapLineHelper.SnappedOutDone(true, false);
			SnapLineHelper.SnappedOutDone(false, false);
		}

		private void MaybePerformAutoScroll(System.Drawing.Point mousePosition)
		{
			// Scrolling is throttled to one step per 50 ticks; the unchecked subtraction keeps the
			// interval correct when the tick counter wraps.
			if (unchecked(Utilities.TickCount - _lastAutoScrollTime) < 50)
			{
				return;
			}

			int deltaX = 0;
			int deltaY = 0;

			// The scroll step equals how far the mouse lies outside the client area, e.g. Y = -30
			// scrolls up by 30 and Y = Height + 12 scrolls down by 12.
			if (mousePosition.X < 0)
			{
				deltaX = mousePosition.X;
			}
			else
			{
				if (mousePosition.X > this.Width)
				{
					deltaX = mousePosition.X - this.Width;
				}
			}
			if (mousePosition.Y < 0)
			{
				deltaY = mousePosition.Y;
			}
			else
			{
				if (mousePosition.Y > this.Height)
				{
					deltaY = mousePosition.Y - this.Height;
				}
			}
			if (deltaX != 0 || deltaY != 0)
			{
				// AutoScrollPosition reads negative but must be set positive, hence the sign flip
				// before adding the delta.
				int newHorizontal = -this.AutoScrollPosition.X + deltaX;
				int newVertical = -this.AutoScrollPosition.Y + deltaY;
				this.AutoScrollPosition = new Point(newHorizontal, newVertical);
				_lastAutoScrollTime = Utilities.TickCount;
			}
		}

		private void CheckSelectionForInstalledElements()
		{
			foreach (IVisualElem elem in CurrentVisualElemList.SelectedElements)
			{
				RecursiveCheckSelectionForInstalledElements(elem);
			}
		}

		private void RecursiveCheckSelectionForInstalledElements(IVisualElem elem)
		{
			Debug.Assert(elem != null);
			// Elements whose type is not installed are deselected and reported as a warning;
			// nested elements are checked too, even when the container was already dropped.
			if (!Utilities.IsElementInstalled(elem.TypeName))
			{
				elem.Selected = false;
				_missingElementsReporting.ReportMissing(elem.ElementName, _metaObject.ProjectHandle, _metaObject.ObjectGuid, Severity.Warning);
			}
			IVisualElem5 nestedElemsContainer;
			IVisualElem[] nestedElems;
			if (Utilities.IsNestedElement(elem, out nestedElemsContainer, out nestedElems))
			{
				foreach (IVisualElem nestedElem in nestedElems)
				{
					RecursiveCheckSelectionForInstalledElements(nestedElem);
				}
			}
		}

		private void GetGridOffset(ref int xOff, ref int yOff)
		{
			int nGridSize = OptionHelper.GridSize;
			Rectangle rc = new Rectangle();
			GetSurroundingRect(ref rc);
			// Offsets that would push the surrounding rectangle past -5000 or beyond the zoomed
			// display area are cancelled per axis rather than clamped, so the whole step on that
			// axis is dropped.
			if (xOff < 0)
			{
				if (rc.X + xOff < -5000)
				{
					xOff = 0;
				}
			}
			if (yOff < 0)
			{
				if (rc.Y + yOff < -5000)
				{
					yOff = 0;
				}
			}
			if (xOff > 0)
			{
				if (rc.X + rc.Width + xOff > this.DisplayRectangle.Width / _fZoomFactor)
				{
					xOff = 0;
				}
			}
			if (yOff > 0)
			{
				if (rc.Y + rc.Height + yOff > this.DisplayRectangle.Height / _fZoomFactor)
				{
					yOff = 0;
				}
			}
			// Grid rounding runs after the bounds check, so snapping can still move the selection
			// by up to half a grid cell past those limits.
			if (GridActive && nGridSize > 1 && CurrentVisualElemList != null)
			{
				Rectangle rcSelection = new Rectangle();
				CurrentVisualElemList.GetSelectionRect(ref rcSelection);
				int nTempOff = rcSelection.X + xOff;
				// Integer division truncates toward zero, so for negative positions nTempOff2 lies
				// above nTempOff and the rounding compares against the wrong neighbour line.
				int nTempOff2 = (nTempOff / nGridSize) * nGridSize;
				// Rounds the selection's new left edge to the nearest grid line, ties going down.
				// With grid 10, selection X 100 and offset 14: 114 becomes 110 and the offset 10;
				// with offset 16: 116 becomes 120 and the offset 20.
				if (nTempOff - nTempOff2 > nTempOff2 + nGridSize - nTempOff)
				{
					nTempOff = nTempOff2 + nGridSize;
				}
				else
				{
					nTempOff = nTempOff2;
				}
				xOff = nTempOff - rcSelection.X;
				nTempOff = rcSelection.Y + yOff;
				nTempOff2 = (nTempOff / nGridSize) * nGridSize;
				if (nTempOff - nTempOff2 > nTempOff2 + nGridSize - nTempOff)
				{
					nTempOff = nTempOff2 + nGridSize;
				}
				else
				{
					nTempOff = nTempOff2;
				}
				yOff = nTempOff - rcSelection.Y;
			}
		}

		private bool GridActive
		{
			get
			{
				// Holding Alt disables the grid, matching the Alt key that suspends snap lines in
				// IsSnappingStopByKey.
				return OptionHelper.GridActive && OptionHelper.GridVisible && !(Control.ModifierKeys == Keys.Alt);
			}
		}

		private void UpdateStatusByPos(int x, int y, int nElement)
		{
		}

		private void SetCursorAndUngroupInfo(int x, int y, bool bShift, bool bControl)
		{
			bool doUngroup = false;
			bool doGroup = false;

			CheckForGroupUngroupAction(bShift,
				delegate(Guid group, IEnumerable<Guid> affectedElems) { doGroup = true; },
				 delegate(Guid group, IEnumerable<Guid> affectedElems, bool moveOnly)
				{
					doUngroup = true;
					_offlineRenderer.UngroupingInfo.Set(group, affectedElems);
				}
			);
			SetCurrentCursor(x, y, doGroup || doUngroup, doUngroup && !doGroup, bShift, bControl);
		}
		private void SetCurrentCursor(int x, int y, bool bShift, bool bControl)
		{
			SetCurrentCursor(x, y, false, false, bShift, bControl);
		}
		// FRQ 647 shows "move view cursor" when grouping elements
		private void SetCurrentCursor(int x, int y, bool groupOrUngroup, bool ungroup, bool bShift, bool bControl)
		{
			Cursor cursor;
			CursorState state = 0;
			cursor = CurrentVisualElemList.GetCursor(x, y, ref state);
			if ((cursor == Cursors.IBeam) & (bShift || bControl))
			{
				cursor = Cursors.SizeAll;
			}
			if (_dragInfo.ObjectDrag != DragType.IDLE)
			{
				if(groupOrUngroup)
				{
					cursor = ungroup ? VisuCursors.PanRemove : VisuCursors.PanAdd;
				}
				else
				{
					cursor = VisuCursors.Pan;
				}
			}
			// End of FRQ 647
			if (cursor == null)
			{
				cursor = Cursors.UpArrow;
			}

			this.Cursor = cursor;
		}

		#endregion

		#region Interface Implementation

		/// <summary>
		/// Returns the visual element list of the current visual object.
		/// </summary>
		internal IVisualElemList CurrentVisualElemList
		{
			get
			{
				return CurrentVisualObject.VisualElemList;
			}
		}

		/// <summary>
		/// The current <see cref="IVisualObject"/> done by the <see cref="IMetaObject"/> of the <see cref="VisualEditor"/>.
		/// </summary>
		public IVisualObject CurrentVisualObject
		{
			get
			{
				// A direct copy set by SetObjectDirect takes precedence and is never read from the
				// object manager; such an editor also refuses modification in GetObjectToModify.
				if (_objectCopy != null)
				{
					return _objectCopy;
				}
				else
				{
					Debug.Assert(!_duringSelectOnlineState, "see comment on _duringSelectOnlineState");
					GetObjectToRead();
					Debug.Assert(_metaObject != null);
					Debug.Assert(_objectAccess != null);
					return _objectAccess.GetObject(_metaObject);
				}
			}
		}

		/// <summary>
		/// The <see cref="IMetaObject"/> of the <see cref="VisualEditor"/>
		/// </summary>
		public IMetaObject CurrentVisualMetaObject
		{
			get
			{
				return _metaObject;
			}
			set
			{
				_metaObject = value;
			}
		}

		/// <summary>
		/// Returns the meta object to access the current visual object
		/// </summary>
		/// <returns></returns>
		public IMetaObject GetObjectToRead()
		{
			if (_metaObject == null)
			{
				// lazy initialize the VisualObjectAccess
				// it is not initialized in SetObject, because SetObject might be called on a view creation (ViewCreated event).
				// For this event positionings of certain model objects may not be completed by the object manager.
				_objectAccess = new VisualObjectAccess(this);
				_metaObject = APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, _objectGuid);
			}
			return _metaObject;
		}

		private bool IsSelectedElemForPropertyView(IVisualElem elem)
		{
			if (_lastPropertyViewSelectedIds == null || _lastPropertyViewSelectedIds.Length == 0)
			{
				return false;
			}

			foreach (Guid id in _lastPropertyViewSelectedIds)
			{
				if (id == elem.Identification)
					return true;
			}

			return false;
		}

		private void HandleAddEditStateRecursive(IVisualElem6 elem, Dictionary<Guid, IVisualElemEditState> dictEditStates)
		{
			if (elem == null)
				return;

			// Dictionary.Add throws on a duplicate id; GetObjectToModify catches that and returns
			// null.
			if (elem.Selected || IsSelectedElemForPropertyView(elem))
				dictEditStates.Add(elem.Identification, elem.EditState);

			if (elem.NestedElements != null && elem.NestedElements.Length != 0)
			{
				foreach (IVisualElem nestedElem in elem.NestedElements)
				{
					HandleAddEditStateRecursive(nestedElem as IVisualElem6, dictEditStates);
				}
			}
		}

		private void HandleSetEditStateRecursive(IVisualElem6 elem, Dictionary<Guid, IVisualElemEditState> dictEditStates)
		{
			if (elem == null)
				return;

			IVisualElemEditState editState = null;
			if (dictEditStates.TryGetValue(elem.Identification, out editState))
				elem.EditState = editState;

			if (elem.NestedElements != null && elem.NestedElements.Length != 0)
			{
				foreach (IVisualElem nestedElem in elem.NestedElements)
				{
					HandleSetEditStateRecursive(nestedElem as IVisualElem6, dictEditStates);
				}
			}
		}

		public IMetaObject GetObjectToModify()
		{
			try
			{
				// Returns null while modifications are prevented, a copy is being shown or a save
				// is running; callers must treat null as "do not edit".
				if (_bPreventModifications)
				{
					return null;
				}

				if (_objectCopy != null)
				{
					return null;
				}

				if (_bDuringSave)
				{
					return null;
				}

				IMetaObject tmpMeta = _metaObject ?? APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, _objectGuid);

				// generated objects may only be modified if all protectors permit it
				if (tmpMeta.Object is PELTELOR.ElreVia.Core.LanguageModel.IGenerateableObject)
				{
					MetaObjectCancelEventArgs cancelEventArgs = new MetaObjectCancelEventArgs(tmpMeta);

					// One protector reporting an exception is enough to deny modification.
					foreach (IGeneratedObjectProtector protector in APEnvironment.GeneratedObjectProtectors)
					{
						protector.CheckPermissionToModify(Editor, cancelEventArgs);
						if (cancelEventArgs.Exception != null)
						{
							return null;
						}
					}
				}

				if (_metaObject != null && APEnvironment.ObjectMgr.IsObjectToModify(_metaObject))
				{
					return _metaObject;
				}

				// Online, the object is never converted to a modifiable one, only an object
				// already open for modification is returned.
				if (IsOnline())
				{
					return null;
				}

				// Edit states of selected elements and of those shown in the property view are
				// collected by element id before the object is fetched for modification, because
				// the recreated elements have no selection or edit state of their own.
				Dictionary<Guid, IVisualElemEditState> currentEditStates = new Dictionary<Guid, IVisualElemEditState>();
				GetObjectToRead();
				if (_metaObject != null)
				{
					foreach (IVisualElem rootElem in CurrentVisualElemList)
					{
						HandleAddEditStateRecursive(rootElem as IVisualElem6, currentEditStates);
					}
				}

				// The cached editor context belongs to the read-only object and must not outlive
				// the switch.
				_editorCtx = null;
				_metaObject = APEnvironment.ObjectMgr.GetObjectToModify(_nProjectHandle, _objectGuid);

				IsObjectModifyDone = true;

				// recreated objects do not have any selection and edit state, handle this by the ids of our new meta object
				foreach (IVisualElem rootElem in CurrentVisualElemList)
				{
					HandleSetEditStateRecursive(rootElem as IVisualElem6, currentEditStates);
				}

				AttachToElementChanges();

				// read and write the guids of the customizations used by the e.g. visualization: this keeps corrupted projects from
				// generating new guids on every save and notifies all connected customizations if their guids were not yet used.
				AssureLanguageModelGuidsUpToDate();

				return _metaObject;
			}
			catch
			{
				return null;
			}
		}

		private void AssureLanguageModelGuidsUpToDate()
		{
			Debug.Assert(_metaObject != null, "_metaObject != null");
			Debug.Assert(_metaObject.IsToModify, "_metaObject.IsToModify");
			IVisualObject5 vo5 = _metaObject.Object as IVisualObject5;
			IVisualizationLanguageModelGuidInfo2 languageModelGuidInfo2 = vo5 != null ? vo5.LanguageModelGuidInfo as IVisualizationLanguageModelGuidInfo2 : null;
			if (languageModelGuidInfo2 != null)
			{
				languageModelGuidInfo2.AssureAllNecessaryGuidsAvailable();
			}
		}

		private void UpdateElementList()
		{
			// The update requires a modifiable object; if none can be obtained a warning is stored
			// and the list is left untouched.
			if (GetObjectToModify() == null)
			{
				string errorMessage = Strings.AutomaticUpdateFailedDueToModificationProblem;
				APEnvironment.MessageStorage.AddMessage(new VisualMessageCategory(), new VisualMessage(Severity.Warning, errorMessage));
				return;
			}
			try
			{
				// Element handlers are attached only for the duration of the update, so changes
				// made by Update are tracked; the finally block detaches them and reattaches
				// list-level tracking even if the update throws.
				DetachFromElementChanges();

				IFlatVisualElementList flatElementList = APEnvironment.CreateFlatVisualElementWrapper();
				flatElementList.Initialize(CurrentVisualElemList);
				foreach (IVisualElem elem in flatElementList)
				{ // keep track of changes
					AttachToElement(elem);
				}

				// do the update
				CurrentVisualElemList.Update(VisualUpdateFlags.None);
			}
			finally
			{
				IFlatVisualElementList flatElementList = APEnvironment.CreateFlatVisualElementWrapper();
				flatElementList.Initialize(CurrentVisualElemList);
				foreach (IVisualElem elem in flatElementList)
				{ // don't track changes anymore
					DetachFromElement(elem);
				}

				AttachToElementChanges(); // attach to element changes for nested elements so the element list is always updated if nested elements are changed
			}
		}

		/// <summary>
		/// Reloads the current visual object of the <see cref="VisualEditor"/> into the drawing area.
		/// </summary>
		public void Reload()
		{
			// Reentrancy guard: a reload triggered during a save or another reload is ignored.
			if (_bDuringSave || _bDuringReload)
			{
				return;
			}
			_bDuringReload = true;
			_lastPropertyViewSelectedIds = null;
			EndPropertyViewEdit(/* bClear = */ true);
			// A reload expects a read-only object here, which is just dropped so the next access
			// fetches it anew; with no object yet, it is read now.
			if (_metaObject != null)
			{
				Debug.Assert(!_metaObject.IsToModify);
				_metaObject = null;
			}
			else
			{
				GetObjectToRead();
			}
			try
			{
				if (CurrentVisualElemList.IsToUpdate(VisualUpdateFlags.None))
				{
					UpdateElementList();
				}
				_offlineRenderer.InvalidatePaintCacheAndStyles();
				_offlineRenderer.InvalidateTargetDisplaySize();
				if (WebBasedEditorState.IsActive)
				{
					_webBasedEditor.CreateBrowserOverlay();
				}
				Invalidate();
				if (_propertyView != null)
				{
					UpdatePropertyView();
				}
			}
			finally
			{
				_bDuringReload = false;
			}
		}

		///<summary>
		///  the count of selected elements
		///</summary>
		public int SelectionCount { get { return CurrentVisualElemList.SelectionCount; } }

		/// <summary>
		/// The guid of the <see cref="IVisualObject"/> for the <see cref="VisualEditor"/>.
		/// </summary>
		public Guid ObjectGuid
		{
			get
			{
				return _objectGuid;
			}
		}

		/// <summary>
		/// Sets the <see cref="IVisualObject"/> for which the <see cref="VisualEditor"/> is responsible.
		/// </summary>
		/// <param name="nProjectHandle">Project handle of the IVisualObject.</param>
		/// <param name="objectGuid">Guid of the IVisualObject.</param>
		public void SetObject(int nProjectHandle, Guid objectGuid)
		{
			_nProjectHandle = nProjectHandle;
			_objectGuid = objectGuid;
			// Change tracking is detached only when the old object was open for modification,
			// since only then was it attached.
			if (_metaObject != null && APEnvironment.ObjectMgr.IsObjectToModify(_metaObject))
			{
				DetachFromElementChanges();
			}
			_metaObject = null;

			_offlineRenderer.ProjectHandle = nProjectHandle;
			_offlineRenderer.ObjectGuid = objectGuid;
			_offlineRenderer.DetermineParentObject();
		}

		internal void SetObjectDirect(int nProjectHandle, Guid objectGuid, bool bCopy,int nProjectHandleForDiff,Guid objectGuidForDiff)
		{
			_nProjectHandle = nProjectHandle;
			_objectGuid = objectGuid;
			_metaObject = APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, _objectGuid);
			// The display object is taken from the read-only meta object; unique ids are corrected
			// on it before the optional clone, so the clone inherits the corrected ids.
			_objectCopy = (IVisualObject)_metaObject.Object;

			// FRQ 66935 add unique id to elements
			if (_objectCopy is IElementIdsAutomaticallyCorrected && !((IElementIdsAutomaticallyCorrected)_objectCopy).ElementIdsAutomaticallyCorrected)
			{
				((IElementIdsAutomaticallyCorrected)_objectCopy).ElementIdsAutomaticallyCorrected = Utilities.MakeUniqueIds(_objectCopy);
			}
			// End of FRQ 66935

			if (bCopy)
			{
				_objectCopy = (IVisualObject)((ICloneable)_objectCopy).Clone();
			}
			_nProjectHandleForDiff = nProjectHandleForDiff;
			_objectGuidForDiff = objectGuidForDiff;
			_offlineRenderer.ProjectHandle = nProjectHandle;
			_offlineRenderer.ObjectGuid = objectGuid;
			_offlineRenderer.DetermineParentObject();
		}

		/// <summary>
		/// The project handle of the <see cref="IMetaObject"/> for the <see cref="VisualEditor"/>.
		/// </summary>
		public int ProjectHandle
		{
			get
			{
				return _nProjectHandle;
			}
		}

		internal void DoSave(bool bCommit, object editor)
		{
			// Cleared first so the flag is reset even when no modifiable object exists to save.
			IsObjectModifyDone = false;

			SaveFrameInterfaceNodeStates();

			// Nothing is written unless the object is currently open for modification; saving
			// always hands it back via SetObject in finally, even if preparation throws.
			if (_metaObject != null && APEnvironment.ObjectMgr.IsObjectToModify(_metaObject))
			{
				try
				{
					// FRQ 66935 add 'empty' id's to elements
					IVisualObject visuObj = _metaObject.Object as IVisualObject;
					if (Utilities.MakeUniqueIds(visuObj))
					{
						APEnvironment.MessageStorage.AddMessage(VisualMessageCategory.Singleton, new VisualMessage(Severity.Information, string.Format(Strings.VisuAutomaticIdCorrection, _metaObject.Name), _metaObject.ObjectGuid, _metaObject.ProjectHandle));
					}
					// End of FRQ 66935

					DetachFromElementChanges();

					//-FRQ 272455 - static member may not yet have been set by the property view (the element might still be selected in the editor)
					if (APEnvironment.VisualProfileMgr.ActiveProfile != null)
					{
						SaveStaticElementMembers();
						SaveAllElementsHaveDynamicVisibility();
					}
					//-End of FRQ 272455
					IVisualObject8 visuObj8 = _metaObject.Object as IVisualObject8;
					if (visuObj8 != null)
					{
						visuObj8.BeforeSetObject(bCommit);
					}
				}
				finally
				{
					APEnvironment.ObjectMgr.SetObject(_metaObject, bCommit, editor);
				}
				_offlineRenderer.InvalidatePaintCacheAndStyles();
				Debug.Assert(!APEnvironment.ObjectMgr.IsObjectToModify(_metaObject), "!IsToModify");
				// After SetObject the meta object is no longer modifiable, so it is cleared and
				// the next access reads it again.
				_metaObject = null;
			}
		}

		/// <summary>
		/// Save the to the <see cref="VisualEditor"/> associated meta object of an <see cref="IVisualObject"/>.
		/// </summary>
		/// <param name="bCommit">True if the caller want to commit the changes.</param>
		public void Save(bool bCommit)
		{
			try
			{
				// Set before saving so GetObjectToModify and Reload refuse to act while the object
				// is being written back.
				_bDuringSave = true;
				DoSave(bCommit, _compoundEditor);
			}
			finally
			{
				_bDuringSave = false;
			}
		}

		/// <summary>
		/// Request a content dependend selection from the editor
		/// </summary>
		/// <param name="nPosition">Position to be selected.</param>
		/// <param name="nLength">Length to be selected.</param>
		public void GetSelection(out long nPosition, out int nLength)
		{
			IPropertyViewEx3 pview = _propertyView as IPropertyViewEx3;
			if (pview != null)
			{
				IPropertyViewNode[] nodes = pview.GetSelectedNodes();
				IVisualElem[] sel = CurrentVisualElemList.SelectedElements;

				// A source position is built only for exactly one selected element with exactly
				// one selected property node; every other case falls through and reports position
				// -1 with length 0.
				if (sel.Length == 1 && nodes.Length == 1)
				{
					IVisualElem2 elem = (IVisualElem2)sel[0];
					IVisualSourcePosition2 pos = APEnvironment.CreateVisualSourcePosition();
					Debug.Assert(pos != null, "pos != null");

					if (sel[0] is IVisualElem6)
					{
						// Element numbers are truncated to short, so ids or list indexes above
						// 32767 wrap and no longer identify the element.
						pos.SetElementNumber((short)((IVisualElem6)sel[0]).Id);
					}
					else
					{
						pos.SetElementNumber((short)CurrentVisualElemList.FindElement(sel[0]));
					}
					IPropertyViewNode3 node = nodes[0] as IPropertyViewNode3;
					long longOffset = pview.GetEditPositionOffset(nodes[0], CodeEditPosition.Current);
					int nStart;

					ControlPositionHelper.SplitPosition(longOffset, out nStart, out nLength);

					ITypeNode typeNode = elem.GetTypeNodeByObject(nodes[0]);

					if (typeNode != null)
					{
						if (nodes[0].Item.DataObject is IVariableWithConversion)
						{
							IVisualSourcePosition6 pos6 = (IVisualSourcePosition6)pos;
							pos6.SetTypeNodeId(typeNode.IdNumber);
							if (nodes[0].Item.EditorFactory is IConversionForVariableEditorFactory)
							{
								pos6.IsSubValueConversion = true;
							}
							nPosition = PELTELOR.ElreVia.Utilities.PositionHelper.CombinePosition(pos6.Position, (short)nStart);
							return;
						}
						else
						{
							if (nodes[0].Item.DataObject is IConstantWithOptionalExpression)
							{
								IVisualSourcePosition9 pos9 = (IVisualSourcePosition9)pos;
								pos9.SetTypeNodeId(typeNode.IdNumber);
								if (nodes[0].Item.Type == PropertyViewType.Expression) // the expression row below a constant (663's property tree)
								{
									pos9.IsSubValue = true;
								}
								nPosition = PELTELOR.ElreVia.Utilities.PositionHelper.CombinePosition(pos9.Position, (short)nStart);
								return;
							}
							else
							{
								pos.SetTypeNodeId(typeNode.IdNumber);
								nPosition = PELTELOR.ElreVia.Utilities.PositionHelper.CombinePosition(pos.Position, (short)nStart);
								return;
							}
						}
					}
					else if (nodes[0].Item.DataObject is IInputActionData)
					{
						IInputActionData data = (IInputActionData)nodes[0].Item.DataObject;
						pos.SetCompilePosition(true);
						pos.SetConfiguredInput(true);
						pos.ConfiguredInputEventNr = data.EventNr;
						pos.ConfiguredInputActionNr = data.ActionNr;
						// nStart is split from the combined offset; its upper 16 bits carry the
						// configured action data, and the later (short) cast keeps only the low 16
						// bits as the start column.
						int nActionData = (int)(nStart & 0xFFFF0000) >> 16;
						pos.ConfiguredInputActionData = nActionData;
						nPosition = PELTELOR.ElreVia.Utilities.PositionHelper.CombinePosition(pos.Position, (short)nStart);
						return;
					}
					else if (node != null && node.GetId() == "BringToForeground")
					{
						IVisualSourcePosition10 pos10 = pos as IVisualSourcePosition10;
						if (pos10 != null)
						{
							pos10.SetAdditionalElementPosition(1);
							nPosition = PELTELOR.ElreVia.Utilities.PositionHelper.CombinePosition(pos10.Position, (short)nStart);
							return;
						}
					}
					else if (node != null && node.GetId() == "AnimationDuration")
					{
						IVisualSourcePosition10 posAni = pos as IVisualSourcePosition10;
						if (posAni != null)
						{
							posAni.SetAdditionalElementPosition(0);
							nPosition = PELTELOR.ElreVia.Utilities.PositionHelper.CombinePosition(posAni.Position, (short)nStart);
							return;
						}
					}
					//-FRQ 101676
					//StaticMember, BasicValues and Toolitp doesn't have a typenode but they also
					//can get selected.
					//With this code we now handle this case for those elements.
					//This can for example be used for the member of the basic values or static members
					else if (elem.InstanceName != null)
					{
						pos.SetElementName(true);
						nPosition = PELTELOR.ElreVia.Utilities.PositionHelper.CombinePosition(pos.Position, (short)nStart);
						return;
					}
					//-End of FRQ 101676
				}
			}
			nPosition = -1;
			nLength = 0;
		}

		/// <summary>
		/// Selects a content dependend element in the editor
		/// </summary>
		/// <param name="nPosition"> Position on which the element is to be selected.</param>
		/// <param name="nLength"> Length of the area to be selected.</param>
		public void Select(long nPosition, int nLength)
		{
			// The second attempt covers an element added during undo whose added event was missed.
			if (!InternSelect(nPosition, nLength))
			{
				// FRQ 101858
				// retry once: the element may have been added during an undo action
				// while its element added event was missed (focus problem)
				InternSelect(nPosition, nLength);
			}
		}

		#endregion
	}
}
