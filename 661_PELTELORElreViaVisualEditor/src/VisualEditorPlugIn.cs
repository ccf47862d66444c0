/*
 * Works out and caches the display size of the target a visualization is edited for, and queues
 * online display updates. The abstract renderer reads its project handle and object GUID, finds
 * the owning visualization manager, and builds a device image renderer that later shifts
 * coordinates. The size then comes from the visu's own setting, the device image, a restriction
 * provider, or the web, target or HMI client whose start visu calls this visu. The event queue
 * merges scroll and display-rectangle updates and sends them to an online renderer once enough
 * ticks have passed since the last send.
 */
using System;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>
    /// Describes a user-scoped option group that can be exported; it has a localized display name
    /// and a fixed one-element key path.
    /// </summary>
    [TypeGuid("{54AD359F-6649-454F-BA6F-0DBB889AAB73}")]
    public class VisualEditorExportableOption : IExportableOption
    {
        /// <summary>
        /// Single-element array returned as the option's key path; the same instance is handed out
        /// on every read.
        /// </summary>
        private static readonly string[] PATH = new[] { "{246001F4-279D-43AC-B241-948EB31120E1}" };

        public string Name
        {
            // Looks up the name in the Strings resources at each read, so it follows the current
            // resource language.
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ExportableOption_Name"); }
        }

        public IEnumerable<string> Path
        {
            get { return PATH; }
        }

        public OptionRoot Root
        {
            // Always the user option root, so these settings are stored per user and not per
            // project.
            get { return OptionRoot.User; }
        }
    }

    #region BaseRenderer class
    /// <summary>
    /// A renderer to render a visual editor item (as usual a visu element)
    /// </summary>
    [TypeGuid("{F2FF1E2A-EB8F-4C81-A658-C22DD4D5CC7A}")]
    [StorageVersion("3.3.0.0")]
    public abstract class BaseRenderer : GenericObject2, IVisualEditorRenderer, IRendererExtension4
    {
        /// <summary>
        /// Fallback size of 2000 by 2000 used for an HMI client whose device settings give no
        /// display size.
        /// </summary>
        protected static readonly Size DEFAULT_TARGET_SIZE = new Size(2000, 2000);
        /// <summary>
        /// Opaque mid-grey brush (alpha 255, RGB 128, 128, 128) that derived renderers can use.
        /// </summary>
        protected SolidBrush _brushTargetFrame = new SolidBrush(Color.FromArgb(0xFF, 128, 128, 128));

        #region Constructor + destructor

        protected BaseRenderer()
        {
        }

        #endregion

        #region public override methods

        public abstract void ClearToBackground(Rectangle rect);
        public abstract void AddInvalidRect(Rectangle rect);
        public abstract void UnClipRect(Rectangle rect);
        public abstract void ClipRect(Rectangle rect);
        public abstract void Paint(Graphics g);
        public abstract Size Size { get; }

        /// <summary>
        /// Lets the derived renderer decide whether the device image is shown;
        /// CachedTargetDisplaySize uses the image size as the target size only when this returns
        /// true.
        /// </summary>
        internal abstract bool ShowDeviceImage(DeviceImageRenderer deviceImageRenderer);

        #endregion


        #region IVisualEditorRenderer Members
        public int ProjectHandle
        {
            // Starts at -1 and must be set, together with ObjectGuid, before
            // CachedTargetDisplaySize runs; otherwise the object lookup fails and an empty size is
            // returned.
            get { return _projectHandle; }
            set { _projectHandle = value; }
        }
        public virtual Guid ObjectGuid
        {
            get { return _objectGuid; }
            set { _objectGuid = value; }
        }
        public virtual IVisuState VisuState
        {
            // Returns the renderer's own VisuState instance, which is created with the renderer
            // and never replaced in this class.
            get { return m_VisuState; }
        }

        public IVisuStateData Data
        {
            get { return _data; }
            set { _data = value; }
        }

        #endregion

        #region Private member variables

        /// <summary>
        /// Backing state for the VisuState property.
        /// </summary>
        private VisuState m_VisuState = new VisuState();
        private bool _cachedImages = true;

        /// <summary>
        /// Protected so derived renderers can read the state data directly; the Data property gets
        /// and sets the same field.
        /// </summary>
        protected IVisuStateData _data;
        private bool _bSemiTransparentDrawingInCurrentVisu = false;

        private bool _committingEnteredValue;
        private bool _bAntialiasingInactive;

        /// <summary>
        /// total target display size (in scaled canvas units)
        /// </summary>
        protected Size _targetDisplaySize = Size.Empty;
        /// <summary>
        /// True while the cached size is stale; it is cleared once the size has been worked out.
        /// Derived renderers can set it back to true to force a new lookup.
        /// </summary>
        protected bool _bDetermineTargetDisplaySize = true;
        /// <summary>
        /// Reset to false at the start of each size lookup and set only from the manager's
        /// back-image limit flag when that image is found.
        /// </summary>
        protected bool _bDeviceImageLimit;

        /// <summary>
        /// Created in CachedTargetDisplaySize only when a visualization manager is found; while it
        /// is null, the offset methods leave their inputs unchanged.
        /// </summary>
        internal DeviceImageRenderer _deviceImageRenderer;

        #endregion

        protected int _projectHandle = -1;
        protected Guid _objectGuid = Guid.Empty;


        public bool AntialiasedDrawing
        {
            // Read from the global options at each access, not stored per renderer.
            get { return OptionHelper.AntialiasedDrawing; }
        }

        public bool SemiTransparentDrawing
        {
            get { return _bSemiTransparentDrawingInCurrentVisu; }
            set { _bSemiTransparentDrawingInCurrentVisu = value; }
        }

        public bool CacheImages
        {
            get
            {
                return _cachedImages;
            }
            set
            {
                _cachedImages = value;
            }
        }

        public bool CommittingEnteredValue
        {
            get { return _committingEnteredValue; }
            set { _committingEnteredValue = value; }
        }

        public bool AntialiasingInactive
        {
            get { return _bAntialiasingInactive; }
            set { _bAntialiasingInactive = value; }
        }

        public bool IsInCallTreeOfStartVisu(IVisualObjectSearchAlgorithms2 searchHelper, string stStartVisu, int nProjectHandleVisuManager, Guid gdAppl, Guid gdVisu, int nProjectHandleVisu, bool bIgnoreLibraries)
        {
            // A new cached checker is built for each call, so cached call-tree results are not
            // shared between calls.
            VisualUsageCheckerCached visualUsageChecker = new VisualUsageCheckerCached(searchHelper);
            return visualUsageChecker.IsInCallTreeOfStartVisu(stStartVisu, nProjectHandleVisuManager, gdAppl, gdVisu, nProjectHandleVisu, bIgnoreLibraries);
        }
        #region IVisualEditorRenderer2 Members

        /// <summary>
        /// Shifts a point by the device image offset through the device image renderer, using the
        /// zoom factor and the online flag; without a device image renderer the point is left as it
        /// is.
        /// </summary>
        internal void OffsetCoordinates(ref int iX, ref int iY, float fZoomFactor, bool bOnline)
        {
            if (_deviceImageRenderer != null)
            {
                _deviceImageRenderer.OffsetCoordinates(ref iX, ref iY, fZoomFactor, bOnline);
            }
        }

        /// <summary>
        /// Same shift as OffsetCoordinates but for a whole rectangle; the renderer's Size is passed
        /// too so the device image renderer can take the canvas size into account.
        /// </summary>
        public void OffsetRect(ref Rectangle rect, float fZoomFactor, bool bOnline)
        {
            if (_deviceImageRenderer != null)
            {
                _deviceImageRenderer.OffsetRect(ref rect, fZoomFactor, bOnline, Size);
            }
        }

        #endregion

        #region IRendererExtension2 Members

        /// <summary>
        /// Determines the total display size of the target
        /// This depends on whether the top visu is a WebVisu, a TargetVisu, an HMIVisu or something else
        /// In the latter case, the dimensions are restricted by the device restriction of the top visu
        /// </summary>
        protected Size CachedTargetDisplaySize()
        {
            // The whole lookup runs only while the size is marked stale; after that the cached
            // _targetDisplaySize is returned without touching the object manager.
            if (_bDetermineTargetDisplaySize)
            {
                _bDeviceImageLimit = false;

                int nProjectHandle = ProjectHandle;
                Guid guid = ObjectGuid;

                // This early return leaves the stale flag set, so the lookup is tried again on the
                // next call, for example once an active profile exists.
                if (!APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, guid) || APEnvironment.VisualProfileMgr.ActiveProfile == null)
                    return Size.Empty;

                IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guid);
                Debug.Assert(metaObject != null, "mo != null");

                bool bDimensionsDetermined = false;
                // Determine the size by the dimensions of the visu itself
                IVisualProperty2 visualProperty2 = metaObject.GetProperty(Guids.VisualPropertyGuid) as IVisualProperty2;
                // A visu whose size mode is FromVisuManager takes its size from its own visual
                // property; this size is kept, and the device image and client sizes below do not
                // replace it.
                if (visualProperty2 != null && visualProperty2.VisuSizeMode == VisualVisuSizeMode.FromVisuManager)
                {
                    _targetDisplaySize = visualProperty2.Size;
                    _bDetermineTargetDisplaySize = false;
                    bDimensionsDetermined = true;
                }

                // determine the dimensions of the visu manager
                // (Can be an application visu manager or a plug-in visu manager like TargetVisuSO, ...)
                Guid guidParent = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guid).ParentObjectGuid;
                IMetaObjectStub foundVisuManagerStub = null;
                // A visu with a parent is looked up under an application; only an application
                // parent leads to a manager, and any other parent leaves the stub null.
                if (guidParent != Guid.Empty)
                {
                    Guid guidVisuManager = Guid.Empty;
                    IMetaObjectStub stubParent = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidParent);
                    if (typeof(IApplicationObject).IsAssignableFrom(stubParent.ObjectType))
                    {
                        // Determine the visu manager of the application
                        guidVisuManager = Utilities.FindVisualManager(nProjectHandle, guidParent);
                        if (guidVisuManager != Guid.Empty)
                        {
                            foundVisuManagerStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidVisuManager);
                        }
                    }
                }
                else
                {
                    // Determine the visu manager in "single visu mode" (no application) (\Plc Logic\...)
                    ICollection<IMetaObjectStub> visuManagerStubs = Utilities.FindAllVisualizationManagers(nProjectHandle);
                    // Without a parent, a manager is used only when exactly one exists in the
                    // project; with none or several, no device image renderer is created and the
                    // cached size stays unchanged.
                    if (visuManagerStubs.Count == 1)
                    {
                        foundVisuManagerStub = visuManagerStubs.First();
                    }
                }
                IVisualObjectSearchAlgorithms2 searchHelper = APEnvironment.CreateVisualizationAlgorithmHelper();

                bool bUseWebSize = false;
                bool bUseTargetSize = false;
                Size sizeTarget = Size.Empty;
                Size sizeWeb = Size.Empty;

                bool bUseHMISize = false;
                Size sizeHMI = Size.Empty;

                // Everything below needs a manager; without one, only the visu's own size, if any,
                // is cached.
                if (foundVisuManagerStub != null)
                {
                    IVisualObject visualObject = metaObject.Object as IVisualObject;
                    IVisualInterfaceService visualInterfaceService = APEnvironment.CreateVisualInterfaceService();
                    visualInterfaceService.Initialize(visualObject);

                    // A global interface variable of type DInt, UInt or Int counts as an explicit
                    // resolution variable; the flag is given to the device image renderer.
                    bool bHasExplicitResolutionVariable = visualInterfaceService.GetVariables(GetVariablesRequest.Global).Any(
                       var => var.VariableType == Operator.DInt || var.VariableType == Operator.UInt || var.VariableType == Operator.Int);

                    Image deviceImage = null;
                    int nDeviceImageOffsetX = 0;
                    int nDeviceImageOffsetY = 0;
                    Size sizeDeviceImage = Size.Empty;
                    try
                    {
                        // The first source for the device image is the manager's back image from
                        // the image pool. Its size is the right edge minus the left edge and the
                        // bottom minus the top, so left 50 and right 850 give a width of 800.
                        IVisualManagerObject visualManager = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, foundVisuManagerStub.ObjectGuid)?.Object as IVisualManagerObject;
                        if (visualManager != null)
                        {
                            IVisualManagerViewSettings17 visualViewSettings = visualManager.ViewSettings as IVisualManagerViewSettings17;
                            if (visualViewSettings != null)
                            {
                                Image image = ImagePoolUtilities.FindImageFromImageId(visualViewSettings.BackImage, ProjectHandle, ObjectGuid);
                                if (image != null)
                                {
                                    deviceImage = image;
                                    nDeviceImageOffsetX = visualViewSettings.BackImageLeft;
                                    nDeviceImageOffsetY = visualViewSettings.BackImageTop;
                                    sizeDeviceImage.Width = visualViewSettings.BackImageRight - visualViewSettings.BackImageLeft;
                                    sizeDeviceImage.Height = visualViewSettings.BackImageBot - visualViewSettings.BackImageTop;
                                    _bDeviceImageLimit = visualViewSettings.BackImageLimit;
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                    // The second source is an image file named in the target settings of the
                    // parent device, found by exact key match among the device's additional files.
                    // The offsets and size then come from those settings and not from the manager.
                    if (deviceImage == null)
                    {
                        try
                        {
                            // V4.4: device image also available for plc logic but not for applications:
                            if (foundVisuManagerStub.ParentObjectGuid != Guid.Empty)
                            {
                                IDeviceObject deviceObject = Utilities.GetParentDevice(foundVisuManagerStub);
                                if (deviceObject != null)
                                {
                                    VisualizationTargetsettings visualSettings = new VisualizationTargetsettings(deviceObject.DeviceIdentification);
                                    if (visualSettings != null)
                                    {
                                        string imageName = visualSettings.VisualizationEditorDeviceImageName;

                                        if (!String.IsNullOrEmpty(imageName))
                                        {
                                            foreach (string keyFile in deviceObject.DeviceInfo.AdditionalFiles.FileRefKeys)
                                            {
                                                if (keyFile == imageName)
                                                {
                                                    IRepositoryFileReference2 fileRef =
                                                        deviceObject.DeviceInfo.AdditionalFiles[keyFile] as IRepositoryFileReference2;
                                                    if (fileRef != null)
                                                    {
                                                        string filepath = fileRef.GetFilePath;
                                                        if (!String.IsNullOrEmpty(filepath))
                                                        {
                                                            deviceImage = Image.FromFile(filepath);
                                                            nDeviceImageOffsetX = visualSettings.VisualizationEditorDeviceImageOffsetX;
                                                            nDeviceImageOffsetY = visualSettings.VisualizationEditorDeviceImageOffsetY;
                                                            sizeDeviceImage = visualSettings.TargetDisplaySize;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                    // The device image renderer is replaced on every lookup, even when no image
                    // was found, in which case it holds a null image and zero offsets.
                    _deviceImageRenderer = new DeviceImageRenderer(bHasExplicitResolutionVariable);
                    _deviceImageRenderer.DeviceImage = deviceImage;
                    _deviceImageRenderer.OffsetX = nDeviceImageOffsetX;
                    _deviceImageRenderer.OffsetY = nDeviceImageOffsetY;
                    _deviceImageRenderer.TargetDisplaySize = sizeDeviceImage;
                    // The device image size becomes the target size only if the visu has no size
                    // of its own, the derived renderer shows the image, and that size is not
                    // empty.
                    if (!bDimensionsDetermined && ShowDeviceImage(_deviceImageRenderer) && _deviceImageRenderer.TargetDisplaySize != Size.Empty)
                    {
                        _targetDisplaySize = _deviceImageRenderer.TargetDisplaySize;
                    }
                    else
                    {
                        // Scans the manager's children for web, target and HMI clients. For each
                        // one it records whether its start visu calls this visu (libraries
                        // ignored) and the size that client would use. If there are several
                        // clients of one kind, the last one scanned wins.
                        foreach (Guid guidSibling in foundVisuManagerStub.SubObjectGuids)
                        {
                            // find within project as there may exist devices with no web visu at all (only on no. - visu in single visu mode)
                            IMetaObjectStub stubSibling = APEnvironment.ObjectMgr.GetMetaObjectStub(foundVisuManagerStub.ProjectHandle, guidSibling);
                            if (typeof(IWebVisualizationObject).IsAssignableFrom(stubSibling.ObjectType))
                            {
                                IMetaObject moSibling = APEnvironment.ObjectMgr.GetObjectToRead(foundVisuManagerStub.ProjectHandle, guidSibling);
                                Debug.Assert(moSibling != null);
                                IWebVisualizationViewSettings webViewSettings = ((IWebVisualizationObject)moSibling.Object).ViewSettings;
                                bUseWebSize = IsInCallTreeOfStartVisu(searchHelper, webViewSettings.StartVisu, foundVisuManagerStub.ProjectHandle, foundVisuManagerStub.ParentObjectGuid, guid, nProjectHandle, true);
                                sizeWeb = webViewSettings.ClientSize;
                            }
                            else if (typeof(ITargetVisualizationObject).IsAssignableFrom(stubSibling.ObjectType))
                            {
                                IMetaObject moSibling = APEnvironment.ObjectMgr.GetObjectToRead(foundVisuManagerStub.ProjectHandle, guidSibling);
                                Debug.Assert(moSibling != null);
                                var targetViewSettings = ((ITargetVisualizationObject)moSibling.Object).ViewSettings;
                                bUseTargetSize = IsInCallTreeOfStartVisu(searchHelper, targetViewSettings.StartVisu, foundVisuManagerStub.ProjectHandle, foundVisuManagerStub.ParentObjectGuid, guid, nProjectHandle, true);
                                // The target client size is taken from its device settings first,
                                // and from its view settings only when those are empty.
                                sizeTarget = new VisualizationTargetsettings(moSibling).TargetDisplaySize;
                                if (sizeTarget == Size.Empty)
                                    sizeTarget = targetViewSettings.ClientSize;
                            }
                            else if (typeof(IHMIVisualizationObject).IsAssignableFrom(stubSibling.ObjectType))
                            {
                                IMetaObject moSibling = APEnvironment.ObjectMgr.GetObjectToRead(foundVisuManagerStub.ProjectHandle, guidSibling);
                                Debug.Assert(moSibling != null);
                                IHMIVisualizationObject hmiVisualizationObject = (IHMIVisualizationObject)moSibling.Object;
                                // An HMI client with a null object counts as using this visu, and
                                // its size falls back to DEFAULT_TARGET_SIZE.
                                if (hmiVisualizationObject != null)
                                {
                                    ICommonVisualizationClientViewSettings hmiViewSettings = hmiVisualizationObject.CommonViewSettings;
                                    bUseHMISize = IsInCallTreeOfStartVisu(searchHelper, hmiViewSettings.StartVisu, foundVisuManagerStub.ProjectHandle, foundVisuManagerStub.ParentObjectGuid, guid, nProjectHandle, true);
                                }
                                else
                                    bUseHMISize = true;
                                sizeHMI = hmiVisualizationObject != null ? new VisualizationTargetsettings(hmiVisualizationObject.HMIDeviceIdentification).TargetDisplaySize : Size.Empty;
                                if (sizeHMI == Size.Empty)
                                    sizeHMI = DEFAULT_TARGET_SIZE;
                            }
                        }
                        // Skipped when the visu has its own size. Otherwise an active restriction
                        // provider with a display size takes precedence over every client size.
                        if (!bDimensionsDetermined)
                        {
                            ITargetVisuLight2 targetVisu = APEnvironment.CreateTargetVisuLight() as ITargetVisuLight2;
                            if (targetVisu != null)
                            {
                                targetVisu.Initialize(foundVisuManagerStub.ProjectHandle, foundVisuManagerStub.ParentObjectGuid);

                                if (targetVisu.ActiveRestrictionProvider && targetVisu.DisplaySize != Size.Empty)
                                {
                                    _targetDisplaySize = targetVisu.DisplaySize;
                                    bDimensionsDetermined = true;
                                }
                            }
                            if (!bDimensionsDetermined)
                            {
                                // Order of preference: target, then HMI, then web client, but only
                                // a client whose start visu calls this visu. Example: web in the
                                // call tree at 1280x800 and target not in it gives 1280x800. If
                                // none applies, the target size is still used and is empty when
                                // there is no target client.
                                if (bUseTargetSize)
                                {
                                    _targetDisplaySize = sizeTarget;
                                }
                                else if (bUseHMISize)
                                {
                                    _targetDisplaySize = sizeHMI;
                                }
                                else if (bUseWebSize)
                                {
                                    _targetDisplaySize = sizeWeb;
                                }
                                else
                                {
                                    _targetDisplaySize = sizeTarget;
                                }
                            }
                        }
                    }
                }
                // Marks the cached size as valid; any later call returns _targetDisplaySize
                // directly.
                _bDetermineTargetDisplaySize = false;
            }
            return _targetDisplaySize;
        }
        #endregion
    }
    #endregion

    /// <summary>
    /// Collects online display updates and sends them together to an OnlineRenderer, with at most
    /// one pending scroll action and one pending display-rectangle action.
    /// </summary>
    internal class SpecialEventQueue
    {
        private Queue<IQueuedOnlineAction> _queue = new Queue<IQueuedOnlineAction>();
        /// <summary>
        /// Tick count at the last send that ran at least one action; it starts at 0, so the first
        /// send waits until the tick count passes 600.
        /// </summary>
        private uint _lastSendTimestamp;

        internal void WasScrolled()
        {
            ScrolledOnlineAction action = new ScrolledOnlineAction();
            action.EnqueueOrUpdate(_queue);
        }

        internal void SizeChanged()
        {
            // A size change is queued as a scroll action, and both end in the online renderer's
            // PostSizeChanged.
            WasScrolled();
        }

        internal void DisplayLocationChanged(Rectangle rect)
        {
            UpdateDisplayRectOnlineAction action = new UpdateDisplayRectOnlineAction(rect);
            action.EnqueueOrUpdate(_queue);
        }

        /// <summary>
        /// Sends every queued action once the waiting time has passed. The timestamp is updated
        /// only after the loop, so one call drains the whole queue, and nothing is sent while
        /// EventsToSend is false.
        /// </summary>
        internal void SendAndClear(OnlineRenderer renderer)
        {
            bool actionsQueued = false;
            while (EventsToSend)
            {
                _queue.Dequeue().Execute(renderer);
                actionsQueued = true;
            }

            if (actionsQueued)
            {
                _lastSendTimestamp = Utilities.TickCount;
            }
        }

        internal bool EventsToSend
        {
            get
            {
                if (_queue.Count == 0)
                    return false;

                // Example: last send at 1000 and now 1500 gives 500, so nothing is sent yet; at
                // 1601 the difference is 601 and the queue is sent.
                return Utilities.TickCount - _lastSendTimestamp > 600;
            }
        }

        #region Definition of QueuedOnlineChange and corresponding classes

        /// <summary>
        /// Each action decides for itself how it joins the queue, so similar updates can be merged
        /// rather than piling up.
        /// </summary>
        internal interface IQueuedOnlineAction
        {
            void Execute(OnlineRenderer renderer);

            void EnqueueOrUpdate(Queue<IQueuedOnlineAction> queue);
        }

        internal class ScrolledOnlineAction : IQueuedOnlineAction
        {
            public void Execute(OnlineRenderer renderer)
            {
                Debug.Assert(renderer != null, "renderer != null");
                renderer.PostSizeChanged();
            }

            public void EnqueueOrUpdate(Queue<IQueuedOnlineAction> queue)
            {
                Debug.Assert(queue != null, "queue != null");
                // While a scroll action is pending, a new one is dropped, because executing one
                // action is enough to post the size change.
                if (Fun.Exists<IQueuedOnlineAction>(queue, entry => entry is ScrolledOnlineAction))
                    return;

                queue.Enqueue(this);
            }
        }

        internal class UpdateDisplayRectOnlineAction : IQueuedOnlineAction
        {
            private Rectangle _displayRect;

            internal UpdateDisplayRectOnlineAction(Rectangle rect)
            {
                _displayRect = rect;
            }

            public void Execute(OnlineRenderer renderer)
            {
                Debug.Assert(renderer != null, "renderer != null");
                renderer.PostDisplaySizeChanged(_displayRect);
            }

            /// <summary>
            /// If a display-rectangle action is already pending, only its rectangle is replaced by
            /// the newer one, and it keeps its place in the queue. Otherwise this action is added
            /// at the end.
            /// </summary>
            public void EnqueueOrUpdate(Queue<IQueuedOnlineAction> queue)
            {
                Debug.Assert(queue != null, "queue != null");
                UpdateDisplayRectOnlineAction action = (UpdateDisplayRectOnlineAction)Fun.Find<IQueuedOnlineAction>(entry => entry is UpdateDisplayRectOnlineAction, queue);
                if (action != null)
                {
                    action._displayRect = _displayRect;
                }
                else
                {
                    queue.Enqueue(this);
                }
            }
        }

        #endregion
    }
}
