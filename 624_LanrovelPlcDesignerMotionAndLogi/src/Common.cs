/*
 * Collects the numeric device-type, connector-type, connector-ID and parameter-ID codes, device ID
 * strings and interface names that the motion and logic drive plugin compares against. Most are
 * single values. A few Hashtables and arrays group them: device types to connector types, and
 * EtherCAT or CAN connector IDs to the device-type arrays that belong to each. Every table and
 * array is built from fields declared above it. Static fields initialize in textual order, so
 * moving a referenced constant below its table would leave 0 or null inside that table.
 */
using System;
using System.Collections;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Utilities;

namespace Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin
{
    /// <summary>
    /// Holds only static data; abstract with a protected constructor so it is never instantiated
    /// directly and is reached through the type name or a subclass.
    /// </summary>
    public abstract class Common
    {
        protected Common()
        { }

        /// <summary>
        /// These two logic-drive connector IDs also act as their own connector types: the tables
        /// below use them both as keys and as values.
        /// </summary>
        public static readonly int CONNECTOR_ID_LENZELOGICDRIVE_CAN = 33100;
        public static readonly int CONNECTOR_ID_LENZELOGICDRIVE_ETC = 33101;

        public static readonly int CONNECTOR_ID_CAN_BUS = 15;
        public static readonly int CONNECTOR_ID_CAN_MASTER = 16;
        public static readonly int CONNECTOR_ID_CAN_SLAVE = 18;
        public static readonly int CONNECTOR_ID_ETC_MASTER = 64;
        public static readonly int CONNECTOR_ID_ETC_SLAVE = 65;
        public static readonly int CONNECTOR_ID_ETC_SLAVEMODULE = 68;
        /// <summary>
        /// The EtherCAT device types carry the same numbers as the matching connector IDs above
        /// (64, 65, 68).
        /// </summary>
        public static readonly int DEVICE_TYPE_ETHERCATMASTER = 64;
        public static readonly int DEVICE_TYPE_ETHERCATSLAVE = 65;
        public static readonly int DEVICE_TYPE_ETHERCATSLAVEMODULE = 68;

        public static readonly int DEVICE_TYPE_BPB_COUPLER = 33000;
        public static readonly int DEVICE_TYPE_BPB_MODULE = 33001;

        /// <summary>
        /// Parameter IDs are long rather than int, so they must be compared as long values.
        /// </summary>
        public static readonly long PAR_ID_USE_IO_MAPPING = 2L;
        public static readonly long PAR_ID_SLAVE_SLOT = 5L;
        public static readonly long PAR_ID_CONNECTED_SLAVE = 20L;
        public static readonly long PAR_ID_CONNECTED_SLAVE_INTERFACE_SLOT = 21L;
        public static readonly long PAR_ID_CONNECTED_SLAVE_INTERFACE_ADRESS = 22L;
        public static readonly long PAR_ID_CONNECTED_SLAVE_INTERFACE_NAME = 24L;

        /// <summary>
        /// The EtherCAT and CAN slave constants share one value here, and again for the NEW pair,
        /// so a single connector ID is a key in both the EtherCAT and the CAN table below.
        /// </summary>
        public static readonly int CONNECTOR_ID_MOTION_ETC_SLAVE_OLD = 1279;

        public static readonly int CONNECTOR_ID_MOTION_CAN_SLAVE_OLD = 1279;

        /// <summary>
        /// Same number as DEVICE_TYPE_OLD_LENZEMOTIONDRIVE_ENC and the literal in
        /// CONNECTOR_TYPES_OLD_LENZEMOTIONDRIVE_ENC.
        /// </summary>
        public static readonly int CONNECTOR_ID_MOTION_ETC_ENC_OLD = 1152;

        public static readonly int CONNECTOR_ID_MOTION_ETC_SLAVE_NEW = 34279;

        public static readonly int CONNECTOR_ID_MOTION_CAN_SLAVE_NEW = 34279;

        public static readonly int CONNECTOR_ID_MOTION_ETC_ENC_NEW = 34152;

        public static readonly int CONNECTOR_ID_MOTION_SLICE_ENC = 33024;

        public static readonly int DEVICE_TYPE_OLD_LENZEMOTIONDRIVE_CAN = 1026;
        public static readonly int DEVICE_TYPE_OLD_LENZEMOTIONDRIVE_ETC = 1027;
        public static readonly int DEVICE_TYPE_OLD_LENZEMOTIONDRIVE_VIRT = 1024;
        public static readonly int DEVICE_TYPE_OLD_LENZEMOTIONDRIVE_ENC = 1152;

