namespace PELTELOR.ElreVia.VisualObject
{
  using System;
  using PELTELOR.ElreVia.Core;
  using System.Collections.Generic;
  using System.Diagnostics;
  using PELTELOR.ElreVia.ApplicationObject;
  using PELTELOR.ElreVia.Core.LanguageModel;
  using PELTELOR.ElreVia.Core.Objects;
  using PELTELOR.ElreVia.LibManObject;
  using PELTELOR.ElreVia.VisualElemRepository.Profiles;


  /// <summary>
  /// Helper functions to switch visualization mode.
  /// </summary>
  internal static class VisualModeHelperUtilities
  {
    /// <summary>
    /// Placeholder for the VisuUserMgmt library.
    /// </summary>
    public const string VisuUserMgmtPlaceholder = "VisuUserManagement";

    /// <summary>
    /// Standard display name for the VisuUserMgmt Library
    /// </summary>
    public const string VisuUserMgmtLibrary = @"VisuUserMgmt";
    /// <summary>
    /// Resolver identifier passed to LoadPlaceholderLibrary for the license library only; the
    /// user-management library is loaded with Guid.Empty instead.
    /// </summary>
    private static readonly Guid LICENSE_PLACEHOLDER_RESOLVER = new Guid("{97C3B452-D9FA-4ac2-9D0C-3D420AA6D95B}");
    /// <summary>
    /// Display name in the form parsed by ParseDisplayName. It is used both as the library to load
    /// and as the key that TryToInsertLibrary searches for among the existing references.
    /// </summary>
    private static readonly string DefaultLicenseLibrary = "3SLicense, 3.4.4.0 (PELTELOR - Smart Software Solutions GmbH)";
    private static readonly string DefaultLicensePlaceholder = "3SLicense";
    /// <summary>
    /// Shared static state, set only for the duration of VisualizationClientRemoved and read by
    /// ResolveAllLibrariesGlobally, so that VisuModeMaySwitched can tell a removal from other
    /// changes.
    /// </summary>
    private static bool bClientRemove = false;

    #region Visualization State
    /// <summary>
    /// Handles the removal of a visualization client.
    /// </summary>
    /// <param name="vco">The visualization client which has been removed.</param>
    /// <param name="bWholeApplicationDeleted">
    /// Each vc goes once through this method during object manager shut down. To prevent multiple switches
    /// true has to be specified when the whole application is removed.
    /// </param>
    public static void VisualizationClientRemoved(IVisualizationClientObject vco, bool bWholeApplicationDeleted)
    {
      // Every exception, including the ArgumentNullException for a null client, is caught below
      // and shown as an error message, so nothing propagates to the caller.
      try
      {
        Debug.Assert(vco != null);
        if (vco == null)
        {
          throw new ArgumentNullException("vco");
        }

        // When the whole application is deleted, the per-client mode checks are skipped and the
        // libraries are resolved exactly once.
        bool bSwitched = bWholeApplicationDeleted;

        // Set before the early return below; the finally block clears it on every path, including
        // exceptions.
        bClientRemove = true;

        if (!bWholeApplicationDeleted)
        {
          // A client that does not need a downloaded visualization cannot change the mode, so
          // neither a switch nor a library resolve happens.
          if (!vco.RequiresDownloadedVisualization)
          {
            // Nothing to do
            return;
          }

          // The application guid is derived from the removed client's parent stub, not from the
          // client itself.
          Guid gdApplication = GetApplicationGuidFromRemovedObject(vco.MetaObject);
          // If the clients that remain now allow internal mode, meaning no target, web or remote
          // client is left, the application switches back to integrated mode.
          if (VisualModeUtilities.IsVisualizationUsedInInternalMode(APEnvironment.ObjectMgr.GetMetaObjectStub(vco.MetaObject.ProjectHandle, gdApplication)))
          {
            VisualModeHelper vmh = new VisualModeHelper(vco.MetaObject.ProjectHandle, gdApplication);
            vmh.SwitchToIntegratedMode();
            bSwitched = true;
          }
          else if (vco is ITargetVisualizationObject && IsTargetvisuSupportOptional(vco.MetaObject.ProjectHandle, vco.MetaObject.ParentObjectGuid))
          {
            //Device supports TargetVisu optionally, so it is possible existing TargetVisus will become ignored.
            bSwitched = true;
          }
        }

        // Either a real switch, a whole-application deletion or an optional target visualization
        // leads to one global resolve.
        if (bSwitched)
        {
          ResolveAllLibrariesGlobally(vco.MetaObject.ProjectHandle);
        }
      }
      catch (Exception e)
      {
        // The exception text is appended to the localized prefix, so the user sees the cause.
        APEnvironment.MessageService.Error(Strings.VisuModeHelper_SwitchToIntegratedModeFailed + e.Message, "VisualObject_VisuModeHelper_SwitchToIntegratedMode_Error");
      }
      finally
      {
        bClientRemove = false;
      }
    }
    #endregion

