/*
 * Identifies IO-Link devices attached to the terminals of a device and fills the result's IO-Link
 * description collection, keyed by terminal number, for devices whose selected description has an
 * encoded type matching one of two patterns. IdentifyIoLinkDevices derives the terminal count from
 * the encoded type and reads each terminal's function selection byte over the inherited online
 * connection. For each terminal that uses IO-Link, it reads a check flag that chooses between
 * configured ids and ids read from the connected device. Either path passes a vendor and device id
 * pair to a lazily fetched, statically cached description manager, which searches for the matching
 * description.
 */
namespace Engineering.StrategyLibrary.IoLink
{
    using Lanrovel;
    using Lanrovel.Engineering;
    using Lanrovel.Engineering.Device.Contracts.Strategies;
    using Lanrovel.Engineering.IoLink.Contracts.Services;
    using Lanrovel.Engineering.Parameter.Contracts.Model;
    using Lanrovel.Engineering.StrategyLibrary;
    using Lanrovel.Model.Device.Identification;
    using System.Text.RegularExpressions;
    using Iodd.Abstractions;
    using static Iodd.Abstractions.IoddIdentifier;

    /// <summary>
    /// This class does the identification for a device that utilizes the applications I/O module.
    /// </summary>
    /// <remarks>
    /// This identification strategy supports the identification of devices onto which applications I/O modules exists that use IO-Link.
    /// </remarks>
    [StrategyComponent]
    public class IdDevIndex2000WithIoLink : IdDevIndex2000, IIoLinkIdentification
    {
        /// <summary>
        /// Matches encoded types that begin with the fixed prefix, followed by any two characters
        /// and then 6; a match gives four terminals in GetTerminalCount.
        /// </summary>
        internal static readonly Regex Ism550ApplicationIoEncodedTypeRegex = new Regex("^IOFW67..6");
        internal static readonly Regex Ism650ApplicationIoEncodedTypeRegex = new Regex("^IOFW68..6");

        /// <summary>
        /// Backing cache for the IoLinkDeviceDescriptionManager property, shared by all instances;
        /// it is read only through that property.
        /// </summary>
        private static IIoLinkDeviceDescriptionManager ioLinkDeviceDescriptionManager;

        /// <summary>
        /// Performs the identification of IO-Link devices and adds the data to given <paramref name="identificationResult"/>.
        /// <br/>
        /// <b>Strategy results:</b>
        /// <br/>
        /// (added/re-written/deleted)
        /// <br/>
        /// * identificationResult.IoLinkDeviceDescriptions
        /// </summary>
        /// <param name="identificationResult">The identification result.</param>
        public void IdentifyIoLinkDevices(IIdentificationResult identificationResult)
        {
            // Without a selected description there is nothing to search against, and without a
            // collection there is nothing to fill, so the method returns and leaves the collection
            // untouched.
            if (null == identificationResult?.SelectedDescription || null == identificationResult.IoLinkDeviceDescriptions)
            {
                return;
            }

            // This return comes before the clear, so a missing manager leaves any descriptions
            // from an earlier run in place.
            if (null == IoLinkDeviceDescriptionManager)
            {
                return;
            }

            // Clearing first keeps an earlier run's entries from colliding with the per-terminal
            // Add below. A device whose type matches neither pattern ends with an empty
            // collection.
            if (0 < identificationResult.IoLinkDeviceDescriptions.Count)
            {
                identificationResult.IoLinkDeviceDescriptions.Clear();
            }

            var terminalCount = GetTerminalCount(identificationResult);

            // Terminals are numbered from 1, and every terminal number in the loop is also the key
            // used in the collection.
            for (var terminalNumber = 1; terminalNumber <= terminalCount; terminalNumber++)
            {
                try
                {
                    // Function selection sits in object 0x2620 at sub-index 9 plus the terminal
                    // number, so terminal 1 reads sub-index 10 and terminal 4 reads sub-index 13.
                    var functionSelectionId = new IndexId(0x2620, 10 + terminalNumber - 1);
                    var functionSelectionResult = this.OnlineIdentification.ReadByte(this.Connection, functionSelectionId);

                    if (functionSelectionResult.HasError)
                    {
                        // next
                        continue;
                    }

                    var functionSelection = functionSelectionResult.ResultObject;

                    var functionSelectionUsesIoLink = FunctionSelectionUsesIoLink(functionSelection, terminalNumber);

                    if (!functionSelectionUsesIoLink)
                    {
                        // next
                        continue;
                    }

                    // identify iodd
                    var ioddFound = IdentifyIoLinkDevice(identificationResult, terminalNumber);

                    // A null result comes from a failed read, zero ids or an empty search, and it
                    // leaves this terminal without an entry instead of adding null.
                    if (null == ioddFound)
                    {
                        continue;
                    }

                    identificationResult.IoLinkDeviceDescriptions.Add(terminalNumber, ioddFound);
                }
                catch (System.Exception)
                {
                }
            }
        }

