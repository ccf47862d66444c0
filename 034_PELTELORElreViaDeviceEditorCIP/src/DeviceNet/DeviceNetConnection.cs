/*
 * Holds one DeviceNet I/O connection: its type as a flags enum, the types it is compatible with,
 * its input and output entries, its change-of-state/cyclic settings and its RPI. ConfigType maps
 * the type plus the acknowledged flag to and from a single byte. ParseConnectionLine fills the
 * object from a tokenised connection line, and Clone makes a deep copy.
 */
using System;
using PELTELOR.ElreVia.DeviceEditorCIP.Extensions;
using System.Globalization;

namespace PELTELOR.ElreVia.DeviceEditorCIP.DeviceNet
{
    public class DeviceNetConnection
    {
        #region structs, enums
        /// <summary>
        /// A flags enum, so values can be combined; a parsed key keeps only the low five bits that
        /// these members cover.
        /// </summary>
        [Flags]
        public enum ConnectionTypes
        {
            POLLED = 0x0001, STROBED = 0x0002, COS = 0x0004, CYCLIC = 0x0008,
            MULTICAST_POLL = 0x0010
        };

        public enum WatchdogTimeoutAction : byte
        {
            TRANSITION_TO_TIMEOUT = 0x00, AUTO_DELETE = 0x01, AUTO_RESET = 0x02, DEFERRED_DELETE = 0x03
        }

        public struct COSCyclicSettings
        {
            public Boolean AcknowledgedConnection { get; set; }
            public UInt16 Timeout { get; set; }
            public UInt16 InhibitTime { get; set; }
        }
        #endregion

        #region attributes
        /// <summary>
        /// Defaults to CYCLIC, with every type allowed as compatible.
        /// </summary>
        public ConnectionTypes Type { get; set; } = ConnectionTypes.CYCLIC;

        public ConnectionTypes CompatibilityField { get; set; } = ConnectionTypes.POLLED | ConnectionTypes.STROBED | ConnectionTypes.COS | ConnectionTypes.CYCLIC | ConnectionTypes.MULTICAST_POLL;
        public WatchdogTimeoutAction TimeoutAction { get; set; }

        public Boolean InputEnabled
        {
            get; set;
        }

        public DeviceNetIOEntry InputObject
        {
            get;
            set;
        }

        public Boolean OutputEnabled
        {
            get; set;
        }

        public DeviceNetIOEntry OutputObject
        {
            get;
            set;
        }

        public COSCyclicSettings CoSCyclicSettings;

        /// <summary>
        /// Byte form of Type plus the acknowledged flag. Acknowledged COS gives 0x10 and
        /// acknowledged CYCLIC gives 0x20; anything else is the raw flag value, so unacknowledged
        /// COS gives 4 and POLLED gives 1. The setter reverses this: any byte other than 0x10 or
        /// 0x20 is cast straight to the enum, so 3 yields POLLED|STROBED, and the acknowledged flag
        /// is cleared.
        /// </summary>
        public byte ConfigType
        {
            get
            {
                if (Type == ConnectionTypes.COS || Type == ConnectionTypes.CYCLIC)
                {
                    if (CoSCyclicSettings.AcknowledgedConnection == true)
                        return (Type == ConnectionTypes.COS) ? (byte)0x10 : (byte)0x20;
                    else
                        return (byte)Type;
                }
                else
                    return (byte)Type;
            }
            set
            {
                switch (value)
                {
                    case 0x10:
                        Type = ConnectionTypes.COS;
                        CoSCyclicSettings.AcknowledgedConnection = true;
                        break;
                    case 0x20:
                        Type = ConnectionTypes.CYCLIC;
                        CoSCyclicSettings.AcknowledgedConnection = true;
                        break;
                    default:
                        Type = (ConnectionTypes)value;
                        CoSCyclicSettings.AcknowledgedConnection = false;
                        break;
                }
            }
        }

        /// <summary>
        /// RPI, shown in ms by the selection tree; 75 until set otherwise.
        /// </summary>
        internal UInt32 uiRPI = 75;

        public Boolean UseOutputBit { get; set; }
        #endregion

        #region functions
        // Format line: <ConnectionType> <AssociatedInputIOEntry> <AssociatedOutputIOEntry>
        public Boolean ParseConnectionLine(String stLine, CIPEDSFile.IOInfoSection IOInfoSection)
        {
            // Tokens are handled by position, and the line counts as complete once the third token
            // is read. With fewer tokens the method returns false, keeping the fields set so far.
            String[] tokens = CIPHelper.SplitLine(stLine);
            int token_idx = 0;

            foreach (String t in tokens)
            {
                String token = t.NormalizeNumericString(out NumberStyles style);

                switch (token_idx)
                {
                    case 0:
                        UInt16 result = 0;
                        // A token that fails to parse leaves 0, meaning no compatible types.
                        UInt16.TryParse(token, style, null, out result);
                        result &= 0x001F;
                        CompatibilityField = (ConnectionTypes)result; // Connection Key (electronic key for this connection)
                        break;
                    case 1:
                        UInt16 resultInput = 0;
                        // If the key does not parse, InputObject keeps its previous value;
                        // InputEnabled follows whatever InputObject ends up as.
                        if (UInt16.TryParse(token, style, null, out resultInput))  // InputEntry reference (0xFFFF = invalid)
                            InputObject = IOInfoSection.GetInputByKey(resultInput);
                        InputEnabled = (InputObject != null) ? true : false;
                        break;
                    case 2:
                        UInt16 resultOutput = 0;
                        if (UInt16.TryParse(token, style, null, out resultOutput))  // OutputEntry reference (0xFFFF = invalid)
                            OutputObject = IOInfoSection.GetOutputByKey(resultOutput);
                        OutputEnabled = (OutputObject != null) ? true : false;
                        return true;
                    default:
                        // NOP
                        break;
                }
                token_idx++;
            }
            return false;
        }

        /// <summary>
        /// Deep copy: the IO entries are rebuilt through their own Clone instead of being shared,
        /// and the settings struct is copied by assignment. ConfigType needs no copying because it
        /// is derived from Type and CoSCyclicSettings.
        /// </summary>
        public void Clone(DeviceNetConnection original)
        {
            this.uiRPI = original.uiRPI;
            this.Type = original.Type;
            this.CoSCyclicSettings = original.CoSCyclicSettings;
            this.CompatibilityField = original.CompatibilityField;
            this.TimeoutAction = original.TimeoutAction;
            this.InputEnabled = original.InputEnabled;
            if (original.InputObject != null)
            {
                InputObject = new DeviceNetIOEntry();
                InputObject.Clone(original.InputObject);
            }
            else
                InputObject = null;
            this.OutputEnabled = original.OutputEnabled;
            if (original.OutputObject != null)
            {
                OutputObject = new DeviceNetIOEntry();
                OutputObject.Clone(original.OutputObject);
            }
            else
                OutputObject = null;
            this.UseOutputBit = original.UseOutputBit;
        }
        #endregion

        /// <summary>
        /// Gives a display label for single-flag types only; MULTICAST_POLL or any combination of
        /// flags gives "unknown".
        /// </summary>
        public override String ToString()
        {
            switch (this.Type)
            {
                case ConnectionTypes.COS:
                    return Strings.CoS;

                case ConnectionTypes.CYCLIC:
                    return Strings.Cyclic;

                case ConnectionTypes.POLLED:
                    return Strings.Polled;

                case ConnectionTypes.STROBED:
                    return Strings.BitStrobed;

                default:
                    return "unknown";
            }
        }

    }
}