    #region Helper Methods
    /// <summary>
    /// Checks if the new library is already included in the current library list.
    /// </summary>
    /// <param name="stLibtoLoad">The new libray display name.</param>
    /// <param name="stsCurrentLibs">The already included libraries.</param>
    /// <param name="bExactMatch">true, if the version number of the libraries are equal.</param>
    /// <returns>null, if not fount, otherwise the displayname of the library from the stsCurrentLibs array.</returns>
    public static string FindCorrelatingLibIf(string stLibtoLoad, IEnumerable<string> stsCurrentLibs, out bool bExactMatch)
    {
      // These asserts act only in debug builds. In release builds a null list fails at the foreach
      // below with a NullReferenceException.
      Debug.Assert(stLibtoLoad != null);
      Debug.Assert(stsCurrentLibs != null);

      bExactMatch = false;

      string stLibNameOfLibToLoad;
      string stLibVersionOfLibToLoad;
      string stCompanyOfLibToLoad;

      // A name that cannot be parsed gives null, the same as "not found".
      if (!APEnvironment.LibraryLoader.ParseDisplayName(stLibtoLoad, out stLibNameOfLibToLoad, out stLibVersionOfLibToLoad, out stCompanyOfLibToLoad))
      {
        return null;
      }

      // Entries that cannot be parsed are skipped. The first entry with the same name and company
      // wins, and the version only sets bExactMatch. Example: looking for "X, 1.0 (C)" in ["X, 2.0
      // (C)"] returns "X, 2.0 (C)" with bExactMatch false.
      foreach (string stsLib in stsCurrentLibs)
      {
        string stLibName;
        string stLibVersion;
        string stCompany;

        if (APEnvironment.LibraryLoader.ParseDisplayName(stsLib, out stLibName, out stLibVersion, out stCompany))
        {
          // Plain string equality, so it is case-sensitive.
          if (stCompany == stCompanyOfLibToLoad && stLibName == stLibNameOfLibToLoad)
          {
            bExactMatch = (stLibVersion == stLibVersionOfLibToLoad);
            return stsLib;
          }
        }
      }

      return null;
    }

    /// <summary>
    /// Inserts the license library.
    /// </summary>
    /// <param name="nProjectHandle">The handle to the project.</param>
    /// <param name="gdApplication">The object guid of the application.</param>
    /// <returns>Success.</returns>
    public static bool InsertLicenseLibrary(int nProjectHandle, Guid gdApplication)
    {
      // Returns true also when nothing was loaded because the library was already referenced. It
      // returns false only when loading threw.
      return TryLoadLibrary(nProjectHandle, gdApplication, DefaultLicensePlaceholder, DefaultLicenseLibrary, false);
    }


