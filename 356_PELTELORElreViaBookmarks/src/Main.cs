/*
 * Declares the public contract for bookmarks. A bookmark is addressed by a project handle, an
 * object GUID and a position. Managers set, clear, toggle, query and step through bookmarks. Each
 * numbered bookmark and manager interface extends the previous one and adds members without
 * changing the earlier ones. BookmarkEventArgs carries the affected bookmark to
 * BookmarkEventHandler subscribers.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.Bookmarks
{
	#region Interface
	[ReleasedInterface]
	public interface IBookmark : IGenericObject, IArchivable, ICloneable, IComparable
	{
		int ProjectHandle { get; }
		Guid ObjectGuid { get; }
		long Position { get; }
	}
	[ReleasedInterface]
	public interface IBookmark2 : IBookmark
	{
		String Name { get; set; }
		int FolderId { get; }
	}
	[ReleasedInterface]
	public interface IBookmarkManager
	{
		IBookmark SetBookmark(int nProjectHandle, Guid objectGuid, long nPosition);
		/// <summary>
		/// The three ClearBookmarks overloads, like the GetBookmarks overloads below, widen their
		/// arguments from none to a project handle to a project handle plus an object GUID.
		/// </summary>
		void ClearBookmarks();
		void ClearBookmarks(int nProjectHandle);
		void ClearBookmarks(int nProjectHandle, Guid objectGuid);
		bool ClearBookmark(int nProjectHandle, Guid objectGuid, long nPosition);
		IBookmark ToggleBookmark(int nProjectHandle, Guid objectGuid, long nPosition);
		IBookmark[] GetBookmarks();
		IBookmark[] GetBookmarks(int nProjectHandle);
		IBookmark[] GetBookmarks(int nProjectHandle, Guid objectGuid);
		IBookmark GetBookmark(int nProjectHandle, Guid objectGuid, long nPosition);
		IBookmark GetNextBookmark(IEditorView view, long nPosition, bool bTurnAround);
		IBookmark GetPreviousBookmark(IEditorView view, long nPosition, bool bTurnAround);
		event BookmarkEventHandler BookmarkSet;
		event BookmarkEventHandler BookmarkCleared;
	}
	[ReleasedInterface]
	public interface IBookmarkManager2 : IBookmarkManager
	{
		/// <summary>
		/// These overloads return IEnumerable instead of the arrays that GetBookmarks declares, so
		/// callers receive a sequence rather than a fixed-size array.
		/// </summary>
		IEnumerable<IBookmark> GetBookmarksFast();
		IEnumerable<IBookmark> GetBookmarksFast(int projectHandle);
		IEnumerable<IBookmark> GetBookmarksFast(int projectHandle, Guid objectGuid);
	}
	[ReleasedInterface]
	public interface IBookmarkManager3 : IBookmarkManager2 
	{
		IBookmark GetNextBookmarkGlobal(bool bTurnAround);
		IBookmark GetPreviousBookmarkGlobal(bool bTurnAround);
		IBookmark SetBookmark(int nProjectHandle, Guid objectGuid, long nPosition, String stName, int id);
		void SetBookmarks(IEnumerable<IBookmark> bookmarks);
		int ActiveBookmark { get; set; }
		void SetActive(IBookmark bookmark);
		event BookmarkEventHandler BookmarkUpdated;
	}

	[ReleasedInterface]
	public interface IHasBookmarks
	{
		long ModifyPositionForBookmark(long nPosition);
	}


	#endregion
	#region Class
	[ReleasedClass]
	public class BookmarkEventArgs : EventArgs
	{
		/// <summary>
		/// This field is assigned only in the constructor and has no setter, so handlers cannot
		/// replace the bookmark an event carries.
		/// </summary>
		private IBookmark _bookmark;

		public BookmarkEventArgs(IBookmark bookmark)
		{
			_bookmark = bookmark;
		}

		public IBookmark Bookmark
		{
			get { return _bookmark; }
		}
	}

	#endregion

	#region Delegates
	[ReleasedDelegate]
	public delegate void BookmarkEventHandler(object sender, BookmarkEventArgs e);
	#endregion
}
