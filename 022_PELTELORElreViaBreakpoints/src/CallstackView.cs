/*
 * Shows the active application's call stack in a dockable tree-table, with an info panel for the
 * application and task name. The constructor builds the controls, attaches a CallstackModel that
 * receives the tree-table and this view, and fills it once from Common.ActiveApplicationGuid. A
 * double-click or the one context-menu command opens the selected frame's source position, but
 * only while the model's state is halt_on_bp. The shared private ShowCallStackPosition helper
 * either returns false or throws CallstackViewException, depending on its flag. The
 * test-automation overload selects a row by line number and POU name, then calls that helper in
 * throwing mode.
 */
namespace PELTELOR.ElreVia.Breakpoints
{
	using System;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.Drawing;
	
	using PELTELOR.ElreVia.Controls;
	using PELTELOR.ElreVia.Core.OnlineHelp;
	using PELTELOR.ElreVia.Core.Online;
	using PELTELOR.ElreVia.Core.Views;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Utilities;
	
	using PELTELOR.ElreVia.Controls.Controls;
	using PELTELOR.ElreVia.ControlsContrib.Menus;
	
	[AssociatedOnlineHelpTopicAttribute("elrevia.chm::/_fenvavel_cmd_call_stack.htm")]
	[AssociatedOnlineHelpTopic("core.Breakpoints.View.chm::/Call_Stack.htm")]
	public class CallstackView : System.Windows.Forms.UserControl, IView, ICloseViewOnClose, ICallstackViewProcessingLogicTestAutomationSupport
	{
		#region Fields
		
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		
		/// <summary>
		/// Created in the constructor with this view and the tree-table, and disposed in Dispose.
		/// </summary>
		private CallstackModel _model = null;
		
		private TreeTableView _treeTableView = null;
		private CallstackInfoPanel _infoPanel = null;
		#endregion
		// fields
		
		#region Construction
		
		public CallstackView()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			
			// Init controls
			_model = new CallstackModel(_treeTableView, this);
			// The model is attached before the event handlers are wired and before the initial
			// build.
			_treeTableView.Model = _model;
			
			// Events
			_treeTableView.DoubleClick += OnTreeTableViewDoubleClick;
			_treeTableView.MouseUp += OnTreeTableViewMouseUp;

			try
			{
				_treeTableView.BeginUpdate();
				
				// The initial list is built from whichever application is active when the view is
				// created.
				OnlineEventArgs e = new OnlineEventArgs(Common.ActiveApplicationGuid);
				_model.BuildCallStackList(e);
			}
			finally
			{
				_treeTableView.EndUpdate();
			}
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

