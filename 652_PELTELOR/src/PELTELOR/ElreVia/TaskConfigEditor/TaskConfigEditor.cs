/*
 * Hosts the editor for one task configuration object as a tab control with task groups, monitor,
 * variable usage, stack usage, system events and root pages, plus one page per extension made by
 * the registered factories. SetObject binds the editor to a project handle and object guid. From
 * then on one cached meta object is read lazily, swapped for a modifiable copy by
 * GetObjectToModify and handed back by Save, which clears the cache. Reload and device updates
 * re-read the object and decide again which optional tabs are shown. OnLoad subscribes to compile,
 * login, logout, download and device events, and OnHandleDestroyed removes those subscriptions.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.TaskConfigEditor.StackUsage;
using PELTELOR.ElreVia.TaskConfigEditor.TaskGroups;
using PELTELOR.ElreVia.TaskConfigEditor.SystemEvents;
using PELTELOR.ElreVia.TaskConfigEditor.VariableUsage;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.TaskConfigEditor
{
	[TypeGuid("{00384AE8-6578-417f-8DA6-A948331DB309}")]
	[SuppressMessage("Major Code Smell", "S1200:Classes should not be coupled to too many other classes", Justification = "Class cannot be divided into subclasses because of released interfaces")]
	public class TaskConfigEditor : UserControl, IEditor, IEditorView, IView, IPrintable, IHasAssociatedOnlineHelpTopic, ITaskConfigEditor 
	{
		static public readonly long ID_INVALID = -1;

		private int _nProjectHandle = -1;
		private Guid _objectGuid = Guid.Empty;
		/// <summary>
		/// Cached meta object shared by GetObjectToRead, GetObjectToModify, IsObjectToModify and
		/// Save. It may hold a read instance or a modifiable one, and null makes the next access
		/// fetch it again.
		/// </summary>
		private IMetaObject _metaObject = null;

		/// <summary>
		/// Set by ShowSysEventWindow. StartMonitoring and StopMonitoring read it to decide whether
		/// the system events window takes part in monitoring.
		/// </summary>
		private bool _bShowSysEventWindow = false;
		/// <summary>
		/// Set by ShowTaskGroupWindow. The login and logout handlers only notify the task groups
		/// window while it is true.
		/// </summary>
		private bool _bShowTaskGroupWindow = false;
		/// <summary>
		/// Guards StartMonitoring and StopMonitoring, so a repeated start or stop does nothing.
		/// </summary>
		private bool _bMonitoring = false;

		/// <summary>
		/// UndoManager (transient)
		/// </summary>
		private IUndoManager _undoMgr;

		private readonly TaskRootWindow _rootWindow;
		private readonly SysEventsConfigWindow _syseventsWindow;
		private readonly MonitorWindow _monitorWindow;
		private readonly VariableUsageWindow _variableUsageWindow;
		private readonly StackUsageWindow _stackUsageWindow;
		private readonly TaskGroupsWindow _taskGroupsWindow;
		/// <summary>
		/// One extension per registered factory, in factory order and index-aligned with
		/// _extensionTabs; every loop over them pairs element i of both arrays.
		/// </summary>
		private readonly ITaskConfigEditorExtension[] _extensions;
		private readonly TabPage _syseventsTab;
		private readonly TabPage _monitorTab;
		private readonly TabPage _variableUsageTab;
		private readonly TabPage _stackUsageTab;
		private readonly TabPage _taskGroupsTab;
		private readonly TabPage[] _extensionTabs;

		/// <summary>
		/// Refreshed by Reload and by the login and logout handlers, and passed to each extension's
		/// IsVisible check.
		/// </summary>
		private bool _bOnline;

		private Container components;
		private TabControl _tabControl;

		/// <summary>
		/// Stored as version 10 but exposed through TargetTaskInfo as ITargetTaskInfo9; it is
		/// reassigned every time the task config object is read again.
		/// </summary>
		private ITargetTaskInfo10 _targetTaskInfo;

		/// <summary>
		/// Code generation result kept while the stack usage tab is not selected, so the stack
		/// usage window can be refreshed once that tab is chosen; it is cleared after use.
		/// </summary>
		private CompileEventArgs _argsAfterGenerateCode;

		public bool Monitoring {
			get { return _bMonitoring; }
		}

		/// <summary>
		/// Builds every window and page up front. The fixed pages are added in the order task
		/// groups, monitor, variable usage, stack usage, system events, root. Extension pages are
		/// not added here and only appear through ShowExtensions. The task groups and system events
		/// pages can later be removed or re-added by their Show methods.
		/// </summary>
		public TaskConfigEditor()
		{
			InitializeComponent();

			_undoMgr = APEnvironment.CreateUndoMgr();

			_rootWindow = new TaskRootWindow();
			_syseventsWindow = new SysEventsConfigWindow();
			_monitorWindow = new MonitorWindow();
			_variableUsageWindow = new VariableUsageWindow();
			_stackUsageWindow = new StackUsageWindow();
			_taskGroupsWindow = new TaskGroupsWindow();
			// Each factory receives this editor, and the order of the factories fixes the order of
			// the extension pages.
			_extensions = APEnvironment.TaskConfigEditorExtensionFactories.Select(factory => factory.Create(this)).ToArray();

			_rootWindow.Dock = DockStyle.Fill;
			_syseventsWindow.Dock = DockStyle.Fill;
			_monitorWindow.Dock = DockStyle.Fill;
			_variableUsageWindow.Dock = DockStyle.Fill;
			_stackUsageWindow.Dock = DockStyle.Fill;
			_taskGroupsWindow.Dock = DockStyle.Fill;
			foreach (var extension in _extensions)
				extension.Control.Dock = DockStyle.Fill;

			TabPage rootTab = new TabPage(Resources.TabnameTaskConfigRoot);
			_syseventsTab = new TabPage(Resources.TabNameSysEvents);
			_monitorTab = new TabPage(Resources.TabNameMonitor);
			_variableUsageTab = new TabPage(Resources.TabVariableUsage);
			_stackUsageTab = new TabPage(Resources.TabStackUsage);
			_taskGroupsTab = new TabPage(Resources.TabTaskGroups);
			_extensionTabs = _extensions.Select(extension => new TabPage(extension.Caption)).ToArray();

			rootTab.Controls.Add(_rootWindow);
			_syseventsTab.Controls.Add(_syseventsWindow);
			_monitorTab.Controls.Add(_monitorWindow);
			_variableUsageTab.Controls.Add(_variableUsageWindow);
			_stackUsageTab.Controls.Add(_stackUsageWindow);
			_taskGroupsTab.Controls.Add(_taskGroupsWindow);
			// Puts extension i's control on page i, which holds only because both arrays come from
			// the same factory sequence.
			for (var i = 0; i < _extensionTabs.Length; ++i)
				_extensionTabs[i].Controls.Add(_extensions[i].Control);

			_tabControl.TabPages.Add(_taskGroupsTab);
			_tabControl.TabPages.Add(_monitorTab);
			_tabControl.TabPages.Add(_variableUsageTab);
			_tabControl.TabPages.Add(_stackUsageTab);
			_tabControl.TabPages.Add(_syseventsTab);
			_tabControl.TabPages.Add(rootTab);

			_tabControl.SelectedTab = _taskGroupsTab;

			_syseventsWindow.SetOwningTabControlAndTagePage(_tabControl, _syseventsTab);
			_taskGroupsWindow.SetOwningTabControlAndTagePage(_tabControl, _taskGroupsTab);
		}

		#region properties
		internal IUndoManager UndoManager
		{
			get { return _undoMgr; }
		}

		public ITargetTaskInfo9 TargetTaskInfo
		{
			get { return _targetTaskInfo; }
		}
		#endregion

		#region Overrides/Methoden

		/// <summary>
		/// Two editors are equal when they show the same object guid in the same project handle,
		/// whatever their other state. GetHashCode combines the same two values, so equal editors
		/// hash alike.
		/// </summary>
		public override bool Equals(object obj)
		{
			TaskConfigEditor tcEd = obj as TaskConfigEditor;
			if (tcEd != null)
			{
				return ((ProjectHandle == tcEd.ProjectHandle) 
					&& (this.ObjectGuid == tcEd.ObjectGuid));
			}
			return false;
		}

		public override int GetHashCode()
		{
			return (ProjectHandle.GetHashCode() ^ ObjectGuid.GetHashCode());
		}

		public int ProjectHandle
		{
			get { return _nProjectHandle; }
		}

		public Guid ObjectGuid
		{
			get { return _objectGuid; }
		}

		/// <summary>
		/// Must run before the members that use the project handle and guid. Clearing _metaObject
		/// forces the next read to fetch the object for the new pair. Only the root and monitor
		/// windows get the editor here, and the variable usage, stack usage and extension pages are
		/// first set up by Reload.
		/// </summary>
		public void SetObject(int nProjectHandle, Guid objectGuid)
		{
			this._nProjectHandle = nProjectHandle;
			this._objectGuid = objectGuid;
			_metaObject = null;
			ITaskConfigObject7 tco = GetTaskConfigObject(false) as ITaskConfigObject7;
			_targetTaskInfo = tco.GetITargetTaskInfo() as ITargetTaskInfo10;
			_rootWindow.SetEditor(this);
			_monitorWindow.SetEditor(this);

			ShowTaskGroupWindow();
			ShowSysEventWindow();
		}

		internal void ShowTaskGroupWindow()
		{
			ITaskConfigObject7 tco = GetTaskConfigObject(false) as ITaskConfigObject7;
			_bShowTaskGroupWindow = tco.UseTaskGroups && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 12, 0);
			if (_bShowTaskGroupWindow)
			{
				_taskGroupsWindow.SetEditor(this);
				// when device without grouping was opened and plugin's context menu "Update device" is invoked
				// the tab has to be inserted
				if (!_tabControl.TabPages.Contains(_taskGroupsTab))
					_tabControl.TabPages.Insert(0, _taskGroupsTab);
			}
			else
			{
				_tabControl.TabPages.Remove(_taskGroupsTab);
			}
		}

		internal void ShowExtensions()
		{
			for (var i = 0; i < _extensionTabs.Length; ++i)
				ShowExtension(_extensionTabs[i], _extensions[i]);
		}

		/// <summary>
		/// The page is added before Initialize runs and removed again when Initialize returns
		/// false, so a failed extension leaves no tab. A page that is already shown is not
		/// initialized again. An extension that reports itself invisible loses its page, but the
		/// page object is kept for later use.
		/// </summary>
		private void ShowExtension(TabPage tabPage, ITaskConfigEditorExtension extension)
		{
			var value = GetTaskConfigObject(false);
			if (extension.IsVisible(_nProjectHandle, _objectGuid, value, _bOnline))
			{
				if (!_tabControl.TabPages.Contains(tabPage))
				{
					_tabControl.TabPages.Add(tabPage);
					if (!extension.Initialize(_nProjectHandle, _objectGuid))
						_tabControl.TabPages.Remove(tabPage);
				}
			}
			else
			{
				if (_tabControl.TabPages.Contains(tabPage))
					_tabControl.TabPages.Remove(tabPage);
			}
		}
		private void ShowSysEventWindow()
		{
			ITaskConfigObject7 tco = GetTaskConfigObject(false) as ITaskConfigObject7;
			_targetTaskInfo = tco.GetITargetTaskInfo() as ITargetTaskInfo10;
			// The system events page is shown when either the object's own event list or the
			// target's event list is non-empty. For example, an object with no events on a target
			// offering two events still gets the page, and it is appended after the other shown
			// tabs.
			_bShowSysEventWindow = false;
			if (tco != null)
			{
				ITaskConfigObject4 tco4 = tco as ITaskConfigObject4;
				ITargetTaskInfo6 tti6 = _targetTaskInfo;
				if (tco4.SystemEventList.Count > 0 || tti6.SystemEventList.Count > 0)
					_bShowSysEventWindow = true;
			}
			if (_bShowSysEventWindow)
			{
				_syseventsWindow.SetEditor(this);
				if (!_tabControl.TabPages.Contains(_syseventsTab))
					_tabControl.TabPages.Add(_syseventsTab);
			}
			else
			{
				_tabControl.TabPages.Remove(_syseventsTab);
			}
		}

		/// <summary>
		/// Reinitializes dialog with another object
		/// </summary>
		public void Reload()
		{
			// A cached object should not be a modifiable one at this point. Dropping it makes the
			// following read fetch the currently stored state.
			if (_metaObject != null)
			{
				System.Diagnostics.Debug.Assert(!_metaObject.IsToModify);
				_metaObject = null;
			}
			GetObjectToRead();
			ITaskConfigObject7 tco = GetTaskConfigObject(false) as ITaskConfigObject7;
			_targetTaskInfo = tco.GetITargetTaskInfo() as ITargetTaskInfo10;
			// Unlike SetObject, Reload also hands the editor to the variable and stack usage
			// windows and re-evaluates the online state and the extension pages.
			_rootWindow.SetEditor(this);
			_variableUsageWindow.SetEditor(this);
			_stackUsageWindow.SetEditor(this);

			// Must be set before ShowExtensions, because extension visibility depends on the
			// online state.
			_bOnline = Helper.IsOnline(tco);
			ShowExtensions();
			
			ShowSysEventWindow();
			ShowTaskGroupWindow();
		}

		/// <summary>
		/// Returns if the object exists in the object manager 
		/// </summary>
		/// <returns>true, if object exists</returns>
		public bool ExistsObject()
		{
			return APEnvironment.ObjectMgr.ExistsObject(_nProjectHandle, _objectGuid);
		}

		/// <summary>
		/// Returns whatever is cached, so after GetObjectToModify this returns the modifiable
		/// instance rather than a fresh read.
		/// </summary>
		public IMetaObject GetObjectToRead()
		{
			if (_metaObject == null)
			{
				_metaObject = APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, _objectGuid);
			}
			return _metaObject;
		}

		/// <summary>
		/// Reuses the cached object only while the object manager still reports it as modifiable;
		/// otherwise the newly requested modifiable copy replaces the cache. An exception turns
		/// into a null result and leaves the cache as it was.
		/// </summary>
		public IMetaObject GetObjectToModify()
		{
			try
			{
				if (_metaObject != null)
				{
					// check if this is still a valid metaobject (Strategy for checking as in localized strings editor)
					if (APEnvironment.ObjectMgr.IsObjectToModify(_metaObject))
						return _metaObject;
				}
				_metaObject = APEnvironment.ObjectMgr.GetObjectToModify(_nProjectHandle, _objectGuid);
				return _metaObject;
			}
			catch	
			{
				return null;
			}
		}

		public Guid ApplicationGuid
		{
			// Derived from the read object on each access, and Guid.Empty when no object can be
			// read.
			get
			{
				IMetaObject to = GetObjectToRead();
				if (to != null)
				{
					return Helper.GetApplicationGuid(to);
				}
				return Guid.Empty;
			}
		}

		/// <summary>
		/// True only when the cache holds an object that the manager still reports as modifiable; a
		/// cached read instance gives false.
		/// </summary>
		public bool IsObjectToModify()
		{
			if (_metaObject != null)
			{
				// check if this is still a valid metaobject (Strategy for checking as in localized strings editor)
				if (APEnvironment.ObjectMgr.IsObjectToModify(_metaObject))
					return true;
			}
			return false;
		}

		/// <summary>
		/// Returns null when the meta object cannot be obtained, for example after
		/// GetObjectToModify caught an exception. Otherwise the contained object is cast directly,
		/// which throws if it is not a task config object.
		/// </summary>
		internal ITaskConfigObject GetTaskConfigObject(bool bToModify)
		{
			IMetaObject to;
			if (bToModify)
			{
				to = GetObjectToModify();
			}
			else
			{
				to = GetObjectToRead();
			}
			if (to == null)
				return null;
			return (ITaskConfigObject)to.Object;
		}

		/// <summary>
		/// Stores changes to the object system.
		/// </summary>
		/// <param name="bCommit"> A value of true indicates that the object should be
		/// commited at storage; otherwise false.
		/// </param>
		public void Save(bool bCommit)
		{
			if (_metaObject != null)
			{
				// check if this is still a valid metaobject (Strategy for checking as in localized strings editor)
				if (APEnvironment.ObjectMgr.IsObjectToModify(_metaObject))
				{
					APEnvironment.ObjectMgr.SetObject(_metaObject, bCommit, Editor);
					_metaObject = null;
				}
			}
		}

		#endregion

		#region IView Members

		public System.Windows.Forms.Control Control
		{
			get { return this; }
		}

		public System.Windows.Forms.Control[] Panes
		{
			get { return new System.Windows.Forms.Control[] { _tabControl }; }
		}

		public string Caption
		{
			// Prefers the node name from the project structure and falls back to the meta object
			// stub's name when no node is found.
			get
			{
				IPSNode node = APEnvironment.ObjectMgr.GetProjectStructure(
					_nProjectHandle).FindNode(_objectGuid, true);
				if (node != null)
				{
					return node.GetName(true);
				}
				IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(
					_nProjectHandle, _objectGuid);
				return stub.Name;
			}
		}

		public string Description { 
			get 
			{
				return APEnvironment.ObjectMgr.GetFullName(_nProjectHandle, _objectGuid);
			} 
		}

		public Icon SmallIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.TaskConfigEditor.Resources.TaskConfigEditor.ico"); }
		}

		public Icon LargeIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.TaskConfigEditor.Resources.TaskConfigEditorLarge.ico"); }
		}

		/// <summary>
		/// Asks the task groups, system events and stack usage windows in that order.
		/// </summary>
		public bool CanExecuteStandardCommand(Guid commandGuid)
		{
			if (_taskGroupsWindow != null && _taskGroupsWindow.CanExecuteStandardCommand(commandGuid))
				return true;
			if (_syseventsWindow != null && _syseventsWindow.CanExecuteStandardCommand(commandGuid))
				return true;
			if (_stackUsageWindow != null && _stackUsageWindow.CanExecuteStandardCommand(commandGuid))
				return true;
			return false;
		}

		/// <summary>
		/// Uses the same order as CanExecuteStandardCommand, so only the first window that accepts
		/// a command runs it.
		/// </summary>
		public void ExecuteStandardCommand(Guid commandGuid)
		{
			if (_taskGroupsWindow != null && _taskGroupsWindow.CanExecuteStandardCommand(commandGuid))
				_taskGroupsWindow.ExecuteStandardCommand(commandGuid);
			else if (_syseventsWindow != null && _syseventsWindow.CanExecuteStandardCommand(commandGuid))
				_syseventsWindow.ExecuteStandardCommand(commandGuid);
			else if (_stackUsageWindow != null && _stackUsageWindow.CanExecuteStandardCommand(commandGuid))
				_stackUsageWindow.ExecuteStandardCommand(commandGuid);
		}

		public DockingPosition DefaultDockingPosition
		{
			get { return DockingPosition.Document; }
		}

		public DockingPosition PossibleDockingPositions
		{
			get { return DockingPosition.Document; }
		}
		#endregion

		#region IEditorView member

		public IEditor Editor
		{
			get { return this; }
		}

		public void Mark(long nPosition, int nLength, object tag)
		{
			// marking not supported
		}

		public void UnmarkAll(object tag)
		{
			// marking not supported
		}

		/// <summary>
		/// The position packs two fields: the low 16 bits select the PositionInfo kind and bits 16
		/// to 31 carry an item index, while bits above 32 are ignored. For example, lPosition = (3
		/// &lt;&lt; 16) | (long)PositionInfo.SystemEvents selects the system events tab and
		/// event 3. An index above 32767 comes out negative after the cast to short.
		/// </summary>
		public void Select(long lPosition, int nLength)
		{
			PositionInfo pos =  (PositionInfo)((short) lPosition);
			short nIndex = (short)((int)((lPosition & (long) 4294901760) >> 16));
			
			// Only a system events position also selects an item. The other kinds just switch tab,
			// and a kind whose page is not currently shown is ignored.
			switch (pos)
			{
				case PositionInfo.SystemEvents:
					if ((_syseventsWindow != null) && (_tabControl.TabPages.Contains(_syseventsTab)))
					{
						_tabControl.SelectedTab = _syseventsTab;
						_syseventsWindow.SelectEvent(nIndex);
					}
					break;
				case PositionInfo.TaskGroups:
					if ((_taskGroupsTab != null) && (_tabControl.TabPages.Contains(_taskGroupsTab)))
					{
						_tabControl.SelectedTab = _taskGroupsTab;
					}
					break;
				case PositionInfo.VariableUsage:
					if ((_variableUsageWindow != null) && (_tabControl.TabPages.Contains(_variableUsageTab)))
					{
						_tabControl.SelectedTab = _variableUsageTab;
					}
					break;
				case PositionInfo.StackUsage:
					if ((_stackUsageTab != null) && (_tabControl.TabPages.Contains(_stackUsageTab)))
					{
						_tabControl.SelectedTab = _stackUsageTab;
					}
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Always reports no selection: position -1 and length 0.
		/// </summary>
		public void GetSelection(out long lPosition, out int nLength)
		{
			lPosition = -1;
			nLength = 0;
		}

		public int ComparePositions(long nPosition1, long nPosition2)
		{
			// no comparison supported
			return 0;
		}

		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}

			base.Dispose(disposing);
		}
		
		#region Online related members

		/// <summary>
		/// Every subscription made here is removed in OnHandleDestroyed, and a handler added here
		/// without a matching removal there stays registered with the global managers. If the
		/// object already belongs to an online application, monitoring starts at once for its
		/// parent guid.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// needed for detection of changes in the device configuration
			if (APEnvironment.DeviceMgrOrNull != null)
				APEnvironment.DeviceMgrOrNull.DeviceUpdated += OnDeviceUpdated;

			ITaskConfigObject tci = GetTaskConfigObject(false);
			if (Helper.IsOnline(tci))
			{
				StartMonitoring(tci.MetaObject.ParentObjectGuid);
			}

			APEnvironment.LanguageModelMgr.AfterCompile += new CompileEventHandler(OnAfterCompile);
			APEnvironment.LanguageModelMgr.AfterGenerateCode += new CompileEventHandler(OnAfterGenerateCode);

			// The failed code generation event exists only on the version 3 compile service
			// interface, so it is subscribed only when the service implements that interface.
			ILMCompileService3 compileService = APEnvironment.LMServiceProvider.CompileService as ILMCompileService3;
			if (compileService != null)
				compileService.AfterUnsuccessfullGenerateCode += OnAfterUnsuccessfullGenerateCode;
			APEnvironment.OnlineUIMgr.AfterLogin += new AfterLoginEventHandler(OnAfterLogin);
			APEnvironment.OnlineUIMgr.AfterLogout += new AfterLogoutEventHandler(OnAfterLogout);
			((IOnlineManager2)APEnvironment.OnlineMgr).BeforeApplicationDownload += OnBeforeApplicationDownload;
			((IOnlineManager2)APEnvironment.OnlineMgr).AfterApplicationDownload += OnAfterApplicationDownload;
		}

		protected override void OnHandleDestroyed(EventArgs e)
		{
			// Stops the monitor window directly without clearing _bMonitoring, then removes the
			// same handlers that OnLoad added.
			_monitorWindow.StopMonitoring();

			APEnvironment.LanguageModelMgr.AfterCompile -= new CompileEventHandler(OnAfterCompile);
			APEnvironment.LanguageModelMgr.AfterGenerateCode -= new CompileEventHandler(OnAfterGenerateCode);

			ILMCompileService3 compileService = APEnvironment.LMServiceProvider.CompileService as ILMCompileService3;
			if (compileService != null)
				compileService.AfterUnsuccessfullGenerateCode -= OnAfterUnsuccessfullGenerateCode;
			APEnvironment.OnlineUIMgr.AfterLogin -= new AfterLoginEventHandler(OnAfterLogin);
			APEnvironment.OnlineUIMgr.AfterLogout -= new AfterLogoutEventHandler(OnAfterLogout);

			((IOnlineManager2)APEnvironment.OnlineMgr).BeforeApplicationDownload -= OnBeforeApplicationDownload;
			((IOnlineManager2)APEnvironment.OnlineMgr).AfterApplicationDownload -= OnAfterApplicationDownload;

			if (APEnvironment.DeviceMgrOrNull != null)
				APEnvironment.DeviceMgrOrNull.DeviceUpdated -= OnDeviceUpdated;

			// Pages still in the tab control are disposed along with it as child controls.
			// Extension pages not shown are disposed here, and any exception while doing so is
			// ignored.
			foreach (var tabPage in _extensionTabs)
			{
				try
				{
					if (!_tabControl.TabPages.Contains(tabPage))
						tabPage.Dispose();
				}
				catch {}
			}

			base.OnHandleDestroyed(e);
		}

		private void OnAfterCompile(object sender, CompileEventArgs e)
		{
			_variableUsageWindow.OnAfterCompile(e);
		}

		/// <summary>
		/// The stack usage window is refreshed at once only when its tab is selected. Otherwise the
		/// arguments are kept for TabControlSelectedIndexChanged, and a later generation overwrites
		/// pending ones, so only the latest result is applied.
		/// </summary>
		private void OnAfterGenerateCode(object sender, CompileEventArgs e)
		{
			if (_tabControl.SelectedTab == _stackUsageTab)
			{
				try
				{
					_stackUsageWindow.DoAfterGenerateCode(e.ApplicationGuid);
				}
				finally
				{
					_argsAfterGenerateCode = null;
				}
			}
			else
			{
				_argsAfterGenerateCode = e;
			}
		}
		
		/// <summary>
		/// Applies the deferred stack usage refresh. The finally block clears the pending arguments
		/// even if the refresh throws, so it is attempted only once.
		/// </summary>
		private void TabControlSelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (_argsAfterGenerateCode != null && _tabControl.SelectedTab == _stackUsageTab)
				{
				try
				{
					_stackUsageWindow.DoAfterGenerateCode(_argsAfterGenerateCode.ApplicationGuid);
				}
				finally
				{
					_argsAfterGenerateCode = null;
				}
			}
		}
		
		/// <summary>
		/// Forwarded immediately, whatever tab is selected, and leaves any pending successful
		/// result untouched.
		/// </summary>
		private void OnAfterUnsuccessfullGenerateCode(object sender, CompileEventArgs e)
		{
			_stackUsageWindow.DoAfterUnsuccessfullGenerateCode(e.ApplicationGuid);
		}

		/// <summary>
		/// start monitoring (especially read cycle time infos) if this editor shows the task config of the guidApplication
		/// that we just logged in to
		/// </summary>
		private void OnAfterLogin(object sender, OnlineUIServicesEventArgs e)
		{
			if (e == null || e.OnlineApplicationGuid == Guid.Empty)
				return;

			// Any login with a non-empty application guid marks the editor online, even for a
			// different application. Monitoring and the task groups window react only when that
			// application is the parent of this task config, while extension visibility is
			// rechecked in every case.
			_bOnline = true;
			if (GetTaskConfigObject(false).MetaObject.ParentObjectGuid == e.OnlineApplicationGuid)
			{
				StartMonitoring(e.OnlineApplicationGuid);
				if (_bShowTaskGroupWindow)
					_taskGroupsWindow.DoAfterLogin();
			}

			ShowExtensions();
		}

		/// <summary>
		/// Stops monitoring if editor shows the task config of the application that we just logged out from
		/// </summary>
		private void OnAfterLogout(object sender, OnlineUIServicesEventArgs e)
		{
			if (e == null || e.OnlineApplicationGuid == Guid.Empty)
				return;
			
			// Mirrors OnAfterLogin: any logout clears the online flag, but monitoring stops only
			// when the logged-out application is this object's parent.
			_bOnline = false;
			if (GetTaskConfigObject(false).MetaObject.ParentObjectGuid == e.OnlineApplicationGuid)
			{
				StopMonitoring();
				if (_bShowTaskGroupWindow)
					_taskGroupsWindow.DoAfterLogout();
			}
			ShowExtensions();
		}

		/// <summary>
		/// for case like: logged in to CPU, download of hw-configuration is invoked immediately
		/// stop monitoring before download because connection will be lost (device is restarted)
		/// </summary>
		private void OnBeforeApplicationDownload(object sender, OnlineCancelEventArgs e)
		{
			ITaskConfigObject tcObject = GetTaskConfigObject(false);
			if (tcObject == null)
				return;
			// Acts only when the downloaded object is the parent of this task config and that
			// application is online.
			if (tcObject.MetaObject.ParentObjectGuid == e.ObjectGuid && Helper.IsOnline(tcObject))
				StopMonitoring();
		}

		private void OnAfterApplicationDownload(object sender, OnlineEventArgs e)
		{
			ITaskConfigObject tcObject = GetTaskConfigObject(false);
			if (tcObject == null)
				return;
			if (tcObject.MetaObject.ParentObjectGuid == e.GuidObject && Helper.IsOnline(tcObject))
			{
				// invoke restart of monitoring after download of hw-configurations
				// monitoring was stopped by the previous method OnBeforeApplicationDownload
				StartMonitoring(tcObject.MetaObject.ParentObjectGuid);
			}
		}


		///<summary>start monitoring</summary>
		public void StartMonitoring(Guid guidApplication)
		{
			// A second start while monitoring returns early, so StopMonitoring must run before
			// monitoring can restart, as the download handlers rely on.
			if (_bMonitoring)
				return;

			_bMonitoring = true;

			_monitorWindow.StartMonitoring(guidApplication);

			// StopMonitoring checks the same flag, so the system events window is stopped only if
			// the flag still holds when monitoring ends.
			if (_bShowSysEventWindow)
				_syseventsWindow.StartMonitoring(guidApplication);
		}

		internal void StopMonitoring()
		{
			if (!_bMonitoring)
				return;

			// set request stop, so the communication thread stops
			_monitorWindow.StopMonitoring();
			_monitorWindow.ShowTasks();

			if (_bShowSysEventWindow)
				_syseventsWindow.StopMonitoring();
			// _bMonitoring is cleared before MonitoringStopped is called, and the system events
			// window gets that call even when it was not taking part in monitoring.
			_bMonitoring = false;
			_syseventsWindow.MonitoringStopped();
		}

		/// <summary>
		/// checks if object belongs to the application that is currently online
		/// </summary>
		public bool IsOnline()
		{
			return Helper.IsOnline(GetTaskConfigObject(false));
		}
		#endregion

		#region InitializeComponent
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TaskConfigEditor));
			this._tabControl = new System.Windows.Forms.TabControl();
			this.SuspendLayout();
			// 
			// _tabControl
			// 
			resources.ApplyResources(this._tabControl, "_tabControl");
			this._tabControl.Name = "_tabControl";
			this._tabControl.SelectedIndex = 0;
			this._tabControl.SelectedIndexChanged += new System.EventHandler(this.TabControlSelectedIndexChanged);
			// 
			// TaskConfigEditor
			// 
			this.Controls.Add(this._tabControl);
			this.Name = "TaskConfigEditor";
			resources.ApplyResources(this, "$this");
			this.ResumeLayout(false);
		}

		#endregion

		private ITaskConfigObject TCObject
		{
			get
			{
				return (ITaskConfigObject)GetObjectToRead().Object;
			}
		}


		/// <summary>
		/// checks if the Device associated with this task-config has been changed
		/// </summary>
		private void OnDeviceUpdated(object sender, PELTELOR.ElreVia.DeviceObject.DeviceEventArgs e)
		{
			PELTELOR.ElreVia.Core.Objects.IMetaObject to = this.GetObjectToRead();
			if (to == null)
				return;

			// Walks up from the object's parent through meta object stubs of the primary project
			// until the updated device's guid is found or the chain reaches Guid.Empty. A missing
			// stub ends the walk without reloading. For example, a task config under an
			// application under device D reloads when D is updated, but not when a sibling device
			// is updated.
			Guid parentId = to.ParentObjectGuid;
			bool bFound = false;
			while (parentId != Guid.Empty)
			{
				if (parentId == e.ObjectGuid)
				{
					bFound = true;
					break;
				}
				PELTELOR.ElreVia.Core.Objects.IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, parentId);
				if (stub == null)
					return;
				parentId = stub.ParentObjectGuid;
			}
			if (bFound)
			{
				this.Reload();
			}
		}
		#region printing
		/// <summary>
		/// Ignores the position and length and always prints the whole summary.
		/// </summary>
		public PELTELOR.ElreVia.Core.Printing.IPrintPainter CreatePrintPainter(long nPosition, int nLength)
		{
			return new TaskPrintPainter(this);
		}

		/// <summary>
		/// Builds one localized line per limit, in a fixed order. A minimum cycle time of 0 and
		/// maximum values equal to int.MaxValue count as unset and are skipped, as is an empty
		/// system tick. For example, interval support with CycleTimeMin 0 and CycleTimeMax 1000
		/// yields the cyclic task line and a max cycle time line, but no min cycle time line.
		/// Watchdog lines need interface version 7 and the multicore line needs version 10.
		/// </summary>
		public static LList<string> CollectTargetTaskInfoStrings(ITargetTaskInfo4 tti)
		{
			LList<string> strings = new LList<string>();
			var msg = string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Resources), "MaxNumOfTasks"), tti.MaxNumOfTasks);
			strings.Add(msg);

			if (tti.SupportInterval)
			{
				msg = string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Resources), "MaxNumOfCyclicTasks"), tti.MaxIntervalTasks);
				strings.Add(msg);
				var time = tti.CycleTimeMin;
				if (time != 0)
				{
					msg = string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Resources), "MinCycleTime"), time);
					strings.Add(msg);
				}
				time = tti.CycleTimeMax;
				if (time != int.MaxValue)
				{
					msg = string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Resources), "MaxCycleTime"), time);
					strings.Add(msg);
				}
			}

			if (tti.SupportFreewheeling)
			{
				msg = string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Resources), "MaxNumOfFreewheelingTasks"), tti.MaxFreeTasks);
				strings.Add(msg);
			}
			if (tti.SupportEvent)
			{
				msg = string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Resources), "MaxNumOfEventTasks"), tti.MaxEventTasks);
				strings.Add(msg);
			}
			if (tti.SupportExternal)
			{
				msg = string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Resources), "MaxNumOfExternalEventTasks"), tti.MaxExternalEvents);
				strings.Add(msg);
			}
			if (tti.SupportStatus)
			{
				msg = string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Resources), "MaxNumOfStatusTasks"), tti.MaxStatusTasks);
				strings.Add(msg);
			}
			if (tti.SystemTick != string.Empty)
			{
				msg = string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Resources), "SystemTick"), tti.SystemTick);
				strings.Add(msg);
			}
			if (tti.SupportExtendedWatchdog)
			{
				ITargetTaskInfo7 tti7 = tti as ITargetTaskInfo7;
				if (tti7 != null)
				{
					var time = tti7.WatchDogTimeMax;
					if (time != int.MaxValue)
					{
						msg = string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Resources), "MaxWatchDogTime"), time);
						strings.Add(msg);
					}
	      
					var sensitivity = tti7.MaxWatchDogSensitivity;
					if (sensitivity != int.MaxValue)
					{
						msg = string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Resources), "MaxWatchDogSensitivity"), sensitivity);
						strings.Add(msg);
					}
				}
			}

			var ttiVersion10 = tti as ITargetTaskInfo10;
			if (ttiVersion10 != null)
			{
				msg = string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Resources), "MultiCore"), ttiVersion10.MultiCore ? "TRUE" : "FALSE");
				strings.Add(msg);
			}
		
			return strings;
		}

		/// <summary>
		/// Collects all lines once at construction. PrintPage then hands them out page by page and
		/// keeps _iCurrentLine between calls, so each page continues where the last one stopped.
		/// </summary>
		class TaskPrintPainter : IPrintPainter
		{
			private TaskConfigEditor _taskConfigEd = null;

			private int _iCurrentLine = 0;
			private ArrayList _alLines = new ArrayList();

			public TaskPrintPainter(TaskConfigEditor taskConfigEd)
			{
				_taskConfigEd = taskConfigEd;
				_alLines = Dump();
			}

			#region IPrintPainter Member

			/// <summary>
			/// Measures each line wrapped to the page width and stops before a line that would
			/// cross the bottom, returning true to request another page; it returns false once
			/// every line is drawn. For example, with 30-pixel lines on a 100-pixel page, three
			/// lines fit with y reaching top plus 90, and the fourth returns true.
			/// </summary>
			public bool PrintPage(Graphics g, Rectangle pageRect, out int nConsumedHeight)
			{
				nConsumedHeight = 0;

				Font currentFont = _taskConfigEd.Font;
				Brush brush = new SolidBrush(Color.Black);

				// Print each line.
				int y = pageRect.Top;

				while(_iCurrentLine < _alLines.Count)
				{
					string line = _alLines[_iCurrentLine] as string;
					
					Rectangle pageRect2 = new Rectangle(pageRect.X, y, pageRect.Width, pageRect.Height - nConsumedHeight);
					
					int nHeight = g.MeasureString(line, currentFont, pageRect.Width).ToSize().Height;
					if (y+nHeight > pageRect.Bottom)
						return true;

					g.DrawString(line, currentFont, brush, pageRect2);

					_iCurrentLine++;
					
					y += nHeight;
					nConsumedHeight += nHeight;
				}

				return false;
			}

			/// <summary>
			/// Lists the task limits like CollectTargetTaskInfoStrings but without the cycle time,
			/// system tick, watchdog and multicore lines. When the object supports version 4, it
			/// adds a list of system events numbered from 1, each marked active or prefixed with
			/// the localized negation.
			/// </summary>
			private ArrayList Dump()
			{
				ITaskConfigObject2 tci = _taskConfigEd.GetTaskConfigObject(false) as ITaskConfigObject2;
				ITargetTaskInfo tti = tci.GetITargetTaskInfo();
				ArrayList tmp = new ArrayList();
				tmp.Add(string.Format(Helper.I18N("MaxNumOfTasks"), tti.MaxNumOfTasks));
				if (tti.SupportInterval)
				{
					tmp.Add(string.Format(Helper.I18N("MaxNumOfCyclicTasks"), tti.MaxIntervalTasks));
				}
				if (tti.SupportFreewheeling)
				{
					tmp.Add(string.Format(Helper.I18N("MaxNumOfFreewheelingTasks"), tti.MaxFreeTasks));
				}
				if (tti.SupportEvent)
				{
					tmp.Add(string.Format(Helper.I18N("MaxNumOfEventTasks"), tti.MaxEventTasks));
				}
				if (tti.SupportExternal)
				{
					tmp.Add(string.Format(Helper.I18N("MaxNumOfExternalEventTasks"), tti.MaxExternalEvents));
				}
				if (tti.SupportStatus)
				{
					tmp.Add(string.Format(Helper.I18N("MaxNumOfStatusTasks"), tti.MaxStatusTasks));
				}
		
				ITaskConfigObject4 tc4 = _taskConfigEd.GetTaskConfigObject(false) as ITaskConfigObject4;
				if (tc4 != null)
				{
					tmp.Add("\r\n\r\n");
					// System events
					tmp.Add(Helper.I18N("SystemEvents") + ":\r\n");
					List<ISysEvent> sel = tc4.SystemEventList;
					
					for (int i=0; i<sel.Count; i++)
					{
						ISysEvent se = sel[i];
						string active = Helper.I18N("lActive");
						if (!se.Active)
							active = active.Insert(0, Helper.I18N("not") + " ");

						string num = (i+1).ToString() + ". ";
						tmp.Add(num + se.Eventname + " (" + se.Description + "), " + active + ": " + se.FunctionToCallName + "\r\n");
					}
				}
				return tmp;
			}
			#endregion
		}
		#endregion

		#region IHasAssociatedOnlineHelpTopic Members

		/// <summary>
		/// Help is resolved only through GetOnlineHelpUrl.
		/// </summary>
		public string GetOnlineHelpKeyword()
		{
			return null;
		}

		/// <summary>
		/// Picks the help topic from the selected tab; the root, stack usage and extension pages
		/// all fall back to the task properties topic.
		/// </summary>
		public string GetOnlineHelpUrl()
		{			
			if (_tabControl.SelectedTab.Equals(_taskGroupsTab))
			{
				// task group
				return "elrevia.chm::/_fenvavel_obj_task_config_task_groups.htm";
			}
			else if (_tabControl.SelectedTab.Equals(_syseventsTab))
			{
				// sys events
				return "elrevia.chm::/_fenvavel_obj_task_config_sys_event.htm";
			}
			else if (_tabControl.SelectedTab.Equals(_monitorTab))
			{
				// monitor
				return "elrevia.chm::/_fenvavel_obj_task_config_monitor.htm";
			}
			else if (_tabControl.SelectedTab.Equals(_variableUsageTab))
			{
				// variable usage
				return "elrevia.chm::/_fenvavel_obj_task_config_variable_usage.htm";
			}
			// task
			return "elrevia.chm::/_fenvavel_obj_task_config_properties.htm";
		}
		#endregion

		/// <summary>
		/// False when no online application exists for the application guid derived from the read
		/// object.
		/// </summary>
		internal bool IsLoggedIn()
		{
			IOnlineApplication onApp = APEnvironment.OnlineMgr.GetApplication(ApplicationGuid);
			if (onApp == null)
				return false;
			else
				return onApp.IsLoggedIn;
		}

		internal StackUsageWindow StackUsageWindow { get { return _stackUsageWindow; } }
		internal VariableUsageWindow VariableUsageWindow { get { return _variableUsageWindow; } }
	}

}
