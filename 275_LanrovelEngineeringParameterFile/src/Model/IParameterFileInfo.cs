/*
 * Describes a parameter file as ReadParameterFile returns it and EvaluateParameterFile takes it:
 * the file, its format, PDB and device identity, axes type and value count.
 */
using System.IO;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.ParameterFileManager.Contracts.Model
{
  public interface IParameterFileInfo
  {
    FileInfo File { get; }

    ParameterSetFileFormat ParameterSetFileFormat { get; }

    string PdbId { get; }

    string EncodedType { get; }

    IDeviceDescription DeviceDescription { get; }

    string Name { get; }

    string PdbName { get; }

    AxesDeviceType AxesDeviceType { get; }

    int ParameterValueCount { get; }

    bool? LoadLanrovelDefaultSetting { get; }

    bool? SaveUserSetting { get; }

  }
}
