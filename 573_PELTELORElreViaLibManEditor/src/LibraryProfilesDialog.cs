/*
 * Shows the library profile entries held by the managed library manager in a tree table, and lets
 * the user import profile files into the manager or export the selected entries to a file. The
 * dialog picks one of two tree models from the checked radio button. One groups entries under
 * placeholder-name roots, the other under compiler-version-range roots; each rebuilds its nodes
 * from the manager when it is created. Both models record which leaf node belongs to which entry,
 * so the dialog can map a view selection back to entries for export, and map imported entries
 * forward to nodes to select them. SingleCompilerVersion turns an entry's lone version into a
 * range object so it can serve as a grouping key.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManEditor
{
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_obj_library_manager.htm")]
	[AssociatedOnlineHelpTopic("core.libmaneditor.editor.chm::/editor_window.htm")]
	public class LibraryProfilesDialog : Form
	{
		public LibraryProfilesDialog()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The tree must be built before UpdateControlStates runs, because the export button's
		/// state is read from the selection of the current tree model.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			UpdateTree();
			UpdateControlStates();
			SetDeprecatedWarning();
		}

		/// <summary>
		/// The same formatted text goes both to the ErrorProvider, which shows it beside the
		/// label's left-middle icon with 2 pixels of padding, and to the label itself. The version
		/// passed in is converted to display text by the compiler version manager before it is
		/// formatted into the message.
		/// </summary>
		private void SetDeprecatedWarning()
		{
            _infoProvider.SetIconAlignment(_deprecatedWarningLabel, ErrorIconAlignment.MiddleLeft);
            _infoProvider.SetIconPadding(_deprecatedWarningLabel, 2);
            string warning = string.Format(Strings.LibProfile_DeprecationWarning, APEnvironment.CompilerVersionMgr.MapFromInternalToOEMTextSave(new Version(3, 5, 18, 0)));
            _infoProvider.SetError(_deprecatedWarningLabel, warning);
            _deprecatedWarningLabel.Text = warning;
            _deprecatedWarningLabel.Show();
		}

		/// <summary>
		/// Each call builds a brand-new model, and the model's constructor reads every entry from
		/// the manager, so this also serves as a full refresh. Switching radio buttons raises
		/// CheckedChanged on both buttons, so this can run twice in a row; each run reads whichever
		/// button is checked now. If neither is checked, the current model is kept.
		/// </summary>
		private void UpdateTree()
		{
			if (_sortByPlaceholderNameRadioButton.Checked)
			{
				_treeTableView.Model = new SortedByPlaceholderTreeTableModel();
				return;
			}
			if (_sortByCompilerVersionRadioButton.Checked)
			{
				_treeTableView.Model = new SortedByCompilerVersionTreeTableModel();
				return;
			}
		}

		/// <summary>
		/// Export is enabled only while at least one selected node carries an entry. Selecting only
		/// group root nodes leaves the button disabled.
		/// </summary>
		private void UpdateControlStates()
		{
			_exportButton.Enabled = (GetSelectedEntries().Count > 0);
		}

		/// <summary>
		/// Only leaf nodes implement IProfileEntryNode, so selected root nodes are skipped. A
		/// selection made only of roots yields an empty collection rather than null.
		/// </summary>
		private ICollection<ILibraryProfileEntry> GetSelectedEntries()
		{
			LList<ILibraryProfileEntry> selectedEntries = new LList<ILibraryProfileEntry>();
			foreach (TreeTableViewNode viewNode in _treeTableView.SelectedNodes)
			{
				ITreeTableNode modelNode = _treeTableView.GetModelNode(viewNode);
				if (modelNode is IProfileEntryNode)
				{
					selectedEntries.Add(((IProfileEntryNode)modelNode).Entry);
				}
			}
			return selectedEntries;
		}

		/// <summary>
		/// Any existing selection is cleared first, so a null array leaves nothing selected.
		/// Entries are found through the model's entry-to-node map, and an entry with no view node
		/// is skipped. Every node that is found is scrolled into view and focused, so the last
		/// found entry in the array ends up holding the focus. BeginUpdate and EndUpdate bracket
		/// the loop so the view is updated once.
		/// </summary>
		private void SetSelectedEntries(ILibraryProfileEntry[] entries)
		{
			_treeTableView.DeselectAll();
			if (entries != null && _treeTableView.Model is BaseTreeTableModel)
			{
				_treeTableView.BeginUpdate();
				foreach (ILibraryProfileEntry entry in entries)
				{
					ITreeTableNode modelNode = ((BaseTreeTableModel) _treeTableView.Model).FindNode(entry);
					TreeTableViewNode viewNode = _treeTableView.GetViewNode(modelNode);
					if (viewNode != null)
					{
						viewNode.EnsureVisible(0);
						viewNode.Selected = true;
						viewNode.Focus(0);
					}
				}
				_treeTableView.EndUpdate();
			}
		}

		private void _sortByPlaceholderNameRadioButton_CheckedChanged(object sender, EventArgs e)
		{
			UpdateTree();
		}

		private void _sortByCompilerVersionRadioButton_CheckedChanged(object sender, EventArgs e)
		{
			UpdateTree();
		}

		private void _importButton_Click(object sender, EventArgs e)
		{
			// The import and export handlers use the same key, so the stored dialog state is
			// shared between them. It is restored before the dialog opens and stored only when the
			// user confirms.
			Guid fileDialogKey = new Guid("{736B5F23-44FF-437c-AFC7-D87DDFB1964C}");
			FileDialogHelper.RestoreState(_importFileDialog, fileDialogKey);
			if (_importFileDialog.ShowDialog(this) == DialogResult.OK)
			{
				FileDialogHelper.StoreState(_importFileDialog, fileDialogKey);
				try
				{
                    using (System.IO.Stream stream = LongPathFile.Open(_importFileDialog.FileName, System.IO.FileMode.Open, System.IO.FileAccess.Read))
					{
						// The delegate is passed to Import along with the existing entry and the
						// new entry, and its boolean result is taken from the user's prompt. The
						// result is true only on Yes, and the prompt defaults to No.
						ILibraryProfileEntry[] importedEntries = ((IManagedLibraryManager5) APEnvironment.ManagedLibraryMgr).LibraryProfileMgr.Import(stream,
							delegate(ILibraryProfileEntry existingEntry, ILibraryProfileEntry newEntry)
							{
								// The old version text comes from the entry's range when the entry
								// supports ranges. Otherwise it uses the single version, unless
								// that version is null or NULL_VERSION, in which case the None
								// string is shown.
								string oldCompilerVersion;
								if (existingEntry is ILibraryProfileEntry2)
								{
									oldCompilerVersion = ((ILibraryProfileEntry2)existingEntry).CompilerVersionRange.ToString();
								}
								else if (existingEntry.CompilerVersion != null && existingEntry.CompilerVersion != Common.NULL_VERSION)
								{
									oldCompilerVersion = existingEntry.CompilerVersion.ToString();
								}
								else
								{
									oldCompilerVersion = Strings.None;
								}
								string message = string.Format(Strings.OverwriteLibraryProfile, existingEntry.PlaceholderName, oldCompilerVersion,
									existingEntry.Resolution, newEntry.Resolution);
								return APEnvironment.MessageService.Prompt(message, PromptChoice.YesNo, PromptResult.No,
									"OverwriteLibraryProfile") == PromptResult.Yes;
							});
						// The tree has to be rebuilt before selecting, because SetSelectedEntries
						// looks the entries up in the new model's node map.
						UpdateTree();
						SetSelectedEntries(importedEntries);
						// check for new blacklisted libraries
						((IManagedLibraryManager7)APEnvironment.ManagedLibraryMgr).MoveBlacklistLibrariesIntoQuarantine(null);
					}
				}
				catch (Exception ex)
				{
					// Failures from opening the file, importing, or the quarantine call all land
					// here and are shown as an error message. If the failure happens after the
					// import, the tree has already been rebuilt.
					APEnvironment.MessageService.Error(ex.Message, "ImportError");
				}
			}
		}

		private void _exportButton_Click(object sender, EventArgs e)
		{
			Guid fileDialogKey = new Guid("{736B5F23-44FF-437c-AFC7-D87DDFB1964C}");
			FileDialogHelper.RestoreState(_exportFileDialog, fileDialogKey);
			if (_exportFileDialog.ShowDialog(this) == DialogResult.OK)
			{
				FileDialogHelper.StoreState(_exportFileDialog, fileDialogKey);
				try
				{
                    // FileMode.Create overwrites an existing file. The entries exported are the
                    // ones selected when the button was clicked.
                    using (System.IO.Stream stream = LongPathFile.Open(_exportFileDialog.FileName, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite))
					{
						((IManagedLibraryManager5) APEnvironment.ManagedLibraryMgr).LibraryProfileMgr.Export(stream,
							GetSelectedEntries());
					}
				}
				catch (Exception ex)
				{
					APEnvironment.Engine.MessageService.Error(ex.Message);
				}
			}
		}

		private void _treeTableView_SelectionChanged(object sender, EventArgs e)
		{
			UpdateControlStates();
		}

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

        /// <summary>
        /// Sorting by placeholder name is checked by default, so the first model OnLoad builds is
        /// the placeholder-grouped one. The tree allows multi-selection, which GetSelectedEntries
        /// relies on to export several entries. The close button's DialogResult of OK closes the
        /// dialog when it is modally shown.
        /// </summary>
        void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LibraryProfilesDialog));
            this._treeTableView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._divider = new System.Windows.Forms.Label();
            this._closeButton = new System.Windows.Forms.Button();
            this._importButton = new System.Windows.Forms.Button();
            this._exportButton = new System.Windows.Forms.Button();
            this._sortByPlaceholderNameRadioButton = new System.Windows.Forms.RadioButton();
            this._sortByCompilerVersionRadioButton = new System.Windows.Forms.RadioButton();
            this._importFileDialog = new System.Windows.Forms.OpenFileDialog();
            this._exportFileDialog = new System.Windows.Forms.SaveFileDialog();
            this._infoProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this._deprecatedWarningLabel = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label1 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this._infoProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // _treeTableView
            // 
            this._treeTableView.AllowColumnReorder = false;
            this._treeTableView.AutoRestoreSelection = false;
            this._treeTableView.BackColor = System.Drawing.SystemColors.Window;
            this._treeTableView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._treeTableView.DoNotShrinkColumnsAutomatically = true;
            this._treeTableView.ForceFocusOnClick = false;
            this._treeTableView.GridLines = false;
            this._treeTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._treeTableView.HideSelection = false;
            this._treeTableView.ImmediateEdit = false;
            this._treeTableView.Indent = 20;
            this._treeTableView.KeepColumnWidthsAdjusted = true;
            resources.ApplyResources(this._treeTableView, "_treeTableView");
            this._treeTableView.Model = null;
            this._treeTableView.MultiSelect = true;
            this._treeTableView.Name = "_treeTableView";
            this._treeTableView.NoSearchStrings = false;
            this._treeTableView.OnlyWhenFocused = false;
            this._treeTableView.OpenEditOnDblClk = false;
            this._treeTableView.ReadOnly = false;
            this._treeTableView.Scrollable = true;
            this._treeTableView.ShowLines = true;
            this._treeTableView.ShowPlusMinus = true;
            this._treeTableView.ShowRootLines = true;
            this._treeTableView.ToggleOnDblClk = false;
            this._treeTableView.SelectionChanged += new System.EventHandler(this._treeTableView_SelectionChanged);
            // 
            // _divider
            // 
            this._divider.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this._divider, "_divider");
            this._divider.Name = "_divider";
            // 
            // _closeButton
            // 
            this._closeButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this._closeButton, "_closeButton");
            this._closeButton.Name = "_closeButton";
            this._closeButton.UseVisualStyleBackColor = true;
            // 
            // _importButton
            // 
            resources.ApplyResources(this._importButton, "_importButton");
            this._importButton.Name = "_importButton";
            this._importButton.UseVisualStyleBackColor = true;
            this._importButton.Click += new System.EventHandler(this._importButton_Click);
            // 
            // _exportButton
            // 
            resources.ApplyResources(this._exportButton, "_exportButton");
            this._exportButton.Name = "_exportButton";
            this._exportButton.UseVisualStyleBackColor = true;
            this._exportButton.Click += new System.EventHandler(this._exportButton_Click);
            // 
            // _sortByPlaceholderNameRadioButton
            // 
            resources.ApplyResources(this._sortByPlaceholderNameRadioButton, "_sortByPlaceholderNameRadioButton");
            this._sortByPlaceholderNameRadioButton.Checked = true;
            this._sortByPlaceholderNameRadioButton.Name = "_sortByPlaceholderNameRadioButton";
            this._sortByPlaceholderNameRadioButton.TabStop = true;
            this._sortByPlaceholderNameRadioButton.UseVisualStyleBackColor = true;
            this._sortByPlaceholderNameRadioButton.CheckedChanged += new System.EventHandler(this._sortByPlaceholderNameRadioButton_CheckedChanged);
            // 
            // _sortByCompilerVersionRadioButton
            // 
            resources.ApplyResources(this._sortByCompilerVersionRadioButton, "_sortByCompilerVersionRadioButton");
            this._sortByCompilerVersionRadioButton.Name = "_sortByCompilerVersionRadioButton";
            this._sortByCompilerVersionRadioButton.TabStop = true;
            this._sortByCompilerVersionRadioButton.UseVisualStyleBackColor = true;
            this._sortByCompilerVersionRadioButton.CheckedChanged += new System.EventHandler(this._sortByCompilerVersionRadioButton_CheckedChanged);
            // 
            // _importFileDialog
            // 
            this._importFileDialog.DefaultExt = "libraryprofile";
            resources.ApplyResources(this._importFileDialog, "_importFileDialog");
            // 
            // _exportFileDialog
            // 
            this._exportFileDialog.DefaultExt = "libraryprofile";
            resources.ApplyResources(this._exportFileDialog, "_exportFileDialog");
            // 
            // _infoProvider
            // 
            this._infoProvider.ContainerControl = this;
            resources.ApplyResources(this._infoProvider, "_infoProvider");
            // 
            // _deprecatedWarningLabel
            // 
            resources.ApplyResources(this._deprecatedWarningLabel, "_deprecatedWarningLabel");
            this._deprecatedWarningLabel.Name = "_deprecatedWarningLabel";
            // 
            // LibraryProfilesDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._deprecatedWarningLabel);
            this.Controls.Add(label1);
            this.Controls.Add(this._sortByCompilerVersionRadioButton);
            this.Controls.Add(this._sortByPlaceholderNameRadioButton);
            this.Controls.Add(this._exportButton);
            this.Controls.Add(this._importButton);
            this.Controls.Add(this._closeButton);
            this.Controls.Add(this._divider);
            this.Controls.Add(this._treeTableView);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LibraryProfilesDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this._infoProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Owns the ErrorProvider created in InitializeComponent and is disposed in Dispose.
        /// </summary>
        private IContainer components;

        private System.Windows.Forms.Label _deprecatedWarningLabel;
        private TreeTableView _treeTableView;
		private Label _divider;
		private Button _closeButton;
		private Button _importButton;
		private Button _exportButton;
		private RadioButton _sortByPlaceholderNameRadioButton;
		private RadioButton _sortByCompilerVersionRadioButton;
		private OpenFileDialog _importFileDialog;
		private SaveFileDialog _exportFileDialog;
        private ErrorProvider _infoProvider;
    }

	#region Tree model

	/// <summary>
	/// Holds the entry-to-leaf-node map that the subclasses' Refresh methods fill, so the dialog
	/// can find a node for an entry whichever grouping is active.
	/// </summary>
	internal abstract class BaseTreeTableModel : AbstractTreeTableModel
	{
		protected LDictionary<ILibraryProfileEntry, ITreeTableNode> _nodes =
			new LDictionary<ILibraryProfileEntry, ITreeTableNode>();

		protected BaseTreeTableModel()
		{
		}

		/// <summary>
		/// Returns null when the entry is not in the map, because TryGetValue leaves the out value
		/// at its default.
		/// </summary>
		internal ITreeTableNode FindNode(ILibraryProfileEntry entry)
		{
			ITreeTableNode result;
			_nodes.TryGetValue(entry, out result);
			return result;
		}
	}

	/// <summary>
	/// Model with placeholder names as roots and one leaf per profile entry of that placeholder;
	/// column 0 holds the name or version and column 1 holds the resolution.
	/// </summary>
	internal class SortedByPlaceholderTreeTableModel : BaseTreeTableModel
	{
		internal SortedByPlaceholderTreeTableModel()
		{
			UnderlyingModel.AddColumn(Strings.PlaceholderCompilerVersion, HorizontalAlignment.Left,
				LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox);
			UnderlyingModel.AddColumn(Strings.Resolution, HorizontalAlignment.Left,
				LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox);
			Refresh();
		}

		/// <summary>
		/// Roots appear in the order their placeholder names first occur in GetEntries(). On each
		/// first occurrence, the leaves come from GetEntries(name). For example, entries A/v1,
		/// B/v1, A/v2 yield roots A and B, and A's leaves come from the manager's query for A. The
		/// hash set stops a second A root from being made. If the manager is null, the tree stays
		/// empty.
		/// </summary>
		internal void Refresh()
		{
			UnderlyingModel.ClearRootNodes();
			_nodes.Clear();
			ILibraryProfileManager libraryProfileMgr = ((IManagedLibraryManager5)APEnvironment.ManagedLibraryMgr).LibraryProfileMgr;
			if (libraryProfileMgr != null)
			{
				LHashSet<string> placeholders = new LHashSet<string>();
				foreach (ILibraryProfileEntry entry in libraryProfileMgr.GetEntries())
				{
					if (!placeholders.Contains(entry.PlaceholderName))
					{
						placeholders.Add(entry.PlaceholderName);
						PlaceholderRootNode rootNode = new PlaceholderRootNode(entry.PlaceholderName);
						LList<CompilerVersionLeafNode> leafNodes = new LList<CompilerVersionLeafNode>();
						foreach (ILibraryProfileEntry leafEntry in
							libraryProfileMgr.GetEntries(entry.PlaceholderName))
						{
							CompilerVersionLeafNode leafNode = new CompilerVersionLeafNode(rootNode, leafEntry);
							leafNodes.Add(leafNode);
							_nodes[leafEntry] = leafNode;
						}
						rootNode.SetChildNodes(leafNodes.ToArray());
						UnderlyingModel.AddRootNode(rootNode);
					}
				}
			}
		}
	}

	/// <summary>
	/// Model with compiler-version ranges as roots and one leaf per entry, built in a single pass
	/// over all entries.
	/// </summary>
	internal class SortedByCompilerVersionTreeTableModel : BaseTreeTableModel
	{
		internal SortedByCompilerVersionTreeTableModel()
		{
			UnderlyingModel.AddColumn(Strings.CompilerVersionPlaceholder, HorizontalAlignment.Left,
				LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox);
			UnderlyingModel.AddColumn(Strings.Resolution, HorizontalAlignment.Left,
				LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox);
			Refresh();
		}

		internal void Refresh()
		{
			UnderlyingModel.ClearRootNodes();
			_nodes.Clear();
			ILibraryProfileManager libraryProfileMgr = ((IManagedLibraryManager5)APEnvironment.ManagedLibraryMgr).LibraryProfileMgr;
			if (libraryProfileMgr != null)
			{
				LDictionary<ICompilerVersionRange, CompilerVersionRootNode> rootNodes =
					new LDictionary<ICompilerVersionRange, CompilerVersionRootNode>();
				foreach (ILibraryProfileEntry entry in libraryProfileMgr.GetEntries())
				{
					ICompilerVersionRange compilerVersionRange;
					if (entry is ILibraryProfileEntry2)
					{
						compilerVersionRange = ((ILibraryProfileEntry2)entry).CompilerVersionRange;
					}
					else if (entry.CompilerVersion != null)
					{
						compilerVersionRange = new SingleCompilerVersion(entry.CompilerVersion);
					}
					else
					{
						compilerVersionRange = new SingleCompilerVersion(Common.NULL_VERSION);
					}
					CompilerVersionRootNode rootNode;
					rootNodes.TryGetValue(compilerVersionRange, out rootNode);
					if (rootNode == null)
					{
						rootNode = new CompilerVersionRootNode(compilerVersionRange);
						rootNodes[compilerVersionRange] = rootNode;
						UnderlyingModel.AddRootNode(rootNode);
					}
					PlaceholderLeafNode leafNode = new PlaceholderLeafNode(rootNode, entry);
					rootNode.AddChildNode(leafNode);
					_nodes[entry] = leafNode;
				}
			}
		}
	}

	/// <summary>
	/// Top-level node of the placeholder view, with no parent. Its children start as an empty
	/// array, so it reports zero children until SetChildNodes is called.
	/// </summary>
	internal class PlaceholderRootNode : ITreeTableNode
	{
		private string _stPlaceholderName;
		private CompilerVersionLeafNode[] _childNodes = new CompilerVersionLeafNode[0];

		internal PlaceholderRootNode(string stPlaceholderName)
		{
			_stPlaceholderName = stPlaceholderName;
		}

		internal void SetChildNodes(CompilerVersionLeafNode[] childNodes)
		{
			_childNodes = childNodes;
		}

		public int ChildCount
		{
			get
			{
				return _childNodes.Length;
			}
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			return _childNodes[nIndex];
		}

		public int GetIndex(ITreeTableNode node)
		{
			return Array.IndexOf(_childNodes, node);
		}

		/// <summary>
		/// Column 0 shows the formatted placeholder name and column 1 is blank; any other index
		/// throws.
		/// </summary>
		public object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case 0:
					return string.Format(Strings.PlaceholderColon, _stPlaceholderName);
				case 1:
					return string.Empty;
				default:
					throw new ArgumentOutOfRangeException("nColumnIndex");
			}
		}

		public bool HasChildren
		{
			get
			{
				return (_childNodes.Length > 0);
			}
		}

		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		public ITreeTableNode Parent
		{
			get
			{
				return null;
			}
		}

		public void SetValue(int nColumnIndex, object value)
		{
			throw new InvalidOperationException("This node is read-only.");
		}

		/// <summary>
		/// Swaps in place inside the array, so indices outside it throw IndexOutOfRangeException.
		/// </summary>
		public void SwapChildren(int nIndex1, int nIndex2)
		{
			CompilerVersionLeafNode temp = _childNodes[nIndex1];
			_childNodes[nIndex1] = _childNodes[nIndex2];
			_childNodes[nIndex2] = temp;
		}
	}

	/// <summary>
	/// Leaf under a placeholder root, standing for one entry; it has no children and is read-only.
	/// </summary>
	internal class CompilerVersionLeafNode : IProfileEntryNode, ITreeTableNode
	{
		private PlaceholderRootNode _parent;
		private ILibraryProfileEntry _entry;

		internal CompilerVersionLeafNode(PlaceholderRootNode parent, ILibraryProfileEntry entry)
		{
			_parent = parent;
			_entry = entry;
		}

		public int ChildCount
		{
			get
			{
				return 0;
			}
		}

		/// <summary>
		/// A leaf has no children, so every index is out of range.
		/// </summary>
		public ITreeTableNode GetChild(int nIndex)
		{
			throw new ArgumentOutOfRangeException("nIndex");
		}

		public int GetIndex(ITreeTableNode node)
		{
			return -1;
		}

		/// <summary>
		/// Column 0 shows the entry's compiler version text, built the same way Refresh builds
		/// range keys. Only a range whose text is empty shows the "independent" label, since
		/// Version.ToString never returns an empty string. Column 1 is the entry's resolution.
		/// </summary>
		public object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case 0:
					ICompilerVersionRange compilerVersionRange;
					if (_entry is ILibraryProfileEntry2)
					{
						compilerVersionRange = ((ILibraryProfileEntry2)_entry).CompilerVersionRange;
					}
					else if (_entry.CompilerVersion != null)
					{
						compilerVersionRange = new SingleCompilerVersion(_entry.CompilerVersion);
					}
					else
					{
						compilerVersionRange = new SingleCompilerVersion(Common.NULL_VERSION);
					}
					string stCompilerVersion = compilerVersionRange.ToString();
					if (string.IsNullOrEmpty(stCompilerVersion))
					{
						return Strings.IndependentOfCompilerVersion;
					}
					else
					{
						return string.Format(Strings.CompilerVersionColon, stCompilerVersion);
					}

				case 1:
					return _entry.Resolution;

				default:
					throw new ArgumentOutOfRangeException("nColumnIndex");
			}
		}

		public bool HasChildren
		{
			get
			{
				return false;
			}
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

		public void SetValue(int nColumnIndex, object value)
		{
			throw new InvalidOperationException("This node is read-only.");
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
			throw new ArgumentOutOfRangeException("nIndex1");
		}

		public ILibraryProfileEntry Entry
		{
			get
			{
				return _entry;
			}
		}
	}

	/// <summary>
	/// Root of the version view for one range. The range must not be null, because GetValue calls
	/// its ToString.
	/// </summary>
	internal class CompilerVersionRootNode : ITreeTableNode
	{
		private ICompilerVersionRange _compilerVersionRange;
		private LList<PlaceholderLeafNode> _childNodes = new LList<PlaceholderLeafNode>();

		internal CompilerVersionRootNode(ICompilerVersionRange compilerVersionRange)
		{
			if (compilerVersionRange == null)
			{
				throw new ArgumentNullException("compilerVersionRange");
			}
			_compilerVersionRange = compilerVersionRange;
		}

		internal void AddChildNode(PlaceholderLeafNode childNode)
		{
			_childNodes.Add(childNode);
		}

		public int ChildCount
		{
			get
			{
				return _childNodes.Count;
			}
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			return _childNodes[nIndex];
		}

		/// <summary>
		/// Returns -1 for nodes of any other type, and also for a PlaceholderLeafNode that is not
		/// one of this node's children.
		/// </summary>
		public int GetIndex(ITreeTableNode node)
		{
			if (!(node is PlaceholderLeafNode))
			{
				return -1;
			}
			return _childNodes.IndexOf((PlaceholderLeafNode) node);
		}

		/// <summary>
		/// The label rule is the same as for CompilerVersionLeafNode: an empty range text shows the
		/// "independent" string, and anything else is formatted as a version.
		/// </summary>
		public object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case 0:
					string stCompilerVersion = _compilerVersionRange.ToString();
					if (string.IsNullOrEmpty(stCompilerVersion))
					{
						return Strings.IndependentOfCompilerVersion;
					}
					else
					{
						return string.Format(Strings.CompilerVersionColon, stCompilerVersion);
					}
				case 1:
					return string.Empty;

				default:
					throw new ArgumentOutOfRangeException("nColumnIndex");
			}
		}

		public bool HasChildren
		{
			get
			{
				return (_childNodes.Count > 0);
			}
		}

		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		public ITreeTableNode Parent
		{
			get
			{
				return null;
			}
		}

		public void SetValue(int nColumnIndex, object value)
		{
			throw new InvalidOperationException("This node is read-only.");
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
			PlaceholderLeafNode temp = _childNodes[nIndex1];
			_childNodes[nIndex1] = _childNodes[nIndex2];
			_childNodes[nIndex2] = temp;
		}
	}

	/// <summary>
	/// Leaf under a compiler-version root, standing for one entry; column 0 shows its placeholder
	/// name and column 1 its resolution.
	/// </summary>
	internal class PlaceholderLeafNode : IProfileEntryNode, ITreeTableNode
	{
		private CompilerVersionRootNode _parent;
		private ILibraryProfileEntry _entry;

		internal PlaceholderLeafNode(CompilerVersionRootNode parent, ILibraryProfileEntry entry)
		{
			_parent = parent;
			_entry = entry;
		}

		public int ChildCount
		{
			get
			{
				return 0;
			}
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			throw new ArgumentOutOfRangeException("nIndex");
		}

		public int GetIndex(ITreeTableNode node)
		{
			return -1;
		}

		public object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case 0:
					return string.Format(Strings.PlaceholderColon, _entry.PlaceholderName);

				case 1:
					return _entry.Resolution;

				default:
					throw new ArgumentOutOfRangeException("nColumnIndex");
			}
		}

		public bool HasChildren
		{
			get
			{
				return false;
			}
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

		public void SetValue(int nColumnIndex, object value)
		{
			throw new InvalidOperationException("This node is read-only.");
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
			throw new ArgumentOutOfRangeException("nIndex1");
		}

		public ILibraryProfileEntry Entry
		{
			get
			{
				return _entry;
			}
		}
	}

	/// <summary>
	/// Presents one Version as a range running from that version up to a maximal version, so
	/// entries without range support can be grouped alongside real ranges.
	/// </summary>
	internal class SingleCompilerVersion : ICompilerVersionRange
	{
		private Version _version;

		internal SingleCompilerVersion(Version version)
		{
			if (version == null)
			{
				throw new ArgumentNullException("version");
			}
			_version = version;
		}

		public Version FromVersion
		{
			get
			{
				return _version;
			}
		}

		public Version ToVersion
		{
			get
			{
				// A new instance is returned on each call. Equals still works because Version's ==
				// operator compares components rather than references.
				return new Version(int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue);
			}
		}

		/// <summary>
		/// Matches any ICompilerVersionRange with equal From and To versions, not only other
		/// SingleCompilerVersion instances.
		/// </summary>
		public override bool Equals(object obj)
		{
			ICompilerVersionRange compilerVersionRange = obj as ICompilerVersionRange;
			return compilerVersionRange != null
				&& compilerVersionRange.FromVersion == FromVersion
				&& compilerVersionRange.ToVersion == ToVersion;
		}

		/// <summary>
		/// Equal objects get equal hashes, because both bounds compare by value and the upper bound
		/// is the same for every instance.
		/// </summary>
		public override int GetHashCode()
		{
			return FromVersion.GetHashCode() ^ ToVersion.GetHashCode();
		}

		public override string ToString()
		{
			return _version.ToString();
		}
	}

	#endregion
}
