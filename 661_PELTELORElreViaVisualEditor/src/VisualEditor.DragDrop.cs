/*
 * Handles drag-and-drop onto the editor canvas and switches the editor between offline editing and
 * online rendering. While a drag is in progress, OnDragEnter and OnDragOver accept toolbox items
 * and strings and drive snap-line feedback. They share _visuSize, _visDummyElem and _pLast, which
 * OnDragDrop then uses to snap the final point. A dropped toolbox item becomes a new element
 * centred on that point and kept inside any device image limit; a dropped string is applied to the
 * single selected element. AdaptOnlineMode works out the online application, creates and logs in
 * an OnlineRenderer and attaches OnMonitoringTick to the shared scheduler; ChangeToOfflineMode
 * reverses each of these steps.
 */
#region " Using directives "

using System;
using System.Diagnostics;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Xml;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Extensions;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Compiling;
using PELTELOR.ElreVia.Core.Visualization;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Commands;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualEditor.OfflinePainting;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TargetSettings;
using PELTELOR.ElreVia.VisualPaintCommands;
using PELTELOR.ElreVia.ToolBox;
using PELTELOR.ElreVia.VisualEditor.DnD;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Imaging;
using PELTELOR.ElreVia.VisualStyles;
using PELTELOR.ElreVia.PInvoke;
using PELTELOR.ElreVia.PropertyView2;
using PELTELOR.ElreVia.Online;

