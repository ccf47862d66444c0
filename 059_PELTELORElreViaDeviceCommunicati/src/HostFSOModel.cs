/*
 * Presents the host file system as a flat table. Setting CurrentFolder rebuilds the root rows: an
 * empty string lists the logical drives, and any other path lists a level-up row, then
 * subdirectories, then files. Each row is an AbstractFSONode subclass with no children. Sort
 * stores a column and a direction and reorders the rows with AbstractFSONodeTableEntryComparer,
 * which keeps the level-up row first and directories ahead of files. Directory rows call back into
 * the model to announce renames.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	//---------------------------------------------------------------------------

	/// <summary>
	/// FileSystemObject-model operating on the host file system.
	/// The entries of the current folder are the first-level nodes.
	/// </summary>
	public class HostFSOModel : AbstractTreeTableModel
	{
		//--------------------------------------------------------------------------

		private string _stCurrentFolder;
		/// <summary>
		/// Kept from the last Sort call; SortOrder exposes the direction to callers.
		/// </summary>
		private FileInfoColumn _sortColumn;
		private SortOrder _sortOrder;

		//--------------------------------------------------------------------------

		public HostFSOModel()
		{
			String stName = PELTELOR.ElreVia.DeviceCommunicationEditor.Strings.FileName;
			String stSize = PELTELOR.ElreVia.DeviceCommunicationEditor.Strings.Size;
			String stModified = PELTELOR.ElreVia.DeviceCommunicationEditor.Strings.Modified;
			// Columns are added in the order name, size, modified, matching COLIDX_NAME,
			// COLIDX_SIZE and COLIDX_CHANGEDATE (0, 1, 2) that the nodes switch on in GetValue.
			UnderlyingModel.AddColumn(stName, HorizontalAlignment.Left, IconLabelTreeTableViewRenderer.NormalString, IconTextBoxTreeTableViewEditor.TextBox, true);
			UnderlyingModel.AddColumn(stSize, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			UnderlyingModel.AddColumn(stModified, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			// Goes through the setter, so a new model starts out showing the drive list.
			CurrentFolder = String.Empty;
		}

		//--------------------------------------------------------------------------


		public string CurrentFolder
		{
			get => _stCurrentFolder;
			set
			{
				// Null is rejected; the empty string is the valid way to return to the drive list.
				if (value == null)
				{
					throw new ArgumentNullException();
				}
				_stCurrentFolder = value;
				// Every assignment rebuilds the rows, even when the folder is unchanged, so
				// assigning the same value acts as a refresh.
				Refill();
			}
		}

		//--------------------------------------------------------------------------

		private void Refill()
		{
			// Rows are rebuilt from scratch and Refill does not sort, so an earlier sort is not
			// applied until Sort is called again.
			UnderlyingModel.ClearRootNodes();
			if (_stCurrentFolder.Length > 0)
			{
				string parent;
				// At a drive root the level-up row leads back to the drive list. For C:\ the root
				// equals the folder, so parent is empty, while C:\Temp gets the parent C:\.
				if (PathEquals(Path.GetPathRoot(_stCurrentFolder),_stCurrentFolder))
                    parent = String.Empty;
                
				else
                    parent = Path.GetDirectoryName(_stCurrentFolder);
                
				// Added before the folder is read, so it stays even when reading fails and the
				// user can still navigate away.
				DirectoryLevelUpNode n = new DirectoryLevelUpNode(parent);
				UnderlyingModel.AddRootNode(n);

				try
				{
					// All directories are added before any file, which already matches the
					// comparer's directory-first rule before any sort.
					string[] dirs = Directory.GetDirectories(_stCurrentFolder);
					string[] files = Directory.GetFiles(_stCurrentFolder);
					if (dirs != null)
					{
						foreach (string d in dirs)
						{
							DirectoryNode dnode = new DirectoryNode(d, this);
							UnderlyingModel.AddRootNode(dnode);
						}
					}
					if (files != null)
					{
						foreach (string f in files)
						{
							FileNode fnode = new FileNode(f, this);
							UnderlyingModel.AddRootNode(fnode);
						}
					}
				}
				catch (Exception ex)
				{
					((IMessageServiceWithKeys)APEnvironment.MessageService).Error(ex.Message, "Error_RefillingHostFailed");
				}
			}
			else
			{
				// The drive list gets no level-up row, since there is no higher level.
				try
				{
					string[] Drives = System.Environment.GetLogicalDrives();
					if (Drives != null)
					{
						foreach (string d in Drives)
						{
							DriveNode dnode = new DriveNode(d);
							UnderlyingModel.AddRootNode(dnode);
						}
					}
				}
				catch (Exception ex)
				{
					((IMessageServiceWithKeys)APEnvironment.MessageService).Error(ex.Message, "Error_RefillingLogicalDrivesHostFailed");
				}
			}
		}

		//=====================================================

		/// <summary>
		/// Compare two paths, considering the different slash-sign
		/// </summary>
		private static bool PathEquals(string stPath1, string stPath2)
		{
			Debug.Assert(stPath1 != null);
			Debug.Assert(stPath2 != null);
			// Forward slashes become backslashes so that a root such as C:/ matches C:\. The
			// comparison that follows is ordinal and case-sensitive.
			stPath1 = stPath1.Replace('/', '\\');
			stPath2 = stPath2.Replace('/', '\\');
			return stPath1 == stPath2;
		}
		//--------------------------------------------------------------------------

		/// <summary>
		/// Sorts the given colum in the given order.
		/// </summary>
		/// <param name="column">the column</param>
		/// <param name="order">the sort order</param>
		internal void Sort(FileInfoColumn column, SortOrder order)
		{
			// Stored before sorting so that later reads of SortOrder reflect this call.
			_sortColumn = column;
			_sortOrder = order;
			DoSort();
		}

		internal SortOrder SortOrder
		{
			get => _sortOrder;
		}
		private void DoSort()
		{
			// Sorts all nodes currently representing the first level.			
			UnderlyingModel.Sort(null, false, new AbstractFSONodeTableEntryComparer(_sortColumn, _sortOrder));
		}
	}

	//---------------------------------------------------------------------------

	/// <summary>
	/// Helper class which compares to <see cref="AbstractFSONode"/>s and takes into accont
	/// the <see cref="FileInfoColumn"/>s and
	/// the <see cref="SortOrder"/>s.
	/// </summary>
	public class AbstractFSONodeTableEntryComparer : IComparer, IComparer<AbstractFSONode>
	{

		//---------------------------------------------------------------------------

		// members

		private FileInfoColumn _sortColumn;
		private SortOrder _sortOrder;

		//---------------------------------------------------------------------------

		public AbstractFSONodeTableEntryComparer(FileInfoColumn sortColumn, SortOrder sortOrder)
		{
			this._sortColumn = sortColumn;
			this._sortOrder = sortOrder;
		}

		//---------------------------------------------------------------------------

		public int Compare(object x, object y)
		{
			// Both arguments must be AbstractFSONode instances; any other type makes the cast
			// throw InvalidCastException.
			AbstractFSONode fx = (AbstractFSONode)x;
			AbstractFSONode fy = (AbstractFSONode)y;
			return Compare(fx, fy);
		}

		//---------------------------------------------------------------------------

		public int Compare(AbstractFSONode x, AbstractFSONode y)
		{
			int result = 0;

			// Two drives compare by name. A drive against any other kind of node yields 0, as does
			// any mix of kinds not listed below.
			if (x is DriveNode && y is DriveNode)
				result = ((DriveNode)x).CompareTo((DriveNode)y, _sortColumn);
			else
			{
				// These checks return before the descending flip, so the ".." row stays on top in
				// both directions.
				if (x is DirectoryLevelUpNode)
					return -1;
				if (y is DirectoryLevelUpNode)
					return 1;
				// x is directory && y is file
				if (x is DirectoryNode && y is FileNode)
					result = -1;
				// x is file && y is directory
				else if (x is FileNode && y is DirectoryNode)
					result = 1;
				// both nodes are directories
				else if (x is DirectoryNode && y is DirectoryNode)
					result = ((DirectoryNode)x).CompareTo((DirectoryNode)y, _sortColumn, true);
				// both nodes are files
				else if (x is FileNode && y is FileNode)
					result = ((FileNode)x).CompareTo((FileNode)y, _sortColumn, true);
			}

			// if the order should be descending then, reverse the result
			if (_sortOrder == SortOrder.Descending)
			{
				// Negating also flips the directory-before-file rule, so files come first in
				// descending order. For example, a name comparison of -1 becomes 1.
				result = -result;
			}

			return result;
		} //Compare
	}

	//---------------------------------------------------------------------------

	/// <summary>
	/// Abtract FileSystemObject specialized to implement a node which takes
	/// part on the display of the host file system.
	/// </summary>
	public abstract class AbstractFSONode : ITreeTableNode
	{

		//--------------------------------------------------------------------------
		#region columns

		// nColumnIndex -> control
		public const Int32 COLIDX_NAME = 0;
		public const Int32 COLIDX_SIZE = 1;
		public const Int32 COLIDX_CHANGEDATE = 2;

		#endregion

		//--------------------------------------------------------------------------

		// members

		protected string _stName;
		/// <summary>
		/// Cached icon image. _bLoadImageFailed stops repeated lookups once the icon source has
		/// returned null.
		/// </summary>
		private Image _image;
		private bool _bLoadImageFailed;

		//--------------------------------------------------------------------------

		public abstract object GetValue(Int32 nColumnIndex);
		public abstract bool IsEditable(Int32 nColumnIndex);
		public abstract void SetValue(Int32 nColumnIndex, object value);

		//--------------------------------------------------------------------------

		public AbstractFSONode(String stName)
		{
			// Rejecting null here means Name is never null for any subclass.
			if (stName == null)
			{
				throw new ArgumentNullException("stPath");
			}
			_stName = stName;
		}

		//--------------------------------------------------------------------------

		public String Name
		{
			get => _stName;
		}

		//--------------------------------------------------------------------------

		public Int32 ChildCount
		{
			// Nodes are always leaves: they have no children and no parent, and child access
			// throws, so the table stays one level deep.
			get => 0;
		}

		//---------------------------------------------

		public ITreeTableNode GetChild(Int32 nIndex)
		{
			throw new ArgumentOutOfRangeException("nIndex");
		}

		//--------------------------------------------------------------------------

		public Int32 GetIndex(ITreeTableNode node)
		{
			return -1;
		}

		//--------------------------------------------------------------------------

		public Boolean HasChildren
		{
			get => false;
		}

		//--------------------------------------------------------------------------

		public ITreeTableNode Parent
		{
			get => null;
		}

		//--------------------------------------------------------------------------

		public void SwapChildren(Int32 nIndex1, Int32 nIndex2)
		{
			throw new ArgumentOutOfRangeException("nIndex1");
		}

		//--------------------------------------------------------------------------

		protected Image GetImage()
		{
			// The first call loads and caches the image. Later calls return the cached image, or
			// return null without retrying when the first lookup found no icon.
			if (_image == null && !_bLoadImageFailed)
			{
				Icon icon = UpDownloadPage.GetIconForFile(_stName);
				if (icon == null)
				{
					_bLoadImageFailed = true;
					return null;
				}
				_image = Bitmap.FromHicon(icon.Handle);
			}
			return _image;
		}
	}

	//---------------------------------------------------------------------------
} //namespace
