/*
 * Lets the user build a list of extra files and folders to save with the project archive, shown as
 * a flat one-column tree table. Initialize must run before AdditionalFiles is read, since it
 * creates the model that both the view and that property use. The add handlers pass chosen paths
 * to the model and then select the nodes it returns. The remove handler maps the selected view
 * nodes back to model nodes. The model keeps a path-to-node dictionary next to its root nodes, and
 * that dictionary both rejects duplicates and supplies the resulting path list.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ProjectArchive;

namespace _3S.ElreVia.ProjectArchive
{
	/// <summary>
	/// Dialog to configure the ProjectArchive content.
	/// </summary>
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_save_send_archive.htm")]
	[AssociatedOnlineHelpTopic("core.FileCommands.File.chm::/Project_Archive_Save_Send_Archive.htm")]
	public partial class SaveAdditionalFilesDialog : Form
	{
		/// <summary>
		/// Null until Initialize is called.
		/// </summary>
		private AdditionalFilesTreeTableModel _model;

		/// <summary>
		/// Constructor of the SaveAdditionalFilesDialog
		/// </summary>
		public SaveAdditionalFilesDialog()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// OnLoad override
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);

			// Nothing is selected when the form opens, so this starts the Remove button disabled.
			this.UpdateControlStates();
		}

		internal void Initialize(IEnumerable<string> additionalFiles)
		{
			_model = new AdditionalFilesTreeTableModel();
			// Duplicate paths in the incoming list collapse into one node because AddFiles checks
			// its dictionary first.
			_model.AddFiles(additionalFiles);

			_treeTableView.Model = _model;
		}

		internal IEnumerable<string> AdditionalFiles
		{
			get	{ return _model.Files; }
		}

		private void _addFileButton_Click(object sender, EventArgs e)
		{
			// The same key is used to restore and to store, so the file dialog reopens in the
			// state it was last left in.
			var guidKey = new Guid("{C822B581-D89E-4aac-A17A-4F9F3E79DD45}");

			FileDialogHelper.RestoreState(_openFileDialog, guidKey);

			if (_openFileDialog.ShowDialog(this) != DialogResult.OK)
				return;
			
			// State is stored only when the user confirms with OK.
			FileDialogHelper.StoreState(_openFileDialog, guidKey);

			try
			{
				// The update bracket batches the node additions and selection changes; the finally
				// block ends it even if adding throws.
				_treeTableView.BeginUpdate();

				// Already listed paths come back as their existing nodes, so picking a file again
				// selects it instead of adding a second entry.
				var addedItems = _model.AddFiles(_openFileDialog.FileNames);

				var viewNodes = new LList<TreeTableViewNode>();

				_treeTableView.DeselectAll();
				foreach (var node in addedItems)
				{
					var viewNode = _treeTableView.GetViewNode(node);
					viewNode.Selected = true;
					viewNodes.Add(viewNode);
				}
			}
			finally
			{
				_treeTableView.EndUpdate();
			}
		}

		private void _addFolderButton_Click(object sender, EventArgs e)
		{
			if (_folderBrowserDialog.ShowDialog(this) != DialogResult.OK)
				return;
			
			try
			{
				_treeTableView.BeginUpdate();

				// The folder path itself becomes one entry; its contents are not listed.
				var addedNode = _model.AddFolder(_folderBrowserDialog.SelectedPath);
				var viewNode = _treeTableView.GetViewNode(addedNode);

				_treeTableView.DeselectAll();
				viewNode.Selected = true;
			}
			finally
			{
				_treeTableView.EndUpdate();
			}
		}


		private void _removeButton_Click(object sender, EventArgs e)
		{
			var nodesToRemove = new LList<ITreeTableNode>();
			// Collects the nodes first and then removes them, so the view's selection is not
			// changed while it is being enumerated.
			foreach (TreeTableViewNode viewNode in _treeTableView.SelectedNodes)
				nodesToRemove.Add(_treeTableView.GetModelNode(viewNode));

			// Nodes that are not AdditionalFileTreeTableNode are skipped by RemoveFiles.
			_model.RemoveFiles(nodesToRemove);
		}

		private void _treeTableView_SelectionChanged(object sender, EventArgs e)
		{
			this.UpdateControlStates();
		}

		private void UpdateControlStates()
		{
			_removeButton.Enabled = _treeTableView.SelectedNodes.Count > 0;
		}
	}

	internal class AdditionalFilesTreeTableModel : DefaultTreeTableModel
	{
		/// <summary>
		/// Keyed by the exact path string passed in; a key exists exactly when a root node for that
		/// path exists.
		/// </summary>
		private readonly LDictionary<string, ITreeTableNode> _nodes = new LDictionary<string,ITreeTableNode>();

		internal AdditionalFilesTreeTableModel()
			: base()
		{
			// One unlabeled column showing the path through the path-string renderer.
			AddColumn(string.Empty, HorizontalAlignment.Left, LabelTreeTableViewRenderer.PathString, TextBoxTreeTableViewEditor.TextBox, false);
		}

		internal IEnumerable<ITreeTableNode> AddFiles(IEnumerable<string> files)
		{
			var addedNodes = new LList<ITreeTableNode>();
			foreach (var file in files)
			{
				if (_nodes.ContainsKey(file))
				{
					// An existing node is still returned so the caller can select it; adding "a"
					// twice yields the same node twice.
					addedNodes.Add(_nodes[file]);
					continue;
				}

				var node = new AdditionalFileTreeTableNode(file);
				AddRootNode(node);
				_nodes[file] = node;
				addedNodes.Add(node);
			}

			// Sort children for proper re-selecting after adding new file.
			this.Sort(Sentinel, true, AdditionalFileTreeTableNode.Comparer.Singleton);


			return addedNodes;
		}

		internal ITreeTableNode AddFolder(string folder)
		{
			if (_nodes.ContainsKey(folder))
				return _nodes[folder];

			var node = new AdditionalFileTreeTableNode(folder);
			AddRootNode(node);
			_nodes[folder] = node;

			// Sort children for proper re-selecting after adding new file.
			this.Sort(Sentinel, true, AdditionalFileTreeTableNode.Comparer.Singleton);


			return node;
		}

		internal void RemoveFiles(IEnumerable<ITreeTableNode> nodes)
		{
			foreach (var node in nodes)
			{
				var treeTableNode = node as AdditionalFileTreeTableNode;
				if (treeTableNode != null)
				{
					RemoveRootNode(treeTableNode);
					// Removes by the node's own path, which keeps the dictionary in step with the
					// root nodes.
					_nodes.Remove(treeTableNode.File);
				}
			}
		}

		internal IEnumerable<string> Files
		{
			// The list comes from the dictionary keys, so its order need not match the sorted
			// display.
			get	{ return _nodes.Keys; }
		}
	}

	internal class AdditionalFileTreeTableNode : ITreeTableNode
	{
		internal class Comparer : System.Collections.IComparer
		{
			internal static readonly System.Collections.IComparer Singleton = new Comparer();

			public int Compare (object x, object y)
			{
				var xNode = (AdditionalFileTreeTableNode)x;
				var yNode = (AdditionalFileTreeTableNode)y;
				// Sorts paths ignoring case, so "B.txt" sorts after "a.txt"; the casts throw for
				// any other node type.
				return string.Compare(xNode.File, yNode.File, StringComparison.OrdinalIgnoreCase);
			}
		}

		private readonly string _stFile;

		internal AdditionalFileTreeTableNode(string stFile)
		{
			// The assert only checks in debug builds; release builds accept null.
			Debug.Assert(stFile != null);
			_stFile = stFile;
		}

		internal string File
		{
			get { return _stFile; }
		}

		#region ITreeTableNode Member

		/// <summary>
		/// Every entry is a leaf, so the child members report none and GetChild always throws.
		/// </summary>
		public int ChildCount
		{
			get	{ return 0; }
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			throw new ArgumentOutOfRangeException("nIndex");
		}

		public int GetIndex(ITreeTableNode node)
		{
			return -1;
		}

		/// <summary>
		/// Column 0 is the only column, matching the single column the model adds.
		/// </summary>
		public object GetValue(int nColumnIndex)
		{
			if (nColumnIndex == 0)
				return _stFile;
			throw new ArgumentOutOfRangeException("nColumnIndex");
		}

		public bool HasChildren
		{
			get { return false; }
		}

		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		public ITreeTableNode Parent
		{
			get	{ return null; }
		}

		public void SetValue(int nColumnIndex, object value)
		{
			throw new InvalidOperationException("This node is read-only.");
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
			throw new ArgumentOutOfRangeException("nIndex1");
		}

		#endregion
	}
}
