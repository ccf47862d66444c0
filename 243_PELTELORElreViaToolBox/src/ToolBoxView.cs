/*
 * User control that shows the tool box model in a tree table view and follows the frame's front
 * editor view. A 250 ms timer compares the front editor view with the one seen last. On a switch,
 * it collects that view and its panes that implement IHasToolBoxItems and rebuilds the model;
 * otherwise it only refreshes enabled states. Tree selection changes update the cached selected
 * item and raise SelectedItemChanged. Dragging an enabled, draggable item starts a copy drag, and
 * a click on a category row toggles it.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ToolBox
{
	[TypeGuid("{C1AE3177-1406-49d2-937D-F185524C2AF6}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_tools.htm")]
	[AssociatedOnlineHelpTopic("core.ToolBox.View.chm::/ToolBox.htm")]
	public class ToolBoxView : UserControl, IToolBoxView3
	{
		#region Fields
		/// <summary>
		/// Editor view seen at the last tick; a reference comparison with the current one detects a
		/// switch.
		/// </summary>
		private IEditorView _editorViewInFront;
		/// <summary>
		/// Sources captured at the last switch, and null before the first timer tick;
		/// InvalidateItems reacts only to these.
		/// </summary>
		private IHasToolBoxItems[] _activeHTBIs;
		private ToolBoxTreeTableModel _model;
		private IToolBoxCategory _selectedCategory;
		private IToolBoxItem _selectedItem;
		private System.Windows.Forms.Timer _timer;
		private TreeTableView _treeTableView;
		private System.ComponentModel.IContainer components;
		private WeakMulticastDelegate _ehSelectedTabChanged;
		private WeakMulticastDelegate _ehSelectedItemChanged;
		private WeakMulticastDelegate _ehContentsChanged;
		#endregion

		public ToolBoxView()
		{
			InitializeComponent();

			// The model needs this view, so it is created after InitializeComponent, which leaves
			// the tree's Model null.
			_model = new ToolBoxTreeTableModel(this);
			_treeTableView.Model = _model;
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#region Windows Form Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ToolBoxView));
			this._timer = new System.Windows.Forms.Timer(components);
			this._treeTableView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this.SuspendLayout();
			// 
			// _timer
			// 
			this._timer.Enabled = true;
			this._timer.Interval = 250;
			this._timer.Tick += new System.EventHandler(this.OnTimer);
			// 
			// _treeTableView
			// 
			this._treeTableView.BackColor = System.Drawing.SystemColors.Control;
			this._treeTableView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			resources.ApplyResources(this._treeTableView, "_treeTableView");
			this._treeTableView.DoNotShrinkColumnsAutomatically = false;
			this._treeTableView.ForceFocusOnClick = false;
			this._treeTableView.GridLines = false;
			this._treeTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this._treeTableView.HideSelection = false;
			this._treeTableView.ImmediateEdit = false;
			this._treeTableView.Indent = 20;
			this._treeTableView.KeepColumnWidthsAdjusted = true;
			this._treeTableView.Model = null;
			this._treeTableView.MultiSelect = false;
			this._treeTableView.Name = "_treeTableView";
			this._treeTableView.OpenEditOnDblClk = false;
			this._treeTableView.ReadOnly = false;
			this._treeTableView.Scrollable = true;
			this._treeTableView.ShowLines = false;
			this._treeTableView.ShowPlusMinus = true;
			this._treeTableView.ShowRootLines = true;
			this._treeTableView.SelectionChanged += new System.EventHandler(this.OnTreeTableViewSelectionChanged);
			this._treeTableView.NodeDrag += new PELTELOR.ElreVia.Controls.Controls.TreeTableViewDragEventHandler(this.OnTreeTableViewNodeDrag);
			this._treeTableView.Click += new System.EventHandler(this.OnTreeTableViewClick);
			// 
			// ToolBoxView
			// 
			this.Controls.Add(this._treeTableView);
			resources.ApplyResources(this, "$this");
			this.Name = "ToolBoxView";
			this.ResumeLayout(false);
		}
		#endregion
		#region IToolBoxView Members

		/// <summary>
		/// Gets or sets the currently selected item in the toolbox.
		/// </summary>
		/// <value>The selected item.</value>
		public IToolBoxItem SelectedItem
		{
			get
			{
				return _selectedItem;
			}
			set
			{
				// Null is rejected. If the item has no node, for example because it has no
				// category, nothing happens. The getter returns the cached value kept by
				// OnTreeTableViewSelectionChanged, not the value passed here.
				if(value == null) throw new ArgumentNullException();
				ToolBoxItemNode tbin = _model.FindItemNode(value);
				TreeTableViewNode node = _treeTableView.GetViewNode(tbin);
				if(node != null)
				{
					node.Selected = true;
					node.Focus(0);
				}
			}
		}

		/// <summary>
		/// Determines if the toolbox supports a standard command.
		/// </summary>
		/// <param name="commandGuid">A command guid.</param>
		/// <returns>Current status of the standard command.</returns>
		public bool CanExecuteStandardCommand(Guid commandGuid)
		{
			return false;
		}

		/// <summary>
		/// An array containing the panes of this view.
		/// </summary>
		/// <value>The panes.</value>
		public Control[] Panes
		{
			get { return new Control[] { _treeTableView }; }
		}

		/// <summary>
		/// The main control of the view.
		/// </summary>
		/// <value>The control.</value>
		public Control Control
		{
			get { return this; }
		}

		/// <summary>
		/// Gets the large icon of the view.
		/// </summary>
		/// <value>The large icon.</value>
		public Icon LargeIcon
		{
			// The view has no separate large icon and returns the small one.
			get { return SmallIcon; }
		}

		/// <summary>
		/// Gets the description of the view.
		/// </summary>
		/// <value>The description.</value>
		public string Description
		{
			get { return Caption; }
		}

		/// <summary>
		/// Gets the caption of the view.
		/// </summary>
		/// <value>The caption.</value>
		public string Caption
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ToolBox_Name");
			}
		}

		/// <summary>
		/// Gets the default position of the view.
		/// </summary>
		/// <value>The default position.</value>
		public DockingPosition DefaultDockingPosition
		{
			get { return ElreVia.Core.Views.DockingPosition.Left; }
		}

		/// <summary>
		/// Executes a standard command.
		/// </summary>
		/// <param name="commandGuid">A command guid.</param>
		public void ExecuteStandardCommand(Guid commandGuid)
		{
		}

		/// <summary>
		/// Gets the adequate small icon.
		/// </summary>
		/// <value>The small icon.</value>
		public Icon SmallIcon
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.ToolBox.Resources.ToolBoxSmall.ico");
			}
		}

		/// <summary>
		/// Gets the possible docking positions of the view.
		/// </summary>
		/// <value>The possible docking positions.</value>
		public DockingPosition PossibleDockingPositions
		{
			get { return ElreVia.Core.Views.DockingPosition.Right | ElreVia.Core.Views.DockingPosition.Left; }
		}

		/// <summary>
		/// Invalidates all items corresponding to the given item container.
		/// </summary>
		/// <param name="htbi">A tool box item container.</param>
		public void InvalidateItems(IHasToolBoxItems htbi)
		{
			if(htbi == null) throw new ArgumentNullException("htbi");
			// Rebuilds only when the container is among the sources captured at the last switch;
			// Rebuild can still decide the list is unchanged and only refresh.
			if(_activeHTBIs != null && Array.IndexOf(_activeHTBIs, htbi) >= 0)
			{
				RebuildToolBox();
			}
		}

		public bool IsCategoryExpanded(IToolBoxCategory category)
		{
			ToolBoxCategoryNode catNode = _model.FindCategoryNode(category);
			TreeTableViewNode node = _treeTableView.GetViewNode(catNode);
			// A category with no node, or no view node, reports false.
			return node != null && node.Expanded;
		}

		public void ExpandCategory(IToolBoxCategory category)
		{
			ToolBoxCategoryNode catNode = _model.FindCategoryNode(category);
			TreeTableViewNode node = _treeTableView.GetViewNode(catNode);
			if(node != null)
			{
				node.Expand();
			}
		}

		public void CollapseCategory(IToolBoxCategory category)
		{
			ToolBoxCategoryNode catNode = _model.FindCategoryNode(category);
			TreeTableViewNode node = _treeTableView.GetViewNode(catNode);
			if(node != null)
			{
				node.Collapse();
			}
		}
		#endregion
		#region Methods
		private void UpdateToolBox()
		{
			try
			{
				// Model events are grouped between BeginUpdate and EndUpdate; the finally block
				// closes the update even if the model throws.
				_treeTableView.BeginUpdate();
				_model.Update();
			}
			finally
			{
				_treeTableView.EndUpdate();
			}
		}

		private void RebuildToolBox()
		{
			ToolBoxItemNode nodeToSelect = null;
			try
			{
				_treeTableView.BeginUpdate();
				// _activeHTBIs may still be null here; Rebuild treats null as no sources.
				nodeToSelect = _model.Rebuild(_activeHTBIs);
			}
			finally
			{
				_treeTableView.EndUpdate();
			}
			// The first item is selected only after a real rebuild, once the update bracket is
			// closed.
			if(nodeToSelect != null)
			{
				this.SelectedItem = nodeToSelect.ToolBoxItem;
			}
		}

		/// <summary>
		/// Order is the editor view itself, then its panes in pane order; with no front editor view
		/// the result is an empty array.
		/// </summary>
		private static IHasToolBoxItems[] GetActiveHTBIs()
		{
			ArrayList arrayList = new ArrayList();
			IEditorView ev = APEnvironment.Engine.Frame.EditorViewInFront;
			if(ev != null)
			{
				if(ev is IHasToolBoxItems)
				{
					arrayList.Add(ev);
				}
				Control[] panes = ev.Panes;
				if(panes != null)
				{
					foreach(Control pane in panes)
					{
						if(pane is IHasToolBoxItems)
						{
							arrayList.Add(pane);
						}
					}
				}
			}
			IHasToolBoxItems[] result = new IHasToolBoxItems[arrayList.Count];
			arrayList.CopyTo(result);
			return result;
		}

		/// <summary>
		/// On each tick, a switched front view triggers a full rebuild; otherwise only enabled
		/// states are refreshed.
		/// </summary>
		private void OnTimer(object sender, EventArgs e)
		{
			IEditorView currentEditorViewInFront = APEnvironment.Engine.Frame.EditorViewInFront;
			if(currentEditorViewInFront != _editorViewInFront)
			{
				_editorViewInFront = currentEditorViewInFront;
				_activeHTBIs = GetActiveHTBIs();
				RebuildToolBox();
			}
			else
			{
				UpdateToolBox();
			}
		}

		/// <summary>
		/// Called by the model after a rebuild replaces the tree.
		/// </summary>
		internal void RaiseContentsChanged()
		{
			OnContentsChanged(EventArgs.Empty);
		}

		#endregion
		#region Events
		public event EventHandler SelectedTabChanged
		{
			add { _ehSelectedTabChanged = WeakMulticastDelegate.CombineUnique(_ehSelectedTabChanged, value); }
			remove { _ehSelectedTabChanged = WeakMulticastDelegate.Remove(_ehSelectedTabChanged, value); }
		}
		protected virtual void OnSelectedTabChanged(EventArgs e)
		{
			if(_ehSelectedTabChanged != null)
				_ehSelectedTabChanged.Invoke(new object[] { this, e });
		}

		public event EventHandler SelectedItemChanged
		{
			add { _ehSelectedItemChanged = WeakMulticastDelegate.CombineUnique(_ehSelectedItemChanged, value); }
			remove { _ehSelectedItemChanged = WeakMulticastDelegate.Remove(_ehSelectedItemChanged, value); }
		}
		protected virtual void OnSelectedItemChanged(EventArgs e)
		{
			if(_ehSelectedItemChanged != null)
				_ehSelectedItemChanged.Invoke(new object[] { this, e });
		}

		public event EventHandler ContentsChanged
		{
			add { _ehContentsChanged = WeakMulticastDelegate.CombineUnique(_ehContentsChanged, value); }
			remove { _ehContentsChanged = WeakMulticastDelegate.Remove(_ehContentsChanged, value); }
		}
		protected virtual void OnContentsChanged(EventArgs e)
		{
			if(_ehContentsChanged != null)
				_ehContentsChanged.Invoke(new object[] { this, e });
		}
		#endregion
		private static bool HasToolBoxItems(IHasToolBoxItems htbi)
		{
			if(htbi == null) return false;
			if(htbi is IHasToolBoxItems2) return ((IHasToolBoxItems2)htbi).HasToolBoxItems;
			IToolBoxItem[] items = htbi.ToolBoxItems;
			return items != null && items.Length > 0;
		}
		private void OnTreeTableViewSelectionChanged(object sender, EventArgs e)
		{
			// Only a single selected node counts; none or several selected means no selection.
			TreeTableViewNode node = _treeTableView.SelectedNodes.Count == 1 ? _treeTableView.SelectedNodes[0] : null;
			ITreeTableNode stn = _treeTableView.GetModelNode(node);

			ToolBoxCategoryNode catNode;
			ToolBoxItemNode itemNode;

			if(stn is ToolBoxItemNode)
			{
				// An item's category comes from its parent node, so selecting an item also sets
				// the category.
				catNode = stn.Parent as ToolBoxCategoryNode;
				itemNode = (ToolBoxItemNode)stn;
			}
			else if(stn is ToolBoxCategoryNode)
			{
				catNode = (ToolBoxCategoryNode)stn;
				itemNode = null;
			}
			else
			{
				catNode = null;
				itemNode = null;
			}
			IToolBoxCategory tbc = (catNode == null ? null : catNode.ToolBoxCategory);
			IToolBoxItem tbi = (itemNode == null ? null : itemNode.ToolBoxItem);
			// Reference comparison: SelectedItemChanged fires only when the item changes. Moving
			// between category rows while no item is selected raises nothing.
			bool changedItem = (_selectedItem != tbi);
			_selectedCategory = tbc;
			_selectedItem = tbi;
			if(changedItem)
			{
				this.OnSelectedItemChanged(EventArgs.Empty);
			}
		}

		private void OnTreeTableViewNodeDrag(object sender, TreeTableViewDragEventArgs e)
		{
			// The tree's current selection is copied into the cached fields first, so SelectedItem
			// below matches the tree.
			this.OnTreeTableViewSelectionChanged(this, EventArgs.Empty);
			IToolBoxItem tbi = this.SelectedItem;
			if(tbi != null && tbi.Draggable && tbi.Enabled)
			{
				// The drag data is the item itself, with Copy as the only allowed effect; disabled
				// or non-draggable items start no drag.
				DoDragDrop(tbi, DragDropEffects.Copy);
			}
		}

		private void OnTreeTableViewClick(object sender, EventArgs e)
		{
			// The click position is the current mouse position converted to tree coordinates, so a
			// click anywhere on a category row toggles it.
			Point pt = _treeTableView.PointToClient(Control.MousePosition);
			TreeTableViewNode node = this._treeTableView.GetNodeAt(pt.X, pt.Y);
			if(_treeTableView.GetModelNode(node) is ToolBoxCategoryNode)
				node.Toggle();
		}
	}
}
