namespace Lanrovel.Setup.Plugin.EasyStarter
{
  [System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
  [System.Diagnostics.DebuggerNonUserCode]
  internal class LogMessages
  {
    private static System.Resources.ResourceManager resourceMan;
    private static System.Globalization.CultureInfo resourceCulture;

    internal LogMessages()
    {
    }

    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    internal static System.Resources.ResourceManager ResourceManager
    {
      get
      {
        if (resourceMan == null)
        {
          resourceMan = new System.Resources.ResourceManager("Lanrovel.Setup.Plugin.EasyStarter.LogMessages", typeof(LogMessages).Assembly);
        }

        return resourceMan;
      }
    }

    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    internal static System.Globalization.CultureInfo Culture
    {
      get { return resourceCulture; }
      set { resourceCulture = value; }
    }

    internal static string CanSaverNoRestore1 => ResourceManager.GetString("CanSaverNoRestore1", resourceCulture);

    internal static string CanSaverNoRestore2 => ResourceManager.GetString("CanSaverNoRestore2", resourceCulture);

    internal static string CanSaverRemoveTempFolder => ResourceManager.GetString("CanSaverRemoveTempFolder", resourceCulture);

    internal static string CanSaverRestoreFile => ResourceManager.GetString("CanSaverRestoreFile", resourceCulture);

    internal static string CanSaverRestoreFileExists => ResourceManager.GetString("CanSaverRestoreFileExists", resourceCulture);

    internal static string CanSaverSaveFile => ResourceManager.GetString("CanSaverSaveFile", resourceCulture);

    internal static string CanSaverSaveFileSkipped => ResourceManager.GetString("CanSaverSaveFileSkipped", resourceCulture);

    internal static string CanSaverSaveFileStart => ResourceManager.GetString("CanSaverSaveFileStart", resourceCulture);

    internal static string CopySimulationFiles => ResourceManager.GetString("CopySimulationFiles", resourceCulture);

    internal static string FailedToStartPackagemanager => ResourceManager.GetString("FailedToStartPackagemanager", resourceCulture);

    internal static string PackageUpdateSuppressedByCustomConfig => ResourceManager.GetString("PackageUpdateSuppressedByCustomConfig", resourceCulture);

    internal static string RemoveOldAdsEthercatDriver => ResourceManager.GetString("RemoveOldAdsEthercatDriver", resourceCulture);

    internal static string RemoveOldCanDriver => ResourceManager.GetString("RemoveOldCanDriver", resourceCulture);

    internal static string RemoveOldDiagnosticsDriver => ResourceManager.GetString("RemoveOldDiagnosticsDriver", resourceCulture);

    internal static string RemoveOldEthercatDriver => ResourceManager.GetString("RemoveOldEthercatDriver", resourceCulture);

    internal static string RemoveTempFolder => ResourceManager.GetString("RemoveTempFolder", resourceCulture);

    internal static string SilentModePackageManager => ResourceManager.GetString("SilentModePackageManager", resourceCulture);

    internal static string StartingPackageManager => ResourceManager.GetString("StartingPackageManager", resourceCulture);

    internal static string TCIConfigFileWritten => ResourceManager.GetString("TCIConfigFileWritten", resourceCulture);

    internal static string Title => ResourceManager.GetString("Title", resourceCulture);
  }
}
