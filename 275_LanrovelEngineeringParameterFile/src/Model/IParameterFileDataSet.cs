/*
 * The result type of IParameterFileManager.EvaluateParameterFile: the file info, a device, and a
 * read-only list of parameter sets.
 */
using System.Collections.ObjectModel;
using Lanrovel.Engineering.ParameterFileManager.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.ParameterFileManager.Contracts.Model
{
  public interface IParameterFileDataSet
  {
    IParameterFileInfo ParameterFileInfo { get; }

    IDevice Device { get; }

    ReadOnlyCollection<IParameterSetValues> ParameterSets { get; }
  }
}
