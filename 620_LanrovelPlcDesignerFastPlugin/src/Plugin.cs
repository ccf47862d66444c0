using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using Lanrovel.PlcDesigner.Fast.Plugin.EasyExportImport;
using Lanrovel.PlcDesigner.Fast.Plugin.LanrovelErrorList;

namespace Lanrovel.PlcDesigner.Fast.Plugin
{
  /// <summary>
  /// The system interface under which the host hands out the FAST plug-in; its jobs (error lists,
  /// FAST connector editors, the user-interface design export) are reached through the host.
  /// </summary>
  public interface ILanrovelFast
  {
  }

  /// <summary>
  /// The FAST plug-in as the host creates it.
  /// </summary>
  [TypeGuid("{5E0B7C43-9A2D-4F61-8C1E-3B7D2A9F4E06}"), SystemInterface("Lanrovel.PlcDesigner.Fast.Plugin.ILanrovelFast")]
  internal class Plugin : ILanrovelFast, ISystemInstanceRequiresInitialization
  {
    /// <summary>
    /// Once all plug-ins are there, the error lists follow the project's objects (their GVL
    /// constants are added, renamed and removed with them) and the user-interface design export is
    /// offered through the LES adapter's export functions.
    /// </summary>
    public void OnAllSystemInstancesAvailable()
    {
      APEnvironment.ObjectMgr.ObjectAdded += LanrovelErrorListHelper.ObjectAdded;
      APEnvironment.ObjectMgr.ObjectRemoved += LanrovelErrorListHelper.ObjectRemoved;
      APEnvironment.ObjectMgr.ObjectModified += (sender, e) => LanrovelErrorListHelper.ObjectModified(e);
      APEnvironment.LanrovelLesAdapter?.RegisterEasyExportImportFunction(new EasyExportImportService());
    }
  }
}
