using System.IO;

namespace Lanrovel.PlcDesigner.Utilities.Contracts
{
  /// <summary>
  /// The temporary directory can change with the calling context, so read it again instead of
  /// caching it.
  /// </summary>
  public interface ILanrovelUtilitiesFiles
  {
    /// <summary>
    /// provides the information of current temporary folder
    /// </summary>
    DirectoryInfo GetTemporaryDirectory { get; }

    /// <summary>
    /// delete all files with specified extensions in plc project folder
    /// </summary>
    /// <param name="extensions">passed extensions</param>
    void DeleteAllFilesInProjectWithExtensions(string[] extensions);
  }
}
