/*
 * Hosts the security screen as a dockable view with a vertical tab control. The control holds a
 * user tab, a project tab, and any tabs served by security-screen tab providers, appended after
 * those two. Project switches, project load completion, project-structure transactions and login
 * or logout on the primary project's session become reloads of the project tab and notifications
 * to each provider tab. The visibility flag set in OnVisibilityChanged stops transactions and
 * session events from doing work while the screen is hidden. Subscriptions are made when the
 * window handle is created and removed when it is destroyed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.UserManagement;
using PELTELOR.ElreVia.Utilities;
using _3S.ElreVia.SecurityManager;

namespace PELTELOR.ElreVia.SecurityManager.UI
{
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_cyber_screen.htm")]
    public class SecurityScreen : UserControl, IView, INotifyOnVisibilityChanged, ISecurityScreen
    {
        /// <summary>
        /// Structure of the current primary project whose TransactionCompleted is hooked. It is
        /// replaced on each project switch so that the handler can be removed from the same object.
        /// </summary>
        private IProjectStructure2 _projectStructure;
        private CyberTabUser _cyberTabUser;
        private CyberTabProject _cyberTabProject;
        /// <summary>
        /// Set before the providers are created, so the provider lookup runs once for this
        /// instance.
        /// </summary>
        private bool _bPoviderChecked = false;
        private IList<ISecurityScreenTabProvider> _tabProvider;
        /// <summary>
        /// Last value passed to OnVisibilityChanged; starts false, so events before the first
        /// Visible call are ignored.
        /// </summary>
        private bool _bVisible = false;
        private IContainer components;
        private VerticalTabControl verticalTabControl1;
        private TabPage _tabUserProfile;
        private ErrorProvider _errorProvider;
        private ToolTip _tooltip;
        private TabPage _tabProjectProfile;
        /// <summary>
        /// Tabs from all providers in provider order; the constructor turns each one into a page,
        /// and NotifyTabs walks this list.
        /// </summary>
        private IList<ISecurityScreenTab> _tabs = new LList<ISecurityScreenTab>();

        public SecurityScreen()
        {
            this.InitializeComponent();

            // The built-in tabs take pages 0 and 1, so provider pages start at index 2.
            this._cyberTabUser = new CyberTabUser();
            this._cyberTabProject = new CyberTabProject();

            this._tabUserProfile.Controls.Add(this._cyberTabUser);
            this._tabProjectProfile.Controls.Add(this._cyberTabProject);

            try
            {
                if (!this._bPoviderChecked)
                {
                    this._bPoviderChecked = true;
                    this._tabProvider = APEnvironment.TryCreateFirstCreateISecurityScreenTabProvider().ToList();
                }
                if (this._tabProvider != null)
                {
                    foreach (ISecurityScreenTabProvider provider in this._tabProvider)
                    {
                        // A provider that returns null or an empty array adds nothing.
                        ISecurityScreenTab[] tabs = provider.ServeTabs();
                        if (tabs != null && tabs.Length != 0)
                        {
                            this._tabs.AddRange(tabs);
                        }
                    }
                    if (this._tabs.Count > 0)
                    {
                        foreach (ISecurityScreenTab tab in this._tabs)
                        {
                            // Each provider tab gets its own scrollable white page that hosts the
                            // tab's control.
                            TabPage _tabPage = new TabPage();
                            _tabPage.Text = tab.TabName;
                            _tabPage.AutoScroll = true;
                            _tabPage.BackColor = Color.White;
                            _tabPage.Controls.Add(tab.TabControl);

                            this.verticalTabControl1.Controls.Add(_tabPage);
                        }
                    }
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Selects a page by name. Only "Devices" is recognised, and it maps to page 2 only when
        /// exactly three pages exist: the two built-in ones plus one provider page. With two or
        /// four pages, or with any other name, the first page is selected.
        /// </summary>
        public void SetTabControl(string name)
        {
            int index = 0;
            if (name == "Devices")
            {
                index = this.verticalTabControl1.Controls.Count == 3 ? 2 : 0;
            }
            this.verticalTabControl1.SelectedIndex = index;
        }

        public string Caption => Resources.SecurityScreenName;

        public Control Control => this;

        public DockingPosition DefaultDockingPosition => DockingPosition.Fill;

        public string Description => Resources.SecurityScreenDescription;

        /// <summary>
        /// The small icon doubles as the large one.
        /// </summary>
        public Icon LargeIcon => this.SmallIcon;

        /// <summary>
        /// The screen is its own single pane.
        /// </summary>
        public Control[] Panes => new Control[]{this.Control};

        public DockingPosition PossibleDockingPositions => DockingPosition.Fill;

        public Icon SmallIcon => UIHelper.ICON_SECURITY_SCREEN;

        /// <summary>
        /// Returns false for every command, and ExecuteStandardCommand below does nothing.
        /// </summary>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        { return false; }

        public void ExecuteStandardCommand(Guid commandGuid)
        { }

        /// <summary>
        /// Built-in tabs are reloaded before provider tabs hear Visible, and the user tab is saved
        /// before Invisible. The flag is updated last and gates the login, logout and transaction
        /// handlers.
        /// </summary>
        public void OnVisibilityChanged(bool bVisible)
        {
            if (bVisible)
            {
                this._cyberTabUser.Reload();
                this._cyberTabProject.Reload();
                NotifyTabs(SecurityScreenNotification.Visible);
            }
            else
            {
                this._cyberTabUser.Save();
                this.NotifyTabs(SecurityScreenNotification.Invisible);
            }
            this._bVisible = bVisible;
        }

        public void EnableVisibilityChangeNotification()
        {}

        /// <summary>
        /// Tabs hear ParentHandleCreated before the primary project's structure and session are
        /// hooked. Without a primary project only the switch and load events are subscribed, and
        /// the switch handler hooks the rest later.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            APEnvironment.Engine.Projects.PrimaryProjectSwitched += new PrimaryProjectSwitchedEventHandler(this.Projects_PrimaryProjectSwitched);
            APEnvironment.ObjectMgr.ProjectLoadFinished += new ProjectLoadFinishedEventHandler(this.ObjectMgr_ProjectLoadFinished);
            this.NotifyTabs(SecurityScreenNotification.ParentHandleCreated);
            int? id = APEnvironment.Engine.Projects.PrimaryProject?.Handle;
            if (id != null)
            {
                // TransactionCompleted is hooked only when the structure is an IProjectStructure2.
                // Any other result leaves _projectStructure null and transactions unobserved.
                this._projectStructure = APEnvironment.ObjectMgr.GetProjectStructure((int)id) as IProjectStructure2;
                if (this._projectStructure != null)
                {
                    this._projectStructure.TransactionCompleted += new EventHandler<PSChangedEventArgs>(this._projectStructure_TransactionCompleted);
                }
                APEnvironment.UserManagement.GetSession((int)id).LoggedOut += SecurityScreen_LoggedOut;
                APEnvironment.UserManagement.GetSession((int)id).LoggedIn += SecurityScreen_LoggedIn;
            }
        }

        /// <summary>
        /// Session changes are checked only while the screen is visible; a hidden screen does
        /// nothing here.
        /// </summary>
        private void SecurityScreen_LoggedOut(object sender, UserEventArgs e)
        {
            if (this._bVisible)
            {
                this.CheckPermissionsForScreenToStayOpen();
            }
        }

        private void SecurityScreen_LoggedIn(object sender, UserEventArgs e)
        {
            if (this._bVisible)
            {
                this.CheckPermissionsForScreenToStayOpen();
            }
        }

        /// <summary>
        /// Closes this view only when the command manager is an ICommandManager4, that manager
        /// denies the show-security-screen command, and a frame exists. A manager of any other type
        /// leaves the screen open.
        /// </summary>
        private void CheckPermissionsForScreenToStayOpen()
        {
            ICommandManager4 manager4 = APEnvironment.Engine.CommandManager as ICommandManager4;

            if (manager4 != null && !manager4.CheckPermission(ShowSecurityScreenCommand.GUID_VIEWCOMMANDGUID, true) && APEnvironment.Engine.Frame != null)
            {
                APEnvironment.Engine.Frame.CloseView(this);
            }
        }

        /// <summary>
        /// The user tab is saved and provider tabs told ParentHandleDestroyed before any unsubscribing. Session
        /// handlers are removed from the current primary project's session, the one attached on
        /// creation or at the last switch.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            this._cyberTabUser.Save();
            this.NotifyTabs(SecurityScreenNotification.ParentHandleDestroyed);
            if (this._projectStructure != null)
            {
                this._projectStructure.TransactionCompleted -= new EventHandler<PSChangedEventArgs>(this._projectStructure_TransactionCompleted);
            }
            APEnvironment.Engine.Projects.PrimaryProjectSwitched -= new PrimaryProjectSwitchedEventHandler(this.Projects_PrimaryProjectSwitched);
            APEnvironment.ObjectMgr.ProjectLoadFinished -= new ProjectLoadFinishedEventHandler(this.ObjectMgr_ProjectLoadFinished);

            int? id = APEnvironment.Engine.Projects.PrimaryProject?.Handle;
            if (id != null)
            {
                APEnvironment.UserManagement.GetSession((int)id).LoggedOut -= SecurityScreen_LoggedOut;
                APEnvironment.UserManagement.GetSession((int)id).LoggedIn -= SecurityScreen_LoggedIn;
            }

            base.OnHandleDestroyed(e);
        }

        /// <summary>
        /// Load completion of any project other than the primary one is ignored.
        /// </summary>
        private void ObjectMgr_ProjectLoadFinished(object sender, ProjectLoadFinishedEventArgs e)
        {
            if (APEnvironment.Engine.Projects.PrimaryProject != null && APEnvironment.Engine.Projects.PrimaryProject.Handle == e.ProjectHandle)
            {
                this._cyberTabProject.Reload();
                this.NotifyTabs(SecurityScreenNotification.PrimaryProjectLoadFinished);
            }
        }

        /// <summary>
        /// The old project is handled first: its transaction and session handlers are removed, the
        /// project tab is cleared, tabs are told SwitchedOff and the view is closed. The new
        /// project is then hooked as in OnHandleCreated, and tabs are told SwitchedOn. Switching
        /// from no project to one only hooks, and switching from one to none only unhooks and
        /// closes.
        /// </summary>
        private void Projects_PrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            if (oldProject != null)
            {
                if (this._projectStructure != null)
                {
                    this._projectStructure.TransactionCompleted -= new EventHandler<PSChangedEventArgs>(this._projectStructure_TransactionCompleted);
                }
                this._cyberTabProject.Clear();
                this.NotifyTabs(SecurityScreenNotification.PrimaryProjectSwitchedOff);
                APEnvironment.UserManagement.GetSession(oldProject.Handle).LoggedOut -= SecurityScreen_LoggedOut;
                APEnvironment.UserManagement.GetSession(oldProject.Handle).LoggedIn -= SecurityScreen_LoggedIn;
                if (APEnvironment.Engine.Frame != null)
                {
                    APEnvironment.Engine.Frame.CloseView(this);
                }
            }
            if (newProject != null)
            {
                this._projectStructure = APEnvironment.ObjectMgr.GetProjectStructure(newProject.Handle) as IProjectStructure2;

                if (this._projectStructure != null)
                {
                    _projectStructure.TransactionCompleted += new EventHandler<PSChangedEventArgs>(this._projectStructure_TransactionCompleted);
                }
                APEnvironment.UserManagement.GetSession(newProject.Handle).LoggedOut += SecurityScreen_LoggedOut;
                APEnvironment.UserManagement.GetSession(newProject.Handle).LoggedIn += SecurityScreen_LoggedIn;

                NotifyTabs(SecurityScreenNotification.PrimaryProjectSwitchedOn);
            }
        }

        /// <summary>
        /// Reloads at most once per transaction, because the loop stops at the first change whose
        /// node is an application object type or the workspace object. For instance, a transaction
        /// with an unrelated change followed by a workspace change triggers one reload and one
        /// WorkspaceObjectChanged notice.
        /// </summary>
        private void _projectStructure_TransactionCompleted(object sender, PSChangedEventArgs e)
        {
            // Check if security screen visible
            if (!this._bVisible)
            {
                return;
            }
            bool bReload = false;
            if (e.Changes != null)
            {
                foreach (IPSChange change in e.Changes)
                {
                    if (typeof(IApplicationObject).IsAssignableFrom(change.AffectedNode.ObjectType) || change.AffectedNode.ObjectGuid == Constants.GUID_WORKSPACE_OBJECT)
                    {
                        bReload = true;
                        break;
                    }
                }
            }
            if (bReload)
            {
                _cyberTabProject.Reload();
                NotifyTabs(SecurityScreenNotification.WorkspaceObjectChanged);
            }
        }

        /// <summary>
        /// Delivers the notification to provider tabs in the order they were added. The callers
        /// handle the built-in tabs directly.
        /// </summary>
        private void NotifyTabs(SecurityScreenNotification notification)
        {
            if (this._tabs != null)
            {
                foreach (ISecurityScreenTab tab in this._tabs)
                {
                    tab.Notify(notification);
                }
            }
        }

        /// <summary>
        /// Disposing the container also disposes the tooltip and the error provider, which were
        /// both created inside it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Only the two built-in pages are added here; the constructor appends provider pages after
        /// them.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SecurityScreen));
            this.verticalTabControl1 = new PELTELOR.ElreVia.Controls.Controls.VerticalTabControl();
            this._tabUserProfile = new System.Windows.Forms.TabPage();
            this._tabProjectProfile = new System.Windows.Forms.TabPage();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this._tooltip = new System.Windows.Forms.ToolTip(this.components);
            this.verticalTabControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // verticalTabControl1
            // 
            resources.ApplyResources(this.verticalTabControl1, "verticalTabControl1");
            this.verticalTabControl1.Controls.Add(this._tabUserProfile);
            this.verticalTabControl1.Controls.Add(this._tabProjectProfile);
            this.verticalTabControl1.DrawMode = System.Windows.Forms.TabDrawMode.OwnerDrawFixed;
            this.verticalTabControl1.HotTrack = true;
            this.verticalTabControl1.MarkerColor = System.Drawing.SystemColors.Highlight;
            this.verticalTabControl1.Multiline = true;
            this.verticalTabControl1.Name = "verticalTabControl1";
            this.verticalTabControl1.SelectedIndex = 0;
            this.verticalTabControl1.SizeMode = System.Windows.Forms.TabSizeMode.Fixed;
            // 
            // _tabUserProfile
            // 
            resources.ApplyResources(this._tabUserProfile, "_tabUserProfile");
            this._tabUserProfile.BackColor = System.Drawing.Color.White;
            this._tabUserProfile.Name = "_tabUserProfile";
            // 
            // _tabProjectProfile
            // 
            resources.ApplyResources(this._tabProjectProfile, "_tabProjectProfile");
            this._tabProjectProfile.BackColor = System.Drawing.Color.White;
            this._tabProjectProfile.Name = "_tabProjectProfile";
            // 
            // _errorProvider
            // 
            this._errorProvider.ContainerControl = this;
            // 
            // CyberScreen
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.verticalTabControl1);
            this.Name = "CyberScreen";
            this.verticalTabControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