        /// <summary>
        /// The per-terminal object is 0x2500 plus the terminal number, for example 0x2503 for
        /// terminal 3. Its sub-index 13 byte picks the path: exactly 1 uses the configured ids, and
        /// any other value reads the device's own ids first. Any exception returns null, so the
        /// caller skips just this terminal.
        /// </summary>
        private IoLinkDeviceDescription IdentifyIoLinkDevice(IIdentificationResult identificationResult, int terminalNumber)
        {
            try
            {
                var iolinkCheckConfiguredVendorAndDeviceIdsId = new IndexId(0x2500 + terminalNumber, 13);
                var iolinkCheckConfiguredVendorAndDeviceIdsResult = this.OnlineIdentification.ReadByte(this.Connection, iolinkCheckConfiguredVendorAndDeviceIdsId);

                if (iolinkCheckConfiguredVendorAndDeviceIdsResult.HasError)
                {
                    return null;
                }

                var iolinkCheckConfiguredVendorAndDeviceIds = iolinkCheckConfiguredVendorAndDeviceIdsResult.ResultObject;

                if (1 == iolinkCheckConfiguredVendorAndDeviceIds)
                {
                    // manual check confiured vendor and device ids
                    var ioddIdentifier = IdentifyUsingConfiguredIds(identificationResult, terminalNumber);
                    return ioddIdentifier;
                }
                else
                {
                    // no check - best effort
                    var ioddIdentifier = IdentifyNoCheckOnline(identificationResult, terminalNumber);
                    return ioddIdentifier;
                }
            }
            catch (System.Exception)
            {
            }

            return null;
        }

        /// <summary>
        /// Reads the configured vendor id as 16 bits from sub-index 11 and the device id as 32 bits
        /// from sub-index 12. A read error or a zero in either id returns null without searching.
        /// The vendor id is widened to uint for SearchIodd, the profile revision is passed as its
        /// default, and the extra out value is discarded.
        /// </summary>
        private IoLinkDeviceDescription IdentifyUsingConfiguredIds(IIdentificationResult identificationResult, int terminalNumber)
        {
            var iolinkBasicSettingsConfiguredSensorVendorId = new IndexId(0x2500 + terminalNumber, 11);
            var iolinkBasicSettingsConfiguredSensorVendorIdResult = this.OnlineIdentification.ReadUShort(this.Connection, iolinkBasicSettingsConfiguredSensorVendorId);

            if (iolinkBasicSettingsConfiguredSensorVendorIdResult.HasError)
            {
                return null;
            }

            var iolinkBasicSettingsConfiguredSensorDeviceId = new IndexId(0x2500 + terminalNumber, 12);
            var iolinkBasicSettingsConfiguredSensorDeviceIdResult = this.OnlineIdentification.ReadUInt(this.Connection, iolinkBasicSettingsConfiguredSensorDeviceId);

            if (iolinkBasicSettingsConfiguredSensorDeviceIdResult.HasError)
            {
                return null;
            }

            var configuredVendorId = iolinkBasicSettingsConfiguredSensorVendorIdResult.ResultObject;
            var configuredDeviceId = iolinkBasicSettingsConfiguredSensorDeviceIdResult.ResultObject;

            if (0 == configuredVendorId || 0 == configuredDeviceId)
            {
                return null;
            }

            var ioddIdentifier = IoLinkDeviceDescriptionManager.SearchIodd(identificationResult.SelectedDescription, (uint)configuredVendorId, configuredDeviceId, default(ProfileRevision), out _);

            return ioddIdentifier;
        }