        public static readonly int DEVICE_TYPE_AXIS_CAN = 33609;
        public static readonly int DEVICE_TYPE_AXIS_ETC = 33605;
        public static readonly int DEVICE_TYPE_AXIS_VIRT = 33600;
        public static readonly int DEVICE_TYPE_AXIS_UNI = 33601;
        public static readonly int DEVICE_TYPE_AXIS_CONN = 33606;
        public static readonly int DEVICE_TYPE_AXISENC_CONN = 33608;
        public static readonly int DEVICE_TYPE_AXISENC_UNI = 33603;
        public static readonly int DEVICE_TYPE_AXIS_ENCFREE = 33602;
        public static readonly int DEVICE_TYPE_AXIS_ENC_HW = 33604;

        public static readonly int CONNECTOR_TYPE_LENZEMOTIONDRIVE_CAN = 33102;
        public static readonly int CONNECTOR_TYPE_LENZEMOTIONDRIVE_ETC = 33103;
        public static readonly int CONNECTOR_TYPE_LENZEMOTIONDRIVE_VIRT = 33104;
        public static readonly int CONNECTOR_TYPE_LENZEMOTIONDRIVE_ENC = 33105;

        public static readonly int CONNECTOR_TYPE_LENZEMOTIONDRIVE_CONNECTION = 65000;

        public static readonly int CONNECTOR_TYPE_LENZEMOTIONDRIVE_UNIVERSAL_CONNECTION = 65001;

        /// <summary>
        /// Maps a device type to its connector type. Keys are boxed ints, so a lookup with a long
        /// key finds nothing, and the indexer returns null for an unknown type. Example:
        /// DEVICE_TYPE_AXIS_CAN 33609 and the old CAN type 1026 both yield 33102. The two
        /// logic-drive entries map to themselves.
        /// </summary>
        public static readonly Hashtable CONNECTOR_TYPES_MOTIONDEVICES = new Hashtable
        {
            { DEVICE_TYPE_OLD_LENZEMOTIONDRIVE_CAN, CONNECTOR_TYPE_LENZEMOTIONDRIVE_CAN },
            { DEVICE_TYPE_AXIS_CAN, CONNECTOR_TYPE_LENZEMOTIONDRIVE_CAN },

            { DEVICE_TYPE_OLD_LENZEMOTIONDRIVE_ETC, CONNECTOR_TYPE_LENZEMOTIONDRIVE_ETC },
            { DEVICE_TYPE_AXIS_ETC, CONNECTOR_TYPE_LENZEMOTIONDRIVE_ETC },

            { DEVICE_TYPE_AXIS_CONN, CONNECTOR_TYPE_LENZEMOTIONDRIVE_CONNECTION },

            { DEVICE_TYPE_OLD_LENZEMOTIONDRIVE_VIRT, CONNECTOR_TYPE_LENZEMOTIONDRIVE_VIRT },
            { DEVICE_TYPE_AXIS_VIRT, CONNECTOR_TYPE_LENZEMOTIONDRIVE_VIRT },

            { DEVICE_TYPE_AXIS_UNI, CONNECTOR_TYPE_LENZEMOTIONDRIVE_UNIVERSAL_CONNECTION },

            { DEVICE_TYPE_OLD_LENZEMOTIONDRIVE_ENC, CONNECTOR_TYPE_LENZEMOTIONDRIVE_ENC },
            { DEVICE_TYPE_AXISENC_UNI, CONNECTOR_TYPE_LENZEMOTIONDRIVE_UNIVERSAL_CONNECTION },
            { DEVICE_TYPE_AXISENC_CONN, CONNECTOR_TYPE_LENZEMOTIONDRIVE_CONNECTION },
            { DEVICE_TYPE_AXIS_ENCFREE, CONNECTOR_TYPE_LENZEMOTIONDRIVE_ENC },
            { DEVICE_TYPE_AXIS_ENC_HW, CONNECTOR_TYPE_LENZEMOTIONDRIVE_ENC },

            { CONNECTOR_ID_LENZELOGICDRIVE_ETC, CONNECTOR_ID_LENZELOGICDRIVE_ETC },
            { CONNECTOR_ID_LENZELOGICDRIVE_CAN, CONNECTOR_ID_LENZELOGICDRIVE_CAN }
        };

        /// <summary>
        /// Mixes two connector types with the raw number 1152, which equals
        /// DEVICE_TYPE_OLD_LENZEMOTIONDRIVE_ENC.
        /// </summary>
        public static readonly int[] CONNECTOR_TYPES_OLD_LENZEMOTIONDRIVE_ENC = new int[]
        {
            CONNECTOR_TYPE_LENZEMOTIONDRIVE_ENC,
            CONNECTOR_TYPE_LENZEMOTIONDRIVE_ETC,
            1152
        };

        public static readonly Hashtable CONNECTOR_TYPES_LOGIC = new Hashtable
        {
            { CONNECTOR_ID_LENZELOGICDRIVE_ETC, CONNECTOR_ID_LENZELOGICDRIVE_ETC },
            { CONNECTOR_ID_LENZELOGICDRIVE_CAN, CONNECTOR_ID_LENZELOGICDRIVE_CAN }
        };

