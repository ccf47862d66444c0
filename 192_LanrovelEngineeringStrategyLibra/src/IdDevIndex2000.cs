/*
 * Decides whether the connected device matches a device description by reading two strings from
 * index 0x2000 over the current Connection and checking them against the LXD data resolved for
 * that description. IsCompatible reads subindex 5 as the type key and subindex 4 as the version,
 * normalizes the version with PrepareOnlineVersionString, then asks IdMethodLibrary to check both
 * and then the object value patterns. ReadSoftwareVersion repeats the subindex 4 read and
 * normalization but parses the text into a Version. Connection and both injected services must be
 * set before either method is called.
 */
#region UsingDirectives

using Lanrovel.Engineering;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.Device.Contracts.Services.Identification;
using IIdentification = Lanrovel.Engineering.Device.Contracts.Strategies.IIdentification;
using Lanrovel.Engineering.DeviceStrategies.Strategies;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;
using System;

#endregion UsingDirectives

namespace Lanrovel.Engineering.StrategyLibrary
{
    /// <summary>
    /// Checks if the currently online device is compatible with a given device description.
    /// </summary>
    [StrategyComponent]
    public class IdDevIndex2000 : IIdentification
    {
        /// <summary>
        /// Gets or sets the <see cref="IOnlineIdentification"/> instance.
        /// </summary>
        [Dependency]
        public IOnlineIdentification OnlineIdentification { get; set; }

        /// <summary>
        /// Gets or sets the lxd manager.
        /// </summary>
        [Dependency]
        public ILxdDescriptionManager LxdDescriptionManager { get; set; }

        #region Implementation of IConnectionStrategy

        /// <inheritdoc />
        public IConnection Connection { get; set; }

        #endregion Implementation of IConnectionStrategy

        #region Implementation of IIdentification

        /// <inheritdoc />
        public bool IsCompatible(IDeviceDescription deviceDescription)
        {
            // Without a tracing instance the check is not logged, but the device is still checked.
            ITracing tracing = SystemManager.GetTracing(this);
            // Every return below pairs this entry with a LeaveMethod call carrying the returned
            // bool, so any added return should do the same.
            tracing?.EnterMethod(deviceDescription);

            // The device description must be valid.
            if (deviceDescription == null)
            {
                tracing?.LeaveMethod(false);
                return false;
            }

            // Subindex 5 is read before subindex 4, and a read error on it ends the check as
            // incompatible without reading the version.
            IResult<ParameterId, string> result = OnlineIdentification.ReadString(Connection, new IndexId(0x2000, 5));
            if (result.HasError)
            {
                tracing?.Debug("Reading 0x2000/5 failed.");
                tracing?.LeaveMethod(false);
                return false;
            }
            tracing?.Debug("Object 0x2000/5 read with value: {0}", result.ResultObject);
            var fwTypeKey = result.ResultObject;

            IResult<ParameterId, string> resultVersion = OnlineIdentification.ReadString(Connection, new IndexId(0x2000, 4));
            if (resultVersion.HasError)
            {
                tracing?.Debug("Reading 0x2000/4 failed.");
                tracing?.LeaveMethod(false);
                return false;
            }
            tracing?.Debug("Object 0x2000/4 read with value: {0}", resultVersion.ResultObject);
            // The version is normalized before comparison, so a leading V or trailing words do not
            // affect the match; ReadSoftwareVersion applies the same step.
            var onlineFwFirmwareVersion = PrepareOnlineVersionString(resultVersion.ResultObject);
            tracing?.Debug("Prepared online version string: {0}", onlineFwFirmwareVersion);

            var deviceDescriptionLxd = this.LxdDescriptionManager.GetLxd(deviceDescription);
            // The type key is passed as read, while the version is passed normalized.
            if (!IdMethodLibrary.CheckFwTypeKeyAndVersion(fwTypeKey, onlineFwFirmwareVersion, deviceDescriptionLxd))
            {
                tracing?.Debug("Checking firmware type key and version result failed.");
                tracing?.LeaveMethod(false);
                return false;
            }

            // Pattern checks run only after the type key and version match, and they use the same
            // Connection and OnlineIdentification.
            if (!IdMethodLibrary.CheckObjectValuePatterns(Connection, OnlineIdentification, deviceDescriptionLxd.Device.Identity.LanrovelSoftwareIdentification))
            {
                tracing?.Debug("Object value patterns do not match.");
                tracing?.LeaveMethod(false);
                return false;
            }

            tracing?.LeaveMethod(true);
            return true;
        }

        /// <inheritdoc />
        public IResult<IConnection, Version> ReadSoftwareVersion()
        {
            IResult<ParameterId, string> fwFirmwareVersionResult = OnlineIdentification.ReadString(Connection, new IndexId(0x2000, 4));
            if (fwFirmwareVersionResult.HasError)
            {
                // On a failed read the result carries the connection, no version and the read's
                // own error object.
                return new Result<IConnection, Version>(Connection, null, fwFirmwareVersionResult.ErrorObject);
            }

            Version onlineFwFirmwareVersion = IdMethodLibrary.ParseOnlineVersionString(PrepareOnlineVersionString(fwFirmwareVersionResult.ResultObject));
            return new Result<IConnection, Version>(Connection, onlineFwFirmwareVersion, null);
        }

        /// <summary>
        /// Example: " v 1.2.3 build7 " is trimmed to "v 1.2.3 build7", loses the V prefix (matched
        /// case-insensitively) to give "1.2.3 build7", and the first space-separated token "1.2.3"
        /// is returned.
        /// </summary>
        private string PrepareOnlineVersionString(string rawValue)
        {
            string returnValue = rawValue.Trim();
            if (returnValue.StartsWith("V", StringComparison.OrdinalIgnoreCase))
            {
                returnValue = returnValue.Substring(1).Trim();
            }
            // Only the space character splits tokens, so text after a tab stays attached; input of
            // just "V" leaves an empty string.
            return returnValue.Split(new char[] { ' ' })[0].Trim();
        }

        #endregion Implementation of IIdentification
    }
}
