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

        /// <summary>The requested packet interval in microseconds (the O->T one of the EDS, else the T->O one).</summary>
        public uint Rpi { get; set; }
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

        public void GenericConnection() => IsGenericConnection = true;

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
            uint otRpi = Number(fields[2]), toRpi = Number(fields[5]);
            Rpi = otRpi != 0 ? otRpi : toRpi;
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
            return true;
        }

        /// <summary>Writes the connection as the entry ConnectionN of a [Connection Manager] section.</summary>
        public void GetEdsContent(uint uiNumber, StringBuilder builder)
        {
            builder.AppendLine(string.Format(CultureInfo.InvariantCulture, "Connection{0} =", uiNumber));
            builder.AppendLineWithComment(string.Format("0x{0:X8},", TriggerAndTransport), "$ trigger and transport");
            builder.AppendLineWithComment(string.Format("0x{0:X8},", ConnectionParameters), "$ connection parameters");
            builder.AppendLineWithComment(string.Format("{0},{1},{2},", Rpi, OtSize, ConsumingAssembly?.AssemblyKey), "$ O->T RPI, size, format");
            builder.AppendLineWithComment(string.Format("{0},{1},{2},", Rpi, ToSize, ProducingAssembly?.AssemblyKey), "$ T->O RPI, size, format");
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

        private uint Size(string stField, CIPAssembly assembly) =>
            stField.Trim().Length == 0 && assembly != null ? (uint)assembly.Size : Number(stField);
    }

    /// <summary>An EtherNet/IP target device: its EDS file and connections.</summary>
    public class EthernetIPDevice : CIPDeviceBase
    {
        public EthernetIPDevice(IConnector con) : base(con)
        {
            _deviceType = CipEditorType.ETHERNETIP;
        }
    }
}
