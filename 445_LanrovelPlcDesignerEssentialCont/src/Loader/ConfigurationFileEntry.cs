/*
 * Settable record of one configuration file entry, the value type of the dictionary that
 * ReadContentOfConfigurationFile fills.
 */
using System;

namespace Lanrovel.PlcDesigner.Essential.Contracts.Loader
{
  public class ConfigurationFileEntry
  {
    public ushort Index { get; set; }
    public uint Checksum { get; set; }
    public string Name { get; set; }
    public DateTime Date { get; set; }
  }
}
