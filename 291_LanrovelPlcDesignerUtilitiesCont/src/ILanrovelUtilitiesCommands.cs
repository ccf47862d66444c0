using System;

namespace Lanrovel.PlcDesigner.Utilities.Contracts
{
  /// <summary>
  /// Commands run against the engineering tool for a device given by guid.
  /// </summary>
  public interface ILanrovelUtilitiesCommands
  {
    /// <summary>
    /// provides a interface to create a elrevia boot project (offline)
    /// </summary>
    /// <param name="targetDirectoryPath">target directory</param>
    /// <param name="deviceGuid">device guid</param>
    void CreateOfflineBootProject(
      string targetDirectoryPath,
      Guid deviceGuid);
  }
}
