/*
 * Turns EtherCAT master or slave state words into display text and colors, and holds constants
 * shared across the plug-in. Both state methods mask the word with the same expression before
 * switching, so the error bit and the high byte never change which state is picked. The class also
 * checks that the optional helper services reached through APEnvironment are present.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using Lanrovel.PlcDesigner.EtherCAT.Plugin;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;

namespace Lanrovel.PlcDesigner.EtherCAT.Plugin
{
    public abstract class Common
    {
        [SuppressMessage("Microsoft.Style", "SA1204:StaticElementsMustAppearBeforeInstance", Justification = "reviewed")]
        public static string GetEtherCATMasterOrSlaveStateText(bool master, ushort state)
        {
            // Only slaves report state 0 as not present. For a master, 0 falls through the switch
            // to the unknown text.
            if (!master && state == 0)
            {
                return Properties.Resources.ETCDiagTabPageStateNotPresent;
            }

            // The mask works out to 0xEF: ~ETC_STATE_ERROR clears bit 0x10, and ETC_STATE_UNKNOWN
            // & byte.MaxValue keeps only the low byte. For example, 0x0018 (OP with the error bit)
            // becomes 0x08 and reads as operational, and 0x0114 becomes 0x04, safe-operational. A
            // combination such as 0x06 matches no case and reads as unknown.
            switch (state & ~ETC_STATE_ERROR & (ETC_STATE_UNKNOWN & byte.MaxValue))
            {
                case ETC_STATE_INIT:
                    return Properties.Resources.ETCDiagTabPageStateInit;
                case ETC_STATE_PREOP:
                    return Properties.Resources.ETCDiagTabPageStatePreOperational;
                case ETC_STATE_BOOTSTRAP:
                    return Properties.Resources.ETCDiagTabPageStateBootStrap;
                case ETC_STATE_SAFEOP:
                    return Properties.Resources.ETCDiagTabPageStateSafeOperational;
                case ETC_STATE_OP:
                    return Properties.Resources.ETCDiagTabPageStateOperational;
                default:
                    return Properties.Resources.ETCDiagTabPageStateUnknown;
            }
        }

        [SuppressMessage("Microsoft.Style", "SA1204:StaticElementsMustAppearBeforeInstance", Justification = "reviewed")]
        public static Color GetEtherCATMasterOrSlaveStateColor(ushort state)
        {
            // Uses the same mask as the text method. Every recognised state, including one with
            // the error bit set, gets the OK color; anything else, state 0 included, gets the
            // unknown color.
            switch (state & ~ETC_STATE_ERROR & (ETC_STATE_UNKNOWN & byte.MaxValue))
            {
                case ETC_STATE_INIT:
                    return MSG_COLOR_OK;
                case ETC_STATE_PREOP:
                    return MSG_COLOR_OK;
                case ETC_STATE_BOOTSTRAP:
                    return MSG_COLOR_OK;
                case ETC_STATE_SAFEOP:
                    return MSG_COLOR_OK;
                case ETC_STATE_OP:
                    return MSG_COLOR_OK;
                default:
                    return MSG_COLOR_UNKNOWN;
            }
        }

        public const uint CMPID_ETHERCAT = 271065094;
        public static readonly int CT_ETHERCAT_MODULE_PARENT_CONNECTOR = 67;            //DO NOT CHANGE, it's hard coded
        
        public static readonly int CT_SOFTMOTION_DRIVEPOOL = 0x4FF;                        //DO NOT CHANGE, it's hard coded
        public static readonly int ETHERCAT_DEVICE_MODULE_CONNECTOR_MODULE_TYPE = 0x81BD;    //DO NOT CHANGE, it's hard coded
        public const string STDLOGGER = "StdLogger";
        public const string ETHERCATLOGGER = "EtherCAT";

        public static readonly Color ERROR_MSG_COLOR = Color.Salmon;
        public static readonly Color MSG_COLOR_OK = Color.GreenYellow;
        public static readonly Color MSG_COLOR_UNKNOWN = Color.LightGray;

        private const string COMPILE_MSG_CATEGORY = "CompilerMessageCategory";

        /// <summary>
        /// True only when the utilities, LES adapter, parameter and essential services all resolved
        /// to non-null values. The EtherCAT and engineering-system services are not part of this
        /// check.
        /// </summary>
        internal static bool AreAllReferencedPlugInsAvailable()
        {
            return APEnvironment.LanrovelUtilities != null && APEnvironment.LanrovelLesAdapter != null && APEnvironment.LanrovelParameter != null && APEnvironment.LanrovelEssential != null;
        }

        // state constants
        public const ushort ETC_STATE_INIT = 0x0001; // 0b0000 0001
        public const ushort ETC_STATE_PREOP = 0x0002; // 0b0000 0010
        /// <summary>
        /// Bootstrap is the INIT and PREOP bits together, so after masking it is its own value, not
        /// a flag.
        /// </summary>
        public const ushort ETC_STATE_BOOTSTRAP = 0x0003; // 0b0000 0011
        public const ushort ETC_STATE_SAFEOP = 0x0004; // 0b0000 0100
        public const ushort ETC_STATE_OP = 0x0008; // 0b0000 1000
        public const ushort ETC_STATE_ERROR = 0x0010; // 0b0001 0000
        /// <summary>
        /// Cast back to ushort this is 0xFFEF, every bit except the error bit; the state methods
        /// use only its low byte.
        /// </summary>
        public const ushort ETC_STATE_UNKNOWN = unchecked((ushort)~ETC_STATE_ERROR);

    }
}
