/*
 * Immutable holder that pairs a parameter set with the LXD encoded type and LXD version strings
 * given to its constructor. Values are stored exactly as passed, with no checks.
 */
using Lanrovel.Engineering.DeviceApplication.Contracts.Model;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.LdaGeneration
{
  internal sealed class ParameterSetCreationResult
  {
    public ParameterSetCreationResult(
      IParameterset parameterSet,
      string lxdEncodedType,
      string lxdVersion)
    {
      this.ParameterSet = parameterSet;
      this.LxdEncodedType = lxdEncodedType;
      this.LxdVersion = lxdVersion;
    }

    public IParameterset ParameterSet { get; }

    public string LxdEncodedType { get; }

    public string LxdVersion { get; }
  }
}
