/*
 * Routes the visualisation editor's keyboard, mouse and wheel input either through a shared event
 * queue or directly into the editing logic. Mouse overrides translate coordinates for the active
 * renderer under _eventLock, then either queue the event or run the queue together with it. Key
 * events are queued only while an online renderer exists. Otherwise, arrow, Tab and Space keys
 * move the selection, cycle it or open text editing. HandleMouse splits mouse work between the
 * online renderer and offline editing such as creating or snapping elements. Ctrl plus wheel steps
 * the zoom, and TargetConstraints builds the target's constraint list while filling the element
 * name tables.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using PELTELOR.ElreVia.ControlsContrib.CommandBar;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.ObjectManager.Utilities;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Core.Projects;
using PELTELOR.ElreVia.VisualPaintCommands;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Language;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.Help;
using PELTELOR.ElreVia.Online;
using PELTELOR.ElreVia.Core.Extensions;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.ToolBox;
using PELTELOR.ElreVia.VisualEditor.OfflinePainting;
using PELTELOR.ElreVia.VisualEditor.WebBased;
using Newtonsoft.Json;
using PELTELOR.ElreVia.PropertyView2;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// Implements <see cref="IVisualEditor"/>. Provides a User Control for editing
	/// visualisations.
	/// </summary>
	public partial class VisualEditor : UserControl, IVisualEditor3, IVisualEditor2
		, IVisualEditor, IEditorView, IPropertyViewModelProvider4, IHasOnlineMode2, IHasOnlineMode
		, IHasTagToolBoxItems, IGenericInterfaceExtensionProvider, IKeyHandlingView,
		IVisualElemListProvider, IHasAssociatedOnlineHelpTopic2, IHasAssociatedOnlineHelpTopic
		, INotifyOnVisibilityChanged, IPropertyViewModelProviderSaveWhenFocusedConditionally, IVisualEditorCopyPasteCounter, IPropertyView2Support
	{
		#region methods


		#region Overwrites
		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			try
			{
				// The lock keeps enqueueing apart from other threads that touch _eventQueue, and
				// execution is then scheduled on the primary thread. Without an online renderer
				// the character is not handled here at all.
				if (null != _onlineRenderer)                    //Key-Down and Char Events should be executed in same order if elements are invalidated during key down event
				{
					lock (_eventLock)
					{
						_eventQueue.EnqueueKeyCharEvent(e.KeyChar);
					}
					APEnvironment.Engine.InvokeInPrimaryThread(new VoidDelegate(ExecuteKeyEvents), null, true);
				}

			}
			catch (Exception exception)
			{
				// Failures are logged as error messages and not passed on to the caller.
				APEnvironment.MessageStorage.AddMessage(new VisualMessageCategory(), new VisualMessage(Severity.Error, "Exception during KeyPress: " + exception.ToString()));
			}
		}

        protected override void OnClick(EventArgs e)
        {
			base.OnClick(e);

			// The current cursor position, not the click event, decides whether the zoom button
			// was hit, so the menu opens where the cursor is now.
			var pointControl = PointToClient(MousePosition);

			// #49598 check if mouse still over zoom context menu button because of flickering
			if (MouseInZoomButton)
			{
				_zoomContextMenu.Show(this, pointControl);
			}
        }

		internal void ShowZoomContextMenu(Point pointControl)
		{
			_zoomContextMenu.Show(this, pointControl);
		}

		/// <summary>
		/// Reads the live cursor position on each call, so the result can differ between the
		/// mouse-down and the mouse-up of one click.
		/// </summary>
		private bool MouseInZoomButton => ZoomButtonBounds.Contains(PointToClient(MousePosition));

		private void ExecuteKeyEvents()
		{
			try
			{
				// Guards against re-entry: if ExecuteAll is already running, this call returns
				// without starting a second run, and the newly queued events stay in the queue.
				if (_eventQueue.Executing)
				{
					return;
				}
				_eventQueue.ExecuteAll(this);
			}
			catch (Exception exception)
			{
				APEnvironment.MessageStorage.AddMessage(new VisualMessageCategory(), new VisualMessage(Severity.Error, "Exception during ExecuteKeyEvents: " + exception.ToString()));
			}
		}

		/// <summary>
		/// Returns true when the key was taken. With an online renderer, the key is queued only
		/// while KeyboardUsageActive; otherwise the method returns false. Without an online
		/// renderer, the key goes to a single selected IVisualElem8 together with the last stored
		/// mouse position. Key-down events then also go to HandleEditKeyDown and return true, while
		/// key-up events return false.
		/// </summary>
		private bool HandleKeyQueued(bool bDown, Keys key, Keys modifiers)
		{
			if (_onlineRenderer != null)
			{
				if (KeyboardUsageActive)
				{
					lock (_eventLock)
					{
						_eventQueue.EnqueueKeyEvent(bDown, key, modifiers);
					}
					APEnvironment.Engine.InvokeInPrimaryThread(new VoidDelegate(ExecuteKeyEvents), null, true);

					return true;
				}
			}

			else
			{
				IVisualElemList elementList = CurrentVisualElemList;
				if (elementList != null)
				{
					var selectedVisuElements = elementList.SelectedElements;
					if (1 == selectedVisuElements.Length && selectedVisuElements[0] is IVisualElem8)
					{
						((IVisualElem8)selectedVisuElements[0]).HandleKeyboardEvent(bDown, key, modifiers, _iLastMouseX, _iLastMouseY);
					}
				}
				if (bDown)
				{
					HandleEditKeyDown(key, ((modifiers & Keys.Shift) != 0), (modifiers & Keys.Control) != 0);
					return true;

				}
			}
			return false;
		}
		#endregion

		#region OnKeyDown handling

		/// <summary>
		/// Edit-mode key commands: Space opens text editing, Tab cycles the selection, and the
		/// arrow keys move the selection and record undo actions.
		/// </summary>
		private void HandleEditKeyDown(Keys key, bool bShift, bool bCtrl)
		{
			switch (key)
			{
				case Keys.Space:
					IVisualElemList elementList = CurrentVisualElemList;
					// Space opens in-place text editing only when no modifier is held, the list is
					// not empty, and exactly one element is selected that is an IVisualElem8
					// reporting SupportsText. OpenEdit then works on _veEdit.
					if (elementList.Count == 0 || bShift || bCtrl)
						break;

					IVisualElem[] selectedVE = elementList.SelectedElements;
					if (selectedVE.Length != 1)
						break;
					_veEdit = selectedVE[0];
					if (!(_veEdit is IVisualElem8)
						|| !((IVisualElem8)_veEdit).SupportsText())
					{
						break;
					}
					OpenEdit();
					break;

				case Keys.Tab:
					{
						IVisualElemList elemList = CurrentVisualElemList;
						if (elemList.Count == 0 || bCtrl)
							break;

						IVisualElem[] selVE = elemList.SelectedElements;
						// nIndex stays -1 when zero or several elements are selected, so
						// SelectNextElement gets no starting element. Shift is passed through, and
						// Ctrl+Tab does nothing.
						int nIndex = -1;
						if (selVE.Length == 1) nIndex = FindElementIndex(selVE[0]);

						int retval = SelectNextElement(elemList, nIndex, bShift);
						// An unchanged index means the selection did not move, so the property
						// view update and the repaint are skipped.
						if (retval == nIndex)
							break;

						UpdatePropertyView();
						Invalidate();
						break;
					}

				case Keys.Left:
				case Keys.Right:
				case Keys.Up:
				case Keys.Down:
					{
						int moveX = 0;
						int moveY = 0;
						// The step is one unit, or the grid size when the grid is on and larger
						// than one. For example, with a grid of 10, Right gives moveX = 10, and
						// Shift multiplies that by KEYOFFSET_BIGSTEP.
						int step = 1;
						int gridSize = OptionHelper.GridSize;

						if(GridActive && gridSize > 1)
							step = gridSize;

						switch (key)
						{
							case Keys.Up:
								moveY -= step;
								break;
							case Keys.Down:
								moveY += step;
								break;
							case Keys.Left:
								moveX -= step;
								break;
							case Keys.Right:
								moveX += step;
								break;

						}
						if (bShift)
						{
							moveX *= KEYOFFSET_BIGSTEP;
							moveY *= KEYOFFSET_BIGSTEP;
						}
						// Nothing moves when GetObjectToModify returns null. GetGridOffset may
						// still change the offsets, and the adjusted values are used by both the
						// move and the recorded undo actions. The Shift flag passed to
						// OffsetSelectionInElementList comes from the live keyboard state, not
						// from bShift.
						if (GetObjectToModify() != null)
						{
							GetGridOffset(ref moveX, ref moveY);
							OffsetSelectionInElementList(moveX, moveY, ShiftPressed, MessageType.MouseUp);

							IVisualElem[] elems = CurrentVisualElemList.SelectedElements;
							IUndoableAction[] undoActions = new IUndoableAction[elems.Length];
							int i = 0;
							MoveVisualElemAction act = null;
							// Builds one MoveVisualElemAction per selected element, identified by
							// its element id, from its rectangle origin to that origin plus the
							// offset. All of them are handed to PerformUndoActions together.
							foreach (IVisualElem elem in elems)
							{
								Rectangle rect = new Rectangle();
								elem.GetRect(ref rect, true, false);
								act = new MoveVisualElemAction(this, FindElementId(elem), new Point(rect.X, rect.Y), new Point(rect.X + moveX, rect.Y + moveY));
								undoActions[i++] = act;
							}
							PerformUndoActions(undoActions, false);
							UpdatePropertyView();
							Invalidate();
						}
					}
					break;

			}
		}

		#endregion

		#region OnMouse* handling
		/// <summary>
		/// Coordinates are first translated by the online renderer, or by the offline renderer if
		/// there is none, using the zoom factor and the online state. With neither renderer, the
		/// raw values are used. The whole decision runs under _eventLock.
		/// </summary>
		private void HandleMouseQueued(MessageType mtType, int xIn, int yIn)
		{
            lock (_eventLock)
			{
				int x = xIn;
				int y = yIn;
				if (_onlineRenderer != null)
					_onlineRenderer.OffsetCoordinates(ref x, ref y, _fZoomFactor, IsOnline());
				else
				if(_offlineRenderer != null)
					_offlineRenderer.OffsetCoordinates(ref x, ref y, _fZoomFactor, IsOnline());
				// Timing only matters for moves while the web-based editor is active and shown. A
				// move arriving less than 50 ms after the last direct run is queued instead of
				// run. For example, a move 30 ms later is queued, while one 60 ms later runs the
				// queue together with itself.
				TimeSpan diff = DateTime.Now - _eventQueue.LastCallTime;
				TimeSpan time = new TimeSpan(0, 0, 0, 0, 50);
				bool mousEvent = mtType == MessageType.MouseDown || mtType == MessageType.MouseUp || mtType == MessageType.MouseMove;
				bool isFromWebBasedEditorMove = diff < time && WebBasedEditorState.IsActive && _webBasedEditor.IsShown && mtType == MessageType.MouseMove;
				// Only down, up and move events can be queued. Double-click and right-button
				// events always run the queue at once along with themselves, and only this direct
				// path updates LastCallTime.
				if ((
                        _eventQueue.Executing
                        || isFromWebBasedEditorMove
                    )
                    && mousEvent)
					_eventQueue.EnqueueMouseEvent(mtType, x, y, (_onlineRenderer != null));
				else
				{
					_eventQueue.ExecuteAllWithMouseEvent(this, mtType, x, y);
					_eventQueue.LastCallTime = DateTime.Now;
				}
			}
		}


		protected override void OnMouseDoubleClick(MouseEventArgs mea)
		{
			try
			{
				// Only left double-clicks reach the queue; the base mouse-down handling runs for
				// every button.
				if(mea.Button == MouseButtons.Left)
				{
					HandleMouseQueued(MessageType.MouseDoubleClick, mea.X, mea.Y);
				}

				base.OnMouseDown(mea);
			}
			catch (Exception exception)
			{
				APEnvironment.MessageStorage.AddMessage(new VisualMessageCategory(), new VisualMessage(Severity.Error, "Exception during MouseDoubleClick: " + exception.ToString()));
			}
		}



		/// <summary>
		/// Replays a mouse event through the same overrides, so it gets the same zoom-button check,
		/// repeat filtering and queueing. Message types other than down, up and move are ignored.
		/// </summary>
		internal void PostMouse(MessageType mt, MouseEventArgs mea)
		{
			switch (mt)
			{
				case MessageType.MouseDown:
					OnMouseDown(mea);
					break;
				case MessageType.MouseUp:
					OnMouseUp(mea);
					break;
				case MessageType.MouseMove:
					OnMouseMove(mea);
					break;
			}
		}

		protected override void OnMouseDown(MouseEventArgs mea)
		{
			try
			{
				switch (mea.Button)
				{
					case MouseButtons.Left:
						// #49598 check if mouse moved to zoom context menu button too fast
						if (!MouseInZoomButton)
							HandleMouseQueued(MessageType.MouseDown, mea.X, mea.Y);

						base.OnMouseDown(mea);

						break;

					// For the right button, the base handling runs first, then the queued
					// right-down, and finally the frame's context menu is shown at the click
					// point.
					case MouseButtons.Right:
						{
							base.OnMouseDown(mea);
							HandleMouseQueued(MessageType.MouseRightDown, mea.X, mea.Y);
							APEnvironment.Engine.Frame.DisplayContextMenu(Guid.Empty, null, null,
								this, new Point(mea.X, mea.Y));
						}
						break;

					default:
						base.OnMouseDown(mea);
						break;

				}
			}
			catch (ShowInMessageBoxException msgException)
			{
				// A ShowInMessageBoxException is shown to the user in a message box; any other
				// failure is only logged.
				APEnvironment.MessageService.Error(msgException.Message, "MouseDownExceptionToExplicitlyShow");
			}
			catch (Exception exception)
			{
				APEnvironment.MessageStorage.AddMessage(new VisualMessageCategory(), new VisualMessage(Severity.Error, "Exception during MouseDown: " + exception.ToString()));
			}
		}

		protected override void OnMouseMove(MouseEventArgs mea)
		{
			/// #30962
			if ((_iLastMouseX == mea.X) && (_iLastMouseY == mea.Y))
			{
				// Repeated moves at the same position are counted. The first ten repeats are still
				// handled; from the eleventh on, the counter is pinned at 10 and the event is
				// dropped until the position changes. Trace: the counter goes 0, 1 … 10 over ten
				// repeats, and the next repeat compares 10 >= 10 and returns.
				if (_cntMouseMoveSamePos++ >= 10)
				{
					_cntMouseMoveSamePos = 10;
					return;
				}
			}
			else
				_cntMouseMoveSamePos = 0;

			try
			{
				HandleMouseQueued(MessageType.MouseMove, mea.X, mea.Y);
				base.OnMouseMove(mea);
				// The last position is stored only after handling succeeds, so a move whose
				// handling threw does not become the reference for repeat detection.
				// HandleKeyQueued also passes these values on to elements.
				_iLastMouseX = mea.X;
				_iLastMouseY = mea.Y;
			}
			catch (Exception exception)
			{
                APEnvironment.MessageStorage.AddMessage(new VisualMessageCategory(), new VisualMessage(Severity.Error, "Exception during MouseMove: " + exception.ToString()));
			}
		}

		protected override void OnMouseUp(MouseEventArgs mea)
		{
			try
			{
				switch (mea.Button)
				{
					case MouseButtons.Left:
						// #49598 check if mouse moved to zoom context menu button too fast
						if (!MouseInZoomButton)
							HandleMouseQueued(MessageType.MouseUp, mea.X, mea.Y);

                        break;
					case MouseButtons.Right:
						HandleMouseQueued(MessageType.MouseRightUp, mea.X, mea.Y);
						break;
				}
				// The base mouse-up handling runs for every button after any queueing; buttons
				// other than left and right are not queued.
				base.OnMouseUp(mea);
			}
			catch (Exception exception)
			{
				APEnvironment.MessageStorage.AddMessage(new VisualMessageCategory(), new VisualMessage(Severity.Error, "Exception during MouseUp: " + exception.ToString()));
			}
		}

        #endregion

		protected override void OnMouseWheel(MouseEventArgs e)
		{
            // Ctrl plus wheel zooms instead of scrolling; without Ctrl the base class handles the
            // wheel.
            if ((Control.ModifierKeys & Keys.Control) != 0)
			{
				ZoomDirection zoomDirection = GetZoomDirection(e);
				ZoomByMouseWheel(zoomDirection);
			}
			else
				base.OnMouseWheel(e);

        } // OnMouseWheel() //

        private void ZoomByMouseWheel(ZoomDirection zoomDirection)
		{
			// Zoom moves in 0.1 steps between 0.1 and 4; for example, 1.0 becomes 1.1 on a
			// positive delta. The bounds are compared against the value rounded to one decimal.
			// Repeated 0.1f steps can leave values such as 3.9999, which round to 4.0 and stop any
			// further increase.
			double zoomRounded = Math.Round(ZoomFactor, 1);
			if (zoomDirection == ZoomDirection.Minus)
			{
				if (zoomRounded > 0.1)
					ZoomFactor -= 0.1f;
			}
			else
			if (zoomDirection == ZoomDirection.Plus)
			{
				if (zoomRounded < 4)
					ZoomFactor += 0.1f;
			}

			// The final clamp keeps the factor within 0.1 to 4 even if a step overshoots or the
			// value was already out of range. It also runs for ZoomDirection.None.
			if (ZoomFactor > 4f)
				ZoomFactor = 4f;
			if (ZoomFactor < 0.1f)
				ZoomFactor = 0.1f;
		}

		private ZoomDirection GetZoomDirection(MouseEventArgs e)
		{
			// Only the sign of Delta counts, so a large delta still zooms just one step. A delta
			// of zero gives None, which changes nothing but the clamp.
			if (Math.Sign(e.Delta) < 0)
				return ZoomDirection.Minus;
			if (Math.Sign(e.Delta) > 0)
				return ZoomDirection.Plus;
			return ZoomDirection.None;
		}

        /// <summary>
        /// Walks up the parent chain from the edited object until it reaches a stub whose type is
        /// an IDeviceObject, or a stub with no parent. It returns that device stub, or null if no
        /// device was found. It needs _metaObject to be set, and the assert checks this in debug
        /// builds only.
        /// </summary>
        internal IMetaObjectStub GetOwningDevice()
		{
			Debug.Assert(_metaObject != null);
			IMetaObjectStub retval = APEnvironment.ObjectMgr.GetMetaObjectStub(_metaObject.ProjectHandle, _metaObject.ObjectGuid);
			while (!typeof(IDeviceObject).IsAssignableFrom(retval.ObjectType) && retval.ParentObjectGuid != Guid.Empty)
				retval = APEnvironment.ObjectMgr.GetMetaObjectStub(_metaObject.ProjectHandle, retval.ParentObjectGuid);
			if (typeof(IDeviceObject).IsAssignableFrom(retval.ObjectType))
				return retval;
			return null;
		}

		private void InjectLineElementSupport(ref string elementsString)
		{
			var version = Utilities.GetCurrentVisuElemsVersion();

			if (version != null && version >= new Version(3, 5, 8, 0))
			{
				var targetVisuLight = APEnvironment.CreateTargetVisuLight();
				// The target-visu-light check only runs when the object exists in the project;
				// otherwise injection goes ahead.
				if (APEnvironment.ObjectMgr.ExistsObject(_nProjectHandle, _objectGuid))
				{
					targetVisuLight.Initialize(_nProjectHandle, _objectGuid);
					if (targetVisuLight.IsTargetVisuLight())
						return;
				}

				if (string.IsNullOrEmpty(elementsString))
					return;

				if (!elementsString.EndsWith("|"))
					elementsString += "|";
                elementsString += "Line";
			}
		}

		/// <summary>
		/// Recomputed on every read, and null when no provider is set. Reading it also adds names
		/// to the available, additional, not-available and inverse tables; nothing here removes
		/// entries.
		/// </summary>
		private IVisualElemTargetConstraint[] TargetConstraints
		{
			get
			{
				if (_targetConstraintsProvider != null)
				{
					List<IVisualElemTargetConstraint> constraints = new List<IVisualElemTargetConstraint>();

					var targetVisuLightUsedForTargetFonts = APEnvironment.CreateTargetVisuLight();

					// Fonts from the target visu light are added first, when it implements
					// ITargetVisuLight2 and an editor context exists. A provider exposing its own
					// fonts later adds another TargetFonts entry.
					if (EditorContext != null && targetVisuLightUsedForTargetFonts is ITargetVisuLight2 tvl2)
					{
						targetVisuLightUsedForTargetFonts.Initialize(EditorContext.ProjectHandle, EditorContext.ObjectGuid);
						var targetFonts = tvl2.TargetFonts;
						
						if (targetFonts != null && targetFonts.TargetFonts != null && targetFonts.TargetFonts.Length != 0)
							constraints.Add(new VisualElemTargetConstraint("TargetFonts", targetFonts, string.Empty, VisualElemTargetContraintFlags.None, true));
                    }

					var interiorRotationElements = _targetConstraintsProvider.InteriorRotationElements;
					
					// In overlay generation mode, "all" replaces the provider's list of interior
					// rotation elements. It may then get Line appended, giving "all|Line".
					if (Utilities.GenerateOverlayVisu)
						interiorRotationElements = "all";

					InjectLineElementSupport(ref interiorRotationElements);

					// RotateInteriorBy is added only for a non-empty list, so a provider with no
					// rotation elements adds no rotation constraint.
					if (!string.IsNullOrEmpty(interiorRotationElements))
						constraints.Add(new VisualElemTargetConstraint("RotateInteriorBy", null, interiorRotationElements, VisualElemTargetContraintFlags.Color, true));


					if (_targetConstraintsProvider is IAvailableTargetConstraintsProvider2)
					{
						var prov2 = (IAvailableTargetConstraintsProvider2)_targetConstraintsProvider;

						// add these target visu constraints
						var tvFonts = prov2.TargetFonts;
						if (tvFonts != null && tvFonts.TargetFonts != null && tvFonts.TargetFonts.Length != 0)
							constraints.Add(new VisualElemTargetConstraint("TargetFonts", tvFonts, string.Empty, VisualElemTargetContraintFlags.None, true));

						var tvColors = prov2.TargetColors;
						if (tvColors != null && tvColors.TargetColors != null && tvColors.TargetColors.Length != 0)
							constraints.Add(new VisualElemTargetConstraint("TargetColors", tvColors.Colors, string.Empty, VisualElemTargetContraintFlags.None, true));

						// #31013, set target constraints for the three new lists (available, not-available, inverse-available)
						string strAvailableVE = prov2.AvailableTargetVisualElements;
						if (!string.IsNullOrEmpty(strAvailableVE))
						{
							// Each pipe-separated name becomes a key; a name appearing twice in
							// the same list, or already present from an earlier call, is stored
							// once.
							var availableVE = strAvailableVE.Split('|');
							for (int i = 0; i < availableVE.Length; i++)
								_htAvailableTargetVisualElements[availableVE[i]] = null;
						}

						// The additional available list is read only from providers that also
						// implement IAvailableTargetConstraintsProvider7.
						if (prov2 is IAvailableTargetConstraintsProvider7 prov7)
						{
							string strAdditionalAvailableVE = prov7.AdditionalAvailableTargetVisualElements;
							if (!string.IsNullOrEmpty(strAdditionalAvailableVE))
							{
								var additionalAvailableVE = strAdditionalAvailableVE.Split('|');
								for (int i = 0; i < additionalAvailableVE.Length; i++)
									_htAdditionalAvailableTargetVisualElements[additionalAvailableVE[i]] = null;
							}
						}

						string strNotAvailableVE = prov2.NotAvailableTargetVisualElements;
						if (!string.IsNullOrEmpty(strNotAvailableVE))
						{
							var notAvailableVE = strNotAvailableVE.Split('|');
							for (int i = 0; i < notAvailableVE.Length; i++)
								_htNotAvailableTargetVisualElements[notAvailableVE[i]] = null;
						}

						string strInverseAvailableVE = string.Empty;
						// Inverse-available names come only from
						// IAvailableTargetConstraintsProvider3 providers; otherwise the empty
						// string skips the loop.
						if (prov2 is IAvailableTargetConstraintsProvider3)
							strInverseAvailableVE = ((IAvailableTargetConstraintsProvider3)prov2).InverseAvailableTargetVisualElements;

						if (!string.IsNullOrEmpty(strInverseAvailableVE))
						{
							var inverseAvailableVE = strInverseAvailableVE.Split('|');
							for (int i = 0; i < inverseAvailableVE.Length; i++)
								_htInverseAvailableTargetVisualElements[inverseAvailableVE[i]] = null;
						}

						// #42523, check if pen style, fill style and brush style gradient should be used
						bool supportGradientFill = false;
						if (prov2 is IAvailableTargetConstraintsProvider4)
							supportGradientFill = ((IAvailableTargetConstraintsProvider4)prov2).SupportGradientFill;
						// Gradient fill support is expressed as the SupportGradientFill default
						// constraint.
						if(supportGradientFill)
							constraints.AddDefaultConstraint(TargetConstraintNamesEnum.SupportGradientFill, null);

						constraints.AddDefaultBoolConstraintTrueIfType<IAvailableTargetConstraintsProvider5>(prov2, p => { return p.SupportButtonImagePosition; }, TargetConstraintNamesEnum.SupportButtonImagePosition);
						constraints.AddDefaultBoolConstraintTrueIfType<IAvailableTargetConstraintsProvider7>(prov2, p => { return p.SupportSemiTransparentDrawing; }, TargetConstraintNamesEnum.SupportSemiTransparentDrawing);
						constraints.AddDefaultBoolConstraintTrueIfType<IAvailableTargetConstraintsProvider8>(prov2, p => { return p.SupportRealPaintCommands; }, TargetConstraintNamesEnum.SupportRealPaintCommands);
						constraints.AddDefaultBoolConstraintTrueIfType<IAvailableTargetConstraintsProvider9>(prov2, p => { return p.TargetvisualizationAntialiasingPerSingleElement; }, TargetConstraintNamesEnum.TargetvisualizationAntialiasingPerSingleElement);
						constraints.AddDefaultBoolConstraintTrueIfType<IAvailableTargetConstraintsProvider10>(prov2, p => { return p.ConfigurableRoundRectRadius; }, TargetConstraintNamesEnum.ConfigurableRoundRectRadius);
					}
					return constraints.ToArray();
				}

				return null;
			}
		}

		private static bool ShiftPressed => (ModifierKeys & Keys.Shift) == Keys.Shift;

        #region Handling Mouse

        /// <summary>
        /// Ignores all mouse input while _objectCopy is set. Otherwise it updates the position text
        /// on moves and resets the ungrouping info. It then sends the event either to the online
        /// renderer alone, or to offline handling followed by one of three edit paths.
        /// </summary>
        private void HandleMouse(MessageType mtType, Point mousePos)
		{
			bool bShift = false;
			bool bCtrl = false;

			if (_objectCopy != null) // update -> no mouse interaction
				return;

			//#31987 Update Mouse Position Text
			Point pointPosition = PointToCanvas(mousePos);
			// While the web-based editor is shown, the incoming point is used unchanged instead of
			// being mapped to canvas coordinates.
			if (_webBasedEditor.IsShown)
				pointPosition = mousePos;
			if (mtType == MessageType.MouseMove)
				_stMousePosition = $"X : {pointPosition.X}, Y : {pointPosition.Y}";

			_offlineRenderer.UngroupingInfo.Reset();
			if (ShiftPressed)
				bShift = true;
			if ((ModifierKeys & Keys.Control) == Keys.Control)
				bCtrl = true;

			if (_onlineRenderer != null && _onlineRenderer.Online)
			{
				HM_OnLineRender(mtType, pointPosition);
				return;
			}

			// Offline handling runs first because a mouse-down with a toolbox item selected sets
			// _createElemByMouse there, so that same event goes on to HM_ElemByMouse.
			HM_OffLineRender(mtType, pointPosition);

            if (_createElemByMouse != null)
				HM_ElemByMouse(mtType, pointPosition);

            else if (_veModify != null)
				HM_ElemMod(mtType, pointPosition, bShift, bCtrl);
			else
            {
                HM_ElemNoMod(mtType, pointPosition, bShift, bCtrl);
            }
        }

        private void HM_OnLineRender(MessageType mtType, Point mouseOnCanvas)
		{
			_onlineRenderer.HandleMouse(mtType, mouseOnCanvas.X, mouseOnCanvas.Y);

			// exit from monitoring-sleep if mouse is not only moving
			if (mtType != MessageType.MouseMove)
				s_scheduler.Boost(OnMonitoringTick);
		}

		private void HM_OffLineRender(MessageType mtType, Point mouseOnCanvas)
		{
			if(mtType == MessageType.MouseRightDown && null != _createElemByMouse)
				_createElemByMouse.HandleMouseOnCreate(this, mtType, mouseOnCanvas.X, mouseOnCanvas.Y);
			if (mtType == MessageType.MouseDown && null == _createElemByMouse)
			{
				VisualElemToolBoxItem selectedItem = this.SelectedToolBoxItem;
				// _bInAddVisualElement blocks a second creation while an element is being added.
				// The new element gets a fresh unique id, is moved to the click point at its
				// default size, and is added. It is then handed to CreateElementByMouse, which
				// handles the following mouse events.
				if (selectedItem != null && !_bInAddVisualElement) // is init from toolbox
				{
					VisualElemToolBoxItem toolBoxItem = selectedItem;
					int uniqueId = UniqueId;
					IVisualElem elem = VisualObjectManager.Singleton.CreateElementFromToolbox(toolBoxItem, CurrentVisualObject.UniqueIdentifier, uniqueId, EditorContext, false, _hotkeysProvider, CurrentHotkeysConfiguration);
					AdjustElemPosition(elem, mouseOnCanvas);
					AddVisualElement(null, elem, false, true);
					_createElemByMouse = new CreateElementByMouse(this, elem, toolBoxItem);
				}
			}
        }

		/// <summary>
		/// Keeps the element's current width and height and moves its top-left corner to the given
		/// point.
		/// </summary>
		private static void AdjustElemPosition(IVisualElem elem, Point pt)
		{
			Debug.Assert(elem != null, "elem != null");
			Rectangle rect = Rectangle.Empty;
			elem.GetRect(ref rect, true, true);
			elem.SetRect((int)pt.X, (int)pt.Y, rect.Width, rect.Height);
		}

		private void HM_ElemByMouse(MessageType mtType, Point mouseOnCanvas)
		{
			bool snapping = false;
			bool invalidate = false;

			// Snapping may move mouseOnCanvas by reference before the creation handler sees it. It
			// also reports whether to repaint and whether a snap took place.
			HM_ElemMod_Snapping(mtType, _createElemByMouse, ref mouseOnCanvas, ref snapping, ref invalidate);

            _createElemByMouse.HandleMouseOnCreate(this, mtType, mouseOnCanvas.X, mouseOnCanvas.Y);

			// _pLast stores the point after any snapping, not the raw mouse position.
			_pLast = mouseOnCanvas;

			if (invalidate == true)
				Invalidate();

			if (snapping == true) // restart create element as line
			{
				PELTELOR.ElreVia.VisualEditor.OfflinePainting.SnapLineApproachDirections dirRetVal;
				PerformSnapActivity(SnapActivityType.SnapReStartAsPoint, mouseOnCanvas, out dirRetVal);
			}
		}

        #endregion


        #endregion
    }
}