    /// <summary>
    /// Inserts the VisuUserMgmt library.
    /// </summary>
    /// <param name="nProjectHandle">The handle to the project.</param>
    /// <param name="gdApplication">The object guid of the application.</param>
    /// <returns>Success.</returns>
    public static bool InsertVisuUserMgmtLibrary(int nProjectHandle, Guid gdApplication)
    {
      // The version field "*" is compared as literal text by FindCorrelatingLibIf, so only the
      // name and company decide whether the library is already present.
      return TryLoadLibrary(nProjectHandle, gdApplication, VisuUserMgmtPlaceholder, "VisuUserMgmt, * (System)", true);
    }

    /// <summary>
    /// The null checks sit outside the try, so null arguments throw to the caller. Every other
    /// failure from LoadLibrary becomes false.
    /// </summary>
    private static bool TryLoadLibrary(int nProjectHandle, Guid gdApplication, string stPlaceholder, string stDefaultDisplayName,  bool bVisuUserMgmt)
    {
      if (stPlaceholder == null)
      {
        throw new ArgumentNullException("stPlaceholder");
      }
      if (stDefaultDisplayName == null)
      {
        throw new ArgumentNullException("stDefaultDisplayName");
      }
      try
      {
        LoadLibrary(nProjectHandle, gdApplication, stPlaceholder, stDefaultDisplayName, bVisuUserMgmt);
        return true;
      }
      catch
      {
        return false;
      }
    }

    private static void LoadLibrary(int nProjectHandle, Guid gdApplication, string stPlaceholderToLoad, string stDefaultDisplayNameToLoad, bool bVisuUserMgmt)
    {
      if (stDefaultDisplayNameToLoad == null)
      {
        throw new ArgumentNullException("stsLibsToLoad");
      }

      List<string> stsLibs = new List<string>();
      // References at project level (Guid.Empty) and at application level are merged, so a library
      // referenced at either level counts as present. Duplicates do no harm because the search
      // stops at the first match.
      stsLibs.AddRange(APEnvironment.LibraryLoader.GetReferencedLibraries(nProjectHandle, Guid.Empty, null, null));

      if (gdApplication != Guid.Empty)
      {
        stsLibs.AddRange(APEnvironment.LibraryLoader.GetReferencedLibraries(nProjectHandle, gdApplication, null, null));
      }

      bool bDontCare;

      // Loads only when no reference matches by name and company. A reference with a different
      // version counts as present, so its version is left as it is.
      if (FindCorrelatingLibIf(stDefaultDisplayNameToLoad, stsLibs, out bDontCare) == null)
      {
        if (stPlaceholderToLoad != null)
        {
          // The two branches differ only in the resolver guid passed to LoadPlaceholderLibrary.
          if (bVisuUserMgmt)
          {
            APEnvironment.LibraryLoader.LoadPlaceholderLibrary(stPlaceholderToLoad, stDefaultDisplayNameToLoad, nProjectHandle, gdApplication, Guid.Empty, true);
          }
          else
          {
            APEnvironment.LibraryLoader.LoadPlaceholderLibrary(stPlaceholderToLoad, stDefaultDisplayNameToLoad, nProjectHandle, gdApplication, LICENSE_PLACEHOLDER_RESOLVER, true);
          }
        }
      }
    }

    /// <summary>
    /// Works in the primary project when one is open, otherwise in the given project. The
    /// application guid is taken as the parent of objectGuid; if the stub is missing or has no
    /// parent, it stays Guid.Empty, which means project level.
    /// </summary>
    private static void TryToInsertLibrary(int nProjectHandle, string stLib, Guid objectGuid, bool bVisuUserMgmt)
    {
      bool bPrimaryProjectExists = false;
      int primaryProjectHandle = 0;
      if(APEnvironment.Engine.Projects.PrimaryProject != null)
      {
        primaryProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
        bPrimaryProjectExists = true;
      }

      Guid appGuid = Guid.Empty;
      // The stub is read from nProjectHandle even when the references below come from the primary
      // project.
      IMetaObjectStub mosSource = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
      if (mosSource != null)
      {
        if (mosSource.ParentObjectGuid != Guid.Empty)
        {
          appGuid = mosSource.ParentObjectGuid;
        }
      }

      // Only the references of appGuid are listed here. The Insert methods check again with both
      // project-level and application-level references.
      string[] libDisplayNames = APEnvironment.LibraryLoader.GetReferencedLibraries(bPrimaryProjectExists? primaryProjectHandle : nProjectHandle, appGuid, null, null);

      bool bVersionDifferent;
      // The out value is not used; only a match by name and company stops the insertion.
      if (FindCorrelatingLibIf(stLib, libDisplayNames, out bVersionDifferent) == null)
      {
        if (bVisuUserMgmt)
        {
          InsertVisuUserMgmtLibrary(bPrimaryProjectExists ? primaryProjectHandle : nProjectHandle, appGuid);
        }
        else
        {
          InsertLicenseLibrary(bPrimaryProjectExists ? primaryProjectHandle : nProjectHandle, appGuid);
        }
      }
    }

