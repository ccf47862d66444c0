using System;
using System.Collections.Generic;
using System.IO;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Logging
{
	/// <summary>
	/// Helpers shared by the entry types, the collections and the backends.
	/// </summary>
	static class Utilities
	{
		/// <summary>
		/// A category is known by the type guid of its class.
		/// </summary>
		public static Guid GetCategoryGuid(ILogCategory category)
		{
			TypeGuidAttribute typeGuid = TypeGuidAttribute.FromObject(category);
			if (typeGuid == null)
				throw new ArgumentException("The category class has no type guid", "category");
			return typeGuid.Guid;
		}

		/// <summary>
		/// Appends every entry the backend holds, oldest first, marked as already stored.
		/// </summary>
		public static void LoadAllEntries(List<MyLogEntry> listEntries, ILogBackend backend)
		{
			ILogEntry[] entries;
			backend.Read(backend.EntriesCount, 0, out entries);
			foreach (ILogEntry entry in entries)
				listEntries.Add(new MyLogEntry(entry) { Stored = true });
		}

		/// <summary>
		/// The name of the user in the project's user management, or an empty string where the user
		/// cannot be found.
		/// </summary>
		public static string GetUserNameSafe(int nProjectHandle, Guid gdUserId)
		{
			try
			{
				PELTELOR.ElreVia.UserManagement.IUser user = APEnvironment.UserManagement.GetUsers(nProjectHandle)[gdUserId];
				return user != null ? user.Name : String.Empty;
			}
			catch (Exception)
			{
				return String.Empty;
			}
		}
	}

	/// <summary>
	/// A buffered entry and whether it has been saved to its backend yet.
	/// </summary>
	class MyLogEntry
	{
		public MyLogEntry(ILogEntry entry)
		{
			Entry = entry;
		}

		public ILogEntry Entry { get; private set; }

		public bool Stored { get; set; }
	}

	public delegate void LogCategoryChangedByIdEventHandler(int iId);

	public delegate void LogCategoryChangedByIdAndEntryEventHandler(int iId, ILogEntry entry);

	/// <summary>
	/// The entries of each log category, by category id, in front of the category's backend.
	/// </summary>
	public interface ILogEntriesCollection
	{
		void GetEntries(int iId, ILogBackend backend, int iOffset, int iMaximalCount, out ILogEntry[] entries);
		void AddEntry(int iId, ILogEntry entry, ILogBackend backend);
		void ClearEntries(int iId);
		bool ContainsId(int iId);
		int GetEntriesCount(int iId, ILogBackend backend);
		void ClearBefore(int iId, DateTime timeStamp);
		void BeforeAccess(int iId, ILogBackend backend);
		void RemoveCategory(int iid);
	}

	/// <summary>
	/// A file format of the log files in the project's auxiliary files.
	/// </summary>
	interface IFileFormatBackend
	{
		int FileFormatTag { get; }
		ILogEntry[] ReadContent(int nProjectHandle, string stFileName, out MemoryStream stream);
		void AppendEntries(ILogEntry[] entries, int nProjectHandle, string stFileName, out MemoryStream ms);
		int ReadEntriesCount(int nProjectHandle, string stFileName);
		void WriteContent(ILogEntry[] entries, MemoryStream stWritableStream);
	}
}
