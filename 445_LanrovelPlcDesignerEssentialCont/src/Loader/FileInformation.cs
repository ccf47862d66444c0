/*
 * Describes one file in a project/controller comparison: a device object Guid fixed at
 * construction, a file name, how it changed, the project and controller configuration entries, and
 * texts for a compare dialog.
 */
using System;

namespace Lanrovel.PlcDesigner.Essential.Contracts.Loader
{
  public class FileInformation
  {
    public enum FileChangedType
    {
      None,
      NewFile,
      ChangedFile,
      NewControllerFile,
      NoChange
    }

    public Guid DeviceObjectGuid { get; }
    public string FileName { get; set; }
    /// <summary>
    /// Public field rather than a property; when never assigned it holds None, the enum's first
    /// member.
    /// </summary>
    public FileChangedType ChangedType;
    public ConfigurationFileEntry ConfigFileEntryControllerOnlyWhenChangedFile { get; set; }
    public ConfigurationFileEntry ConfigFileEntryProject { get; set; }
    public string DisplayNameForCompareDialog { get; set; }
    public string TypeNameForCompareDialog { get; set; }

    public FileInformation(Guid deviceObjectGuid, string fileName)
    {
      DeviceObjectGuid = deviceObjectGuid;
      this.FileName = fileName;
    }
  }
}
