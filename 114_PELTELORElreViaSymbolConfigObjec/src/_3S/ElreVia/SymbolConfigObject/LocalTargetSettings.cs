/*
 * Provides static accessors for the target settings that the symbol configuration code reads, such
 * as symbol configuration options, the runtime version and memory layout values. Each property
 * looks up its setting through the global target settings provider by a backslash-separated path.
 * The lookup runs again on every access and nothing is cached. The wizard reads
 * IncludeOpcUaInformation and AllowCallsThroughOpcUa as strings and parses them into
 * SymbolConfigOpcUaTargetSetting values.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.SymbolConfigObject {
  [TypeGuid("{1B22AE46-0B5C-42DC-94A6-71C7B7376850}")]
  public class LocalTargetSettings : ITargetSettingsUser {
    /// <summary>
    /// Returns the registered setting descriptor, not its value. Callers must still read the value
    /// for a specific device, for example with GetStringValue.
    /// </summary>
    internal static IRegisteredTargetSetting GenerateAsSeparateApplication {
      get {
        return APEnvironment.TargetSettingsProvider.GetSetting("symbolconfiguration\\generate_as_separate_application");
      }
    }

    internal static IRegisteredTargetSetting TransferXMLOnly {
      get {
        return APEnvironment.TargetSettingsProvider.GetSetting("symbolconfiguration\\transfer_xml_only");
      }
    }

    internal static IRegisteredTargetSetting TransferXML {
      get {
        return APEnvironment.TargetSettingsProvider.GetSetting("symbolconfiguration\\transfer_xml");
      }
    }

    internal static IRegisteredTargetSetting TransferIecVarAccessCode {
      get {
        return APEnvironment.TargetSettingsProvider.GetSetting("symbolconfiguration\\transfer_code");
      }
    }

    internal static IRegisteredTargetSetting GenerateAddressInfo {
      get {
        return APEnvironment.TargetSettingsProvider.GetSetting("symbolconfiguration\\generate_address_info");
      }
    }

    internal static IRegisteredTargetSetting MaxAreaSize {
      get {
        return APEnvironment.TargetSettingsProvider.GetSetting("symbolconfiguration\\max-area-size");
      }
    }

    /// <summary>
    /// The wizard reads this as a string for the containing device and parses it case-insensitively
    /// into SymbolConfigOpcUaTargetSetting. A null or unparsable string is treated as Default.
    /// </summary>
    internal static IRegisteredTargetSetting IncludeOpcUaInformation {
      get {
        return APEnvironment.TargetSettingsProvider.GetSetting("symbolconfiguration\\include_opcua_information");
      }
    }

    /// <summary>
    /// The wizard lets OPC UA calls through only when this parses to a value other than Default or
    /// Off.
    /// </summary>
    internal static IRegisteredTargetSetting AllowCallsThroughOpcUa {
      get {
        return APEnvironment.TargetSettingsProvider.GetSetting("symbolconfiguration\\allow_calls_through_opcua");
      }
    }

    // Not a SymbolConfig setting, but is also useful for us.
    internal static IRegisteredTargetSetting RuntimeVersion {
      get {
        return APEnvironment.TargetSettingsProvider.GetSetting("runtime_identification\\version");
      }
    }

    /// <summary>
    /// The settings below use the "memory-layout" path group rather than "symbolconfiguration".
    /// </summary>
    internal static IRegisteredTargetSetting ByteAddressing {
      get {
        return APEnvironment.TargetSettingsProvider.GetSetting("memory-layout\\byte-addressing");
      }
    }

    internal static IRegisteredTargetSetting BitWordAddressing {
      get {
        return APEnvironment.TargetSettingsProvider.GetSetting("memory-layout\\bit-word-addressing");
      }
    }

    internal static IRegisteredTargetSetting MemorySize {
      get {
        return APEnvironment.TargetSettingsProvider.GetSetting("memory-layout\\memory-size");
      }
    }

    internal static IRegisteredTargetSetting InputSize {
      get {
        return APEnvironment.TargetSettingsProvider.GetSetting("memory-layout\\input-size");
      }
    }

    internal static IRegisteredTargetSetting OutputSize {
      get {
        return APEnvironment.TargetSettingsProvider.GetSetting("memory-layout\\output-size");
      }
    }
  }
}
