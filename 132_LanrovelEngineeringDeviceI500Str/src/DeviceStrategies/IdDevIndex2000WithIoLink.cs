using System;
using System.Text.RegularExpressions;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Device.Contracts.Services.Identification;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Iodd.Abstractions;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.IoLink.Contracts.Services;
using Lanrovel.Model.Device.Identification;

namespace Lanrovel.Engineering.DeviceI500.Strategies.DeviceStrategies
{
    /// <summary>
    /// Identification Strategy for device type i500 with IO-Link terminals.
    /// </summary>
    [StrategyComponentAttribute]
    public class IdDevIndex2000WithIoLink : IdDevIndex2000, IIoLinkIdentification
    {
        /// <summary>
        /// Dots match any two characters, so only the prefix and the sixth-position digit are
        /// fixed.
        /// </summary>
        internal static readonly Regex Ism550ApplicationIoEncodedTypeRegex = new Regex("^IOFW67..6");
        internal static readonly Regex Ism650ApplicationIoEncodedTypeRegex = new Regex("^IOFW68..6");

        /// <summary>
        /// Shared by all instances and resolved lazily on first use through the static property.
        /// </summary>
        private static IIoLinkDeviceDescriptionManager ioLinkDeviceDescriptionManager;

        /// <summary>
        /// Completes the specified identification result with detected IO-Link devices.
        /// </summary>
        /// <param name="identificationResult">Identification result established by IIdentification.
        /// The selected device description is well-set. IO-Link device description to be set.</param>
        public void IdentifyIoLinkDevices(IIdentificationResult identificationResult)
        {
            // Both the selected description and the target dictionary must exist; otherwise the
            // result is left untouched.
            if (null == identificationResult?.SelectedDescription || null == identificationResult.IoLinkDeviceDescriptions)
            {
                // error: nothing to do
                return;
            }
            // read from delegated services
            if (null == IoLinkDeviceDescriptionManager)
            {
                // error: nothing to do
                return;
            }

            // init iolink device list
            if (0 < identificationResult.IoLinkDeviceDescriptions.Count)
            {
                // Previous entries are dropped so a repeated identification does not add duplicate
                // terminal keys.
                identificationResult.IoLinkDeviceDescriptions.Clear();
            }

            // get number of IO-Link terminals from selected device description
            int terminalCount = GetTerminalCount(identificationResult);
            // Terminals are numbered from 1; the number is also the dictionary key and the offset
            // into the per-terminal objects.
            for (int i = 1; i <= terminalCount; i++)
            {
                // Each terminal is tried independently; a failure on one is swallowed so the
                // others are still identified.
                try
                {
                    // parameters of valid for one IO-Link terminal. First IO-Link terminal is at port 5/6, assumption
                    // [byte(CoE)] mapped terminal function: 3 (=IOLink)
                    var fsIndexId = new IndexId(0x2630, (ushort)(10 + (i - 1)));
                    IResult<ParameterId, byte> fsResult = OnlineIdentification.ReadByte(Connection, fsIndexId);
                    if (fsResult.HasError)
                    {
                        // could be a serial IO-Link terminal without address (i.e. ISM650) instead.
                        continue;
                    }

                    // The accepted function-selection codes depend on the terminal number.
                    if (!FunctionSelectionUsesIoLink(fsResult.ResultObject, i))
                    {
                        continue;
                    }

                    IoLinkDeviceDescription details = IdentifyIoLinkDevice(identificationResult, i);
                    if (null == details)
                    {
                        continue;
                    }
                    identificationResult.IoLinkDeviceDescriptions.Add(i, details);
                }
                catch (Exception) // any exception:
                {
                    // write no lines, nothing to do
                }
            }
        }

        /// <summary>
        /// Identifies IO-Link terminal at the given location.
        /// </summary>
        /// <param name="identificationResult">Parent identification result.</param>
        /// <param name="terminalNumber">Terminal number (1=port 5-6; 2=port 7-8)</param>
        /// <returns>IO-Link details.</returns>
        private IoLinkDeviceDescription IdentifyIoLinkDevice(IIdentificationResult identificationResult, int terminalNumber)
        {
            try
            {
                // Per-terminal object index is 0x24A0 plus the terminal number, e.g. 0x24A1 for
                // terminal 1.
                var srlIndexId = new IndexId((ushort)(0x24A0 + terminalNumber ), 13);
                IResult<ParameterId, byte> srlResult = OnlineIdentification.ReadByte(Connection, srlIndexId);
                if (srlResult.HasError)
                {
                    // error: no iolink device
                    return null;
                }
                byte serialNumberMode = srlResult.ResultObject;

                // evaluate: is serialnumber mode used?
                if (1 == serialNumberMode)
                {
                    return IdentifyUsingConfiguredIds(identificationResult, terminalNumber);
                }
                else
                {
                    return IdentifyNoCheckOnline(identificationResult, terminalNumber);
                }

            }
            catch (Exception) // any exception
            {
                // write no lines, nothing to do
            }

            // no matches got: terminal not identified
            return null;
        }

