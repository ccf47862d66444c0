/*
 * Handles what follows a property edit, drag-time selection, toolbox access and notifications from
 * the host environment for the visual editor. After a position or size edit, the element's
 * rectangle is clamped to the device image when the offline renderer enforces that limit, and any
 * clamp can be recorded as an undoable property action. OnHandleCreated subscribes to frame,
 * object manager, style, compile, option and online events. Their handlers invalidate the toolbox,
 * styles, paint caches or target display size, and reload semi-transparency and font settings from
 * the relevant visual manager. Online mode adaptation may be deferred to the primary thread, with
 * the _omitPainting counter held raised while it is pending.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Forms;

using IDataObject = System.Windows.Forms.IDataObject;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.PropertyView2;
using PELTELOR.ElreVia.Utilities;

using PELTELOR.ElreVia.OnlineUI;

using PELTELOR.ElreVia.PInvoke;

using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualEditor.DnD;
using PELTELOR.ElreVia.VisualEditor.OfflinePainting;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.ToolBox;





namespace PELTELOR.ElreVia.VisualEditor
{
    public partial class VisualEditor : System.Windows.Forms.UserControl, IVisualEditor3, IVisualEditorCopyPasteCounter, IPropertyView2Support
    {
        // Update Model 
        private void OnPropertiesChanged_CheckElementPosition(object sender, bool bImmediateUpdate, IVisualElem elem, ArrayList value, Rectangle rOld, List<IUndoableAction> actions, IPropertyViewNode[] node)
        {
            // Clamping runs only when the offline renderer enforces the device image limit, the
            // change came from a sender, and exactly one value was edited. Otherwise the element
            // keeps whatever rectangle the edit produced.
            if (_offlineRenderer != null && _offlineRenderer.IsDeviceImageLimit && (sender != null) && (value.Count == 1))
            {
                Rectangle rNew = Rectangle.Empty;
                elem.GetRect(ref rNew, true, false); // Winkel wird wegrotiert  

                ArrayList valueOld = new ArrayList();
                ArrayList valueNew = new ArrayList();

                // An unchanged rectangle means the edit did not touch position or size, so the
                // method returns before any bounds are computed.
                if (rNew == rOld) // Position und Groesse nicht geaendert
                    return;

                // The content rectangle has its origin at 0,0 and the device image size. Its Left
                // and Top are therefore 0, and its Right and Bottom equal the image width and
                // height.
                Rectangle rectContent = Rectangle.Empty;
                rectContent.Size = _offlineRenderer.DeviceImageSize;

                // Only the first differing component is examined, in the order X, Y, Width,
                // Height. For example, if both X and Width differ, only X is clamped.
                if (rNew.X != rOld.X) // Position X geaendert
                    OnPropertiesChanged_CheckElementPosition_PosX(ref rNew, rectContent, valueOld, valueNew);
                else if (rNew.Y != rOld.Y) // Position Y geaendert
                    OnPropertiesChanged_CheckElementPosition_PosY(ref rNew, rectContent, valueOld, valueNew);
                else if (rNew.Width != rOld.Width) // Breite geaendert
                    OnPropertiesChanged_CheckElementPosition_Width(ref rNew, rOld, rectContent, valueOld, valueNew);
                else if (rNew.Height != rOld.Height) // Hoehe geaendert
                    OnPropertiesChanged_CheckElementPosition_Height(ref rNew, rOld, rectContent, valueOld, valueNew);

                // The helpers add to valueOld only when they actually clamp. An empty list means
                // the rectangle was already within bounds, so nothing is written back.
                if (valueOld.Count != 0)
                {
                    // With a deferred update, an undo action holding the clamped property's old
                    // and new values goes into the caller's list. With an immediate update no
                    // action is recorded, but the clamped rectangle is still applied.
                    if (!bImmediateUpdate)
                    {
                        PropertiesChangedVisualElemAction pcAction = new PropertiesChangedVisualElemAction(
                            this,
                            FindElementId(elem),
                            node,
                            valueOld,
                            valueNew,
                            true);
                        actions.Add(pcAction);
                    }

                    // The clamped rectangle is written back first, and UpdateChanges is called
                    // afterwards so the element picks up the new geometry.
                    elem.SetRect(rNew.X, rNew.Y, rNew.Width, rNew.Height);
                    elem.UpdateChanges();
                }
            }
        }

        /// <summary>
        /// X is moved only if the element is strictly smaller than the content in both dimensions,
        /// since shifting cannot make a larger element fit. A left overflow snaps X to the
        /// content's left edge. A right edge at or past content.Right shifts the element so that
        /// Right becomes content.Right - 1. Example: width 800, X 750, element width 100 gives
        /// Right 850; X drops by 850-800+1=51 to 699, so Right is 799.
        /// </summary>
        private void OnPropertiesChanged_CheckElementPosition_PosX(ref Rectangle rNew, Rectangle rectContent, ArrayList valueOld, ArrayList valueNew)
        {
            if ((rNew.Width < rectContent.Width) && (rNew.Height < rectContent.Height))
            {
                if (rNew.X < rectContent.X)
                {
                    valueOld.Add(rNew.X);
                    rNew.X = rectContent.X;
                    valueNew.Add(rNew.X);
                }
                else if (rNew.Right >= rectContent.Right)
                {
                    valueOld.Add(rNew.X);
                    rNew.X -= rNew.Right - rectContent.Right + 1;
                    valueNew.Add(rNew.X);
                }
            }
        }

        /// <summary>
        /// This mirrors the X case for the vertical axis. A top overflow sets Y to 0, which equals
        /// the content top because the content origin is zero. Example: image height 480, Y 450,
        /// height 50 gives Bottom 500; Y drops by 21 to 429, so Bottom is 479.
        /// </summary>
        private void OnPropertiesChanged_CheckElementPosition_PosY(ref Rectangle rNew, Rectangle rectContent, ArrayList valueOld, ArrayList valueNew)
        {
            if ((rNew.Width < rectContent.Width) && (rNew.Height < rectContent.Height))
            {
                if (rNew.Y < rectContent.Y)
                {
                    valueOld.Add(rNew.Y);
                    rNew.Y = 0;
                    valueNew.Add(rNew.Y);
                }
                else if (rNew.Bottom >= rectContent.Bottom)
                {
                    valueOld.Add(rNew.Y);
                    rNew.Y -= rNew.Bottom - rectContent.Bottom + 1;
                    valueNew.Add(rNew.Y);
                }
            }
        }

        /// <summary>
        /// Width is trimmed only when the element's left edge lies inside the content and its new
        /// right edge reaches or passes content.Right. The recorded old value is the width before
        /// the edit. Example: image width 800, left 600, new width 300 gives a trimmed width of
        /// 800-600-1=199.
        /// </summary>
        private void OnPropertiesChanged_CheckElementPosition_Width(ref Rectangle rNew, Rectangle rOld, Rectangle rectContent, ArrayList valueOld, ArrayList valueNew)
        {
            if ((rOld.Left >= rectContent.Left) && (rOld.Left < rectContent.Right) && (rNew.Right >= rectContent.Right))
            {
                valueOld.Add(rOld.Width);
                rNew.Width = rectContent.Right - rOld.Left - 1;
                valueNew.Add(rNew.Width);
            }
        }

        /// <summary>
        /// Height is trimmed like width, but keyed on the old top edge. Example: image height 480,
        /// top 400, new height 200 gives 480-400-1=79. If the top edge lies outside the content,
        /// the new height is left as edited.
        /// </summary>
        private void OnPropertiesChanged_CheckElementPosition_Height(ref Rectangle rNew, Rectangle rOld, Rectangle rectContent, ArrayList valueOld, ArrayList valueNew)
        {
            if ((rOld.Top >= rectContent.Top) && (rOld.Top < rectContent.Bottom) && (rNew.Bottom >= rectContent.Bottom))
            {
                valueOld.Add(rOld.Height);
                rNew.Height = rectContent.Bottom - rOld.Top - 1;
                valueNew.Add(rNew.Height);
            }
        }

        /// <summary>
        /// Fills new ID values - not -1 - of elements in table table object hierarchy
        /// </summary>
        private void OnPropertiesChanged_UpdateTableElement(IVisualElem elem)
        {
            // Both the element name "Table" and the type name "VisuFbElemTable" must match; any
            // other element returns at once.
            if (!"Table".Equals(elem.ElementName) || !"VisuFbElemTable".Equals(elem.TypeName))
                return;

            IVisualElem23 table = elem as IVisualElem23;

            if (table != null)
            {
                // Only sub-elements that expose IVisualElem6 and still carry Id -1 receive a value
                // from UniqueId. Sub-elements that already have an id are left untouched.
                foreach (IVisualElem elemi in table.GetAllSubElements())
                {
                    IVisualElem6 elemi6 = elemi as IVisualElem6;
                    if (elemi6 != null && -1 == elemi6.Id)
                    {
                        elemi6.Id = this.UniqueId;
                    }
                }
            }

        }

        internal ScaledElementPropertiesCache ScaledElementProperties
        {
            get
            {
                // This reads the offline renderer directly, so it needs _offlineRenderer to be
                // set.
                return (_offlineRenderer.ScaledElementPropertiesCache);
            }
        }

        /// <summary>
        /// Returns an empty array when no element list is loaded. Elements the property view last
        /// showed take precedence over the editor's own selection. Ids with no matching element are
        /// skipped, so the result can be shorter than the id array.
        /// </summary>
        private IEnumerable<IVisualElem> GetPropertiesChangedSelection()
        {
            if (CurrentVisualElemList == null)
                return new IVisualElem[0];

            // Only Element which are selected in Propertyview may be changed
            if (_lastPropertyViewSelectedIds != null && _lastPropertyViewSelectedIds.Length != 0)
            {
                // id's to element
                List<IVisualElem> elements = new List<IVisualElem>();
                foreach (Guid id in _lastPropertyViewSelectedIds)
                {
                    // A fresh flattened wrapper is built for each id so nested elements are found
                    // too. The scan stops at the first element whose Identification matches.
                    IFlatVisualElementList container = APEnvironment.CreateFlatVisualElementWrapper();
                    container.Initialize(CurrentVisualElemList);
                    foreach (IVisualElem elem in container)
                        if (elem.Identification == id)
                        {
                            elements.Add(elem);
                            break;
                        }
                }
                return elements;
            }

            // When the property view has no remembered ids, the editor's current selection is what
            // a property change applies to.
            return CurrentVisualElemList.SelectedElements;
        }

        /// <summary>
        /// The list-update event is raised even when no property view is attached.
        /// </summary>
        internal void UpdatePropertyView()
        {
            if (_propertyView != null)
                _propertyView.UpdateModel();

            RaiseVisualElemListUpdate();
        }

        private void EndPropertyViewEdit(bool bCancelEdit)
        {
            // Ending an edit means clearing the edit position offset, with a null target and zero
            // offsets. Only views implementing IPropertyViewEx3 support this; other views are left
            // alone.
            if (_propertyView != null && (_propertyView is IPropertyViewEx3))
                ((IPropertyViewEx3)_propertyView).SetEditPositionOffset(null, 0, 0, bCancelEdit);
        }

        /// <summary>
        /// Returns null until the ToolBoxItems getter has built _toolBoxItems, or when there is no
        /// data object.
        /// </summary>
        private IToolBoxItem ToolBoxItemFromDataObject(IDataObject dataObject)
        {
            if (null != dataObject)
            {
                if (_toolBoxItems != null)
                    return _toolBoxItems.ItemFromDataObject(dataObject);
            }
            return null;
        }

        private string StringFromDataObject(IDataObject dataObject)
        {
            string data = null;
            if (dataObject != null)
            {
                // Data counts as an editor selection only when the "AP_EditorSelectionData" format
                // is present. The payload itself is then read as plain string data, and anything
                // else yields null.
                if (dataObject.GetDataPresent("AP_EditorSelectionData"))
                {
                    data = (string)dataObject.GetData(typeof(string));
                }
            }
            return data;
        }

        private void SelectElementDuringDrag(DragEventArgs dragEventArgs)
        {
            // Only drags carrying editor selection data affect selection; toolbox drags pass
            // through untouched.
            if (!string.IsNullOrEmpty(StringFromDataObject(dragEventArgs.Data)))
            {
                System.Drawing.Point ptScreen = new System.Drawing.Point(dragEventArgs.X, dragEventArgs.Y);
                System.Drawing.Point ptClient = Control.PointToClient(ptScreen);
                // The drag position arrives in screen coordinates and is converted to client and
                // then canvas coordinates before the hit test.
                System.Drawing.Point ptCanvas = PointToCanvas(ptClient);

                IVisualElemList visualElemList = CurrentVisualElemList;
                int index = visualElemList.FindElement(ptCanvas.X, ptCanvas.Y);

                if (0 <= index)
                {
                    IVisualElem draggedElem = visualElemList.GetVisualElem(index);
                    // Select; but do not select for elements which should not move
                    if (DnDManager.Instance.SupportsDnD(draggedElem))
                    {
                        // The hit element is made the sole selection unless it already is. This
                        // avoids a needless deselect and repaint on every drag-over event.
                        if ((!visualElemList[index].Selected) ||
                            (1 != CurrentVisualElemList.SelectedElements.Length))
                        {
                            SelectAll(false);
                            visualElemList[index].Selected = true;
                            Invalidate();
                        }
                    }
                    else
                    {
                        // An element that does not support drag and drop rejects the drop but
                        // keeps the current selection.
                        dragEventArgs.Effect = DragDropEffects.None;
                    }
                }
                else
                {
                    // Dragging over empty canvas clears the selection and rejects the drop.
                    SelectAll(false);
                    dragEventArgs.Effect = DragDropEffects.None;
                }
            }
        }

        #region IVisualEditor Members
        public void InvalidateToolBox()
        {
            if (_toolBoxView != null)
            {
                // Does nothing when no toolbox view is attached.
                _toolBoxView.InvalidateItems(this);
            }

            return;
        }
        /// <summary>
        /// <see cref="IVisualEditor.ToolBoxItems"/>
        /// </summary>
        public IToolBoxItem [] ToolBoxItems
        {
            get 
            {
                // The item set is rebuilt on every read and cached in _toolBoxItems.
                // ToolBoxItemFromDataObject, SelectedToolBoxItem and SelectPointerTool all work
                // from that cache and return null or do nothing until the first read.
                _toolBoxItems = VisualObjectManager.Singleton.GetAvailableToolBoxItems(this, false, _htAvailableTargetVisualElements, _htAdditionalAvailableTargetVisualElements, _htNotAvailableTargetVisualElements, _htInverseAvailableTargetVisualElements, _visualInformationService2, 100, false);
                return _toolBoxItems.Items;
            }

        }

        /// <summary>
        /// <see cref="IVisualEditor.HasToolBoxItems"/>
        /// </summary>
        public bool HasToolBoxItems
        {
            get
            {
                // True only for a view implementing IToolBoxView2 that is not a tag toolbox view.
                return _toolBoxView is IToolBoxView2 && !(_toolBoxView is ITagToolBoxView);
            }
        }

        private VisualElemToolBoxItem SelectedToolBoxItem
        {
            get
            {
                if (_toolBoxItems != null)
                    return _toolBoxItems.SelectedItem(_toolBoxView);
                return null;
            }
        }

        private void SelectPointerTool(IToolBoxItem currentItem)
        {
            Debug.Assert(currentItem != null, "currentItem != null");
            if (_toolBoxItems != null)
                _toolBoxItems.SelectPointerTool(_toolBoxView, currentItem);
        }

        /// <summary>
        /// <see cref="IVisualEditor.PropertyView"/>
        /// </summary>
        public IPropertyView PropertyView
        {
            get { return _propertyView; }
        }

        #endregion

        #region IHasOnlineMode Members

        public bool IsOnline()
        {
            // Both the online state flag and an online renderer are required. An online state
            // without a renderer still counts as offline.
            if (_onlineStateInfo.Online && (this._onlineRenderer != null))
                return true;
            return false;
        }

        #endregion

        // ToolBox changes active view tab
        private void VisualEditor_SelectedTabChanged(object sender, System.EventArgs e)
        {
            // Switching toolbox tabs drops back to the pointer tool whenever an item was selected.
            // _toolBoxView must be set for this handler.
            IToolBoxItem currentItem = _toolBoxView.SelectedItem;
            if (currentItem != null)
                SelectPointerTool(currentItem);
        }

        private void OnFrameActiveViewChanged(object sender, EventArgs e)
        {
            // Another editor coming to the front invalidates this editor's target display size.
            // Nothing happens when no editor is in front, when this editor's compound editor is
            // the front one, or when _compoundEditor is unset.
            IEditorView topCompoundEditor = APEnvironment.Engine.Frame.EditorViewInFront;

            if (topCompoundEditor == null || topCompoundEditor.Editor == null)
                return;

            if (_compoundEditor != null)
            {
                if (topCompoundEditor.Editor == _compoundEditor)
                    return;

                Debug.Assert(_offlineRenderer != null, "_offlineRenderer != null");
                _offlineRenderer.InvalidateTargetDisplaySize();
            }
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            // The base handler runs first, then the editor subscribes to the host events that
            // drive the handlers below.
            base.OnHandleCreated(e);

            APEnvironment.Engine.Frame.ViewOpened += new ViewEventHandler(OnFrameViewOpened);
            APEnvironment.Engine.Frame.ViewClosed += new ViewEventHandler(OnFrameViewClosed);
            // The active-view event is subscribed only when the frame implements IFrame8.
            if (APEnvironment.Engine.Frame is IFrame8)
                ((IFrame8)APEnvironment.Engine.Frame).ActiveViewChanged += new EventHandler(OnFrameActiveViewChanged);

            APEnvironment.ObjectMgr.ObjectModified += new ObjectModifiedEventHandler(OnObjectModified);
            APEnvironment.ObjectMgr.ObjectAdded += new ObjectEventHandler(OnObjectAdded);
            APEnvironment.ObjectMgr.ObjectRemoved += new ObjectRemovedEventHandler(OnObjectRemoved);
            APEnvironment.ObjectMgr.ProjectSaved += new ProjectSavedEventHandler(OnProjectSaved);

            APEnvironment.VisualizationStylesRepository.InstallationChanged += new EventHandler(OnStylesInstallationChanged);
            // The compile hook exists only on ILanguageModelManager30, so AfterCompile is
            // subscribed only when that interface is present.
            if (APEnvironment.LanguageModelMgr is ILanguageModelManager30 languageModelMgr30)
                languageModelMgr30.AfterCompile += new CompileEventHandler(OnAfterCompile);

            APEnvironment.OptionStorage.OptionChanged += new OptionEventHandler(OnOptionChanged);

            APEnvironment.OnlineMgr.AfterApplicationDownload += new Core.Online.AfterApplicationDownloadEventHandler(OnAfterApplicationDownload);

            // Online mode is adapted last, once all subscriptions exist, without reconnecting, and
            // asynchronously only if AsyncEventOnlineHandling is set.
            SafeAdaptOnlineMode(false, false);
        }

        private void SafeAdaptOnlineMode( bool forceAsync, bool reconnect )
        {
            // On the asynchronous path, _omitPainting is raised atomically on the calling thread
            // before the deferred work is queued. It is lowered after AdaptOnlineMode runs on the
            // primary thread, so painting is suppressed while adaptation is pending. The
            // synchronous path touches the counter not at all.
            ExecuteOnlineAction(
                forceAsync,
                taskToExecute: new Action(() =>
                    {
                        AdaptOnlineMode(reconnect);
                    }),
                optTaskToExecuteAfterNormal: new Action(() =>
                    {
                        System.Threading.Interlocked.Decrement( ref _omitPainting );
                    }),
                optSyncActionInCaseOfAsyncExecution: new Action(() =>
                    {
                        System.Threading.Interlocked.Increment( ref _omitPainting );
                    }));
        }

        private void ExecuteOnlineAction(bool forceAsync, Action taskToExecute, Action optTaskToExecuteAfterNormal, Action optSyncActionInCaseOfAsyncExecution)
        {
            Debug.Assert(taskToExecute != null, "action != null");
            // The deferred path is taken if either the caller forces it or
            // AsyncEventOnlineHandling is set. The sync-side action runs immediately, and the task
            // followed by its follow-up action runs later on the primary thread.
            if (forceAsync || AsyncEventOnlineHandling) // Async - give UI back control
            {
                if (optSyncActionInCaseOfAsyncExecution != null)
                    optSyncActionInCaseOfAsyncExecution();

                APEnvironment.Engine.InvokeInPrimaryThread(new VoidDelegate(() =>
                    {
                        taskToExecute();
                        if (optTaskToExecuteAfterNormal != null)
                            optTaskToExecuteAfterNormal();
                    }), new object[0], true);
            }
            else
            {
                // Synchronous execution runs only the task; the follow-up action belongs solely to
                // the deferred path.
                taskToExecute();
            }
        }

        private void OnAfterApplicationDownload(object sender, ElreVia.Core.Online.OnlineEventArgs e)
        {
            if (_onlineRenderer != null) // Another reaction would be to close the editor
            {
                // Only a download of the application the online renderer is bound to matters. The
                // editor then goes offline and re-adapts with reconnect set.
                if (e.GuidObject == _onlineRenderer.ApplicationGuid)
                {
                    ChangeToOfflineMode();
                    AdaptOnlineMode(true);
                }
            }
        }

        private void OnOptionChanged(object sender, OptionEventArgs e)
        {
            // Styles are invalidated for one fixed option key, or for the overlay-properties
            // option recognised by IsOptionShowOverlayPropertiesInLibs. Other option changes are
            // ignored.
            if (e.OptionKey.Name == "{5A544FB7-B807-448a-AF2B-E87654D367AB}" || IsOptionShowOverlayPropertiesInLibs(e))
            {
                this.InvalidateStyles();
            }
        }

        private bool IsOptionShowOverlayPropertiesInLibs(OptionEventArgs e)
        {
            // Matches when the key fits and the value is null or equals
            // "ShowOverlayPropertiesInLibs".
            return e.OptionKey.Name == "{246001F4-279D-43AC-B241-948EB31120E1}" 
                && (e.Value == null || e.Value == "ShowOverlayPropertiesInLibs");
        }

        private void OnStylesInstallationChanged(object sender, EventArgs e)
        {
            InvalidateStyles();
        }

        private void OnProjectSaved(object sender, ProjectSavedEventArgs e)
        {
            // A save clears IsObjectModifyDone, as a compile does in OnAfterCompile.
            IsObjectModifyDone = false;
        }

        private void OnAfterCompile(object sender, CompileEventArgs e)
        {
            IsObjectModifyDone = false;
        }

        private void OnObjectModified(object sender, ObjectModifiedEventArgs e)
        {
            // Changes to the object this editor itself shows are ignored here.
            if (e.ObjectGuid == _objectGuid && e.ProjectHandle == _nProjectHandle)
                return;

            IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);

            // A change to a library manager or device object clears the visual object manager's
            // tree builder.
            if (typeof(ILibManObject).IsAssignableFrom(mos.ObjectType) || typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType))
                VisualObjectManager.Singleton.ClearTreeBuilder();

            if (typeof(IVisualObject).IsAssignableFrom(mos.ObjectType))
            {
                // A changed visual object loses its cached image. The toolbox is refreshed only if
                // the object is not this editor's meta object, and the editor repaints with its
                // paint cache and styles invalidated.
                VisualObjectManager.Singleton.ClearManagedVisualObjectImage(mos.ProjectHandle, mos.ObjectGuid);
                if (_metaObject != null)
                {
                    if (mos.ProjectHandle != _metaObject.ProjectHandle || mos.ObjectGuid != _metaObject.ObjectGuid)
                        InvalidateToolBox();
                }
                Invalidate();
                _offlineRenderer.InvalidatePaintCacheAndStyles();
            }

            // Image pool changes refresh the toolbox, except for the pool named
            // "__VisualizationStyle".
            if (typeof(IImagePoolObject).IsAssignableFrom(mos.ObjectType) && !mos.Name.Equals("__VisualizationStyle"))
                InvalidateToolBox();

            if (typeof(IVisualManagerObject).IsAssignableFrom(mos.ObjectType))
            {
                InvalidateStyles();

                // Styles are invalidated now and once more about 500 ms later through a UI-thread
                // timer. The finally block stops the timer after its first tick, even if
                // InvalidateStyles throws. The error message is shown only while the control still
                // has a handle.
                System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
                timer.Interval = 500;
                timer.Tick += new EventHandler((object tickSender, EventArgs tickArgs) =>
                    {
                        try
                        {
                            InvalidateStyles();
                        }
                        catch (Exception ex)
                        {
                            if (this.IsHandleCreated)
                                APEnvironment.MessageService.Error(ex.Message, "InvalidateStylesErrorHandling");
                        }
                        finally
                        {
                            timer.Stop();
                        }
                    });
                timer.Start();

                // Under CompilerVersions.GE_V35_6 the changed visual manager is re-read to refresh
                // semi-transparency and auto font size reduction.
                if (CompilerVersions.GE_V35_6)
                {
                    IVisualManagerObject visualManager = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid).Object as IVisualManagerObject;
                    UpdateTransparencyValue(visualManager);
                    CheckSettingAutoFontSizeReduction(visualManager);
                }
            }

            IMetaObjectStub deviceStub = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
            // A device object in update invalidates the target display size. Under GE_V35_6,
            // transparency is also reloaded from the visual manager found under that device, if
            // one exists.
            if (typeof(IDeviceObject7).IsAssignableFrom(deviceStub.ObjectType)
                && ((IDeviceObject7)APEnvironment.ObjectMgr.GetObjectToRead(e.ProjectHandle, e.ObjectGuid).Object).IsInUpdate)
            {
                _offlineRenderer.InvalidateTargetDisplaySize();
                if (CompilerVersions.GE_V35_6)
                {
                    Guid visualManagerGuid = Utilities.FindVisualManagerUnderDevice(e.ProjectHandle, e.ObjectGuid);
                    if (visualManagerGuid != Guid.Empty)
                    {
                        IVisualManagerObject visualManager = APEnvironment.ObjectMgr.GetObjectToRead(e.ProjectHandle, visualManagerGuid).Object as IVisualManagerObject;
                        UpdateTransparencyValue(visualManager);
                    }
                }
            }
        }

        private void LoadSomeVisualManagerValues()
        {
            // Without an object GUID semi-transparency is turned on and the lookup below is
            // skipped.
            if (ObjectGuid == Guid.Empty)
            {
                LoadVisualManagerValuesForEmptyEditorGuid();
                return;
            }

            IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, ObjectGuid);
            // An object without a parent takes the global path, which resolves the project's
            // single application. Otherwise the parent identifies where to look for the visual
            // manager.
            if (mos.ParentObjectGuid == Guid.Empty)
                LoadVisualManagerValuesForGlobalVisus();
            else
                LoadVisualManagerValuesForApplicationVisus(mos);
        }

        private void LoadVisualManagerValuesForEmptyEditorGuid()
        {
            Debug.Assert(_offlineRenderer != null, "_offlineRenderer != null");
            _offlineRenderer.SemiTransparentDrawing = true;
            if (_onlineRenderer != null)
                _onlineRenderer.SemiTransparentDrawing = true;
        }

        /// <summary>
        /// Semi-transparency is switched on when no single application is found. When an
        /// application exists but has no visual manager, the renderers keep their current settings.
        /// </summary>
        private void LoadVisualManagerValuesForGlobalVisus()
        {
            Guid applicationGuid = Utilities.GetSingleApplicationGuid(ProjectHandle);
            if (applicationGuid == Guid.Empty)
            {
                Debug.Assert(_offlineRenderer != null, "_offlineRenderer != null");
                _offlineRenderer.SemiTransparentDrawing = true;
                if (_onlineRenderer != null)
                    _onlineRenderer.SemiTransparentDrawing = true;
            }
            else
            {
                Guid visualManagerGuid = Utilities.FindVisualManager(ProjectHandle, applicationGuid);
                if (visualManagerGuid != Guid.Empty)
                {
                    IVisualManagerObject visualManager = APEnvironment.ObjectMgr.GetObjectToRead(ProjectHandle, visualManagerGuid).Object as IVisualManagerObject;
                    UpdateTransparencyValue(visualManager);
                    CheckSettingAutoFontSizeReduction(visualManager);
                }
            }
        }

        private void LoadVisualManagerValuesForApplicationVisus(IMetaObjectStub mos)
        {
            // An empty visual manager id leaves the renderer settings unchanged.
            Guid visualManagerGuid = Utilities.FindVisualManager(ProjectHandle, mos.ParentObjectGuid);
            if (visualManagerGuid != Guid.Empty)
            {
                IVisualManagerObject visualManager = APEnvironment.ObjectMgr.GetObjectToRead(ProjectHandle, visualManagerGuid).Object as IVisualManagerObject;
                UpdateTransparencyValue(visualManager);
                CheckSettingAutoFontSizeReduction(visualManager);
            }
        }

        private void CheckSettingAutoFontSizeReduction(IVisualManagerObject vmo)
        {
            if (Utilities.GetCurrentVisuElemsVersion() >= new Version(3, 5, 12, 0))
            {
                IVisualManagerObject10 vmo10 = vmo as IVisualManagerObject10;
                if (vmo10 != null && vmo10.FontSettings != null)
                {
                    if (vmo10.FontSettings.AutoFontSizeReduction)
                    {
                        // Enabling the flag creates offline state data if none exists yet.
                        // Disabling only clears the flag on existing data and never creates state
                        // just to store false.
                        if (_offlineRenderer.Data == null)
                            _offlineRenderer.Data = new VisuStateDataOffline();

                        IVisuStateData2 data = _offlineRenderer.Data as IVisuStateData2;
                        if (data != null)
                            data.AutoFontSizeReduction = true;
                    }
                    else if (_offlineRenderer.Data != null)
                    {
                        IVisuStateData2 data = _offlineRenderer.Data as IVisuStateData2;
                        if (data != null)
                            data.AutoFontSizeReduction = false;
                    }
                }
            }
        }

        private void UpdateTransparencyValue(IVisualManagerObject vmo)
        {
            // Support comes first from the target constraints provider. Only if that says no are
            // the current display variants checked, where either bit value 8 or 2 enables support.
            bool bTargetSupportsSemiTransparency = false;
            IAvailableTargetConstraintsProvider7 constraintsProvider7 = _targetConstraintsProvider as IAvailableTargetConstraintsProvider7;
            if (constraintsProvider7 != null)
                bTargetSupportsSemiTransparency = constraintsProvider7.SupportSemiTransparentDrawing;

            bool bDisplayVariantSupportsSemiTransparency = false;
            if (!bTargetSupportsSemiTransparency)
            {
                IVisualInformationService2 infoService = APEnvironment.CreateVisualizationInformationService();
                Guid applicationGuid = Utilities.GetApplicationGuid(vmo.MetaObject.ProjectHandle, vmo.MetaObject.ObjectGuid);
                EDisplayVariant displayVariants = infoService.GetCurrentDisplayVariants(vmo.MetaObject.ProjectHandle, applicationGuid);
                if ((8 & (int)displayVariants) != 0)
                    bDisplayVariantSupportsSemiTransparency = true;
                if ((2 & (int)displayVariants) != 0)
                    bDisplayVariantSupportsSemiTransparency = true;
            }

            // Without any support, both renderers turn semi-transparency off regardless of the
            // visual manager's settings.
            if (!bTargetSupportsSemiTransparency && !bDisplayVariantSupportsSemiTransparency)
            {
                Debug.Assert(_offlineRenderer != null, "_offlineRenderer != null");
                _offlineRenderer.SemiTransparentDrawing = false;
                if (_onlineRenderer != null)
                    _onlineRenderer.SemiTransparentDrawing = false;
            }
            else if (vmo != null)
            {
                // With support, both renderers copy SemiTransparentDrawingActive from the
                // manager's view settings. This happens only when those settings implement
                // IVisualManagerViewSettings10; otherwise the renderers are left unchanged.
                IVisualManagerViewSettings viewSettings = vmo.ViewSettings;
                if (viewSettings is IVisualManagerViewSettings10)
                {
                    IVisualManagerViewSettings10 viewSettings10 = viewSettings as IVisualManagerViewSettings10;
                    Debug.Assert(_offlineRenderer != null, "_offlineRenderer != null");
                    _offlineRenderer.SemiTransparentDrawing = viewSettings10.SemiTransparentDrawingActive;
                    if (_onlineRenderer != null)
                        _onlineRenderer.SemiTransparentDrawing = viewSettings10.SemiTransparentDrawingActive;
                }
            }
        }

        private void OnObjectAdded(object sender, ObjectEventArgs e)
        {
            IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
            // Adding a web, target or HMI visualization or an image pool refreshes the toolbox,
            // except for "__VisualizationStyle". It also invalidates the target display size and
            // repaints. Unlike the modify and remove handlers, this does not skip the editor's own
            // object.
            if (typeof(IWebVisualizationObject).IsAssignableFrom(mos.ObjectType)
                || typeof(ITargetVisualizationObject).IsAssignableFrom(mos.ObjectType)
                || typeof(IHMIVisualizationObject).IsAssignableFrom(mos.ObjectType)
                || typeof(IImagePoolObject).IsAssignableFrom(mos.ObjectType))
            {
                if (!mos.Name.Equals("__VisualizationStyle"))
                    InvalidateToolBox();

                _offlineRenderer.InvalidateTargetDisplaySize();
                Invalidate();
            }
        }

        private void OnObjectRemoved(object sender, ObjectRemovedEventArgs e)
        {
            // Removal of the object this editor shows is ignored.
            if (e.MetaObject.ObjectGuid == _objectGuid && e.MetaObject.ProjectHandle == _nProjectHandle)
                return;

            if (e.MetaObject.Object is IWebVisualizationObject
                || e.MetaObject.Object is ITargetVisualizationObject
                || e.MetaObject.Object is IHMIVisualizationObject
                || e.MetaObject.Object is IImagePoolObject
                || e.MetaObject.Object is IVisualObject)
            {
                // Any exception from the refresh steps is caught and dropped, so the removal
                // notification continues without an error from this editor.
                try
                {
                    if (!e.MetaObject.Name.Equals("__VisualizationStyle"))
                        InvalidateToolBox();

                    _offlineRenderer.InvalidateTargetDisplaySize();
                    Invalidate();
                }
                catch (Exception)
                {
                }
            }
        }

        private void InvalidateEditorContext()
        {
            // The cached editor context is cleared before the current visual object is assigned
            // for reading again.
            _editorCtx = null;
            AssignToElementsForReading(CurrentVisualObject);
        }
    }
}
