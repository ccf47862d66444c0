/*
 * Identifies a connected device by checking that its online name in code 3 matches the LXD
 * software identification and that its firmware version in code 4 is not older than the described
 * one. Both members read over the Connection property, which has to be set before either is
 * called. The two services are filled in by the Unity container through property injection.
 */
using Microsoft.Practices.Unity;
using Lanrovel.Engineering.DeviceStrategies.Strategies;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services.Identification;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using DorsaVo;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;
using CommunicationModel = Lanrovel.Engineering.Communication.Contracts.Model;
using DorsaVo;
using IIdentification = Lanrovel.Engineering.Device.Contracts.Strategies.IIdentification;

namespace Lanrovel.Engineering.StrategyLibrary
{
    /// <summary>
    /// This Strategy is checking the devicename and the firmware version of the device.  
    /// </summary>
    [StrategyComponent()]
    public class IdDevNameC3SWVersionC4 : IIdentification, IConnectionStrategy
    {
        [Dependency]
        public IOnlineIdentification OnlineIdentification { get; set; }

        [Dependency]
        public ILxdDescriptionManager LxdDescriptionManager { get; set; }

        public CommunicationModel.IConnection Connection { get; set; }


        /// <summary>
        /// Returns true only when code 3 exactly matches EncodedType and the parsed code 4 version
        /// is not older than TypedVersion. Any read error, empty value or mismatch gives false, and
        /// the version is read only after the name has matched.
        /// </summary>
        public bool IsCompatible(IDeviceDescription deviceDescription)
        {
            if (null == deviceDescription)
            {
                return false;
            }

            // Get online value from device.
            IResult<ParameterId, string> onlineDevName = this.OnlineIdentification.ReadString(this.Connection, new CodeId(3));

            if (onlineDevName.HasError || string.IsNullOrEmpty(onlineDevName.ResultObject))
            {
                return false;
            }

            // Compare online and offline name incl. option code.
            // Get the device key from lxd.
            LXDLanrovelSoftwareIdentification lanrovelSoftwareIdentifikation 
                = this.LxdDescriptionManager.GetLxd(deviceDescription).Device.Identity.LanrovelSoftwareIdentification;

            // Plain ordinal string comparison, so any difference in case, spacing or padding makes
            // the device incompatible.
            if (onlineDevName.ResultObject != lanrovelSoftwareIdentifikation.EncodedType)
            {
                return false;
            }

            // Get the firmware version.
            IResult<ParameterId, string> onlineFwVers = this.OnlineIdentification.ReadString(this.Connection, new CodeId(4));
            if (onlineFwVers.HasError || string.IsNullOrEmpty(onlineFwVers.ResultObject))
            {
                return false;
            }

            // A firmware version equal to or newer than the described one passes. For example, 2.1
            // online against 2.0 in the LXD is compatible, while 1.9 is not.
            if (IdMethodLibrary.ParseOnlineVersionString(onlineFwVers.ResultObject) < lanrovelSoftwareIdentifikation.TypedVersion)
            {
                return false;
            }

            return true;
        }

        public IResult<CommunicationModel.IConnection, System.Version> ReadSoftwareVersion()
        {
            // Reads the same code 4 string as IsCompatible. A failed read or empty text returns a
            // null version with an error message.
            IResult<ParameterId, string> onlineFwVers = this.OnlineIdentification.ReadString(this.Connection, new CodeId(4));

            if (onlineFwVers.HasError || string.IsNullOrEmpty(onlineFwVers.ResultObject))
            {
                return new Result<CommunicationModel.IConnection, System.Version>(this.Connection, null, $"Could not read C4!");
            }

            var version = IdMethodLibrary.ParseOnlineVersionString(onlineFwVers.ResultObject);
            // A string that cannot be parsed is reported as an error as well, so a successful
            // result always carries a version.
            if ( null == version )
            {
                return new Result<CommunicationModel.IConnection, System.Version>(this.Connection, null, $"Could not parse version!");
            }

            return new Result<CommunicationModel.IConnection, System.Version>(this.Connection, version, null);
        }
    }
}