    /// <summary>
    /// True means no exception escaped. The boolean result of the inner insertion is not consulted.
    /// </summary>
    public static bool TryToInsertLicenseLibrary(int nProjectHandle, Guid objectGuid)
    {
      try
      {
        string stLib = DefaultLicenseLibrary;
        TryToInsertLibrary(nProjectHandle, stLib, objectGuid, false);
        return true;
      }
      catch
      {
        return false;
      }
    }
    /// <summary>
    /// Same pattern as the license variant, but searches for the plain name VisuUserMgmt and loads
    /// the user-management placeholder.
    /// </summary>
    public static bool TryToInsertVisuUserMgmtLibrary(int nProjectHandle, Guid objectGuid)
    {
      try
      {
        string stLib = VisuUserMgmtLibrary;
        TryToInsertLibrary(nProjectHandle, stLib, objectGuid, true);
        return true;
      }
      catch
      {
        return false;
      }
    }

    internal static bool IsVisualizationProfileWithWVClientSupport()
    {
      // The assert checks a precondition only in debug builds; the profile is read either way.
      Debug.Assert(APEnvironment.Engine.Projects.PrimaryProject != null, "APEnvironment.Engine.Projects.PrimaryProject != null");

      foreach (IVisualizationLibrary ivl in APEnvironment.VisualizationProfileMgr.ActiveProfile.Libraries)
      {
        if(ivl.Title.Equals("visuelems", StringComparison.OrdinalIgnoreCase) && ivl.Version < new Version(3, 5, 2, 0))
        {
          return true;
        }
      }
      return false;
    }
    #endregion

    #region Engine Handler
    /// <summary>
    /// The argument check throws for a null stub or a non-client type; the catch below reports that
    /// as a failure to switch to target mode.
    /// </summary>
    public static void VisualizationClientAdded(IMetaObjectStub mosNewClient)
    {
      try
      {
        IVisualizationClientObject vco;
        CheckVisualizationClientArgument(mosNewClient, out vco);
        Debug.Assert(vco != null);

        // An internal client gets the license library only when the profile's visuelems library is
        // older than the version checked in IsVisualizationProfileWithWVClientSupport.
        if (vco != null && !vco.RequiresDownloadedVisualization)
        {
          if (IsVisualizationProfileWithWVClientSupport())
          {
            TryToInsertLicenseLibrary(mosNewClient.ProjectHandle, mosNewClient.ParentObjectGuid);
          }
        }

        if (!vco.RequiresDownloadedVisualization)
        {
          // internal visualization client which has been added
          return;
        }

        // From here on the new client requires a downloaded visualization.
        Guid gdApplication = Utilities.GetApplicationGuid(mosNewClient);

        // The new client is ignored in this check, so it tests the application as it was before
        // the addition. If that state was internal, the added client forces target mode.
        if (VisualModeUtilities.IsVisualizationUsedInInternalMode(APEnvironment.ObjectMgr.GetMetaObjectStub(mosNewClient.ProjectHandle, gdApplication), new VisualizationModeIgnoreItems(mosNewClient)))
        {
          VisualModeHelper vmh = new VisualModeHelper(mosNewClient.ProjectHandle, gdApplication);
          vmh.SwitchToTargetMode();
          // The libraries are resolved after the switch so that every application re-evaluates its
          // mode.
          ResolveAllLibrariesGlobally(mosNewClient.ProjectHandle);
        }
        else if(vco is ITargetVisualizationObject && IsTargetvisuSupportOptional(mosNewClient))
        {
          //Device supports TargetVisu optionally, so this added target visu is ignored.   
          //We need a refresh for the library resolving since we add and will remove a TargetVisu without opening/closing of the application.
          ResolveAllLibrariesGlobally(mosNewClient.ProjectHandle);
        }
      }
      catch (Exception e)
      {
        APEnvironment.MessageService.Error(Strings.VisuModeHelper_SwitchToTargetModeFailed + e.Message, "VisualObject_VisuModeHelper_SwitchToTargetMode_Error");
      }
    }
    
