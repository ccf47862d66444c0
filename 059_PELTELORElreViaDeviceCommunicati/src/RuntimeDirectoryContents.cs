using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
  /// <summary>
  /// Class storing the hierachical information of one directory
  /// </summary>
  internal class RuntimeDirectoryContents
  {
    /// <summary>
    /// Starts non-null and empty, so a directory with no known entries needs no null checks.
    /// </summary>
    private string _stOwnPath = string.Empty;
    private List<string> _stFiles = new List<string>();
    /// <summary>
    /// The setters replace the whole list; callers holding the old list no longer see changes made
    /// later.
    /// </summary>
    private List<string> _stDires = new List<string>();

    /// <summary>
    /// The path of this directory containing this information
    /// </summary>
    public string OwnPath
    {
      get
      {
        return _stOwnPath;
      }
      set
      {
        _stOwnPath = value;
      }
    }
    /// <summary>
    /// All known names of files in this directory
    /// </summary>
    public List<string> Files
    {
      get
      {
        return _stFiles;
      }
      set
      {
        _stFiles = value;
      }
    }
    /// <summary>
    /// All know names of child directories
    /// </summary>
    public List<string> Directories
    {
      get
      {
        return _stDires;
      }
      set
      {
        _stDires = value;
      }
    }
  }
}
