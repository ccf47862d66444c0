/*
 * Holds one read-only profile record: a placeholder name, its resolution text, a compiler version
 * and a group name, as read from or written to the profile XML.
 */
using System;

namespace PELTELOR.ElreVia.ImportLibraryProfile
{
	class LibraryProfileEntry
	{
		/// <summary>
		/// Values are stored as given with no checks, so LoadProfile can pass empty strings for
		/// attributes the element lacks.
		/// </summary>
		internal LibraryProfileEntry(string stPlaceholderName, string stResolution, Version compilerVersion, string stGroupName)
		{
			_stPlaceholderName	= stPlaceholderName;
			_stResolution		= stResolution;
			_compilerVersion	= compilerVersion;
			_stGroupName		= stGroupName;
		}

		public string PlaceholderName
		{
			get	{ return _stPlaceholderName; }
		}

		public Version CompilerVersion
		{
			get { return _compilerVersion; }
		}

		public string Resolution
		{
			get	{ return _stResolution; }
		}

		public string GroupName
		{
			get	{ return _stGroupName; }
		}

		private string		_stPlaceholderName;
		private string		_stResolution;
		private Version		_compilerVersion;
		private string		_stGroupName;
	}
}
