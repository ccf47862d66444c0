/*
 * Lets the user edit how toolbox items are grouped under tags, working on an in-memory tree built
 * from a ToolBoxTagManager. The constructor copies every tag and its item list into a
 * ManageTagsAndItemsModel of TagOrItemNode roots and children, and shows it in a tree-table view.
 * Toolbar buttons, the Delete key and drag-and-drop change that tree; only tags the model treats
 * as user-defined may be removed, or have items dropped into or taken out of them. The manager
 * itself is only queried, never changed, and the edited roots are read back through GetAllNodes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.ToolBox
{
	#region Dialog
	[PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopicAttribute("core_visualization.chm::/_visu_dlg_configure_tags_and_items.htm")]
	public class ManageTagsAndItemsDialog : System.Windows.Forms.Form
	{
		#region Fields
		/// <summary>
		/// Queried for whether a tag is user-defined and for a new tag's initial visibility; the
		/// dialog never modifies it.
		/// </summary>
		private ToolBoxTagManager _toolBoxTagManager = null;
		/// <summary>
		/// The tree being edited; each root is a tag node and each child an item node.
		/// </summary>
		private ManageTagsAndItemsModel _assignModel = null;
		#endregion // Fields

		#region Overrides
		/// <summary>
		/// Disposes the designer container only on an explicit dispose, then lets the base form
		/// release its own resources.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();

			base.Dispose(disposing);
		}
		#endregion

		#region Designer generated Code
		private System.ComponentModel.IContainer components = null;
		private TD.SandBar.ToolBar _toolBar;
		private TD.SandBar.ButtonItem _addTagItem;
		private TD.SandBar.ButtonItem _removeTagItem;
		private PELTELOR.ElreVia.Controls.Controls.TreeTableView _ttvTags;
		private System.Windows.Forms.Button button_cancel;
		private System.Windows.Forms.Button button_ok;
		private System.Windows.Forms.Panel panel1;

		/// <summary>
		/// The toolbar and its buttons are not created here; InitializeToolbars builds them at run
		/// time and places them in panel1.
		/// </summary>
		private void InitializeComponent() 
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ManageTagsAndItemsDialog));
			this._ttvTags = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this.button_cancel = new System.Windows.Forms.Button();
			this.button_ok = new System.Windows.Forms.Button();
			this.panel1 = new System.Windows.Forms.Panel();
			this.SuspendLayout();

			//
			// _ttvTags
			//
			this._ttvTags.AllowColumnReorder = false;
			resources.ApplyResources(this._ttvTags, "_ttvTags");
			this._ttvTags.AutoRestoreSelection = false;
			this._ttvTags.BackColor = System.Drawing.SystemColors.Window;
			this._ttvTags.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._ttvTags.DoNotShrinkColumnsAutomatically = true;
			this._ttvTags.ForceFocusOnClick = true;
			this._ttvTags.GridLines = false;
			this._ttvTags.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this._ttvTags.ImmediateEdit = true;
			this._ttvTags.Indent = 20;
			this._ttvTags.KeepColumnWidthsAdjusted = true;
			this._ttvTags.Model = null;
			this._ttvTags.MultiSelect = false;
			this._ttvTags.Name = "_ttvTags";
			this._ttvTags.NoSearchStrings = false;
			this._ttvTags.OpenEditOnDblClk = false;
			this._ttvTags.ReadOnly = false;
			this._ttvTags.Scrollable = true;
			this._ttvTags.ShowLines = true;
			this._ttvTags.ShowPlusMinus = true;
			this._ttvTags.ShowRootLines = true;
			this._ttvTags.ToggleOnDblClk = false;
			this._ttvTags.NodeDrag += new PELTELOR.ElreVia.Controls.Controls.TreeTableViewDragEventHandler(this.OnTreeTableViewNodeDrag);
			this._ttvTags.DragDrop += new System.Windows.Forms.DragEventHandler(this.OnDragDrop);
			this._ttvTags.DragEnter += new System.Windows.Forms.DragEventHandler(this.OnDragEnter);
			this._ttvTags.KeyDown += new System.Windows.Forms.KeyEventHandler(this._ttvTags_KeyDown);
			//
			// button_cancel
			//
			resources.ApplyResources(this.button_cancel, "button_cancel");
			this.button_cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.button_cancel.Name = "button_cancel";
			this.button_cancel.UseVisualStyleBackColor = true;
			//
			// button_ok
			// 
			resources.ApplyResources(this.button_ok, "button_ok");
			this.button_ok.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.button_ok.Name = "button_ok";
			this.button_ok.UseVisualStyleBackColor = true;
			//
			// panel1
			// 
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Name = "panel1";
			//
			// ManageTagsAndItemsDialog
			// 
			this.AcceptButton = this.button_ok;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.button_cancel;
         
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.button_ok);
			this.Controls.Add(this.button_cancel);
			this.Controls.Add(this._ttvTags);

			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ManageTagsAndItemsDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		#region Construction
		/// <summary>
		/// Initialize must finish before the model is handed to the view, so the view's first read
		/// sees the full tree and the model's manager reference is already set for the icon lookup
		/// in GetValue.
		/// </summary>
		public ManageTagsAndItemsDialog(ToolBoxTagManager toolBoxTagManager)
		{
			InitializeComponent();
			_toolBoxTagManager = toolBoxTagManager;
			_assignModel = new ManageTagsAndItemsModel();
			_assignModel.Initialize(toolBoxTagManager);
			this._ttvTags.Model = _assignModel;

			if (this.DesignMode == false)
			{
				InitializeToolbars();
			}

		}
		#endregion Construction

		#region Create Toolbars
		/// <summary>
		/// Builds the add and remove buttons with icons and tooltips from resources, groups them in
		/// one toolbar and docks it at the top of panel1.
		/// </summary>
		private void InitializeToolbars()
		{
			this.SuspendLayout();
			//
			// AddTagItem
			// 
			_addTagItem = new TD.SandBar.ButtonItem();
			_addTagItem.BeginGroup = true;
			_addTagItem.Enabled = true;
			_addTagItem.Text = string.Empty;
			_addTagItem.Icon = APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.ToolBox.Resources.AddSmall.ico");
			_addTagItem.Activate += new EventHandler(OnAddTag);
			_addTagItem.ToolTipText = PELTELOR.ElreVia.ToolBox.Strings.AddTag_Description;

			//
			// RemoveTagItem
			// 
			_removeTagItem = new TD.SandBar.ButtonItem();
			_removeTagItem.BeginGroup = true;
			_removeTagItem.Enabled = true;
			_removeTagItem.Text = string.Empty;
			_removeTagItem.Icon = APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.ToolBox.Resources.RemoveSmall.ico");
			_removeTagItem.Activate += new EventHandler(OnRemoveTag);
			_removeTagItem.ToolTipText = PELTELOR.ElreVia.ToolBox.Strings.RemoveTag_Description;
			//
			// _toolBar
			//
			_toolBar = new TD.SandBar.ToolBar();
			_toolBar.Guid = new Guid("{F58CEDA1-0ABE-40C1-AA0E-599EC556608B}");
			_toolBar.Items.AddRange(new TD.SandBar.ToolbarItemBase[] {_addTagItem,_removeTagItem});
			_toolBar.Name = "_toolBar";
			_toolBar.Renderer = new TD.SandBar.WhidbeyRenderer();
			_toolBar.Dock = DockStyle.Top;
			_toolBar.Visible = true;
			panel1.Controls.Add(_toolBar);

			this.ResumeLayout();		
		}
		#endregion Create Toolbars

		#region TreeTableView Events

		/// <summary>
		/// Starts a copy drag whose payload is the names of the selected nodes joined by CRLF, for
		/// example "A\r\nB" for two nodes; blank names and non-TagOrItemNode entries are skipped.
		/// </summary>
		private void OnTreeTableViewNodeDrag(object sender, PELTELOR.ElreVia.Controls.Controls.TreeTableViewDragEventArgs e)
		{
			List<string> items = new List<string>();
			foreach (PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode node in _ttvTags.SelectedNodes)
			{
				TagOrItemNode itemNode = _ttvTags.GetModelNode(node) as TagOrItemNode;
				if (itemNode != null && string.IsNullOrWhiteSpace(itemNode.Name) == false)
				{
					items.Add(itemNode.Name);
				}
			}

			System.Windows.Forms.DataObject data = new System.Windows.Forms.DataObject(String.Join("\r\n", items));
			_ttvTags.DoDragDrop(data, DragDropEffects.Copy);
		}

		/// <summary>
		/// Moves the single selected node to the drop target; the drag payload is only checked for
		/// being a string, and the node to move comes from the current selection.
		/// </summary>
		private void OnDragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			e.Effect = System.Windows.Forms.DragDropEffects.None;

			string strName = e.Data.GetData(typeof(System.String)) as System.String;
			if (strName != null && _ttvTags.SelectedNodes.Count == 1)
			{
				System.Drawing.Point cr = _ttvTags.PointToClient(new System.Drawing.Point(e.X, e.Y));
				PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode nodeTarget = _ttvTags.GetNodeAt(cr.X, cr.Y);
				PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode nodeSelected = _ttvTags.SelectedNodes[0];

				// only move items and tags with parents (root can not be moved)
				if (nodeTarget != null && nodeSelected != null && nodeSelected.Parent != null && nodeTarget != nodeSelected)
				{
					try
					{
						PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode nodeTop = nodeTarget;
						// Walks up to the target's root so that the same root can be reselected
						// after the tree is rebuilt, e.g. a drop on an item under the third tag
						// reselects root index 2.
						while (nodeTop.Parent != null)
							nodeTop = nodeTop.Parent;
						int indexSelectedNode = nodeTop.Index;
						_ttvTags.DeselectAll();
						_ttvTags.BeginUpdate();
						
						TagOrItemNode toiNodeSelected = _ttvTags.GetModelNode(nodeSelected) as TagOrItemNode;
						TagOrItemNode toiSelectedParentNode = _ttvTags.GetModelNode(nodeSelected.Parent) as TagOrItemNode;
						TagOrItemNode toiTargetParentNode = null;
						TagOrItemNode toiTarget = _ttvTags.GetModelNode(nodeTarget) as TagOrItemNode;
						int iIndexOfTarget = -1;
						// When the target is an item, the node is later inserted at the target's
						// position under the target's tag; when the target is a root tag, the
						// index stays -1 and the node is appended.
						if (nodeTarget.Parent != null)
						{
							toiTargetParentNode = _ttvTags.GetModelNode(nodeTarget.Parent) as TagOrItemNode;
							iIndexOfTarget = toiTargetParentNode.GetIndex(toiTarget);
						}

						// test if item is deleteable
						if (_toolBoxTagManager.IsUserDefined(toiSelectedParentNode.Tag as IToolBoxTag))
						{  // delete userdefined node and its children
							TagOrItemNode toiTestNode = toiTargetParentNode!= null ? toiTargetParentNode : toiTarget;
							if (toiTestNode.Tag is IToolBoxTag && _assignModel.IsUserdefined(toiTestNode.Tag as IToolBoxTag))
							{
								int index = toiSelectedParentNode.GetIndex(toiNodeSelected);
								toiSelectedParentNode.RemoveChild(toiNodeSelected);
								_assignModel.RaiseRemoved(new PELTELOR.ElreVia.Controls.Controls.TreeTableModelEventArgs(toiSelectedParentNode, index, toiNodeSelected));
							}
						}
						// add selected node to target, if target is defined
						if (toiTarget != null || toiTargetParentNode != null)
						{
							// The destination is the target's parent tag for an item target, or
							// the target itself for a tag target.
							TagOrItemNode toiTestTarget = toiTargetParentNode != null ? toiTargetParentNode : toiTarget;
							if (toiTestTarget.Tag is IToolBoxTag && _assignModel.IsUserdefined(toiTestTarget.Tag as IToolBoxTag))
							{
								if (iIndexOfTarget != -1)
								{
									toiTestTarget.InsertChild(iIndexOfTarget, toiNodeSelected);
								}
								else
								{
									toiTestTarget.AddChild(toiNodeSelected);
								}
								// For an append the reported index is the new last position, e.g.
								// a tag that held 3 children reports index 3.
								_assignModel.RaiseInserted(new PELTELOR.ElreVia.Controls.Controls.TreeTableModelEventArgs(toiTestTarget, iIndexOfTarget != -1 ? iIndexOfTarget : (toiTestTarget.ChildCount - 1), toiNodeSelected));
							}
						}
						// The view was deselected before the change, so the root found earlier is
						// selected and focused again.
						_ttvTags.Nodes[indexSelectedNode].Selected = true;
						_ttvTags.Nodes[indexSelectedNode].Focus(0);
					}
					finally
					{
						// EndUpdate runs even if the move throws, so the view does not stay in
						// update mode.
						_ttvTags.EndUpdate();
					}
				}
			}
		}
		
		/// <summary>
		/// Allows a copy drop only for a non-blank string payload and exactly one selected node
		/// that has a parent; in every other case the effect stays None.
		/// </summary>
		private void OnDragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			e.Effect = System.Windows.Forms.DragDropEffects.None;

			System.String s = e.Data.GetData(typeof(System.String)) as System.String;
			if (s != null && string.IsNullOrWhiteSpace(s.Trim()) == false)
				if (_ttvTags.SelectedNodes.Count == 1 && _ttvTags.SelectedNodes[0].Parent != null)
				{
					e.Effect = DragDropEffects.Copy;
					return; // check only first matching element
				}

			return;
		}
		#endregion // TreeTableView Events

		#region Toolbar Events

		/// <summary>
		/// Creates a new root tag from the name and description entered in AddTagDialog, which is
		/// given the current roots; the new tag is not known to the manager, so the model treats it
		/// as user-defined.
		/// </summary>
		private void OnAddTag(object sender, System.EventArgs e)
		{
			AddTagDialog dlg = new AddTagDialog(_assignModel.GetAllNodes());
			if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{				
				UserdefinedToolBoxTag user = new UserdefinedToolBoxTag(dlg.TagName, dlg.TagDescription);
				TagOrItemNode node = new TagOrItemNode(user.Text, _toolBoxTagManager.IsVisible(user), user, _assignModel, null);
				_assignModel.AddRootNode(node);
			}
			return; 
		}
		/// <summary>
		/// A user-defined tag is removed from the roots with all its children; an item is removed
		/// from its parent only when that parent tag is user-defined; built-in tags and their items
		/// stay.
		/// </summary>
		private void OnRemoveTag(object sender, System.EventArgs e)
		{
			foreach (PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode node in _ttvTags.SelectedNodes)
			{
				TagOrItemNode toiNode = _ttvTags.GetModelNode(node) as TagOrItemNode;
				if (toiNode != null && toiNode.Tag is IToolBoxTag && _assignModel.IsUserdefined(toiNode.Tag as IToolBoxTag))
				{  // only delete userdefined nodes
					_assignModel.Remove(toiNode);
				}
				else if (toiNode != null && toiNode.Tag is IToolBoxItem)
				{
					TagOrItemNode toiParentNode = _ttvTags.GetModelNode(node.Parent) as TagOrItemNode;
					if (toiParentNode != null && _assignModel.IsUserdefined(toiParentNode.Tag as IToolBoxTag))
					{
						int index = toiParentNode.GetIndex(toiNode);
						toiParentNode.RemoveChild(toiNode);
						_assignModel.RaiseRemoved(new PELTELOR.ElreVia.Controls.Controls.TreeTableModelEventArgs(toiParentNode, index, toiNode));
					}
				}
			}
		}
		#endregion // Toolbar Events

		/// <summary>
		/// Returns the edited roots; each root carries its visibility flag and its children.
		/// </summary>
		public TagOrItemNode[] GetAllNodes()
		{
			return _assignModel.GetAllNodes();
		}

		private void _ttvTags_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Delete)
			{
				// Both arguments are null, which works because OnRemoveTag only reads the view's
				// selection.
				OnRemoveTag(null, null);
			}
		}
	}
	#endregion

	#region Model
	/// <summary>
	/// Tree-table model for the dialog with two columns: the tag or item name with an icon, and a
	/// checkbox for the Active state.
	/// </summary>
	public class ManageTagsAndItemsModel : DefaultTreeTableModel
	{
		#region Fields

		private ToolBoxTagManager _toolBoxTagManager = null;

		#endregion // Fields

		#region Construction
		public ManageTagsAndItemsModel()
			: base()
		{
			// The column order must match COLIDX_NAME and COLIDX_VISIBLE in TagOrItemNode.
			AddColumn(PELTELOR.ElreVia.ToolBox.Strings.Tags, System.Windows.Forms.HorizontalAlignment.Left, PELTELOR.ElreVia.Controls.Controls.IconLabelTreeTableViewRenderer.NormalString, PELTELOR.ElreVia.Controls.Controls.IconTextBoxTreeTableViewEditor.TextBox, false);
			AddColumn(PELTELOR.ElreVia.ToolBox.Strings.Active, System.Windows.Forms.HorizontalAlignment.Left, PELTELOR.ElreVia.Controls.Controls.CheckBoxTreeTableViewRenderer.CheckBox, PELTELOR.ElreVia.Controls.Controls.CheckBoxTreeTableViewEditor.CheckBox, true);
		}
		#endregion // Construction

		#region Methodes
		/// <summary>
		/// Adds one root per tag from the manager, with that tag's items as children shown as
		/// visible, in the order the manager returns them.
		/// </summary>
		public void Initialize(ToolBoxTagManager toolBoxTagManager)
		{
			System.Collections.Generic.IEnumerator<IToolBoxTag> tags = toolBoxTagManager.GetAllTags().GetEnumerator();
			while (tags.MoveNext())
			{
				IToolBoxTag curTag = tags.Current;
				TagOrItemNode parent = new TagOrItemNode(curTag.Text, toolBoxTagManager.IsVisible(curTag), curTag, this, null);
				
				System.Collections.Generic.IEnumerator<IToolBoxItem> items = toolBoxTagManager.GetItemListOfTag(curTag).GetEnumerator();
				while (items.MoveNext())
				{
					IToolBoxItem curItem = items.Current;
					TagOrItemNode child = new TagOrItemNode(curItem.Name, true, curItem, this, parent);
					parent.AddChild(child);
				}
				AddRootNode(parent);
			}
			// The manager is stored only after the tree is built, so IsUserdefined cannot be used
			// before Initialize returns.
			_toolBoxTagManager = toolBoxTagManager;
		}

		internal ToolBoxTagManager ToolBoxManager
		{
			get { return _toolBoxTagManager; }
		}

		/// <summary>
		/// Returns true for a tag the manager marks as user-defined, and also for any tag the
		/// manager does not contain, such as one added through this dialog; returns false only for
		/// a built-in tag known to the manager.
		/// </summary>
		public bool IsUserdefined(IToolBoxTag tag)
		{
			Debug.Assert(tag != null, "tag != null");
			if (_toolBoxTagManager.ContainsTag(tag) && _toolBoxTagManager.IsUserDefined(tag))
			{// if tag is userdefined
				return true;
			}
			else if (_toolBoxTagManager.ContainsTag(tag) == false)
			{ // if userdefined
				return true;
			}
			return false;
		}

		internal void Add(PELTELOR.ElreVia.Controls.Controls.ITreeTableNode node)
		{
			AddRootNode(node);
		}

		internal void Remove(PELTELOR.ElreVia.Controls.Controls.ITreeTableNode node)
		{
			RemoveRootNode(node);
		}

		internal void Remove(int nIndex)
		{
			RemoveRootNode(nIndex);
		}

		internal void Insert(int nIndex, PELTELOR.ElreVia.Controls.Controls.ITreeTableNode node)
		{
			InsertRootNode(nIndex, node);
		}
		/// <summary>
		/// The change event uses the root sentinel as parent, which fits because only root nodes
		/// have an editable column.
		/// </summary>
		public void UpdateNode(TagOrItemNode node)
		{
			RaiseChanged(new PELTELOR.ElreVia.Controls.Controls.TreeTableModelEventArgs(Sentinel, Sentinel.GetIndex(node), node));
		}

		/// <summary>
		/// Copies the current roots into an array in display order; an entry is null if a root is
		/// not a TagOrItemNode.
		/// </summary>
		public TagOrItemNode[] GetAllNodes()
		{
			TagOrItemNode[] possibleTags = new TagOrItemNode[Sentinel.ChildCount];
			for (int i = 0; i < Sentinel.ChildCount; ++i)
			{
				possibleTags[i] = Sentinel.GetChild(i) as TagOrItemNode;
			}
			return possibleTags;
		}


		#endregion // Methodes
	}
	#endregion

	/// <summary>
	/// A tree node that holds either an IToolBoxTag (a root) or an IToolBoxItem (a child), together
	/// with its name, its visibility flag and the model used to report changes.
	/// </summary>
	public class TagOrItemNode : PELTELOR.ElreVia.Controls.Controls.ITreeTableNode
	{
		public TagOrItemNode(string stName, bool bVisible, object tag, ManageTagsAndItemsModel model, TagOrItemNode parent)
		{
			_stName = stName;
			_bVisible = bVisible;
			_tag = tag;
			_model = model;
			_parent = parent;
		}

		#region Fields

		TagOrItemNode _parent = null;
		readonly ManageTagsAndItemsModel _model = null;

		private List<TagOrItemNode>	_childNodes = new System.Collections.Generic.List<TagOrItemNode>();
		private System.String _stName = null;
		private System.Boolean _bVisible = false;
		private System.Object _tag = null;

		#endregion // Fields

		#region Constants

		/// <summary>
		/// These indices match the column order set in the ManageTagsAndItemsModel constructor.
		/// </summary>
		public const int COLIDX_NAME		= 0; // Column 'Tags shows the tags name
		public const int COLIDX_VISIBLE		= 1; // Column 'Active' shows if tag is is active

		/// <summary>
		/// Loaded once for the type; IMAGE_TAG is also the fallback for items that have no small
		/// icon.
		/// </summary>
		private static readonly System.Drawing.Image IMAGE_TAG = System.Drawing.Bitmap.FromHicon(APEnvironment.Engine.ResourceManager.GetIcon(typeof(TagNode), "PELTELOR.ElreVia.ToolBox.Resources.ToolBoxSmall.ico").Handle);
		private static readonly System.Drawing.Image IMAGE_TAG_USERDEF = System.Drawing.Bitmap.FromHicon(APEnvironment.Engine.ResourceManager.GetIcon(typeof(TagNode), "PELTELOR.ElreVia.ToolBox.Resources.ToolBoxUserdefSmall.ico").Handle);

		#endregion // Constants

		#region ITreeTableNode Members
		/// <summary>
		/// For the name column a tag gets the user-defined or the built-in tag image, an item gets
		/// its own small icon if it has one, and any other payload gives null. For the Active
		/// column a tag returns its bool flag, while any other node returns its payload object.
		/// </summary>
		public object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case COLIDX_NAME:
					if (_tag as IToolBoxTag != null)
                    {
                        return new IconLabelTreeTableViewCellData(_model.IsUserdefined(_tag as IToolBoxTag) ? IMAGE_TAG_USERDEF : IMAGE_TAG, _stName);
                    }
					else if (_tag as IToolBoxItem != null)
                    {
                        if ((_tag as IToolBoxItem).SmallIcon != null)
                        {
                            return new IconLabelTreeTableViewCellData(Bitmap.FromHicon((_tag as IToolBoxItem).SmallIcon.Handle), _stName);
                        }
                        return new IconLabelTreeTableViewCellData(IMAGE_TAG, _stName);
                    }
					return null;
				case COLIDX_VISIBLE:
					if (_tag as IToolBoxTag == null)	// check item
                    {
                        return _tag;
                    }
					return _bVisible;
				default:
                    return null;
			}
		}

		/// <summary>
		/// Only the Active column can be set, and value must be a bool or the cast throws; the
		/// model is then told the node changed.
		/// </summary>
		public void SetValue(int nColumnIndex, object value)
		{
			if (nColumnIndex == COLIDX_VISIBLE)
			{
				_bVisible = (bool)value;
				_model.UpdateNode(this);
			}
			else
			{
				throw new System.ArgumentOutOfRangeException("nColumnIndex");
			}
		}

		public System.Boolean HasChildren
		{
			get { return (_childNodes.Count > 0); }
		}

		public System.Int32 ChildCount
		{
			get { return _childNodes.Count; }
		}

		/// <summary>
		/// Compares by reference and returns -1 when the node is not a direct child.
		/// </summary>
		public System.Int32 GetIndex(PELTELOR.ElreVia.Controls.Controls.ITreeTableNode node)
		{
			int i = 0;
			foreach (TagOrItemNode n in _childNodes)
			{
				if (n == node)
				{
					return i;
				}
				i++;
			}
			return -1;
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
			
		}

		public void AddChild(TagOrItemNode node)
		{
			_childNodes.Add(node);
		}

		public void InsertChild(int iIndex, TagOrItemNode node)
		{
			_childNodes.Insert(iIndex, node);
		}

		public void RemoveChild(TagOrItemNode node)
		{
			_childNodes.Remove(node);
		}

		/// <summary>
		/// An index outside 0..ChildCount-1 returns null instead of throwing.
		/// </summary>
		public PELTELOR.ElreVia.Controls.Controls.ITreeTableNode GetChild(System.Int32 nIndex)
		{
			if ((nIndex < _childNodes.Count) && (nIndex >= 0))
            {
                return _childNodes[nIndex];
            }
			else
            {
                return null;
            }
		}

		/// <summary>
		/// The name is never editable, and the Active checkbox is editable only on root tag nodes,
		/// those without a parent.
		/// </summary>
		public bool IsEditable(System.Int32 nColumnIndex)
		{
			if (nColumnIndex == COLIDX_NAME)
			{
				return false;
			}
			return _parent == null;
		}
		#endregion

		#region Properties

		public PELTELOR.ElreVia.Controls.Controls.ITreeTableNode Parent
		{
			get { return _parent; }
		}

		public System.Boolean Visible
		{
			get { return _bVisible; }
		}

		public System.String Name
		{
			get { return _stName; }
		}

		public System.Object Tag
		{
			get { return _tag; }
		}
		#endregion	// Properties
	}


}
