/*
 * Two undo actions used while installing visualization content. LoadNeededLibrariesAction collects
 * the distinct installation libraries of a content's elements and adds the main library if it is
 * missing. On Redo it loads each library with its dependencies through a LoadingStuffHelper that
 * can roll the loads back. CopyDirectoryRecursivelyAction copies a folder tree on Redo and deletes
 * the destination on Undo.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.VisualElemRepository.Profiles;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    public class LoadNeededLibrariesAction : IUndoAction
    {
        private string[] _stsLibsToLoad;
        private LibraryPlaceholderDefinitions _placeholders;
        private LibraryPlaceholderDefinitions _placeholdersMain;

        /// <summary>
        /// Records what Redo loads, so Undo and Finish can reverse it with UndoAll.
        /// </summary>
        private LoadingStuffHelper _lh = new LoadingStuffHelper();

        internal LoadNeededLibrariesAction(IRepositoryContent content, LibraryPlaceholderDefinitions placeholders)
        {
            System.Diagnostics.Debug.Assert(content != null, "content != null");
            System.Diagnostics.Debug.Assert(placeholders != null, "placeholders != null");

            // The Hashtable's keys remove duplicate library names; the comparison is
            // case-sensitive, and the resulting order is unspecified. A null InstallationLibrary
            // throws ArgumentNullException.
            System.Collections.Hashtable libs = new System.Collections.Hashtable();
            foreach (IVisualElementIdentification id in content.Elements)
            {
                libs[id.InstallationLibrary] = null;
            }

            this._placeholders = placeholders;

            _stsLibsToLoad = new string[libs.Count];
            libs.Keys.CopyTo(_stsLibsToLoad, 0);

            CheckMainLibrary();
        }

        /// <summary>
        /// Assures, that the main visu library is in the list too ...
        /// </summary>
        private void CheckMainLibrary()
        {
            string stMainLibName =  _placeholders.MainLibDisplayName;
            // Array.Find returns null when no entry matches, here case-insensitively, and only
            // then is the main library appended at the end.
            if (Array.Find(_stsLibsToLoad, delegate(string st) { return st.Equals(stMainLibName, StringComparison.OrdinalIgnoreCase); }) == null)
            {
                List<string> list = new List<string>();
                list.AddRange(_stsLibsToLoad);
                list.Add(stMainLibName);
                _stsLibsToLoad = list.ToArray();
            }
        }

        #region IUndo
        public object Undo()
        {
            _lh.UndoAll();

            return null;
        }

        public object Redo()
        {
            try
            {
                // The loads run inside a DuringInstallationHelper scope, which is disposed even
                // when a load throws.
                using (new VisualElemRepository.Profiles.DuringInstallationHelper(_placeholders))
                {
                    foreach (string stLibDisplayName in _stsLibsToLoad)
                    {
                        _lh.AssureLibraryLoadedWithDependencies(stLibDisplayName, true, _placeholders, this.PlaceholdersMain);
                    }

                    _lh.FinishLoadAllProjects(null);
                }

                return null;
            }
            catch (Exception ex)
            {
                // Failures are handed back as the return value instead of being thrown, so callers
                // must check Redo's result.
                return ex;
            }
        }

        private LibraryPlaceholderDefinitions PlaceholdersMain
        {
            get 
            {
                // Built once on first use and reused by later Redo calls.
                if (this._placeholdersMain == null)
                {
                    _placeholdersMain = LibrariesInformationUtil.CreateVisuLibraryPlaceholderDefinitionsIf(_placeholders.MainLibDisplayName);
                }

                return _placeholdersMain;
            }
        }
        

        public void Finish()
        {
            // Finish rolls back through the helper just as Undo does.
            _lh.UndoAll();
        }
        #endregion
    }

    public class CopyDirectoryRecursivelyAction : IUndoAction
    {
        private string _stSource;
        private string _stDest;
        private bool _bCreatedDirectory;
        /// <summary>
        /// True: Redo fails if the destination exists. False: Redo deletes an existing destination
        /// first.
        /// </summary>
        private bool _bCheckForExistingDir;

        /// <summary>
        /// Create action with default "true" for checking if destination-directory already exists
        /// </summary>
        /// <param name="stSrc">Sources-path</param>
        /// <param name="stDest">Destination-path</param>
        public CopyDirectoryRecursivelyAction(string stSrc, string stDest)
        {
            CopyDirectoryRecursivelyActionInit(stSrc, stDest, true);
        }

        /// <summary>
        /// Create action with individual "bCheckForExistingDir"
        /// </summary>
        /// <param name="stSrc">Sources-path</param>
        /// <param name="stDest">Destination-path</param>
        /// <param name="bCheckForExistingDir">Exception-Behaviour for already existing destination-dir</param>
        public CopyDirectoryRecursivelyAction(string stSrc, string stDest, bool bCheckForExistingDir)
        { 
            CopyDirectoryRecursivelyActionInit(stSrc, stDest, bCheckForExistingDir);
        }

        private void CopyDirectoryRecursivelyActionInit(string stSrc, string stDest, bool bCheckForExistingDir)
        {
            if (stSrc == null)
            {
                throw new ArgumentNullException("stSrc");
            }

            if (stDest == null)
            {
                throw new ArgumentNullException("stDest2");
            }

            _stSource = stSrc;
            _stDest = stDest;
            _bCheckForExistingDir = bCheckForExistingDir;
        }

        #region IUndo

        public object Undo()
        {
            // Undo deletes the whole destination tree in either mode, but only once Redo has run.
            if (_bCreatedDirectory)
            {
                if (System.IO.Directory.Exists(_stDest))
                {
                    System.IO.Directory.Delete(_stDest, true);
                }
            }

            return null;
        }

        public object Redo()
        {
            // For avoiding exception if folder does exist AND we are NOT in Doc-Mode, 
            // delete Folder at start and create it afterwards - 10-16-05
            if (_bCheckForExistingDir == true)
            {
                if (System.IO.Directory.Exists(_stDest))
                    throw new System.Exception("The destination directory already exists");
            }
            else
            {
                // Must no break VisuDoc-Mode !
                if (System.IO.Directory.Exists(_stDest))
                {
                    System.IO.Directory.Delete(_stDest, true);
                }
            }

            // Set before copying, so a copy that fails part-way is still removed by Undo.
            _bCreatedDirectory = true;
            CopyDirectoryRecusively(_stSource, _stDest);

            return null;
        }

        public void Finish()
        {
        }
        #endregion

        private static void CopyDirectoryRecusively(string stSrc, string stDst)
        {
            // Add backslash at the end of destination path - Otherwise we get an exception
            if (stDst[stDst.Length - 1] != System.IO.Path.DirectorySeparatorChar)
            {
                // Example: "D:\out" becomes "D:\out\", so appending a child name gives
                // "D:\out\a.txt".
                stDst += System.IO.Path.DirectorySeparatorChar;
            }

            if (System.IO.Directory.Exists(stDst) == false)
            {
                System.IO.Directory.CreateDirectory(stDst);
            }

            // Copy all entries; works with both, directories and files.
            foreach (string stFile in System.IO.Directory.GetFileSystemEntries(stSrc))
            {
                // Subfolders recurse with the same rules; files are copied with overwrite allowed.
                if (System.IO.Directory.Exists(stFile))
                {
                    CopyDirectoryRecusively(stFile, stDst + System.IO.Path.GetFileName(stFile));
                }
                else
                {
                    PELTELOR.ElreVia.Utilities.AuthFile.Copy(stFile, stDst + System.IO.Path.GetFileName(stFile), true);
                }
            }
        }
    }
}
