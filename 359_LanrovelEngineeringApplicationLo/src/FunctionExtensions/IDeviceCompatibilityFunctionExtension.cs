namespace Lanrovel.Engineering.ApplicationLogic.Contracts.FunctionExtensions
{
    using System.Collections.Generic;

    using global::Engineering.ComponentModel.FunctionStrategies;
    using DorsaVo;
    using Lanrovel.Engineering.Parameter.Contracts.Model;

    /// <summary>
    /// Function strategy that gives the device-type compatibility rules and download checks used by
    /// the application logic.
    /// </summary>
    public interface IDeviceCompatibilityFunctionExtension : IFunctionStrategy
    {
        /// <summary>
        /// Checks if the used device description is compatible with the device.
        /// </summary>
        /// <param name="encodedType1">encoded device description that is used</param>
        /// <param name="encodedType2">encoded device type that is identified (actual)</param>
        /// <returns>true if compatible</returns>
        bool AreDevicesCompatible(string encodedType1, string encodedType2);

        /// <summary>
        /// Determines checking criterias for the Device Application Download (z.B. Type check of old 8400 devices)
        /// </summary>
        /// <param name="lxdLanrovelSoftwareIdentification">LanrovelSoftware information of lxd</param>
        /// <param name="connectionChannelId">Connection Channel Id</param>
        /// <param name="ldaEncodedType">Encoded Type of lda</param>
        /// <param name="ldaPatterns">Pattern of the device stored in lda</param>
        /// <param name="reIdentificationNeeded">D/L is allowed even when the type of the online device type has changed</param>
        /// <param name="specificMessage">Message to display</param>
        /// <returns>True: D/L allowed; False: D/L not allowed</returns>
        bool DeviceApplicationDownloadSupported(LXDLanrovelSoftwareIdentification lxdLanrovelSoftwareIdentification, string connectionChannelId, string ldaEncodedType, IDictionary<ParameterId, string> ldaPatterns, out bool reIdentificationNeeded, out string specificMessage);
    }
}
