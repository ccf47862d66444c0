/*
 * Carries a built parameter set together with the LXD encoded type and version read while building
 * it, so CreateFiles can pass both values to the project export list.
 */
namespace Lanrovel.PlcDesigner.DeviceFamilyi5xx.Plugin.LdaGenerator
{
    using Lanrovel.Engineering.DeviceApplication.Contracts.Model;

    internal sealed class ParameterSetCreationResult
    {
        public ParameterSetCreationResult(IParameterset parameterSet, string lxdEncodedType, string lxdVersion)
        {
            ParameterSet = parameterSet;
            LxdEncodedType = lxdEncodedType;
            LxdVersion = lxdVersion;
        }

        public IParameterset ParameterSet { get; }

        public string LxdEncodedType { get; }

        public string LxdVersion { get; }
    }
}