    /// <summary>
    /// Looks up the device starting from the client's own guid; the removal handler passes the
    /// client's parent guid instead.
    /// </summary>
    private static bool IsTargetvisuSupportOptional(IMetaObjectStub mos)
    {
      Debug.Assert(mos != null, "mos != null");
      return IsTargetvisuSupportOptional(mos.ProjectHandle, mos.ObjectGuid);
    }

    /// <summary>
    /// For the visualization client indicated by the objectGuid this method returns the according device and checks the TargetSetting of the device whether TargetVisualization is supported optionally.
    /// </summary>
    /// <param name="projectHandle">Project handle</param>
    /// <param name="objectBelowApp">ObjectGuid of the visualization client.</param>
    /// <returns>True, if the device supports target visualization optionally.</returns>
    private static bool IsTargetvisuSupportOptional(int projectHandle, Guid objectBelowApp)
    {
      // The asserted non-null device is a debug-only check before the target settings of the
      // device are read.
      IMetaObjectStub mosDevice = Utilities.GetParentDeviceObjectStub(projectHandle, objectBelowApp);

      Debug.Assert(mosDevice != null, "mosDevice != null");
      VisualizationTargetsettings vts = new VisualizationTargetsettings(mosDevice);
      return vts.SupportsTargetVisualizationOptionally;
    }

    /// <summary>
    /// Compares the client's build exclusion and download requirement with the current mode and
    /// switches only when they disagree.
    /// </summary>
    public static void VisualizationClientModified(IMetaObjectStub mosClient)
    {
      try
      {
        IVisualizationClientObject vco;
        CheckVisualizationClientArgument(mosClient, out vco);

        // An excluded client is skipped by the mode checks in VisualModeUtilities, so excluding it
        // can make internal mode possible again.
        bool bVcoExcluded = Utilities.IsExcludedFromBuild(mosClient);
        Guid gdApplication = Utilities.GetApplicationGuid(mosClient);
        // The current mode is taken from the signatures of the visual objects, not from the
        // clients.
        bool bIntegratedMode = CurrentlyInIntegratedMode(mosClient.ProjectHandle, gdApplication);
        bool bSwitched = false;

        // Excluded client while in target mode: switch to integrated mode if the other clients,
        // with this one ignored, allow it.
        if (bVcoExcluded)
        {
          if (!bIntegratedMode)
          {
            if (VisualModeUtilities.IsVisualizationUsedInInternalMode(APEnvironment.ObjectMgr.GetMetaObjectStub(mosClient.ProjectHandle, gdApplication), new VisualizationModeIgnoreItems(mosClient)))
            {
              VisualModeHelper vmh = new VisualModeHelper(mosClient.ProjectHandle, gdApplication);
              vmh.SwitchToIntegratedMode();
              bSwitched = true;
            }
            else if (vco is ITargetVisualizationObject && IsTargetvisuSupportOptional(mosClient))
            {
              //Device supports TargetVisu optionally, so this modified target visu can become ignored.
              bSwitched = true;
            }
          }
        }
        else if (vco.RequiresDownloadedVisualization && bIntegratedMode)
        {
          // An included client that needs a download forces target mode with no further check.
          VisualModeHelper vmh = new VisualModeHelper(mosClient.ProjectHandle, gdApplication);
          vmh.SwitchToTargetMode();
          bSwitched = true;
        }
        else if (!vco.RequiresDownloadedVisualization && !bIntegratedMode)
        {
          // An included internal client while in target mode switches back only when no other
          // client still needs target mode.
          if (VisualModeUtilities.IsVisualizationUsedInInternalMode(APEnvironment.ObjectMgr.GetMetaObjectStub(mosClient.ProjectHandle, gdApplication), new VisualizationModeIgnoreItems(mosClient)))
          {
            VisualModeHelper vmh = new VisualModeHelper(mosClient.ProjectHandle, gdApplication);
            vmh.SwitchToIntegratedMode();
            bSwitched = true;
          }
        }

        // Libraries are resolved only when something changed, because the resolve walks every
        // object in the project.
        if (bSwitched)
        {
          ResolveAllLibrariesGlobally(mosClient.ProjectHandle);
        }
      }
      catch (Exception e)
      {
        APEnvironment.MessageService.Error(Strings.VisuModeHelper_UpdateFailed + e.Message,
                            "VisualObject_VisuModeHelper_Update_Error");
      }
    }

