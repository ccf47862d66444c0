/*
 * Builds the call-stack list that is shown while an online application is halted at a breakpoint,
 * or stopped just before an exception. CallstackModel listens to online-manager events and to
 * library-reload events. Each event rebuilds the rows through BuildCallStackList, which clears the
 * list, walks the application's call stack, skips task and cycle wrapper frames, and adds one
 * CallstackNode per remaining frame. It then activates the first frame whose source is available.
 * Each node works out its POU name and location text once, when it is built. A lowest-priority
 * worker thread later visits nodes whose instance path was deferred and raises row changes on the
 * UI thread. Dispose must be called to unhook the event handlers.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Text;
using System.Threading;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls.Controls;


namespace PELTELOR.ElreVia.Breakpoints
{
	#region Callstack Node

	/// <summary>
	/// A leaf row for one stack frame, with a POU column, a location column and an instance-path
	/// column. One constructor serves frames with a source position; the other serves frames
	/// without one (hidden code).
	/// </summary>
	class CallstackNode : ITreeTableNode
	{
		private int nProjectHandle;
		private Guid objectGuid;
		private long nPosition;
		private int nLength;
		private string stPOUFullName;
		private string stPOUName;
		private string stLocation;
		private IDataLocationInformation dlInfo;
		/// <summary>
		/// Index of the frame in the application's call-stack array. Skipped wrapper frames still
		/// use up indices, so the rows can have gaps, and index 0 is always the top frame.
		/// </summary>
		private int nIndex;
		private bool bActivated;
		/// <summary>
		/// True while the instance path of an IDataLocationInformation2 is not available at once.
		/// The model's background thread clears it.
		/// </summary>
		private bool bNeedsInstancePathCalculation;
		/// <summary>
		/// True only for nodes made by the constructor without a source position. Such nodes are
		/// drawn in dark grey and never become Activated.
		/// </summary>
		private bool bHiddenCode;
		/// <summary>
		/// Set through State by CallstackModel whenever the model's state changes.
		/// </summary>
		private ApplicationState applicationState;

		/// <summary>
		/// These indices must match the order in which CallstackModel's constructor adds its
		/// columns: POU, Location, InstancePath.
		/// </summary>
		private const int COLIDX_POU = 0;
		private const int COLIDX_LOCATION = 1;
		private const int COLIDX_INSTANCEPATH = 2;

		private static readonly Image IMAGE_FIRST;
		private static readonly Image IMAGE_ACTIVATED;

		/// <summary>
		/// Loads the two icons once and shares them among all nodes. IMAGE_FIRST marks the top
		/// frame and IMAGE_ACTIVATED marks the frame chosen as current.
		/// </summary>
		static CallstackNode()
        {
			Icon i = APEnvironment.Engine.ResourceManager.GetIcon(typeof(BreakpointNode), "PELTELOR.ElreVia.Breakpoints.Resources.ShowCurrentStatementSmall.ico");
			Icon i2 = APEnvironment.Engine.ResourceManager.GetIcon(typeof(BreakpointNode), "PELTELOR.ElreVia.Breakpoints.Resources.CurrentCallStackSmall.ico");

			IMAGE_FIRST = Bitmap.FromHicon(i.Handle);
			IMAGE_ACTIVATED = Bitmap.FromHicon(i2.Handle);
		}

		/// <summary>
		/// Works out the POU names and the location text up front, so that GetValue never needs to
		/// query the object manager. Any failure in these lookups yields "???" instead of an
		/// exception.
		/// </summary>
		public CallstackNode(
			int nProjectHandle, 
			Guid objectGuid, 
			long nPosition, 
			int nLength, 
			IDataLocationInformation dlInfo, 
			int nIndex, 
			ApplicationState state)
		{
			this.nProjectHandle = nProjectHandle;
			this.objectGuid = objectGuid;
			this.nPosition = nPosition;
			this.nLength = nLength;
			this.dlInfo = dlInfo;
			this.nIndex = nIndex;			
			bNeedsInstancePathCalculation = false;
			// Only an IDataLocationInformation2 can report a deferred instance path; any other
			// location info counts as available at once.
			if (dlInfo is IDataLocationInformation2)
			{
				bNeedsInstancePathCalculation = !((IDataLocationInformation2)dlInfo).InstancePathAvailableImmediate;
			}

			try
			{				
				stPOUFullName = APEnvironment.ObjectMgr.GetFullName(nProjectHandle, objectGuid);
				stPOUName = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid).Name;
			}
			catch (Exception)
			{
				stPOUFullName = "???";
				stPOUName = "???";
			}
			// get position string

			try
			{
				long nItemPos;
				int nItemLen;
				// If the frame sits exactly on the POU's implicit return position, the location
				// reads "RETURN". For example, with nItemPos 120 and nPosition 120 it shows
				// "RETURN"; with nPosition 96 the object supplies the text.
				if (APEnvironment.BPMgr.GetImplicitReturnPosition(nProjectHandle, objectGuid, out nItemPos, out nItemLen) && nItemPos == nPosition)
				{
					stLocation = "RETURN";
				}
				else
				{
					IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid);
					Debug.Assert(metaObject != null);
					
					stLocation = metaObject.Object.GetPositionText(nPosition);
					// Both a null and an empty position text fall back to "???".
					if (stLocation == null || stLocation == String.Empty)
					{
						stLocation = "???";
					}
				}
			}
			catch (Exception)
			{
				stLocation = "???";
			}

			bHiddenCode = false;
		}

		/// <summary>
		/// Builds a frame that has no source position: project handle and positions are -1, the
		/// name comes from the compiled POU, and the location stays empty.
		/// </summary>
		public CallstackNode(
			IDataLocationInformation dlInfo, 
			int nIndex, 			
			ApplicationState state)
		{
			this.bHiddenCode = true;
			this.nProjectHandle = -1;
			this.objectGuid = Guid.Empty;
			this.nPosition = -1;
			this.nLength = -1;
			this.dlInfo = dlInfo;
			this.nIndex = nIndex;
			bNeedsInstancePathCalculation = false;
			if (dlInfo is IDataLocationInformation2)
			{
				bNeedsInstancePathCalculation = !((IDataLocationInformation2)dlInfo).InstancePathAvailableImmediate;
			}

			try
			{				
				stPOUFullName = dlInfo.CompiledPOU.Name;				
				stPOUName = stPOUFullName;
			}
			catch (Exception)
			{
				stPOUFullName = "???";
				stPOUName = "???";
			}
			// get position string
			stLocation = String.Empty;				
		}
		
		internal string POUFullName
		{
			get { return stPOUFullName;	}
		}

		#region ITreeTableNode Members

		public bool HasChildren
		{
			get { return false; }
		}

		public int ChildCount
		{
			get { return 0; }
		}


		/// <summary>
		/// For the POU column, the icon depends on the node: index 0 gets IMAGE_FIRST, an activated
		/// node gets IMAGE_ACTIVATED, and any other node gets none. The hidden-code flag goes along
		/// so the renderer can grey out the label.
		/// </summary>
		public object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case COLIDX_POU:					
					IconLabelTreeTableViewCellData icon = null;
					if (State != ApplicationState.halt_on_bp)
					{
						icon = new CallstackViewNodeData(null, stPOUFullName, HiddenCode);
					}
					if (nIndex== 0)
					{
						icon = new CallstackViewNodeData(IMAGE_FIRST, stPOUFullName, HiddenCode);
					}
					else
					{
						if (bActivated)
						{
							icon = new CallstackViewNodeData(IMAGE_ACTIVATED, stPOUFullName, HiddenCode);
						}
						else
						{
							icon = new CallstackViewNodeData(null, stPOUFullName, HiddenCode);
						}
					}
					
					return icon;
				
				case COLIDX_LOCATION:
					return  stLocation;

				// Shows the real instance path once the location info reports it as available at
				// once; until then it shows a "processing" placeholder.
				case COLIDX_INSTANCEPATH:
					if (!(dlInfo is IDataLocationInformation2) ||
						(dlInfo is IDataLocationInformation2 && ((IDataLocationInformation2)dlInfo).InstancePathAvailableImmediate))
					{
						return dlInfo.InstancePath;
					}
					else
					{
						return Strings.ViewCallstackInstPathProcessing;
					}

				default:
					throw new ArgumentOutOfRangeException("nColumnIndex");
			}
		}

		public void SetValue(int nColumnIndex, Object value)
		{
			throw new InvalidOperationException("This cell is read-only.");
		}

		/// <summary>
		/// The node never has children, so looking up a child index always gives -1 and GetChild
		/// always throws.
		/// </summary>
		public int GetIndex(ITreeTableNode node)
		{			
			return -1;
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
			
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			throw new ArgumentOutOfRangeException("nIndex");
		}

		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		public ITreeTableNode Parent
		{
			get { return null; }
		}

		#endregion

		public int ProjectHandle
		{
			get { return nProjectHandle; }
		}
		
		public Guid ObjectGuid
		{
			get { return objectGuid; }
		}

		public long Position
		{
			get { return nPosition; }
			set { nPosition = value; }
		}

		public int PositionLength
		{
			get { return nLength; }
		}

		/// <summary>
		/// Read by CalculateInstancePaths on the worker thread while it holds the node's lock.
		/// </summary>
		public string FullInstancePath
		{
			get			{
				return dlInfo.EditorInstancePath;
			}
		}

		internal IDataLocationInformation LocationInformation
		{
			get { return dlInfo; }
		}
		/// <summary>
		/// Writes are ignored for hidden-code nodes, so they always stay inactive even when
		/// ActivateNode picks them.
		/// </summary>
		public bool Activated
		{
			get { return bActivated; }
			set
			{
				if (!bHiddenCode)
				{
					bActivated = value;
				}
			}
		}

		public ApplicationState State
		{
			get { return applicationState; }
			set { applicationState = value;	}
		}

		internal bool NeedsInstancePathCalculation
		{
			get { return bNeedsInstancePathCalculation; }
			set { bNeedsInstancePathCalculation = value; }
		}

		internal bool HiddenCode
		{
			get { return bHiddenCode; }
			set { bHiddenCode = value; }
		}


		
	}

	/// <summary>
	/// Cell value for the POU column. It carries the hidden-code flag through to
	/// CallstackIconLabelViewRenderer.
	/// </summary>
	internal class CallstackViewNodeData : IconLabelTreeTableViewCellData
	{
		public CallstackViewNodeData(Image image, Object label, bool bHiddenCode) : base(image, label)
		{
			HiddenCode = bHiddenCode;
		}

		internal bool HiddenCode { get; set; }

	}

	internal class CallstackIconLabelViewRenderer : IconLabelTreeTableViewRenderer
	{
		public CallstackIconLabelViewRenderer() : base(false)         
        {}

		/// <summary>
		/// A cell whose data is marked as hidden code gets a new DarkGray brush; every other cell
		/// keeps the base colour.
		/// </summary>
		protected override Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
		{
			CallstackViewNodeData data = node.CellValues[nColumnIndex] as CallstackViewNodeData;
			if (data != null && data.HiddenCode)
			{
				return new SolidBrush(Color.DarkGray);
			}

			return base.GetForeColorBrush (node, nColumnIndex);
		}
	}

	#endregion

	#region Callstack Model

	/// <summary>
	/// Owns the rows of the call-stack view. The treeTableView field is used for
	/// BeginUpdate/EndUpdate pairs and for the text colour.
	/// </summary>
	[SuppressMessage("Major Code Smell", "S1200:Classes should not be coupled to too many other classes", Justification = "Will be fixed with FENVAVEL-91696")]
	class CallstackModel : AbstractTreeTableModel, IDisposable
	{
		private TreeTableView treeTableView;
		private ApplicationState applicationState;
		private CallstackView callStackView;
		/// <summary>
		/// The current instance-path worker, if one exists. It is aborted before each rebuild and
		/// on logout.
		/// </summary>
		private Thread instancePathThread;

		/// <summary>
		/// Lets the worker thread marshal RaiseChanged onto the UI thread through Invoke.
		/// </summary>
		private delegate void OnNodeChangedDelegate(TreeTableModelEventArgs args);

		private bool disposed = false;
		/// <summary>
		/// Checks its arguments, subscribes to five events, and adds the three columns in the order
		/// the COLIDX constants expect.
		/// </summary>
		public CallstackModel(TreeTableView treeTableView, CallstackView callStackView)
		{
			if(treeTableView == null)
				throw new ArgumentNullException("treeTableView");
			if(callStackView == null)
				throw new ArgumentNullException("CallstackView");
			
			this.treeTableView = treeTableView;
			this.callStackView = callStackView;

            APEnvironment.OnlineMgr.AfterApplicationLogout += OnAfterApplicationLogout;
			APEnvironment.OnlineMgr.ApplicationStateChanged += OnApplicationStateChanged;			
			APEnvironment.OnlineMgr.CurrentPositionChanged += OnCurrentPositionChanged;
			APEnvironment.OnlineMgr.OperatingStateChanged += OnOperatingStateChanged;

			ReloadedSourceLibrariesManager.Singleton.ReloadedLibrariesChanged += OnReloadedLibraryChanged;
						
			UnderlyingModel.AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "POU"),
				HorizontalAlignment.Left, new CallstackIconLabelViewRenderer(), IconTextBoxTreeTableViewEditor.TextBox, false);
			
			UnderlyingModel.AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Location"), 
				HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			
			UnderlyingModel.AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "InstancePath"), 
				HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);	
		}

		/// <summary>
		/// The disposed flag makes repeated calls no-ops, so the handlers are removed only once.
		/// </summary>
		internal void Dispose(bool disposing)
		{
			if (this.disposed)
				return;

			if (disposing)
			{
                APEnvironment.OnlineMgr.AfterApplicationLogout -= OnAfterApplicationLogout;
				APEnvironment.OnlineMgr.ApplicationStateChanged -= OnApplicationStateChanged;			
				APEnvironment.OnlineMgr.CurrentPositionChanged -= OnCurrentPositionChanged;
				APEnvironment.OnlineMgr.OperatingStateChanged -= OnOperatingStateChanged;
				ReloadedSourceLibrariesManager.Singleton.ReloadedLibrariesChanged -= OnReloadedLibraryChanged;
			}
			this.disposed = true;
		}

		/// <summary>
		/// The view uses black text when halted at a breakpoint and grey text otherwise. The new
		/// state is copied into every node, and a change event is raised for each row so the POU
		/// icons are drawn again.
		/// </summary>
		public ApplicationState State
		{
			get { return applicationState; }
			set 
			{
				applicationState = value;
				if (applicationState == ApplicationState.halt_on_bp)
				{
					treeTableView.ForeColor = Color.Black;
				}
				else
				{
					treeTableView.ForeColor = Color.Gray;
				}

				for (int i = 0; i < UnderlyingModel.Sentinel.ChildCount; i++)
				{
					CallstackNode node = UnderlyingModel.Sentinel.GetChild(i) as CallstackNode;
					node.State = applicationState;
					RaiseChanged(new TreeTableModelEventArgs((ITreeTableNode)null, 
						Sentinel.GetIndex(node), (ITreeTableNode)node));
				}
			}
		}

        /// <summary>
        /// After logout, the rows turn grey and any instance-path worker is stopped.
        /// </summary>
        private void OnAfterApplicationLogout( object sender, OnlineEventArgs e )
        {
			if(e == null)
				throw new ArgumentNullException("e");

			State = ApplicationState.none;

			if(instancePathThread != null)
			{
				instancePathThread.Abort();
			}			
		}

		private void OnCurrentPositionChanged(object sender, OnlineEventArgs e)
		{
			if(e == null)
				throw new ArgumentNullException("e");

			try
			{
				// BeginUpdate/EndUpdate wrap the rebuild so the view repaints once; the finally
				// block runs EndUpdate even if the rebuild throws.
				treeTableView.BeginUpdate();
				BuildCallStackList(e);
			}
			finally
			{
				treeTableView.EndUpdate();
			}
		}

		private void OnReloadedLibraryChanged(object sender, SourceLibraryEventArgs e)
		{
			try
			{
				treeTableView.BeginUpdate();
				BuildCallStackList(e.ApplicationGuid);
			}
			finally
			{
				treeTableView.EndUpdate();
			}

		}


		/// <summary>
		/// Rebuilds only for a logged-in application that has a current position and whose
		/// operating state carries the BeforeException flag.
		/// </summary>
		private void OnOperatingStateChanged(object sender, OnlineEventArgs e)
		{
			if(e == null)
				throw new ArgumentNullException("OnOperatingStateChanged");

			IOnlineApplication application = APEnvironment.OnlineMgr.GetApplication(e.GuidObject);
			
			if(application == null || !application.IsLoggedIn || application.CurrentPosition == null)
			{
				return;
			}

			if((application.OperatingState & OperatingStateFlags.BeforeException) != 0)
			{
				try
				{
					this.treeTableView.BeginUpdate();				
					this.BuildCallStackList(e);					
				}
				finally
				{
					this.treeTableView.EndUpdate();
				}
			}
		}


        private void OnApplicationStateChanged( object sender, OnlineEventArgs e )
        {
            if(e == null)
                throw new ArgumentNullException("e");

            try
            {
                this.treeTableView.BeginUpdate();
                this.BuildCallStackList(e);
            }
            finally
            {
                this.treeTableView.EndUpdate();
            }
        }

		/// <summary>
		/// Check if the current position comes from the right POU
		/// if we are in RUN state, the POU can be different
		/// </summary>
		private bool UpdateCurrentPositionInRunState(IOnlineApplication onlineApplication)
		{
			// True only in run state with a current position whose Area is not UInt16.MaxValue and
			// whose Offset is not -1.
			return 
				onlineApplication.ApplicationState == ApplicationState.run && 
				onlineApplication.CurrentPosition != null &&
				onlineApplication.CurrentPosition.Area != UInt16.MaxValue && 
				onlineApplication.CurrentPosition.Offset != -1;
		}

		public void BuildCallStackList(OnlineEventArgs e)
		{
			BuildCallStackList(e.GuidObject);
		}

		/// <summary>
		/// Stops any running worker, checks that the application may show a stack, clears the rows,
		/// then fills them from application.CallStack and starts a new worker.
		/// </summary>
		public void BuildCallStackList(Guid applicationguid)
		{
			if(instancePathThread != null)
			{
				instancePathThread.Abort();
			}
			
			IOnlineApplication application = APEnvironment.OnlineMgr.GetApplication(applicationguid);
			
			if(application == null || !application.IsLoggedIn || application.CurrentPosition == null)
			{
				State = ApplicationState.none;
				return;
			}

			// Goes on only if the application is in run state with a valid position, halted at a
			// breakpoint, or stopped before an exception. For example, a stopped application with
			// no exception flag gets grey rows and no rebuild.
			if (!UpdateCurrentPositionInRunState(application) && application.ApplicationState != ApplicationState.halt_on_bp && ((application.OperatingState & OperatingStateFlags.BeforeException) == 0))
			{
				State = ApplicationState.none;
				return;
			}

			// In an emergency stop, frame 0 uses its own source position instead of the current
			// statement, and the task name gets an exception marker.
			bool bEmergencyStop = ((application.OperatingState & OperatingStateFlags.BeforeException) != 0);

			// If not done, events concerning currently removed elements are produced by view!
			this.UnderlyingModel.ClearRootNodes();

			// When there is no compile context, no call stack, or (outside an emergency stop) no
			// current statement, the method returns after clearing, leaving an empty list with the
			// state unchanged.
			ICompileContext compileContext = LMHelper.GetCompileContext(applicationguid);
			if(compileContext == null)
			{
				return;
			}

			ICallStackEntry[] callStack = application.CallStack;
			   
			if(callStack == null)
			{                         
				return;
			}                 

			string stApplicationName = APEnvironment.LanguageModelMgr.GetApplicationNameByGuid(compileContext.ApplicationGuid);
			callStackView.ApplicationName = stApplicationName;

			BPInfo currentBreakpointInfo = new BPInfo();
			// The current statement supplies the position and length of the top frame in a normal
			// halt.
			if (!this.GetCurrentBPInfo(applicationguid, out currentBreakpointInfo) && !bEmergencyStop)
			{
				return;
			}

			bool bActivated = false;
			string sCurTask = String.Empty;
            for (int i = 0; i < callStack.Length; i++)
            {
				IDataLocationInformation dataLocationInformation = (callStack[i] as ICallStackEntry2).LocationInformation;                

				if (dataLocationInformation == null || dataLocationInformation.CompiledPOU == null)
				{
					continue;
				}

				// A task wrapper frame supplies the task name, which is the text after its
				// 10-character prefix: "CALLTASK__MainTask" gives "MainTask", or "MainTask
				// (EXCEPTION) " in an emergency stop. A later wrapper frame replaces an earlier
				// name.
				if (String.Compare(dataLocationInformation.CompiledPOU.Name, 0 , "CALLTASK__", 0, "CALLTASK__".Length ) == 0)
				{
					sCurTask = dataLocationInformation.CompiledPOU.Name.Substring(10);
					if (bEmergencyStop)
					{
						sCurTask += " (EXCEPTION) ";
					}
					
					continue;
				}

				// Cycle-code wrapper frames produce no row.
				if (dataLocationInformation.CompiledPOU.Name.StartsWith("__CYCLE__CODE"))
				{
					continue;
				}

				ISourcePosition sourcePosition = dataLocationInformation.SourcePosition;
				int nProjectHandle = -1;
				if(sourcePosition != null)
				{					
					// When the breakpoint manager exists, the source project handle is mapped
					// through it to a source-library handle; otherwise the raw handle is used.
					nProjectHandle = APEnvironment.BPMgr != null ? APEnvironment.BPMgr.GetSourceLibraryProjectHandle(sourcePosition.ProjectHandle) : sourcePosition.ProjectHandle;
				}
					
				// An IDataLocationInformation3 is wrapped together with its frame index i; any
				// other location info is used as it is.
				IDataLocationInformation dli = dataLocationInformation is IDataLocationInformation3 ? new DataLocationInformationForCallStackEntry((IDataLocationInformation3)dataLocationInformation, i) : dataLocationInformation;

				CallstackNode node = null;
				// A frame without a source position becomes a hidden-code node. The top frame in a
				// normal halt takes the breakpoint manager's current statement. Every other frame
				// uses its own source position and length.
				if (sourcePosition == null)
				{
					node = new CallstackNode(dli, i, State);
				}
				else if (i == 0 && !bEmergencyStop)
				{
					node = new CallstackNode(nProjectHandle, sourcePosition.ObjectGuid, currentBreakpointInfo.nPosition, currentBreakpointInfo.nLength, dli, i, State);
				}
				else
				{				

					node = new CallstackNode(nProjectHandle, sourcePosition.ObjectGuid, sourcePosition.Position, (int)sourcePosition.Length, dli, i, State);
				}

				UnderlyingModel.AddRootNode(node);
				// Only the first frame with a source position whose project source is available
				// gets activated. ActivateNode also reports it to the breakpoint manager as the
				// current call-stack entry.
				if (!bActivated && sourcePosition != null && APEnvironment.BPMgr != null && ReloadedSourceLibrariesManager.IsSourceForProjectAvailable(sourcePosition.ProjectHandle))
				{
					ActivateNode(node);
					bActivated = true;
				}				
			}
            callStackView.TaskName = sCurTask;

			// Set after the rows exist, so each new node gets the state and the view turns black,
			// even in run state or an emergency stop.
			State = ApplicationState.halt_on_bp;

			// A new worker is started for every successful rebuild; the previous one was aborted
			// at the top of this method.
			instancePathThread = new Thread(new ThreadStart(CalculateInstancePaths));
			instancePathThread.Priority = ThreadPriority.Lowest;
			instancePathThread.Start();
		}

		/// <summary>
		/// Copies the project handle, object, position and length of the current statement; the
		/// statement text, POU name and line are dropped. Returns false when the breakpoint manager
		/// has no current statement.
		/// </summary>
		private bool GetCurrentBPInfo(Guid applicationGuid, out BPInfo bpinfo)
		{
			bpinfo = new BPInfo();
			int nProjectHandle;
			Guid ObjectGuid;
			long nApplicationStatementPosition;
			int nApplicationStatementLength;
			string sApplicationStatementFullText;
			string sContainingPOUFullName;
			int nLine;

			if (!APEnvironment.BPMgr.GetCurrentStatement(applicationGuid, out nProjectHandle, out ObjectGuid, out nApplicationStatementPosition, out nApplicationStatementLength, 
				out sApplicationStatementFullText, out sContainingPOUFullName, out nLine))
			{
				return false;
			}
			bpinfo.nProjectHandle = nProjectHandle;
			bpinfo.objectGuid = ObjectGuid;
			bpinfo.nPosition = nApplicationStatementPosition;
			bpinfo.nLength = nApplicationStatementLength;
			return true;
		}

        /// <summary>
        /// Marks only the given node as active and clears the flag on every other row, raising a
        /// change event per row. The breakpoint manager is told about the given node even if it is
        /// hidden code and so stays inactive.
        /// </summary>
        public void ActivateNode(CallstackNode csNodeParam)
        {        
			for (int i = 0; i < UnderlyingModel.Sentinel.ChildCount; i++)
			{
				CallstackNode node = UnderlyingModel.Sentinel.GetChild(i) as CallstackNode;
				if (node == csNodeParam)
				{
					node.Activated = true;
					APEnvironment.BPMgr.SetCurrentCallstackEntry(node.LocationInformation);
					
				}
				else
				{
					node.Activated = false;
				}
				RaiseChanged(new TreeTableModelEventArgs((ITreeTableNode)null, Sentinel.GetIndex(node), (ITreeTableNode)node));
			}
			
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Runs on the worker thread. Each node is checked under its own lock; a pending node has
		/// its path read and its flag cleared, and its row change is raised through
		/// FrameForm.Invoke when off the UI thread. An abort from BuildCallStackList or logout is
		/// reset so the thread ends quietly; any other exception is written to the console.
		/// </summary>
		private void CalculateInstancePaths()
		{
			try
			{
				for (int i = 0; i < UnderlyingModel.Sentinel.ChildCount; i++)
				{
					bool bChange = false;
					CallstackNode node = UnderlyingModel.Sentinel.GetChild(i) as CallstackNode;
					lock (node)
					{
						if (node.NeedsInstancePathCalculation)
						{
							string stInstancePath = node.FullInstancePath;
							node.NeedsInstancePathCalculation = false;
							bChange = true;
						}
					}

					if (bChange)
					{
						if (APEnvironment.FrameForm.InvokeRequired)
						{
							APEnvironment.FrameForm.Invoke(
								new OnNodeChangedDelegate(this.RaiseChanged),
								new Object[] { new TreeTableModelEventArgs((ITreeTableNode)null, Sentinel.GetIndex(node), (ITreeTableNode)node) }
							);
						}
						else
						{
							RaiseChanged(new TreeTableModelEventArgs((ITreeTableNode)null, Sentinel.GetIndex(node), (ITreeTableNode)node));
						}
					}
				}
			}

            catch (ThreadAbortException abort)
            {
                Console.WriteLine((string)abort.ExceptionState);
                Thread.ResetAbort();
            }

            catch (Exception e)
			{
				Console.WriteLine("Aborted Breakpoints.CallstackModel.CalculateInstancePaths because: {0}", e);
			}

		}

		/// <summary>
		/// Returns null for an index past the last row, or for a child that is not a CallstackNode.
		/// </summary>
		internal CallstackNode GetNodeAt(int nIndex)
		{	      
			if (nIndex >= Sentinel.ChildCount)
			{
				return null; 
			}
			
			if (Sentinel.GetChild(nIndex) is CallstackNode)
			{
				return Sentinel.GetChild(nIndex) as CallstackNode;
			}
			return null;
		}
	}
	#endregion

} // CallstackController