#endregion " Using directives "

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// The main control of the visual editor
	/// </summary>
	public partial class VisualEditor : UserControl, IVisualEditor3,
		IPropertyViewModelProviderSaveWhenFocusedConditionally, 
		IVisualEditorCopyPasteCounter,
		IPropertyView2Support
	{
		/// <summary>The editor context of this visual editor.</summary>
		internal IVisualElemEditiorContext EditorContext
		{
			// The context is built on first access and cached in _editorCtx, so later calls return
			// the same instance until that field is reset.
			get
			{
				if (_editorCtx != null)
				{
					return _editorCtx;
				}

				string strStyle;
				IStyleUtilities2 styleUtilities = APEnvironment.CreateStyleUtilities();
				// When both diff fields are set, the style comes from the diff object, but the
				// context still gets this editor's own project handle and object guid. The last
				// argument is true only when an online application is known.
				if (_nProjectHandleForDiff != -1 && _objectGuidForDiff != Guid.Empty)
				{
				    _editorCtx = new VisualElemEditorContext(this.ProjectHandle, this.ObjectGuid,
                        styleUtilities.DeriveStyle(_nProjectHandleForDiff, _objectGuidForDiff, out strStyle), 
                        _targetConstraints,
                        _hotkeysProvider,
                        CurrentHotkeysConfiguration,
                        this.OnlineState.OnlineApplication != Guid.Empty);
				}
				else
				{
				    _editorCtx = new VisualElemEditorContext(this.ProjectHandle, this.ObjectGuid,
				        styleUtilities.DeriveStyle(this.ProjectHandle, this.ObjectGuid, out strStyle), _targetConstraints,
				        _hotkeysProvider, CurrentHotkeysConfiguration, this.OnlineState.OnlineApplication != Guid.Empty);
				}

				return _editorCtx;
			}
		}

		/// <summary>
		/// The order matters: element styles are updated first, then the context is dropped so its
		/// derived style is read again, then paint caches, the property view and the repaint
		/// follow. The asserts require a valid project handle and object.
		/// </summary>
		private void InvalidateStyles()
		{
			Debug.Assert(ProjectHandle >= 0, "ProjectHandle >= 0");
			Debug.Assert(ObjectGuid != Guid.Empty, "ObjectGuid != Guid.Empty");

			CurrentVisualElemList.Update(VisualUpdateFlags.UpdateStyles);
			InvalidateEditorContext();
			_offlineRenderer.InvalidatePaintCacheAndStyles();
			UpdatePropertyView();
			this.Invalidate();
		}

		/// <summary>
		/// Give an element the chance to destroy itself before VisualEditor is searching for a new route.
		/// </summary>
		protected override void OnHandleDestroyed(EventArgs e)
		{
			// Each global handler is removed here because the publishers would otherwise keep a
			// reference to this control and keep calling it after its handle is gone.
			base.OnHandleDestroyed(e);

			APEnvironment.OptionStorage.OptionChanged -= new OptionEventHandler(OnOptionChanged);
			APEnvironment.VisualizationStylesRepository.InstallationChanged -= 
				new EventHandler(OnStylesInstallationChanged);

			APEnvironment.ObjectMgr.ObjectModified -= new ObjectModifiedEventHandler(OnObjectModified);
			APEnvironment.ObjectMgr.ObjectAdded -= OnObjectAdded;
			APEnvironment.ObjectMgr.ObjectRemoved -= OnObjectRemoved;
			APEnvironment.ObjectMgr.ProjectSaved -= OnProjectSaved;
			// AfterCompile exists only on the extended language model interface, so it is
			// unsubscribed under the same type check.
			if (APEnvironment.LanguageModelMgr is ILanguageModelManager30 languageModelMgr30)
				languageModelMgr30.AfterCompile -= OnAfterCompile;
			APEnvironment.Engine.Frame.ViewOpened -= OnFrameViewOpened;
			APEnvironment.Engine.Frame.ViewClosed -= OnFrameViewClosed;

            if( APEnvironment.Engine.Frame is IFrame8 )
                ((IFrame8)APEnvironment.Engine.Frame).ActiveViewChanged -= OnFrameActiveViewChanged;

			APEnvironment.OnlineMgr.AfterApplicationDownload -= OnAfterApplicationDownload;

			// Any online renderer, timer attachment and input control are released as part of
			// destruction.
			ChangeToOfflineMode();

			if (_propertyView != null)
			{
				if (_propertyView is IPropertyViewEx2)
					((IPropertyViewEx2)_propertyView).ChangedViewProperties -= new PropertyViewModelEventHandler(OnPropertiesChanged);
				_propertyView = null;
			}


			if( null != _toolBoxView && _toolBoxView is IToolBoxView2 )
				((IToolBoxView2)_toolBoxView).SelectedTabChanged -= new EventHandler( VisualEditor_SelectedTabChanged );
		}

		private void OnLeaveVisualEditor(object sender, System.EventArgs e)
		{
			// The leave message reaches a pending create-by-mouse operation only while the event
			// queue is not executing. The control repaints only when the handler reports a change.
			if (!_eventQueue.Executing && _createElemByMouse != null)
			{
				if (_createElemByMouse.HandleMouseOnCreate(this, PELTELOR.ElreVia.VisualElem.MessageType.LeaveVisualEditor, 0, 0))
				{
					this.Invalidate();
				}
			}
		}

		private bool CanAccessCurrentObject
		{
			get
			{
				try
				{
					// True only when a meta object is held and it still exists in the object
					// manager; an invalid project handle yields false instead of an exception.
					return _metaObject != null && APEnvironment.ObjectMgr.ExistsObject(_metaObject.ProjectHandle, _metaObject.ObjectGuid);
				}
				catch (InvalidProjectHandleException)
				{
					return false;
				}
			}
		}

		private void OnFrameViewOpened(object sender, ViewEventArgs e)
		{
			if (e == null)
			{
				throw new ArgumentNullException("e");
			}
			if (e.View == null)
			{
				throw new ArgumentException("e.View is null.");
			}

			// Only the first toolbox view that opens is tracked; later views are ignored while one
			// is held.
			if (e.View is PELTELOR.ElreVia.ToolBox.IToolBoxView && _toolBoxView == null)
			{
				_toolBoxView = e.View as PELTELOR.ElreVia.ToolBox.IToolBoxView;
			}
		}

		private void OnFrameViewClosed(object sender, ViewEventArgs e)
		{
			if (e == null)
			{
				throw new ArgumentNullException("e");
			}
			if (e.View == null)
			{
				throw new ArgumentException("e.View is null.");
			}

			// Forgetting the closed view lets the next toolbox view that opens be tracked.
			if (e.View == _toolBoxView)
			{
				_toolBoxView = null;
			}
		}

		private void OnDragEnter(object sender, DragEventArgs e)
		{
			// Online mode refuses every drop. Offline, a toolbox item or any string, even an empty
			// one, gives a Copy effect; only a non-empty string also triggers
			// SelectElementDuringDrag.
			if (IsOnline())
			{
				e.Effect = DragDropEffects.None;
				return;
			}
			
			OnDragEnter_Snapping(e);

		    var text = StringFromDataObject(e.Data);

            if (ToolBoxItemFromDataObject(e.Data) != null || text != null)
			{
				e.Effect = DragDropEffects.Copy;
			}

		    if (!string.IsNullOrEmpty(text))
		    {
		        SelectElementDuringDrag(e);
		    }
		}

		private void OnDragEnter_Snapping(DragEventArgs e)
		{
			// _visuSize is captured once per drag; Size.Empty turns off snapping for the rest of
			// the drag, because OnDragOver_Snapping checks it.
			_visuSize = _offlineRenderer.GetTargetDisplaySize(false);
			_visDummyElem = null;    // Safety only, should be NULL  

			if (Utilities.isSnapsVisible() && _visuSize != Size.Empty)
			{
				// The dummy element gives the snap logic something to measure while nothing real
				// has been created yet. Snapping starts at the canvas point and is checked once
				// right away.
				CreateDummyElement();
				
				Point dll = GetPointToCanvas(e.X, e.Y, true);
				SnapLineHelper.OffsetElemAsPoint = Point.Empty;
				SnapLineHelper.DirectionElemAsPoint = SnapLineApproachDirections.None;

				PerformSnapActivity(SnapActivityType.SnapStartAsDragDrop, dll);
				if (PerformSnapActivity(SnapActivityType.SnapCheck, dll))
				{
				    AfterSnappingPerformed(dll);
				}
			}
		}

	    private void CreateDummyElement()
		{
            // Only the first item named "Rectangle" is used, and the loop stops there whether
            // creation succeeds or not. If no such item exists, _visDummyElem stays null.
            foreach (var tbItem in ToolBoxItems)
            {
                if (tbItem.Name != "Rectangle") continue;
                
                VisualElemToolBoxItem item = tbItem as VisualElemToolBoxItem;
                if (item == null) break;

                var newElemCreator = new VisualElementCreatorByToolboxItem(item);
                // Reading UniqueId supplies the id for the dummy element.
                int newUniqueId = UniqueId;
                _visDummyElem = newElemCreator.Create(this.CurrentVisualObject.UniqueIdentifier, newUniqueId, EditorContext, true, _hotkeysProvider, CurrentHotkeysConfiguration);
                if (_visDummyElem == null) break;

                DetermineInitialValues(_visDummyElem);
                break;
            }
		}

		private void OnDragOver(object sender, DragEventArgs e)
		{
			// Same acceptance rules as OnDragEnter, evaluated again for every mouse move.
			if (IsOnline())
			{
				e.Effect = DragDropEffects.None;
				return;
			}

			OnDragOver_Snapping(e);

            var name = StringFromDataObject(e.Data);
            if (ToolBoxItemFromDataObject(e.Data) != null || name != null)
			{
				e.Effect = DragDropEffects.Copy;
			}

            if (!string.IsNullOrEmpty(name))
            {
                SelectElementDuringDrag(e);
            }
		}

		private void OnDragOver_Snapping(DragEventArgs e)
		{
			if (Utilities.isSnapsVisible() && _visuSize != Size.Empty)
			{
				Point dll = GetPointToCanvas(e.X, e.Y, true);

				// Only points inside the target display are processed. For a 640x480 display that
				// means X 0..639 and Y 0..479; outside it, nothing changes and _pLast keeps the
				// last inside point.
				if (dll.X >= 0 && dll.X < _visuSize.Width && dll.Y >= 0 && dll.Y < _visuSize.Height)
				{
					bool modifiedConstraints = false;
					bool cntrlPressed = false;
					// The move handler may adjust dll and report changed constraints or Ctrl. When
					// constraints changed, snapping restarts at the adjusted point before line
					// elaboration, and the control repaints.
					HM_ElemMod_Snapping_Move(_veModify, ref dll, ref modifiedConstraints, ref cntrlPressed, true);

					// _pLast is the point SnapReset receives at drop time.
					_pLast = dll;
					SnapLineApproachDirections dirRetI;
					if(modifiedConstraints)
					{
						PerformSnapActivity(SnapActivityType.SnapReStartAsPoint, dll, out dirRetI);
					}

					PerformSnapActivity(SnapActivityType.LineElab, dll, out dirRetI);
					if (cntrlPressed || modifiedConstraints) Invalidate();
				}
			}
		}

		private void OnDragDrop(object sender, DragEventArgs e)
		{
			if( !IsOnline())
			{
				// dllElem includes the renderer offset and places the new element; dllPointEvent
				// skips that offset and is hit-tested against element rectangles. Both handlers
				// below run on every drop, and each checks for its own data format.
				Point dllElem = GetPointToCanvas(e.X, e.Y, true);
				Point dllPointEvent = GetPointToCanvas(e.X, e.Y, false);

				OnDragDrop_Snapping(e, ref dllElem, ref dllPointEvent);
				OnDragDrop_AddVisualElement(e, dllElem);
				OnDragDrop_DropVariable(e, dllPointEvent);
			}
		}

		private void OnDragDrop_Snapping(DragEventArgs e, ref Point dropPoint, ref Point dropPoint2)
		{
			if (Utilities.isSnapsVisible() && e.KeyState != 32) // Not only the Alt key pressed...
			{
				// With an active horizontal snap line, X of both points is replaced by the snapped
				// X; likewise Y for a vertical line. Snap state is then reset at the last drag
				// point.
				if(_lineSnappedDirHor != null)
				{
					dropPoint.X = dropPoint2.X = _snapOutPrevX;
				}

				if(_lineSnappedDirVer != null)
				{
					dropPoint.Y = dropPoint2.Y = _snapOutPrevY;
				}
				
				SnapReset(_pLast, true, false);
			}
		}

		private void OnDragDrop_AddVisualElement(DragEventArgs e, Point dropPoint)
		{
			VisualElemToolBoxItem item2 = ToolBoxItemFromDataObject(e.Data) as VisualElemToolBoxItem;
			if (item2 != null)
			{
				IVisualElementCreator creator = new VisualElementCreatorByToolboxItem(item2);
				// AddVisualElement appends the new element, which is why the last entry in the
				// list is taken.
				if (AddVisualElement(creator, null, true, true))
				{
					// Check for Modifiable to prevent NRE
					if (GetObjectToModify() == null)
					{
						return;
					}

					// set the selection
					IVisualElem elem = CurrentVisualElemList[CurrentVisualElemList.Count -1];

					// The element is centred on the drop point, becomes the only and
					// first-selected element, and is then grouped or ungrouped according to Shift.
					DragOffsetElemWithLimitations2(elem, dropPoint, true);

					SelectAll(false);
					elem.Selected = true;
					if (elem is IVisualElem15)
					{
						((IVisualElem15)elem).FirstSelected = true;
					}

					this.Focus();
					GroupOrUngroupIfNecessary(ShiftPressed);

					UpdatePropertyView();
					this.Invalidate();
				}
                // The pointer tool is selected again even when adding failed.
                SelectPointerTool(item2);
            }
		}

		private void OnDragDrop_DropVariable(DragEventArgs e, Point dropPoint)
		{
            string text = StringFromDataObject(e.Data);
            if (!string.IsNullOrEmpty(text))
            {
                IVisualElem[] elems = CurrentVisualElemList.SelectedElements;
                // The string is applied only when exactly one element is selected and the drop
                // point lies inside its rectangle. The validator may rewrite text through ref
                // before ModifyElement sees it.
                if (1 == elems.Length)
                {
                    Rectangle rect = new Rectangle();
                    elems[0].GetRect(ref rect, true, false);
                    if (rect.Contains(dropPoint)
                        && DnDManager.Instance.ValidateDraggedValue(e.Data, _metaObject, ref text))
                    {
                        IUndoableAction a = DnDManager.Instance.ModifyElement(this, elems[0], text);
                        if (a != null)
                        {
                            IUndoableAction[] actions = new IUndoableAction[] { a };
                            // Running the single action through the undo mechanism makes the
                            // change undoable. A null action leaves everything untouched.
                            PerformUndoActions(actions, true);
                            OnVisualElementChanged(elems[0], null);
                            UpdatePropertyView();
                            Invalidate();
                        }
                    }
                }
            }
        }

		private Rectangle GetElemRect(IVisualElem elem)
		{
			Guard.NotNull(elem, "elem");

			Rectangle elemRect = Rectangle.Empty;
			elem.GetRect(ref elemRect, true, false);
			return elemRect;
		}

		private Point GetPointToCanvas(int xDestPos, int yDestPos, bool calcOffset = true)
		{
			int x = xDestPos;
			int y = yDestPos;
			if (calcOffset)
			{
                // With calcOffset set, the screen coordinates are shifted by the renderer offset
                // for the current zoom before converting to client and then canvas coordinates.
                _offlineRenderer.OffsetCoordinates(ref x, ref y, _fZoomFactor, false);
			}
            Point dragPosScreen = new Point(x, y);
            Point pt = this.PointToClient(dragPosScreen);
            return PointToCanvas(pt);
		}

        private void DragOffsetElemWithLimitations(IVisualElem elem, int xDestPos, int yDestPos, bool forceOffset)
        {
            Point ptClient = GetPointToCanvas(xDestPos, yDestPos);
            DragOffsetElemWithLimitations2(elem, ptClient, forceOffset);
        }

		private void DragOffsetElemWithLimitations2(IVisualElem elem, Point ptClient, bool forceOffset)
		{
			Guard.NotNull(elem, "elem");

			var elemRect = GetElemRect(elem);
            // Moves the element's centre onto the point. Example: rect (100,50,40,20) has centre
            // (120,60), so point (200,100) gives offsets (80,40). Width/2 uses integer division.
            int xOffset = ptClient.X - (elemRect.X + elemRect.Width / 2);
            int yOffset = ptClient.Y - (elemRect.Y + elemRect.Height / 2);
            OffsetElemWithLimitations(elem, xOffset, yOffset, forceOffset);
		}

		private void OffsetElemWithLimitations(IVisualElem elem, int xOffset, int yOffset, bool forceOffset)
		{
			Guard.NotNull(elem, "elem");

			// device image limits dropping, e.g. installation supports only 320x240 but desired is 640x480
			bool adaptedOffset = false;
			// Clamping applies only when the element is strictly smaller than the device image,
			// whose rectangle starts at the origin. Negative offsets become 0. Example with
			// 320x240: Right 300 plus offset 30 gives 330 >= 320, so offset -= 11, ending at Right
			// 319.
			if (_offlineRenderer.IsDeviceImageLimit)
			{
				var elemRect = GetElemRect(elem);

				Rectangle targetRect = Rectangle.Empty;
				targetRect.Size = _offlineRenderer.DeviceImageSize;

				if (elemRect.Width < targetRect.Width && elemRect.Height < targetRect.Height)
				{
					xOffset = Math.Max(0, xOffset);
					if (elemRect.Right + xOffset >= targetRect.Right)
					{
						xOffset -= (elemRect.Right + xOffset - targetRect.Right) + 1;
					}
					yOffset = Math.Max(0, yOffset);
					if (elemRect.Bottom + yOffset >= targetRect.Bottom)
					{
						yOffset -= (elemRect.Bottom + yOffset - targetRect.Bottom) + 1;
					}
					adaptedOffset = true;
				}
			}

			// still offset, if adapted offset is exactly zero, since after normalization e.g SizeOfElement
			if (forceOffset | adaptedOffset)
			{
				// A clamped offset is applied even without forceOffset, and the element's cached
				// paint commands are invalidated so it repaints at its new position.
				elem.Offset(xOffset, yOffset);
				this.InvalidateCachedPaintCommands(elem);
			}
		}


		private void ChangeToOfflineMode()
		{
			// _bPreventModifications is cleared only when both OEM values exist, matching where
			// AdaptOnlineMode sets it.
			if (APEnvironment.Engine.OEMCustomization.HasValue("VisualEditor", "PreventOnlineMode"))
			{
				if(APEnvironment.Engine.OEMCustomization.HasValue("VisualEditor", "PreventModificationsInOfflineLookingOnlineMode"))
				{
					_bPreventModifications = false;
				}
			}

			// In overlay mode, only the compound editor switches back; _onlineRenderer is not
			// touched.
			if (Utilities.GenerateOverlayVisu)
			{
				_compoundEditor.SwitchToWebbrowserOfflineMode();
				return;
			}

			if (_onlineRenderer != null)
			{
				ClearControls();
				
				// The timer is detached before the renderer is disposed, so no tick reaches a
				// disposed renderer. The input control, error handler, login and renderer are then
				// released, and the state is marked offline.
				s_scheduler.DetachFromTimer(OnMonitoringTick);
				
				if (_onlineRenderer.InputControl != null)
				{
					_onlineRenderer.InputControl.Hide();
					_onlineRenderer.InputControl.Dispose();
					_onlineRenderer.InputControl = null;
				}
				
				_onlineRenderer.VisualizationError -= OnVisuConnectionError;
				_onlineRenderer.LoggedOut();
				_onlineRenderer.Dispose();
				_onlineRenderer = null;
				_onlineStateInfo.Online = false;

				this.Invalidate();
			}
		}

		/// <summary>
		/// Raises the <see cref="E:System.Windows.Forms.Control.SizeChanged"/> event.
		/// </summary>
		/// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			this.Invalidate();
			// When online, a size change also sets the first-invalidation flag and notifies the
			// renderer's special event queue.
			if (_onlineRenderer != null)
			{
				SetFirstInvalidation();
				_onlineRenderer.SpecialEventQueue.SizeChanged();
			}
		}

		/// <summary>
		/// Reentrancy guard for OnMonitoringTick.
		/// </summary>
		private bool _bInOnMonitoringTick;

		private void DoOnMonitoringTick()
		{
			// While a logout is pending, the flag is cleared and the editor reconnects as soon as
			// the resolved application is the current online one and is running.
			if (_bLogoutOnNextMonitoringTick)
			{
				ApplicationState appState = default(ApplicationState);
				Guid appGuid = GetOnlineAppGuid();
				if ( appGuid != Guid.Empty &&   _onlineState.OnlineApplication == appGuid &&
					 Common.IsApplicationOnline ( appGuid, ref appState ) &&
					 appState == ApplicationState.Run)
				{
					_bLogoutOnNextMonitoringTick = false;
					AdaptOnlineMode(true);
				}
			}

			const int MAX_LOGOUT_ON_NEXT_MONITORING_TICK_TIME_MS = 2000;
			// Otherwise, the pending logout turns into offline mode once 2000 ms have passed.
			// Example: start 10000 and now 12001 give 2001, which exceeds the limit.
			if (_bLogoutOnNextMonitoringTick && Utilities.TickCount - _lLogoutOnNextMonitoringTickStartTime > MAX_LOGOUT_ON_NEXT_MONITORING_TICK_TIME_MS)
			{
				_bLogoutOnNextMonitoringTick = false;
				ChangeToOfflineMode();
				return;
			}

	
			// Refresh failures are written to the message storage as an error plus the exception
			// text instead of propagating to the scheduler.
			try
			{
				Debug.Assert(_onlineRenderer != null);
				if (APEnvironment.Engine.Projects.PrimaryProject != null)
				{
					_onlineRenderer.Invalidate(true);
				}
			}
			catch (Exception ex)
			{
				APEnvironment.MessageStorage.AddMessage(new VisualMessageCategory(), 
					new VisualMessage(Severity.Error, "Error during Updating the Visualisation:"));
				APEnvironment.MessageStorage.AddMessage(new VisualMessageCategory(), 
					new VisualMessage(Severity.Information, ex.Message));
			}			
		}

        private void OnMonitoringTick()
        {
            // A tick that arrives while the previous one is still running is skipped. The finally
            // clears the guard even when an exception escapes.
            if (!_bInOnMonitoringTick)
            {
                try
                {
                    _bInOnMonitoringTick = true;

                    DoOnMonitoringTick();
                }
                finally
                {
                    _bInOnMonitoringTick = false;
                }
            }
        }

        private Guid GetOnlineAppGuid()
		{
			// Resolves the application only when the object exists and _objectCopy is null. Only
			// the immediate parent is checked: an application parent is returned, and any other
			// parent yields Guid.Empty. A root object uses the primary project's active
			// application, or Guid.Empty without a primary project.
			if (APEnvironment.ObjectMgr.ExistsObject(_nProjectHandle, _objectGuid) && _objectCopy == null)
			{
				IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, _objectGuid);
				Debug.Assert(stub != null);
				if (stub.ParentObjectGuid != Guid.Empty)
				{
					// We can have visu's in a device, therefore we have to look up the tree. 
					// We are only interested in Visualization, so dismiss other device content and use the active appl configuration.
					stub = APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, stub.ParentObjectGuid);
					if (typeof(IApplicationObject).IsAssignableFrom(stub.ObjectType))
					{
						return stub.ObjectGuid;
					}
				}
				else
				{
					IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
					if (primaryProject == null)
					{
						return Guid.Empty;
					}
					return primaryProject.ActiveApplication;
				}
			}
			return Guid.Empty;
		}

		/// <summary>
		/// Query a flag: is first invalidate done after login?
		/// </summary>
		public void SetFirstInvalidation()
		{
			// Only sets the flag; nothing is queried.
			_bFirstInvalidation = true;
		}

		private void AdaptOnlineMode(bool bReconnect)
		{
			try
			{
				GetObjectToRead();		// just verify that the object is valid
    
				ApplicationState appState = default(ApplicationState);
				Guid appGuid = GetOnlineAppGuid();

                // possibly take online app from offline...
                IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub( this.ProjectHandle, this.ObjectGuid  );
                // For a root object, an application that is already online replaces the resolved
                // one.
                if (stub.ParentObjectGuid == Guid.Empty && _onlineState.OnlineApplication != Guid.Empty)
                {
                    appGuid = _onlineState.OnlineApplication;
                }

				// Online requires a known application that matches any current online application,
				// is reported online, and has an instantiatable visualization. Being excluded from
				// build locally then forces offline.
				bool bIsOnline = 	appGuid != Guid.Empty && 
									(_onlineState.OnlineApplication == Guid.Empty || _onlineState.OnlineApplication == appGuid) && 
									Common.IsApplicationOnline ( appGuid, ref appState ) &&
									IsInstantiatableVisualization();

                if (bIsOnline)
                {
                    // VE-3175: Ignore visu when "Exclude from build"
                    IBuildProperty3 buildProp = null;
                    if (_metaObject != null)
                    {
                        buildProp = _metaObject.GetProperty(APEnvironment.BuildPropertyTypeGuid) as IBuildProperty3;
                    }
                    else
                    {
                        buildProp = ((IObjectManager)APEnvironment.ObjectMgr)
                                    .GetObjectToRead(ProjectHandle, ObjectGuid).GetProperty(APEnvironment.BuildPropertyTypeGuid) as IBuildProperty3;
                    }
                    if (buildProp != null && buildProp.ExcludeFromBuildLocal)
                    {
                        bIsOnline = false;
                    }
                }


				if (appGuid != Guid.Empty && bIsOnline)
				{

					// Don't allow online visualization in these conditions:
					// 1. We connected to OPC-Server: _onlineState.OnlineApplication == Guid.Empty but IsApplicationOnline is true (no valid app, only fake)
					// 2. We are in online mode, but our app guid has changed
					// 3. We have no online renderer (yet) or the online renderer belongs to another app

					if (APEnvironment.Engine.OEMCustomization.HasValue("VisualEditor", "PreventOnlineMode"))
					{
						// When the OEM value prevents online mode, the method returns before any
						// renderer exists. Modifications are blocked only if the second value is
						// also present.
						if (APEnvironment.Engine.OEMCustomization.HasValue("VisualEditor", "PreventModificationsInOfflineLookingOnlineMode"))
						{
							_bPreventModifications = true;
						}

						return;
					}

					// DelayAdaptOnlineMode can postpone the whole switch for this call.
					if (_onlineVisiblityInfo.DelayAdaptOnlineMode(bReconnect))
					{
						return;
					}

					if (_onlineRenderer != null)
					{
						// A renderer for a different application, or one no longer online, is
						// disposed and recreated.
						if (_onlineRenderer.ApplicationGuid != appGuid || !_onlineRenderer.Online)
						{
							_onlineRenderer.Dispose();
							_onlineRenderer = null;
						}
					}
					if (_onlineRenderer == null)
					{
                        if (Utilities.GenerateOverlayVisu)
                        {
                            var helper = new VisualizationInstantiationHelper(this.CurrentVisualMetaObject);

                            bool bIsTargetWebVisu = false;
                            var webVisu = APEnvironment.CreateTargetVisuLight();
                            webVisu.Initialize(this.ProjectHandle, appGuid);
                            bIsTargetWebVisu = webVisu.IsTargetVisuLight();

                            // In overlay mode, a visualization that is neither integrated nor
                            // target-light and is instantiated on the target switches the compound
                            // editor to browser online mode. No OnlineRenderer is created in that
                            // case.
                            if (!Utilities.UsesIntegratedVisualization(ProjectHandle, appGuid) && !bIsTargetWebVisu
								&& helper.IsVisualizationInstantiatedOnTarget(appGuid))
                            {
                                if (Utilities.GetCurrentVisuElemBaseVersion() >= new Version(3, 5, 16, 0))
                                {
                                    OnlineRenderer.SetAllowAnyStartVisuForProgrammingSystemClient(appGuid);
                                }
                                _compoundEditor.SwitchToWebbrowserOnlineMode(appGuid);
                                return;
                            }
                        }

						_onlineRenderer = new OnlineRenderer(appGuid, this);
						// The new renderer copies the offline renderer's semi-transparent drawing
						// setting.
						_onlineRenderer.SemiTransparentDrawing = _offlineRenderer.SemiTransparentDrawing;
					}
				}

				if (bIsOnline)
				{
                    // Login runs only when not yet online or when a reconnect is requested. Login
                    // can leave _onlineRenderer null, hence the check afterwards.
                    if (_onlineRenderer != null && (!_onlineStateInfo.Online || bReconnect) )
                    {
                        try
                        {
                            CloseEdit();
                            _onlineRenderer.Login();
                            if (_onlineRenderer == null) return;
                            _onlineRenderer.VisualizationError += OnVisuConnectionError;

                            // out with the old and in with the new
                            int nNewTick = DeriveUpdateRate();
                            // The timer is attached only after a successful login, using the
                            // device's monitoring interval.
                            s_scheduler.AttachToTimer(nNewTick, OnMonitoringTick);

                            _onlineStateInfo.Online = true;
                            SelectAll(false);
                        }
                        catch (ClientRegistrationFailedException ex)
                        {
                            // On failed client registration, no timer is attached and the online
                            // state stays false, but the control still repaints.
                            APEnvironment.MessageStorage.AddMessage(new VisualMessageCategory(), new VisualMessage(Severity.Error, ex.Message));
                        }
                        this.Invalidate();
                    }
				}
				else
				{
					// Don't allow online visualization, if we don't know a valid online app (so we are offline)
					ChangeToOfflineMode();
				}
			}
			catch (Exception ex)
			{
				// Any other failure is only reported, so the online state stays wherever the
				// failure left it.
				APEnvironment.MessageStorage.AddMessage(new VisualMessageCategory(), new VisualMessage(Severity.Error, ex.Message));
			}
		}

		private int DeriveUpdateRate()
		{
			Debug.Assert(_onlineRenderer != null, "_onlineRenderer != null");
			return DeriveUpdateRate(_onlineRenderer.ApplicationGuid);
		}

		internal int DeriveUpdateRate(Guid appGuid)
		{
			// The loop climbs from the application until it reaches a device object or the root.
			// If no device is found, the lookup below uses Guid.Empty and the default interval
			// stays.
			int nMonitoringTick = MONITORING_UPDATE_TIME_MS;
			Guid deviceGuidForInterval = Guid.Empty;

			IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, appGuid);
			while (!typeof(IDeviceObject).IsAssignableFrom(stub.ObjectType))
			{
				if (stub.ParentObjectGuid != Guid.Empty)
				{
					stub = APEnvironment.ObjectMgr.GetMetaObjectStub(stub.ProjectHandle, stub.ParentObjectGuid);
				}
				else
				{
					break;
				}
			}
			if (typeof(IDeviceObject).IsAssignableFrom(stub.ObjectType))
			{
				deviceGuidForInterval = stub.ObjectGuid;
			}

			try
			{
				IDeviceObject deviceOfApp = APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, deviceGuidForInterval).Object as IDeviceObject;
				if (deviceOfApp != null && deviceOfApp.CommunicationSettings is ICommunicationSettings4)
				{
					int value = ((ICommunicationSettings4)deviceOfApp.CommunicationSettings).MonitoringIntervalMsec;
					// Only 10..1000 ms in steps of 10 are accepted: 250 is used, while 255, 5 or
					// 1200 keep MONITORING_UPDATE_TIME_MS. Any exception also keeps the default.
					if (value >= 10 && value <= 1000 && 0 == (value % 10))
					{
						nMonitoringTick = value;
					}
				}
			}
			catch { }
			return nMonitoringTick;
		}

		/// <summary>
		/// Checks whether the application contains a visualization manager object
		/// </summary>
		internal bool ContainsVisualManagerObject(Guid appGuid)
		{
			// Checks only the application's direct children, not deeper descendants.
			IMetaObjectStub appStub = APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, appGuid);

			foreach (Guid childGuid in appStub.SubObjectGuids)
			{
				IMetaObjectStub childStub = APEnvironment.ObjectMgr.GetMetaObjectStub(appStub.ProjectHandle, childGuid);
				if (typeof(PELTELOR.ElreVia.VisualObject.IVisualManagerObject).IsAssignableFrom(childStub.ObjectType))
				{
					return true;
				}
			}
			return false;
		}
	}
}
