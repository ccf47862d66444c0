/*
 * Makes sure a project application references the alarm manager library. It scans the
 * application's library manager objects for an entry whose namespace matches the placeholder,
 * loads the placeholder library when none matches, and then marks the new entry as qualified-only.
 * The check and the flag update share the same case-insensitive namespace lookup. The update must
 * follow the load, because it searches for the entry the load added. Failures are absorbed at the
 * entry point and surface only as a false result.
 */
using PELTELOR.ElreVia.Core;
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    static class LibraryUtility
    {
        private const string AlarmManagerLibraryPlaceholder = "AlarmManager";
        private const string AlarmManagerLibraryDefaultResolution = "AlarmManager, 3.4.2.0 (System)";

        /// <summary>
        /// Returns true when the library was already present, or was loaded and flagged without an
        /// exception. Any exception from either step yields false instead of propagating, so the
        /// configuration can continue.
        /// </summary>
        public static bool TryToInsertAlarmManagerLibrary(int nProjectHandle, Guid gdApplication)
        {
            bool bLibLoaded = false;
            try
            {
                LoadLibrary(nProjectHandle, gdApplication, AlarmManagerLibraryPlaceholder, AlarmManagerLibraryDefaultResolution);
                bLibLoaded = true;
            }
            catch 
            {
                //was not possible to add lib, but user should be able to continue with config        
                //so no real exception we should throw to calling instance           
            }
            return bLibLoaded;
        }

        /// <summary>
        /// Checks if the library provided will be loaded yet and if not loads it in the LibraryManager.        
        /// </summary>
        /// <param name="stPlaceholderToLoad">The placeholder to be loaded.</param>
        /// <param name="stDefaultResolutionDisplayNameToLoad">The default resolution display name to load.</param>
        private static void LoadLibrary(int nProjectHandle, Guid gdApplication, string stPlaceholderToLoad, string stDefaultResolutionDisplayNameToLoad)
        {
            // Nothing is loaded or changed when a matching entry already exists, so an existing
            // library keeps its current qualified-only setting.
            if (!IsLibAlreadyAdded(stPlaceholderToLoad, nProjectHandle, gdApplication))
            {
                //library is not yet part of this project. load it along externally.
                APEnvironment.LibraryLoader.LoadPlaceholderLibrary(
                      stPlaceholderToLoad,
                      stDefaultResolutionDisplayNameToLoad,
                      nProjectHandle,
                      gdApplication,
                      Guid.Empty,
                      true);  // close the AddLibrary wizard after load, otherwise we'll struck in this because of the CON_MANAGER2

                // Runs only after a fresh load, so the lookup inside finds the entry that was just
                // added.
                SetAlarmManagerLibToQuailfiedOnly(stPlaceholderToLoad, nProjectHandle, gdApplication);
            }
        }

        /// <summary>
        /// Returns on the first library manager object holding a matching entry; with no library
        /// manager objects in the application the result is false.
        /// </summary>
        private static bool IsLibAlreadyAdded(string stPlaceholderToLoad, int nProjectHandle, Guid gdApplication)
        {
            foreach (IObject objLibManObject in APEnvironment.ObjectMgrUtilities.GetAllObjects(nProjectHandle, typeof(ILibManObject), gdApplication))
            {
                ILibManObject lmo = APEnvironment.ObjectMgr.GetObjectToRead(objLibManObject.MetaObject.ProjectHandle, objLibManObject.MetaObject.ObjectGuid).Object as ILibManObject;
                if (FindCorrelationLibManItem(lmo, stPlaceholderToLoad) != null)
                {
                    return true;
                }
            }
            return false;
        }

        private static ILibManItem FindCorrelationLibManItem(ILibManObject lmo, string stPlaceholderToLoad)
        {
            // A null library manager object or a null library list yields null. Matching ignores
            // case, so a namespace of alarmmanager matches the placeholder AlarmManager.
            ILibManItem[] libraries = lmo?.GetAllLibraries(false);
            if (libraries != null)
            {
                foreach (ILibManItem library in libraries)
                {
                    if (string.Compare(library.Namespace, stPlaceholderToLoad, StringComparison.InvariantCultureIgnoreCase) == 0)
                    {
                        return library;
                    }
                }
            }

            return null;
        }

        private static void SetAlarmManagerLibToQuailfiedOnly(string stPlaceholderToLoad, int nProjectHandle, Guid gdApplication)
        {
            List<IObject> libManObjects = APEnvironment.ObjectMgrUtilities.GetAllObjects(nProjectHandle, typeof(ILibManObject), gdApplication);
            bool bSettingsSet = false;
            foreach (IObject objLibManObject in libManObjects)
            {
                // Each object visited is opened for modification, and the finally passes it to
                // SetObject even on break or exception. bSettingsSet is true only for the object
                // whose entry was flagged, and the loop stops right after it, so every object
                // before it is passed false.
                IMetaObject lmoToWrite = APEnvironment.ObjectMgr.GetObjectToModify(objLibManObject.MetaObject.ProjectHandle, objLibManObject.MetaObject.ObjectGuid);
                try
                {
                    ILibManObject lmo = lmoToWrite.Object as ILibManObject;
                    if (lmo != null)
                    {
                        IExtendedLibManItemAttributes4 library = FindCorrelationLibManItem(lmo, stPlaceholderToLoad) as IExtendedLibManItemAttributes4;
                        if (library != null)
                        {
                            bSettingsSet = true;
                            library.QualifiedOnly = true;
                            break;
                        }
                    }
                }
                finally
                {
                    APEnvironment.ObjectMgr.SetObject(lmoToWrite, bSettingsSet, null);
                }
            }
        }
    }
}
