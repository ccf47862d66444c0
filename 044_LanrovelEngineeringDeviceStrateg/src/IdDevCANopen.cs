/*
 * Decides whether a device description fits a CANopen device by comparing the description with
 * values read online over Connection. IsCompatible loads the description's LXD and confirms that
 * object 0x1000 sub 0 can be read. It then reads the software version through ReadSoftwareVersion
 * and rejects the description if that description requires a newer version. Finally it walks the
 * LXD's object value patterns, reading each named object as an unsigned 32-bit number or as a
 * string and checking it against its pattern. Any read that reports HasError makes the check
 * return false.
 */
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services.Identification;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using IIdentification = Lanrovel.Engineering.Device.Contracts.Strategies.IIdentification;
using Lanrovel.Engineering.Infrastructure.ProgressNotification;
using DorsaVo;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;
using System;
using System.Text.RegularExpressions;
using Lanrovel.Engineering.Communication.Contracts.Model;

namespace Lanrovel.Engineering.DeviceStrategies.Strategies
{
    public class IdDevCANopen : IIdentification
    {
        #region Services

        /// <summary>
        /// Unity fills these [Dependency] properties by injection; they and Connection must be set
        /// before IsCompatible or ReadSoftwareVersion is called.
        /// </summary>
        [Dependency]
        public IOnlineIdentification OnlineIdentification { get; set; }

        [Dependency]
        public ILxdDescriptionManager LxdDescriptionManager { get; set; }

        #endregion

        #region IIdentification

        /// <inheritdoc />
        public IConnection Connection { get; set; }

        /// <inheritdoc />
        public bool IsCompatible(IDeviceDescription deviceDescription)
        {
            // A null description is never compatible, and returning here keeps GetLxd from being
            // called with null.
            if (deviceDescription == null)
            {
                return false;
            }

            LXD lxdDescription = LxdDescriptionManager.GetLxd(deviceDescription);
            // Only the success of this read matters; the value of 0x1000 sub 0 is not compared at
            // this step, though a pattern for that object may compare it later.
            IResult<ParameterId, uint> identificationResult =
                OnlineIdentification.ReadUInt(Connection, new IndexId(0x1000, 0x00));
            if (identificationResult.HasError)
            {
                return false;
            }

            IResult<IConnection, Version> lanrovelSoftwareVersionResult = ReadSoftwareVersion();
            if (lanrovelSoftwareVersionResult.HasError)
            {
                return false;
            }

            if (lxdDescription.Device.Identity.LanrovelSoftwareIdentification.TypedVersion >
                lanrovelSoftwareVersionResult.ResultObject)
            {
                return false;
            }

            return CheckObjectValuePatterns(Connection, OnlineIdentification,
                lxdDescription.Device.Identity.LanrovelSoftwareIdentification);
        }

        public IResult<IConnection, Version> ReadSoftwareVersion()
        {
            IResult<ParameterId, uint> lanrovelDeviceVersionResult =
                OnlineIdentification.ReadUInt(Connection, new IndexId(0x1018, 0x03));
            if (lanrovelDeviceVersionResult.HasError)
            {
                return new Result<IConnection, Version>(Connection, null, "Could not read version.");
            }

            // On a little-endian machine, bytes 0-1 hold the low 16 bits and bytes 2-3 the high 16
            // bits. The high half becomes the major part and the low half the minor part, so
            // 0x00020005 gives version 2.5.0.0.
            byte[] lanrovelDeviceVersion = BitConverter.GetBytes(lanrovelDeviceVersionResult.ResultObject);
            short subMinor = BitConverter.ToInt16(lanrovelDeviceVersion, 2); // [2]-[3]
            short minor = BitConverter.ToInt16(lanrovelDeviceVersion, 0); // [0]-[1]

            Version lanrovelSoftwareVersion = new Version(subMinor, minor, 0, 0);
            return new Result<IConnection, Version>(Connection, lanrovelSoftwareVersion, null);
        }

