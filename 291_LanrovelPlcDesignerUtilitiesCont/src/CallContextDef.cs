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
    }
  }
}
