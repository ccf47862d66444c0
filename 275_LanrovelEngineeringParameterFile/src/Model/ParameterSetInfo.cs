/*
 * Mutable carrier that IParameterSetWriter.WriteParameterFile takes as its only argument: identity
 * strings, the output file, parameter values, axes type and device. Each string property and
 * ParameterValues has a Ref twin, as the manager's overload taking deviceRef and
 * parameterValuesRef also pairs its inputs.
 */
using System.Collections.Generic;
using System.IO;
using Lanrovel.Model.Device;
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Engineering.ParameterFileManager.Contracts.Model
{
  public class ParameterSetInfo
  {
    public string PdbId { get; set; }

    public string PdbIdRef { get; set; }

    public string ProductName { get; set; }

    public string ProductNameRef { get; set; }

    public string DeviceDisplayName { get; set; }

    public string DeviceDisplayNameRef { get; set; }

    public string DescriptionName { get; set; }

    public string DescriptionNameRef { get; set; }

    public FileInfo FileInformation { get; set; }

    public IEnumerable<IParameterValue> ParameterValues { get; set; }

    public IEnumerable<IParameterValue> ParameterValuesRef { get; set; }

    public AxesDeviceType DeviceType { get; set; }

    public IDevice Device { get; set; }

  }
}
