/*
 * Shows live profiling results for one task in a tree table and lets the user start, stop or reset
 * the profiler and open the selected element in its editor. ShowTask builds a ProfilingWatchModel
 * from the profiler's call tree. When the shown task is the profiler's current task, it subscribes
 * once to watch-change and selection events. Each ProfilingWatchNode creates online watches on
 * "__PRF_<name>." variables, turns their values into cell text and numbers, and asks the model to
 * repaint either its row or the whole table. The model keeps the largest max time and the largest
 * weighted average, which scale the bar columns. Login, logout and handle destruction refresh or
 * release the watches, but only while _bActive is set.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TaskEditor
{
	/// <summary>
	/// Summary description for ProfilingWatchWindow.
	/// </summary>
	public class ProfilerWatchWindow : System.Windows.Forms.UserControl
	{
		private System.ComponentModel.Container components;
		private TreeTableView _profilerResults;
		private Panel _panelMenu;
		private LinkLabel _linkLabelResetProfiling;
		private LinkLabel _linkLabelStopProfiling;
		private LinkLabel _linkLabelStartProfiling;

		private TaskEditor _editor;
		private ProfilingWatchModel _model;
		
		private Panel _panelLeft;
		private LinkLabel _linkLabelShowPOU;
		/// <summary>
		/// Keeps ShowTask from adding the profiler and selection handlers more than once when it
		/// runs repeatedly; OnHandleDestroyed clears it after removing them.
		/// </summary>
		private bool _bRegistered;
		/// <summary>
		/// True when the shown task is the profiler's current task; only then are watches updated
		/// or released and the action links enabled.
		/// </summary>
		private bool _bActive;

		public ProfilerWatchWindow(TaskEditor editor)
		{
			_editor = editor;		
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();		
		}
		public TaskEditor Editor
		{
			get
			{
				return _editor;
			}
		}

		/// <summary>
		/// A null task leaves the current view and model untouched.
		/// </summary>
		public void ShowTask(ITaskObject task)
		{
			if ((object)task == null)
			{
				return;
			}
			Profiler profiler = GetProfiler();
			
			ProfilingInfoNode node =
				profiler.GetCallTree(task.Name) as ProfilingInfoNode;
			
			profiler.UnmarkUnits();
			
			IMetaObject metaObject = ((IObject)_editor.GetTaskConfigObjectToRead()).MetaObject;
			// The model is keyed on the parent object of the task configuration, the same guid
			// GetProfiler uses to find the profiler.
			_model = new ProfilingWatchModel(node, metaObject.ParentObjectGuid);
			_profilerResults.Model = _model;
			
			_bActive = profiler.CurrentTaskGuid == ((IObject)task).MetaObject.ObjectGuid;

			try {
				// Layout and table updates are suspended while columns are sized and rows
				// refilled; the finally block resumes them even if Refill throws.
				this.SuspendLayout();
				_profilerResults.BeginUpdate();
			
				// Relative widths for the eight columns: 6 for the name, 4 for each of the five
				// numeric columns and 10 for each of the two bar columns.
				_profilerResults.DistributeColumnWidths(new int[] {6,4,4,4,4,4,10,10});
				_model.Refill(_bActive);
			} finally  {
				_profilerResults.EndUpdate();
				this.ResumeLayout();
			}
			// All actions start disabled; InitLinkLabels then enables them from the profiler's
			// online and running state.
			_linkLabelResetProfiling.Enabled=false;
			_linkLabelStopProfiling.Enabled=false;
			_linkLabelStartProfiling.Enabled=false;
			InitLinkLabels();			

			if (_bActive)
			{
				if (!_bRegistered) 
				{
					profiler.ControlWatchesChanged +=
						new EventHandler(OnControlWatchesChanged);
					_profilerResults.SelectionChanged += new System.EventHandler(this.OnSelectionChanged);
				
					_bRegistered = true;
				}
				if( profiler != null)
				{
					// Asks the profiler for current values of the watches the new model's nodes
					// just created.
					profiler.UpdateWatches();
				}
			}
		}

		public void AfterApplicationLogin()
		{
			// Watches only exist for the active task, so an inactive window has nothing to
			// refresh.
			if (_bActive)
			{
				Profiler profiler = GetProfiler();
				if( profiler != null)
				{
					profiler.UpdateWatches();
				}
			}
		}

		public void AfterApplicationLogout()
		{
			if (_bActive) 
			{
				// The model's watches are released before the profiler deletes its own.
				ProfilingWatchModel model = _profilerResults.Model as ProfilingWatchModel;
				if (model != null) 
				{
					model.ReleaseWatches();
				}				
				Profiler profiler = GetProfiler();
				if( profiler != null)
				{
					profiler.DeleteWatches();
				}
			}
		}

		public void Activated()
		{
			// Reapplies the column weights used in ShowTask.
			_profilerResults.DistributeColumnWidths(new int[] {6,4,4,4,4,4,10,10});
		}
		protected override void OnHandleDestroyed(EventArgs e) 
		{	
			base.OnHandleDestroyed (e);	
			if (_bActive)
			{
				Profiler profiler = GetProfiler();
				
				// Removing a freshly created delegate works because delegates compare equal by
				// target and method; cleanup then follows the same release order as logout.
				if (profiler != null && _bRegistered) 
				{
					profiler.ControlWatchesChanged -=
						new EventHandler(OnControlWatchesChanged);
					_profilerResults.SelectionChanged -= new System.EventHandler(this.OnSelectionChanged);
					_bRegistered = false;
				}
				ProfilingWatchModel model = _profilerResults.Model as ProfilingWatchModel;
				if (model != null) 
				{
					model.ReleaseWatches();
				}
				if( profiler != null)
				{
					profiler.DeleteWatches();
				}
			}
		}
		

	
		#region Component Designer generated code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProfilerWatchWindow));
			this._profilerResults = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this._panelMenu = new System.Windows.Forms.Panel();
			this._linkLabelResetProfiling = new System.Windows.Forms.LinkLabel();
			this._linkLabelStopProfiling = new System.Windows.Forms.LinkLabel();
			this._linkLabelStartProfiling = new System.Windows.Forms.LinkLabel();
			this._panelLeft = new System.Windows.Forms.Panel();
			this._linkLabelShowPOU = new System.Windows.Forms.LinkLabel();
			this._panelMenu.SuspendLayout();
			this._panelLeft.SuspendLayout();
			this.SuspendLayout();
			// 
			// _profilerResults
			// 
			this._profilerResults.BackColor = System.Drawing.SystemColors.Window;
			this._profilerResults.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			resources.ApplyResources(this._profilerResults, "_profilerResults");
			this._profilerResults.DoNotShrinkColumnsAutomatically = false;
			this._profilerResults.GridLines = true;
			this._profilerResults.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
			this._profilerResults.HideSelection = true;
			this._profilerResults.ImmediateEdit = false;
			this._profilerResults.Indent = 20;
			this._profilerResults.KeepColumnWidthsAdjusted = false;
			this._profilerResults.Model = null;
			this._profilerResults.MultiSelect = true;
			this._profilerResults.Name = "_profilerResults";
			this._profilerResults.OpenEditOnDblClk = false;
			this._profilerResults.ReadOnly = false;
			this._profilerResults.Scrollable = true;
			this._profilerResults.ShowLines = true;
			this._profilerResults.ShowPlusMinus = false;
			this._profilerResults.ShowRootLines = true;
			this._profilerResults.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.OnColumnClicked);
			// 
			// _panelMenu
			// 
			this._panelMenu.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this._panelMenu.Controls.Add(this._linkLabelShowPOU);
			this._panelMenu.Controls.Add(this._linkLabelResetProfiling);
			this._panelMenu.Controls.Add(this._linkLabelStopProfiling);
			this._panelMenu.Controls.Add(this._linkLabelStartProfiling);
			resources.ApplyResources(this._panelMenu, "_panelMenu");
			this._panelMenu.Name = "_panelMenu";
			// 
			// _linkLabelResetProfiling
			// 
			resources.ApplyResources(this._linkLabelResetProfiling, "_linkLabelResetProfiling");
			this._linkLabelResetProfiling.Name = "_linkLabelResetProfiling";
			this._linkLabelResetProfiling.TabStop = true;
			this._linkLabelResetProfiling.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this._linkLabelResetProfiling_LinkClicked);
			// 
			// _linkLabelStopProfiling
			// 
			resources.ApplyResources(this._linkLabelStopProfiling, "_linkLabelStopProfiling");
			this._linkLabelStopProfiling.Name = "_linkLabelStopProfiling";
			this._linkLabelStopProfiling.TabStop = true;
			this._linkLabelStopProfiling.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this._linkLabelStopProfiling_LinkClicked);
			// 
			// _linkLabelStartProfiling
			// 
			resources.ApplyResources(this._linkLabelStartProfiling, "_linkLabelStartProfiling");
			this._linkLabelStartProfiling.Name = "_linkLabelStartProfiling";
			this._linkLabelStartProfiling.TabStop = true;
			this._linkLabelStartProfiling.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this._linkLabelStartProfiling_LinkClicked);
			// 
			// _panelLeft
			// 
			this._panelLeft.Controls.Add(this._profilerResults);
			resources.ApplyResources(this._panelLeft, "_panelLeft");
			this._panelLeft.Name = "_panelLeft";
			// 
			// _linkLabelShowPOU
			// 
			resources.ApplyResources(this._linkLabelShowPOU, "_linkLabelShowPOU");
			this._linkLabelShowPOU.Name = "_linkLabelShowPOU";
			this._linkLabelShowPOU.TabStop = true;
			this._linkLabelShowPOU.Enabled = false;
			this._linkLabelShowPOU.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this._linkLabelShowPOU_LinkClicked);
			// 
			// ProfilerWatchWindow
			// 
			this.Controls.Add(this._panelLeft);
			this.Controls.Add(this._panelMenu);
			this.Name = "ProfilerWatchWindow";
			resources.ApplyResources(this, "$this");			
			this._panelMenu.ResumeLayout(false);
			this._panelMenu.PerformLayout();
			this._panelLeft.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void OnControlWatchesChanged(object sender, EventArgs e)
		{
			// Re-evaluates which actions are allowed whenever the profiler reports changed
			// watches.
			InitLinkLabels();
		}
		

		private void OnColumnClicked(object sender, ColumnClickEventArgs e)
		{
			(_profilerResults.Model as ProfilingWatchModel).SortColumn(e.Column);
		}

        /// <summary>
        /// Finds the profiler by the task configuration's parent object and project; any exception,
        /// or a result that is not a Profiler, gives null.
        /// </summary>
        public Profiler GetProfiler()
        {
			try
			{
			    IMetaObject metaObject = ((IObject)_editor.GetTaskConfigObjectToRead()).MetaObject;
                Profiler profiler = APEnvironment.ProfilerMgr.GetProfiler(metaObject.ParentObjectGuid, metaObject.ProjectHandle) as Profiler;
				return profiler;
			}
			catch
			{
				return null;
			}
		}

		private void InitLinkLabels()
		{
			// With no active task or an empty result tree, every action link, including Show POU,
			// is disabled.
			if( !_bActive || _model.Sentinel.ChildCount == 0)
			{
				_linkLabelShowPOU.Enabled = false;
				_linkLabelStopProfiling.Enabled=false;
				_linkLabelStartProfiling.Enabled=false;
				_linkLabelResetProfiling.Enabled=false;
				return;
			}

			Profiler profiler = GetProfiler();
			if (profiler != null && profiler.IsOnline())
			{
				// While running only Stop is offered; once stopped, Start and Reset are offered.
				// Offline, all three are off. Show POU is left to OnSelectionChanged here.
				if( profiler.IsRunning())
				{
					_linkLabelStopProfiling.Enabled=true;
					_linkLabelStartProfiling.Enabled=false;
					_linkLabelResetProfiling.Enabled=false;
				}
				else
				{
					_linkLabelStopProfiling.Enabled=false;
					_linkLabelStartProfiling.Enabled=true;
					_linkLabelResetProfiling.Enabled=true;
				}
			} 
			else
			{
				_linkLabelResetProfiling.Enabled = false;
				_linkLabelStopProfiling.Enabled = false;
				_linkLabelStartProfiling.Enabled = false;
			}
		}

		private void _linkLabelStartProfiling_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			Profiler profiler = GetProfiler();
			if( profiler != null)
			{
				profiler.StartProfiling();
			}
		}

		private void _linkLabelStopProfiling_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			Profiler profiler = GetProfiler();
			if( profiler != null)
			{
				profiler.StopProfiling();
			}
		}

		private void _linkLabelResetProfiling_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			Profiler profiler = GetProfiler();
			if( profiler != null)
			{
				profiler.ResetValues();
			}
		}

		/// <summary>
		/// Opens the selected element's object in its default editor view, and silently does
		/// nothing when there is no profiler, no selection, no primary project, or the object is
		/// missing.
		/// </summary>
		private void _linkLabelShowPOU_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			if( GetProfiler() == null)
			{
				return;
			}

			ProfilingWatchNode node = GetGelectedNode();
			if( node == null )
			{
				return;
			}

			// The object is looked up in the primary project, by the guid stored in the selected
			// info node.
			int nHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			IProject project = APEnvironment.Engine.Projects.GetProjectByHandle(nHandle);
			if( project == null )
			{
				return;
			}

			if( !APEnvironment.ObjectMgr.ExistsObject(nHandle, node.InfoNode.ObjectGuid))
			{
				return;
			}

			IMetaObjectStub declObj = APEnvironment.ObjectMgr.GetMetaObjectStub(nHandle, node.InfoNode.ObjectGuid);
			if( declObj == null )
			{
				return;
			}

			Guid defaultViewGuid = APEnvironment.Engine.Frame.ViewFactoryManager.GetDefaultEditorViewFactory(declObj.ObjectType, declObj.EmbeddedObjectTypes);
			APEnvironment.Engine.Frame.OpenEditorView(declObj, defaultViewGuid, null);
			return;
			
		}

		/// <summary>
		/// Show POU is enabled only for a selected row whose name does not start with CALLTASK__.
		/// </summary>
		private void OnSelectionChanged( object sender, EventArgs e )
		{
			ProfilingWatchNode node = GetGelectedNode();
			if (node == null )
			{
				_linkLabelShowPOU.Enabled = false;
				return;
			}

			if( node.InfoNode.Name.StartsWith("CALLTASK__"))
			{
				_linkLabelShowPOU.Enabled = false;
				return;
			}
			_linkLabelShowPOU.Enabled = true;
		}
			
		private ProfilingWatchNode GetGelectedNode()
		{
			// With multi-select on, only the first selected row is used; the result is null if
			// nothing is selected or the row is not a ProfilingWatchNode.
			if (_profilerResults.SelectedNodes.Count == 0)
			{
				return null;
			}
			PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode tableNode = _profilerResults.SelectedNodes[0];
			return _profilerResults.GetModelNode(tableNode) as ProfilingWatchNode;
		}

	}

	/// <summary>
	/// One leaf row of the results table. Timing rows read five watched variables. Coverage rows
	/// create no watches and instead show the node's StatementsNotReached text when coverage
	/// changes.
	/// </summary>
	internal class ProfilingWatchNode : ITreeTableNode
	{


		private ProfilingInfoNode _node;
		private ProfilingWatchNode _parent;
		private ProfilingWatchModel _model;
		/// <summary>
		/// Indexed like _varname: slot 0 is the element name and slots 1 to 5 the watched
		/// variables. _ovr and _value stay null for coverage rows.
		/// </summary>
		private IOnlineVarRef[] _ovr;
		private string[] _text;
		private object[] _value;
		private int _numVars;

		/// <summary>
		/// Columns 0 to 5 share indices with _varname, so _text and _value are read by column
		/// index; columns 6 and 7 are computed from the stored values.
		/// </summary>
		public const int COLUMN_ELEMENTNAME = 0;
		public const int COLUMN_MINTIME = 1;
		public const int COLUMN_MAXTIME = 2;
		public const int COLUMN_AVGTIME = 3;
		public const int COLUMN_VARTIME = 4;
		public const int COLUMN_AVGCOUNT = 5;
		public const int COLUMN_MINMAXBAR = 6;
		public const int COLUMN_AVGBAR = 7;
		public const int NUM_COLUMNS = 8;
		public const int MAX_VALUE = 10000;


		private static readonly Image IMAGE_TIMING =
			Bitmap.FromHicon(APEnvironment.Engine.ResourceManager.GetIcon(typeof(ProfilingWatchNode),
				"PELTELOR.ElreVia.TaskEditor.Resources.ProfilerTimingIcon.ico").Handle);
			
		private static readonly Image IMAGE_COVERAGE =
			Bitmap.FromHicon(APEnvironment.Engine.ResourceManager.GetIcon(typeof(ProfilingWatchNode),
				"PELTELOR.ElreVia.TaskEditor.Resources.ProfilerCoverageIcon.ico").Handle);

		private string _stCoverage = string.Empty;
		/// <summary>
		/// Suffixes appended to the "__PRF_&lt;name&gt;." prefix to form each watched variable;
		/// slot 0 is empty because column 0 holds the name.
		/// </summary>
		private string[] _varname = new string[] {"","mintime","maxtime","avgtime","vartime","avgcount"};

		public ProfilingWatchNode(ProfilingInfoNode node, ProfilingWatchModel model)
		{
			_model = model;
			_node= node;
			_parent = null;
			_numVars = _varname.Length;
			_text = new string[_numVars];
			_text[0] = node.Name;
			if(! node.Coverage )
			{
				_ovr = new IOnlineVarRef[_numVars];
				_value = new object[ _numVars ];
				for( int it= 1; it< _numVars; it++)
				{
					// avgcount (slot 5) is stored as a double and the others as uint, so the casts
					// in GetValue and GetSortValue hold before any watch reports.
					if (it == 5)
					{
						_value[ it ] = 0.0d;
					}
					else
					{
						_value[ it ] = (uint)0;
					}
				}
				_value[0] = (uint)0;
				// For a node named Foo, slot 1 watches "__PRF_Foo.mintime".
				string prefix = "__PRF_"+node.Name+".";
				for( int it= 1; it< _numVars; it++)
				{
					CreateWatch( prefix, it);
				}
			} 
			else
			{
				_node.CoverageChanged +=new EventHandler(OnCoverageChanged);
			}
		
		}

		public void ReleaseWatches()
		{
			if( _ovr != null)
			{
				// Clears each slot after unsubscribing and releasing it, so a second call does
				// nothing; slots whose creation failed are null and skipped.
				for( int it= 1; it < _numVars; it++ )
				{
					if( _ovr[it]!=null )
					{
						_ovr[it].Changed -= new OnlineVarRefEventHandler(OnOvrChanged);
						_ovr[it].Release();
						_ovr[it]=null;
					}
				}
			}
		}

		/// <summary>
		/// Resolves the variable in the model's application, creates the watch, subscribes, then
		/// calls OnOvrChanged once to fill the cell from the initial state. Any failure is
		/// swallowed and leaves that cell at its default.
		/// </summary>
		private void CreateWatch( string stFBName, int nIndex)
		{
			
			
			IVarRef varRef = null;
			try
			{
				varRef = APEnvironment.LanguageModelMgr.GetVarReference( 
					_model.AppGuid, (stFBName + _varname[ nIndex ]));
				_ovr[nIndex] = APEnvironment.OnlineMgr.CreateWatch(varRef);
				_ovr[nIndex].Changed += new OnlineVarRefEventHandler(OnOvrChanged);
				OnOvrChanged(_ovr[nIndex]);
			}
			catch
			{
			}
		}

		private void OnCoverageChanged(object sender, EventArgs e)
		{
			_stCoverage = _node.StatementsNotReached.ToString();
			_model.RaiseChanged(new TreeTableModelEventArgs(_parent,-1,this) );
		}
		
		
		
		/// <summary>
		/// Finds the slot the changed watch belongs to, converts its value into _text and _value,
		/// and then repaints this row, or the whole table when a model-wide maximum grew.
		/// </summary>
		private void OnOvrChanged(IOnlineVarRef varRef)
		{
			if( _node.Coverage )
			{
				return;
			}
			
			bool bRefreshAll = false;
			
			for(int it = 1; it< _numVars; it++)
			{
				if( varRef == _ovr[it] )
				{

					if( varRef.State != VarRefState.Good )
					{
						// Any state other than Good is shown as the state name in angle brackets,
						// and _value keeps its previous number.
						_text[it] = '<' + varRef.State.ToString() + '>';
					}
					else
					{
						// A value of an unexpected boxed type makes a cast throw; the catch leaves
						// the old values and raises no change.
						try
						{
							uint val;
							double dblVal;
							switch(it)
							{
								case 5:	// avgcount
									if( varRef.Value is float)
									{
										dblVal = (float)varRef.Value;
									}
									else
									{
										dblVal = (double)varRef.Value;
									}
									_value[it]=dblVal;
									// Values of 1 or more, and exactly 0, are rounded to whole
									// numbers (3.6 shows "4"); values between 0 and 1 keep three
									// decimals (0.25 shows "0.250").
									if( dblVal >= 1d || dblVal == 0 )
									{
										_text[it]=String.Format("{0}",Math.Round(dblVal,0));
									} 
									else
									{
										_text[it]=String.Format("{0:F3}",dblVal);
									}
								break;
							   
								case 1:	// mintime			
									val = (uint)varRef.Value;
									// UInt32.MaxValue is shown as "<max>" and counts as 0 for
									// sorting and bars.
									if( val == UInt32.MaxValue )
									{
										_value[it] = (uint)0;
										_text[it] = "<max>";
									} 
									else
									{
										_value[it] = val;
										_text[it] = val.ToString();
									}
								break;

								case 2:	// maxtime
									val = (uint)varRef.Value;
									// MaxTime only grows; a new maximum repaints every row because
									// each min-max bar is scaled by it.
									if( val > _model.MaxTime ){
										_model.MaxTime = val;
										bRefreshAll = true;
									}
									_value[it] = val;
									_text[it] = val.ToString();
								break;

								case 3:	// avgtime
									if( varRef.Value is float)	// really usetype 'real' on server side
									{
										dblVal = (float)varRef.Value;
									}
									else
									{
										dblVal = (double)varRef.Value;
									}
									if(dblVal < 0)
									{
										_value[it]=(uint)0;
										_text[it]="0";
									}
									else
									{
										// Stored in hundredths as uint: 12.345 becomes 1234 and is
										// shown as "12.34".
										_value[it] = (uint)(dblVal*100);
										_text[it] = ((((uint)(_value[it]))/(100d))).ToString();
										// Weighted average is the stored hundredths times the
										// current avgcount, for example 1234 × 2.0 = 2468.
										// MaxAvgTime only grows, and a new maximum repaints every
										// row.
										uint tmp = (uint)(((uint)(_value[it]))*((double)_value[5]));
										if( tmp > _model.MaxAvgTime )
										{
											_model.MaxAvgTime = tmp;
											bRefreshAll = true;
										}
									}
								break;
							    
								case 4:	// vartime; not exactly VAR, but type REAL ...
									if( varRef.Value is float)	
									{
										dblVal = (float)varRef.Value;
									}
									else
									{
										dblVal = (double)varRef.Value;
									}
									if(dblVal < 0)
									{
										_value[it]=(uint)0;
										_text[it]="0";
									}
									else
									{
										// Stores the square root of the watched value in
										// hundredths: 4.0 gives 2.0, stored as 200 and shown as
										// "2".
										dblVal = System.Math.Sqrt(dblVal);
										_value[it] = (uint)(dblVal*100);
										_text[it] = ((((uint)(_value[it]))/(100d))).ToString();
									}
									break;

								default:
									_text[it]="<???>";
									_value[it] = (uint)0;
								break;
							}
						
							RaiseChanged(bRefreshAll);
						}
						catch{}
					}
					//break outer for loop
					break;
				}
				
			}
		}

		private void RaiseChanged(bool bRefreshAll)
		{
			if( bRefreshAll )
			{
				_model.RefreshAll();
			} 
			else
			{
				_model.RaiseChanged(new TreeTableModelEventArgs(_parent,-1,this) );
			}
		}
	
		#region ITreeTableNode interface implementation

		public bool HasChildren
		{
			get
			{
				return false;
			}
		}
		public int ChildCount
		{
			get
			{
				return 0;
			}
		}
		public object GetValue(int nColumnIndex)
		{
		
			if( nColumnIndex < 0 || nColumnIndex > NUM_COLUMNS)
			{
				throw new ArgumentOutOfRangeException("nColumnIndex");
			}
			// Shows the name with its 10-character CALLTASK__ prefix removed, next to the coverage
			// or timing icon.
			if(	nColumnIndex == COLUMN_ELEMENTNAME )
			{
				String prefix ="";
				if( _text[0] != null)
				{
					prefix = _text[nColumnIndex];
				}
				if( prefix.StartsWith("CALLTASK__"))
				{
					prefix = prefix.Substring(10);
				}
				if( _node.Coverage )
				{
					return new IconLabelTreeTableViewCellData( IMAGE_COVERAGE, prefix );
				} else
				{
					return new IconLabelTreeTableViewCellData( IMAGE_TIMING, prefix );
				}
			}
			else if( nColumnIndex == COLUMN_MINMAXBAR )
			{
				
			   
				float vec;
				ArrayList vectorList = new ArrayList();
				if( _node.Coverage )
				{
					return "---";
				}
				if( _model.MaxTime > 0 )
				{
					// The min-max bar is given as fractions of MaxTime in the order max, avg, min.
					// Avg is divided by MaxTime*100 because it is stored in hundredths. With
					// MaxTime 200, max 100, avg 5000 and min 20, this gives 0.5, 0.25 and 0.1. The
					// list is empty while MaxTime is 0.
					vec = (float)((uint)_value[2])/(float)_model.MaxTime;
					vectorList.Add(vec);
					vec = (float)((uint)_value[3])/(float)(_model.MaxTime*100);
					vectorList.Add(vec);

					vec = (float)((uint)_value[1])/(float)_model.MaxTime;
					vectorList.Add(vec);

				}
				return vectorList;
			}
		
			else if ( nColumnIndex == COLUMN_AVGBAR )
			{
				double vec;
				ArrayList vectorList = new ArrayList();
			   
				if( _node.Coverage )
				{
					return _stCoverage;
				}
			

				if( _model.MaxAvgTime > 0 )
				{
					// The weighted average is divided by MaxAvgTime, so the row that set the
					// maximum gets 1.0.
					vec = ((double)((uint)_value[3])*((double)_value[5]))/(_model.MaxAvgTime);
					vectorList.Add(vec);
				}
				return vectorList;
			}
			
			if( _text[nColumnIndex] != null )
			{
				return _text[nColumnIndex];
			}else
			{
				if( _node.Coverage )
				{
					return "---";
				} else
				{
					return "???";
				}
			}

		}

		

		/// <summary>
		/// Coverage rows sort as 0. The min-max bar sorts by max time and the avg bar by weighted
		/// average. avgcount is truncated, so 2.7 sorts as 2.
		/// </summary>
		public uint GetSortValue(int nColumnIndex)
		{
			if( nColumnIndex < 0 || nColumnIndex > NUM_COLUMNS)
			{
				throw new ArgumentOutOfRangeException("nColumnIndex");
			}
			if( _node.Coverage )
			{
				return 0;
			}
			uint val = 0;
			if( nColumnIndex == COLUMN_MINMAXBAR )
			{
				val = (uint)_value[2];
			}
			else if( nColumnIndex == COLUMN_AVGBAR )
			{
				val = (uint)((uint)_value[3]*((double)_value[5]));
			}
			else if( nColumnIndex == COLUMN_AVGCOUNT)
			{
				val = (uint)((double)_value[nColumnIndex]);
				
			}			
			else
			{
				val = (uint)_value[nColumnIndex];
			}

			return val;
		}
		public void SetValue(int nColumnIndex, object value)
		{
			// Every cell is read-only; IsEditable agrees by returning false.
			throw new InvalidOperationException("Cannot modify the cells of this node.");
		}
		public int GetIndex(ITreeTableNode node)
		{
			// for leaf nodes, return -1
			return -1;

		}
		/// <summary>
		/// A leaf has no children to swap, so this does nothing.
		/// </summary>
		public void SwapChildren(int nIndex1, int nIndex2)
		{
		
		}
		public ITreeTableNode GetChild(int nIndex)
		{
			throw new InvalidOperationException("No children available.");

		}
		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}
		public ITreeTableNode Parent
		{
			get
			{
				return _parent;
			}
		}
		public IProfilingInfoNode InfoNode
		{
			get
			{
				return _node;
			}
		}
		#endregion


	}

}
