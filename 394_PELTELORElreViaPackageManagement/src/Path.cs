/*
 * Resolves a path written in the package manifest to a location under the package's base
 * directory. It keeps both the path as written (ArchivePath) and the resolved local path
 * (ExtractedLocalPath). Rooted paths, and relative paths that climb above the base, are rejected.
 * In a 64-bit process, a file entry is replaced by a sibling in an "x64" subfolder when that file
 * exists. When the package sets CheckFileReferences, the resolved file or directory must exist. A
 * separate constructor wraps an already local path and can optionally check that it exists.
 */
using System;
using System.Xml;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.PackageManagement
{
	internal class Path : IPath
	{

		internal Path(XmlElement element, Package package)
		{
			if (element == null)
			{
				throw new ArgumentNullException("element");
			}

			XmlHelper.CheckAllowedElementsNoAttributes(element);		// check syntax

			// The single-element constructor always resolves the path as a file, never as a
			// folder.
			Initialize(element.InnerText, package, false);
			}

		internal Path(string stArchivePath, Package package)
		{
			Initialize(stArchivePath, package, false);
		}

		/// <summary>
		/// Both paths are set to the given local path. An empty string leaves both null and skips
		/// every check; null throws.
		/// </summary>
		internal Path(string stExtractedLocalPath, bool bCheckExistance)
		{
			if (stExtractedLocalPath == null)
			{
				throw new ArgumentNullException("stExtractedLocalPath");
			}

			if(!string.IsNullOrEmpty(stExtractedLocalPath)){
				this._stArchivePath = stExtractedLocalPath;
				this._stExtractedLocalPath = stExtractedLocalPath;

				// The existence check is chosen by whether the path is a directory. A missing item
				// of either kind throws FileNotFoundException.
				if(DirectoryOperation.IsDirectory(_stExtractedLocalPath)){
					if(bCheckExistance){
						if (!LongPathDirectory.Exists(_stExtractedLocalPath))
							throw new System.IO.FileNotFoundException(string.Format(Properties.Resources.FileReferenceNotFound, this._stArchivePath));
					}
				} else {
					if (bCheckExistance)
					{
						if (!LongPathFile.Exists(_stExtractedLocalPath))
							throw new System.IO.FileNotFoundException(string.Format(Properties.Resources.FileReferenceNotFound, this._stArchivePath));
					} 
				}
			}
			
		}

		internal Path(XmlElement element, Package package, bool bIsFolder)
		{
			if (element == null)
			{
				throw new ArgumentNullException("element");
			}

			XmlHelper.CheckAllowedElementsNoAttributes(element);		// check syntax

			Initialize(element.InnerText, package, bIsFolder);
		}

		private void Initialize(string stArchivePath, Package package, bool bIsFolder)
		{
			if (stArchivePath == null)
			{
				throw new ArgumentNullException("stArchivePath");
			}

			if (package == null)
			{
				throw new ArgumentNullException("package");
			}

			// The containment check runs on the manifest text before it is combined with the base
			// directory, so an entry like "..\x" never resolves to a path outside the base.
			if (!StaysInsideBase(stArchivePath))
			{
				throw new ArgumentException(string.Format("The path '{0}' is not inside the package folder.", stArchivePath), "stArchivePath");
			}

            if (!bIsFolder)
            {
                // Special handling of 64bit plug-ins:
                string folder = LongPath.GetDirectoryName(stArchivePath);
                string file = LongPath.GetFileName(stArchivePath);
                string localAlternative = LongPath.Combine(LongPath.Combine(folder, "x64"), file);
                if (ComponentManager.Singleton.Is64BitProcess)
                {
                    string alternativeRoot = LongPath.Combine(package.BaseDirectory, localAlternative);
                    if (LongPathFile.Exists(alternativeRoot))
                    {
                        _stArchivePath = localAlternative;
                        _stExtractedLocalPath = alternativeRoot;
                    }
                }
            }

            // _stArchivePath is still null here when no x64 substitute was chosen, so the path as
            // written is used.
            if (_stArchivePath == null)
            { // no 64bit plug-ins
                _stArchivePath = stArchivePath;
                _stExtractedLocalPath = LongPath.Combine(package.BaseDirectory, _stArchivePath);
            }

			// A missing folder throws DirectoryNotFoundException and a missing file throws
			// FileNotFoundException. Both messages name the archive path, not the local path.
			if ( package.CheckFileReferences )
			{
				if ( bIsFolder )
				{
					if (!LongPathDirectory.Exists(_stExtractedLocalPath))
					{
						throw new System.IO.DirectoryNotFoundException(string.Format(Properties.Resources.DirectoryReferenceNotFound, this._stArchivePath));
					}
				}
				else
				{
					if (!LongPathFile.Exists(_stExtractedLocalPath))
					{
						throw new System.IO.FileNotFoundException(string.Format(Properties.Resources.FileReferenceNotFound, this._stArchivePath));
					}
				}
			}
		}

		/// <summary>
		/// Walks the segments split on both '\' and '/', tracking depth. A named segment adds one,
		/// ".." subtracts one, and empty or "." segments are ignored. Trailing spaces are trimmed
		/// first, so ".. " counts as "..". For example, "a/../.." goes 1, 0, -1 and is rejected,
		/// while "a/./b/.." ends at 1 and is accepted.
		/// </summary>
		private static bool StaysInsideBase(string stRelativePath)
		{
			if (LongPath.IsPathRooted(stRelativePath))
				return false;
			int nDepth = 0;
			foreach (string stSegment in stRelativePath.Split('\\', '/'))
			{
				string st = stSegment.TrimEnd(' ');
				if (st == "..")
				{
					if (--nDepth < 0)
						return false;
				}
				else if (st.Length > 0 && st != ".")
				{
					nDepth++;
				}
			}
			return true;
		}

		#region IPath members

		public string ArchivePath
		{
			get
			{
				return _stArchivePath;
			}
			// Setting ArchivePath does not change ExtractedLocalPath.
			set
			{
				_stArchivePath = value;
			}
		}

		public string ExtractedLocalPath
		{
			get
			{
				return _stExtractedLocalPath;
			}
		}

		#endregion

		public override string ToString()
		{
			// A rooted archive path, as produced by the local-path constructor, is shown relative
			// to Manager.Package.BaseDirectory.
			if (this._stArchivePath != null && LongPath.IsPathRooted(_stArchivePath))
				return DirectoryOperation.GetRelativePath(Manager.Package.BaseDirectory, _stArchivePath);
			return _stArchivePath;
		}

		#region member variables

		private string _stArchivePath;
		private string _stExtractedLocalPath;

		#endregion //member variables
	}	// class Path
}
