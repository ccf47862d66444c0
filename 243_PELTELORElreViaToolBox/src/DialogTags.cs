/*
 * Two dialogs and a command for the toolbox. AssignItemToTagsDialog lists user-defined tags in a
 * two-column tree table (name, check box). TagModel builds one flat TagNode row per tag from
 * parallel lists of tags and selections. Each TagNode holds its name and check state and reports
 * check changes back to its model, and SelectedTags reads the checked names once the dialog is
 * done. ToolBoxViewCommand opens the toolbox view through the engine frame. AddTagDialog collects
 * a name and description for a new tag and disables OK while the name matches an existing node.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.ToolBox
{
	#region AssignItemToTagsDialog 	
	[PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopic("core_visualization.chm::/_visu_dlg_configure_tags_and_items.htm")]
	public class AssignItemToTagsDialog : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private PELTELOR.ElreVia.Controls.Controls.TreeTableView _ttvTags;
		private System.Windows.Forms.Button button_cancel;
		private System.Windows.Forms.Button button_ok;
		private TagModel _assignModel;
		/// <summary>
		/// Reused by every SelectedTags read, so a list returned earlier is cleared and refilled by
		/// the next read.
		/// </summary>
		private List<string> _tags = new List<string>();
		
		public AssignItemToTagsDialog(ToolBoxTagManager toolBoxTagManager, List<IToolBoxTag> tags, List<bool> selections, bool bAdd)
		{
			InitializeComponent();			
			_assignModel = new TagModel();			
			// The model must exist before it is handed to the tree view on the next line, so the
			// view shows the filled rows.
			_assignModel.Initialize(toolBoxTagManager, tags, selections, bAdd);			
			_ttvTags.Model = _assignModel;
		}
		
		#region Dispose

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// AddTagDialog's InitializeComponent never assigns components, so there it stays
				// null and only the base dispose runs; here the designer always creates it.
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion

		public List<string> SelectedTags
		{
			get
			{
				_tags.Clear();
				// GetAllNodes is indexed like the tags list passed in, and tags that got no row
				// leave a null slot, so nulls are skipped.
				foreach (TagNode t in _assignModel.GetAllNodes())
				{
					if (t != null && t.IsSelected())
						_tags.Add(t.GetNodeTagName());
				}
				return _tags;
			}
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AssignItemToTagsDialog));
			this._ttvTags = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this.button_cancel = new System.Windows.Forms.Button();
			this.button_ok = new System.Windows.Forms.Button();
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
			// AssignItemToTagsDialog
			// 
			this.AcceptButton = this.button_ok;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.button_cancel;
			this.Controls.Add(this.button_ok);
			this.Controls.Add(this.button_cancel);
			this.Controls.Add(this._ttvTags);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AssignItemToTagsDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);
		}
		#endregion
	}
		
	public class TagModel : PELTELOR.ElreVia.Controls.Controls.DefaultTreeTableModel
	{
		private TagNode[] nodes;		

		public TagModel() : base()
		{
			// Column order fixes the indices TagNode uses: the read-only name column is 0 and the
			// editable check-box column is 1.
			this.AddColumn(Strings.Tags,
							HorizontalAlignment.Left,
							IconLabelTreeTableViewRenderer.NormalString,
							IconTextBoxTreeTableViewEditor.TextBox,
							false);
			this.AddColumn(Strings.Active, 
							HorizontalAlignment.Left,
							CheckBoxTreeTableViewRenderer.CheckBox,
							CheckBoxTreeTableViewEditor.CheckBox,
							true);
		}

		public void Initialize(ToolBoxTagManager toolBoxTagManager, List<IToolBoxTag> tags, List<bool> selections, bool bAdd)
		{
			// The two lists are parallel: selections[i] is read for each index i of tags.
			Debug.Assert(tags.Count == selections.Count);
			// The array is sized to all tags, not to the rows created, keeping node indices
			// aligned with the tags list.
			nodes = new TagNode[tags.Count];
			for (int i = 0; i < tags.Count; i++)
			{				
				// Only user-defined tags get a row. In add mode a tag is listed when it is not yet
				// selected, and in remove mode when it is. Every row starts unchecked. Example:
				// tags [A user, B built-in, C user], selections [true, false, false], bAdd true
				// gives nodes [null, null, C].
				if (toolBoxTagManager.IsUserDefined(tags[i]))
				{					
					if (bAdd && ! selections[i])
					{
						TagNode node = new TagNode(tags[i].Text, false, this);						
						this.AddRootNode(node);
						nodes[i] = node;
					}
					else if (! bAdd && selections[i])
						{
							TagNode node = new TagNode(tags[i].Text, false, this);
							this.AddRootNode(node);
							nodes[i] = node;
						}
				}
			}
		}

		public void UpdateNode(TagNode node)
		{
			// Rows are root nodes, so the sentinel is the parent and the node's index among the
			// roots tells the view which row to redraw.
			this.RaiseChanged(new TreeTableModelEventArgs(this.Sentinel, this.Sentinel.GetIndex(node), node));
		}

		public TagNode[] GetAllNodes()
		{
			return nodes;
		}
	}

	public class TagNode : PELTELOR.ElreVia.Controls.Controls.ITreeTableNode
	{
		private TagModel _model;
		private string _tagName;
		private bool _bSelected;
		
		public const int COLIDX_TAG = 0;
		public const int COLIDX_SELECTED = 1;
				
		public TagNode(string tag, bool bSelected, TagModel model)
		{			
			this._tagName = tag;
			this._bSelected = bSelected;
			this._model = model;													
		}		
		
		#region ITreeTableNode Members

		/// <summary>
		/// Loaded once, on first use of TagNode, through APEnvironment.Engine, so the engine has to
		/// be reachable by then.
		/// </summary>
		static readonly System.Drawing.Image IMAGE_TAG = System.Drawing.Bitmap.FromHicon(APEnvironment.Engine.ResourceManager.GetIcon(typeof(TagNode), 
			"PELTELOR.ElreVia.ToolBox.Resources.ToolBoxSmall.ico").Handle);

		public object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case COLIDX_TAG:
					return new IconLabelTreeTableViewCellData(IMAGE_TAG, _tagName);
				case COLIDX_SELECTED:
					return _bSelected;
				default:
					return null;
			}
		}

		/// <summary>
		/// Only the check-box column is writable. The new state is stored, then the model raises a
		/// change so the view repaints the row. Any other column throws.
		/// </summary>
		public void SetValue(int nColumnIndex, object value)
		{
			if (nColumnIndex == COLIDX_SELECTED)
			{
				this._bSelected = (bool)value;
				this._model.UpdateNode(this);
			}
			else
				throw new ArgumentOutOfRangeException("nColumnIndex");
		}

		public bool HasChildren
		{
			get { return false; }
		}

		public int ChildCount
		{
			get { return 0; }
		}

		public int GetIndex(ITreeTableNode node)
		{
			// Rows are flat, so the index is the node's position among the model's root nodes.
			return _model.Sentinel.GetIndex(node);
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			throw new ArgumentNullException("NoChild");
		}

		/// <summary>
		/// Matches SetValue: the tag-name column is read-only and the check box is editable.
		/// </summary>
		public bool IsEditable(int nColumnIndex)
		{
			if (nColumnIndex == COLIDX_TAG)
				return false;
			return true;		
		}

		public ITreeTableNode Parent
		{
			get { return null; }
		}

		#endregion
		
		public bool IsSelected()
		{
			return _bSelected;
		}

		public string GetNodeTagName()
		{
			return _tagName;
		}
	}

	#endregion

	#region ToolBoxViewCommand
	[PELTELOR.ElreVia.Core.Components.TypeGuid("{E5A57296-AC20-41b8-86CA-0E997A2DDAE9}")]
	[ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopicAttribute("elrevia.chm::/_fenvavel_cmd_tools.htm")]
	[ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopicAttribute("core.ToolBox.View.chm::/ToolBox.htm")]
	public class ToolBoxViewCommand : ElreVia.Core.Commands.IStandardCommand
	{
		#region Konstanten und statische Variablen

		/// <summary>
		/// Returned by Category to place the command among the view commands.
		/// </summary>
		private static readonly System.Guid GUID_VIEWCOMMANDCATEGORY = new System.Guid("{7550CC92-8A35-4635-A6A8-7B1882215928}");
		/// <summary>
		/// Factory id passed to Frame.OpenView to create the toolbox view.
		/// </summary>
		private static readonly System.Guid GUID_TOOLBOXVIEWFACTORY = new System.Guid("{1C243B97-28C7-494b-BF6C-4B158342FA86}");
		/// <summary>
		/// The words that name this command in batch mode, returned by BatchCommand.
		/// </summary>
		private static readonly string[] BATCH_COMMAND = new string[] { "view", "toolbox" };

		#endregion

		#region ICommand Member

		#region Funktionen

		/// <summary>
		/// Erstellt die Argumente, um diesen Befehl auszuführen,
		/// wenn die Methode ExecuteBatch verwendet wird
		/// </summary>
		/// <returns>
		/// Argumente des Befehls
		/// </returns>
		public string[] CreateBatchArguments()
		{
			// No arguments are produced, which matches ExecuteBatch accepting only an empty array.
			return new string[0];
		}

		#endregion

		#region Eigenschaften

		/// <summary>
		/// Gibt den ToolTip-Text zurück.
		/// </summary>
		/// <value></value>
		/// <returns>ToolTip-Text</returns>
		public string ToolTipText
		{
			get { return this.Name; }
		}

		/// <summary>
		/// Überprüft ob der Befehl sichtbar werden soll
		/// </summary>
		/// <param name="bContextMenu">ob der Befehl für ein Kontextmenu konstruiert wird</param>
		/// <returns>
		/// 	ob der Befehl sichtbar ist
		/// </returns>
		public bool IsVisible(bool bContextMenu)
		{
			// Shown in regular menus but never in context menus.
			return !bContextMenu;
		}

		/// <summary>
		/// Überprüft ob der Befehl zur Zeit ausführbar ist
		/// </summary>
		/// <value></value>
		public bool Enabled
		{
			get { return true; }
		}

		/// <summary>
		/// Führt den Befehl im Batch-Modus aus
		/// </summary>
		/// <param name="arguments">Argumente zur Ausführung</param>
		/// <exception cref="BatchException">Fehler in der Eingabe</exception>
		public void ExecuteBatch(string[] arguments)
		{
			// Checks run in order: null arguments, then any argument count above zero, then a
			// missing frame, which means no interactive UI to open a view in.
			if (null == arguments)
				throw new ArgumentNullException("arguments");

			if (0 != arguments.Length)
				throw new ElreVia.Core.Commands.BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 0);

			if (null == APEnvironment.Engine.Frame)
				throw new ElreVia.Core.Commands.BatchInteractiveException(this.BatchCommand);

			// OpenView may return null, and in that case the active view is left unchanged.
			PELTELOR.ElreVia.Core.Views.IView view = APEnvironment.Engine.Frame.OpenView(ToolBoxViewCommand.GUID_TOOLBOXVIEWFACTORY, null);
			if (null != view)
				APEnvironment.Engine.Frame.ActiveView = view;
		}


		/// <summary>
		/// Wird aufgerufen, wenn der Befehl zur Benutzungsoberfläche hinzugefügt wird
		/// </summary>
		public void AddedToUI() { }

		/// <summary>
		/// Wird aufgerufen, wenn der Befehl von der Benutzungsoberfläche entfernt wird
		/// </summary>
		public void RemovedFromUI() { }


		#endregion

		#endregion


		#region ICommandUI Member

		#region Eigenschaften

		/// <summary>
		/// Gibt die Guid der Commandkategorie zurück. Ist hier Guid.Empty, so
		/// wird der Befehl in die Kategorie "undefiniert" eingereiht.
		/// </summary>
		/// <value></value>
		/// <returns>Guid der Commandkategorie</returns>
		public Guid Category
		{
			get { return GUID_VIEWCOMMANDCATEGORY; }
		}

		/// <summary>
		/// Gibt das kleine Symbol zum Befehl zurück
		/// </summary>
		/// <value></value>
		/// <returns>kleines Symbol</returns>
		public System.Drawing.Icon SmallIcon
		{
			// Resolved through the engine's resource manager on each read. LargeIcon returns this
			// same icon.
			get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.ToolBox.Resources.ToolBoxSmall.ico"); }
		}

		/// <summary>
		/// Gibt das große Symbol zum Befehl zurück
		/// </summary>
		/// <value></value>
		/// <returns>großes Symbol</returns>
		public System.Drawing.Icon LargeIcon
		{
			get { return this.SmallIcon; }
		}
		
				
		#endregion

		#endregion
	
		#region IBatchable Member

		#region Eigenschaften

		/// <summary>
		/// Name des Befehls
		/// </summary>
		/// <value></value>
		/// <returns>Name des Befehls</returns>
		public string Name
		{
			// Also used as the tooltip text.
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(ElreVia.ToolBox.Strings), "ToolBox_Name"); }
		}

		/// <summary>
		/// Beschreibung des Befehls
		/// </summary>
		/// <value></value>
		/// <returns>Beschreibung des Befehls</returns>
		public string Description
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(ElreVia.ToolBox.Strings), "ToolBox_Description"); }
		}

		/// <summary>
		/// Liefert das Befehlsargument, das den Menubefehl eindeutig bezeichnet
		/// </summary>
		/// <value></value>
		public string[] BatchCommand
		{
			get { return ToolBoxViewCommand.BATCH_COMMAND; }
		}

		#endregion

		#endregion
	}
	#endregion

	#region AddTagDialog
	[PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopic("core_visualization.chm::/_visu_dlg_configure_tags_and_items.htm")]
	public class AddTagDialog : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private TagOrItemNode[] _nodes;
		private System.Windows.Forms.Button button_cancel;
		private System.Windows.Forms.Label _lbName;
		private System.Windows.Forms.Label _lbDesc;
		private System.Windows.Forms.TextBox _tbTagName;
		private System.Windows.Forms.TextBox _tbTagDesc;
		private System.Windows.Forms.Button button_ok;
		
		public AddTagDialog(TagOrItemNode[] nodes)
		{
			InitializeComponent();			
			// Existing nodes are kept only so typed names can be checked against them.
			_nodes = nodes;
		}
		
		#region Dispose

		protected override void Dispose(bool disposing)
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
		#endregion

		public string TagName
		{
			get { return this._tbTagName.Text; }
		}

		public string TagDescription
		{
			get { return this._tbTagDesc.Text; }
		}

		private void _tbTagName_TextChanged(object sender, EventArgs e)
		{
			// Runs on each edit of the name box. OK is enabled exactly while no node has the typed
			// name, so Enter (AcceptButton) cannot confirm a duplicate.
			this.button_ok.Enabled = ! ContainsTag(this._tbTagName.Text);
		}

		private bool ContainsTag(string stName)
		{
			foreach (TagOrItemNode t in _nodes)
			{
				// Plain string Equals: case-sensitive and exact, so "Tag" and "tag" are both
				// accepted.
				if (t.Name.Equals(stName))
					return true;
			}
			return false;
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddTagDialog));
			this.button_cancel = new System.Windows.Forms.Button();
			this.button_ok = new System.Windows.Forms.Button();
			this._lbName = new System.Windows.Forms.Label();
			this._lbDesc = new System.Windows.Forms.Label();
			this._tbTagName = new System.Windows.Forms.TextBox();
			this._tbTagDesc = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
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
			// _lbName
			// 
			resources.ApplyResources(this._lbName, "_lbName");
			this._lbName.Name = "_lbName";
			// 
			// _lbDesc
			// 
			resources.ApplyResources(this._lbDesc, "_lbDesc");
			this._lbDesc.Name = "_lbDesc";
			// 
			// _tbTagName
			// 
			resources.ApplyResources(this._tbTagName, "_tbTagName");
			this._tbTagName.Name = "_tbTagName";
			this._tbTagName.TextChanged += new System.EventHandler(this._tbTagName_TextChanged);
			// 
			// _tbTagDesc
			// 
			resources.ApplyResources(this._tbTagDesc, "_tbTagDesc");
			this._tbTagDesc.Name = "_tbTagDesc";
			// 
			// AddTagDialog
			// 
			this.AcceptButton = this.button_ok;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.button_cancel;
			this.Controls.Add(this._tbTagDesc);
			this.Controls.Add(this._tbTagName);
			this.Controls.Add(this._lbDesc);
			this.Controls.Add(this._lbName);
			this.Controls.Add(this.button_ok);
			this.Controls.Add(this.button_cancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AddTagDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
	#endregion
}
