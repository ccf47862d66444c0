/*
 * Declares a hierarchical option store, where each key has a name, an optional parent key, and
 * named subkeys it can create, open, test and delete. Its values are named, read and written
 * through the string indexer, and can be checked for and deleted.
 */
using System;

namespace PELTELOR.ElreVia.VisualToolsUtilities.Interfaces
{
	public interface IOptionKeyGAC
	{
		#region public members

		object this[string stValue] { get; set; }
		string Name { get; }
		IOptionKeyGAC ParentKey { get; }
		string[] SubKeyNames { get; }
		string[] ValueNames { get; }

		IOptionKeyGAC CreateSubKey(string stSubKey);
		void DeleteSubKey(string stSubKey);
		void DeleteValue(string stValue);
		bool HasSubKey(string stSubKey);
		bool HasValue(string stValue, Type type);
		IOptionKeyGAC OpenSubKey(string stSubKey);
		#endregion
	}
}
