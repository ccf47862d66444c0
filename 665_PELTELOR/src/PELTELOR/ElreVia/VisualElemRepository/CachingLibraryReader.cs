/*
 * Gathers the visual elements of a set of managed libraries and keeps one LibraryElementsData for
 * each library that holds at least one element. All the work happens in the constructor. It
 * narrows the input to visual-element libraries, loads them newest version first, then reads them
 * in display-name order. An optional long-running box reports each library, and a user abort
 * throws CancelledByUserException. Check-only resolution and the loader are undone in the finally
 * block whether reading succeeds or fails.
 */
#region Using directives
using System;
using System.Collections;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
#endregion

namespace PELTELOR.ElreVia.VisualElemRepository
{
    internal class CachingLibraryReader
	{
		/// <summary>
		/// Holds LibraryElementsData entries in the order of the display-name sort; libraries with
		/// no found elements are never added.
		/// </summary>
		private ArrayList _alData = new ArrayList();

        private bool _bDisplayLongRunningBox;
        private bool _bOnlyRecentLibs;
        /// <summary>
        /// Stays null unless the long-running box was requested, so the null checks below double as
        /// "no progress display".
        /// </summary>
        private IProgressCallback _longRunningCallback;

        private RepositoryDialog _reposDialog;

        public CachingLibraryReader(bool bDisplayLongRunningBox, bool bOnlyRecentLibs, RepositoryDialog dlg, IManagedLibrary[] libsToRead)
        {
            if(null == libsToRead) {
                throw new ArgumentNullException("libsToRead");
            }

            if (null == dlg) {
                throw new ArgumentNullException("dlg");
            }

            _bDisplayLongRunningBox = bDisplayLongRunningBox;
            _reposDialog = dlg;
            _bOnlyRecentLibs = bOnlyRecentLibs;

            ReadLibraries(libsToRead);

        }

        /// <summary>
        /// Reads every library returned by GetAllLibraries(true).
        /// </summary>
        public CachingLibraryReader(bool bDislayLongRunningBox, bool bOnlyRecentLibs, RepositoryDialog dlg)
            : this(bDislayLongRunningBox, bOnlyRecentLibs, dlg, APEnvironment.ManagedLibraryMgr.GetAllLibraries(true))
        {
        }

        public LibraryElementsData[] CurrentData
        {
            get
            {
                // Returns a fresh copy, so callers cannot alter the cached list; it is empty if no
                // library had elements.
                LibraryElementsData[] alData = new LibraryElementsData[_alData.Count];

                _alData.CopyTo(alData);

                return alData;
            }
        }

        /// <summary>
        /// Reports the library name first, then checks Aborting; the exception unwinds through the
        /// finally block of ReadLibraries.
        /// </summary>
        private void HandleLibTaskProgress(IManagedLibrary lib)
        {
            if (_longRunningCallback != null) {
                _longRunningCallback.TaskProgress(lib.DisplayName);
                if (_longRunningCallback.Aborting == true) {
                    throw new CancelledByUserException();
                }
            }
        }

        private void ReadLibraries(IManagedLibrary[] libsToRead)
		{
			LoadingStuffHelper loader = new LoadingStuffHelper();

            try
            {
                // Paired with DeactivateCheckOnlyResolution in the finally block, so the mode is
                // switched off even on abort.
                VisuLibraryResolver.ActivateCheckOnlyResolution();

                IManagedLibrary[] libs_to_check = LibraryCollector.CollectVisualElementLibraries(libsToRead, _bOnlyRecentLibs);

                if (_bDisplayLongRunningBox) {
                    _longRunningCallback = _reposDialog.StartLengthyOperation();
                    _longRunningCallback.NextTask(Strings.LoadingLibs_Title, libs_to_check.Length, Strings.LoadingLibs_Unit);
                }

                // The comparer puts right before left, so the sort is descending: versions 3.5 and
                // 3.4 load as 3.5 first.
                Array.Sort(libs_to_check,
                    delegate(IManagedLibrary left, IManagedLibrary right)
                    {
                        return (right.Version.CompareTo(left.Version));
                    }
                );

                foreach (IManagedLibrary lib in libs_to_check)
                {
                    HandleLibTaskProgress(lib);

                    loader.AssureLibraryLoaded(lib, true);
                }

                // Runs only after every AssureLibraryLoaded call; the callback passed may be null.
                loader.FinishLoadAllProjects(_longRunningCallback);

                // Re-sorts ascending by display name, which fixes the order of _alData and of
                // CurrentData.
                Array.Sort(libs_to_check,
                    delegate(IManagedLibrary left, IManagedLibrary right)
                    {
                        return (left.DisplayName.CompareTo(right.DisplayName));
                    }
                );


                if (_longRunningCallback != null)
                {
                    _longRunningCallback.NextTask(Strings.ReadingLibs_Title, libs_to_check.Length, Strings.LoadingLibs_Unit);
                }

                foreach (IManagedLibrary lib in libs_to_check)
                {
                    HandleLibTaskProgress(lib);

                    ReadLibrary(lib);
				}
			}
            finally
            {
                VisuLibraryResolver.DeactivateCheckOnlyResolution();

				loader.UndoAll();

                // Skipped if an exception occurred before StartLengthyOperation returned a
                // callback.
                if (_bDisplayLongRunningBox && _longRunningCallback != null)
                {
                    _longRunningCallback.Finish();
                }
            }
		}

		private void ReadLibrary(IManagedLibrary lib)
		{
			if (lib == null)
			{
				throw new ArgumentNullException("lib");
			}

			int nProject;

			// The call is inside Debug.Assert, so it runs only in debug builds.
			System.Diagnostics.Debug.Assert(Utilities.ProjectHandleIfOpened(lib.DisplayName, out nProject));

			LibraryElementsData data = new LibraryElementsData(lib);

			// A library with zero valid elements is read but not kept.
			if (data.FoundElements.Length != 0)
			{	// if no visual elements where found, do not store the library for later usage
				_alData.Add(data);
			}
		}
	}
}
