/*
 * Presents the managed library repositories as root rows of a tree table, with columns for enabled
 * state, location and name. The root nodes are built from AllRepositoriesIncludingDisabled in its
 * order. Every edit changes the library manager's list and the root nodes at the same index, so a
 * row's position is also the repository's position in that list. Edits set WasChanged so that
 * callers can tell whether the repository setup was altered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManEditor
{
	class RepositoryModel : AbstractTreeTableModel
	{
		#region constructor

		public RepositoryModel()
			: base()
		{
			// Column order here must match COLIDX_ENABLED, COLIDX_LOCATION and COLIDX_NAME; only
			// the location renderer uses path ellipses.
			UnderlyingModel.AddColumn("", HorizontalAlignment.Center, CheckBoxTreeTableViewRenderer.CheckBoxWithReadOnly, CheckBoxTreeTableViewEditor.CheckBox, true);
			UnderlyingModel.AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ColumnLocation"),
				HorizontalAlignment.Left, new RepositoryTreeTableViewRenderer(this, true), TextBoxTreeTableViewEditor.TextBox, false);
			UnderlyingModel.AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ColumnName"),
				HorizontalAlignment.Left, new RepositoryTreeTableViewRenderer(this, false), TextBoxTreeTableViewEditor.TextBox, false);

			Refill();
		}

		#endregion


		#region public methods

		// Gets the repository node.
		public RepositoryNode GetRepositoryNode(string stName)
		{
			// Compares names exactly with ==, which is case-sensitive, and returns null when no
			// repository has that name.
			for (int i = 0; i < UnderlyingModel.Sentinel.ChildCount; i ++)
			{
				RepositoryNode repoNode = UnderlyingModel.Sentinel.GetChild(i) as RepositoryNode;
				Debug.Assert(repoNode != null);
				if (repoNode.Repository.Name == stName)
					return repoNode;
			}
			return null;
		}
		// Gets the repository node.
		public RepositoryNode GetRepositoryNode(IManagedLibraryRepository repository)
		{
			// Matches by reference, not by name.
			for (int i = 0; i < UnderlyingModel.Sentinel.ChildCount; i ++)
			{
				RepositoryNode repoNode = UnderlyingModel.Sentinel.GetChild(i) as RepositoryNode;
				Debug.Assert(repoNode != null);
				if (repoNode.Repository == repository)
					return repoNode;
			}
			return null;
		}

		// Determines, whether the specified repository can be moved by one position up.
		public bool CanMoveUp(IManagedLibraryRepository repository)
		{
			return Find(repository) > 0;
		}
		// Determines, whether the specified repository can be moved by one position down.
		public bool CanMoveDown(IManagedLibraryRepository repository)
		{
			int nOldIndex = Find(repository);
			// True only for a repository that is in the list and not in the last row.
			return nOldIndex >= 0 && nOldIndex < UnderlyingModel.Sentinel.ChildCount - 1;
		}
		// Moves the specified repository up by one position.
		public void MoveUp(IManagedLibraryRepository6 repository)
		{
			// Example: a repository at index 2 is moved to index 1 in the manager's list, and its
			// node is taken out of row 2 and reinserted at row 1. A repository at index 0, or one
			// not in the list, changes nothing.
			int nOldIndex = Find(repository);
			if (nOldIndex > 0)
			{
				APEnvironment.ManagedLibraryMgr.AllRepositoriesIncludingDisabled.Move(nOldIndex, nOldIndex - 1);
				RepositoryNode node = (RepositoryNode)UnderlyingModel.Sentinel.GetChild(nOldIndex);
				UnderlyingModel.RemoveRootNode(nOldIndex);
				UnderlyingModel.InsertRootNode(nOldIndex - 1, node);
				WasChanged = true;
			}
		}
		// Moves the specified repository down by one position.
		public void MoveDown(IManagedLibraryRepository6 repository)
		{
			int nOldIndex = Find(repository);
			if (nOldIndex >= 0 && nOldIndex < UnderlyingModel.Sentinel.ChildCount - 1)
			{
				APEnvironment.ManagedLibraryMgr.AllRepositoriesIncludingDisabled.Move(nOldIndex, nOldIndex + 1);
				RepositoryNode node = (RepositoryNode)UnderlyingModel.Sentinel.GetChild(nOldIndex);
				UnderlyingModel.RemoveRootNode(nOldIndex);
				UnderlyingModel.InsertRootNode(nOldIndex + 1, node);
				WasChanged = true;
			}
		}

		// Determines, whether the repository list was changed.
		public bool WasChanged
		{
			get;
			set;
		}

		// Adds the specified repository.
		public RepositoryNode Add(string stLocation, string stName, IManagedLibraryRepository6 successor)
		{
			// The directory is created before the repository is registered.
			LongPathDirectory.CreateDirectory(stLocation, true, false);

			// Inserts before successor; a null or unknown successor puts the new repository last.
			int insertPosition = Find(successor);
			if (insertPosition < 0)
				insertPosition = UnderlyingModel.Sentinel.ChildCount;

			IManagedLibraryRepository6 repository = APEnvironment.ManagedLibraryMgr.AllRepositoriesIncludingDisabled.Insert(insertPosition, stLocation, stName);
			// WasChanged is set even when Insert returns null; in that case no node is added and
			// null is returned.
			WasChanged = true;

			if (repository != null)
			{
				RepositoryNode repoNode = new RepositoryNode(repository, this);
				UnderlyingModel.InsertRootNode(insertPosition, repoNode);
				return repoNode;
			}
			return null;
		}
		// Removes the specified repository.
		public void Remove(IManagedLibraryRepository6 repository, bool bDestroy)
		{
			int nOldIndex = Find(repository);
			if (nOldIndex >= 0)
			{
				// With bDestroy the entry goes through RemoveAndDestroy; otherwise it is only
				// taken out of the list. In both cases the row at the same index is removed too.
				if (bDestroy)
					APEnvironment.ManagedLibraryMgr.AllRepositoriesIncludingDisabled.RemoveAndDestroy(nOldIndex);
				else
					((IList<IManagedLibraryRepository6>)APEnvironment.ManagedLibraryMgr.AllRepositoriesIncludingDisabled).RemoveAt(nOldIndex);
				WasChanged = true;
				UnderlyingModel.RemoveRootNode(nOldIndex);
			}
		}
		// Changes the position or name of the specified repository.
		public void Modify(IManagedLibraryRepository repository, string stLocation, string stName, bool bMove)
		{
			if (repository == null)
				throw new ArgumentNullException("repository");

			// With bMove, the file paths of all the repository's libraries are collected while it
			// still has its old root folder.
			string[] fileBackup = bMove ? APEnvironment.ManagedLibraryMgr.GetAllLibraries(repository).Select(lib => APEnvironment.ManagedLibraryMgr.GetFilePath(lib)).ToArray() : null;
			int nRepoIndex = Find(repository);
			string oldRootFolder = repository.RootFolder;
			string oldName = repository.Name;
			repository.RootFolder = stLocation;
			repository.Name = stName;
			// The |= keeps an earlier change flagged; this edit sets the flag only when the
			// location or the name actually differs.
			WasChanged |= oldRootFolder != stLocation || oldName != stName;
			if (nRepoIndex >= 0)
				RaiseChanged(new TreeTableModelEventArgs(null, nRepoIndex, UnderlyingModel.Sentinel.GetChild(nRepoIndex)));

			// Libraries are reinstalled only when the normalized old and new locations differ,
			// ignoring case. Each file that fails gives a warning, and the loop goes on with the
			// next one.
			if (fileBackup != null && fileBackup.Length > 0 && String.Compare(Common.NormalizePath(oldRootFolder), Common.NormalizePath(stLocation), StringComparison.OrdinalIgnoreCase) != 0)
				foreach (string fileName in fileBackup)
					try
					{
						APEnvironment.ManagedLibraryMgr.InstallLibrary(repository, fileName, false);
					}
					catch (Exception e)
					{
						APEnvironment.MessageService.Warning(e.Message, "ModifyRepositoryError", e);
						continue;
					}
		}

		#endregion

		
		#region private methods

		// Gets the index for the specified repository.
		private int Find(IManagedLibraryRepository repository)
		{
			// Linear search by reference over the root rows; returns -1 when the repository is not
			// there, which callers treat as absent.
			for (int i = 0; i < UnderlyingModel.Sentinel.ChildCount; i ++)
			{
				RepositoryNode repoNode = UnderlyingModel.Sentinel.GetChild(i) as RepositoryNode;
				Debug.Assert(repoNode != null);
				if (repoNode.Repository == repository)
					return i;
			}
			return -1;
		}

		// Refills the tree.
		private void Refill()
		{
			foreach (IManagedLibraryRepository6 rep in APEnvironment.ManagedLibraryMgr.AllRepositoriesIncludingDisabled)
				UnderlyingModel.AddRootNode(new RepositoryNode(rep, this));
		}

		#endregion


		#region column descriptors

		// The index of the enable/disable colum.
		public const int COLIDX_ENABLED = 0;
		// The index of the path column.
		public const int COLIDX_LOCATION = 1;
		// The index of the name column.
		public const int COLIDX_NAME = 2;

		#endregion column descriptors
	}
}
