using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using System.Windows.Forms;
using System.Diagnostics;

using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Bookmarks
{
	/// <summary>
	/// The model for the bookmarks view.
	/// </summary>
	class BookmarkModel : AbstractTreeTableModel
	{
		#region fields

		/// <summary>
		/// Bookmark2-Node Map.
		/// </summary>
		Hashtable _bm2Node = new Hashtable();
		/// <summary>
		/// The tree table view showing this model.
		/// </summary>
		TreeTableView _treeTableView = null;

		static Dictionary<Guid, string> s_objectNames = new Dictionary<Guid, string>();

		#endregion

		#region constructors/destructor

		/// <summary>
		/// Creates an instance.
		/// </summary>
		/// <param name="treeTableView">The occording view.</param>
		public BookmarkModel(TreeTableView treeTableView)
		{
			if (treeTableView == null)
				throw new ArgumentNullException("treeTableView");

			_treeTableView = treeTableView;

			this.UnderlyingModel.AddColumn(
				APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Column_BookmarkName"),
				HorizontalAlignment.Left,
				new BookmarkIconLabelViewRenderer(),
				IconTextBoxTreeTableViewEditor.TextBox,
				true);
			this.UnderlyingModel.AddColumn(
				APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Column_Object"),
				HorizontalAlignment.Left,
				LabelTreeTableViewRenderer.NormalString,
				TextBoxTreeTableViewEditor.TextBox,
				false);
			this.UnderlyingModel.AddColumn(
				APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Column_Position"),
				HorizontalAlignment.Left,
				LabelTreeTableViewRenderer.NormalString,
				TextBoxTreeTableViewEditor.TextBox,
				false);

			APEnvironment.BookmarkMgr.BookmarkSet+=new BookmarkEventHandler(OnBookmarkSet);
			APEnvironment.BookmarkMgr.BookmarkCleared+=new BookmarkEventHandler(OnBookmarkCleared);
			APEnvironment.BookmarkMgr.BookmarkUpdated+=new BookmarkEventHandler(OnBookmarkUpdated);
		}

		#endregion

		#region methods

		/// <summary>
		/// Sets the current bookmark set for a given project to the model.
		/// </summary>
		public void SetBookmarks(int nProjectHandle)
		{
			try
			{
				_treeTableView.BeginUpdate();

				// reset model
				this.UnderlyingModel.ClearRootNodes();
				_bm2Node.Clear();
				s_objectNames.Clear();

				// add new bookmarks
				foreach (IBookmark bm in APEnvironment.BookmarkMgr.GetBookmarksFast(nProjectHandle))
					this.AddBookmarkNode(bm);
			}
			finally
			{
				_treeTableView.EndUpdate();
			}
		}

		/// <summary>
		/// Cleans up the bookmarks
		/// </summary>
		public void Clear()
		{
			try
			{
				_treeTableView.BeginUpdate();

				this.UnderlyingModel.ClearRootNodes();
				_bm2Node.Clear();
			}
			finally
			{
				_treeTableView.EndUpdate();
			}
		}


		/// <summary>
		/// Add a bookmark to the model
		/// </summary>
		protected void AddBookmarkNode(IBookmark bm)
		{
			try
			{
				_treeTableView.BeginUpdate();
				Debug.Assert(bm != null);

				BookmarkNode node = new BookmarkNode(bm as IBookmark2, this);

				this.UnderlyingModel.AddRootNode(node);
				_bm2Node[bm] = node;
			}
			finally
			{
				_treeTableView.EndUpdate();
			}
		}

		/// <summary>
		/// Remove a bookmark from the model
		/// </summary>
		protected void RemoveBookmarkNode(IBookmark bm)
		{
			try
			{
				_treeTableView.BeginUpdate();

				BookmarkNode node = this.GetBookmarkNode(bm);
				if (node != null)
				{
					this.UnderlyingModel.RemoveRootNode(node);
					_bm2Node.Remove(bm);
				}
			}
			finally
			{
				_treeTableView.EndUpdate();

			}
		}

		/// <summary>
		/// Returns the bookmark node by a bookmark
		/// </summary>
		/// <param name="bm">Modul</param>
		/// <returns>the bookmark node by a bookmark</returns>
		internal BookmarkNode GetBookmarkNode(IBookmark bm)
		{
			Debug.Assert(bm != null);
			return (BookmarkNode)_bm2Node[bm];
		}

		#endregion

		#region event handlers

		/// <summary>
		/// Called when a bookmark is cleared through our bookmarkmanager
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">Event arguemnts with further information</param>
		private void OnBookmarkCleared(object sender, BookmarkEventArgs e)
		{
			if (e == null)
				throw new ArgumentNullException("e");

			// no data
			if (e.Bookmark == null)
				return;

			// remove node, if existing
			this.RemoveBookmarkNode(e.Bookmark);
		}

		/// <summary>
		/// On bookmark was updated.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="PELTELOR.ElreVia.Bookmarks.BookmarkEventArgs"/> instance containing the event data.</param>
		private void OnBookmarkUpdated(object sender, BookmarkEventArgs e)
		{
			if (e == null)
				throw new ArgumentNullException("e");

			// no data
			if (e.Bookmark == null)
				return;

			try
			{
				_treeTableView.BeginUpdate();

				BookmarkNode node = this.GetBookmarkNode(e.Bookmark);
				if (node != null)
				{
					s_objectNames.Remove(e.Bookmark.ObjectGuid);
					node.Update();
					this.UpdateNode(node);
				}
			}
			finally
			{
				_treeTableView.EndUpdate();
			}
		}

		/// <summary>
		/// Called when a new bookmarks is set through our bookmarkmanager
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">Event arguemnts with further information</param>
		private void OnBookmarkSet(object sender, BookmarkEventArgs e)
		{
			if (e == null)
				throw new ArgumentNullException("e");

			// no data
			if (e.Bookmark == null)
				return;

			// add a new node
			this.AddBookmarkNode(e.Bookmark);
		}

		#endregion
		
		#region internal helpers

		/// <summary>
		/// Gets the name of the bookmarks object.
		/// </summary>
		/// <param name="bm">The bm.</param>
		/// <returns>The name of the bookmarks object.</returns>
		internal static string GetObjectName(IBookmark bm)
		{
			int nProject = bm.ProjectHandle;
			Guid guidObject = bm.ObjectGuid;

			string objectName;

			s_objectNames.TryGetValue(guidObject, out objectName);

			if (objectName != null)
				return objectName;

			try
			{
				// does the corresponding bookmark object exist?
				if (nProject >= 0 && APEnvironment.ObjectMgr.ExistsObject(nProject, guidObject))
				{
					// object name
					objectName = APEnvironment.ObjectMgr.GetFullName(nProject, guidObject);
					
					// attach library name
					IProject primary = APEnvironment.Engine.Projects.PrimaryProject;
					if (primary != null && bm.ProjectHandle != primary.Handle)
					{
						string stLibraryName = null;
						stLibraryName = Common.GetLibraryName(nProject, true);

						if (stLibraryName != null)
							objectName += " [" + stLibraryName + "]";
					}
				}
				else
				{
					// fallback
					objectName = string.Empty;
				}
			}
			catch
			{
				objectName = string.Empty;
			}
			
			if (objectName.Length > 0)
				s_objectNames[guidObject] = objectName;

			return objectName;
		}

		#endregion
		#region internal helpers

		/// <summary>
		/// Updates the node.
		/// </summary>
		/// <param name="node">The node.</param>
		public void UpdateNode(BookmarkNode node)
		{
			this.RaiseChanged(new TreeTableModelEventArgs(this.Sentinel, this.Sentinel.GetIndex(node), node));
		}

		#endregion

		#region public helpers

		/// <summary>
		/// Inserts the specified bookmark node.
		/// </summary>
		/// <param name="nIndex">Index of the n.</param>
		/// <param name="bmNodenode">The bm nodenode.</param>
		/// <returns></returns>
		public BookmarkNode Insert(int nIndex, BookmarkNode bmNodenode)
		{
			UnderlyingModel.InsertRootNode(nIndex, bmNodenode);
			return bmNodenode;
		}

		/// <summary>
		/// Removes the specified node at position <paramref name="nIndex"/>.
		/// </summary>
		/// <param name="nIndex">Index of the node to be removed.</param>
		public void Remove(int nIndex)
		{
			UnderlyingModel.RemoveRootNode(nIndex);
		}

		#endregion
	}
}
