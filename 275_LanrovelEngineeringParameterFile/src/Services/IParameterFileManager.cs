/*
 * Service contract for parameter files. It resolves a device's PdbId and axes type, lists writers
 * by ParameterSetFileFormat, and writes values through a chosen writer. Reading takes two steps.
 * ReadParameterFile yields an IParameterFileInfo from a file, or from a stream with a stated
 * format. EvaluateParameterFile then pairs that info with a device into an IParameterFileDataSet.
 */
using System.Collections.Generic;
using System.IO;
using Lanrovel.Engineering.ParameterFileManager.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.ParameterFileManager.Contracts.Services
{
  [Service]
  public interface IParameterFileManager
  {
    string GetPdbId(IDevice device);

    AxesDeviceType GetAxesDeviceType(IDevice device);

    IEnumerable<IParameterSetWriter> ParameterSetWriters { get; }

    IParameterSetWriter GetParameterSetWriter(ParameterSetFileFormat format);

    /// <summary>
    /// Each further overload adds, in turn, an axis, a ParameterSetWriteMode, and a reference
    /// device with reference values.
    /// </summary>
    void WriteParameterFile(IParameterSetWriter writer, FileInfo outputFile, IDevice device, IEnumerable<IParameterValue> parameterValues);
    void WriteParameterFile(IParameterSetWriter writer, FileInfo outputFile, IDevice device, int axis, IEnumerable<IParameterValue> parameterValues);
    void WriteParameterFile(IParameterSetWriter writer, FileInfo outputFile, IDevice device, int axis, ParameterSetWriteMode writeMode, IEnumerable<IParameterValue> parameterValues);
    void WriteParameterFile(IParameterSetWriter writer, FileInfo outputFile, IDevice device, IDevice deviceRef, int axis,
      ParameterSetWriteMode writeMode, IEnumerable<IParameterValue> parameterValues, IEnumerable<IParameterValue> parameterValuesRef);
    /// <summary>
    /// Unlike the other writes, this one hands back a StreamWriter instead of returning void.
    /// </summary>
    StreamWriter WriteServiceParameterFile(FileInfo file, IDevice device, IEnumerable<IParameterValue> parameterValues);

    IParameterFileInfo ReadParameterFile(FileInfo file);
    IParameterFileInfo ReadParameterFile(Stream stream, ParameterSetFileFormat fileFormat);
    IParameterFileDataSet EvaluateParameterFile(IParameterFileInfo parameterFileInfo, IDevice device, bool downloadParametersOnly);
    IParameterFileDataSet EvaluateParameterFile(IParameterFileInfo parameterFileInfo, IDevice device, bool downloadParametersOnly, int axis);
    void WriteDataToClipBoard(IEnumerable<IParameterValue> parameterValue);
  }
}
