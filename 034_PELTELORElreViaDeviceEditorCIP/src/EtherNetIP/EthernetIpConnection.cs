using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using PELTELOR.ElreVia.DeviceEditorCIP.Extensions;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP
{
    /// <summary>
    /// An EtherNet/IP connection of a device as its EDS file's [Connection Manager] entry describes it:
    /// trigger and transport, connection parameters, the O->T and T->O RPI, size and assembly, the
    /// configuration assemblies, name, help and path (written from its callers).
    /// </summary>
    public class EthernetIpConnection
    {
        private CIPEDSFile _eds;

        /// <param name="eds">The EDS file the connection refers to, or null until a line is parsed.</param>
        public EthernetIpConnection(CIPEDSFile eds)
        {
            _eds = eds;
        }

        /// <summary>The number of the connection in the device's configuration, from 1 on.</summary>
        public ushort ConnectionNumber { get; set; }
        public string ConnectionName { get; set; } = string.Empty;
        public string HelpString { get; set; } = string.Empty;
        public uint TriggerAndTransport { get; set; }
        public uint ConnectionParameters { get; set; }

        /// <summary>The requested packet interval in milliseconds (from the EDS entry's RPIs, else 10).</summary>
        public uint Rpi { get; set; } = 10;
        public uint OtSize { get; set; }
        public uint ToSize { get; set; }

        /// <summary>The assembly the target consumes (O->T) and the one it produces (T->O).</summary>
        public CIPAssembly ConsumingAssembly { get; set; }
        public CIPAssembly ProducingAssembly { get; set; }
        public CIPAssembly ProxyConfigAssembly { get; set; }
        public CIPAssembly TargetConfigAssembly { get; set; }
        public uint ProxyConfigSize { get; set; }
        public uint TargetConfigSize { get; set; }

        public EPath ConnectionPath { get; set; } = new EPath();

        /// <summary>The path as the EDS entry gives it, with its parameter placeholders.</summary>
        public EPath DefaultEdsPath { get; private set; } = new EPath();

        /// <summary>A connection whose path the user gives, not taken from the EDS file.</summary>
        public bool IsGenericConnection { get; private set; }

        /// <summary>
        /// Makes this a generic connection: an exclusive owner of transport class 1 with every trigger,
        /// fixed and variable sizes, the 32-bit run/idle header O->T and pure data T->O, every connection
        /// type and priority; its settings follow from these.
        /// </summary>
        public void GenericConnection()
        {
            IsGenericConnection = true;
            if (string.IsNullOrEmpty(ConnectionName))
                ConnectionName = Strings.GenericConnection;
            TriggerAndTransport = 0x04070002;
            ConnectionParameters = 0xFF77040F;
            UpdateDataFromEds();
        }

        /// <summary>Sets the connection path back to the EDS file's one.</summary>
        public void ResetPath()
        {
            ConnectionPath = new EPath();
            ConnectionPath.Clone(DefaultEdsPath);
        }

        /// <summary>The parameters that the EDS path names, with their values in the current path.</summary>
        public List<Tuple<CIPParameter, bool>> GetPathParameters() => ConnectionPath.ExtractParameters(_eds, DefaultEdsPath);

        /// <summary>The connection's values of configuration parameters, by parameter instance.</summary>
        public List<CIPParameter> ConfigParameters { get; } = new List<CIPParameter>();

        public CIPParameter GetConfigParameter(uint uiInstance) =>
            ConfigParameters.Find(param => param.ParameterInstance == uiInstance);

        /// <summary>
        /// Reads "trigger, parameters, O->T RPI, size, format, T->O RPI, size, format, proxy config
        /// size, format, target config size, format, name, help, path" of a ConnectionN entry. Sizes
        /// left empty are taken from the assemblies. False when the entry has too few fields.
        /// </summary>
        public bool ParseConnectionLine(string stLine, CIPEDSFile eds)
        {
            _eds = eds;
            string[] fields = CIPHelper.SplitLine(stLine);
            if (fields.Length < 15)
                return false;
            TriggerAndTransport = Number(fields[0]);
            ConnectionParameters = Number(fields[1]);
            ConsumingAssembly = eds.GetAssembly(fields[4].Trim());
            ProducingAssembly = eds.GetAssembly(fields[7].Trim());
            ProxyConfigAssembly = eds.GetAssembly(fields[9].Trim());
            TargetConfigAssembly = eds.GetAssembly(fields[11].Trim());
            OtSize = Size(fields[3], ConsumingAssembly);
            ToSize = Size(fields[6], ProducingAssembly);
            ProxyConfigSize = Size(fields[8], ProxyConfigAssembly);
            TargetConfigSize = Size(fields[10], TargetConfigAssembly);
            ConnectionName = fields[12].NormalizeEdsString() ?? string.Empty;
            HelpString = fields[13].NormalizeEdsString() ?? string.Empty;
            ConnectionPath = new EPath();
            ConnectionPath.SetEPath(fields[14].NormalizeEdsString() ?? string.Empty, true);
            DefaultEdsPath = new EPath();
            DefaultEdsPath.SetEPath(fields[14].NormalizeEdsString() ?? string.Empty, true);
            OtRpiValid = ReadRpi(fields[2], out uint uiOtRpi, out uint uiMinOtRpi, out uint uiMaxOtRpi);
            ToRpiValid = ReadRpi(fields[5], out uint uiToRpi, out uint uiMinToRpi, out uint uiMaxToRpi);
            OtRpi = uiOtRpi;
            ToRpi = uiToRpi;
            MinOtRpi = uiMinOtRpi;
            MinToRpi = uiMinToRpi;
            MaxRpi = Math.Min(uiMaxOtRpi, uiMaxToRpi);
            OtSizeParameter = SizeParameter(fields[3]);
            ToSizeParameter = SizeParameter(fields[6]);
            ProxyConfigParameterSize = SizeParameter(fields[8]);
            TargetConfigParameterSize = SizeParameter(fields[10]);
            OtFormat = fields[4].Trim();
            ToFormat = fields[7].Trim();
            OtSizeValid = fields[3].Trim().Length != 0;
            ToSizeValid = fields[6].Trim().Length != 0;
            UpdateDataFromEds();
            return true;
        }

        /// <summary>Writes the connection as the entry ConnectionN of a [Connection Manager] section.</summary>
        public void GetEdsContent(uint uiNumber, StringBuilder builder)
        {
            builder.AppendLine(string.Format(CultureInfo.InvariantCulture, "Connection{0} =", uiNumber));
            builder.AppendLineWithComment(string.Format("0x{0:X8},", TriggerAndTransport), "$ trigger and transport");
            builder.AppendLineWithComment(string.Format("0x{0:X8},", ConnectionParameters), "$ connection parameters");
            builder.AppendLineWithComment(string.Format("{0},{1},{2},", Rpi * 1000, OtSize, ConsumingAssembly?.AssemblyKey), "$ O->T RPI, size, format");
            builder.AppendLineWithComment(string.Format("{0},{1},{2},", Rpi * 1000, ToSize, ProducingAssembly?.AssemblyKey), "$ T->O RPI, size, format");
            builder.AppendLineWithComment(string.Format("{0},{1},", ProxyConfigAssembly != null ? ProxyConfigSize.ToString() : "", ProxyConfigAssembly?.AssemblyKey), "$ proxy config size, format");
            builder.AppendLineWithComment(string.Format("{0},{1},", TargetConfigAssembly != null ? TargetConfigSize.ToString() : "", TargetConfigAssembly?.AssemblyKey), "$ target config size, format");
            builder.AppendLineWithComment(string.Format("\"{0}\",", ConnectionName), "$ connection name");
            builder.AppendLineWithComment(string.Format("\"{0}\",", HelpString), "$ help string");
            builder.AppendLineWithComment(string.Format("\"{0}\";", ConnectionPath), "$ path");
        }

        private uint Number(string stField)
        {
            string st = stField.Trim();
            if (st.Length == 0)
                return 0;
            return _eds.TryParseValue(st.ToLowerInvariant().NormalizeNumericString(out NumberStyles style), style, out uint uiValue) ? uiValue : 0;
        }

        private uint Size(string stField, CIPAssembly assembly)
        {
            CIPParameter param = SizeParameter(stField);
            if (param != null)
                return ParameterNumber(param.GetDefaultValue(true));
            return stField.Trim().Length == 0 && assembly != null ? (uint)assembly.Size : Number(stField);
        }

        /// <summary>The parameter a size or RPI field names ("ParamN"), or null for a number or an empty field.</summary>
        private CIPParameter SizeParameter(string stField)
        {
            string st = stField.Trim();
            return st.StartsWith("param", StringComparison.OrdinalIgnoreCase) ? _eds?.GetParam(st) : null;
        }

        private static uint ParameterNumber(string stValue) =>
            uint.TryParse(stValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out uint uiValue) ? uiValue : 0;

        /// <summary>
        /// Reads an RPI field of the EDS entry (microseconds) in milliseconds: a number is the default,
        /// a parameter gives default, minimum and maximum. False for an empty field.
        /// </summary>
        private bool ReadRpi(string stField, out uint uiRpi, out uint uiMin, out uint uiMax)
        {
            uiMin = 1;
            uiMax = uint.MaxValue / 1000;
            uiRpi = 0;
            if (stField.Trim().Length == 0)
                return false;
            CIPParameter param = SizeParameter(stField);
            if (param == null)
            {
                uiRpi = Number(stField) / 1000;
                return true;
            }
            uiRpi = ParameterNumber(param.GetDefaultValue(true)) / 1000;
            if (param.Minimum.Length != 0)
                uiMin = Math.Max(1, ParameterNumber(param.GetMinimumValue(true)) / 1000);
            if (param.Maximum.Length != 0)
                uiMax = Math.Max(uiMin, ParameterNumber(param.GetMaximumValue(true)) / 1000);
            return true;
        }

        #region The EDS entry's trigger and transport and its connection parameters

        private static bool Bit(uint uiValue, int nBit) => (uiValue & (1u << nBit)) != 0;

        public uint EdsTriggerTransportMask => TriggerAndTransport;
        public uint EdsConnectionParams => ConnectionParameters;

        /// <summary>The transport classes of bits 0 to 15 of the trigger and transport.</summary>
        public TransportClasses SupportedTransportClasses => new TransportClasses(TriggerAndTransport);

        public bool SupportsTriggerCyclic => Bit(TriggerAndTransport, 16);
        public bool SupportsTriggerCoS => Bit(TriggerAndTransport, 17);
        public bool SupportsTriggerApplication => Bit(TriggerAndTransport, 18);

        /// <summary>The application type of bits 24 to 27: listen only, input only, exclusive owner, redundant owner.</summary>
        public ApplicationType EdsConnectionApplicationType
        {
            get
            {
                if (Bit(TriggerAndTransport, 24))
                    return ApplicationType.LISTENONLY;
                if (Bit(TriggerAndTransport, 25))
                    return ApplicationType.INPUTONLY;
                if (Bit(TriggerAndTransport, 27) && !Bit(TriggerAndTransport, 26))
                    return ApplicationType.REDUNDANTOWNER;
                return ApplicationType.EXCLUSIVEOWNER;
            }
        }

        /// <summary>Bit 31 of the trigger and transport: the target is the server of the connection.</summary>
        public ConnectionDirection EdsConnectionDirection =>
            Bit(TriggerAndTransport, 31) ? ConnectionDirection.SERVER : ConnectionDirection.CLIENT;

        public bool OtFixedSizeSupported => Bit(ConnectionParameters, 0);
        public bool OtVariableSizeSupported => Bit(ConnectionParameters, 1);
        public bool ToFixedSizeSupported => Bit(ConnectionParameters, 2);
        public bool ToVariableSizeSupported => Bit(ConnectionParameters, 3);

        /// <summary>The real time formats of bits 8 to 10 (O->T) and 12 to 14 (T->O).</summary>
        public RealTimeFormatType OtRealTimeFormatEds => RealTimeFormat((ConnectionParameters >> 8) & 0x7);
        public RealTimeFormatType ToRealTimeFormatEds => RealTimeFormat((ConnectionParameters >> 12) & 0x7);

        private static RealTimeFormatType RealTimeFormat(uint uiCode)
        {
            switch (uiCode)
            {
                case 0: return RealTimeFormatType.PURE_DATA;
                case 1: return RealTimeFormatType.IDLE_WITH_ZERO_LENGTH_PACKET;
                case 3: return RealTimeFormatType.HEARTBEAT;
                case 5: return RealTimeFormatType.SAFETY;
                default: return RealTimeFormatType.RUN_IDLE_32BIT;
            }
        }

        public bool OtNullSupported => Bit(ConnectionParameters, 16);
        public bool OtMulticastSupported => Bit(ConnectionParameters, 17);
        public bool OtPoint2PointSupported => Bit(ConnectionParameters, 18);
        public bool ToNullSupported => Bit(ConnectionParameters, 20);
        public bool ToMulticastSupported => Bit(ConnectionParameters, 21);
        public bool ToPoint2PointSupported => Bit(ConnectionParameters, 22);

        public bool OtLowPrioritySupported => Bit(ConnectionParameters, 24);
        public bool OtHighPrioritySupported => Bit(ConnectionParameters, 25);
        public bool OtScheduledPrioritySupported => Bit(ConnectionParameters, 26);
        public bool OtUrgentPrioritySupported => Bit(ConnectionParameters, 27);
        public bool ToLowPrioritySupported => Bit(ConnectionParameters, 28);
        public bool ToHighPrioritySupported => Bit(ConnectionParameters, 29);
        public bool ToScheduledPrioritySupported => Bit(ConnectionParameters, 30);
        public bool ToUrgentPrioritySupported => Bit(ConnectionParameters, 31);

        #endregion

        #region The connection's settings

        public ApplicationType ApplicationType { get; set; }
        public ConnectionDirection Direction { get; set; }
        public TransmissionTriggerType ProductionTriggerType { get; set; }
        public RealTimeFormatType OtRealTimeFormat { get; set; }
        public RealTimeFormatType ToRealTimeFormat { get; set; }
        public NetworkConnectionParameters OtNetworkConnectionParameters { get; set; } = new NetworkConnectionParameters();
        public NetworkConnectionParameters ToNetworkConnectionParameters { get; set; } = new NetworkConnectionParameters();

        /// <summary>The index of the timeout multiplier (0: x4, 1: x8, ...).</summary>
        public byte TimeoutMultiplier { get; set; }
        public uint HeartbeatMultiplier { get; set; } = 1;

        /// <summary>The transmission inhibit times of scanner and target, in milliseconds.</summary>
        public uint TransmissionInhibitScanner { get; set; }
        public uint TransmissionInhibitTarget { get; set; }

        /// <summary>The tag a symbolic (ANSI) connection path names.</summary>
        public string ConnectionTag { get; set; } = string.Empty;

        /// <summary>The assembly keys of the EDS entry's format fields, and whether its size fields are given.</summary>
        public string OtFormat { get; set; } = string.Empty;
        public string ToFormat { get; set; } = string.Empty;
        public bool OtSizeValid { get; set; }
        public bool ToSizeValid { get; set; }

        /// <summary>The RPIs of the EDS entry in milliseconds, whether it gives them, and their limits.</summary>
        public uint OtRpi { get; set; }
        public uint ToRpi { get; set; }
        public bool OtRpiValid { get; set; }
        public bool ToRpiValid { get; set; }
        public uint MinOtRpi { get; set; } = 1;
        public uint MinToRpi { get; set; } = 1;
        public uint MinRpi => Math.Max(1, Math.Max(MinOtRpi, MinToRpi));
        public uint MaxRpi { get; set; } = uint.MaxValue / 1000;

        /// <summary>The parameters the EDS entry names for its sizes, or null where it gives numbers.</summary>
        public CIPParameter OtSizeParameter { get; set; }
        public CIPParameter ToSizeParameter { get; set; }
        public CIPParameter ProxyConfigParameterSize { get; set; }
        public CIPParameter TargetConfigParameterSize { get; set; }

        public uint MinimumOtSize => SizeLimit(OtSizeParameter, true, 0);
        public uint MaximumOtSize => SizeLimit(OtSizeParameter, false, CIPConstants.MAX_OT_SIZE);
        public uint MinimumToSize => SizeLimit(ToSizeParameter, true, 0);
        public uint MaximumToSize => SizeLimit(ToSizeParameter, false, CIPConstants.MAX_TO_SIZE);

        private static uint SizeLimit(CIPParameter param, bool bMinimum, uint uiDefault)
        {
            if (param == null || (bMinimum ? param.Minimum : param.Maximum).Length == 0)
                return uiDefault;
            return ParameterNumber(bMinimum ? param.GetMinimumValue(true) : param.GetMaximumValue(true));
        }

        /// <summary>Whether both sizes lie within their limits.</summary>
        public bool CheckConnectionSizes() =>
            OtSize >= MinimumOtSize && OtSize <= MaximumOtSize && ToSize >= MinimumToSize && ToSize <= MaximumToSize;

        /// <summary>
        /// Sets the settings from the EDS entry: its application type and direction, the first trigger
        /// it supports, its real time formats, and per direction the connection type, priority and size type
        /// it supports (O->T point to point first, T->O multicast first, scheduled priority first).
        /// </summary>
        public void UpdateDataFromEds()
        {
            ApplicationType = EdsConnectionApplicationType;
            Direction = EdsConnectionDirection;
            ProductionTriggerType = SupportsTriggerCyclic || (!SupportsTriggerCoS && !SupportsTriggerApplication) ? TransmissionTriggerType.CYCLIC
                : SupportsTriggerCoS ? TransmissionTriggerType.CHANGEOFSTATE : TransmissionTriggerType.APPLICATION;
            OtRealTimeFormat = OtRealTimeFormatEds;
            ToRealTimeFormat = ToRealTimeFormatEds;
            OtNetworkConnectionParameters = new NetworkConnectionParameters
            {
                ConnectionType = OtPoint2PointSupported ? ConnectionType.POINT2POINT : OtMulticastSupported ? ConnectionType.MULTICAST : ConnectionType.NULL,
                Priority = Priority(OtLowPrioritySupported, OtHighPrioritySupported, OtScheduledPrioritySupported, OtUrgentPrioritySupported),
                SizeType = OtFixedSizeSupported || !OtVariableSizeSupported ? TransmissionType.FIXED : TransmissionType.VARIABLE,
                Size = (ushort)Math.Min(OtSize, ushort.MaxValue),
            };
            ToNetworkConnectionParameters = new NetworkConnectionParameters
            {
                ConnectionType = ToMulticastSupported ? ConnectionType.MULTICAST : ToPoint2PointSupported ? ConnectionType.POINT2POINT : ConnectionType.NULL,
                Priority = Priority(ToLowPrioritySupported, ToHighPrioritySupported, ToScheduledPrioritySupported, ToUrgentPrioritySupported),
                SizeType = ToFixedSizeSupported || !ToVariableSizeSupported ? TransmissionType.FIXED : TransmissionType.VARIABLE,
                Size = (ushort)Math.Min(ToSize, ushort.MaxValue),
            };
            if (OtRpiValid && ToRpiValid)
                Rpi = (OtRpi + ToRpi) / 2;
            else if (OtRpiValid || ToRpiValid)
                Rpi = OtRpiValid ? OtRpi : ToRpi;
            Rpi = Math.Min(Math.Max(Rpi, MinRpi), MaxRpi);
        }

        private static ConnectionPriority Priority(bool bLow, bool bHigh, bool bScheduled, bool bUrgent)
        {
            if (bScheduled || !(bLow || bHigh || bUrgent))
                return ConnectionPriority.SCHEDULED;
            if (bHigh)
                return ConnectionPriority.HIGH_PRIORITY;
            return bLow ? ConnectionPriority.LOW_PRIORITY : ConnectionPriority.URGENT;
        }

        /// <summary>Takes the user's settings of another connection (RPI, trigger, formats, network parameters, timeouts).</summary>
        public void CopySettingsFrom(EthernetIpConnection other)
        {
            if (other == null)
                return;
            Rpi = other.Rpi;
            ProductionTriggerType = other.ProductionTriggerType;
            OtRealTimeFormat = other.OtRealTimeFormat;
            ToRealTimeFormat = other.ToRealTimeFormat;
            OtNetworkConnectionParameters = (NetworkConnectionParameters)other.OtNetworkConnectionParameters.Clone();
            ToNetworkConnectionParameters = (NetworkConnectionParameters)other.ToNetworkConnectionParameters.Clone();
            TimeoutMultiplier = other.TimeoutMultiplier;
            HeartbeatMultiplier = other.HeartbeatMultiplier;
            TransmissionInhibitScanner = other.TransmissionInhibitScanner;
            TransmissionInhibitTarget = other.TransmissionInhibitTarget;
        }

        /// <summary>Whether the other connection stands for the same EDS entry: name, trigger and transport, parameters, assemblies and path.</summary>
        public bool EqualsConnection(EthernetIpConnection other) =>
            other != null && ConnectionName == other.ConnectionName && TriggerAndTransport == other.TriggerAndTransport
            && ConnectionParameters == other.ConnectionParameters
            && ConsumingAssembly?.AssemblyKey == other.ConsumingAssembly?.AssemblyKey
            && ProducingAssembly?.AssemblyKey == other.ProducingAssembly?.AssemblyKey
            && DefaultEdsPath.ToString() == other.DefaultEdsPath.ToString();

        /// <summary>Makes this connection a copy of another: its EDS entry and its settings.</summary>
        public void Clone(EthernetIpConnection original)
        {
            if (original == null)
                return;
            _eds = original._eds;
            ConnectionNumber = original.ConnectionNumber;
            ConnectionName = original.ConnectionName;
            HelpString = original.HelpString;
            TriggerAndTransport = original.TriggerAndTransport;
            ConnectionParameters = original.ConnectionParameters;
            OtSize = original.OtSize;
            ToSize = original.ToSize;
            ConsumingAssembly = original.ConsumingAssembly;
            ProducingAssembly = original.ProducingAssembly;
            ProxyConfigAssembly = original.ProxyConfigAssembly;
            TargetConfigAssembly = original.TargetConfigAssembly;
            ProxyConfigSize = original.ProxyConfigSize;
            TargetConfigSize = original.TargetConfigSize;
            ConnectionPath = new EPath();
            ConnectionPath.Clone(original.ConnectionPath);
            DefaultEdsPath = new EPath();
            DefaultEdsPath.Clone(original.DefaultEdsPath);
            IsGenericConnection = original.IsGenericConnection;
            ConfigParameters.Clear();
            ConfigParameters.AddRange(original.ConfigParameters);
            ApplicationType = original.ApplicationType;
            Direction = original.Direction;
            ConnectionTag = original.ConnectionTag;
            OtFormat = original.OtFormat;
            ToFormat = original.ToFormat;
            OtSizeValid = original.OtSizeValid;
            ToSizeValid = original.ToSizeValid;
            OtRpi = original.OtRpi;
            ToRpi = original.ToRpi;
            OtRpiValid = original.OtRpiValid;
            ToRpiValid = original.ToRpiValid;
            MinOtRpi = original.MinOtRpi;
            MinToRpi = original.MinToRpi;
            MaxRpi = original.MaxRpi;
            OtSizeParameter = original.OtSizeParameter;
            ToSizeParameter = original.ToSizeParameter;
            ProxyConfigParameterSize = original.ProxyConfigParameterSize;
            TargetConfigParameterSize = original.TargetConfigParameterSize;
            CopySettingsFrom(original);
        }

        #endregion
    }

    /// <summary>The transport classes a connection supports (bits 0 to 6 of its trigger and transport).</summary>
    public class TransportClasses
    {
        private readonly uint _uiMask;

        public TransportClasses(uint uiTriggerAndTransport)
        {
            _uiMask = uiTriggerAndTransport & 0xFFFF;
        }

        public bool Class0 => (_uiMask & 0x01) != 0;
        public bool Class1 => (_uiMask & 0x02) != 0;
        public bool Class2 => (_uiMask & 0x04) != 0;
        public bool Class3 => (_uiMask & 0x08) != 0;
    }
}