        /// <summary>
        /// Reads the ids reported by the connected device at sub-indices 1 and 2 of the terminal's
        /// object. A read error returns null at once, but a zero id falls back to the configured
        /// ids.
        /// </summary>
        private IoLinkDeviceDescription IdentifyNoCheckOnline(IIdentificationResult identificationResult, int terminalNumber)
        {
            var iolinkDeviceReadVendorId = new IndexId(0x2500 + terminalNumber, 1);
            var iolinkDeviceReadVendorIdResult = this.OnlineIdentification.ReadUShort(this.Connection, iolinkDeviceReadVendorId);

            if (iolinkDeviceReadVendorIdResult.HasError)
            {
                return null;
            }

            var iolinkDeviceReadDeviceId = new IndexId(0x2500 + terminalNumber, 2);
            var iolinkDeviceReadDeviceIdResult = this.OnlineIdentification.ReadUInt(this.Connection, iolinkDeviceReadDeviceId);

            if (iolinkDeviceReadDeviceIdResult.HasError)
            {
                return null;
            }

            var vendorId = iolinkDeviceReadVendorIdResult.ResultObject;
            var deviceId = iolinkDeviceReadDeviceIdResult.ResultObject;

            // For example, a reported vendor 0 with any device id, or a reported device 0 with any
            // vendor id, is looked up with the configured sub-index 11 and 12 values instead.
            if (0 == vendorId || 0 == deviceId)
            {
                return IdentifyUsingConfiguredIds(identificationResult, terminalNumber);
            }

            var ioddIdentifier = IoLinkDeviceDescriptionManager.SearchIodd(identificationResult.SelectedDescription, (uint)vendorId, deviceId, default(ProfileRevision), out _);

            return ioddIdentifier;
        }

        /// <summary>
        /// Value 3 counts as IO-Link on any terminal, 34 only on terminal 1, and 18 only on
        /// terminals 2 and 3. Terminal 4 therefore qualifies only with 3, and terminal 2 with a
        /// value of 34 returns false.
        /// </summary>
        private static bool FunctionSelectionUsesIoLink(byte functionSelection, int terminalNumber)
        {
            // if this is true this method is asuming the io link communication path

            if (3 == functionSelection)
            {
                // 3 is generic - means that any terminal can use io link communication path

                return true;
            }

            if (1 == terminalNumber && 34 == functionSelection)
            {
                // terminal 1 - 34

                return true;
            }

            if (2 == terminalNumber && 18 == functionSelection)
            {
                // terminal 2 - 18

                return true;
            }

            if (3 == terminalNumber && 18 == functionSelection)
            {
                // terminal 3 - 18

                return true;
            }

            // not identified

            return false;
        }

        /// <summary>
        /// Both encoded type patterns give four terminals. Any other encoded type gives 0, so the
        /// loop in IdentifyIoLinkDevices reads nothing.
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
            // A null anywhere along this chain yields null, which the empty check turns into false
            // rather than an exception.
            var encodedType = identificationResult?.SelectedDescription?.Identity?.EncodedType;

            if (string.IsNullOrEmpty(encodedType))
            {
                return false;
            }

            var result = Ism550ApplicationIoEncodedTypeRegex.IsMatch(encodedType);

            return result;
        }

        private static bool IsIsm650ApplicationIo(IIdentificationResult identificationResult)
        {
            // Same null handling as the first pattern check, applied to the second pattern.
            var encodedType = identificationResult?.SelectedDescription?.Identity?.EncodedType;

            if (string.IsNullOrEmpty(encodedType))
            {
                return false;
            }

            var result = Ism650ApplicationIoEncodedTypeRegex.IsMatch(encodedType);

            return result;
        }

        private static IIoLinkDeviceDescriptionManager IoLinkDeviceDescriptionManager
        {
            get
            {
                // The first access that gets a non-null service stores it in the static field for
                // all instances. If the lookup yields null, nothing is cached, and the next access
                // tries the lookup again.
                var manager = ioLinkDeviceDescriptionManager ?? (ioLinkDeviceDescriptionManager = SystemManager.GetService<IIoLinkDeviceDescriptionManager>());

                return manager;
            }
        }
    }
}
