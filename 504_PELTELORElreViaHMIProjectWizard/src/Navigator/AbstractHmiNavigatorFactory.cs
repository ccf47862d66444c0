using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.HMIProjectWizard.Navigator
{
    /// <summary>
    /// Represents a view factory of a navigator view for the HMI.
    /// </summary>
    public abstract class AbstractHMINavigatorFactory : IViewFactory
    {
        #region Properties

        public String Name { get; }

        public String Description { get; }

        public Icon SmallIcon { get; }

        public Icon LargeIcon { get; }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AbstractHMINavigatorFactory"/> class.
        /// </summary>
        /// <param name="name">The name of the view.</param>
        /// <param name="description">The description of the view.</param>
        /// <param name="smallIcon">The smallIcon of the view.</param>
        /// <param name="largeIcon">The largeIcon of the view.</param>
        /// <param name="defaultDockingPosition">Determines the preferred docking position of the view, 
        /// if it's opened for the first time, or if it's attempted to open it again, 
        /// after the value of <see cref="IViewFactory.UISingleton"/> property was changed from <c>false</c> to <c>true</c>.</param>
        /// <param name="persistenceGuid">The persistence <see cref="Guid"/>.</param>
        /// <param name="readOnly">Indicates if the structured view is displayed in readonly mode.</param>
        /// <param name="filter">Filter string for filtering individual nodes in the structured view control.</param>
        /// <param name="structuredViewGuid">The structured view's <see cref="Guid"/>.</param>
	    public AbstractHMINavigatorFactory(String name, String description, Icon smallIcon, Icon largeIcon,
            DockingPosition defaultDockingPosition, Guid persistenceGuid, bool readOnly, String filter, Guid structuredViewGuid)
        {
            this.Name = name;
            this.Description = description;
            this.SmallIcon = smallIcon;
            this.LargeIcon = largeIcon;
            _defaultDockingPosition = defaultDockingPosition;
            _persistenceGuid = persistenceGuid;
            _readOnly = readOnly;
            _filter = filter;
            _structuredViewGuid = structuredViewGuid;

            // The factory subscribes to these events here and never unsubscribes, so an instance
            // lives as long as the event sources that hold it.
            APEnvironment.Engine.Projects.PrimaryProjectSwitched += this.OnPrimaryProjectSwitched;
            APEnvironment.OnlineMgr.AfterApplicationLogin += this.OnAfterApplicationLogin;
            APEnvironment.OnlineMgr.AfterApplicationLogout += this.OnAfterApplicationLogout;
            APEnvironment.OnlineMgr.AfterDeviceLogin += this.OnAfterDeviceLogin;
            APEnvironment.OnlineMgr.AfterDeviceLogout += this.OnAfterDeviceLogout;

            APEnvironment.ObjectMgr.ObjectAdded += this.OnObjectAdded;
            APEnvironment.ObjectMgr.ObjectRemoved += this.OnObjectRemoved;
            APEnvironment.ObjectMgr.ObjectRenamed += this.OnObjectRenamed;
            APEnvironment.ObjectMgr.ObjectModified += this.OnObjectModified;
            APEnvironment.ObjectMgr.ObjectMoved += this.OnObjectMoved;

            // Active-application changes also arrive per project through OnPrimaryProjectSwitched,
            // so a single change can trigger two refreshes.
            HMIViewsUpdater.Singleton.ActiveApplicationChanged += this.OnActiveApplicationChanged;

            APEnvironment.OnlineMgr.ApplicationStateChanged += OnApplicationStateChanged;

            // The device controller may be absent; in that case module status changes do not
            // update the views.
            IDeviceController lodCtrl = APEnvironment.DeviceControllerOrNull;
            if (lodCtrl != null)
                lodCtrl.ModuleStatusChanged += OnDeviceControllerModuleStatusChanged;
        }
        #endregion

        #region ObjectManager EventHandlers

        #region OnObjectAdded
        protected void OnObjectAdded(object sender, ObjectEventArgs e)
        {
            // Any object change causes a full refill of every view, not just the affected nodes;
            // skipped while no primary project is open.
            if (APEnvironment.Engine.Projects.PrimaryProject != null)
                this.UpdateDecorations(APEnvironment.Engine.Projects.PrimaryProject, true);
        }
        #endregion OnObjectAdded

        #region OnObjectRemoved
        protected void OnObjectRemoved(object sender, ObjectRemovedEventArgs e)
        {
            if (APEnvironment.Engine.Projects.PrimaryProject != null)
                this.UpdateDecorations(APEnvironment.Engine.Projects.PrimaryProject, true);
        }
        #endregion OnObjectRemoved

        #region OnObjectRenamed
        protected void OnObjectRenamed(object sender, ObjectRenamedEventArgs e)
        {
            if (APEnvironment.Engine.Projects.PrimaryProject != null)
                this.UpdateDecorations(APEnvironment.Engine.Projects.PrimaryProject, true);
        }
        #endregion OnObjectRenamed

        #region OnObjectModified
        protected void OnObjectModified(object sender, ObjectModifiedEventArgs e)
        {
            if (APEnvironment.Engine.Projects.PrimaryProject != null)
                this.UpdateDecorations(APEnvironment.Engine.Projects.PrimaryProject, true);
        }
        #endregion OnObjectModified

        #region OnObjectMoved
        protected void OnObjectMoved(object sender, ObjectMovedEventArgs e)
        {
            if (APEnvironment.Engine.Projects.PrimaryProject != null)
                this.UpdateDecorations(APEnvironment.Engine.Projects.PrimaryProject, true);

        }
        #endregion OnObjectMoved

        #endregion

        #region Project EventHandlers

        #region OnPrimaryProjectSwitched
        /// <summary>
        /// The handler moves from the old project to the new one so that only the current primary
        /// project reports active-application changes.
        /// </summary>
        protected void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            if (oldProject != null)
                oldProject.ActiveApplicationChanged -= OnActiveApplicationChanged;
            if (newProject != null)
            {
                newProject.ActiveApplicationChanged += OnActiveApplicationChanged;
                // Redecorates without a refill; a closed project with a null new project leaves
                // the views untouched.
                UpdateDecorations(newProject);
            }
        }
        #endregion OnPrimaryProjectSwitched

        #region OnActiveApplicationChanged
        protected void OnActiveApplicationChanged(IProject project)
        {
            // update decorated nodes
            UpdateDecorations(project, true);
        }
        #endregion OnActiveApplicationChanged
        #endregion

        #region OnlineManager EventHandlers

        #region OnAfterApplicationLogin
        protected void OnAfterApplicationLogin(object sender, OnlineEventArgs e)
        {
            // -1 selects the primary project; the change is limited to the object that logged in.
            UpdateDecorations(-1, e.GuidObject);
        }
        #endregion OnAfterApplicationLogin

        #region OnAfterApplicationLogout
        protected void OnAfterApplicationLogout(object sender, OnlineEventArgs e)
        {
            UpdateDecorations(-1, e.GuidObject);
        }
        #endregion OnAfterApplicationLogout

        #region OnAfterDeviceLogin
        protected void OnAfterDeviceLogin(object sender, OnlineEventArgs e)
        {
            UpdateDecorations(-1, e.GuidObject);
        }
        #endregion OnAfterDeviceLogin

        #region OnAfterDeviceLogout
        protected void OnAfterDeviceLogout(object sender, OnlineEventArgs e)
        {
            UpdateDecorations(-1, e.GuidObject);
        }
        #endregion OnAfterDeviceLogout

        #region OnApplicationStateChanged
        protected void OnApplicationStateChanged(object sender, OnlineEventArgs e)
        {
            UpdateDecorations(-1, e.GuidObject);
        }
        #endregion OnApplicationStateChanged
        #endregion

        #region DeviceController EventHandlers
        #region OnDeviceControllerModuleStatusChanged
        protected void OnDeviceControllerModuleStatusChanged(object sender, IModuleStatusEventArgs e)
        {
            // Module status carries its own project handle, so views of non-primary projects can
            // update here.
            UpdateDecorations(e.ProjectHandle, e.ObjectGuid);
        }
        #endregion OnDeviceControllerModuleStatusChanged
        #endregion

        #region Update decoration

        #region UpdateDecorations(IProject project)
        /// <summary>
        /// Update decorations for all nodes of the views created by the factory for the given project.
        /// </summary>
        /// <param name="project">The project whose nodes are updated.</param>
        protected void UpdateDecorations(IProject project)
        {
            // Iterates backwards so RemoveAt does not shift the indices still to be visited.
            for (int nIndex = _createdViews.Count - 1; nIndex >= 0; nIndex--)
            {
                // Check if the view has already been disposed and release it from the list.
                INavigatorControl7 control;
                // Views are held weakly; a collected control is dropped from the list the next
                // time any update runs.
                if (!_createdViews[nIndex].TryGetTarget(out control) || control == null)
                {
                    _createdViews.RemoveAt(nIndex);
                    continue;
                }

                // Only views showing this project are redecorated; all their nodes are updated,
                // not only changed ones.
                if (project.Handle == control.ProjectHandle)
                {
                    Guid[] nodeguids = Array.ConvertAll(control.AllSVNodes, svNode => svNode.ObjectGuid);
                    control.UpdateNodes(nodeguids);
                }
            }
        }
        #endregion UpdateDecorations(IProject project)

        #region UpdateDecorations(int nProjectHandle, params Guid[] objectGuids)
        /// <summary>
        /// Update decorations for all nodes of the views created by the factory for the given project.
        /// </summary>
        /// <param name="nProjectHandle">Handle of the depicted project.Use -1 for primary project.</param>
        /// <param name="objectGuids">Objects whose nodes are updated.</param>
        protected void UpdateDecorations(int nProjectHandle, params Guid[] objectGuids)
        {
            // If no primary project exists the handle stays negative, and no view's ProjectHandle
            // is expected to match it.
            if (nProjectHandle < 0 && APEnvironment.Engine.Projects.PrimaryProject != null)
                nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

            for (int nIndex = _createdViews.Count - 1; nIndex >= 0; nIndex--)
            {
                // Check if the view has already been disposed and release it from the list.
                INavigatorControl7 control;
                if (!_createdViews[nIndex].TryGetTarget(out control) || control == null)
                {
                    _createdViews.RemoveAt(nIndex);
                    continue;
                }

                // Collapsed ancestors must be updated too, since their decoration can summarise
                // the state of hidden children.
                if (control.ProjectHandle == nProjectHandle)
                {
                    // Update all collapsed ancestors of changed nodes
                    foreach (Guid objectGuid in objectGuids)
                        for (Guid objGuid = objectGuid; objGuid != Guid.Empty && APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, objGuid); objGuid = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objGuid).ParentObjectGuid)
                        {
                            // The walk goes up through parent Guids until it reaches Guid.Empty or
                            // an object that no longer exists; expanded ancestors are skipped.
                            if (!control.Expanded(objGuid))
                                    control.UpdateNodes(new Guid[] { objGuid });
                        }

                    // Regenerate singular nodes
                    control.UpdateNodes(objectGuids);
                }
            }
        }
        #endregion UpdateDecorations(int nProjectHandle, params Guid[] objectGuids)

        #region UpdateDecorations(IProject project, bool bRefill)
        /// <summary>
        /// Update decorations and optionally refill for all nodes of the views created by the factory for the given project.
        /// </summary>
        /// <param name="project">The project whose nodes are updated and refilled.</param>
        /// <param name="bRefill">Indicates if nodes are refilled too.</param>
        protected void UpdateDecorations(IProject project, bool bRefill)
        {
            // Same backward sweep as the other overloads, pruning collected views while iterating.
            for (int nIndex = _createdViews.Count - 1; nIndex >= 0; nIndex--)
            {
                INavigatorControl7 control;
                if (!_createdViews[nIndex].TryGetTarget(out control) || control == null)
                {
                    // The view has already been disposed and release it from the list.
                    _createdViews.RemoveAt(nIndex);
                    continue;
                }

                // To correctly display the default filter, call the SetContent method, when the setting have changed.
                // Not all views (viz. directory view) support the SetContent method.
                if (HMICommon.IsHMIFilter(control.CallbackData as String ?? "All"))
                {
                    // A view without string callback data is treated as the "All" filter. The
                    // structured view is switched to the one matching the POUsActive setting only
                    // when it differs, so unchanged views avoid SetContent.
                    if (HMICommon.POUsActive && control.StructuredViewGuid != new Guid("{21AF5390-2942-461a-BF89-951AAF6999F1}"))
                        control.SetContent(-1, new Guid("{21AF5390-2942-461a-BF89-951AAF6999F1}"), APEnvironment.CommonDefaultNavigatorBehavior.DefaultFilterCallback, control.CallbackData);
                    else if (!HMICommon.POUsActive && control.StructuredViewGuid != new Guid("{D9B2B2CC-EA99-4c3b-AA42-1E5C49E65B84}"))
                        control.SetContent(-1, new Guid("{D9B2B2CC-EA99-4c3b-AA42-1E5C49E65B84}"), APEnvironment.CommonDefaultNavigatorBehavior.DefaultFilterCallback, control.CallbackData);
                }

                // The refill is applied to every live view, including views of other projects; the
                // decoration step below is project-filtered.
                if (bRefill)
                    control.Refill();

                if (project.Handle == control.ProjectHandle)
                {
                    Guid[] nodeguids = Array.ConvertAll(control.AllSVNodes, svNode => svNode.ObjectGuid);
                    control.UpdateNodes(nodeguids);
                }
            }
        }
        #endregion UpdateDecorations(IProject project, bool bRefill)
        #endregion

        #region General methods

        #region Create
        /// <summary>
        /// Create a view.
        /// </summary>
        /// <returns>The created view.</returns>
        public IView Create()
        {
            // Create applies settings before SetContent, and SetContent before Refill; Refill must
            // come last so the control shows the content and settings just applied.
            INavigatorControl7 control = APEnvironment.CreateNavigatorControl();

            // appearance, etc. is set separately for each control
            control.SetAppearance(this.SmallIcon, this.LargeIcon, this.Name, _defaultDockingPosition, DockingPosition.All, APEnvironment.CommonDefaultNavigatorBehavior.DefaultRenderingCallback, this);
            control.PersistenceGuid = _persistenceGuid;
            control.ReadOnly = _readOnly;
            control.EnablePerformAction = true;
            control.ShowTools = true;
            control.SortAscending = true;
            control.SortByType = true;

            // set content
            control.SetContent(-1, _structuredViewGuid, APEnvironment.CommonDefaultNavigatorBehavior.DefaultFilterCallback, _filter);

            // refresh control to get the applied content and settings
            control.Refill();

            // add event handlers
            control.PerformAction += APEnvironment.CommonDefaultNavigatorBehavior.DefaultPerformActionHandler;
            control.SelectionChanged += APEnvironment.CommonDefaultNavigatorBehavior.DefaultSelectionChangedHandler;
            control.FocusEnter += APEnvironment.CommonDefaultNavigatorBehavior.DefaultFocusEnterHandler;
            control.PopupContextMenu += APEnvironment.CommonDefaultNavigatorBehavior.DefaultPopupContextMenuHandler;
            // A new model provider is made for each control, so nothing is shared between views.
            control.ProjectModelProvider = new HMIViewsProjectModelProvider();

            control.AddObjectFilterCallback = new NavigatorControlAddObjectFilterCallback(HMICommon.AddObjectFilterCallback);

            // Only a weak reference is kept, so tracking a view does not keep a closed view alive.
            _createdViews.Add(new WeakReference<INavigatorControl7>(control));

            return control;
        }
        #endregion Create

        #endregion

        #region Fields
        private System.Guid _persistenceGuid;
        private bool _readOnly;
        private string _filter;
        private System.Guid _structuredViewGuid;
        private DockingPosition _defaultDockingPosition;
        /// <summary>
        /// Shared by the update methods, which prune it; it is not synchronised, so the handlers
        /// are assumed to run on one thread.
        /// </summary>
        private readonly List<WeakReference<INavigatorControl7>> _createdViews = new List<WeakReference<INavigatorControl7>>();
        #endregion
    }
}
