using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.TrendRecordingObjects
{
    internal static class LibraryUtility
    {
        #region Constants
        private const string TrendStorageAccessLibraryPlaceholder = "VisuTrendStorageAccess";
        /// <summary>
        /// Fallback display name used when the placeholder cannot be resolved. It also drives the
        /// duplicate check.
        /// </summary>
        private const string TrendStorageAccessLibraryDefaultResolution = "VisuTrendStorageAccess, 4.6.0.0 (System)";
        #endregion

        /// <summary>
        /// Loads the TrendStorageAccess library into project
        /// </summary>
        /// <param name="nProjectHandle">Handle of the project in which lib is inserted</param>
        /// <param name="gdApplication">Guid of the application in which lib is inserted</param>
        /// <returns>True if lib is inserted succesful otherwise false</returns>
        internal static bool TryToInsertTrendStorageAccessLibrary(Int32 nProjectHandle, Guid gdApplication)
        {
            bool blnSuccess = false;
            try
            {
                //Load library in project
                LoadLibrary(nProjectHandle, gdApplication, TrendStorageAccessLibraryPlaceholder, TrendStorageAccessLibraryDefaultResolution);

                blnSuccess = true;
            }
            catch
            {
            }

            return blnSuccess;
        }
             
        /// <summary>
        /// Loads the lib either as placeholder lib or as system lib.
        /// Also makes sure the lib gets not loaded twice.
        /// </summary>
        /// <param name="nProjectHandle">Handle of the project in which lib is inserted</param>
        /// <param name="gdApplication">Guid of the application in which lib is inserted</param>
        /// <param name="stPlaceholderToLoad">Placeholder to check and/or to load in given project or application</param>
        /// <param name="stDefaultResolutionDisplayNameToLoad">Resolution (=concrete lib version) to check and/or to load in given project or application if the placeholder could not be loaded</param>
        private static void LoadLibrary(Int32 nProjectHandle, Guid gdApplication, string stPlaceholderToLoad, string stDefaultResolutionDisplayNameToLoad)
        {
            List<string> endListOfReferencedLibs = new List<string>();
            // Collects references at project level, which is what Guid.Empty selects, plus the
            // given application, so an existing reference at either level blocks a second load.
            endListOfReferencedLibs.AddRange(APEnvironment.LibraryLoader.GetReferencedLibraries(nProjectHandle, Guid.Empty, null, null));
            if (Guid.Empty != gdApplication)
            {
                endListOfReferencedLibs.AddRange(APEnvironment.LibraryLoader.GetReferencedLibraries(nProjectHandle, gdApplication, null, null));
            }

            // check if other Version of lib is already loaded
            string stAlreadydefinedLibName = FindCorrelatingLibIf(stDefaultResolutionDisplayNameToLoad, endListOfReferencedLibs);
            // Nothing is loaded when a match already exists, even if its company differs.
            if (stAlreadydefinedLibName == null)
            {
                if (stPlaceholderToLoad == null)
                {
                    APEnvironment.LibraryLoader.LoadSystemLibrary(stDefaultResolutionDisplayNameToLoad, nProjectHandle, gdApplication);
                }
                else
                {
                    // A non-null placeholder is always passed from
                    // TryToInsertTrendStorageAccessLibrary, so this branch is the one used there.
                    APEnvironment.LibraryLoader.LoadPlaceholderLibrary(stPlaceholderToLoad,
                        stDefaultResolutionDisplayNameToLoad, nProjectHandle, gdApplication, Guid.Empty, true);
                }
            }
        }

        /// <summary>
        /// Returns the library display name for lib name defined in referenced libs  
        /// </summary>
        /// <param name="stLibtoLoad">Display name of library, which gets loaded (in [Name],[Version] (,[Company]) format)</param>
        /// <param name="stsCurrentLibs">Referenced libraries (display names of current libs  in [Name],[Version] (,[Company]) format)</param>
        /// <returns>Display name of referenced library with same Name and Company than given library <paramref name="stLibtoLoad"/> </returns>
        private static string FindCorrelatingLibIf(string stLibtoLoad, IEnumerable<string> stsCurrentLibs)
        {
            string stPlaceholderName = null;
            string stCompanyName = null;
            string stVersion = null;
            string result = null;
            if (APEnvironment.LibraryLoader.ParseDisplayName(stLibtoLoad, out stPlaceholderName, out stCompanyName, out stVersion))
            {
                foreach (string stCurrentLib in stsCurrentLibs)
                {
                    string stPlaceholderName1 = null;
                    string stCompanyName1 = null;
                    string stVersion1 = null;
                    // Matches on name and version only. The parsed company is ignored, despite the
                    // summary above.
                    if (APEnvironment.LibraryLoader.ParseDisplayName(stCurrentLib, out stPlaceholderName1, out stCompanyName1, out stVersion1)
                        && stVersion1 == stVersion && stPlaceholderName1 == stPlaceholderName)
                    {
                        result = stCurrentLib;
                        break;
                    }
                }
            }

            return result;
        }
    }
}
