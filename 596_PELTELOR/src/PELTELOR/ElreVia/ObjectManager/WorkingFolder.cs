using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ObjectManager
{
	/// <summary>
	/// Working folder of project format.
	/// </summary>
	internal sealed class WorkingFolder
	{
		private readonly string _workingFolder;

		public WorkingFolder(string stWorkingFolder)
		{
			_workingFolder = stWorkingFolder;
		}

		/// <summary>
		/// Returns the complete path of an entry in the working folder.
		/// </summary>
		/// <param name="stEntry">the entry</param>
		/// <param name="stExtension">the extension</param>
		/// <returns>the path</returns>
		public string GetPath(string stEntry, string stExtension)
		{
			Debug.Assert(stEntry != null);
			Debug.Assert(stExtension != null);
			// Accepts the extension with or without its dot. Both "xml" and ".xml" give entry +
			// ".xml".
			if (!stExtension.StartsWith("."))
				stExtension = "." + stExtension;
			return Path.Combine(_workingFolder, stEntry + stExtension);
		}

		/// <summary>
		/// Returns the complete path of a file in the working folder.
		/// </summary>
		/// <param name="stFileName">the file (has to contain the extension)</param>
		/// <returns>the path</returns>
		public string GetPath(string stFileName)
		{
			Debug.Assert(stFileName != null);
			return Path.Combine(_workingFolder, stFileName);
		}

		/// <summary>
		/// Returns, whether an entry exists in the working folder
		/// </summary>
		/// <param name="stEntry">the entry</param>
		/// <param name="stExtension">the extension</param>
		/// <param name="stPath">returns the complete path, if the entry exists</param>
		public bool Exists(string stEntry, string stExtension, out string stPath)
		{
			stPath = GetPath(stEntry, stExtension);
			return Exists(stPath);
		}

		public bool Exists(string stFileName, out string stPath)
		{
			stPath = GetPath(stFileName);
			return Exists(stPath);
		}

		private bool Exists(string stPath)
		{
			return AuthFile.Exists(stPath);
		}

		/// <summary>
		/// Returns null rather than throwing when the file is missing, so callers must check the
		/// result.
		/// </summary>
		public Stream GetStream(string stFileName)
		{
			string stPath;
			if (Exists(stFileName, out stPath))
				return AuthFile.OpenRead(stPath);
			return null;
		}

		/// <summary>
		/// Lists only the top directory, not subfolders.
		/// </summary>
		public IEnumerable<string> GetCurrentFiles()
		{
			return LongPathDirectory.EnumerateFiles(_workingFolder, null, SearchOption.TopDirectoryOnly);
		}
	}

}
