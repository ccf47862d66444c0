/*
 * Plugin entry object that hooks into project and compiler events to upgrade NWL implementation
 * objects. When a project's workspace object loads, the compiler version in use is recorded per
 * project handle. A later compiler version change checks that recorded version for the primary
 * project and, if Common accepts both versions, repairs all of its NWL objects; a project import
 * can trigger the same repair. All state is static, and closing the primary project resets it,
 * which also re-enables the single conversion attempt allowed between resets.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.HelpSystem;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Messages.Filtering;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectLocalization;
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.MessageService;
using PELTELOR.ElreVia.OptionStorage;
using Strings = _3S.ElreVia.NWLObject.Strings;

// Interface to the NWL plugin. An instance of the NWL interface class represents the system instance of the NWL plugin
// and is the first plugin object to be instantiated by the runtime system after the plugin DLL has been loaded into the
// ElreVia-Programming system. This object serves as an entry point for the ElreVia-Programming system to this plugin.

namespace PELTELOR.ElreVia.NWLObject
{
  //---------------------------------------------------------------------------------------

  [SystemInterface("PELTELOR.ElreVia.NWLObject.NWLSystemInterface")]
  [TypeGuid("{84C03ABF-FBE9-479A-9A45-AE41E3722BBD}")]
  internal class NWLSystemInterface : ISystemInstanceRequiresInitialization
  {
    /// <summary>
    /// CompilerVersionChangeover is set to true only when a compiler version change starts a
    /// conversion; ResetState clears all four flags.
    /// </summary>
    internal static bool CompilerVersionChangeover { get; set; }
    internal static bool AutoCorrectAttemptIsAlreadyPerformed { get; set; }
    internal static bool CriticalWarning { get; set; }
    internal static bool AlreadySeen { get; set; }

    //===================================================================================

    #region Auto Formatierung

    private static LDictionary<int, Version> _sProjectHandleToStorageVersion = new LDictionary<int, Version>();

    /// <summary>
    /// Identifies the workspace object; only the load event for this object records a project's
    /// compiler version.
    /// </summary>
    private static readonly Guid GUID_WORKSPACEOBJECT = new Guid("{6470A90F-B7CB-43ac-9AE5-94B2338B4573}");

    internal static readonly IMessageCategory s_formatCheckMessageCategory =
                                              new NWLFormatCheckMessageCategory();

    /// <summary>
    /// Holds the per-object and overall results of a conversion run; cleared at the start of each
    /// run.
    /// </summary>
    internal static readonly IMessageCategory s_autoformatCorrectionResultsMessageCategory =
                                              new NWLAutoFormatCorrectionResultsMessageCategory();

    /// <summary>
    /// Maps a project handle to the compiler version captured when that project loaded; a missing
    /// entry means no version was captured.
    /// </summary>
    internal static LDictionary<int, Version> ProjectVersions => _sProjectHandleToStorageVersion;

    #endregion

    //===================================================================================

    #region ISystemInstanceRequiresInitialization-Members

    public void OnAllSystemInstancesAvailable()
    {
      APEnvironment.ObjectMgr.ObjectLoaded += OnObjectLoaded;
      APEnvironment.CompilerVersionMgr.CompilerVersionChanged += OnCompilerVersionChanged;

      // The project-imported handler is attached only when the project collection also implements
      // IProjects2.
      if (APEnvironment.Engine.Projects is IProjects2 projects2)
      {
        projects2.ProjectImported += OnProjectImported;
      }

      APEnvironment.Engine.Projects.PrimaryProjectSwitched += OnPrimaryProjectSwitched;
    }

    #endregion

    private static void OnObjectLoaded(object sender, ObjectEventArgs e)
    {
      // Only the first qualifying load per project is recorded; later loads leave the stored
      // version untouched.
      if (!_sProjectHandleToStorageVersion.ContainsKey(e.ProjectHandle) &&
          e.ObjectGuid == GUID_WORKSPACEOBJECT)
      {
        var project = APEnvironment.Engine.Projects.GetProjectByHandle(e.ProjectHandle);

        // Compiled libraries are skipped, so they get no stored version and a compiler change
        // never converts them.
        if (project != null && !project.HasAttribute(ProjectAttributes.CompiledLibrary))
        {
          var vmgr = APEnvironment.CompilerVersionMgr;

          if (vmgr != null)
          {
            // Any failure while asking for the version is swallowed, which leaves the project
            // without an entry.
            try
            {
              var v = vmgr.CompilerVersionToUse(e.ProjectHandle);

              if (v != null)
              {
                _sProjectHandleToStorageVersion[e.ProjectHandle] = v;
              }
            }
            catch
            {
              ;
            }
          }
        }
      }
    }

    private static void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
    {
      // hack: when primary project is closed, oldProject is the closed project and newProject ist null
      if (oldProject != null && newProject == null)
      {
        // Closing the primary project arrives as a switch to null; switching between two open
        // projects keeps all state.
        ResetState();
      }
    }

    //-------------------------------------------------------------------------

    public static void ResetState()
    {
      // After this, the next project starts without recorded versions, pending format check
      // messages or flags, and it may be converted again.
      _sProjectHandleToStorageVersion.Clear();

      APEnvironment.MessageStorage.ClearMessages(s_formatCheckMessageCategory);

      CompilerVersionChangeover = false;
      AutoCorrectAttemptIsAlreadyPerformed = false;
      CriticalWarning = false;
      AlreadySeen = false;
    }

    #region Translate Format (upgrade)

    private static void OnCompilerVersionChanged(object sender, CompilerVersionChangedEventArgs args)
    {
      Version v = null;
      var primary = APEnvironment.Engine.Projects.PrimaryProject;

      if (primary != null)
      {
        // Conversion requires a version recorded at load time; without one, a compiler change does
        // nothing.
        if (_sProjectHandleToStorageVersion.TryGetValue(primary.Handle, out v))
        {
          if (v != null && Common.InVersionsRangeA(v) && Common.CompilerVersionInVersionsRangeB())
          {
            //   Important !! finish loading to get access to objects' content !!
            APEnvironment.ObjectMgr.FinishLoadProject(APEnvironment.Engine.Projects.PrimaryProject.Handle);

            CompilerVersionChangeover = true;
            // bImport is false here, so the repair does not add transition assignments.
            PerformAutoconvert(primary, false);
          }
        }
      }
    }

    internal static void PerformAutoconvert(IProject primaryProject, bool bImport)
    {
      Debug.Assert(primaryProject != null);

      // The flag is set before any work, so only one conversion runs between resets, even if this
      // run fails or later events ask again.
      if (!AutoCorrectAttemptIsAlreadyPerformed)
      {
        AutoCorrectAttemptIsAlreadyPerformed = true;

        // Every object guid reported for the project is checked; guids without a meta stub are
        // skipped.
        var guidsOfCompiledObjects = APEnvironment.ObjectMgr.GetAllObjects(primaryProject.Handle);

        APEnvironment.MessageStorage.ClearMessages(s_autoformatCorrectionResultsMessageCategory);

        var fullSucceed = true;
        foreach (var guid in guidsOfCompiledObjects)
        {
          var stub = APEnvironment.ObjectMgr.GetMetaObjectStub(primaryProject.Handle, guid);

          if (stub == null)
          {
            continue;
          }

          var name = stub.Name;
          var officialTypes = stub.EmbeddedObjectTypes;

          if (officialTypes != null)
          {
            // Each embedded object type assignable to INWLImplementationObject triggers one
            // RepairFormat call and one result message for the object.
            for (var embeddedObjIndex = officialTypes.Length - 1; embeddedObjIndex >= 0; embeddedObjIndex--)
            {
              if (typeof(INWLImplementationObject).IsAssignableFrom(officialTypes[embeddedObjIndex]))
              {
                NWLAutoFormatCorrectionResultsCheckMessage mess;

                if (RepairFormat(primaryProject.Handle, guid, bImport))
                {
                  mess = new NWLAutoFormatCorrectionResultsCheckMessage(primaryProject.Handle, guid,
                       string.Format(Strings.NWLObjectAutoConvertedSuccesfully, name), Severity.Information);
                }
                else
                {
                  mess = new NWLAutoFormatCorrectionResultsCheckMessage(primaryProject.Handle, guid,
                         string.Format(Strings.NWLObjectAutoConversionFailed, name), Severity.Error);
                  // A single failed object is enough to make the overall result a failure.
                  fullSucceed = false;
                }

                APEnvironment.MessageStorage.AddMessage(s_autoformatCorrectionResultsMessageCategory, mess);
              }
            }
          }
        }

        NWLAutoFormatCorrectionResultsCheckMessage overallMess;

        if (fullSucceed)
        {
          overallMess = new NWLAutoFormatCorrectionResultsCheckMessage(primaryProject.Handle, Guid.Empty,
                        Strings.NWLAutoConversionOK, Severity.Information);
          // Only a fully successful run clears the format check messages; after a failure they
          // stay.
          APEnvironment.MessageStorage.ClearMessages(s_formatCheckMessageCategory);
        }
        else
        {
          // The failure summary still uses Information severity; the individual failures carry
          // Error severity.
          overallMess = new NWLAutoFormatCorrectionResultsCheckMessage(primaryProject.Handle, Guid.Empty,
                        Strings.NWLAutoConversionNotOK, Severity.Information);
        }

        APEnvironment.MessageStorage.AddMessage(s_autoformatCorrectionResultsMessageCategory, overallMess);
      }
    }

    /// <summary>
    /// Repairs one object in place and hands it back to the object manager. Returns true only when
    /// the object can be fetched for modification, its last embedded object is an
    /// INWLImplementationObject2, and the repair and save run without an exception, which is
    /// otherwise swallowed.
    /// </summary>
    internal static bool RepairFormat(int nProjectHandle, Guid objectGuid, bool bImport)
    {
      try
      {
        var metaObj = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, objectGuid);

        if (metaObj != null && APEnvironment.ObjectMgr.IsObjectToModify(metaObj))
        {
          if (metaObj.Object.EmbeddedObjects.Length > 0)
          {
            var impl = metaObj.Object.EmbeddedObjects[metaObj.Object.EmbeddedObjects.Length - 1];

            if (impl is INWLImplementationObject2 nwl)
            {
              var displayMode = NWLDisplayMode.FBD;

              // The default view mode selects the display mode: "Ld" gives LD, "Il" gives IL, and
              // any other value, including null, gives FBD.
              if (((INWLImplementationObject)nwl).DefaultViewMode == "Ld")
              {
                displayMode = NWLDisplayMode.LD;
              }
              else if (((INWLImplementationObject)nwl).DefaultViewMode == "Il")
              {
                displayMode = NWLDisplayMode.IL;
              }

              var repairerParams = RepairerParams.ClearTopLevelAssignmentModifier;

              if (bImport)
              {
                repairerParams |= RepairerParams.AddTransitionAssignment;
              }

              var repairer = new NWLFormatRepairer(repairerParams, nProjectHandle, objectGuid, displayMode, ((IEmbeddedObject)nwl).OwnerObject);
              nwl.Accept(repairer);

              APEnvironment.ObjectMgr.SetObject(metaObj, true, null);

              return true;
            }
          }
        }
      }
      catch
      {
        ;
      }

      return false;
    }

    private static void OnProjectImported(IProject project)
    {
      if (project != null)
      {
        Version v = null;

        // When the OEM customization defines AllowConvertNonPrimary, its value decides whether the
        // imported project itself is converted; otherwise the primary project is the one
        // converted. In both cases a project that already has a recorded version is not converted.
        if (APEnvironment.Engine.OEMCustomization.HasValue("NWL", "AllowConvertNonPrimary"))
        {
          if (APEnvironment.Engine.OEMCustomization.GetBoolValue("NWL", "AllowConvertNonPrimary") && !_sProjectHandleToStorageVersion.TryGetValue(project.Handle, out v))
          {
            PerformAutoconvert(project, true);
          }
        }
        else
        {
          var primary = APEnvironment.Engine.Projects.PrimaryProject;

          if (primary != null)
          {
            if (!_sProjectHandleToStorageVersion.TryGetValue(primary.Handle, out v))
            {
              PerformAutoconvert(primary, true);
            }
          }
        }
      }
    }

    #endregion
  }
}
