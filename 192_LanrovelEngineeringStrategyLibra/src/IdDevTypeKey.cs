/*
 * Identifies a device from its online type key in code 200 and firmware version in code 99.
 * IdMethodLibrary checks both against the LXD and then checks the code value patterns the LXD
 * software identification describes. Both members read over the Connection property, which has to
 * be set first.
 */
using System;
using Microsoft.Practices.Unity;
using Lanrovel.Engineering.DeviceStrategies.Strategies;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services.Identification;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;
using CommunicationModel = Lanrovel.Engineering.Communication.Contracts.Model;
using IIdentification = Lanrovel.Engineering.Device.Contracts.Strategies.IIdentification;

namespace Lanrovel.Engineering.StrategyLibrary
{
    /// <summary>
    /// This Strategy is checking the device type key with pattern checking.  
    /// </summary>
    [StrategyComponent()]
    public class IdDevTypeKey : IIdentification, IConnectionStrategy
    {
        [Dependency]
        public IOnlineIdentification OnlineIdentification { get; set; }

        [Dependency]
        public ILxdDescriptionManager LxdDescriptionManager { get; set; }

        public CommunicationModel.IConnection Connection { get; set; }

        /// <summary>
        /// Reads both online strings first and returns false on any read error. Empty values are
        /// not rejected here; they are passed on to the library checks. The pattern check runs only
        /// after the key and version check succeeds.
        /// </summary>
        public bool IsCompatible(IDeviceDescription deviceDescription)
        {
            if (null == deviceDescription)
            {
                return false;
            }

            // Get online value from device.
            IResult<ParameterId, string> deviceKeyResult = this.OnlineIdentification.ReadString(this.Connection, new CodeId(200));

            if (deviceKeyResult.HasError)
            {
                return false;
            }

            string deviceKey = deviceKeyResult.ResultObject;

            // Get the firmware version.
            IResult<ParameterId, string> onlineFwVers = this.OnlineIdentification.ReadString(this.Connection, new CodeId(99));

            if (onlineFwVers.HasError)
            {
                return false;
            }

            string firwareVersion = onlineFwVers.ResultObject;

            // The LXD is fetched once and used for both library checks.
            var lxd = this.LxdDescriptionManager.GetLxd(deviceDescription);

            // Check Firmware Type key and version.
            if ( !IdMethodLibrary.CheckFwTypeKeyAndVersion(deviceKey, firwareVersion, lxd) )
            {
                return false;
            }

            // Check Code Pattern.
            return IdMethodLibrary.CheckCodeValuePatterns(this.Connection, this.OnlineIdentification, lxd.Device.Identity.LanrovelSoftwareIdentification);
        }

        /// <summary>
        /// Passes the read error object through unchanged. On success the parse result is returned
        /// as is with no error text, without the null check the C4 reader does.
        /// </summary>
        public IResult<CommunicationModel.IConnection, Version> ReadSoftwareVersion()
        {
            IResult<ParameterId, string> onlineFwVers = this.OnlineIdentification.ReadString(this.Connection, new CodeId(99));

            if (onlineFwVers.HasError)
            {
                return new Result<CommunicationModel.IConnection, Version>(this.Connection, null, onlineFwVers.ErrorObject);
            }

            var version = IdMethodLibrary.ParseOnlineVersionString(onlineFwVers.ResultObject);

            return new Result<CommunicationModel.IConnection, Version>(this.Connection, version, null);
        }
    }
}
