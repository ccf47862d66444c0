/*
 * Reads settings from a library project's project info and builds the placeholder-to-library
 * mappings a visualization library needs. GetLibraryPropertyInformation copies project info values
 * of an already loaded library project into an immutable LibraryPropertiesInformation.
 * LibraryPlaceholderDefinitions is an ordered list keyed, ignoring case, on names of the form
 * Company_Title, where the first entry added for a name wins.
 * CreateVisuLibraryPlaceholderDefinitionsIf matches as-used base library titles against the
 * library's dependencies. It temporarily loads the library to resolve '#' placeholder dependencies
 * and unloads it afterwards, then adds the library itself and the exactly referenced base
 * libraries.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Diagnostics;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PELTELOR.ElreVia.Core.External;

namespace PELTELOR.ElreVia.VisualElemRepository
{
   #region class LibraryPropertiesInformation, LibraryPlaceholderDefinition[s], LibrariesInformationUtil

   /// <summary>
   /// Provides some information relevant to e.g. switch a library to a visu library.
   /// I.e. some of these information especially affects visu libraries.
   /// </summary>
   internal class LibraryPropertiesInformation
   {
      /// <summary>
      /// Set once in the constructor and only read afterwards. GetLibraryPropertyInformation passes
      /// null, false or Guid.Empty for any value the project info does not supply.
      /// </summary>
      private bool _bDevicePlaceholderUsed;
      private Guid _gdUpdateProvider;
      private string _stVersionConstraints;
      private string _stVisuUpdates;
      private bool _bDoCodeConversion;
      private string _stLibUpdates;
      private string _stLanguageModelVersion;
      private bool _bLoadLibraries;

      public LibraryPropertiesInformation(bool bDevicePlaceholderUsed, string stVersionConstraints,
         Guid gdUpdateProvider, string stVisuUpdates, string stLibUpdates, bool bDoCodeConversion,
         string stLanguageModelVersion, bool bLoadLibraries)
      {
         _bDevicePlaceholderUsed = bDevicePlaceholderUsed;
         this._stVersionConstraints = stVersionConstraints;
         this._gdUpdateProvider = gdUpdateProvider;
         this._stVisuUpdates = stVisuUpdates;
         this._stLibUpdates = stLibUpdates;
         this._bDoCodeConversion = bDoCodeConversion;
         this._stLanguageModelVersion = stLanguageModelVersion;
         this._bLoadLibraries = bLoadLibraries;
      }

      /// <summary>
      /// True whenever the project info contains UsesDevicePlaceholders, whatever value is stored
      /// under that key.
      /// </summary>
      public bool DevicePlaceholdersUsed { get { return _bDevicePlaceholderUsed; } }


      /// <summary>
      /// May return Guid.Empty for <see cref="UpdateProviderGuid"/>.
      /// </summary>
      public Guid UpdateProviderGuid { get { return _gdUpdateProvider; } }

      /// <summary>
      /// May return null or empty.
      /// </summary>
      public string VersionConstraintsAttributeValue { get { return _stVersionConstraints; } }

      /// <summary>
      /// May return null or empty.
      /// </summary>
      public string NecessaryVisuUpdates { get { return _stVisuUpdates; } }

      /// <summary>
      /// Null when the library project has no project info object.
      /// </summary>
      public string NecessaryLibUpdates { get { return _stLibUpdates; } }

      /// <summary>
      /// True only when VisuDoIecCodeConversion is present, holds a Boolean, and that Boolean is
      /// true.
      /// </summary>
      public bool DoCodeConversion { get { return _bDoCodeConversion; } }

      /// <summary>
      /// Null unless the project info contains LanguageModelVersion.
      /// </summary>
      public string LanguageModelVersion { get { return _stLanguageModelVersion; } }

      /// <summary>
      /// True only when LoadLibrariesEvenInIntegratedVisu holds a Boolean true; a value of any
      /// other type leaves it false.
      /// </summary>
      public bool LoadLibrariesIntoProject { get { return _bLoadLibraries; } }
   }

   internal class LibraryPlaceholderDefinition
   {
      private string _stPlaceHolder;
      private string _stResolution;

      public LibraryPlaceholderDefinition(string stPlaceholder, string stResolution)
      {
         // Both parts must be non-null; empty strings are accepted.
         if (stPlaceholder == null) { throw new ArgumentNullException("stPlaceholder"); }
         if (stResolution == null) { throw new ArgumentNullException("stResolution"); }
         _stPlaceHolder = stPlaceholder;
         _stResolution = stResolution;
      }

      public string Placeholder { get { return _stPlaceHolder; } }
      public string Resolution { get { return _stResolution; } }
   }

   /// <summary>
   /// Denotes a collection of several <see cref="LibraryPlaceholderDefinition"/> items.
   /// </summary>
   internal class LibraryPlaceholderDefinitions : IEnumerable<LibraryPlaceholderDefinition>
   {
      private string _stMainLibDisplayName;
      /// <summary>
      /// Keeps insertion order. AddIfNew keeps placeholder names unique, ignoring case.
      /// </summary>
      private List<LibraryPlaceholderDefinition> _list = new List<LibraryPlaceholderDefinition>();

      /// <param name="stMainLibDisplayName">Display name of the visu library that these <see cref="LibraryPlaceholderDefinitions"/>
      /// belong to.</param>
      public LibraryPlaceholderDefinitions(string stMainLibDisplayName)
      {
         if (stMainLibDisplayName == null) { throw new ArgumentNullException("stMainLibDisplayName"); }
         _stMainLibDisplayName = stMainLibDisplayName;
      }

      public LibraryPlaceholderDefinitions(string stMainLibDisplayName, VisualizationProfile profile) : this(stMainLibDisplayName)
      {
         // A null profile leaves the list empty. Only libraries whose usage is ElementLibrary are
         // added, keyed by their title and company and resolving to their display name.
         if (profile != null)
         {
            foreach (SingleLibraryInformation libInfo in profile.ProfileInfo.Libraries._Libraries)
            {
               if (libInfo.UsageType == VisuLibraryUsage.ElementLibrary)
               {
                  this.AddIfNew(LibrariesInformationUtil.VisuLibraryPlaceholderName(libInfo.Title, libInfo.Company), libInfo.DisplayName);
               }
            }
         }
      }

      public LibraryPlaceholderDefinitions(string stMainLibDisplayName, IRepositoryContent content) : this(stMainLibDisplayName)
      {
         // Each element adds the placeholder parsed from its installation library's display name,
         // resolving to that same display name. A display name the loader cannot parse makes
         // VisuLibraryPlaceholderName throw ArgumentException.
         Debug.Assert(content != null, "content != null");
         foreach (IVisualElementIdentification element in content.Elements)
         {
            AddIfNew(LibrariesInformationUtil.VisuLibraryPlaceholderName(element.InstallationLibrary), element.InstallationLibrary);
         }
      }

      public string MainLibDisplayName { get { return _stMainLibDisplayName; } }

      public IEnumerator<LibraryPlaceholderDefinition> GetEnumerator()
      {
         return _list.GetEnumerator();
      }

      System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
      {
         return _list.GetEnumerator();
      }

      /// <param name="stPlaceholder">E.g. Company_Title</param>
      /// <param name="stResolution">Display name of the library the placeholder resolves to.</param>
      public void AddIfNew(string stPlaceholder, string stResolution)
      {
         // Linear scan, ignoring case. After "C_T" has been added with resolution X, adding "c_t"
         // with resolution Y is ignored and X stays. A null placeholder matches nothing and is
         // then rejected by the definition constructor.
         foreach (LibraryPlaceholderDefinition definition in _list)
         {
            if (definition.Placeholder.Equals(stPlaceholder, StringComparison.OrdinalIgnoreCase) == true) { return; }
         }

         _list.Add(new LibraryPlaceholderDefinition(stPlaceholder, stResolution));
      }

      public int Count { get { return _list.Count; } }

      internal void Merge(LibraryPlaceholderDefinitions placeholdersToMerge)
      {
         // Entries already in this instance take precedence. Only placeholders not yet present are
         // copied, in the other list's order.
         Debug.Assert(placeholdersToMerge != null, "placeholdersToMerge != null");
         foreach (LibraryPlaceholderDefinition placeholder in placeholdersToMerge._list)
         {
            AddIfNew(placeholder.Placeholder, placeholder.Resolution);
         }
      }
   }

   internal static class LibrariesInformationUtil
   {
      #region Methods

      /// <summary>Returns Company_Title.</summary>
      public static string VisuLibraryPlaceholderName(string stTitle, string stCompany)
      {
         if (stTitle == null) { throw new ArgumentNullException("stTitle"); }
         if (stCompany == null) { throw new ArgumentNullException("stCompany"); }
         // The company comes first; for example, title "T" and company "C" give "C_T".
         return String.Format("{0}_{1}", stCompany, stTitle);
      }

      /// <summary>Retrieves Title + Company from the library's display name. Returns Company_Title.</summary>
      /// <param name="stDisplayName">Display name of a visualization library. Should not be null or invalid.</param>
      public static string VisuLibraryPlaceholderName(string stDisplayName)
      {
         if (stDisplayName == null) { throw new ArgumentNullException("stDisplayName"); }

         string stTitle;
         string stVersion;
         string stCompany;

         // Title and company come from the loader's parser, and the version is discarded, so every
         // version of a library maps to the same placeholder.
         if (APEnvironment.LibraryLoader.ParseDisplayName(stDisplayName, out stTitle, out stVersion, out stCompany) == true)
         {
            return String.Format("{0}_{1}", stCompany, stTitle);
         }
         throw new ArgumentException("No valid library display name", "stDisplayName");
      }

      /// <summary>Retrieves information concerning the visu library specified by its display name, if available.
      /// Otherwise, fields are initialized as follows: Strings to null, bool fields to <see langword="false"/>,
      /// and Guids to <see cref="Guid.Empty"/>.</summary>
      public static LibraryPropertiesInformation GetLibraryPropertyInformation(string stLibDisplayName)
      {
         // If a project info object is avaiable, query data:
         bool bUsesDevicePlaceholders = false;
         // Defaults used when there is no project info object or a key is absent.
         bool bDoVisuIecCodeConversion = false;
         Guid gdVisuUpdatesProviderGuid = Guid.Empty;
         string stVisuUpdatesNecChanges = null;
         string stVersionConstraintsAttributeValue = null;
         string stLibraryUpdatesNecessaryChanges = null;
         string stLanguageModelVersion = null;
         bool bLoadLibrariesEvenInIntegratedVisu = false;

         // Requires the library to be open as a library project whose Id equals the display name;
         // the assertion checks this only in debug builds.
         IProject visuLibProject = GetProjectByLibDisplayName(stLibDisplayName);
         Debug.Assert(visuLibProject != null);
         IProjectInfoObject projInfo = GetProjectInfoObjectIfAvailable(visuLibProject.Handle);
         if (projInfo != null)
         {
            stVersionConstraintsAttributeValue = (string)projInfo.GetValue("PluginVersionConstraint");

            // The presence of the key alone sets the flag; the stored value is not read.
            bUsesDevicePlaceholders = projInfo.ContainsValue("UsesDevicePlaceholders");

            bDoVisuIecCodeConversion = projInfo.ContainsValue("VisuDoIecCodeConversion")
               && (projInfo.GetValue("VisuDoIecCodeConversion") is Boolean)
               && (bool)projInfo.GetValue("VisuDoIecCodeConversion");

            if (projInfo.ContainsValue("VisuUpdatesProviderGuid"))
            {
               try
               {
                  // A value that is not a parsable Guid string, including a non-string, which
                  // fails the cast inside the try, is rethrown as InvalidUpdateProviderGuid
                  // wrapping the original exception.
                  gdVisuUpdatesProviderGuid = new Guid((string)projInfo.GetValue("VisuUpdatesProviderGuid"));
               }
               catch (Exception e)
               {
                  throw new InvalidUpdateProviderGuid(e);
               }
            }

            // Read without a ContainsValue check, unlike LanguageModelVersion.
            stVisuUpdatesNecChanges = (string)projInfo.GetValue("VisuUpdatesNecessaryChanges");

            stLibraryUpdatesNecessaryChanges = (string)projInfo.GetValue("LibraryUpdatesNecessaryChanges");

            if (projInfo.ContainsValue("LanguageModelVersion"))
            {
               stLanguageModelVersion = (string)projInfo.GetValue("LanguageModelVersion");
            }

            // A non-Boolean value is ignored and the flag keeps its default of false.
            if (projInfo.ContainsValue("LoadLibrariesEvenInIntegratedVisu")
               && (projInfo.GetValue("LoadLibrariesEvenInIntegratedVisu") is Boolean))
            {
               bLoadLibrariesEvenInIntegratedVisu = (Boolean)projInfo.GetValue("LoadLibrariesEvenInIntegratedVisu");
            }
         }

         LibraryPropertiesInformation retVal = new LibraryPropertiesInformation(bUsesDevicePlaceholders,
            stVersionConstraintsAttributeValue, gdVisuUpdatesProviderGuid, stVisuUpdatesNecChanges, stLibraryUpdatesNecessaryChanges,
            bDoVisuIecCodeConversion, stLanguageModelVersion, bLoadLibrariesEvenInIntegratedVisu);
         return retVal;
      }


      /// <summary>Tries to create a <see cref="LibraryPlaceholderDefinitions"/> instance based on the import relevant
      /// base libraries, as defined in the project info (VisuBaseLibrariesAsUsed), followed by the library itself
      /// and the exactly referenced base libraries (VisuBaseLibrariesExact).
      /// Returns null if no placeholders were found.
      /// </summary>
      public static LibraryPlaceholderDefinitions CreateVisuLibraryPlaceholderDefinitionsIf(IManagedLibrary lib)
      {
         // Entries are added in this order: as-used base libraries, then the library itself, then
         // exactly referenced base libraries. Because AddIfNew keeps the first entry for a name,
         // earlier sources win when placeholder names collide.
         if (lib == null) { throw new ArgumentNullException("lib"); }
         Debug.Assert(lib.ProjectInfo != null);
         Debug.Assert(lib.Dependencies != null);

         LibraryPlaceholderDefinitions ret = new LibraryPlaceholderDefinitions(lib.DisplayName);
         if (lib.ProjectInfo.ContainsValue("VisuBaseLibrariesAsUsed"))
         {
            String[] stLibsAsUsedTitles = LibraryTitlesFromProjectInfo(lib.ProjectInfo, "VisuBaseLibrariesAsUsed");
            string libIdFromLibLoader = null;
            try
            {
               ILibManObject currentLibmanObject = null;
               foreach (String each in stLibsAsUsedTitles)
               {
                  // Titles are trimmed, so "A; B" matches A and B. An empty entry from "A;;B"
                  // becomes "" and can only match a dependency with an empty title.
                  String stLibName = each.Trim();

                  // Look up library by title in referenced libraries:
                  foreach (String stReferencedLibDisplayName in lib.Dependencies)
                  {
                     string stReferencedLibTitle, stReferencedBaseLibVersion, stReferencedBaseLibCompany;
                     // A dependency with a parsable display name is added only when its title
                     // equals the as-used title, ignoring case, and it resolves to the
                     // dependency's full display name.
                     if (APEnvironment.LibraryLoader.ParseDisplayName(stReferencedLibDisplayName, out stReferencedLibTitle, out stReferencedBaseLibVersion, out stReferencedBaseLibCompany))
                     {
                        if (stReferencedLibTitle.Equals(stLibName, StringComparison.OrdinalIgnoreCase))
                        {
                           ret.AddIfNew(VisuLibraryPlaceholderName(stReferencedLibTitle, stReferencedBaseLibCompany), stReferencedLibDisplayName);
                        }
                     }
                     else if (stReferencedLibDisplayName.StartsWith("#"))
                     {
                        // We have a placeholder library.
                        if (currentLibmanObject == null)
                        {
                           // The library manager is fetched the first time a '#' dependency
                           // appears and is reused once obtained. If the temporary load throws,
                           // libIdFromLibLoader stays null and the exception propagates through
                           // the finally below.
                           currentLibmanObject = GetLibraryLibMan(lib, out libIdFromLibLoader);
                        }
                        IPlaceholderLibManItem currentPlaceholderLibrary;
                        // A '#' dependency counts only when its placeholder is found, its default
                        // resolution parses and its title matches. The mapping then points at that
                        // default resolution, not at the '#' name.
                        if ((currentLibmanObject != null)
                           && (TryFindPlaceholderLibrary(currentLibmanObject, stReferencedLibDisplayName, out currentPlaceholderLibrary) == true)
                           && (APEnvironment.LibraryLoader.ParseDisplayName(currentPlaceholderLibrary.DefaultResolution, out stReferencedLibTitle, out stReferencedBaseLibVersion, out stReferencedBaseLibCompany) == true)
                           && (stReferencedLibTitle.Equals(stLibName, StringComparison.OrdinalIgnoreCase)))
                        {
                           ret.AddIfNew(VisuLibraryPlaceholderName(stReferencedLibTitle, stReferencedBaseLibCompany), currentPlaceholderLibrary.DefaultResolution);
                        }
                     }
                  }
               }
            }
            finally
            {
               // Runs even when matching throws, so the temporary library is unloaded whenever its
               // load returned an id.
               if (String.IsNullOrEmpty(libIdFromLibLoader) == false)
               {
                  APEnvironment.LibraryLoader.UnloadTemporaryLibrary(libIdFromLibLoader);
               }
            }
            // Finally add own visu library:
            ret.AddIfNew(VisuLibraryPlaceholderName(lib.Title, lib.Company), lib.DisplayName);
         }

         // Exact references are added even without as-used entries, but they cannot override an
         // earlier entry. An empty result is turned into null.
         AddExactlyReferencedBaseLibraries(ret, lib.ProjectInfo);
         if (ret.Count == 0) { return null; }

         return ret;
      }

      private static bool TryFindPlaceholderLibrary(ILibManObject libManToSearchIn, string stLibToSearchFor,
         out IPlaceholderLibManItem placeholderLib)
      {
         // Strips the '#' characters by taking the first non-empty segment, so "#Base#" becomes
         // "Base". The comparison with PlaceholderName is case-sensitive, unlike the title matches
         // elsewhere.
         string placeholderNameToSearchFor = stLibToSearchFor.Split(new char[] { '#' }, StringSplitOptions.RemoveEmptyEntries)?[0];
         placeholderLib = libManToSearchIn.GetAllLibraries(false).OfType<IPlaceholderLibManItem>()
            .FirstOrDefault(plmi => plmi.PlaceholderName.Equals(placeholderNameToSearchFor));
         return placeholderLib != null;
      }

      /// <summary>
      /// Callers are responsible for unloading the temporary library this library manager belongs to (out-parameter!).<br/>
      /// Respectively, check if out-param libId is empty/null, before attempting to unload it.
      /// </summary>
      private static ILibManObject GetLibraryLibMan(IManagedLibrary lib, out string libId)
      {
         // Resolution failures are suppressed only while the library loads; the finally sets the
         // flag back to false even if loading throws.
         VisuRepositoryInstallationResolver.Singleton.OmitResolutionFailures = true;
         try
         {
            IFileReference copyOfLibrary;
            libId = APEnvironment.LibraryLoader.LoadTemporaryLibrary(lib, APEnvironment.ManagedLibraryMgr.GetFilePath(lib), out copyOfLibrary);
         }
         finally
         {
            VisuRepositoryInstallationResolver.Singleton.OmitResolutionFailures = false;
         }
         // The temporary library is found as a project by its id, and its library manager object
         // is read from that project. A missing or differently typed object yields null while
         // libId stays set, so the caller still unloads the library.
         int projectWithLibrary = Utilities.GetProjectById(libId);
         Guid gdLibManObject = (Guid)Utilities.GetLibManObjectGuid(projectWithLibrary);
         return APEnvironment.ObjectMgr.GetObjectToRead(projectWithLibrary, gdLibManObject)?.Object as ILibManObject;
      }

      /// <summary>Looks up the installed library by its display name and creates its
      /// <see cref="LibraryPlaceholderDefinitions"/>.</summary>
      /// <param name="stLibDisplayName">Display name of a visu library.</param>
      /// <returns>May return null when there are no placeholders.</returns>
      /// <exception cref="LibraryNotInstalledException">If not found in repository.</exception>
      public static LibraryPlaceholderDefinitions CreateVisuLibraryPlaceholderDefinitionsIf(String stLibDisplayName)
      {
         if (stLibDisplayName == null) { throw new ArgumentNullException("stLibDisplayName"); }

         // A library that is not installed raises LibraryNotInstalledException, so a null result
         // from this overload means only that there are no placeholders.
         IManagedLibrary lib = Utilities.FindLibraryByDisplayName(stLibDisplayName);
         if (lib == null)
         {
            throw new LibraryNotInstalledException(stLibDisplayName);
         }

         return CreateVisuLibraryPlaceholderDefinitionsIf(lib);
      }
      #endregion

      #region Helper methods.

      /// <summary>Looks for VisuBaseLibrariesExact property in project info, and puts all valid library display names
      /// found there into the placeholders.</summary>
      private static void AddExactlyReferencedBaseLibraries(LibraryPlaceholderDefinitions ret, IProjectInfoObject proInfo)
      {
         if (proInfo.ContainsValue("VisuBaseLibrariesExact") == true)
         {
            String[] stLibsExactTitles = LibraryTitlesFromProjectInfo(proInfo, "VisuBaseLibrariesExact");
            foreach (String stExactLibTitle in stLibsExactTitles)
            {
               // Exact entries must be complete display names. Entries that fail to parse,
               // including empty ones, are skipped without error, and the trimmed display name
               // itself becomes the resolution.
               String stExactLibName = stExactLibTitle.Trim();

               String stExactLibName2, stExactVersion, stExactCompany;
               if (APEnvironment.LibraryLoader.ParseDisplayName(stExactLibName,
                  out stExactLibName2, out stExactVersion, out stExactCompany) == true)
               {
                  ret.AddIfNew(VisuLibraryPlaceholderName(stExactLibName2, stExactCompany), stExactLibName);
               }
            }
         }
      }

      /// <summary>Return the ';'-separated strings or an empty string array when <paramref name="projectInfo"/> does not
      /// contain <paramref name="stAttribute"/>.</summary>
      /// <param name="stAttribute">VisuBaseLibrariesAsUsed or VisuBaseLibrariesExact</param>
      private static String[] LibraryTitlesFromProjectInfo(IProjectInfoObject projectInfo, String stAttribute)
      {
         object info = projectInfo.GetValue(stAttribute);
         // A null value gives an empty array instead of throwing.
         if (info == null) { return new String[0]; }
         // Splitting keeps empty entries and does no trimming, so "A; B;" gives "A", " B" and "";
         // callers trim each entry themselves.
         return info.ToString().Split(new char[] { ';' });
      }

      /// <summary>Searches the libraries referenced by the project for one with the given title.
      /// Returns its display name, or null if none is found.</summary>
      /// <param name="iProjectHandle">Handle of referencing project</param>
      /// <param name="stTitleToSearch">Library title to search for</param>
      private static String GetDisplayNameByReferencedLibraryAndTitleIfAvailable(int iProjectHandle, String stTitleToSearch, out String stCompany)
      {
         Debug.Assert(stTitleToSearch != null);

         // Scans the libraries referenced by the given project, and the first one with a matching
         // title wins.
         String[] stReferenced = APEnvironment.LibraryLoader.GetReferencedLibraries(iProjectHandle,
            System.Guid.Empty, null, null, false, true);
         foreach (String stLibDisplayName in stReferenced)
         {
            String stLibProjectTitle, stLibVersion;
            // stCompany is overwritten by every parse and keeps the value from the returned match;
            // when nothing matches it is reset to null below.
            if ((APEnvironment.LibraryLoader.ParseDisplayName(stLibDisplayName, out stLibProjectTitle, out stLibVersion, out stCompany)) &&
               String.Compare(stLibProjectTitle, stTitleToSearch, StringComparison.OrdinalIgnoreCase) == 0)
            {
               return stLibDisplayName;
            }
         }
         // Not found, e.g. in a broken project.
         stCompany = null;
         return null;
      }


      /// <summary>Reads the project info object from the library project.
      /// May return Project Info object or null if it does not exist.</summary>
      /// <param name="iProjectHandle">Any project handle (not the 'object handle')</param>
      public static IProjectInfoObject GetProjectInfoObjectIfAvailable(int iProjectHandle)
      {
         // The project info object is looked up under one fixed Guid in the given project.
         if (APEnvironment.ObjectMgr.ExistsObject(iProjectHandle, Guids.ProjectInfoObject))
         {
            return (IProjectInfoObject)APEnvironment.ObjectMgr.GetObjectToRead(iProjectHandle, Guids.ProjectInfoObject).Object;
         }
         else
         {
            return null;
         }
      }

      private static IProject GetProjectByLibDisplayName(string stLibDisplayName)
      {
         // Only library projects are considered, with Id compared to the display name ignoring
         // case; null when none is open.
         foreach (IProject project in APEnvironment.Engine.Projects.Projects)
         {
            if (project.Library && String.Compare(project.Id, stLibDisplayName, StringComparison.OrdinalIgnoreCase) == 0)
            {
               return project;
            }
         }

         return null;
      }

      public static String[] GetDependantLibrariesFromLoadedLib(String stLibDisplayName)
      {
         // Expects the library to be loaded as a project, as in GetLibraryPropertyInformation.
         IProject prj = GetProjectByLibDisplayName(stLibDisplayName);
         Debug.Assert(prj != null);
         IProjectInfoObject proInfo = GetProjectInfoObjectIfAvailable(prj.Handle);
         if (proInfo != null)
         {
            // AdditionalLibsToLoadAsUsed takes precedence: when it is present,
            // AdditionalLibsToLoad is not read even if it is also set.
            if (proInfo.ContainsValue("AdditionalLibsToLoadAsUsed"))
            {
               string[] libsAsUsed = proInfo.GetValue("AdditionalLibsToLoadAsUsed").ToString().Split(new char[] { ';' });
               for (int i = 0; i < libsAsUsed.Length; i++)
               {
                  libsAsUsed[i] = libsAsUsed[i].Trim();
               }
               List<string> ret = new List<string>();
               foreach (var libTitle in libsAsUsed)
               {
                  string solvedCompany;
                  // Each title is resolved to the display name of a library referenced by the
                  // library project. Unresolved titles, including empty entries, are dropped from
                  // the result.
                  var resolved = GetDisplayNameByReferencedLibraryAndTitleIfAvailable(prj.Handle, libTitle, out solvedCompany);

                  if (resolved != null)
                  {
                     ret.Add(resolved);
                  }
               }

               return ret.ToArray();
            }
            else if (proInfo.ContainsValue("AdditionalLibsToLoad"))
            {
               // Entries are returned trimmed but unresolved, and an empty entry from a trailing
               // ';' is kept.
               string[] libs = proInfo.GetValue("AdditionalLibsToLoad").ToString().Split(new char[] { ';' });
               for (int i = 0; i < libs.Length; i++)
               {
                  libs[i] = libs[i].Trim();
               }
               // In this case we cannot check here, if all libs are available.
               return libs;
            }
         }
         // A missing project info object, or neither key present, gives an empty array, never
         // null.
         return new string[0];
      }
      #endregion

   }
   #endregion
}
