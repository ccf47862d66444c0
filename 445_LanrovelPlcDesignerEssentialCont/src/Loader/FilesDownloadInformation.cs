/*
 * Groups a file handler, configuration file name, target directory and the files to download.
 */
using System.Collections.Generic;

namespace Lanrovel.PlcDesigner.Essential.Contracts.Loader
{
  public class FilesDownloadInformation
  {
    public IFilesHandler FileHandler { get; set; }
    public string ConfigFileName { get; set; }
    public string TargetDirectory { get; set; }
    /// <summary>
    /// Starts as an empty list, so callers can add entries without a null check.
    /// </summary>
    public List<FileInformation> FileNamesForDownload = new List<FileInformation>();
  }
}
