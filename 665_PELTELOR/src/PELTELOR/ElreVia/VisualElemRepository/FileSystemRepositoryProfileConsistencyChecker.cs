/*
 * Checks whether a visual element repository folder, or one profile folder in it, holds exactly
 * the files its format version expects, and appends localized problem texts to a caller's message
 * list. CheckConsistency may skip the check through an OEM customization flag; otherwise it reads
 * the "formatinfo" version file, decides from it whether extra files are tolerated, and picks one
 * nested checker class per format version. Each nested checker first verifies its required names
 * through the outer CheckForFile, then collects every top-level file that is neither required nor
 * always allowed. The outer class turns those into messages only when extra files are not
 * tolerated. The nested checkers read the outer repository name through their parent reference.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualElemRepository.Html5Controls;
namespace PELTELOR.ElreVia.VisualElemRepository
{
    #region FileSystemRepositoryInstallationModel

    /// <summary>
    /// Checks if a repository/profile is correctly installed,
    /// or if there even are additional files. 
    /// </summary>
    internal class FileSystemRepositoryProfileConsistencyChecker
	{
		#region fields

		/// <summary>
		/// Repository name used in every message and in the application file name of the legacy and
		/// 1.x layouts.
		/// </summary>
		private string _stReposName;
		/// <summary>
		/// Profile name; it stays null with the legacy constructor, and string.Format then renders
		/// it as empty text in messages.
		/// </summary>
		private string _stProfileName;
		/// <summary>
		/// Starts with the constructor's value but is overwritten by
		/// DoRootFolderFiles_CheckConsistency whenever a formatinfo file is read, and the new value
		/// persists for later calls on the same instance.
		/// </summary>
		private bool _bAllowAdditionalFiles;
        /// <summary>
        /// When true, the folder is checked against the legacy file set whatever its formatinfo
        /// says, and the omit key uses "&lt;LEGACY&gt;" instead of the profile name.
        /// </summary>
        private bool _bLegacyOnly;
        /// <summary>
        /// Lets a legacy folder that lacks all its legacy files pass without messages; see
        /// AfterCheckForNecessaryFiles in the legacy checker.
        /// </summary>
        private bool _bAllowMissingLegacyFiles;
        /// <summary>
        /// Decides whether a formatinfo major version above 3 produces a message; the check stops
        /// either way.
        /// </summary>
        private bool _mentionUnknownNewVersions;
		#endregion

		#region constructor

		/// <summary>
		/// Profile constructor: the two legacy-only flags stay false.
		/// </summary>
		public FileSystemRepositoryProfileConsistencyChecker(
            string stReposName, 
            string stProfileName, 
            bool bAllowAdditionalFiles,
            bool mentionUnknownNewVersions)
		{
			_stReposName = stReposName;
			_stProfileName = stProfileName;
			_bAllowAdditionalFiles = bAllowAdditionalFiles;
            _mentionUnknownNewVersions = mentionUnknownNewVersions;
		}

        /// <summary>
        /// Legacy constructor: the profile name stays null, and extra files start as not allowed
        /// until a formatinfo file says otherwise.
        /// </summary>
        public FileSystemRepositoryProfileConsistencyChecker(
            string stReposName,
            bool bLegacyOnly,
            bool bAllowMissingLegacyFiles,
            bool mentionUnknownNewVersions)
        {
            _stReposName = stReposName;
            _bLegacyOnly = bLegacyOnly;
            _bAllowMissingLegacyFiles = bAllowMissingLegacyFiles;
            _mentionUnknownNewVersions = mentionUnknownNewVersions;
        }
        #endregion

		#region publics

		/// <summary>
		/// checkAlways bypasses the OEM omit flag. Messages are appended to lstMessages, but the
		/// legacy checker may clear the whole list, including entries the caller added before.
		/// </summary>
		public void CheckConsistency(string stRootFolder, List<string> lstMessages, bool checkAlways)
		{
			Debug.Assert(stRootFolder != null);
			Debug.Assert(lstMessages != null);

			// The omit flag is looked up only when checkAlways is false, and the Directory.Exists
			// assertion comes after it, so an omitted folder need not exist.
			if (!checkAlways && OmitCheck(stRootFolder))
				return;

			Debug.Assert(Directory.Exists(stRootFolder));

			DoRootFolder_CheckConsisteny(stRootFolder, lstMessages);
		}
        #endregion

        #region helpers

        /// <summary>
        /// Returns true only when the OEM customization section "VisualElemRepository" defines a
        /// value for this key and that value is true; with no entry the check runs. Example:
        /// repository "R", profile "P" and folder "F" give the key "ConsistencyCheckOmit|R|P|F".
        /// </summary>
        private bool OmitCheck(string rootFolder)
        {
            string profile = _bLegacyOnly ? "<LEGACY>" : _stProfileName;
            string key = $"ConsistencyCheckOmit|{_stReposName}|{profile}|{rootFolder}";
            if (!((IEngine3)APEnvironment.Engine).OEMCustomization.HasValue("VisualElemRepository", key))
                return false;

            return ((IEngine3)APEnvironment.Engine).OEMCustomization.GetBoolValue("VisualElemRepository", key);
        }

        private void DoRootFolder_CheckConsisteny(string stFolder, List<string> lstMessages)
        {
            Debug.Assert(Directory.Exists(stFolder));
            DirectoryInfo di = new DirectoryInfo(stFolder);
            // A profile folder with no subdirectories lets the version checker excue the names in
            // its AllowedMissingFilePathsWhenEmpty; legacy-only checks never get this allowance.
            bool bAllowNoInstalledElements = false;
            if(!_bLegacyOnly && di.GetDirectories().Length == 0)
                //No profile -> no target visu installed for this repository:
                //So request info should look for all target visu portal extensions
                bAllowNoInstalledElements = true;

            DoRootFolderFiles_CheckConsistency(di, lstMessages, bAllowNoInstalledElements);
        }

		private void DoRootFolderFiles_CheckConsistency(DirectoryInfo diRootFolder, List<string> lstMessages, bool bAllowNoInstalledElements)
		{
			// Any exception thrown while reading formatinfo or checking files, such as one from
			// non-numeric version text, ends the check with a single "Exception during
			// ConsistencyCheck" message.
			try
			{
				#region read the version info
				string stFileName = "formatinfo";
				// Without formatinfo, vi stays null. A legacy-only check still runs, while a
				// profile check ends in GetRootfolderChecker with a missing-file message for
				// formatinfo.
				bool bExists = AuthFile.Exists(Path.Combine(diRootFolder.FullName, stFileName));
				RootFolderFileConsistencyChecker rootFolderChecker = null;
				VersionInfo vi = null;
				if (bExists)
				{
					vi = new VersionInfo(Path.Combine(diRootFolder.FullName, stFileName), FileSystemRepositorySourceWrapper.ENCODING);
					// Major versions above 3 are unknown, so nothing is checked; a message is
					// added only if _mentionUnknownNewVersions is set.
					if (vi.MajorVersion > 3)
					{
                        if (_mentionUnknownNewVersions)
						    lstMessages.Add(string.Format(Strings.Consistency_IncompatibleProfile, _stProfileName, _stReposName));
						return;
					}

					// The format version overrides the constructor's extra-file setting. Minor 4
					// and up of 3.x allows extra files and 3.0 to 3.3 do not. Every 2.x allows
					// them, and a major of 1 or below allows them only from minor 2 on. Example:
					// "3.3" sets false, "1.2" sets true.
					if (vi.MajorVersion == 3)
					{
						_bAllowAdditionalFiles = vi.MinorVersion > 3;
					}
					else if (vi.MajorVersion == 2)
					{
						_bAllowAdditionalFiles = true;
					}
					else
					{
						_bAllowAdditionalFiles = vi.MinorVersion > 1;
					}
				}
				#endregion

				// CheckForFiles adds missing and duplicate messages itself; the unneeded files it
				// collects become messages only here, and only when extra files are not allowed.
				rootFolderChecker = GetRootfolderChecker(vi, diRootFolder, lstMessages, bAllowNoInstalledElements);
				if (rootFolderChecker != null)
				{
					rootFolderChecker.CheckForFiles();
					if (!_bAllowAdditionalFiles)
					{
						foreach (string stProblem in rootFolderChecker.NotNecessaryFiles)
							lstMessages.Add(string.Format(Strings.Consistency_NotNeededFile, stProblem, _stReposName, _stProfileName));
					}
				}

			}
			catch (Exception e)
			{
				lstMessages.Add("Exception during ConsistencyCheck: " + e.Message);
			}
		}

		/// <summary>
		/// Overload without a folder prefix, so messages show the bare file name.
		/// </summary>
		private void CheckForFile(DirectoryInfo diFolder, string stFile, List<string> lstMessages, bool bAllowMissing)
		{
			CheckForFile(diFolder, stFile, lstMessages, "", bAllowMissing);
		}

		/// <summary>
		/// stFile is passed to GetFiles as a search pattern, so more than one match can be reported
		/// as multiple files. A missing file that may be missing produces no message.
		/// stFolderPrefix changes only the path shown in messages, not where the file is looked up.
		/// </summary>
		private void CheckForFile(DirectoryInfo diFolder, string stFile, List<string> lstMessages, string stFolderPrefix, bool bAllowMissing)
		{
			string stFilePath = (stFolderPrefix == null || stFolderPrefix.Length == 0) ? stFile : Path.Combine(stFolderPrefix, stFile);

			//Is the file missing?
			FileInfo[] fis = diFolder.GetFiles(stFile);
			if (fis.Length == 0 && !bAllowMissing)
			{
				lstMessages.Add(string.Format(Strings.Consistency_FileMissing, stFilePath, _stReposName, _stProfileName));
				return;
			}

			//Are there multiple files?
			if (fis.Length > 1)
			{
				lstMessages.Add(string.Format(Strings.Consistency_MultipleFiles, stFilePath, _stReposName, _stProfileName));
			}
		}

        /// <summary>
        /// Legacy-only always gets the legacy checker, even without formatinfo. A 3.4 version gets
        /// the HTML5 checker and any other 3.x the 3.3 checker; 2.3, 2.2 and the remaining 2.x each
        /// get their own. A major below 2 gets the 1.0 checker for minor 0 and the 1.1 checker for
        /// minor 1 and up. Example: "3.5" maps to the 3.3 checker and "0.0" to the 1.0 checker.
        /// </summary>
        private RootFolderFileConsistencyChecker GetRootfolderChecker(VersionInfo vi, DirectoryInfo diRootFolder, List<string> lstMessages, bool bAllowNoInstalledElems)
        {
            if(_bLegacyOnly)
            {
                return new LegacyOnlyRootFolderFileConsistencyChecker(
                    this, diRootFolder, lstMessages, _bAllowAdditionalFiles, bAllowNoInstalledElems, _bAllowMissingLegacyFiles);
            }
            if (vi != null)
            {
                if (vi.MajorVersion == 3)
                {
                    if (vi.MinorVersion == 4)
                        return new Html5RootFolder_ConsistencyChecker(this, diRootFolder, lstMessages, bAllowNoInstalledElems, _bAllowAdditionalFiles);

                    return new ProfileRootFolder_Version33_ConsistencyChecker(this, diRootFolder, lstMessages, bAllowNoInstalledElems, _bAllowAdditionalFiles);
                }
                else if (vi.MajorVersion == 2)
                {
                    if (vi.MinorVersion == 3)
                    {
                        return new ProfileRootFolder_Version23_ConsistencyChecker(this, diRootFolder, lstMessages, bAllowNoInstalledElems, bAllowNoInstalledElems);
                    }
                    else if (vi.MinorVersion == 2)
                    {
                        return new ProfileRootFolder_Version22_ConsistencyChecker(this, diRootFolder, lstMessages, bAllowNoInstalledElems, _bAllowAdditionalFiles);
                    }
                    else
                    {
                        return new ProfileRootFolder_Version20_ConsistencyChecker(this, diRootFolder, lstMessages, bAllowNoInstalledElems, _bAllowAdditionalFiles);
                    }
                }
                else
                {
                    if (vi.MinorVersion == 0)
                    {
                        return new ProfileRootFolder_Version10_ConsistencyChecker(this, diRootFolder, lstMessages, bAllowNoInstalledElems, _bAllowAdditionalFiles);
                    }
                    else if (vi.MinorVersion >= 1)
                    {
                        return new ProfileRootFolder_Version11_ConsistencyChecker(this, diRootFolder, lstMessages, bAllowNoInstalledElems, _bAllowAdditionalFiles);
                    }
                }
            }
            // Reached when vi is null, or for a major below 2 with a negative minor. It reports
            // formatinfo if absent and returns null, so no further checks run.
            CheckForFile(diRootFolder, "formatinfo", lstMessages, false);
            return null;
        }
        #endregion

        #region Abstract RootFolderFileConsistencyChecker

        /// <summary>
        /// Base of the per-version checkers. Subclasses supply the required names, the names that
        /// may be missing when no elements are installed, and the names always tolerated. This
        /// class checks them against the top-level files of one folder only and never looks into
        /// subfolders.
        /// </summary>
        private abstract class RootFolderFileConsistencyChecker
		{
			#region fields

			protected DirectoryInfo _diRootFolder;
			/// <summary>
			/// Names of top-level files that are neither required nor always allowed, filled by
			/// CheckForAdditionalFiles.
			/// </summary>
			private List<string> _lstNotNecessaryFiles = new List<string>();
			private bool _bAllowNoInstalledElems;
			private bool _bAllowAdditionalFiles;
			protected List<string> _lstMessages;
			protected FileSystemRepositoryProfileConsistencyChecker _parent;
			#endregion

			#region constructor

			protected RootFolderFileConsistencyChecker(FileSystemRepositoryProfileConsistencyChecker parent, DirectoryInfo diRootFolder, List<string> lstMessages, bool bAllowNoInstalledElems, bool bAllowAdditionalFiles)
			{
				Debug.Assert(parent != null);
				Debug.Assert(diRootFolder != null);
				Debug.Assert(lstMessages != null);

				_parent = parent;
				_diRootFolder = diRootFolder;
				_lstMessages = lstMessages;
				_bAllowNoInstalledElems = bAllowNoInstalledElems;
				_bAllowAdditionalFiles = bAllowAdditionalFiles;
			}
			#endregion

			#region public

			/// <summary>
			/// Required names are checked first, including the AfterCheckForNecessaryFiles hook,
			/// and extra files are collected afterwards. A second call would append the extra files
			/// to the list again.
			/// </summary>
			public void CheckForFiles()
			{
				CheckForNecessaryFiles();
				CheckForAdditionalFiles();
			}
			#endregion

			#region helpers

			/// <summary>
			/// Each file's name is compared case-insensitively with NecessaryFileNames and then
			/// AlwaysAllowedFileNames, and a file matching neither is recorded. Both properties are
			/// evaluated again for every file.
			/// </summary>
			private void CheckForAdditionalFiles()
			{
				FileInfo[] fis = _diRootFolder.GetFiles();
				foreach (FileInfo fi in fis)
				{
					bool bOK = false;

					//Check for necessary files:
					foreach (string stMust in NecessaryFileNames)
					{
						if (stMust.Equals(fi.Name, StringComparison.OrdinalIgnoreCase))
						{
							bOK = true;
							break;
						}
					}

					//Check for always allowed files
					if (!bOK)
					{
						foreach (string stAlwaysAllowed in AlwaysAllowedFileNames)
						{
							if (stAlwaysAllowed.Equals(fi.Name, StringComparison.OrdinalIgnoreCase))
							{
								bOK = true;
								break;
							}
						}
					}

					if (!bOK)
					{
						_lstNotNecessaryFiles.Add(fi.Name);
					}
				}
			}

			/// <summary>
			/// A required name may be missing only when the folder has no installed elements and
			/// the name appears, case-insensitively, in AllowedMissingFilePathsWhenEmpty; otherwise
			/// CheckForFile reports its absence.
			/// </summary>
			private void CheckForNecessaryFiles() 
			{ 
				foreach (string stFile in NecessaryFileNames)
				{
					bool bAllowMissing = _bAllowNoInstalledElems && Array.Find(AllowedMissingFilePathsWhenEmpty, delegate(string stAllowed)
					{
						return stAllowed.Equals(stFile, StringComparison.OrdinalIgnoreCase);
					}) != null;
					_parent.CheckForFile(_diRootFolder, stFile, _lstMessages, bAllowMissing);
				}
				AfterCheckForNecessaryFiles();
			}
			#endregion

			#region to implement in derived classes
			/// <summary>
			/// Returns a copy, so callers cannot change the collected list.
			/// </summary>
			public string[] NotNecessaryFiles { get { return _lstNotNecessaryFiles.ToArray(); } }

			/// <summary>
			/// Hook run after all required names are checked; the default does nothing.
			/// </summary>
			protected virtual void AfterCheckForNecessaryFiles() 
			{
			}

            protected abstract string[] NecessaryFileNames
            { 
                get; 
            }
            
            /// <summary>
            /// Empty by default, so every required name must exist unless a subclass lists it here.
            /// </summary>
            protected virtual string [] AllowedMissingFilePathsWhenEmpty
            {
                get
                {
                    return new string[0];  
                }
            }

            /// <summary>
            /// These names are tolerated but not required; a subclass that also lists one of them
            /// among its required names makes it required.
            /// </summary>
            protected virtual string[] AlwaysAllowedFileNames
            {
                get
                {
                    return new string[] 
                    { 
                        "Thumbs.db", //created by windows
                        "formatinfo"  //always necessary
                    };
                }
            }
			#endregion
		}

        #endregion

        #region LegacyOnly

        /// <summary>
        /// Checks the legacy layout: four required files, including the application file named
        /// after the repository. None of them is excused when no elements are installed, because
        /// the allowed-missing list stays empty.
        /// </summary>
        private class LegacyOnlyRootFolderFileConsistencyChecker : RootFolderFileConsistencyChecker
        {
            #region fields
            private bool _bAllowMissingLegacyFiles;
            #endregion

            #region constructor

            public LegacyOnlyRootFolderFileConsistencyChecker(
                FileSystemRepositoryProfileConsistencyChecker parent, 
                DirectoryInfo diRootFolder, 
                List<string> lstMessages, 
                bool bAllowNoInstalledElems, 
                bool bAllowAdditionalFiles,
                bool bAllowMissingLegacyFiles)
                : base(parent, diRootFolder, lstMessages, bAllowNoInstalledElems, bAllowAdditionalFiles)
            {
                _bAllowMissingLegacyFiles = bAllowMissingLegacyFiles;
            }
            #endregion

            #region overrides

            /// <summary>
            /// Clears the message list when legacy files may be missing and the list holds exactly
            /// as many messages as there are required legacy names. Example: with all four files
            /// absent, four missing messages are added and then removed; with one absent, its
            /// single message stays. The count covers the whole list, so earlier messages take part
            /// in the comparison and are cleared too.
            /// </summary>
            protected override void AfterCheckForNecessaryFiles()
            {
                //Only if profile is not even a legacy profile: 
                if (_bAllowMissingLegacyFiles && _lstMessages.Count == NecessaryFileNames.Length)
                    _lstMessages.Clear();
            }
            protected override string[] NecessaryFileNames
            {
                get
                {
                    return new string[]{
						"inputs",
						"repositoryinfo", 
						"compileinfo",
						Utilities.RepositoryApplicationName(_parent._stReposName)+".app"};
                }
            }
            #endregion
        }

        #endregion

        #region class Version1.0

        /// <summary>
        /// 1.0 layout: seven required files, four of which may be missing when no elements are
        /// installed. Subclasses extend both lists through the two virtual properties.
        /// </summary>
        private class ProfileRootFolder_Version10_ConsistencyChecker : RootFolderFileConsistencyChecker
		{
			#region constructor

			public ProfileRootFolder_Version10_ConsistencyChecker(FileSystemRepositoryProfileConsistencyChecker parent, DirectoryInfo diRootFolder, List<string> lstMessages, bool bAllowNoInstalledElems, bool bAllowAdditionalFiles) :
				base(parent, diRootFolder, lstMessages, bAllowNoInstalledElems, bAllowAdditionalFiles)
			{
			}
            #endregion

            #region overrides of base
            /// <summary>
            /// Concatenates the fixed names with AdditionallyNecessaryFiles.
            /// </summary>
            protected override string[] NecessaryFileNames
            {
                get
                {
                    string[] stFileNames = new string[] 
					{ 
                        "inputs",
						"repositoryinfo", 
						"compileinfo",
						"formatinfo",
						"profileinfo",
						"timestamp",
						Utilities.RepositoryApplicationName(_parent._stReposName)+".app"
					};
                    List<string> lstFileNames = new List<string>();
                    lstFileNames.AddRange(stFileNames);
                    lstFileNames.AddRange(AdditionallyNecessaryFiles);
                    return lstFileNames.ToArray();
                }
            }

            /// <summary>
            /// formatinfo, profileinfo and timestamp are left out, so they are required even when
            /// no elements are installed.
            /// </summary>
            protected override string[] AllowedMissingFilePathsWhenEmpty
            {
                get
                {
                    string[] stFileNames = new string[] 
					{ 
                        "inputs",
						"repositoryinfo", 
						"compileinfo",
						Utilities.RepositoryApplicationName(_parent._stReposName)+".app"
					};
                    List<string> lstFileNames = new List<string>();
                    lstFileNames.AddRange(stFileNames);
                    lstFileNames.AddRange(AdditionallyAllowedFilesIfEmpty);
                    return lstFileNames.ToArray();
                }
            }
            #endregion

            #region virtuals

            protected virtual string[] AdditionallyNecessaryFiles { get { return new string[0]; } }

            protected virtual string[] AdditionallyAllowedFilesIfEmpty { get { return new string[0]; } }
			#endregion
		}

        #endregion

        #region class Version1.1

        /// <summary>
        /// 1.1 adds VisualElements.dll and VisualElements.jar as required.
        /// AdditionallyAllowedFilesIfEmpty is not extended, so both are required even in a folder
        /// with no installed elements.
        /// </summary>
        private class ProfileRootFolder_Version11_ConsistencyChecker : ProfileRootFolder_Version10_ConsistencyChecker
		{
			#region constructor

			public ProfileRootFolder_Version11_ConsistencyChecker(FileSystemRepositoryProfileConsistencyChecker parent, DirectoryInfo diRootFolder, List<string> lstMessages, bool bAllowNoInstalledElems, bool bAllowAdditionalFiles) :
				base(parent, diRootFolder, lstMessages, bAllowNoInstalledElems, bAllowAdditionalFiles)
			{
			}
			#endregion

			#region helpers

			protected override string[] AdditionallyNecessaryFiles
			{
				get
				{
					return new string[] { "VisualElements.dll", "VisualElements.jar" };
				}
			}
			#endregion
		}

        #endregion

        #region class Version2.0

        /// <summary>
        /// 2.0 layout: drops compileinfo and the application file of 1.x and requires the two
        /// VisualElements libraries. The libraries may be missing, along with inputs and
        /// repositoryinfo, when no elements are installed.
        /// </summary>
        private class ProfileRootFolder_Version20_ConsistencyChecker : RootFolderFileConsistencyChecker
		{
			#region constructor

			public ProfileRootFolder_Version20_ConsistencyChecker(FileSystemRepositoryProfileConsistencyChecker parent, DirectoryInfo diRootFolder, List<string> lstMessages, bool bAllowNoInstalledElems, bool bAllowAdditionalFiles) :
				base(parent, diRootFolder, lstMessages, bAllowNoInstalledElems, bAllowAdditionalFiles)
			{
			}
			#endregion

            #region overrides of base
            protected override string[] AllowedMissingFilePathsWhenEmpty
            {
                get
                {
                    return new string[] { 
                        "inputs", 
                        "repositoryinfo", 
                        "VisualElements.dll", 
                        "VisualElements.jar" };
                }
            }

            protected override string[] NecessaryFileNames
            {
                get
                {
                    return new string[] { 
                        "inputs", 
                        "repositoryinfo", 
                        "formatinfo",
                        "profileinfo",
                        "timestamp",
                        "VisualElements.dll", 
                        "VisualElements.jar" };
                }
            }
            #endregion
        }

        #endregion

        #region class Version2.2

        /// <summary>
        /// 2.2 layout: the 2.0 lists plus interfaceversioninfo, which may also be missing when no
        /// elements are installed.
        /// </summary>
        private class ProfileRootFolder_Version22_ConsistencyChecker : RootFolderFileConsistencyChecker
		{
			#region constructor

			public ProfileRootFolder_Version22_ConsistencyChecker(FileSystemRepositoryProfileConsistencyChecker parent, DirectoryInfo diRootFolder, List<string> lstMessages, bool bAllowNoInstalledElems, bool bAllowAdditionalFiles) :
				base(parent, diRootFolder, lstMessages, bAllowNoInstalledElems, bAllowAdditionalFiles)
			{
			}
            #endregion

            #region overrides of base
            protected override string[] AllowedMissingFilePathsWhenEmpty
            {
                get
                {
                    return new string[] { 
                        "inputs", 
                        "interfaceversioninfo", 
                        "repositoryinfo", 
                        "VisualElements.dll", 
                        "VisualElements.jar" };
                }
            }

            protected override string[] NecessaryFileNames
            {
                get
                {
                    return new string[] { 
                        "inputs", 
                        "repositoryinfo", 
                        "formatinfo",
                        "interfaceversioninfo",
                        "profileinfo",
                        "timestamp",
                        "VisualElements.dll", 
                        "VisualElements.jar" };
                }
            }
            #endregion
        }

        #endregion

        #region class Version2.3

        /// <summary>
        /// 2.3 appends translatedtexts to both lists of 2.2, and the 3.x checkers inherit this.
        /// </summary>
        private class ProfileRootFolder_Version23_ConsistencyChecker : ProfileRootFolder_Version22_ConsistencyChecker
		{
			#region constructor

			public ProfileRootFolder_Version23_ConsistencyChecker(FileSystemRepositoryProfileConsistencyChecker parent, DirectoryInfo diRootFolder, List<string> lstMessages, bool bAllowNoInstalledElems, bool bAllowAdditionalFiles) :
				base(parent, diRootFolder, lstMessages, bAllowNoInstalledElems, bAllowAdditionalFiles)
			{
			}
            #endregion

            #region overrides of Version 2.2
            protected override string[] AllowedMissingFilePathsWhenEmpty
            {
                get
                {
                    List<string> lst = new List<string>();
                    lst.AddRange(base.AllowedMissingFilePathsWhenEmpty);
                    lst.Add("translatedtexts");
                    return lst.ToArray();
                }
            }
            protected override string[] NecessaryFileNames
            {
                get
                {
                    List<string> lst = new List<string>();
                    lst.AddRange(base.NecessaryFileNames);
                    lst.Add("translatedtexts");
                    return lst.ToArray();
                }
            }
            #endregion
        }

        #endregion

        #region class 3.3

        private class ProfileRootFolder_Version33_ConsistencyChecker : ProfileRootFolder_Version23_ConsistencyChecker
        {
            #region constructor

            public ProfileRootFolder_Version33_ConsistencyChecker(FileSystemRepositoryProfileConsistencyChecker parent, DirectoryInfo diRootFolder, List<string> lstMessages, bool bAllowNoInstalledElems, bool bAllowAdditionalFiles) : 
                base(parent, diRootFolder, lstMessages, bAllowNoInstalledElems, bAllowAdditionalFiles)
            {
            }
            #endregion

            #region overrides of Version 2.3
            /// <summary>
            /// Removes VisualElements.jar from the required names, so a leftover jar becomes an
            /// extra file. Example: formatinfo "3.3" disallows extra files, so a jar in the folder
            /// is reported as not needed.
            /// </summary>
            protected override string[] NecessaryFileNames
            {
                get
                {
                    List<String> files = new List<string>(base.NecessaryFileNames);
                    files.Remove("VisualElements.jar");
                    return files.ToArray();
                }
            }
            #endregion
        }

        #endregion

        #region class Version 3.4

        /// <summary>
        /// New Version for html5 profiles.
        /// The profiles cannot install plugins 
        /// So the jar is no longer neccessary
        /// </summary>
        private class Html5RootFolder_ConsistencyChecker : ProfileRootFolder_Version33_ConsistencyChecker
        {
            #region constructor

            public Html5RootFolder_ConsistencyChecker(FileSystemRepositoryProfileConsistencyChecker parent, DirectoryInfo diRootFolder, List<string> lstMessages, bool bAllowNoInstalledElems, bool bAllowAdditionalFiles) :
                base(parent, diRootFolder, lstMessages, bAllowNoInstalledElems, bAllowAdditionalFiles)
            {
            }
            #endregion

            #region overrides
            /// <summary>
            /// Empty, so for 3.4 every required file must exist even when the folder has no
            /// subdirectories.
            /// </summary>
            protected override string[] AllowedMissingFilePathsWhenEmpty
            {
                get
                {
                    List<String> lstFiles = new List<string>();
                    return lstFiles.ToArray();
                }
            }

            /// <summary>
            /// Replaces the inherited list with six fixed names plus the AdditionalFiles listed in
            /// ElementDescription.html5control.xml. The getter parses that file on every access,
            /// and a failed parse is ignored, leaving only the fixed names. Because 3.4 allows
            /// extra files, unlisted files are collected but never reported.
            /// </summary>
            protected override string[] NecessaryFileNames
            {
                get
                {
                    List<string> lstFiles = new List<string>();
                    lstFiles.Add("translatedtexts");
                    lstFiles.Add("formatinfo");
                    lstFiles.Add("description");
                    lstFiles.Add("largeicon0.bmp");
                    lstFiles.Add("smallicon0.bmp");
                    lstFiles.Add("ElementDescription.html5control.xml");


                    // For HTML profiles the AdditionalFiles are needed as they are added
                    // dynamically in every profile/version individually
                    // So for tests it makes sense to check them

                    string stElementDescPath = System.IO.Path.Combine(_diRootFolder.FullName, "ElementDescription.html5control.xml");
                    try
                    {
                        Html5ControlDataModel controlDataModel = Html5ControlParser.ParseFileToDataModel(stElementDescPath, false);
                        lstFiles.AddRange(controlDataModel.AdditionalFiles);
                    }
                    catch (System.Exception)
                    {
                    }
                    return lstFiles.ToArray();
                }
            }
            #endregion
        }

        #endregion

    }

    #endregion
}
