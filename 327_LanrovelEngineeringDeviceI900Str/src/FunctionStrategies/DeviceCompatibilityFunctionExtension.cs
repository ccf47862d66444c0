using System;
using Lanrovel.Engineering.ApplicationLogic.Contracts.FunctionExtensions;
using DorsaVo;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;
using System.Collections.Generic;

namespace Lanrovel.Engineering.DeviceI900.Strategies.FunctionStrategies
{
    /// <summary>
    /// Implementation of <see cref="IDeviceCompatibilityFunctionExtension"/>.
    /// </summary>
    internal class DeviceCompatibilityFunctionExtension : IDeviceCompatibilityFunctionExtension
    {
        #region IFunctionStrategy members

        /// <summary>
        /// Gets or sets the function strategy context.
        /// This is typically the instance given by the function extension (function property extension).
        /// </summary>
        public object Context { get; set; }

        #endregion IFunctionStrategy members

        #region IDeviceCompatibilityFunctionExtension Members

        /// <summary>
        /// Determines if two devices are compatible.
        /// </summary>
        /// <param name="encodedType1">The encoded device type 1.</param>
        /// <param name="encodedType2">The encoded device type 2.</param>
        /// <returns>True if the devices are compatible, false otherwise.</returns>
        public bool AreDevicesCompatible(string encodedType1, string encodedType2)
        {
            // The prefix compared is everything up to and including the second '#', so "A#B#C" and "A#B#D"
            // match while "A#B" matches nothing. With one or no '#', IndexOf returns -1 and the
            // result is false.
            int nextHashIndex = encodedType1.IndexOf("#", encodedType1.IndexOf("#", StringComparison.Ordinal) + 1, StringComparison.Ordinal);
            // CompareOrdinal compares at most nextHashIndex + 1 chars; a shorter encodedType2 that
            // equals the prefix up to its end still differs by length, so it must carry the same
            // prefix.
            return nextHashIndex > 0 && string.CompareOrdinal(encodedType1, 0, encodedType2, 0, nextHashIndex + 1) == 0;
        }

        /// <summary>
        /// Determines whether the login data is compatible for project download of the LDA including LDPs.
        /// </summary>
        /// <param name="lxdLanrovelSoftwareIdentification">The LXD Lanrovel software identification as receiving from the connected device.</param>
        /// <param name="connectionChannelId">The connection channel id.</param>
        /// <param name="ldaEncodedType">The encoded type stored inside the LDA.</param>
        /// <param name="ldaPatterns">LDP parameter patterns of the LDPs which belongs to the current LDA.</param>
        /// <param name="reIdentificationNeeded">true if the re-identification is necessary, false if not</param>
        /// <param name="specificMessage">The specific message if an information or warning is necessary.</param>
        /// <returns>True if the login data is identical, otherwise false.
        /// Supports LDA update in regards of setting specific force update flag (<paramref name="reIdentificationNeeded"/>).</returns>
        public bool DeviceApplicationDownloadSupported(LXDLanrovelSoftwareIdentification lxdLanrovelSoftwareIdentification, string connectionChannelId, string ldaEncodedType, IDictionary<ParameterId, string> ldaPatterns, out bool reIdentificationNeeded, out string specificMessage)
        {
            // Out parameters are set first so every return path leaves them defined; this strategy
            // never requests re-identification and never supplies a message.
            reIdentificationNeeded = false;
            specificMessage = null;
            // A missing identification, encoded type or LDA type means download is refused rather
            // than throwing from AreDevicesCompatible.
            if (lxdLanrovelSoftwareIdentification?.EncodedType == null || ldaEncodedType == null)
            {
                return false;
            }

            return AreDevicesCompatible(lxdLanrovelSoftwareIdentification.EncodedType, ldaEncodedType);
        }

        #endregion IDeviceCompatibilityFunctionExtension Members
    }
}
