using Lanrovel.PlcDesigner.LESAdapter.Contracts.DevDescCustomItems;
using System;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.DevDescCustomItems
{
  /// <summary>
  /// Defaults are an empty type, Version 0.0 and an empty pattern array, so readers need no null
  /// checks.
  /// </summary>
  internal class DevDescCustomItemLxdFile : IDevDescCustomItemLxdFile
  {
    /// <summary>
    /// Can this custom configuration be edited in offline mode
    /// </summary>
    public bool LxdFileDisableOfflineEdit { get; set; }

    public string LxdFileEncodedType { get; set; } = "";

    public Version LxdFileVersion { get; set; } = new Version();

    public IDevDescCustomItemLxdFileObjectValuePattern[] LxdFileObjectValuePattern { get; set; } = Array.Empty<IDevDescCustomItemLxdFileObjectValuePattern>();
  }

  /// <summary>
  /// Maps a placeholder name pattern to a DeviceConfiguration Index and SubIndex.
  /// </summary>
  internal class DevDescCustomItemLxdFileObjectValuePattern : IDevDescCustomItemLxdFileObjectValuePattern
  {
    /// <summary>
    /// Define the Index of a DeviceConfiguration object
    /// </summary>
    public int Index { get; set; }

    /// <summary>
    /// Define the SubIndex of a DeviceConfiguration object
    /// </summary>
    public int SubIndex { get; set; }

    /// <summary>
    /// Define the search pattern for the DevicePlaceHolder object.<br/>
    /// Search for a pattern that matches the name equal to PlaceholderName.<br/>
    /// If multiple patterns are applicable, the last will be used.
    /// </summary>
    /// <remarks>
    /// Example patterns:<br/>
    /// "8201" => Represents a axis of type 940
    /// "9201" => Represents a axis of type 941
    /// "PTN DRES 60.OBJ001" => Represents RFG of type 940
    /// "PTN DRES 60.OBJ002" => Represents RFG of type 941
    /// </remarks>
    public string? Pattern { get; set; }
  }
}