        /// <summary>
        /// In case serial number mode = "configured serial number" was used instead of "detect serial number".
        /// Instead, the manufacturer id and serial number is read from device parameters.
        /// </summary>
        /// <param name="identificationResult">Identification Result (of i500)</param>
        /// <param name="terminalNumber">Terminal Number (1 = 5/6; 2 = 7/8)</param>
        /// <returns>IoLink Device description or null</returns>
        private IoLinkDeviceDescription IdentifyUsingConfiguredIds(IIdentificationResult identificationResult, int terminalNumber)
        {
            // determined on port 5/6 input word 2: Manufacturer id
            var miIndexId = new IndexId((ushort)(0x24A0 + terminalNumber), 11);
            IResult<ParameterId, ushort> miResult = OnlineIdentification.ReadUShort(Connection, miIndexId);
            if (miResult.HasError)
            {
                // error: no iolink device
                return null;
            }
            // determine on port 5/6 input word 3 and word 4: serial number
            var srIndexId = new IndexId((ushort)(0x24A0 + terminalNumber), 12);
            IResult<ParameterId, uint> srResult = OnlineIdentification.ReadUInt(Connection, srIndexId);
            if (srResult.HasError)
            {
                // error: no iolink device
                return null;
            }
            // A zero manufacturer ID or serial number is treated as not configured, and no IODD
            // search is made.
            if (0 == miResult.ResultObject || 0 == srResult.ResultObject)
            {
                return null;
            }
            // search for concordant iolink device
            // evaluate structural properties for device compatibility
            IoLinkDeviceDescription details = IoLinkDeviceDescriptionManager.SearchIodd(identificationResult.SelectedDescription,
                  miResult.ResultObject, srResult.ResultObject, IoddIdentifier.ProfileRevision.None, out _);
            return details;
        }

        /// <summary>
        /// Serial number generation mode = detection. Identify IO-Link Device
        /// </summary>
        /// <param name="identificationResult">Detected Controller</param>
        /// <param name="terminalNumber">Terminal: 1 or 2</param>
        /// <returns>Detected IO-Link Device</returns>
        private IoLinkDeviceDescription IdentifyNoCheckOnline(IIdentificationResult identificationResult, int terminalNumber)
        {
            // determined on port 5/6 input word 2: Manufacturer id
            var miIndexId = new IndexId((ushort)(0x24A0 + terminalNumber), 1);
            IResult<ParameterId, ushort> miResult = OnlineIdentification.ReadUShort(Connection, miIndexId);
            if (miResult.HasError)
            {
                // error: no iolink device
                return null;
            }
            // determine on port 5/6 input word 3 and word 4: serial number
            var srIndexId = new IndexId((ushort)(0x24A0 + terminalNumber), 2);
            IResult<ParameterId, uint> srResult = OnlineIdentification.ReadUInt(Connection, srIndexId);
            if (srResult.HasError)
            {
                // error: no iolink device
                return null;
            }
            // devices without checkbackmode don't provide IO-Link online data. If no MI/SN may be read from online,
            // the device configuration is read instead. This is to be observed in version check routine.
            if (0 == miResult.ResultObject || 0 == srResult.ResultObject)
            {
                // Zero online values fall back to the configured IDs at subindices 11 and 12; that
                // path never falls back again, so there is no loop.
                return IdentifyUsingConfiguredIds(identificationResult, terminalNumber);
            }
            // search for concordant iolink device
            // evaluate structural properties for device compatibility
            IoLinkDeviceDescription details = IoLinkDeviceDescriptionManager.SearchIodd(identificationResult.SelectedDescription,
                  miResult.ResultObject, srResult.ResultObject, IoddIdentifier.ProfileRevision.None, out _);
            return details;
        }

        /// <summary>
        /// Code 0x03 is accepted on any terminal; 0x22 only on terminal 1; 0x12 only on terminals 2
        /// and 3; terminal 4 accepts only 0x03.
        /// </summary>
        private static bool FunctionSelectionUsesIoLink(byte functionSelection, int terminalNumber)
        {
            // IO-LINK device
            if (0x03 == functionSelection)
            {
                return true;
            }

            // Bus IO-LINK device (Id 0x22): Port 5/6
            if (1 == terminalNumber && 0x22 == functionSelection)
            {
                return true;
            }

            // IO-LINK master (Id 0x12): Port 7/8 or 9/10
            if (2 == terminalNumber && 0x12 == functionSelection)
            {
                return true;
            }

            if (3 == terminalNumber && 0x12 == functionSelection)
            {
                return true;
            }

            return false;
        }
        
        private static IIoLinkDeviceDescriptionManager IoLinkDeviceDescriptionManager
        {
            // Not synchronized; concurrent first calls may each resolve the service, and the last
            // assignment wins.
            get { return ioLinkDeviceDescriptionManager ?? (ioLinkDeviceDescriptionManager = SystemManager.GetService<IIoLinkDeviceDescriptionManager>()); }
        }

        /// <summary>
        /// Both recognized types give four terminals; any other or missing encoded type gives 0, so
        /// no terminal is probed.
        /// </summary>
        private static int GetTerminalCount(IIdentificationResult identificationResult)
        {
            if (IsIsm550ApplicationIo(identificationResult))
            {
                return 4;
            }

            if (IsIsm650ApplicationIo(identificationResult))
            {
                return 4;
            }

            return 0;
        }

        private static bool IsIsm550ApplicationIo(IIdentificationResult identificationResult)
        {
            string encodedType = identificationResult?.SelectedDescription?.Identity?.EncodedType;

            if (string.IsNullOrEmpty(encodedType))
            {
                return false;
            }

            return Ism550ApplicationIoEncodedTypeRegex.IsMatch(encodedType);
        }

        private static bool IsIsm650ApplicationIo(IIdentificationResult identificationResult)
        {
            string encodedType = identificationResult?.SelectedDescription?.Identity?.EncodedType;

            if (string.IsNullOrEmpty(encodedType))
            {
                return false;
            }

            return Ism650ApplicationIoEncodedTypeRegex.IsMatch(encodedType);
        }
    }
}
