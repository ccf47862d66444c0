using System;
using System.Text.RegularExpressions;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.DeviceApplication.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.DeviceI500.Strategies
{
    /// <summary>
    /// Classifies a device or application preview as i500, i500 Protec, iSeries Motec (with or without PLC) or i650 cabinet device by
    /// the prefix of its encoded type (declared by no part; written from the i500 function strategy
    /// factory that asks it, and from 307's device application upload, which asks for Protec and PLC; it stands in 307, which 132 references). The checks ignore case and look only at the start of the code.
    /// </summary>
    public static class I500EncodedTypeEquator
    {
        /// <summary>
        /// The encoded type prefixes of the i510 and i550 cabinet inverters.
        /// </summary>
        private static readonly string[] EncodedTypePrefixesForI500 = { "IOFW50", "IOFW51" };

        /// <summary>
        /// The encoded type prefixes of the i510 and i550 Protec, as 349's i500 strategy names them.
        /// </summary>
        private static readonly string[] EncodedTypePrefixesForI500Protec = { "IOFW54", "IOFW55" };

        /// <summary>
        /// The encoded types of the Motec devices with application I/O: their PLC is where the
        /// extended upload reads the PLC files from (the same types 132's IO-Link strategy calls ApplIo).
        /// </summary>
        private static readonly Regex EncodedTypeWithPlc = new Regex("^IOFW6[78]..6", RegexOptions.IgnoreCase);

        /// <summary>
        /// The encoded type prefixes of the i550 and i650 Motec (the iSeries Motec).
        /// </summary>
        private static readonly string[] EncodedTypePrefixesForI500Motec = { "IOFW67", "IOFW68" };

        /// <summary>
        /// The encoded type prefix of the i6 family; its Motec devices are told apart by their own prefixes.
        /// </summary>
        private const string EncodedTypePrefixForI6 = "IOFW6";

        public static bool Isi500(object context)
        {
            return StartsWithAny(GetEncodedType(context), EncodedTypePrefixesForI500);
        }

        public static bool Isi500Motec(object context)
        {
            return StartsWithAny(GetEncodedType(context), EncodedTypePrefixesForI500Motec);
        }

        public static bool Isi500Protec(object context)
        {
            return StartsWithAny(GetEncodedType(context), EncodedTypePrefixesForI500Protec);
        }

        public static bool PlcAvailable(object context)
        {
            string encodedType = GetEncodedType(context);
            return !string.IsNullOrEmpty(encodedType) && EncodedTypeWithPlc.IsMatch(encodedType);
        }

        public static bool Isi650Cabinet(object context)
        {
            string encodedType = GetEncodedType(context);
            return StartsWithAny(encodedType, EncodedTypePrefixForI6) && !StartsWithAny(encodedType, EncodedTypePrefixesForI500Motec);
        }

        /// <summary>
        /// The i650 Motec with the safety option ES: its device description names the safety firmware
        /// ISFW5MD in 0x2000:18 (as 109's safety data component tells the parameterised safety option
        /// of an iSeries Motec), on any fieldbus but EtherNet/IP.
        /// </summary>
        public static bool Isi650MotecES(object context)
        {
            return GetI650MotecSafetyFirmware(context) == "ISFW5MD" && !IsEtherNetIp(context);
        }

        /// <summary>
        /// The ES safety option on EtherNet/IP, where the safety data run over CIP Safety.
        /// </summary>
        public static bool Isi650MotecES_CIP(object context)
        {
            return GetI650MotecSafetyFirmware(context) == "ISFW5MD" && IsEtherNetIp(context);
        }

        /// <summary>
        /// The safety option with safe inputs and outputs: the other safety firmware, ISFW5ME (inferred from
        /// the order of the two firmwares 109 names).
        /// </summary>
        public static bool Isi650MotecES_IO(object context)
        {
            return GetI650MotecSafetyFirmware(context) == "ISFW5ME";
        }

        private static bool IsEtherNetIp(object context)
        {
            return context is IDevice device && Lanrovel.Gui.Deviceixxx.ParameterDialogs.Defines.GetFieldBusType(device) == Lanrovel.Gui.Deviceixxx.ParameterDialogs.FieldbusTypes.EtherNetIp;
        }

        /// <summary>
        /// The first seven characters of the safety firmware that an i650 Motec's (IOFW68) description names
        /// in 0x2000:18; null for another device or none named.
        /// </summary>
        private static string GetI650MotecSafetyFirmware(object context)
        {
            var device = context as IDevice;
            if (device == null || !StartsWithAny(GetEncodedType(device), "IOFW68"))
            {
                return null;
            }

            var description = SystemManager.GetService<IDescriptionManager>().GetDescription(device);
            var patterns = SystemManager.GetService<ILxdDescriptionManager>()?.GetLxd(description)?.Device?.Identity?.LanrovelSoftwareIdentification?.ObjectValuePatterns;
            if (patterns == null)
            {
                return null;
            }

            foreach (var pattern in patterns)
            {
                if (pattern.Index == 8192 && pattern.SubIndex == 18 && pattern.Pattern != null && pattern.Pattern.Length >= 7)
                {
                    return pattern.Pattern.Substring(0, 7);
                }
            }

            return null;
        }

        private static bool StartsWithAny(string encodedType, params string[] prefixes)
        {
            return !string.IsNullOrEmpty(encodedType) && Array.Exists(prefixes, prefix => encodedType.StartsWith(prefix, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The encoded type of a device's description or of an application preview; null for any
        /// other context, so that every check is false.
        /// </summary>
        private static string GetEncodedType(object context)
        {
            if (context is IDeviceApplicationPreview preview)
            {
                return preview.EncodedType;
            }

            return context is IDevice device ? SystemManager.GetService<IDescriptionManager>()?.GetDescription(device)?.Identity?.EncodedType : null;
        }
    }
}
