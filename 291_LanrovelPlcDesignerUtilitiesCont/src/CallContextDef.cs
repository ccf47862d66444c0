namespace Lanrovel.PlcDesigner.Utilities.Contracts
{
  public class CallContextDef
  {
    public CallContextDef()
    {
    }

    /// <summary>
    /// Values are fixed integers, so reordering or renumbering members changes what stored or
    /// passed numbers mean.
    /// </summary>
    public enum CallContexts
    {
      OnAfterApplicationLogin = 0,
      OnAfterCompile = 1,
      OnAfterGenerateCode = 2,
      OnBeforeApplicationDownload = 3,
      OnDuringApplicationDownload = 4,
      OnAfterApplicationDownload = 5,
      OnCreateOfflineBootProject = 6,
      CreateBootProject = 7,
      // The names the Essential plug-in (618) uses.
      ESBuild = OnAfterCompile,
      Login = OnAfterApplicationLogin,
      // The name the i5xx device family plug-in (617) uses for a project build.
      Projectbuild = OnAfterCompile,
      AfterApplicationDownloads = OnAfterApplicationDownload,
      OfflineBootApplication = OnCreateOfflineBootProject,
      // The parameter plug-in's (627) name for the compile.
      Compile = OnAfterCompile,
      Offline = 1200,
      AfterApplicationDownloadsOnLogin = 1201,
    }
  }
}
