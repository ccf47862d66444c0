/*
 * Keeps one shared instance that tracks whether the device scan command is running. Once all
 * system instances exist, OnAllSystemInstancesAvailable hooks the command manager's executing and
 * executed events. The handlers then hold InScanDevices true for the span of that one command and
 * clear the local list of global variables at its start and at its end, as registration itself
 * also does.
 */
using System;

namespace PELTELOR.ElreVia.Safety.LogicalIO
{
  using PELTELOR.ElreVia.Core;
  using PELTELOR.ElreVia.Core.Components;
  using PELTELOR.ElreVia.SafetyEditor;

  /// <summary>
  /// Summary description for SafetyLogicalIoHelper.
  /// </summary>
  [TypeGuid("{F37AF542-8A55-472A-9810-ADDCFE234B16}")]
  [SystemInterface("PELTELOR.ElreVia.Safety.LogicalIO.SafetyLogicalIoHelper")]
  public class SafetyLogicalIoHelper : ISystemInstanceRequiresInitialization
  {
    /// <summary>
    /// The first constructor call sets this field, whether it comes from the system or from the
    /// Singleton getter, and any second construction throws.
    /// </summary>
    private static SafetyLogicalIoHelper _singleton;
    private bool bInScanDevices = false;
    /// <summary>
    /// This guid is compared with each executing and executed command's guid, and commands with any
    /// other guid leave the flag and the list unchanged.
    /// </summary>
    private readonly Guid CMDGUID_DEVICESCANNER =
      new Guid(0x73b2ca6f, 0x8b4e, 0x45cb, 0x95, 0x33, 0xea, 0xa1, 0x8, 0xaa, 0xf7, 0xf7);

    /// <summary>
    /// Constructor, only one instance allowed
    /// </summary>
    public SafetyLogicalIoHelper()
    {
      if (_singleton != null)
      {
        throw new InvalidOperationException(
          "SafetyLogicalIoHelper must be used via its Singleton-property!");
      }

      _singleton = this;
    }

    /// <summary>
    /// The single instance
    /// </summary>
    public static SafetyLogicalIoHelper Singleton
    {
      get
      {
        if (_singleton == null)
        {
          _singleton = new SafetyLogicalIoHelper();
        }

        SafetyLogicalIoHelper ret = _singleton;
        return (ret);
      }
    }

    /// <summary>
    /// Registers for command execution events
    /// </summary>
    public void OnAllSystemInstancesAvailable()
    {
      ICommandManager3 commandManager3 = 
        APEnvironment.Engine.CommandManager as ICommandManager3;
      // Without ICommandManager3 no handlers are attached, so InScanDevices stays false and the
      // list is not reset here.
      if (commandManager3 == null)
      {
        return;
      }

      commandManager3.CommandExecuting += 
        new EventHandler<CommandExecutingEventArgs>(SafetyEditorHelper_CommandExecuting);
      commandManager3.CommandExecuted +=
        new EventHandler<CommandExecutedEventArgs>(SafetyEditorHelper_CommandExecuted);

      SafetyMappingAuxObject.ResetLocalListOfGlobalVars();
    }

    /// <summary>
    /// Tells whether the device scan command is running
    /// </summary>
    public bool InScanDevices
    {
      get
      {
        return bInScanDevices;
      }
    }

    private void SafetyEditorHelper_CommandExecuting(
      object sender, CommandExecutingEventArgs e)
    {
      if (e.CommandGuid == CMDGUID_DEVICESCANNER)
      {
        // The flag is raised before the reset here and lowered only after the reset in the
        // executed handler, so it reads true during both resets.
        bInScanDevices = true;
        SafetyMappingAuxObject.ResetLocalListOfGlobalVars();
      }
    }

    private void SafetyEditorHelper_CommandExecuted(
      object sender, CommandExecutedEventArgs e)
    {
      if (e.CommandGuid == CMDGUID_DEVICESCANNER)
      {
        SafetyMappingAuxObject.ResetLocalListOfGlobalVars();
        bInScanDevices = false;
      }
    }
  }
}
