using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Commands;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls.Collections;

namespace PELTELOR.ElreVia.Bookmarks
{
	/// <summary>
	/// Provides the bookmarks view control and functionality for the bookmarks view.
	/// </summary>
	[TypeGuid("{5FDA3317-F062-458B-B902-EE5405778092}")]
	[PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_bookmarks_view.htm")]
	public class BookmarksView : UserControl, IView
	{
		#region fields

		/// <summary>
		/// Represents the standard command guid for the edit select all menu item.
		/// </summary>
		private static readonly System.Guid GUID_EDITSELECTALL = new System.Guid("{1C36CA5E-E26D-4edc-9AB7-C7D87690C328}");
		/// <summary>
		/// Represents the standard command guid for the clear bookmarks menu item.
		/// </summary>
		private static readonly System.Guid GUID_EDITDELETE = new System.Guid("{C5AAECF0-F55A-4864-871E-4584D1CCC9AF}");

		/// <summary>
		/// Data format name used for drag and drop of bookmark nodes.
		/// </summary>
		private const string DND_FORMAT_NAME = "Bookmark";

		/// <summary>
		/// Control's model
		/// </summary>
		private BookmarkModel _model;

		#endregion

		#region constructors/destructor

		/// <summary>
		/// Creates an instance.
		/// </summary>
		public BookmarksView()
		{
			this.InitializeComponent();

			_btnClearBookmark.ToolTipText = Strings.ClearBookmarksSelected;
		}

		#endregion

		#region overridables

		/// <summary>
		/// OnLoad override.
		/// </summary>
		/// <param name="e">event arguments</param>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// create and assign model
			_model = new BookmarkModel(_treeTableView);
			_treeTableView.Model = _model;

			// set initial bookmark set
			IProject proj = APEnvironment.Engine.Projects.PrimaryProject;
			if (proj != null)
				_model.SetBookmarks(proj.Handle);

			this.UpdateControlStates();
		}

		/// <summary>
		/// OnHandleDestroyed override.
		/// </summary>
		/// <param name="e">event arguments</param>
		protected override void OnHandleDestroyed(EventArgs e)
		{
			base.OnHandleDestroyed(e);
		}

		#endregion

		#region methods

		/// <summary>
		/// Selects the item in the BookmarksView that represents the <paramref name="bookmark"/> parameter.
		/// </summary>
		/// <param name="bookmark">An <see cref="IBookmark"/> object which is to be found and selected.</param>
		public void Select(IBookmark bookmark)
		{
			// get the corresponding bookmark node
			BookmarkNode node = _model.GetBookmarkNode(bookmark);

			if (node != null)
			{
				// get the view node
				TreeTableViewNode viewnode = _treeTableView.GetViewNode(node);
				Debug.Assert(viewnode != null);

				// assure that it's selected and only that is
				_treeTableView.DeselectAll();
				viewnode.Selected = true;
				viewnode.Focus(0);
			}
		}

		/// <summary>
		/// Selects all nodes in the view.
		/// </summary>
		private void SelectAll()
		{
			try
			{
				_treeTableView.BeginUpdate();

				TreeTableViewNode node = _treeTableView.Nodes.Count > 0 ? _treeTableView.Nodes[0] : null;

				while (node != null)
				{
					node.Selected = true;
					node = node.NextVisibleNode;
				}
			}
			finally
			{
				_treeTableView.EndUpdate();
			}
		}

		/// <summary>
		/// Updates the state of the controls to the current selection
		/// </summary>
		private void UpdateControlStates()
		{
			bool bSelectedBookmark = (this.SelectedBookmarks.Length != 0);

			int nNumSelectedItems = this.SelectedBookmarks.Length;
			if (this.AllBookmarks.Length == 0)
			{
				// no bookmarks present
				_btnClearBookmark.Enabled = false;
				_btnNextBookmark.Enabled = false;
				_btnPreviousBookmark.Enabled = false;
			}
			else
			{
				// bookmarks present
				_btnClearBookmark.Enabled = true;

				TreeTableViewNode focusedViewNode = _treeTableView.FocusedNode;
				BookmarkNode focusedBm = _treeTableView.GetModelNode(focusedViewNode) as BookmarkNode;

				if (focusedBm != null)
				{
					//node with bm. Disable if first node
					if (focusedViewNode.Index > 0)
						_btnPreviousBookmark.Enabled = true;
					else
						_btnPreviousBookmark.Enabled = false;
					// disable if last node
					if (focusedViewNode.Index < (_treeTableView.GetNodeCount(false) - 1))
						_btnNextBookmark.Enabled = true;
					else
						_btnNextBookmark.Enabled = false;

					if (bSelectedBookmark == true)
						_btnClearBookmark.Enabled = true;
					else
						_btnClearBookmark.Enabled = false;
				}
				else
				{
					// non-bm node selected
					_btnClearBookmark.Enabled = false;
					_btnNextBookmark.Enabled = false;
					_btnPreviousBookmark.Enabled = false;
				}
			}
		}

		/// <summary>
		/// Gets the currently selected <see cref="IBookmark"/> objects.
		/// </summary>
		/// <returns>The currently selected <see cref="IBookmark"/> objects.</returns>
		private IBookmark[] SelectedBookmarks
		{
			get
			{
				IBookmark[] selectedBookmarks = new IBookmark[_treeTableView.SelectedNodes.Count];

				for (int i = 0; i < _treeTableView.SelectedNodes.Count; i++)
				{
					// get the selected tree table view node
					TreeTableViewNode viewNode = _treeTableView.SelectedNodes[i];

					// get the model node
					BookmarkNode node = (BookmarkNode)_treeTableView.GetModelNode(viewNode);
					selectedBookmarks[i] = node.Bookmark;
				}
				return selectedBookmarks;
			}
		}

		/// <summary>
		/// Gets all bookmarks
		/// </summary>
		/// <returns>All bookmarks</returns>
		private IBookmark[] AllBookmarks
		{
			get
			{
				IBookmark[] allBookmarks = new IBookmark[_model.Sentinel.ChildCount];

				for (int i = 0; i < _model.Sentinel.ChildCount; i++)
				{
					BookmarkNode node = (BookmarkNode)_model.Sentinel.GetChild(i);
					allBookmarks[i] = node.Bookmark;
				}
				return allBookmarks;
			}
		}

		#endregion
		
		#region IView Members

		/// <summary>
		/// Gets the caption of the view.
		/// </summary>
		public string Caption
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "BookmarksViewCaption");
			}
		}

		/// <summary>
		/// Gets the control of the view.
		/// </summary>
		public Control Control
		{
			get
			{
				return this;
			}
		}

		/// <summary>
		/// Gets the default docking position of the view.
		/// </summary>
		public DockingPosition DefaultDockingPosition
		{
			get
			{
				return DockingPosition.Bottom;
			}
		}

		/// <summary>
		/// Gets the description of the view.
		/// </summary>
		public string Description
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "BookmarksViewFactoryDescription");
			}
		}

		/// <summary>
		/// Gets the large icon of the view.
		/// </summary>
		public System.Drawing.Icon LargeIcon
		{
			get
			{
				return this.SmallIcon;
			}
		}

		/// <summary>
		/// Gets all panes within the view.
		/// </summary>
		public System.Windows.Forms.Control[] Panes
		{
			get
			{
				return new Control[] { _treeTableView };
			}
		}

		/// <summary>
		/// Gets the possible docking positions of the view.
		/// </summary>
		public DockingPosition PossibleDockingPositions
		{
			get
			{
				return DockingPosition.Floating | DockingPosition.Right | DockingPosition.Bottom;
			}
		}

		/// <summary>
		/// Gets the small icon of the view.
		/// </summary>
		public System.Drawing.Icon SmallIcon
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.Bookmarks.Resources.BookmarksViewSmall.ico");
			}
		}

		#endregion

		#region ICommandClient Members

		/// <summary>
		/// Indicates whether this object is able to execute a command.
		/// </summary>
		/// <param name="commandGuid">command identifier of the command to execute</param>
		/// <returns>flag indicating the command execution availability</returns>
		public bool CanExecuteStandardCommand(System.Guid commandGuid)
		{
			return (commandGuid == GUID_EDITDELETE && this.SelectedBookmarks.Length != 0) ||
				(commandGuid == GUID_EDITSELECTALL);
		}

		/// <summary>
		/// Executes the given command.
		/// </summary>
		/// <param name="commandGuid">command identifier of the command to execute</param>
		public void ExecuteStandardCommand(System.Guid commandGuid)
		{
			if (commandGuid == GUID_EDITDELETE)
				this.ClearBookmark();
			else if (commandGuid == GUID_EDITSELECTALL)
				this.SelectAll();
		}

		#endregion
	
		#region event handlers

		/// <summary>
		/// Is called when anthing changes in the treetable view
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnTreeTableViewSelectionChanged(object sender, System.EventArgs e)
		{
			this.UpdateControlStates();
		}

		/// <summary>
		/// Delete the selected bookmaks.
		/// </summary>
		private void ClearBookmark()
		{
			try
			{
				_treeTableView.BeginUpdate();

				foreach (IBookmark bm in this.SelectedBookmarks)
					APEnvironment.BookmarkMgr.ClearBookmark(bm.ProjectHandle, bm.ObjectGuid, bm.Position);
			}
			catch (System.Exception ex)
			{
				APEnvironment.Engine.MessageService.Prompt(ex.Message, PromptChoice.OK, PromptResult.OK);
			}
			finally
			{
				_treeTableView.EndUpdate();
			}
		}

		/// <summary>
		/// Select the corresponding source position if the view node is clicked.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnTreeTableViewDoubleClick(object sender, System.EventArgs e)
		{
			if (_treeTableView.FocusedNode == null)
				return;
			this.SetActive(_treeTableView.FocusedNode);
			this.GotoSourcePosition();
		}

		/// <summary>
		/// Select the source position of the current active bookmark node.
		/// </summary>
		public void GotoSourcePosition()
		{
			// just take the focused node
			TreeTableViewNode node = _treeTableView.FocusedNode;

			BookmarkNode bmnode = _treeTableView.GetModelNode(node) as BookmarkNode;
			if (bmnode != null)
				bmnode.GotoSourcePosition();
		}

		/// <summary>
		/// Sets the active bookmark node and updates the view.
		/// </summary>
		/// <param name="node">The node to be set active</param>
		public void SetActive(TreeTableViewNode node)
		{
			_treeTableView.BeginUpdate();

			APEnvironment.BookmarkMgr.ActiveBookmark = node.Index;

			_treeTableView.EndUpdate();
		}

		/// <summary>
		/// Select the previous bookmark node when the view button is clicked.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnToolbarButtonPreviousClick(object sender, System.EventArgs e)
		{
			TreeTableViewNode node = _treeTableView.FocusedNode;
			if (node != null)
			{
				// get parent node and set preview node to current
				int nNewIndex = node.Index;
				if (nNewIndex - 1 >= 0)
				{
					TreeTableViewNode viewNode = _treeTableView.GetNodeAtRow(nNewIndex - 1);
					BookmarkNode bmNode = _treeTableView.GetModelNode(viewNode) as BookmarkNode;

					if (bmNode != null)
					{
						_treeTableView.BeginUpdate();
						_treeTableView.DeselectAll();

						viewNode.Selected = true;
						viewNode.Focus(0);
						this.SetActive(viewNode);

						_treeTableView.EndUpdate();

						bmNode.GotoSourcePosition();
					}
				}
			}
		}

		/// <summary>
		/// Select the next bookmark node when the view button is clicked.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnToolbarButtonNextClick(object sender, System.EventArgs e)
		{
			TreeTableViewNode node = _treeTableView.FocusedNode;
			if (node != null)
			{
				// get next node and set it to node
				int nNewIndex = node.Index;
				if (nNewIndex + 1 < _treeTableView.GetNodeCount(false))
				{
					TreeTableViewNode viewNode = _treeTableView.GetNodeAtRow(nNewIndex + 1);
					BookmarkNode bmNode = _treeTableView.GetModelNode(viewNode) as BookmarkNode;

					if (bmNode != null)
					{
						_treeTableView.BeginUpdate();
						_treeTableView.DeselectAll();

						viewNode.Selected = true;
						viewNode.Focus(0);
						this.SetActive(viewNode);

						_treeTableView.EndUpdate();

						bmNode.GotoSourcePosition();
					}
				}
			}
		}

		/// <summary>
		/// Clear the currently selected bookmaks when the view button is clicked.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnToolbarButtonClearClick(object sender, System.EventArgs e)
		{
			this.ClearBookmark();
		}

		#region drag and drop handling

		/// <summary>
		/// Is called when a drag operation enters the control.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnTreeTableViewDragEnter(object sender, DragEventArgs e)
		{
			// we only allow a single node to be moved at a one time
			SelectedTreeTableViewNodeCollection nodes =
				e.Data.GetData(DND_FORMAT_NAME) as SelectedTreeTableViewNodeCollection;

			if (nodes != null && nodes.Count == 1)
				e.Effect = DragDropEffects.Move;
			else
				e.Effect = DragDropEffects.None;
		}

		/// <summary>
		/// Is called when a drag and drop operation is completed.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		/// <remarks>Here we need will move the selected tree node to a new position.</remarks>
		private void OnTreeTableViewDragDrop(object sender, DragEventArgs e)
		{
			e.Effect = DragDropEffects.None;

			// check whether the scenario is involved
			SelectedTreeTableViewNodeCollection nodes =
				e.Data.GetData(DND_FORMAT_NAME) as SelectedTreeTableViewNodeCollection;

			// check whether the scenario an be performed
			if (nodes != null && nodes.Count == 1)
			{
				// find the drop node (for all other situations)
				Point ptControl = _treeTableView.PointToClient(new Point(e.X, e.Y));
				TreeTableViewNode toViewNode = _treeTableView.GetNodeAt(ptControl.X, ptControl.Y);
				if (toViewNode == null)
				{
					// wasn't not found, bookmark was moved right below last tree item
					toViewNode = _treeTableView.GetNodeAtRow(_treeTableView.Nodes.Count - 1);
				}
				TreeTableViewNode fromViewNode = nodes[0];

				int nBmKeeper = APEnvironment.BookmarkMgr.ActiveBookmark;
				int nFrom = 0, nTo = 0;

				// check parameters
				if (toViewNode != null && fromViewNode != null &&
					toViewNode.Index < _treeTableView.Nodes.Count && toViewNode.Index != fromViewNode.Index)
				{
					try
					{
						nFrom = fromViewNode.Index;
						nTo = toViewNode.Index;
						
						// update active bookmark
						bool bMovingDown = (nBmKeeper == nFrom);

						_treeTableView.BeginUpdate();

						_treeTableView.DeselectAll();

						BookmarkNode node = _treeTableView.GetModelNode(nodes[0]) as BookmarkNode;

						// move item within model
						//bookmarks after node to remove, have changed their index
						if (nBmKeeper > nFrom)
							nBmKeeper -= 1;

						// remove from old position
						_model.Remove(nFrom);

						// perform insert
						_model.Insert(nTo, node);

						//bookmarks after node of insert, have changed their index
						if (nBmKeeper >= nTo)
							nBmKeeper += 1;

						if (bMovingDown == true)
							nBmKeeper = nTo;

						// select new nodes
						_treeTableView.Nodes[nTo].Selected = true;
						_treeTableView.Nodes[nTo].Focus(0);
					}
					finally
					{
						// firstly update bookmarks
						APEnvironment.BookmarkMgr.SetBookmarks(this.AllBookmarks);
						APEnvironment.BookmarkMgr.ActiveBookmark = nBmKeeper;

						_treeTableView.EndUpdate();
					}
				}
			}
		}

		/// <summary>
		/// Is called when a tree table view node is dragged.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnTreeTableViewNodeDrag(object sender, TreeTableViewDragEventArgs e)
		{
			// create drag and drop data object
			DataObject data = new DataObject(DND_FORMAT_NAME, _treeTableView.SelectedNodes);

			// enable dragging for the selected nodes
			_treeTableView.DoDragDrop(data, DragDropEffects.Move);
		}

		#endregion

		#endregion

		#region Designer-generated code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		/// <summary>
		/// Control
		/// </summary>
		private IContainer components;
		private ToolStrip _toolStrip;
		private TreeTableView _treeTableView;
		private ToolStripButton _btnPreviousBookmark;
		private ToolStripButton _btnNextBookmark;
		private ToolStripButton _btnClearBookmark;
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BookmarksView));
			this._toolStrip = new System.Windows.Forms.ToolStrip();
			this._btnPreviousBookmark = new System.Windows.Forms.ToolStripButton();
			this._btnNextBookmark = new System.Windows.Forms.ToolStripButton();
			this._btnClearBookmark = new System.Windows.Forms.ToolStripButton();
			this._treeTableView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this._toolStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// _toolStrip
			// 
			resources.ApplyResources(this._toolStrip, "_toolStrip");
			this._toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this._toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._btnPreviousBookmark,
            this._btnNextBookmark,
            this._btnClearBookmark});
			this._toolStrip.Name = "_toolStrip";
			// 
			// _btnPreviousBookmark
			// 
			resources.ApplyResources(this._btnPreviousBookmark, "_btnPreviousBookmark");
			this._btnPreviousBookmark.Name = "_btnPreviousBookmark";
			this._btnPreviousBookmark.Click += new System.EventHandler(this.OnToolbarButtonPreviousClick);
			// 
			// _btnNextBookmark
			// 
			resources.ApplyResources(this._btnNextBookmark, "_btnNextBookmark");
			this._btnNextBookmark.Name = "_btnNextBookmark";
			this._btnNextBookmark.Click += new System.EventHandler(this.OnToolbarButtonNextClick);
			// 
			// _btnClearBookmark
			// 
			this._btnClearBookmark.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this._btnClearBookmark, "_btnClearBookmark");
			this._btnClearBookmark.Name = "_btnClearBookmark";
			this._btnClearBookmark.Click += new System.EventHandler(this.OnToolbarButtonClearClick);
			// 
			// _treeTableView
			// 
			this._treeTableView.AllowColumnReorder = false;
			this._treeTableView.AutoRestoreSelection = false;
			this._treeTableView.BackColor = System.Drawing.SystemColors.Window;
			this._treeTableView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			resources.ApplyResources(this._treeTableView, "_treeTableView");
			this._treeTableView.DoNotShrinkColumnsAutomatically = false;
			this._treeTableView.ForceFocusOnClick = false;
			this._treeTableView.GridLines = false;
			this._treeTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this._treeTableView.HideSelection = false;
			this._treeTableView.ImmediateEdit = false;
			this._treeTableView.Indent = 20;
			this._treeTableView.KeepColumnWidthsAdjusted = true;
			this._treeTableView.Model = null;
			this._treeTableView.MultiSelect = true;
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
			this._treeTableView.DragDrop += new System.Windows.Forms.DragEventHandler(this.OnTreeTableViewDragDrop);
			this._treeTableView.DragEnter += new System.Windows.Forms.DragEventHandler(this.OnTreeTableViewDragEnter);
			this._treeTableView.DoubleClick += new System.EventHandler(this.OnTreeTableViewDoubleClick);
			this._treeTableView.SelectionChanged += new System.EventHandler(this.OnTreeTableViewSelectionChanged);
			this._treeTableView.NodeDrag += new PELTELOR.ElreVia.Controls.Controls.TreeTableViewDragEventHandler(this.OnTreeTableViewNodeDrag);
			// 
			// BookmarksView
			// 
			this.Controls.Add(this._treeTableView);
			this.Controls.Add(this._toolStrip);
			resources.ApplyResources(this, "$this");
			this.Name = "BookmarksView";
			this._toolStrip.ResumeLayout(false);
			this._toolStrip.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
