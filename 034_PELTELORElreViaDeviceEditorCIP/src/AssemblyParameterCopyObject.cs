using System;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
  /// <summary>
  /// Represents the copying of data that needs to be serializable into the clipboard. It is necessary to copy the the easip to the clipboard.
  /// </summary>
  [Serializable]
  public class AssemblyParameterCopyObject
  {
    /// <summary>
    /// Plain fields only, so the object can go through BinaryFormatter. The link path is kept as
    /// symbolic text.
    /// </summary>
    private string _Name;
    private int _assemblyBitSize;
    private CipDataType _dataType;
    private string _helpString;
    private string _path;
    private UInt16 _descriptor;

    /// <summary>
    /// Initializes a new instance of the <see cref="AssemblyParameterCopyObject"/> class.
    /// </summary>
    /// <param name="parameter">The parameter.</param>
    public AssemblyParameterCopyObject(AssemblyParameter parameter)
    {
      _Name = parameter.ParameterName;
      _assemblyBitSize = parameter.AssemblyBitSize;
      _dataType = parameter.Datatype;
      _helpString = parameter.HelpString;
      // A missing link path is stored as an empty string, not null.
      _path = (parameter.LinkPath != null) ? parameter.LinkPath.ToString() : String.Empty;
      _descriptor = parameter.Descriptor;
    }

    /// <summary>
    /// Converts this instance to a parameter.
    /// </summary>
    /// <returns></returns>
    public AssemblyParameter ToAssemblyParameter()
    {
      AssemblyParameter newParam = new AssemblyParameter(_Name, _dataType, _assemblyBitSize);
      newParam.HelpString = _helpString;
      if (!String.IsNullOrEmpty(_path))
      {
        // The path is rebuilt as a packed EPath from the copied symbolic text.
        newParam.LinkPath = new EPath(EPath.EPathType.PACKED);
        newParam.LinkPath.ParseSymbolicEPath(_path);
      }
      newParam.Descriptor = _descriptor;
      return newParam;
    }
  }
}
