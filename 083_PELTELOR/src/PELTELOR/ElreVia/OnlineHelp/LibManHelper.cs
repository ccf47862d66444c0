/*
 * Links online-help queries to the library manager. A query like keyword&Library=name, version
 * (location)&Object=guid is recognized and split into its parts. The library manager in the
 * primary project that references that library is then opened, and the object is selected in it.
 * FindLibMan tries three candidates in turn: the active application's library manager, then the
 * top-level ones. It accepts the first whose library list holds the library project's path.
 * DetermineMetaObjectStubForEditorToOpen separately picks which object an identifier should open.
 * The class holds no state and reads everything through the environment's object manager.
 */
namespace PELTELOR.ElreVia.OnlineHelp
{
  using System;
  using System.Collections.Generic;
  using System.Diagnostics;
  using PELTELOR.ElreVia.Core;
  using PELTELOR.ElreVia.Core.LanguageModel;
  using PELTELOR.ElreVia.Core.Objects;
  using PELTELOR.ElreVia.LibManEditor;
  using PELTELOR.ElreVia.LibManObject;

  internal static class LibManHelper
  {
    #region Redrawing

    /// <summary>
    /// Determines the object to open in an editor: the object of the signature or, for properties, the source object of the variable.
    /// </summary>
    /// <param name="sign">signature of the identifier</param>
    /// <returns>an object implementing the IMetaObjectStub interface</returns>
    internal static IMetaObjectStub DetermineMetaObjectStubForEditorToOpen(ISignature sign, IIdentifierInfo identinfo, IProject proj)
    {
      // Lookups default to the primary project, and a non-null proj redirects them to that
      // project's handle.
      int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
      if (proj != null)
      {
        nProjectHandle = proj.Handle;
      }

      IMetaObjectStub metaObjectStub = null;

      // A non-property identifier, or one with no variable, opens the signature's object. Property
      // variables, and identifiers whose signature object is absent, fall back to the object
      // declaring the variable. If neither exists the result is null.
      if ((identinfo.Variable == null || !identinfo.Variable.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY)) && APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, sign.ObjectGuid))
      {
        metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, sign.ObjectGuid);
      }
      else if (identinfo.Variable != null && APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, identinfo.Variable.SourcePosition.ObjectGuid))
      {
        metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, identinfo.Variable.SourcePosition.ObjectGuid);
      }

      return metaObjectStub;
    }

    /// <summary>
    /// Returns a library manager GUID of the primary project that references proj, or Guid.Empty.
    /// proj only supplies the path to match. bRecursiv is handed to GetAllLibraries, so false
    /// checks directly listed libraries only.
    /// </summary>
    internal static Guid FindLibMan(IProject proj, bool bRecursiv)
    {
      int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
      Guid guidApp = APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication;

      // First choice is the library manager below the active application.
      Guid guidLibMan = GetApplicationLibMan(nProjectHandle, guidApp);
      if (guidLibMan != Guid.Empty && ContainsLibrary(nProjectHandle, guidLibMan, proj, bRecursiv))
      {
        return guidLibMan;
      }

      guidLibMan = GetPoolLibMan(nProjectHandle);
      if (guidLibMan != Guid.Empty && ContainsLibrary(nProjectHandle, guidLibMan, proj, bRecursiv))
      {
        return guidLibMan;
      }

      // As a last resort, every top-level library manager is tried in object-manager order.
      foreach (Guid guid in GetProjectLibMans(nProjectHandle))
      {
        if (ContainsLibrary(nProjectHandle, guid, proj, bRecursiv))
        {
          return guid;
        }
      }

      return Guid.Empty;
    }

    private static bool ContainsLibrary(int nProjectHandle, Guid guidLibMan, IProject proj, bool bRecursiv)
    {
      IMetaObject obj = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guidLibMan);

      if (obj != null)
      {
        ILibManObject libMgr = obj.Object as ILibManObject;
        if (libMgr != null)
        {
          foreach (ILibManItem item in libMgr.GetAllLibraries(bRecursiv))
          {
            // Matching is exact string equality of the reference's relative path with the project
            // path. Entries without a file reference are skipped.
            if (item.FileReference != null && item.FileReference.RelativePath == proj.Path)
            {
              return true;
            }
          }
        }
      }

      return false;
    }

    private static Guid GetApplicationLibMan(int nProjectHandle, Guid guidApp)
    {
      // An active application GUID that names no existing object yields no application-level
      // candidate.
      if (!APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, guidApp))
      {
        return Guid.Empty;
      }

      IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidApp);
      foreach (Guid subGuid in stub.SubObjectGuids)
      {
        IMetaObjectStub subStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, subGuid);
        // Only direct children are examined, and the first whose type implements ILibManObject
        // wins.
        if (typeof(ILibManObject).IsAssignableFrom(subStub.ObjectType))
        {
          return subGuid;
        }
      }

      return Guid.Empty;
    }

    private static Guid GetPoolLibMan(int nProjectHandle)
    {
      IMetaObjectStub stub;
      foreach (Guid guid in APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle))
      {
        stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guid);
        // An empty parent GUID marks an object at the project root. The first such library manager
        // is returned.
        if (typeof(ILibManObject).IsAssignableFrom(stub.ObjectType) && stub.ParentObjectGuid == Guid.Empty)
        {
          return guid;
        }
      }

      return Guid.Empty;
    }

    private static Guid[] GetProjectLibMans(int nProjectHandle)
    {
      List<Guid> list = new List<Guid>();

      IMetaObjectStub stub;
      foreach (Guid guid in APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle))
      {
        stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guid);
        if (typeof(ILibManObject).IsAssignableFrom(stub.ObjectType) && stub.ParentObjectGuid == Guid.Empty)
        {
          list.Add(guid);
        }
      }

      return list.ToArray();
    }

    #endregion Redrawing

    #region LibMan opening

    internal static bool IsLibrarySearch(string stSearch)
    {
      return !string.IsNullOrWhiteSpace(stSearch) && stSearch.Contains("&Library=") && stSearch.Contains("&Object=");
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "<Pending>")]
    internal static void SplitLibrarySearchKeywords(string stSearch, Dictionary<string, string> dictAvailableHelpLibraries,
    ref string stVersion, ref string stLibName, ref string stLibLocation, ref Guid gObject)
    {
      string[] stParams = stSearch.Split('&');

      // Starting at 1 skips segment 0, the keyword before the first '&'.
      for (int x = 1; x < stParams.Length; x++)
      {
        string valuePair = stParams[x];

        if (valuePair.StartsWith("Library="))
        {
          const int indexOfFirstValue = 8; //8 = length of "Library=", the first value starts immediately after "="
          string[] values = valuePair.Substring(indexOfFirstValue).Split(new char[] { ',', '(', ')' }, StringSplitOptions.RemoveEmptyEntries);

          if (values.Length >= 3)
          {
            stLibName = values[0].Trim();
            //the dictionary contains a mapping for the name used in the ElreVia Help System and the name in the ElreVia IDE, which might be different
            if (dictAvailableHelpLibraries.ContainsKey(stLibName))
            {
              stLibName = dictAvailableHelpLibraries[stLibName];
            }

            // The version from the query replaces the one passed in.
            stVersion = values[1].Trim();
            stLibLocation = values[2].Trim();
          }
        }

        if (valuePair.StartsWith("Object="))
        {
          try
          {
            // A segment that is not a valid GUID leaves gObject as it was, because the exception
            // is swallowed.
            gObject = new Guid(valuePair.Substring(7)); //7 = length of "Object="
          }
          catch
          { }
        }
        else
        {
          // Every other segment, Library= included, resets gObject. So a GUID survives only when
          // the Object= segment comes last, as in keyword&Library=...&Object=....
          gObject = Guid.Empty;
        }
      }
    }

    /// <summary>
    /// Tries to open the help query in LibMan.
    /// </summary>
    /// <param name="stSearch">the original search message from the HTML help</param>
    /// <param name="stVersion">the provided version of the help query</param>
    /// <param name="dictLibs">uses the help dictionary to get the actual Library name as written in documentation</param>
    /// <returns>True if the provided parameters where valid and no exception occured. False otherwise.</returns>
    internal static bool TryOpenSearchInLibMan(string stSearch, string stVersion, Dictionary<string, string> dictLibs)
    {
      bool isLibMan = false;
      if (IsLibrarySearch(stSearch))
      {
        string stLibName = string.Empty;
        string stLibLocation = string.Empty;
        Guid gObject = Guid.Empty;

        // stVersion is a local copy here, so the parsed version reaches OpenInLibMan but not the
        // caller.
        LibManHelper.SplitLibrarySearchKeywords(stSearch, dictLibs, ref stVersion, ref stLibName, ref stLibLocation, ref gObject);

        // Without a GUID there is nothing to select, so no editor is opened.
        if (gObject != Guid.Empty && LibManHelper.OpenInLibMan(stLibName, stLibLocation, stSearch, stVersion, gObject))
        {
          isLibMan = true;
        }
      }
      return isLibMan;
    }

    /// <param name="stName">Name of the library and version</param>
    /// <param name="stLocation">Location of the library</param>
    /// <param name="stKeyword">Keyword used to select the object in the library manager</param>
    /// <param name="stVersion">Version of the library</param>
    /// <param name="gObject">The Guid of the object to be displayed</param>
    internal static bool OpenInLibMan(string stName, string stLocation, string stKeyword, string stVersion, Guid gObject)
    {
      bool isLibMan = false;
      // All four values are required, and any empty one yields false before the environment is
      // touched.
      if (!string.IsNullOrEmpty(stName) && !string.IsNullOrEmpty(stVersion) && !string.IsNullOrEmpty(stLocation) && gObject != Guid.Empty)
      {
        try
        {
          isLibMan = TryDisplayInLibMan(stName, stLocation, stKeyword, stVersion, gObject);
        }
        catch (Exception exc)
        {
          // Exceptions from lookup or editor opening are only written to debug output and give
          // false.
          Debug.WriteLine(@"Exception occurred when trying to open library in LibMan: '" + exc.Message + @"'");
        }
      }
      return isLibMan;
    }

    private static bool TryDisplayInLibMan(string stLibName, string stLibLocation, string stKeyword, string stLibVersion, Guid gObject)
    {
      bool libManDisplayed = false;

      string stName = stLibName.ToLower() + ", " + stLibVersion.ToLower() + " (" + stLibLocation.ToLower() + ")";

      //find the library project among the loaded projects
      int nHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
      IProject proj = null;
      foreach (IProject p in APEnvironment.Engine.Projects.Projects)
      {
        if (string.Compare(p.Id, stName, StringComparison.OrdinalIgnoreCase) == 0)
        {
          proj = p; break;
        }
      }

      //library project not loaded or it is the primary project
      if (proj == null || proj.Handle == nHandle)
      {
        return libManDisplayed;
      }

      // gObject identifies the object inside the library project, so its stub comes from there.
      // Its handle and GUID drive the selection later.
      IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(proj.Handle, gObject);

      Guid guidLibMan = Guid.Empty;
      // If the object also exists in the primary project, a library manager listing the library
      // directly is preferred. Otherwise, or when none matches, nested references are searched
      // too.
      if (APEnvironment.ObjectMgr.ExistsObject(nHandle, gObject))
      {
        // LibMan may belong to same project as library
        guidLibMan = FindLibMan(proj, false);
      }
      if (guidLibMan == Guid.Empty)
      {
        guidLibMan = FindLibMan(proj, true);
      }
      if (guidLibMan != Guid.Empty)
      {
        IMetaObjectStub libManStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nHandle, guidLibMan);
        if (libManStub != null)
        {
          // Success is reported once the library manager stub exists, even if the editor supports
          // neither selection interface.
          libManDisplayed = true;

          ILibManEditor editor = APEnvironment.Engine.Frame.OpenEditorView(libManStub, Guid.Empty, null) as ILibManEditor;
          // ILibManEditor3 also receives the keyword, which is the full search string.
          // ILibManEditor2 selects by project handle and object GUID only.
          if (editor is ILibManEditor3 && !string.IsNullOrEmpty(stKeyword))
          {
            ((ILibManEditor3)editor).SelectObject(stub.ProjectHandle, stub.ObjectGuid, stKeyword);
          }
          else
          {
            if (editor is ILibManEditor2)
            {
              ((ILibManEditor2)editor).SelectObject(stub.ProjectHandle, stub.ObjectGuid);
            }
          }
        }
      }

      return libManDisplayed;
    }

    #endregion LibMan opening
  }
}