        #endregion
        /// <summary>
		/// Check the device object value patterns by the LXD device object value pattern and the device object value.
		/// </summary>
        /// <param name="connection">Connection</param>
		/// <param name="onlineIdentification">OnlineIdentification</param>
		/// <param name="lxdLanrovelSoftwareIdentification">LXD LanrovelSoftwareIdentification</param>
		/// <returns>isCompatible</returns>
		private static bool CheckObjectValuePatterns(IConnection connection, IOnlineIdentification onlineIdentification, LXDLanrovelSoftwareIdentification lxdLanrovelSoftwareIdentification)
        {
            // An LXD without any object value patterns counts as not compatible rather than as a
            // match by default.
            if (lxdLanrovelSoftwareIdentification.ObjectValuePatterns.Count == 0)
            {
                return false;
            }

            // The flag holds only the latest check's result. Because the loop stops at the first
            // false, a true return means every pattern matched.
            bool lanrovelSoftwareVersionCompatibility = false;
            foreach (LXDObjectValuePattern lxdObjectValuePattern in lxdLanrovelSoftwareIdentification.ObjectValuePatterns)
            {
                // Index and subindex choose how the object is read. Object 0x1000 sub 0 and 0x1018
                // subs 1 to 3 are read as unsigned 32-bit numbers and compared exactly. Every
                // other object is read as a string and matched against the pattern as a regular
                // expression.
                switch (lxdObjectValuePattern.Index)
                {
                    case 0x1000:
                        if (lxdObjectValuePattern.SubIndex == 0x00)
                        {
                            lanrovelSoftwareVersionCompatibility = CheckUnsigned32Object(connection, onlineIdentification, lxdObjectValuePattern);
                        }
                        else
                        {
                            lanrovelSoftwareVersionCompatibility = CheckVisibleStringObject(connection, onlineIdentification, lxdObjectValuePattern);
                        }
                        break;

                    case 0x1008:
                        lanrovelSoftwareVersionCompatibility = CheckVisibleStringObject(connection, onlineIdentification, lxdObjectValuePattern);
                        break;

                    case 0x1009:
                        lanrovelSoftwareVersionCompatibility = CheckVisibleStringObject(connection, onlineIdentification, lxdObjectValuePattern);
                        break;

                    case 0x100A:
                        lanrovelSoftwareVersionCompatibility = CheckVisibleStringObject(connection, onlineIdentification, lxdObjectValuePattern);
                        break;

                    case 0x1018:
                        switch (lxdObjectValuePattern.SubIndex)
                        {
                            case 0x01:
                                lanrovelSoftwareVersionCompatibility = CheckUnsigned32Object(connection, onlineIdentification, lxdObjectValuePattern);
                                break;
                            case 0x02:
                                lanrovelSoftwareVersionCompatibility = CheckUnsigned32Object(connection, onlineIdentification, lxdObjectValuePattern);
                                break;
                            case 0x03:
                                lanrovelSoftwareVersionCompatibility = CheckUnsigned32Object(connection, onlineIdentification, lxdObjectValuePattern);
                                break;
                            default:
                                lanrovelSoftwareVersionCompatibility = CheckVisibleStringObject(connection, onlineIdentification, lxdObjectValuePattern);
                                break;
                        }
                        break;
                    default:
                        lanrovelSoftwareVersionCompatibility = CheckVisibleStringObject(connection, onlineIdentification, lxdObjectValuePattern);
                        break;
                }

                if (!lanrovelSoftwareVersionCompatibility)
                {
                    break;
                }
            }

            return lanrovelSoftwareVersionCompatibility;
        }

		/// <summary>
		/// Read the visible string device object value and check it by the LXD device object value pattern
		/// </summary>
        /// <param name="connection">Connection</param>
		/// <param name="onlineIdentification">OnlineIdentification</param>
		/// <param name="lxdObjectValuePattern">LXD DevObjValue Pattern</param>
		/// <returns>isCompatible</returns>
		private static bool CheckVisibleStringObject(IConnection connection, IOnlineIdentification onlineIdentification, LXDObjectValuePattern lxdObjectValuePattern)
        {
            IResult<ParameterId, string> result = onlineIdentification.ReadString(connection,
                new IndexId(lxdObjectValuePattern.Index, lxdObjectValuePattern.SubIndex));
            if (result.HasError)
            {
                return false;
            }

            // IsMatch succeeds on a match anywhere in the string unless the pattern is anchored,
            // so pattern AB accepts both AB12 and XAB. A pattern that is not a valid regular
            // expression makes the Regex constructor throw ArgumentException, which this class
            // does not catch.
            Regex regex = new Regex(lxdObjectValuePattern.Pattern);

            return regex.IsMatch(result.ResultObject);
        }

        /// <summary>
        /// Read the unsigned 32 device object value and check it by the LXD device object value pattern
        /// </summary>
        /// <param name="connection">Connection</param>
        /// <param name="onlineIdentification">OnlineIdentification</param>
        /// <param name="lxdObjectValuePattern">LXD DevObjValue Pattern</param>
        /// <returns>isCompatible</returns>
        private static bool CheckUnsigned32Object(IConnection connection, IOnlineIdentification onlineIdentification, LXDObjectValuePattern lxdObjectValuePattern)
        {
            IResult<ParameterId, uint> result = onlineIdentification.ReadUInt(connection,
                new IndexId(lxdObjectValuePattern.Index, lxdObjectValuePattern.SubIndex));
            if (result.HasError)
            {
                return false;
            }

            // The pattern must parse as a decimal number under uint.TryParse with its default
            // style. Text such as 0x1000, or an empty pattern, fails to parse and makes the object
            // not compatible.
            if (!uint.TryParse(lxdObjectValuePattern.Pattern, out uint num32bitUnsigned))
            {
                return false;
            }

            // Converting the value to bytes and back leaves it unchanged, so this is an exact
            // comparison: pattern 131072 matches only a device value of 0x00020000.
            if (BitConverter.ToUInt32(BitConverter.GetBytes(result.ResultObject), 0) != num32bitUnsigned)
            {
                return false;
            }

            return true;
        }
    }
}
