/*
 * Deletes every file and then every subfolder directly inside a folder through an UndoManager. A
 * failure restores what was already deleted and rethrows the exception, and Finish runs on success
 * and failure alike.
 */
using System;
using System.IO;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualElemRepository
{
	static class FileUtilities
	{
		public static void DeleteFolderContents(string stPath)
		{
			// A null path throws before any undo state is created.
			if(null==stPath)
			{
				throw new ArgumentNullException("stPath");
			}
			UndoManager undoMan = new UndoManager();
			try
			{
				// delete files in directory
				DeleteOldFiles(stPath, undoMan);
				// delete subfolders
				DeleteOldFolders(stPath, undoMan);
			}
			catch(Exception ex)
			{
				System.Diagnostics.Debug.WriteLine(ex.Message);
				undoMan.RestoreState();
				throw;
			}
			finally
			{
				undoMan.Finish();
			}
		} // DeleteFolderContents end

		/// <summary>
		/// Each file becomes one DeleteFileAction run through the given UndoManager; restoring and
		/// finishing are left to the caller.
		/// </summary>
		public static void DeleteOldFiles(string stPath, UndoManager undoMan)
		{
			string[] files = Directory.GetFiles(stPath);
			foreach (string file in files)
				undoMan.DoAction(new DeleteFileAction(Path.Combine(stPath, file)));
		} // DeleteOldFiles end

		public static void DeleteOldFolders(string stPath, UndoManager undoMan)
		{
			string[] subdirectories = Directory.GetDirectories(stPath);
			foreach (string dir in subdirectories)
				undoMan.DoAction(new DeleteFolderAction(Path.Combine(stPath, dir)));
		} // DeleteOldFolders end
	} // class FileUtilities
}