    /// <summary>
    /// An excluded manager forces integrated mode when the application is not already in it. An
    /// included manager whose clients do not allow internal mode forces target mode. An included
    /// manager never switches back to integrated mode here.
    /// </summary>
    public static void VisualizationManagerModified(IMetaObjectStub mosVM)
    {
      try
      {
        bool bVMExcluded = Utilities.IsExcludedFromBuild(mosVM);
        Guid gdApplication = Utilities.GetApplicationGuid(mosVM);
        bool bIntegratedMode = CurrentlyInIntegratedMode(mosVM.ProjectHandle, gdApplication);
        bool bSwitched = false;

        if (bVMExcluded)
        {
          if (!bIntegratedMode)
          {
            VisualModeHelper vmh = new VisualModeHelper(mosVM.ProjectHandle, gdApplication);
            vmh.SwitchToIntegratedMode();
            bSwitched = true;
          }
        }
        else if (!VisualModeUtilities.IsChildVisualizationUsedInInternalMode(mosVM.ProjectHandle, gdApplication, VisualizationModeIgnoreItems.Nothing) && bIntegratedMode)
        {
          VisualModeHelper vmh = new VisualModeHelper(mosVM.ProjectHandle, gdApplication);
          vmh.SwitchToTargetMode();
          bSwitched = true;
        }

        if (bSwitched)
        {
          ResolveAllLibrariesGlobally(mosVM.ProjectHandle);
        }
      }
      catch (Exception e)
      {
        APEnvironment.MessageService.Error(Strings.VisuModeHelper_UpdateFailed + e.Message,
                          "VisualObject_VisuModeHelper_Update_Error");
      }
    }

