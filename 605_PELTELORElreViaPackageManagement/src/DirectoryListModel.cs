/*
 * Lists the target directories that the installation context requires as flat rows of a two-column
 * table: a read-only name and an editable path. The model asks the context for the directory ids
 * once at construction and makes one DirectoryNode per id; nodes keep only the id and read the
 * name and path from the context on each GetValue. An edit in the path column goes from
 * DirectoryNode.SetValue to SetTargetDirectory, which validates the string, stores it in the
 * context, raises a change for that row and then raises DirectoryChanged.
 */
using System;
using System.Diagnostics;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.PackageManagement;
using PELTELOR.ElreVia.PackageManagementUI.Properties;
using PELTELOR.ElreVia.Utilities;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.PackageManagementUI
{
	internal class DirectoryListModel : AbstractTreeTableModel 
	{
		private IPackageInstallationContext _context;
		
		internal DirectoryListModel(IPackageInstallationContext context)
		{
			if (context == null)
				throw new ArgumentNullException("context");
			
			_context = context;
			
			UnderlyingModel.AddColumn(string.Empty, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			// Only the second column gets a folder editor and the true flag;
			// DirectoryNode.IsEditable likewise allows column 1 alone.
			UnderlyingModel.AddColumn(string.Empty, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, new FolderTreeTableViewEditor(string.Empty, true), true);

			int[] ids = _context.GetRequiredTargetDirectoryIdsToConfigure();
			// A null or empty id array leaves the table with no rows.
			if (ids != null && ids.Length > 0)
			{
				foreach (int id in ids)
				{
					UnderlyingModel.AddRootNode(new DirectoryNode(context, id, this));
				}
			}
		}
		
		internal void SetTargetDirectory(DirectoryNode node, string stValue)
		{
			if (node == null)
				throw new ArgumentNullException("node");

			// An invalid path throws before the context is touched, so the stored value stays as
			// it was and no events are raised.
			if (!Common.CheckValidPathSpecification(stValue))
				throw new FormatException(Resources.AbsolutePathRequired);

			_context.SetTargetDirectory(node.TargetDirectoryId, stValue);
			
			// Rows are roots, so the index is the node's position under the sentinel.
			RaiseChanged(new TreeTableModelEventArgs(null, Sentinel.GetIndex(node), node));
			
			if (DirectoryChanged != null)
				DirectoryChanged(this, EventArgs.Empty);
		}

		internal event EventHandler DirectoryChanged;
	}
	
	internal class DirectoryNode : ITreeTableNode
	{
		internal DirectoryNode(IPackageInstallationContext context, int nTargetDirectoryId, DirectoryListModel model)
		{
			if (context == null)
				throw new ArgumentNullException("context");
			
			if (model == null)
				throw new ArgumentNullException("model");
			
			_context = context;
			_nTargetDirectoryId = nTargetDirectoryId;
			_model = model;
		}
		
		internal int TargetDirectoryId
		{
			get { return _nTargetDirectoryId; }
		}
		
		public int ChildCount
		{
			get { return 0; }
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
				{
					ITargetDirectoryDefinition targetDirectory = _context.Package.FindTargetDirectoryDefinition(_nTargetDirectoryId);
					// Assumes that every id handed out by the context has a definition in the
					// package.
					Debug.Assert(targetDirectory != null);
					return targetDirectory.Name.LocalizedString;
				}

				case 1:
				{
					string stDirectory = _context.GetTargetDirectory(_nTargetDirectoryId);
					// A directory that has not been set yet shows as an empty cell rather than
					// null.
					if (stDirectory == null)
						stDirectory = string.Empty;
					return stDirectory;
				}
				
				default:
					throw new ArgumentOutOfRangeException("nColumnIndex");
			}
		}
		
		public bool HasChildren
		{
			get { return false; }
		}
		
		public bool IsEditable(int nColumnIndex)
		{
			return nColumnIndex == 1;
		}
		
		public ITreeTableNode Parent
		{
			get { return null; }
		}
		
		public void SetValue(int nColumnIndex, object value)
		{
			if (nColumnIndex != 1)
				throw new InvalidOperationException("This cell is read-only.");

			// The cast expects the editor to hand back a string; validation and storage happen in
			// the model.
			_model.SetTargetDirectory(this, (string)value);
		}
		
		public void SwapChildren(int nIndex1, int nIndex2)
		{
			throw new ArgumentOutOfRangeException("nIndex1");
		}

		private IPackageInstallationContext _context;
		private int _nTargetDirectoryId;
		private DirectoryListModel _model;
	}
}
