/*
 * Identifies a CANopen device against an LXD device description by reading objects online through
 * OnlineIdentification over Connection. IsCompatible runs three checks in order and stops at the
 * first failure. First, the device type object 0x1000 must be readable. Second, the software
 * version decoded by ReadSoftwareVersion must be at least the version in the description. Third,
 * every object value pattern in the description must match the value read from the device. The
 * pattern helpers are static and receive the connection and the identification service as
 * arguments.
 */
using System;
using System.Text.RegularExpressions;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Device.Contracts.SystemFacade.Identification;
using Lanrovel.Engineering.Lxd.Common;
using Lanrovel.Engineering.Lxd.Object;
using Lanrovel.Engineering.Parameter.Contracts;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;

namespace Lanrovel.Engineering.StrategyLibrary
{
    [StrategyComponent]
    public class IdDevCANopen : IIdentification
    {
        [Dependency]
        public IOnlineIdentification OnlineIdentification { get; set; }

        [Dependency]
        public ILxdDescriptionManager LxdDescriptionManager { get; set; }

        #region Implementation of IConnectionStrategy

        public IConnection Connection { get; set; }

        #endregion

        #region Implementation of IIdentification

        public bool IsCompatible(IDeviceDescription deviceDescription)
        {
            if (deviceDescription == null)
            {
                return false;
            }

            // First check if 1000hex Device Type can be read
            LXD lxd = LxdDescriptionManager.GetLxd(deviceDescription);
            // Only the success of this read matters here. Its value is not compared, though a
            // 0x1000 pattern can compare it later.
            IResult<ParameterId, uint> deviceTypeResult = OnlineIdentification.ReadUInt(Connection, new IndexId(0x1000, 0));
            if (deviceTypeResult.HasError)
            {
                return false;
            }

            // Second check if SoftwareVersion is compatible
            IResult<IConnection, Version> versionResult = ReadSoftwareVersion();
            if (versionResult.HasError)
            {
                return false;
            }

            // Rejects only when the description asks for a newer version than the device reports.
            // Equal versions pass, e.g. 2.5 required against 2.5 read is accepted.
            if (lxd.Device.Identity.LanrovelSoftwareIdentification.TypedVersion > versionResult.ResultObject)
            {
                return false;
            }

            // Third check all ValueObjectPatterns
            return CheckObjectValuePatterns(Connection, OnlineIdentification, lxd.Device.Identity.LanrovelSoftwareIdentification);
        }

        public IResult<IConnection, Version> ReadSoftwareVersion()
        {
            // == SW SERVER INFO ==
            // 0x1018 Identity Object
            // MAR VER SER
            // MAR = Major Revision Number (Application Neutral)
            // VER = Regular Version Number
            // SER = Series Number

            IResult<ParameterId, uint> versionResult = OnlineIdentification.ReadUInt(Connection, new IndexId(0x1018, 3));
            if (versionResult.HasError)
            {
                return new Result<IConnection, Version>(Connection, null, "Could not read version.");
            }

            // On a little-endian host the upper 16 bits of the value land at byte offset 2 and the
            // lower 16 bits at offset 0. So 0x00020005 becomes series 2 and version 5, giving
            // Version 2.5.0.0. The build and revision parts are always zero.
            byte[] bytes = BitConverter.GetBytes(versionResult.ResultObject);

            // We only want the major and minor version
            var series = BitConverter.ToInt16(bytes, sizeof(ushort));
            var version = BitConverter.ToInt16(bytes, 0);

            var finalVersion = new Version(series, version, 0, 0);

            return new Result<IConnection, Version>(Connection, finalVersion);
        }

        #endregion

        #region Check object value patterns