    /// <summary>
    /// Visits every object in the project, so the cost grows with the project size. Every
    /// application with a visual manager child re-evaluates its mode, not only the application that
    /// changed.
    /// </summary>
    private static void ResolveAllLibrariesGlobally(int nProjectHandle)
    {
      foreach (Guid g in APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle))
      {
        IMetaObjectStub mo = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, g);
        if (typeof(IApplicationObject).IsAssignableFrom(mo.ObjectType))
        {
          // Is an application
          bool bHasVisuTask = false;
          foreach (Guid gChild in mo.SubObjectGuids)
          {
            IMetaObjectStub moChild = APEnvironment.ObjectMgr.GetMetaObjectStub(mo.ProjectHandle, gChild);
            if (typeof(IVisualManagerObject).IsAssignableFrom(moChild.ObjectType))
            {
              bHasVisuTask = true;
              // One visual manager child is enough to trigger the re-evaluation.
              break;
            }
          }

          if (bHasVisuTask)
          {
            VisualModeHelper vmh = new VisualModeHelper(nProjectHandle, g);
            // bClientRemove is true only when this runs from within VisualizationClientRemoved.
            vmh.VisuModeMaySwitched(bClientRemove);
          }
        }
      }
    }
    #endregion

    #region Internal Behavior
    /// <summary>
    /// Validates the stub first, then reads the full object to get the client instance, which the
    /// callers need for RequiresDownloadedVisualization and for type tests.
    /// </summary>
    private static void CheckVisualizationClientArgument(IMetaObjectStub mos, out IVisualizationClientObject clientObject)
    {
      CheckVisualizationClientArgument(mos);

      IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid);

      clientObject = (IVisualizationClientObject)mo.Object;
    }

    /// <summary>
    /// Checks both in debug builds (asserts) and in release builds (exceptions): the stub must be
    /// non-null and its type must implement IVisualizationClientObject.
    /// </summary>
    private static void CheckVisualizationClientArgument(IMetaObjectStub mos)
    {
      Debug.Assert(mos != null);
      if (mos == null)
      {
        throw new ArgumentNullException("mos");
      }

      bool isIVisualizationClientObject = typeof(IVisualizationClientObject).IsAssignableFrom(mos.ObjectType);

      Debug.Assert(isIVisualizationClientObject);

      if (!isIVisualizationClientObject)
      {
        throw new ArgumentException("No IVisualizationClientObject", "mos");
      }
    }

    /// <summary>
    /// Starts from the parent stub of the removed object and lets Utilities.GetApplicationGuid find
    /// the application from there.
    /// </summary>
    private static Guid GetApplicationGuidFromRemovedObject(IMetaObject mo)
    {
      Debug.Assert(mo != null);
      return Utilities.GetApplicationGuid(APEnvironment.ObjectMgr.GetMetaObjectStub(mo.ProjectHandle, mo.ParentObjectGuid));
    }

    /// <summary>
    /// Returns false as soon as a visual object child of the application has a signature without
    /// the IntegratedVisuOnly attribute. Visuals with no precompile context or no signature are
    /// ignored, and an application with no visuals returns true. Example: two visuals, one with the
    /// attribute and one without, give false.
    /// </summary>
    private static bool CurrentlyInIntegratedMode(int iProjectHandle, Guid gdApplication)
    {
      IMetaObjectStub mosApplication = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, gdApplication);

      foreach (Guid g in mosApplication.SubObjectGuids)
      {
        IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, g);
        if (typeof(IVisualObject).IsAssignableFrom(mos.ObjectType))
        {
          //this is a visualization, check if it has ‘IntegratedVisuOnly’ attribute
          IPreCompileContext context = APEnvironment.LanguageModelMgr.GetPrecompileContext(gdApplication);
          if (context != null)
          {
            ISignature signature = context.GetSignature(mos.ObjectGuid);
            if (signature != null && !signature.HasAttribute("IntegratedVisuOnly"))
            {
              return false;
            }
          }
        }
      }
      return true;
    }

    #endregion

    /// <summary>
    /// Resolves the libraries at project level (Guid.Empty) only when the project contains at least
    /// one visual object.
    /// </summary>
    internal static void ProjectBecameLibrary(int projectHandle)
    {
      if (ContainsVisualizations(projectHandle))
      {
        //Has visualizations, refresh the implicit groups
        APEnvironment.LibraryLoader.ResolveAllLibraries(projectHandle, Guid.Empty);

      }
    }

    /// <summary>
    /// Stops at the first object whose type implements IVisualObject.
    /// </summary>
    private static bool ContainsVisualizations(int projectHandle)
    {
      foreach (Guid guid in APEnvironment.ObjectMgr.GetAllObjects(projectHandle))
      {
        IMetaObjectStub mObjStub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, guid);
        if (typeof(IVisualObject).IsAssignableFrom(mObjStub.ObjectType))
        {
          return true;
        }
      }

      return false;
    }
  }
}