				// The model is disposed only on the disposing path, after the designer components.
				_model.Dispose(disposing);
			}
			base.Dispose( disposing );
		}
		#endregion
		// construction
		
		#region Component Designer generated code
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CallstackView));
            
			this._treeTableView = new TreeTableView();
			this._infoPanel = new CallstackInfoPanel();
			this.SuspendLayout();
			
			// _treeTableView
			this._treeTableView.AllowColumnReorder = false;
			resources.ApplyResources(this._treeTableView, "_treeTableView");
			this._treeTableView.AutoRestoreSelection = false;
			this._treeTableView.BackColor = System.Drawing.SystemColors.Window;
			this._treeTableView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._treeTableView.DoNotShrinkColumnsAutomatically = false;
			this._treeTableView.ForceFocusOnClick = false;
			this._treeTableView.GridLines = false;
			this._treeTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this._treeTableView.HideSelection = false;
			this._treeTableView.ImmediateEdit = false;
			this._treeTableView.Indent = 20;
			this._treeTableView.KeepColumnWidthsAdjusted = true;
			this._treeTableView.Model = null;
			this._treeTableView.MultiSelect = false;
			this._treeTableView.Name = "_treeTableView";
			this._treeTableView.NoSearchStrings = false;
			this._treeTableView.OnlyWhenFocused = false;
			this._treeTableView.OpenEditOnDblClk = false;
			this._treeTableView.ReadOnly = false;
			this._treeTableView.Scrollable = true;
			this._treeTableView.ShowLines = false;
			this._treeTableView.ShowPlusMinus = false;
			this._treeTableView.ShowRootLines = false;
			this._treeTableView.ToggleOnDblClk = false;
			
			// _infoPanel
			resources.ApplyResources(this._infoPanel, "_infoPanel");
			this._infoPanel.BackColor = System.Drawing.SystemColors.Control;
			this._infoPanel.Name = "_infoPanel";
			this.Controls.Add(this._infoPanel);
			this.Controls.Add(this._treeTableView);
			this.Name = "CallstackView";
			resources.ApplyResources(this, "$this");
			this.ResumeLayout(false);
		}
		#endregion
		// component designer generated code
		
		#region IView Members
		
		public System.Windows.Forms.Control[] Panes
		{
			// Only the tree-table is exposed as a pane; the info panel is not.
			get {return new System.Windows.Forms.Control[] {_treeTableView};}
		}
		
		public System.Windows.Forms.Control Control
		{
			get {return this;}
		}
		
		public System.Drawing.Icon LargeIcon
		{
			get {return this.SmallIcon;}
		}
		
		public string Description
		{
			get {return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CallstackViewDescription");}
		}
		
		public string Caption
		{
			get {return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CallstackViewCaption");}
		}
		
		public DockingPosition DefaultDockingPosition
		{
			get {return (DockingPosition)DockingPosition.Bottom;}
		}
		
		/// <summary>
		/// No standard commands are supported, and ExecuteStandardCommand does nothing.
		/// </summary>
		public bool CanExecuteStandardCommand(Guid commandGuid)
		{
      return false;
		}

		public void ExecuteStandardCommand(Guid commandGuid)
		{
    }
		
		public System.Drawing.Icon SmallIcon
		{
			get {return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.Breakpoints.Resources.CallstackViewSmall.ico");}
		}
		
		public DockingPosition PossibleDockingPositions
		{
			// Bottom, top and floating docking are combined as flags.
			get {return (DockingPosition)(DockingPosition.Bottom | DockingPosition.Top | DockingPosition.Floating);}
		}
		
		public string ApplicationName
		{
			// These write-only properties just forward their text to the info panel.
			set
			{
				this._infoPanel.SetApplicationName(value);
			}
    }
    
		public string TaskName
		{
			set
			{
				this._infoPanel.SetTaskName(value);
			}
    }
    #endregion
    // IView members
    
    #region Event Handlers
    
    #region Context Menu
    
    private void OnTreeTableViewMouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Left-button releases are ignored; any other button opens the menu.
			if (e.Button == System.Windows.Forms.MouseButtons.Left)
				return;
			
			CallstackNode[] arSelected = GetSelectedNodes();
			// The menu appears only for exactly one selected row.
			if (arSelected.Length != 1)
				return;
			
			PopupMenu popup = new PopupMenu();
			
			MenuCommand goToSourceCode = new MenuCommand(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "GoToSourceCodeCommandName"));
			// The command is always listed, but it is enabled only while the application is halted
			// on a breakpoint.
			goToSourceCode.Enabled = (_model.State == ApplicationState.halt_on_bp);
			goToSourceCode.Tag = MenuActionType.GoToSourceCode;
			popup.MenuCommands.Add(goToSourceCode);
			
			MenuCommand command = popup.TrackPopup(this.PointToScreen(new Point(e.X, e.Y)));
			// A null result means no command was chosen.
			if (command == null)
				return;
			
			if ((MenuActionType)command.Tag == MenuActionType.GoToSourceCode)
				this.ShowCallStackPosition(false);
		}
		#endregion
		// context menu
		
		private void OnTreeTableViewDoubleClick(object sender, EventArgs e	)
		{
			// Runs in non-throwing mode, so a wrong state, a selection count other than one, or a
			// hidden frame is silently ignored.
			ShowCallStackPosition(false);
		}
		#endregion
		// event handlers
		
		#region Helper
		
		private bool ShowCallStackPosition(bool bThrowExceptionInCaseOfFailure)
		{
			// Checks run in a fixed order: state, then the number of selected rows, then hidden
			// code; each one returns false or throws on failure.
			if (_model.State != ApplicationState.halt_on_bp)
			{
				if (bThrowExceptionInCaseOfFailure)
					throw new CallstackViewException(string.Format("Unexpected application state {0}", _model.State));
				return false;
			}
			CallstackNode[] arSelected = GetSelectedNodes();
			if (arSelected.Length != 1)
			{
				if (bThrowExceptionInCaseOfFailure)
					throw new CallstackViewException(string.Format("Unexpected number of selected nodes: {0}", arSelected.Length));
				return false;         
			}
			CallstackNode node = arSelected[0];
		

			if (node.HiddenCode)
			{
				if (bThrowExceptionInCaseOfFailure)
					throw new CallstackViewException("Selected node '" + node.POUFullName + "' is hidden");
				return false;
			}

			// The flag is written under a lock on the node itself, so other code that touches it
			// must lock the same node.
			lock (node)
			{
				node.NeedsInstancePathCalculation = false;
			}
			_model.ActivateNode(node);

			// Activate corresponding destination
			if (APEnvironment.ObjectMgr.ExistsObject(node.ProjectHandle, node.ObjectGuid))
				Common.OpenOnlineEditorView(node.ProjectHandle, node.ObjectGuid, node.Position, node.FullInstancePath);
			return true;
		}
		
		private CallstackNode[] GetSelectedNodes()
		{
			// Sized from the selection count; since the assert runs in debug builds only, a
			// selected row that is not a CallstackNode leaves a null entry in release builds.
			CallstackNode[] arResult = new CallstackNode[_treeTableView.SelectedNodes.Count];
			
			for (int nSelectedNode = 0; nSelectedNode < _treeTableView.SelectedNodes.Count; nSelectedNode++)
			{
				TreeTableViewNode node = _treeTableView.SelectedNodes[nSelectedNode];
				CallstackNode cstNode = _treeTableView.GetModelNode(node) as CallstackNode;
				Debug.Assert(cstNode != null);
				arResult[nSelectedNode] = cstNode;
			}
			
			return arResult;
		}
		#endregion
		// helper
		
		#region ICallstackViewProcessingLogicTestAutomationSupport Members
		
		public bool ShowCallStackPosition(int nInWhichLine, string stWhichPOU)
		{
			if (stWhichPOU == null)
				throw new ArgumentNullException("stWhichPOU");
			
			// Note: if there are no CallstackNodes in our model, then the TreeTableView.Model will be another implementation of ITreeTableModel (very strange)
			CallstackModel model = _treeTableView.Model as CallstackModel;
			if (model == null)
				throw new CallstackViewException("TreeTableView's model is no CallstackModel");
			// Null means no node at that line, which is reported as an exception.
			CallstackNode node = model.GetNodeAt(nInWhichLine);
			if (node == null)
				throw new CallstackViewException(string.Format("No node at line {0}", nInWhichLine));
			// The POU name must match exactly; the comparison is case-sensitive.
			if (stWhichPOU != node.POUFullName)
				throw new CallstackViewException("Unexpected POU name " + node.POUFullName + " (expected: " + stWhichPOU + ")");
			TreeTableViewNode viewNode = _treeTableView.GetViewNode(node);
			if (viewNode == null)
				throw new CallstackViewException("Unable to determine TreeTableViewNode");
			// Selecting the row feeds GetSelectedNodes, which ShowCallStackPosition(true) expects
			// to return exactly one node.
			viewNode.Selected = true;
			// In throwing mode every failed check becomes a CallstackViewException, so this
			// returns only true or throws.
			return ShowCallStackPosition(true);
		}
		#endregion
	}
}