        /// <summary>
        /// Returns true only when there is at least one pattern and every pattern matches. A
        /// description without patterns never identifies a device.
        /// </summary>
        private static bool CheckObjectValuePatterns(IConnection connection, IOnlineIdentification onlineIdentification, LXDLanrovelSoftwareIdentification lxdLanrovelSoftwareIdentification)
        {
            if (lxdLanrovelSoftwareIdentification.ObjectValuePatterns.Count == 0)
            {
                return false;
            }

            bool result = false;
            // check ValueObjectPattern
            foreach (LXDObjectValuePattern lxdObjectValuePattern in lxdLanrovelSoftwareIdentification.ObjectValuePatterns)
            {
                // Index 0x1000 subindex 0 and index 0x1018 subindices 1 to 3 are compared as
                // unsigned 32-bit numbers. Every other index and subindex combination, including
                // 0x1018 subindex 0, is matched as a string.
                switch (lxdObjectValuePattern.Index)
                {
                    case 0x1000 when lxdObjectValuePattern.SubIndex == 0:
                        result = CheckUnsigned32Object(connection, onlineIdentification, lxdObjectValuePattern);
                        break;
                    case 0x1008 when lxdObjectValuePattern.SubIndex == 0:
                        result = CheckVisibleStringObject(connection, onlineIdentification, lxdObjectValuePattern);
                        break;
                    case 0x1009 when lxdObjectValuePattern.SubIndex == 0:
                        result = CheckVisibleStringObject(connection, onlineIdentification, lxdObjectValuePattern);
                        break;
                    case 0x100A when lxdObjectValuePattern.SubIndex == 0:
                        result = CheckVisibleStringObject(connection, onlineIdentification, lxdObjectValuePattern);
                        break;
                    case 0x1018 when 1 == lxdObjectValuePattern.SubIndex:
                        result = CheckUnsigned32Object(connection, onlineIdentification, lxdObjectValuePattern);
                        break;
                    case 0x1018 when 2 == lxdObjectValuePattern.SubIndex:
                        result = CheckUnsigned32Object(connection, onlineIdentification, lxdObjectValuePattern);
                        break;
                    case 0x1018 when 3 == lxdObjectValuePattern.SubIndex:
                        result = CheckUnsigned32Object(connection, onlineIdentification, lxdObjectValuePattern);
                        break;
                    default:
                        result = CheckVisibleStringObject(connection, onlineIdentification, lxdObjectValuePattern);
                        break;
                }

                // Stops at the first mismatch, so no further objects are read and false is
                // returned.
                if (result == false)
                {
                    break;
                }
            }

            return result;
        }

        private static bool CheckVisibleStringObject(IConnection connection, IOnlineIdentification onlineIdentification, LXDObjectValuePattern lxdObjectValuePattern)
        {
            IResult<ParameterId, string> stringResult = onlineIdentification.ReadString(connection, new IndexId(lxdObjectValuePattern.Index, lxdObjectValuePattern.SubIndex));
            if (stringResult.HasError)
            {
                return false;
            }

            // The pattern is used as a regular expression. IsMatch succeeds on a match anywhere in
            // the string unless the pattern itself is anchored. A pattern that is not a valid
            // expression makes the Regex constructor throw.
            var r = new Regex(lxdObjectValuePattern.Pattern);
            return r.IsMatch(stringResult.ResultObject);
        }

        private static bool CheckUnsigned32Object(IConnection connection, IOnlineIdentification onlineIdentification, LXDObjectValuePattern lxdObjectValuePattern)
        {
            IResult<ParameterId, uint> testResult = onlineIdentification.ReadUInt(connection, new IndexId(lxdObjectValuePattern.Index, lxdObjectValuePattern.SubIndex));
            if (testResult.HasError)
            {
                return false;
            }

            // The pattern must be a plain decimal number in text. A hexadecimal form, such as one
            // with a 0x prefix, fails to parse and counts as a mismatch.
            if (uint.TryParse(lxdObjectValuePattern.Pattern, out var patternasuint) == false)
            {
                return false;
            }

            byte[] bytes = BitConverter.GetBytes(testResult.ResultObject);
            var ibytes = BitConverter.ToUInt32(bytes, 0);

            // Check whether the dovice is compatible to lxd
            if (ibytes != patternasuint)
            {
                return false;
            }

            return true;
        }

        #endregion
    }
}
