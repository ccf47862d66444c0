/*
 * Keeps an in-memory list of bookmarks, each identified by project handle, object guid and
 * position, plus an active index into that list, and raises events when bookmarks are set, cleared
 * or updated. Set, clear and toggle look bookmarks up by that triple, and every removal goes
 * through the private predicate-based ClearBookmarks, which keeps the active index on the same
 * bookmark. Once OnAllSystemInstancesAvailable has subscribed to project and object events, the
 * primary project's bookmarks are saved to OptionsHelper when that project switches or closes. On
 * a switch they are restored for objects that still exist, and removed or modified objects prune
 * or refresh their bookmarks. Navigation either sorts one editor's bookmarks with BookmarkComparer
 * or steps the active index through list order.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.Bookmarks
{
	[SystemInterface("PELTELOR.ElreVia.Bookmarks.IBookmarkManager")]
	[TypeGuid("{1EF9500B-90C4-4ab4-921D-CE58B3DBE73A}")]
	public class BookmarkManager : IBookmarkManager3, IBookmarkManager2, IBookmarkManager, ISystemInstanceRequiresInitialization
	{
		/// <summary>
		/// Insertion order; ActiveBookmark and global navigation index into this list.
		/// </summary>
		private List<IBookmark> _bookmarks = new List<IBookmark>();
		/// <summary>
		/// Guids are added in SetBookmark and removed only in OnObjectRemoved, so a guid can remain
		/// after its bookmarks were cleared; the object handlers then simply find no bookmarks.
		/// </summary>
		private HashSet<Guid> _guidObjects = new HashSet<Guid>();

		/// <summary>
		/// Becomes -1 when ClearBookmarks empties the list; the next SetBookmark sets it again.
		/// </summary>
		private int _activeBookmark;
		public int ActiveBookmark
		{
			get => _activeBookmark;
			// Out-of-range values fall back to 0, e.g. with 3 bookmarks both 3 and -1 give 0.
			set
			{
				if (value > _bookmarks.Count() - 1 || value < 0)
					_activeBookmark = 0;
				else
					_activeBookmark = value;
			}
		}

		public void SetActive(IBookmark bookmark)
		{
			Debug.Assert(bookmark != null);
			// IndexOf matches through Bookmark.Equals, so an equal but distinct instance is found
			// too; a missing bookmark yields -1, which the setter turns into 0.
			ActiveBookmark = _bookmarks.IndexOf(bookmark);
		}

		public IEnumerable<IBookmark> GetBookmarksFast()
		{
			// Returns the live list, so setting or clearing bookmarks while a caller enumerates it
			// throws.
			return _bookmarks;
		}

		public IEnumerable<IBookmark> GetBookmarksFast(int projectHandle)
		{
			// Deferred query, evaluated on each enumeration against the current list.
			return _bookmarks.Where(b => b.ProjectHandle == projectHandle);
		}

		IEnumerable<IBookmark> IBookmarkManager2.GetBookmarksFast(int projectHandle)
		{
			return GetBookmarksFast(projectHandle);
		}

		public IEnumerable<IBookmark> GetBookmarksFast(int projectHandle, Guid objectGuid)
		{
			return _bookmarks.Where(b => b.ProjectHandle == projectHandle && b.ObjectGuid == objectGuid);
		}

		public IBookmark SetBookmark(int nProjectHandle, Guid objectGuid, long nPosition)
		{
			// An existing bookmark is returned unchanged, with no event and no change to the
			// active index.
			IBookmark bookmark = GetBookmark(nProjectHandle, objectGuid, nPosition);
			if (bookmark == null)
			{
				// The suffix is the count before adding, e.g. with 2 bookmarks it is "_2"; after
				// removals names can repeat.
				bookmark = new Bookmark(nProjectHandle, objectGuid, nPosition, Strings.DefaultBookmarkName + "_" + _bookmarks.Count.ToString(), 0);
                _bookmarks.Add(bookmark);
				OnBookmarkSet(new BookmarkEventArgs(bookmark));
				_guidObjects.Add(objectGuid);
				// The new bookmark becomes active; handlers of BookmarkSet above still see the
				// previous active index.
				_activeBookmark = _bookmarks.Count() - 1;
			}
			return bookmark;
		}

		public IBookmark SetBookmark(int nProjectHandle, Guid objectGuid, long nPosition, string stName, int folderId)
		{
			IBookmark bookmark = GetBookmark(nProjectHandle, objectGuid, nPosition);
			if (bookmark == null)
			{
				// Same flow as the other overload, with caller-supplied name and folder; used when
				// restoring saved bookmarks.
				bookmark = new Bookmark(nProjectHandle, objectGuid, nPosition, stName, folderId);
				_bookmarks.Add(bookmark);
				OnBookmarkSet(new BookmarkEventArgs(bookmark));
				_guidObjects.Add(objectGuid);
				_activeBookmark = _bookmarks.Count() - 1;
			}
			return bookmark;
		}

		public void ClearBookmarks()
		{
			ClearBookmarks(b => true);
		}

		public void ClearBookmarks(int nProjectHandle)
		{
			ClearBookmarks(b => b.ProjectHandle == nProjectHandle);
		}

		public void ClearBookmarks(int nProjectHandle, Guid objectGuid)
		{
			ClearBookmarks(b => b.ProjectHandle == nProjectHandle && b.ObjectGuid == objectGuid);
		}

		public bool ClearBookmark(int nProjectHandle, Guid objectGuid, long nPosition)
		{
			// True if at least one bookmark matched the triple.
			return (ClearBookmarks(b => b.ProjectHandle == nProjectHandle && b.ObjectGuid == objectGuid && b.Position == nPosition) > 0);
		}

		private int ClearBookmarks(Predicate<IBookmark> predicate)
		{
			int nCount = 0;
			// Walking backward lets RemoveAt shift only indices that were already visited.
			for (int i = _bookmarks.Count - 1; i >= 0; i--)
			{
				IBookmark bookmark = _bookmarks[i];
				if (predicate(bookmark))
				{
					//adjust active bookmark BEFORE deleting
					if (i < _activeBookmark)
						_activeBookmark--;

					_bookmarks.RemoveAt(i);
					nCount++;
					// Raised once per removed bookmark, after its removal, in reverse list order.
					OnBookmarkCleared(new BookmarkEventArgs(bookmark));
				}
			}
			// Example: [A,B,C,D] with C active (2); removing A moves it to 1, still C. If the
			// active bookmark itself is removed the index then points at its successor, or is
			// clamped here to the new last one, or to -1 when the list is empty.
			if (_activeBookmark > _bookmarks.Count - 1)
				_activeBookmark = _bookmarks.Count - 1;
			return nCount;
		}

		public IBookmark ToggleBookmark(int nProjectHandle, Guid objectGuid, long nPosition)
		{
			// Toggle removes an existing bookmark and returns null, otherwise creates one and
			// makes it active.
			if (ClearBookmark(nProjectHandle, objectGuid, nPosition))
				return null;
			return SetBookmark(nProjectHandle, objectGuid, nPosition);
		}

		public IBookmark[] GetBookmarks()
		{
			// The arrays are snapshots, unaffected by later changes.
			return GetBookmarksFast().ToArray();
		}

		public IBookmark[] GetBookmarks(int nProjectHandle)
		{
			return GetBookmarksFast(nProjectHandle).ToArray();
		}

		IBookmark[] IBookmarkManager.GetBookmarks(int nProjectHandle)
		{
			return GetBookmarks(nProjectHandle);
		}

		public IBookmark[] GetBookmarks(int nProjectHandle, Guid objectGuid)
		{
			return GetBookmarksFast(nProjectHandle, objectGuid).ToArray();
		}

		public IBookmark GetBookmark(int nProjectHandle, Guid objectGuid, long nPosition)
		{
			// Null when no bookmark has this triple.
			return _bookmarks.FirstOrDefault(b => b.ProjectHandle == nProjectHandle && b.ObjectGuid == objectGuid && b.Position == nPosition);
		}

		IBookmark IBookmarkManager.GetBookmark(int nProjectHandle, Guid objectGuid, long nPosition)
		{
			return GetBookmark(nProjectHandle, objectGuid, nPosition);
		}

		public IBookmark GetNextBookmark(IEditorView view, long nPosition, bool bTurnAround)
		{
			return GetNeighborBookmark(view, nPosition, true, bTurnAround);
		}

		public IBookmark GetPreviousBookmark(IEditorView view, long nPosition, bool bTurnAround)
		{
			return GetNeighborBookmark(view, nPosition, false, bTurnAround);
		}

		/// <summary>
		/// Adds a probe bookmark at the cursor to the view object's bookmarks, sorts them in editor
		/// position order, reverses for backward, and returns the first entry after the probe that
		/// is not equal to it. Example: bookmarks at 10, 30 and 50 with the cursor at 30: forward
		/// gives 50, and from 50 with turnAround the wrap gives 10.
		/// </summary>
		private IBookmark GetNeighborBookmark(IEditorView view, long position, bool forward, bool turnAround)
		{
			var bookmarks = GetBookmarksFast(view.Editor.ProjectHandle, view.Editor.ObjectGuid).ToList();
			// The probe is never added to _bookmarks.
			var currentBookmark = new Bookmark(view.Editor.ProjectHandle, view.Editor.ObjectGuid, position, "dummy", -1);
			bookmarks.Add(currentBookmark);
			bookmarks.Sort(new BookmarkComparer(view));
			if (!forward)
			{
				bookmarks.Reverse();
			}
			// IndexOf matches by Equals and the sort is not stable, so this may find a real
			// bookmark at the cursor position instead of the probe; both loops skip every entry
			// equal to the probe, so the result is the same.
			var currentBookmarkPos = bookmarks.IndexOf(currentBookmark);
			Debug.Assert(currentBookmarkPos >= 0);
			for (int i = currentBookmarkPos + 1; i < bookmarks.Count; ++i)
			{
				var toggledBookmark = bookmarks[i];
				if (!toggledBookmark.Equals(currentBookmark))
				{
					return toggledBookmark;
				}
			}
			if (turnAround)
			{
				// The wrap only scans entries before the probe.
				for (int i = 0; i < currentBookmarkPos; ++i)
				{
					var toggledBookmark = bookmarks[i];
					if (!toggledBookmark.Equals(currentBookmark))
					{
						return toggledBookmark;
					}
				}
			}
			// Reached when the object has no other bookmark, or none lies ahead and turnAround is
			// false.
			return null;
		}

		protected virtual void OnBookmarkSet(BookmarkEventArgs e)
		{
			if (BookmarkSet != null)
				BookmarkSet(this, e);
		}

		protected virtual void OnBookmarkCleared(BookmarkEventArgs e)
		{
			if (BookmarkCleared != null)
				BookmarkCleared(this, e);
		}

		protected virtual void OnBookmarkUpdated(BookmarkEventArgs e)
		{
			if (BookmarkUpdated != null)
				BookmarkUpdated(this, e);
		}

		public event BookmarkEventHandler BookmarkSet;
		public event BookmarkEventHandler BookmarkCleared;
		public event BookmarkEventHandler BookmarkUpdated;

		/// <summary>
		/// None of the handlers below run until this subscription has been made.
		/// </summary>
		public void OnAllSystemInstancesAvailable()
		{
			APEnvironment.Engine.Projects.BeforePrimaryProjectSwitched += new PrimaryProjectSwitchedEventHandler(OnBeforePrimaryProjectSwitched);
			APEnvironment.Engine.Projects.AfterPrimaryProjectSwitched += new PrimaryProjectSwitchedEventHandler(OnAfterPrimaryProjectSwitched);
			APEnvironment.ObjectMgr.ProjectClosing += new ProjectClosingEventHandler(OnProjectClosing);
			APEnvironment.ObjectMgr.ObjectRemoved += new ObjectRemovedEventHandler(OnObjectRemoved);
			APEnvironment.ObjectMgr.ObjectModified += new ObjectModifiedEventHandler(OnObjectModified);
		}

		private void OnObjectRemoved(object sender, ObjectRemovedEventArgs e)
		{
			if (e == null) throw new ArgumentNullException("e");
			if (e.MetaObject == null) throw new ArgumentException("e.MetaObject is null.");

			// Only bookmarks of the current primary project are cleared here.
			if (_guidObjects.Contains(e.MetaObject.ObjectGuid) && e.MetaObject.ProjectHandle == APEnvironment.Engine.Projects.PrimaryProject.Handle)
			{
				ClearBookmarks(e.MetaObject.ProjectHandle, e.MetaObject.ObjectGuid);
				_guidObjects.Remove(e.MetaObject.ObjectGuid);
			}
		}

		private void OnObjectModified(object sender, ObjectModifiedEventArgs e)
		{
			if (e == null) throw new ArgumentNullException("e");

			if (_guidObjects.Contains(e.ObjectGuid))
			{
				//for all bookmarks of the modified object check if the position
				//is still available
				var bookmarks = GetBookmarksFast(e.ProjectHandle, e.ObjectGuid);
				// Results are collected first because clearing inside the loop would change
				// _bookmarks while the deferred query enumerates it.
				var bookmarksToClear = new List<IBookmark>();
				var bookmarksToUpdate = new List<IBookmark>();

				foreach (var bookmark in bookmarks)
				{
					// Stays empty when the object cannot be read or the position is -1, so such
					// bookmarks are kept; a null description means the position no longer exists.
					string posDescription = string.Empty;

					try
					{

						IMetaObject metaObj = APEnvironment.ObjectMgr.GetObjectToRead(bookmark.ProjectHandle, bookmark.ObjectGuid);
						if (metaObj != null && bookmark.Position != -1)
							posDescription = metaObj.Object.GetPositionText(bookmark.Position);
					}
					catch
					{
						// A failing lookup marks the bookmark for removal.
						bookmarksToClear.Add(bookmark);
					}

					if (posDescription == null)
						bookmarksToClear.Add(bookmark);
					else
						bookmarksToUpdate.Add(bookmark);
				}

				foreach (var bookmark in bookmarksToClear)
				{
					// Each removal raises BookmarkCleared through the shared removal path.
					ClearBookmark(bookmark.ProjectHandle, bookmark.ObjectGuid, bookmark.Position);
				}

				foreach (var bookmark in bookmarksToUpdate)
				{
					OnBookmarkUpdated(new BookmarkEventArgs(bookmark));
				}
			}
		}

		private void OnBeforePrimaryProjectSwitched(IProject oldProject, IProject newProject)
		{
			if (oldProject != null)
			{
				// Cast requires every stored bookmark to be a Bookmark, otherwise it throws; the
				// saved active value is the index in the full list.
				OptionsHelper.Bookmarks = GetBookmarks(oldProject.Handle).Cast<Bookmark>().ToArray();
				OptionsHelper.Active = _activeBookmark;
				ClearBookmarks(oldProject.Handle);
			}
		}

		private void OnAfterPrimaryProjectSwitched(IProject oldProject, IProject newProject)
		{
			if (newProject != null)
			{
				Bookmark[] bookmarks = OptionsHelper.Bookmarks;
				if (bookmarks != null)
				{
					foreach (Bookmark bookmark in bookmarks)
					{
						// Only bookmarks whose object exists in the new project are restored,
						// under the new project's handle.
						if (APEnvironment.ObjectMgr.ExistsObject(newProject.Handle, bookmark.ObjectGuid))
						{
							SetBookmark(newProject.Handle, bookmark.ObjectGuid, bookmark.Position, bookmark.Name, bookmark.FolderId);
						}
					}
				}
				// Compared against the saved count: with 3 saved bookmarks an Active of 1 is kept,
				// while 2 (the last) gives 0.
				_activeBookmark = bookmarks != null && OptionsHelper.Active < bookmarks.Count() - 1 ? OptionsHelper.Active : 0;
			}
		}

		private void OnProjectClosing(object sender, ProjectClosingEventArgs e)
		{
			//save bookmarks to option storage
			IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
			// Saves without clearing, and only when the closing project is the primary one.
			if (primaryProject != null && primaryProject.Handle == e.ProjectHandle)
			{
				OptionsHelper.Bookmarks = GetBookmarks(e.ProjectHandle).Cast<Bookmark>().ToArray();
				OptionsHelper.Active = _activeBookmark;
			}
		}

		public void SetBookmarks(IEnumerable<IBookmark> bookmarks)
		{
			// Replaces the list without raising events and leaves _guidObjects and the active
			// index as they are.
			_bookmarks.Clear();
			_bookmarks.AddRange(bookmarks);
		}

		public IBookmark GetNextBookmarkGlobal(bool bTurnAround)
		{
			return GetNeighborBookmarkGlobal(true, bTurnAround);
		}

		public IBookmark GetPreviousBookmarkGlobal(bool bTurnAround)
		{
			return GetNeighborBookmarkGlobal(false, bTurnAround);
		}

		/// <summary>
		/// Does not change _activeBookmark; callers use SetActive. Without turnAround at either end
		/// it returns the active bookmark itself, e.g. forward from index 2 of 3 returns index 2.
		/// </summary>
		private IBookmark GetNeighborBookmarkGlobal(bool forward, bool turnAround)
		{
			if (_bookmarks.Count == 0)
				return null;
			int index = _activeBookmark;
			if (forward)
			{
				if (index < _bookmarks.Count - 1)
					index++;
				else if (turnAround)
					index = 0;
			}
			else
			{
				if (index > 0)
					index--;
				else if (turnAround)
					index = _bookmarks.Count - 1;
			}
			// The list is not empty here; an empty list has already returned null.
			return _bookmarks[index];
		}
	}

	/// <summary>
	/// Serializable bookmark whose identity is project, object and position; name and folder are
	/// extra data.
	/// </summary>
	[TypeGuid("{33CB25FB-56B4-47e7-AB3A-D5BEA6AC30BB}")]
	[StorageVersion("3.3.0.0")]
	public class Bookmark : GenericObject2, IBookmark2
	{
		public Bookmark()
		{
		}

		/// <summary>
		/// Folder -1 is used by the navigation probe; 0 is the default for new bookmarks.
		/// </summary>
		public Bookmark(int nProjectHandle, Guid objectGuid, long nPosition, string stName, int folderId)
		{
			_nProjectHandle = nProjectHandle;
			_objectGuid = objectGuid;
			_nPosition = nPosition;
			_stName = stName;
			_folderId = folderId;
		}

		/// <summary>
		/// Carries no DefaultSerialization attribute, unlike the fields below; restoring passes the
		/// current project's handle explicitly.
		/// </summary>
		[DefaultDuplication(DuplicationMethod.Never)]
		private int _nProjectHandle;
		public int ProjectHandle
		{
			get { return _nProjectHandle; }
		}

		[DefaultSerialization("ObjectGuid")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Never)]
		private Guid _objectGuid;
		public Guid ObjectGuid
		{
			get { return _objectGuid; }
		}

		[DefaultSerialization("Position")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Never)]
		private long _nPosition;
		public long Position
		{
			get { return _nPosition; }
		}

		[DefaultSerialization("Name")]
		[StorageVersion("3.5.14.0")]
		[StorageDefaultValue("")]
		[DefaultDuplication(DuplicationMethod.Never)]
		private string _stName = "";
		public string Name
		{
			get { return _stName; }
			set { _stName = value; }
		}

		[DefaultSerialization("FolderId")]
		[StorageVersion("3.5.14.0")]
		[StorageDefaultValue(0)]
		[DefaultDuplication(DuplicationMethod.Never)]
		private int _folderId;
		public int FolderId
		{
			get { return _folderId; }
		}

		public override bool Equals(object obj)
		{
			// Name and folder do not count, so renaming keeps identity; any IBookmark that is not
			// a Bookmark is never equal.
			Bookmark other = obj as Bookmark;
			if (other == null)
				return false;
			return (_nProjectHandle == other._nProjectHandle &&
					_objectGuid == other._objectGuid &&
					_nPosition == other._nPosition);
		}

		public override int GetHashCode()
		{
			// Built from the same three fields as Equals, so equal bookmarks hash alike.
			return _nProjectHandle.GetHashCode() ^ _objectGuid.GetHashCode() ^ _nPosition.GetHashCode();
		}
	}

	/// <summary>
	/// Orders by project handle, then object guid, then position.
	/// </summary>
	internal class BookmarkComparer : IComparer<IBookmark>
	{
		private IEditorView _editorView;

		public BookmarkComparer(IEditorView editorView)
		{
			if (editorView == null)
				throw new ArgumentNullException("editorView");

			_editorView = editorView;
		}

		public int Compare(IBookmark x, IBookmark y)
		{
			int compare = x.ProjectHandle.CompareTo(y.ProjectHandle);
			if (compare != 0)
				return compare;

			compare = x.ObjectGuid.CompareTo(y.ObjectGuid);
			if (compare != 0)
				return compare;

			// x and y share project and guid at this point, so checking x is enough; positions in
			// the view's own object are ordered by the editor.
			if (_editorView.Editor.ProjectHandle == x.ProjectHandle && _editorView.Editor.ObjectGuid == x.ObjectGuid)
			{
				return _editorView.ComparePositions(x.Position, y.Position);
			}
			else
			{
				// ATTENTION: There are no valid text positions for the bookmarks of the other objects.
				//	          The positions must be compared uneditable.
				return x.Position.CompareTo(y.Position);
			}
		}
	}
}
