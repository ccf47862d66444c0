namespace PELTELOR.ElreVia.TextList
{
  using System;
  using System.Collections.Generic;
  using System.Diagnostics;
  using PELTELOR.ElreVia.LibManObject;
  using PELTELOR.ElreVia.ObjectManagerUtilities;
  
  /// <summary>
  /// Class with helper methods for handling libraries.
  /// </summary>
  public abstract class LibraryUtilities
  {
    // public constants
    public const string StandardPlaceholder = "Standard";
    /// <summary>
    /// Placeholder and library name are the same strings but play different roles. The placeholder
    /// drives resolution, and the name is matched against display names.
    /// </summary>
    public const string StandardLibName = "Standard";
    public const string CmpDynamicTextPlaceholder = "CmpDynamicText";
    public const string CmpDynamicTextLibName = "CmpDynamicText";

    // default values
    private static string DefaultStandardLibrary { get { return StandardLibName + ", 3.3.1.0 (System)"; } }
    /// <summary>
    /// Display names take the form "name, version (distributor)". Matching uses name and
    /// distributor, and the version only decides whether a match is exact.
    /// </summary>
    private static string DefaultCmpDynamicTextLibrary { get { return CmpDynamicTextLibName + ", 3.5.17.0 (System)"; } }

    /// <summary>
    /// Inserts the standard library and the CmpDynamicText library, if needed and not already included. 
    /// Method must be inside as try-catch block, because this operation could give the application in a undefined state!
    /// </summary>
		/// <param name="objectGuid">GUID of the object within <paramref name="nProjectHandle"/> the call to this method relates to.</param>
    public static void InsertNecessaryLibraries(Guid objectGuid)
    {
      // first try standard library
      TryToInsertStandardLibrary(objectGuid);
      // then try to load CmpDynamicText library
      TryToInsertCmpDynamicTextLibrary(objectGuid);
    }

    /// <summary>
    /// Inserts the standard library, if needed and not already included. 
    /// </summary>
		/// <param name="objectGuid">GUID of the object within <paramref name="nProjectHandle"/> the call to this method relates to.</param>
    /// <returns>Returns <em>True</em>, if successfully loaded library, otherwise <em>False</em>.</returns>
    public static bool TryToInsertStandardLibrary(Guid objectGuid)
    {
      // Any exception becomes false. True means nothing threw, which also covers a library that
      // was already present or a missing primary project.
      try
      {
        TryToInsertLibrary(DefaultStandardLibrary, objectGuid);
        return true;
      }
      catch
      {
        return false;
      }
    }

    /// <summary>
    /// Inserts the CmpDynamicText libary if needed.
    /// </summary>
		/// <param name="objectGuid">GUID of the object within <paramref name="nProjectHandle"/> the call to this method relates to.</param>
		/// <returns>Returns <em>True</em> if the library is successfully loaded or <em>False</em> in any other case.</returns>
    public static bool TryToInsertCmpDynamicTextLibrary(Guid objectGuid)
    {
      // Any exception becomes false. True does not mean a library was actually added.
      try
      {
        TryToInsertLibrary(DefaultCmpDynamicTextLibrary, objectGuid);
        return true;
      }
      catch
      {
        return false;
      }
    }

    /// <summary>
    /// Tries to insert the givene library if it isn't already included in the project.
    /// </summary>
		/// <param name="stLib">As which the library should be inserted.</param>
		/// <param name="objectGuid">GUID of the object within <paramref name="nProjectHandle"/> the call to this method relates to.</param>
    private static void TryToInsertLibrary(string stLib, Guid objectGuid)
    {
      // Without a primary project nothing is inserted, and the caller still sees success.
      if (APEnvironment.Engine.Projects.PrimaryProject == null)
        return;

      int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
      // References are read for the application that owns objectGuid.
      Guid gdAppObj = ObjectUtilities.GetApplicationGuid(nProjectHandle, objectGuid);

      string[] stLibs = APEnvironment.LibraryLoader.GetReferencedLibraries(nProjectHandle, gdAppObj, null/*all containers*/, null/*all versions*/);
      bool bExactMatch;
      string stLibWithVersion = FindCorrelatingLibIf(stLib, stLibs, out bExactMatch);
      // The same name, distributor and version are already referenced.
      if (bExactMatch)
      {
        return; // lib already in project!
      }
      // A reference with the same name and distributor but another version counts as present.
      // Nothing is loaded, and that version stays.
      if (stLibWithVersion == null)
      {
        // The library is chosen by prefix, and any display name starting with neither name loads
        // nothing.
        if (stLib.StartsWith(CmpDynamicTextLibName))
        {
          TryLoadLibrary(nProjectHandle, gdAppObj, CmpDynamicTextPlaceholder, CmpDynamicTextLibName);
        }
        else if (stLib.StartsWith(StandardLibName))
        {
          TryLoadLibrary(nProjectHandle, gdAppObj, StandardPlaceholder, StandardLibName);
        }
      }
    }

    /// <summary>
    /// Loads either the <paramref name="stDefaultDisplayName"/> or <paramref name="stPlaceholder"/> library, but it doesn't throw an exception
    /// </summary>
		/// <param name="nProjectHandle">Project handle of the project the object with ID <paramref name="gdApplication"/></param>
		/// <param name="gdApplication">GUID of the object within <paramref name="nProjectHandle"/> the call to this method relates to.</param>
		/// <param name="stPlaceholder">Placeholder of the library.</param>
		/// <param name="stDefaultDisplayName">Default name to load the libraray under, if is resolving the <paramref name="stPlaceholder"/> fails.</param>
    private static void TryLoadLibrary(int nProjectHandle, Guid gdApplication, string stPlaceholder, string stDefaultDisplayName)
    {
      // These checks sit outside the try, so argument errors still reach the caller while load
      // failures are swallowed.
      if (stPlaceholder == null)
        throw new ArgumentNullException("stPlaceholder");
      if (stDefaultDisplayName == null)
        throw new ArgumentNullException("stDefaultDisplayName");
      
      try
      {
        LoadLibrary(nProjectHandle, gdApplication, stPlaceholder, stDefaultDisplayName);
      }
      catch
      {
      }
    }

    /// <summary>
    /// Loads either <paramref name="stPlaceholderToLoad"/> or <paramref name="stDefaultDisplayNameToLoad"/> library if neccessary.
    /// </summary>
		/// <param name="nProjectHandle">Project handle of the project the object with ID <paramref name="gdApplication"/></param>
		/// <param name="gdApplication">GUID of the object within <paramref name="nProjectHandle"/> the call to this method relates to.</param>
		/// <param name="stPlaceholderToLoad">Placeholder of the library.</param>
		/// <param name="stDefaultDisplayNameToLoad">Default name to load the libraray under, if is resolving the <paramref name="stPlaceholderToLoad"/> fails.</param>
    private static void LoadLibrary(int nProjectHandle, Guid gdApplication, string stPlaceholderToLoad, string stDefaultDisplayNameToLoad)
    {
      if (stPlaceholderToLoad == null)
        throw new ArgumentNullException("stPlaceholderToLoad");
      if (stDefaultDisplayNameToLoad == null)
        throw new ArgumentNullException("stDefaultDisplayNameToLoad");

			// check if library is already included, 
      List<string> liLibsToCheck = new List<string>();
			// Checks project-level references (Guid.Empty) as well as the application's, so a
			// library already referenced at project level is not added again.
			liLibsToCheck.AddRange(APEnvironment.LibraryLoader.GetReferencedLibraries(nProjectHandle, Guid.Empty, null, null));
      // The application list is only read when an application GUID is known.
      if (gdApplication != Guid.Empty)
        liLibsToCheck.AddRange(APEnvironment.LibraryLoader.GetReferencedLibraries(nProjectHandle, gdApplication, null, null));
      bool bExactMatch;
      string st = FindCorrelatingLibIf(stDefaultDisplayNameToLoad, liLibsToCheck.ToArray(), out bExactMatch);
      if (st == null)
      { // add the library
        APEnvironment.LibraryLoader.LoadPlaceholderLibrary(stPlaceholderToLoad, stDefaultDisplayNameToLoad, nProjectHandle, gdApplication, Guid.Empty, true);
        
        // resolve unresolved placeholders if we have unbound items cache
        ILibraryLoader13 libLoader13 = APEnvironment.LibraryLoader as ILibraryLoader13;
        // Only loaders that implement ILibraryLoader13 resolve open placeholders, and other
        // loaders skip this step without error.
        if (libLoader13 != null)
          libLoader13.ProposeUnboundPlaceholderResolution(nProjectHandle, gdApplication, stPlaceholderToLoad, stDefaultDisplayNameToLoad);
      }
    }

    /// <summary>
    /// Searches for a library that has either the same exact name, or only the version differes from the given library name.
    /// </summary>
		/// <param name="stLibtoLoad">Library name + version to search for.</param>
		/// <param name="stsCurrentLibs">Library names to search through.</param>
		/// <param name="bExactMatch">Is set to TRUE if the found library also has the version of <paramref name="stLibtoLoad"/>.</param>
		/// <returns>Library that was found either on exact match or by disregarding its version number.</returns>
    private static string FindCorrelatingLibIf(string stLibtoLoad, string[] stsCurrentLibs, out bool bExactMatch)
    {
      // Asserts vanish in release builds. A null list then throws NullReferenceException in the
      // loop below.
      Debug.Assert(stLibtoLoad != null);
      Debug.Assert(stsCurrentLibs != null);
      bExactMatch = false;

      string stName;
      string stVersion;
      string stDistr;
      // An unparsable name gives null with bExactMatch false, the same as "not found".
      if (!APEnvironment.LibraryLoader.ParseDisplayName(stLibtoLoad, out stName, out stVersion, out stDistr))
        return null;

      foreach (string st in stsCurrentLibs)
      {
        string stCheckName;
        string stCheckVersion;
        string stCheckDistr;
        // Name and distributor must both match, compared case-sensitively. The first match wins,
        // even if a later entry has the exact version.
        if (APEnvironment.LibraryLoader.ParseDisplayName(st, out stCheckName, out stCheckVersion, out stCheckDistr) && stCheckDistr == stDistr && stCheckName == stName)
        {
          bExactMatch = stCheckVersion == stVersion;
          return st;
        }
      }

      return null;
    }
  }
}
