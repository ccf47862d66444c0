/*
 * Static file-system helpers built on the LongPath wrappers. They delete files and directory trees
 * with up to ten attempts 250 ms apart, copy folders recursively in two ways, prune empty
 * subdirectories, test whether a path is a directory, create a directory with its missing
 * ancestors and build a file path relative to a root. The delete helpers reset attributes to
 * Normal and poll for existence rather than relying on one call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using System.Xml.Serialization;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.PackageManagement
{
	public static class DirectoryOperation
	{
		/// <summary>
		/// When Manager.Package is null, the LocalizedFiles component is combined with an empty
		/// base directory instead of the package's BaseDirectory.
		/// </summary>
		public static string LocalizedFilesPath { get { return LongPath.Combine(Manager.Package == null ? string.Empty : Manager.Package.BaseDirectory, "LocalizedFiles"); } }
		#region Operation for Files
		/// <summary>
		/// Deletes a file (if existing) with its attributes and waits until it is really deleted (max 10*250ms)
		/// </summary>
		/// <param name="path"></param>
		public static void DeleteFileSync(string path)
		{
			for (int i = 0; i < 10; i++)
			{
				if (LongPathFile.Exists(path))
				{
					LongPathFile.SetAttributes(path, FileAttributes.Normal);
					LongPathFile.Delete(path, false, false);
				}
				if (!LongPathFile.Exists(path))
					break;
				Thread.Sleep(250);
			}
		}
		#endregion

		#region Operation for Directories

		#region DeleteDirectory
		
		public static void DeleteDirectorySync(string folder)
		{
			DeleteDirectorySync(folder, true);
		}
		
		public static void DeleteDirectorySync(string folder, bool recursive)
		{
			// A path that names an existing file is replaced by the directory that contains it, so
			// that whole directory is deleted.
			if (!IsDirectory(folder) && LongPathFile.Exists(folder))
			{
				folder = LongPath.GetDirectoryName(folder);
			}
			if (LongPathDirectory.Exists(folder))
			{
				try
				{
					// All files in the tree are listed once, and the retry loop checks this fixed
					// list. Any exception here or during the delete is swallowed.
					IList<string> filesInFolder = LongPathDirectory.GetFiles(folder, "*", SearchOption.AllDirectories).ToLList();
					DeleteDirectory(folder, filesInFolder, recursive);
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// In recursive mode each attempt deletes every listed file; otherwise the folder itself is
		/// deleted with the first Delete flag false. The loop ends once the folder is gone or no
		/// listed file remains. A folder still present afterwards gets Delete with the first flag
		/// true, which is the same call made on IOException or UnauthorizedAccessException. Other
		/// exceptions reach the caller.
		/// </summary>
		private static void DeleteDirectory(string folder, IList<string> filesInFolder, bool recursive)
		{
			LongPathFile.SetAttributes(folder, FileAttributes.Normal);
			try
			{
				for (int i = 0; i < 10; i++)
				{
					if (recursive)
					{
						foreach (string file in filesInFolder)
						{
							if (LongPathFile.Exists(file))
							{
								LongPathFile.SetAttributes(file, FileAttributes.Normal);
								LongPathFile.Delete(file, false, false);
							}
						}
					}
					else if (LongPathDirectory.Exists(folder))
						LongPathDirectory.Delete(folder, false, false, false, false);
					if (!LongPathDirectory.Exists(folder) || (recursive && !AnyFilesExists(filesInFolder)))
						break;
					Thread.Sleep(250);
				}
				if (LongPathDirectory.Exists(folder))
					LongPathDirectory.Delete(folder, true, false, false, false);
			}
			catch (IOException)
			{
				LongPathDirectory.Delete(folder, true, false, false, false);
			}
			catch (UnauthorizedAccessException)
			{
				LongPathDirectory.Delete(folder, true, false, false, false);
			}
		}

		private static bool AnyFilesExists(IList<string> filesInFolder)
		{
			foreach (string file in filesInFolder)
			{
				if (LongPathFile.Exists(file))
					return true;
			}
			return false;
		}
		#endregion

		/// <summary>
		/// Creates the target if needed and copies each top-level file with overwrite, writing a
		/// console line for each. It then recurses through subdirectories created with
		/// CreateSubdirectory on the target.
		/// </summary>
		public static void CopyAll(DirectoryInfo source, DirectoryInfo target)
		{
			if (!LongPathDirectory.Exists(target.FullName))
				LongPathDirectory.CreateDirectory(target.FullName,true,false);

			// Copy each file into the new directory.
			foreach (FileInfo fi in source.GetFiles())
			{
				Console.WriteLine(@"Copying {0}\{1}", target.FullName, fi.Name);
				fi.CopyTo(LongPath.Combine(target.ToString(), fi.Name), true);
			}

			// Copy each subdirectory using recursion.
			foreach (DirectoryInfo diSourceSubDir in source.GetDirectories())
			{
				DirectoryInfo nextTargetSubDir = 
					target.CreateSubdirectory(diSourceSubDir.Name);
				CopyAll(diSourceSubDir, nextTargetSubDir);
			}
		}

		public static void DeleteEmptyDirectories(string stStartDirectory)
		{
			// Children are handled first, so a directory emptied by pruning its subdirectories is
			// deleted in the same pass. The start directory itself is never deleted.
			foreach (string d in LongPathDirectory.GetDirectories(stStartDirectory, "*", SearchOption.TopDirectoryOnly))
			{
				DeleteEmptyDirectories(d);
				if (LongPathDirectory.GetFiles(d, "*", SearchOption.TopDirectoryOnly).Length == 0 &&
					LongPathDirectory.GetDirectories(d, "*", SearchOption.TopDirectoryOnly).Length == 0)
				{
					DeleteDirectorySync(d);
				}
			}
		}

		#endregion
		#region Copy Operations

		public static void FileCopy(string stSourceFilename, string stDestinationFilename, bool bOverride)
		{
			LongPathFile.Copy(stSourceFilename, stDestinationFilename, bOverride);
			LongPathFile.SetAttributes(stDestinationFilename, FileAttributes.Normal);
		}

		public static void CopyFolder(string sourceFolder, string destFolder)
		{
			if (!LongPathDirectory.Exists(destFolder))
				LongPathDirectory.CreateDirectory(destFolder,true,false);
			string[] files = LongPathDirectory.GetFiles(sourceFolder, "*", SearchOption.TopDirectoryOnly);
			foreach (string file in files)
			{
				string name = LongPath.GetFileName(file);
				string dest = LongPath.Combine(destFolder, name);
				FileCopy(file, dest, true);
			}
			string[] folders = LongPathDirectory.GetDirectories(sourceFolder, "*", SearchOption.TopDirectoryOnly);
			foreach (string folder in folders)
			{
				string name = LongPath.GetFileName(folder);
				string dest = LongPath.Combine(destFolder, name);
				CopyFolder(folder, dest);
			}
		}
		#endregion

		/// <summary>
		/// Returns true only when the attributes carry the Directory flag; any exception, for
		/// example for a missing path, yields false.
		/// </summary>
		public static bool IsDirectory(string path)
		{
			bool isDirectory = false; 
			try
			{
				// get the file attributes for file or directory
				if ((LongPathFile.GetAttributes(path) & FileAttributes.Directory) != 0)
					isDirectory = true;
			}
			catch (Exception)
			{
				isDirectory = false;
			} 
			return isDirectory;
		}
		
		/// <summary>
		/// Walks up through Parent until an existing directory is found, then creates the missing
		/// levels on the way back down, outermost first.
		/// </summary>
		public static bool CheckDirectoryExistsAndCreate(DirectoryInfo directory)
		{
			if (!LongPathDirectory.Exists(directory.FullName))
			{
				bool bExists = CheckDirectoryExistsAndCreate(directory.Parent);
				if (bExists)
				{
					LongPathDirectory.CreateDirectory(directory.FullName,true,false);
				}
				return bExists;
			}
			else
				return true;
		}
		
		/// <summary>
		/// Both paths are normalized to backslashes, and when the file path contains the root, the
		/// result joins names with forward slashes. Example: root C:\a and file C:\a\b\c.txt give
		/// b/c.txt. Otherwise the result is an empty string.
		/// </summary>
		public static string GetRelativePath(string stRoot, string stFile)
		{
			StringBuilder stRelativePath = new StringBuilder();

			if (stRoot.Contains("/"))
			{
				stRoot = stRoot.Replace("/", "\\");
			}
			if (stFile.Contains("/"))
			{
				stFile = stFile.Replace("/", "\\");
			}
			if (stFile.Contains(stRoot))
			{
				DirectoryInfo diRoot = new DirectoryInfo(stRoot);
				FileInfo fiFile = new FileInfo(stFile);
				CreateRelativePath(fiFile.Directory, diRoot,stRelativePath);
				stRelativePath.Append(fiFile.Name);
			}
			return stRelativePath.ToString();
		}
		
		/// <summary>
		/// Prepends directory names while walking up through Parent, stopping at null or at the
		/// first directory whose Name equals the root's Name; only names are compared, not full
		/// paths.
		/// </summary>
		private static void CreateRelativePath(DirectoryInfo directory, DirectoryInfo root, StringBuilder relativePath)
		{
			// check that we are not at the start of the directory tree
			if (null != directory && directory.Name != root.Name)
			{
				// path up directories only if we are not about to fly off the root folder
				relativePath.Insert(0, @"/");
				relativePath.Insert(0, directory.Name);
				CreateRelativePath(directory.Parent, root, relativePath);
			}
		}
	}
}
