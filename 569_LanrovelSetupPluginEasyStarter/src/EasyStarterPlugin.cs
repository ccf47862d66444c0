using System;

using Lanrovel.Setup.Frame.Contracts;
using Lanrovel.Setup.Plugin.Common;
using Lanrovel.Setup.Plugin.EasyStarter.Can;

namespace Lanrovel.Setup.Plugin.EasyStarter
{
  public class EasyStarterPlugin : IPlugin
  {
    private readonly CanSaver canSaver;
    private readonly FileCopy fileHelper;
    private readonly ProcessHelper procHelper;

    public EasyStarterPlugin()
    {
      procHelper = new ProcessHelper(this);
      fileHelper = new FileCopy(this);
      canSaver = new CanSaver(this);
    }

    #region " IPlugin implementation "

    /// <summary>
    /// Get the name of this plug-in.
    /// </summary>
    public string Name => LogMessages.Title;

    /// <summary>
    /// Get the priority of this plug-in.
    /// </summary>
    public int Priority => 10;

    /// <summary>
    /// Step 1: invoked after plug-in instantiation.
    /// </summary>
    public void OnStep1PreInitialize(ISetupConfig config)
    {
    }

    /// <summary>
    /// Step 2: Invoked after the setup has fully initialized.
    /// </summary>
    public void OnStep2Initialized(ISetupConfig config)
    {
    }

    /// <summary>
    /// Step 3: Invoked after end-user accepted or declined the end-user license agreement.
    /// </summary>
    public void OnStep3LicenseChange(ISetupConfig config)
    {
    }

    /// <summary>
    /// Step 4: Invoked after completion of installation planning.
    /// </summary>
    public void OnStep4PlanningComplete(ISetupConfig config)
    {
      if (config.BootstrapperAction != LaunchActionType.RemovePackages)
      {
        canSaver.CheckSaveCanSettings(config);
      }

      ActionUninstallOldMsis(config);
    }

    /// <summary>
    /// Step 5: Invoked after the user onfirms the installation (WhatIf == false) but before committing any changes.
    /// </summary>
    public void OnStep5StartInstall(ISetupConfig config)
    {
    }

    /// <summary>
    /// Step 6: Invoked after the installation operations are complete.
    /// </summary>
    public void OnStep6InstallationDone(ISetupConfig config, bool success)
    {
      DeleteLanrovelTempFolder(config);

      if (!success)
        return;

      canSaver.CheckRestoreCanSettings(config);
    }

    /// <summary>
    /// Step 7: Invoked when hidden uninstalled packages are removed.
    /// </summary>
    public void OnStep7HiddenRemoval(ISetupConfig config)
    {
      canSaver.CheckRestoreCanSettings(config);
    }

    #endregion

    #region " Private "

    private void ActionUninstallOldMsis(ISetupConfig config)
    {
      config.LogMsg(this, LogMessages.RemoveOldCanDriver, LogLevelType.Verbose);
      CallMsiUninstall(Guid.Parse("{609555e0-3346-4b88-80b7-827f1697e4a6}"), config); // Lanrovel Can Driver

      config.LogMsg(this, LogMessages.RemoveOldAdsEthercatDriver, LogLevelType.Verbose);
      CallMsiUninstall(Guid.Parse("{fa0f03fb-07a1-48ef-9ec2-7e7a55c9f7db}"), config); // Lanrovel AdsEthercat Driver

      config.LogMsg(this, LogMessages.RemoveOldDiagnosticsDriver, LogLevelType.Verbose);
      CallMsiUninstall(Guid.Parse("{f1256857-4762-4719-8085-b2ee12bad88d}"), config); // Diagnostic Driver InterfaceCom

      config.LogMsg(this, LogMessages.RemoveOldEthercatDriver, LogLevelType.Verbose);
      CallMsiUninstall(Guid.Parse("{e56e57bf-6adc-4d3d-8b8c-aa6de549e321}"), config); // Lanrovel Ethercat Driver
    }

    private void CallMsiUninstall(Guid id, ISetupConfig config)
    {
      procHelper.Run("msiexec.exe", $"/X{{{id}}} /q", config, true);
    }

    private void DeleteLanrovelTempFolder(ISetupConfig config)
    {
      try
      {
        var folder = fileHelper.TempLanrovelFolder;
        config.LogMsg(this, LogMessages.RemoveTempFolder, LogLevelType.Info, folder);
        System.IO.Directory.Delete(folder, true);
      }
      catch (Exception ex)
      {
        config.LogMsg(this, ex.GetFullErrorMessage(), LogLevelType.Info);
      }
    }

    #endregion
  }
}
