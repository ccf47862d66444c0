/*
 * One project/controller difference, carrying the same handler, config file name and target
 * directory as FilesDownloadInformation plus detail information.
 */
using System;

namespace Lanrovel.PlcDesigner.Essential.Contracts.Loader
{
  public interface IProjectControllerDifference
  {
    IFilesHandler FileHandler { get; set; }
    String ConfigFileName { get; set; }
    string TargetDirectory { get; set; }
    IProjectControllerDifferenceInformation ProjectControllerDifferenceInformation { get; set; }
  }
}
