using PELTELOR.ElreVia.Core.Components;
using System;

namespace PELTELOR.ElreVia.SymbolConfigObject
{
    /// <summary>
    /// OPC UA target setting of a symbol config object
    /// </summary>
    public enum SymbolConfigOpcUaTargetSetting
    {
        /// <summary>
        /// No setting
        /// </summary>
        [ReleasedEnumMember]
        None = 0,
        /// <summary>
        /// Forced
        /// </summary>
        [ReleasedEnumMember]
        Forced = 1,
        /// <summary>
        /// Enabled
        /// </summary>
        [ReleasedEnumMember]
        Enabled = 2,
        /// <summary>
        /// Allowed
        /// </summary>
        [ReleasedEnumMember]
        Allowed = 3,
        /// <summary>
        /// Forbidden
        /// </summary>
        [ReleasedEnumMember]
        Forbidden = 4,

        // The target-setting values the symbol configuration object (114) reads (parsed by name,
        // ignoring case).
        Default = None,
        Supported = Allowed,
        Unsupported = Forbidden,
        Force = Forced,
        On = Enabled,
        Off = Forbidden,

        // The names the symbol configuration editor (234) shows them under: not fixed by the target
        // (its choice is free), fixed on, fixed off.
        Automatic = None,
        Unknown = None,
        AlwaysEnabled = Forced,
        MustSupport = Forced,
        AlwaysDisabled = Forbidden,
        DoNotSupport = Forbidden,
    }

    /// <summary>
    /// Symbol config object interface fixing runtime import settings
    /// </summary>
    [ReleasedInterface]
    public interface ISymbolConfigObject13 : ISymbolConfigObject12
    {
        /// <summary>
        /// Generate as separate application
        /// </summary>
        bool GenerateAsSeparateApplication { get; }

        /// <summary>
        /// Only XML
        /// </summary>
        bool TransferXMLOnly { get; }

        /// <summary>
        /// Address info
        /// </summary>
        bool GenerateAddressInfo { get; }

        /// <summary>
        /// Get OPC UA target settings.
        /// </summary>
        /// <param name="opcUa">the opcua settings</param>
        /// <param name="allowCalls">the call settings</param>
        /// <param name="warningAction">the optional warning log</param>
        void GetOpcUaTargetSettings(out SymbolConfigOpcUaTargetSetting opcUa, out SymbolConfigOpcUaTargetSetting allowCalls, Action<string> warningAction = null);
    }
}