        /// <summary>
        /// The OLD and NEW EtherCAT motion lists differ only in the first entry (1027 versus
        /// 33605); both include DEVICE_TYPE_AXIS_CONN.
        /// </summary>
        public static readonly int[] DEVICE_TYPES_LANROVEL_MOTION_ETC_OLD = new int[]
        {
            DEVICE_TYPE_OLD_LENZEMOTIONDRIVE_ETC,
            DEVICE_TYPE_AXIS_CONN
        };

        public static readonly int[] DEVICE_TYPES_LANROVEL_MOTION_ETC_NEW = new int[]
        {
            DEVICE_TYPE_AXIS_ETC,
            DEVICE_TYPE_AXIS_CONN
        };

        /// <summary>
        /// Contains a connector ID used as a device type, matching the self-mapped entries in
        /// CONNECTOR_TYPES_MOTIONDEVICES.
        /// </summary>
        public static readonly int[] DEVICE_TYPES_LANROVEL_LOGIC_ETC = new int[]
        {
            CONNECTOR_ID_LENZELOGICDRIVE_ETC
        };

        /// <summary>
        /// Maps an EtherCAT connector ID to an int[] of device types. Values must be cast to int[].
        /// Example: key 34279 gives { 33605, 33606 }.
        /// </summary>
        public static readonly Hashtable CONNECTOR_TYPES_LENZEMOTION_ECAT = new Hashtable()
        {
            { CONNECTOR_ID_MOTION_ETC_SLAVE_OLD, DEVICE_TYPES_LANROVEL_MOTION_ETC_OLD },
            { CONNECTOR_ID_MOTION_ETC_SLAVE_NEW, DEVICE_TYPES_LANROVEL_MOTION_ETC_NEW },
            { CONNECTOR_ID_LENZELOGICDRIVE_ETC, DEVICE_TYPES_LANROVEL_LOGIC_ETC }
        };

        public static readonly int[] DEVICE_TYPES_LANROVEL_MOTION_CAN_OLD = new int[]
        {
            DEVICE_TYPE_OLD_LENZEMOTIONDRIVE_CAN
        };

        public static readonly int[] DEVICE_TYPES_LANROVEL_MOTION_CAN_NEW = new int[]
        {
            DEVICE_TYPE_AXIS_CAN
        };

        public static readonly int[] DEVICE_TYPES_LANROVEL_LOGIC_CAN = new int[]
        {
            CONNECTOR_ID_LENZELOGICDRIVE_CAN
        };

        /// <summary>
        /// Uses the same keys 1279 and 34279 as the EtherCAT table, so which table is consulted
        /// decides whether a connector ID means an EtherCAT or a CAN device list.
        /// </summary>
        public static readonly Hashtable CONNECTOR_TYPES_LENZEMOTION_CAN = new Hashtable()
        {
            {CONNECTOR_ID_LENZELOGICDRIVE_CAN, DEVICE_TYPES_LANROVEL_LOGIC_CAN },
            {CONNECTOR_ID_MOTION_CAN_SLAVE_OLD, DEVICE_TYPES_LANROVEL_MOTION_CAN_OLD },
            {CONNECTOR_ID_MOTION_CAN_SLAVE_NEW, DEVICE_TYPES_LANROVEL_MOTION_CAN_NEW }
        };

        /// <summary>
        /// Written as a four-part version string that System.Version can parse.
        /// </summary>
        public static readonly string DEVICE_TYPE_AXIS_CONN_DEFAULTVERSION = "4.0.0.0";

        public static readonly string[] DEVICE_IDS_LANROVEL_MOTION_ETC = new string[]
        {
            "1028 0901",
            "1028 0902",
            "1028 0701",
            "1028 0702",
            "1028 0703",
            "1028 0600",
            "1028 0500"
        };

        /// <summary>
        /// Its one entry also appears in the EtherCAT list above.
        /// </summary>
        public static readonly string[] DEVICE_IDS_LANROVEL_MOTION_CAN = new string[]
        {
            "1028 0500",
        };

        /// <summary>
        /// Keyed only by the old EtherCAT device type 1027; any other key returns null.
        /// </summary>
        public static readonly Hashtable DEVICE_TYPE_AXIS_CONN_DEFAULT = new Hashtable()
        {
            {
                DEVICE_TYPE_OLD_LENZEMOTIONDRIVE_ETC, DEVICE_IDS_LANROVEL_MOTION_ETC
            }
        };

        /// <summary>
        /// Paired with DEVICE_VERSION_GENERICDEVICE on the next line.
        /// </summary>
        public static readonly string DEVICE_ID_GENERICDEVICE = "1028 1100";
        public static readonly Version DEVICE_VERSION_GENERICDEVICE = new Version(1, 0, 0, 0);

        public static readonly string INTERFACE_DEVICE_GENERIC = "Common.SoftMotion.EtherCAT.LGeneric";

        public static readonly string INTERFACE_AXES_GROUP = "Lanrovel.LanrovelMotion.AxesGroups";
    }
}
