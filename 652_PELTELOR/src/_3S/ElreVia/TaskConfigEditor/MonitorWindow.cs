/*
 * Shows each task of a task configuration as one row in a details list view, with sub-items that
 * hold live monitoring values. SetEditor binds the control to an editor and fills the rows. Refill
 * clears the rows and calls AddTask once per task. AddTask stores a list of TaskVariable entries
 * in each row's Tag, in the same order as that row's sub-items, and StartMonitoring,
 * StopMonitoring, the context menu and Reset all read that list back. Object-manager events,
 * subscribed in OnLoad and removed when the handle is destroyed, rebuild the rows when the
 * configuration's sub-objects change, but only while not monitoring.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.ControlsContrib.Menus;
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.TaskConfigEditor
{
	public class MonitorWindow: UserControl
	{
		/// <summary>
		/// Variable names handed to each TaskVariable together with the task name; they are used as
		/// given.
		/// </summary>
		private static readonly string VAR_LASTCYCLETIME = "dwLastCycleTime";
		private static readonly string VAR_AVERAGECYCLETIME = "dwAverageCycleTime";
		private static readonly string VAR_MAXCYCLETIME = "dwMaxCycleTime";
		private static readonly string VAR_MINCYCLETIME = "dwMinCycleTime";
		private static readonly string VAR_JITTER = "diJitter";
		private static readonly string VAR_JITTERMIN = "diJitterMin";
		private static readonly string VAR_JITTERMAX = "diJitterMax";
		private static readonly string VAR_CYCLECOUNT = "dwCycleCount";
		private static readonly string VAR_TASKSTATUS = "wTaskStatus";
		private static readonly string VAR_IECCYCLECOUNT = "dwIECCycleCount";
		private static readonly string VAR_CURRENTCORE = "nCoreCurrent";
		/// <summary>
		/// Icons are loaded once per type. The constructor adds them to the image list in this
		/// order, and AddTask's ImageIndex values depend on it: 0 cyclic, 1 free, 2 internal event,
		/// 3 external event, 4 status.
		/// </summary>
		private static Icon _iconCyclic = APEnvironment.Engine.ResourceManager.GetIcon(typeof(MonitorWindow), "_3S.ElreVia.TaskConfigEditor.Resources.TaskPeriodic.ico");
		private static Icon _iconFree = APEnvironment.Engine.ResourceManager.GetIcon(typeof(MonitorWindow), "_3S.ElreVia.TaskConfigEditor.Resources.TaskFree.ico");
		private static Icon _iconEventInternal = APEnvironment.Engine.ResourceManager.GetIcon(typeof(MonitorWindow), "_3S.ElreVia.TaskConfigEditor.Resources.TaskEventInternal.ico");
		private static Icon _iconEventExternal = APEnvironment.Engine.ResourceManager.GetIcon(typeof(MonitorWindow), "_3S.ElreVia.TaskConfigEditor.Resources.TaskEventExternal.ico");
		private static Icon _iconEventStatus = APEnvironment.Engine.ResourceManager.GetIcon(typeof(MonitorWindow), "_3S.ElreVia.TaskConfigEditor.Resources.TaskEventStatus.ico");
		/// <summary>
		/// Shared by all instances; it turns a cyclic interval that is not a plain integer into a
		/// duration.
		/// </summary>
		private static IConverterFromIEC s_converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();

		private TaskConfigEditor _editor = null;
		private ColumnHeader chTaskName;
		private ColumnHeader chTaskStatus;
		private ColumnHeader chIECCycleCount;
		private ColumnHeader chCycleCount;
		private ColumnHeader chConfiguredCyclePeriod;
		private ColumnHeader chLastCycleTime;
		private ColumnHeader chAverageCycleTime;
		private ColumnHeader chMaxCycleTime;
		private ColumnHeader chMinCycleTime;
		private ColumnHeader chJitter;
		private ColumnHeader chJitterMin;
		private ColumnHeader chJitterMax;
		private ColumnHeader chCore;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.ImageList _imageList;
		private System.Windows.Forms.ListView _listView;

		/// <summary>
		/// Position of the status entry in every row's Tag list. Each AddTask call overwrites it,
		/// and since every row is built the same way, one value serves all rows. It is -1 until a
		/// row exists, and Reset skips this position.
		/// </summary>
		private int _iIndexStatus = -1;
		/// <summary>
		/// Position of the configured-period entry in each Tag list. Its sub-item index is one
		/// higher because sub-item 0 holds the task name.
		/// </summary>
		private int _iIndexCycleTimePeriod = -1;

		public MonitorWindow()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			
			// The images must be added in this order because AddTask picks an icon by its position
			// in the image list.
			_listView.MouseUp += new MouseEventHandler(OnListViewMouseUp);
			_imageList.Images.Add(_iconCyclic);
			_imageList.Images.Add(_iconFree);
			_imageList.Images.Add(_iconEventInternal);
			_imageList.Images.Add(_iconEventExternal);
			_imageList.Images.Add(_iconEventStatus);
		}
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Event handling

		/// <summary>
		/// Subscriptions made here are removed in OnHandleDestroyed. Each handler dereferences
		/// _editor, so SetEditor has to run before any object event arrives.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);
			((IObjectManager)APEnvironment.ObjectMgr).ObjectAdded += new ObjectEventHandler(OnObjectAdded);
			((IObjectManager)APEnvironment.ObjectMgr).ObjectRemoved += new ObjectRemovedEventHandler(OnObjectRemoved);
			((IObjectManager)APEnvironment.ObjectMgr).ObjectRenamed += new ObjectRenamedEventHandler(OnObjectRenamed);
			((IObjectManager)APEnvironment.ObjectMgr).ObjectModified += new ObjectModifiedEventHandler(OnObjectModified);
		}

		protected override void OnHandleDestroyed(EventArgs e)
		{
			((IObjectManager)APEnvironment.ObjectMgr).ObjectAdded -= new ObjectEventHandler(OnObjectAdded);
			((IObjectManager)APEnvironment.ObjectMgr).ObjectRemoved -= new ObjectRemovedEventHandler(OnObjectRemoved);
			((IObjectManager)APEnvironment.ObjectMgr).ObjectRenamed -= new ObjectRenamedEventHandler(OnObjectRenamed);
			((IObjectManager)APEnvironment.ObjectMgr).ObjectModified -= new ObjectModifiedEventHandler(OnObjectModified);

			base.OnHandleDestroyed (e);
		}
		#endregion
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MonitorWindow));
			this._listView = new System.Windows.Forms.ListView();
			this.chTaskName = new System.Windows.Forms.ColumnHeader();
			this.chTaskStatus = new System.Windows.Forms.ColumnHeader();
			this.chIECCycleCount = new System.Windows.Forms.ColumnHeader();
			this.chCycleCount = new System.Windows.Forms.ColumnHeader();
			this.chConfiguredCyclePeriod = new System.Windows.Forms.ColumnHeader();
			this.chLastCycleTime = new System.Windows.Forms.ColumnHeader();
			this.chAverageCycleTime = new System.Windows.Forms.ColumnHeader();
			this.chMaxCycleTime = new System.Windows.Forms.ColumnHeader();
			this.chMinCycleTime = new System.Windows.Forms.ColumnHeader();
			this.chJitter = new System.Windows.Forms.ColumnHeader();
			this.chJitterMin = new System.Windows.Forms.ColumnHeader();
			this.chJitterMax = new System.Windows.Forms.ColumnHeader();
			this.chCore = new System.Windows.Forms.ColumnHeader();
			this._imageList = new System.Windows.Forms.ImageList(this.components);
			this.SuspendLayout();
			// 
			// _listView
			// 
			this._listView.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this._listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chTaskName,
            this.chTaskStatus,
            this.chIECCycleCount,
            this.chCycleCount,
            this.chConfiguredCyclePeriod,
            this.chLastCycleTime,
            this.chAverageCycleTime,
            this.chMaxCycleTime,
            this.chMinCycleTime,
            this.chJitter,
            this.chJitterMin,
            this.chJitterMax,
            this.chCore});
			resources.ApplyResources(this._listView, "_listView");
			this._listView.FullRowSelect = true;
			this._listView.GridLines = true;
			this._listView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this._listView.HideSelection = false;
			this._listView.Name = "_listView";
			this._listView.SmallImageList = this._imageList;
			this._listView.UseCompatibleStateImageBehavior = false;
			this._listView.View = System.Windows.Forms.View.Details;
			// 
			// chTaskName
			// 
			resources.ApplyResources(this.chTaskName, "chTaskName");
			// 
			// chTaskStatus
			// 
			resources.ApplyResources(this.chTaskStatus, "chTaskStatus");
			// 
			// chIECCycleCount
			// 
			resources.ApplyResources(this.chIECCycleCount, "chIECCycleCount");
			// 
			// chCycleCount
			// 
			resources.ApplyResources(this.chCycleCount, "chCycleCount");
			// 
			// chConfiguredCyclePeriod
			// 
			this.chConfiguredCyclePeriod.Tag = "";
			resources.ApplyResources(this.chConfiguredCyclePeriod, "chConfiguredCyclePeriod");
			// 
			// chLastCycleTime
			// 
			resources.ApplyResources(this.chLastCycleTime, "chLastCycleTime");
			// 
			// chAverageCycleTime
			// 
			resources.ApplyResources(this.chAverageCycleTime, "chAverageCycleTime");
			// 
			// chMaxCycleTime
			// 
			resources.ApplyResources(this.chMaxCycleTime, "chMaxCycleTime");
			// 
			// chMinCycleTime
			// 
			resources.ApplyResources(this.chMinCycleTime, "chMinCycleTime");
			// 
			// chJitter
			// 
			resources.ApplyResources(this.chJitter, "chJitter");
			// 
			// chJitterMin
			// 
			resources.ApplyResources(this.chJitterMin, "chJitterMin");
			// 
			// chJitterMax
			// 
			resources.ApplyResources(this.chJitterMax, "chJitterMax");
			// 
			// chCore
			// 
			resources.ApplyResources(this.chCore, "chCore");
			// 
			// _imageList
			// 
			this._imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
			resources.ApplyResources(this._imageList, "_imageList");
			this._imageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// MonitorWindow
			// 
			this.Controls.Add(this._listView);
			this.Name = "MonitorWindow";
			resources.ApplyResources(this, "$this");
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Drops the core column when the target is not multi-core. AddTask adds the core sub-item
		/// only for multi-core targets, so columns and sub-items stay aligned.
		/// </summary>
		public void SetEditor(TaskConfigEditor editor)
		{
			_editor = editor;
			if(!_editor.TargetTaskInfo.MultiCore && _listView.Columns.Contains(this.chCore))
			{
				_listView.Columns.Remove(this.chCore);
			}
			ShowTasks();
		}

		public void ShowTasks()
		{
			try
			{
				// EndUpdate is in the finally block so redrawing resumes even if Refill throws.
				_listView.BeginUpdate();
				Refill();
			}
			finally
			{
				_listView.EndUpdate();
			}
		}

		public void Refill()
		{			
			// The list is cleared first, so if there is no editor or no task configuration, the
			// view ends up empty.
			_listView.Items.Clear();
			if (_editor == null)
				return;
			ITaskConfigObject tco = _editor.GetTaskConfigObject(false);
			if (tco == null)
				return;
			ITaskObject[] tasks = tco.Tasks;

			for (int i = 0; i < tasks.Length; i++)
				AddTask(tasks[i], tco, i);
		}
		
		/// <summary>
		/// Builds the text provider for the configured-period column. Non-cyclic tasks, and cyclic
		/// tasks with an empty interval, get the not-applicable provider. Interval "250" with unit
		/// "µs" gives 250 and true. Interval "10" with any other unit gives 10000 and false. Text
		/// that is not an integer goes through the converter and is then multiplied by 1000 with
		/// false.
		/// </summary>
		private IStringRepresentationProvider GetConfiguredCycleTimePeriod(ITaskObject task)
		{
			IStringRepresentationProvider ret = NotApplicableStringRepresentationProvider.Instance;
			if (KindOfTask.Cyclic == task.KindOf)
			{
				long iValue;
				if (long.TryParse(task.Interval, out iValue))
				{
					if ("µs".Equals(task.IntervalUnit))
						ret = new CycleTimeStringRepresentationProvider(iValue, true);
					else
						ret = new CycleTimeStringRepresentationProvider(iValue * 1000, false);
				}
                else if (!String.IsNullOrEmpty(task.Interval))
                {
                    iValue = s_converter.GetDuration(task.Interval);
                    ret = new CycleTimeStringRepresentationProvider(iValue * 1000, false);
                }
			}
			return ret;
		}


		/// <summary>
		/// The row text is always the task's own name, set before strTaskName is reassigned. For a
		/// parent-synchron task, the variables are read under the parent task's name, and the icon
		/// follows the parent's kind.
		/// </summary>
		private void AddTask(ITaskObject task, ITaskConfigObject tco, int iTaskIndex)
		{
			string strTaskName = task.Name;
			System.Collections.ArrayList subItemList = new System.Collections.ArrayList();
			ListViewItem lli = new ListViewItem(strTaskName);
			KindOfTask kot = task.KindOf;
			if (task.KindOf == KindOfTask.ParentSynchron)
			{
				// monitoring is based on its parent task, so we should display its actual information instead
				strTaskName = ((ITaskObject4)task).ParentSynchronTask;
				ITaskConfigObject6 tco6 = tco as ITaskConfigObject6;
				if( tco6 != null && tco6.ParentTasks.Count > 0 )
				{
					foreach( Guid tokenTask in tco6.ParentTasks )
					{
						// Parent tasks are matched by the name of their object stub. The loop does
						// not stop at a match, so the last matching parent decides the kind. If
						// none matches, kot stays ParentSynchron, no case below applies, and the
						// row keeps the default image index.
						if( APEnvironment.ObjectMgr.GetMetaObjectStub( tco6.MetaObject.ProjectHandle, tokenTask ).Name == ((ITaskObject4)task).ParentSynchronTask )
						{
							ITaskObject objTask = APEnvironment.ObjectMgr.GetObjectToRead( tco6.MetaObject.ProjectHandle, tokenTask ).Object as ITaskObject;
							kot = objTask.KindOf;
						}
					}					
				}
			}
			switch (kot)
			{
				case KindOfTask.Cyclic:
					lli.ImageIndex = 0;
					break;
				case KindOfTask.Freewheeling:
					lli.ImageIndex = 1;
					break;
				case KindOfTask.Event:
					lli.ImageIndex = 2;
					break;
				case KindOfTask.ExternalEvent:
					lli.ImageIndex = 3;
					break;
				case KindOfTask.Status:
					lli.ImageIndex = 4;
					break;
			}

			// Each sub-item is added empty first, and the entry then receives that sub-item as its
			// target. The order of these blocks must match the column order set up in
			// InitializeComponent.
			lli.SubItems.Add("");
			TaskVariable tv = new TaskVariable(VAR_TASKSTATUS, VarType.VT_STATE, strTaskName, lli.SubItems[lli.SubItems.Count - 1], false);
			// ArrayList.Add returns the new position: the status entry lands at 0, and the
			// configured period lands at 3.
			_iIndexStatus = subItemList.Add(tv);

			lli.SubItems.Add("");
			tv = new TaskVariable(VAR_IECCYCLECOUNT, VarType.VT_DWORD, strTaskName, lli.SubItems[lli.SubItems.Count - 1], false);
			subItemList.Add(tv);

			lli.SubItems.Add("");
			tv = new TaskVariable(VAR_CYCLECOUNT, VarType.VT_DWORD, strTaskName, lli.SubItems[lli.SubItems.Count - 1], false);
			subItemList.Add(tv);
			
			lli.SubItems.Add("");
			IStringRepresentationProvider cycleTimeStrProv = GetConfiguredCycleTimePeriod(task);
			// TaskConstant is stored in the same list as the variables, so the loops that walk a
			// row's entries also reach it.
			tv = new TaskConstant(lli.SubItems[lli.SubItems.Count - 1], cycleTimeStrProv);
            _iIndexCycleTimePeriod = subItemList.Add(tv);			

            lli.SubItems.Add("");
			tv = new TaskVariable(VAR_LASTCYCLETIME, VarType.VT_DWORD, strTaskName, lli.SubItems[lli.SubItems.Count - 1],false); 
			subItemList.Add(tv);

			lli.SubItems.Add("");
			tv = new TaskVariable(VAR_AVERAGECYCLETIME, VarType.VT_DWORD, strTaskName, lli.SubItems[lli.SubItems.Count - 1],false);
			subItemList.Add(tv);

			lli.SubItems.Add("");
			tv = new TaskVariable(VAR_MAXCYCLETIME, VarType.VT_DWORD, strTaskName, lli.SubItems[lli.SubItems.Count - 1],false);
			subItemList.Add(tv);

			lli.SubItems.Add("");
			tv = new TaskVariable(VAR_MINCYCLETIME, VarType.VT_DWORD, strTaskName, lli.SubItems[lli.SubItems.Count - 1],false);
			subItemList.Add(tv);

			lli.SubItems.Add("");
			// Only the three signed jitter entries pass true as the last argument.
			tv = new TaskVariable(VAR_JITTER, VarType.VT_DINT, strTaskName, lli.SubItems[lli.SubItems.Count - 1],true);
			subItemList.Add(tv);

			lli.SubItems.Add("");
			tv = new TaskVariable(VAR_JITTERMIN, VarType.VT_DINT, strTaskName, lli.SubItems[lli.SubItems.Count - 1], true);
			subItemList.Add(tv);
			 
			lli.SubItems.Add("");
			tv = new TaskVariable(VAR_JITTERMAX, VarType.VT_DINT, strTaskName, lli.SubItems[lli.SubItems.Count - 1], true);
			subItemList.Add(tv);

			// Matches the core column, which SetEditor removes for targets that are not
			// multi-core.
			if (_editor.TargetTaskInfo.MultiCore)
			{
				lli.SubItems.Add("");
				tv = new TaskVariable(VAR_CURRENTCORE, VarType.VT_INT, strTaskName, lli.SubItems[lli.SubItems.Count - 1], false);
				subItemList.Add(tv);
			}

			// The Tag list is the only link between a row and its entries; later methods cast Tag
			// back to ArrayList.
			lli.Tag = subItemList;
			_listView.Items.Add(lli);
		}
		
		/// <summary>
		/// Starts monitoring every entry of every row for the given application, including each
		/// row's TaskConstant.
		/// </summary>
		internal void StartMonitoring(Guid guidApplication)
		{
			foreach (ListViewItem lvi in _listView.Items)
			{
				foreach (TaskVariable tv in (System.Collections.ArrayList)lvi.Tag)
				{
					tv.StartMonitoring(guidApplication);
				}
			}
		}

		/// <summary>
		/// Stops every entry that StartMonitoring started, walking the same row lists.
		/// </summary>
		internal void StopMonitoring()
		{
			foreach (ListViewItem lvi in _listView.Items)
			{
				foreach (TaskVariable tv in (System.Collections.ArrayList)lvi.Tag)
				{
					tv.StopMonitoring();
				}
			}
		}

		#region Cycle time period
		/// <summary>
		/// Returns null when no row was clicked, when Tag is not a list, or when the entry is not a
		/// TaskConstant with a cycle-time provider. Non-cyclic tasks carry the not-applicable
		/// provider and so also get null.
		/// </summary>
		private CycleTimeStringRepresentationProvider GetCycleTimeStringRepresentationProvider(ListViewItem clickedListViewItem)
		{
			CycleTimeStringRepresentationProvider ctp = null;
			if (null == clickedListViewItem)
				return ctp;
			ArrayList al = clickedListViewItem.Tag as ArrayList;
			if( null != al && _iIndexCycleTimePeriod < al.Count )
			{

			TaskConstant tc = al[_iIndexCycleTimePeriod] as TaskConstant;
			if(null != tc)
				ctp = tc.StringRepresentationProvider as CycleTimeStringRepresentationProvider;

			}
			
			return ctp;
		}

		/// <summary>
		/// The label names the unit the value would switch to: a period shown in µs offers "ms",
		/// and one shown in ms offers "µs".
		/// </summary>
		private void AddToogleChangeCycleTimePeriodResolutionMenuItem(PopupMenu pm, ListViewItem clickedListViewItem)
		{
            CycleTimeStringRepresentationProvider cycleTimePeriodProvider = GetCycleTimeStringRepresentationProvider(clickedListViewItem);
            if (null != cycleTimePeriodProvider)
			{
				string strDisplayAs = cycleTimePeriodProvider.DisplayMikroseconds ? "ms" : "µs";
				MenuCommand mc = new MenuCommand(string.Format(Resources.DisplayCyclePeriodAs, strDisplayAs));
				mc.Enabled = true;
				mc.Tag = EMenuAction.ChangeCycleTimePeriodResolution;
				pm.MenuCommands.Add(mc);
			}
		}

		private void ChangeCycleTimePeriodResolution(ListViewItem clickedListViewItem)
		{
			CycleTimeStringRepresentationProvider ctp = GetCycleTimeStringRepresentationProvider(clickedListViewItem);
            if (null != ctp)
			{
				ctp.Toggle();
				// Example: the period entry is at list position 3, so its text is in sub-item 4,
				// the configured-period column.
				int iIndexActualCycleTimeInListView = _iIndexCycleTimePeriod + 1;
				if (0 <= iIndexActualCycleTimeInListView && iIndexActualCycleTimeInListView < clickedListViewItem.SubItems.Count)
					clickedListViewItem.SubItems[iIndexActualCycleTimeInListView].Text = ctp.StringRepresentation;
			}
		}
		#endregion

		/// <summary>
		/// Looks up the online application by the task configuration's parent object. For each
		/// selected row, it sets the prepared value of every entry's online reference to 0,
		/// skipping the status entry and any entry without a reference. All values are then sent in
		/// one WriteVariables call.
		/// </summary>
		private void Reset(System.Windows.Forms.ListView.SelectedIndexCollection itemsSelected)
		{
			ITaskConfigObject tco = _editor.GetTaskConfigObject(false);
			IOnlineApplication oApp = APEnvironment.OnlineMgr.GetApplication(tco.MetaObject.ParentObjectGuid);
			if (null == oApp)
				return;
			ArrayList varList = new ArrayList();
			foreach (int iIndex in itemsSelected)
			{
				ArrayList alItems = (ArrayList)_listView.Items[iIndex].Tag;
				for (int i = 0; i < alItems.Count; i++)
				{
					//status can't be changed
					if (i == _iIndexStatus)
						continue;
					TaskVariable tVar = alItems[i] as TaskVariable;
					if (null == tVar)
						continue;
					IOnlineVarRef oVarRef = tVar.OnlVarRef;
					if (null == oVarRef)
						continue;
					oVarRef.PreparedValue = 0;
					varList.Add(oVarRef);
				}
			}
			IOnlineVarRef[] varArray = new IOnlineVarRef[varList.Count];
			varList.CopyTo(varArray);
			oApp.WriteVariables(varArray);
		}

		/// <summary>
		/// Keeps a second MouseUp from being handled while one is in progress; the finally block
		/// clears the flag.
		/// </summary>
		private bool _bInMouseUp = false;
		private void OnListViewMouseUp(object sender, MouseEventArgs e)
		{
			if (_bInMouseUp) return;
			try
			{
				_bInMouseUp = true;
				// The menu appears only while monitoring, for a button other than the left one,
				// and only when some row is selected.
				if (!_editor.Monitoring)
					return;
				if (e.Button == MouseButtons.Left)
					return;

				System.Windows.Forms.ListView.SelectedIndexCollection itemsSelected = _listView.SelectedIndices;
				if (0 == itemsSelected.Count)
					return;

				PopupMenu pm = new PopupMenu();
				MenuCommand mc = new MenuCommand(Resources.TextReset);
				mc.Enabled = true;
				mc.Tag = EMenuAction.Reset;
				pm.MenuCommands.Add(mc);

				// Reset acts on all selected rows, but the resolution toggle acts only on the row
				// under the cursor, which need not be selected.
				ListViewItem lviClicked = _listView.GetItemAt(e.X, e.Y);
				AddToogleChangeCycleTimePeriodResolutionMenuItem(pm, lviClicked);

				MenuCommand command = pm.TrackPopup(PointToScreen(new Point(e.X, e.Y)));
				if (command != null && command.Tag is EMenuAction)
				{
					switch ((EMenuAction)command.Tag)
					{
						case EMenuAction.Reset:
							Reset(itemsSelected);
							break;
						case EMenuAction.ChangeCycleTimePeriodResolution:
							ChangeCycleTimePeriodResolution(lviClicked);
							break;
						default:
							break;
					}

				}
			}
			catch (Exception)
			{
			}
			finally
			{
				_bInMouseUp = false;
			}			
		}

		#region Event Handlers for Object Manager 

		/// <summary>
		/// Rebuilds the rows when the added object is a direct sub-object of this task
		/// configuration in the same project.
		/// </summary>
		private void OnObjectAdded(object sender, ObjectEventArgs e)
		{
			ITaskConfigObject tco = _editor.GetTaskConfigObject(false);
			if (null == tco)
				return;
			if (e.ProjectHandle != tco.MetaObject.ProjectHandle)
				return;
			foreach (Guid g in tco.MetaObject.SubObjectGuids)
			{
				if (e.ObjectGuid == g)
				{
					TasksChanged();
					return;
				}
			}
		}

		/// <summary>
		/// Matches on the removed object's parent and project rather than on the configuration's
		/// sub-object list.
		/// </summary>
		private void OnObjectRemoved(object sender, ObjectRemovedEventArgs e)
		{
			ITaskConfigObject tco = _editor.GetTaskConfigObject(false);
			if (null == tco)
				return;
			if ((e.MetaObject.ProjectHandle == tco.MetaObject.ProjectHandle) && (e.MetaObject.ParentObjectGuid == tco.MetaObject.ObjectGuid))
				TasksChanged();
		}
		
		/// <summary>
		/// Same test as OnObjectAdded, applied to the renamed object.
		/// </summary>
		private void OnObjectRenamed(object sender, ObjectRenamedEventArgs e)
		{
			ITaskConfigObject tco = _editor.GetTaskConfigObject(false);
			if (null == tco)
				return;
			if (e.ProjectHandle != tco.MetaObject.ProjectHandle)
				return;
			foreach (Guid g in tco.MetaObject.SubObjectGuids)
			{
				if (e.ObjectGuid == g)
				{
					TasksChanged();
					return;
				}
			}
		}

		/// <summary>
		/// Same test as OnObjectAdded, applied to the modified object.
		/// </summary>
		private void OnObjectModified(object sender, ObjectModifiedEventArgs e)
		{
			ITaskConfigObject tco = _editor.GetTaskConfigObject(false);
			if (null == tco)
				return;
			if (e.ProjectHandle != tco.MetaObject.ProjectHandle)
				return;
			foreach (Guid g in tco.MetaObject.SubObjectGuids)
			{
				if (e.ObjectGuid == g)
				{
					TasksChanged();
					return;
				}
			}
		}

		#endregion


		/// <summary>
		/// The rows are left alone while monitoring, so their monitored entries are not discarded.
		/// Any change made during that time shows only after ShowTasks runs again.
		/// </summary>
		private void TasksChanged()
		{
			if (_editor.Monitoring)
				return;
			ShowTasks();
		}

	}
}
