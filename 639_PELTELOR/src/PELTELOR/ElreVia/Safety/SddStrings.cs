// Written from its callers: the element, attribute and value names of the safety device description (SDD) file
// that the logical I/O and application objects read. The names the ESI converter (477) writes are the ones it
// serializes (safety_device_facet, protocol_info, io_structure, channel, bit_offset, ...); the rest follow them. The
// safety configuration in the controller's device description (DeviceInfo/Custom/SafetyConfig/...) is named as
// IOHelpers' comment on it gives the nodes.
namespace PELTELOR.ElreVia.Safety
{
    /// <summary>
    /// Holds only string constants. Element and attribute names in XML are case-sensitive, so any
    /// caller that compares these with names read from a file depends on each value keeping its
    /// exact spelling and casing. Because they are const, each value is copied into the code that
    /// uses it when that code is compiled.
    /// </summary>
    internal static class SddStrings
    {
        /// <summary>
        /// The SDD names are lower case with underscores, while DeviceInfo, Custom and SafetyConfig
        /// are mixed case. The two sets cannot be brought to one style without changing what they
        /// match.
        /// </summary>
        internal const string NODE_DEVICE_FACET = "safety_device_facet";
        internal const string NODE_INFO = "info";
        internal const string NODE_FILE_ID = "file_id";
        internal const string NODE_DEVICEINFO = "DeviceInfo";
        internal const string NODE_CREATOR = "creator_info";
        internal const string NODE_PROT_INFO = "protocol_info";
        internal const string NODE_PROT_TYPE = "protocol_type";
        internal const string NODE_STACK_PARAMS_INFO = "stack_params_info";
        internal const string NODE_IOSTRUCURE = "io_structure";
        internal const string NODE_INPUTS = "inputs";
        internal const string NODE_OUTPUTS = "outputs";
        internal const string NODE_CHANNEL = "channel";
        internal const string NODE_PARAMETERS = "parameters";
        internal const string NODE_PARAMS_FACET = "params_facet";
        /// <summary>
        /// A hyphen inside an XML name is allowed, so this value and the component reference name
        /// below can be used as element names as they are.
        /// </summary>
        internal const string NODE_PARAM_SECTION = "SafetyConfig-ParamSection";
        internal const string NODE_BLOB_SECTION = "blob_section";
        internal const string NODE_CONFIG_SECTION = "protocol_config";
        internal const string NODE_LANGUAGES = "languages";
        internal const string NODE_LANGUAGE = "language";
        /// <summary>
        /// NODE_TEXT and TYPE_TEXT both hold "text". They are separate constants, so changing one
        /// leaves the other as it is.
        /// </summary>
        internal const string NODE_TEXT = "text";
        internal const string NODE_CUSTOM = "Custom";
        internal const string NODE_SAFETY_CONFIG = "SafetyConfig";
        internal const string NODE_SAFETY_CONFIG_PARAM = "SafetyConfigParam";
        internal const string NODE_PROT_PARAMS = "ProtocolParams";
        internal const string NODE_DEV_PARAMS = "DeviceParams";
        internal const string NODE_PARAM_IDS = "param_ids";
        internal const string NODE_COMPONENT = "SafetyConfig-PrametrizedComponentReference";
        internal const string NODE_IDENT = "ident";

        internal const string ATTR_NAME = "name";
        internal const string ATTR_TYPE = "type";
        internal const string ATTR_KEY = "key";
        internal const string ATTR_PATH = "path";
        internal const string ATTR_PARAMID = "param_id";
        internal const string ATTR_START_ID = "start_id";
        internal const string ATTR_END_ID = "end_id";
        internal const string ATTR_BIT_OFFS = "bit_offset";
        internal const string ATTR_BIT_LEN = "bit_length";
        internal const string ATTR_FAILSAFE = "fail_safe";
        internal const string ATTR_PRITATRO = "pritatro";
        internal const string ATTR_LOGICAL_TYPE = "logical_type";
        internal const string ATTR_ELEMENTS = "elements";
        internal const string ATTR_DESCR = "description";
        internal const string ATTR_UNIT = "unit";
        internal const string ATTR_ID = "id";
        internal const string ATTR_DEFAULT = "default_value";
        internal const string ATTR_HIDE = "hide";
        internal const string ATTR_READONLY = "read_only";
        internal const string ATTR_SIGNED = "signed";
        internal const string ATTR_DISPLAY_FORMAT = "display_format";
        internal const string ATTR_VALUE = "value";
        internal const string ATTR_LOWER = "lower";
        internal const string ATTR_UPPER = "upper";
        internal const string ATTR_BLOB_SIZE = "blob_size";
        internal const string NODE_PARAM = "param";
        internal const string NODE_ENUM_VALUE = "enum_value";
        internal const string NODE_RANGE = "range";

        /// <summary>
        /// The type values are lower case, so in an ordinal comparison "byte" matches and "Byte" or
        /// "BYTE" does not.
        /// </summary>
        internal const string TYPE_BYTE = "byte";
        internal const string TYPE_WORD = "word";
        internal const string TYPE_DWORD = "dword";
        internal const string TYPE_INT32 = "int32";
        internal const string TYPE_INT64 = "int64";
        internal const string TYPE_TEXT = "text";
        internal const string TYPE_BLOB = "blob";

        /// <summary>
        /// These prefixes are mixed case ("In", "Out", "Bit"). SafetyCodeWriter.GenerateMappingFB
        /// does not take them from here; it spells out its own upper-case "IN_" and "OUT_" for
        /// block names.
        /// </summary>
        internal const string PREFIX_CH_IN = "In";
        internal const string PREFIX_CH_OUT = "Out";
        internal const string PREFIX_BIT = "Bit";
        internal const string FORMAT_HEX = "hex";
        /// <summary>
        /// These are lower case, while bool.ToString() gives "True" and "False", so an ordinal
        /// comparison with a formatted bool fails. bool.TryParse, which
        /// SafetyCodeWriter.SetFailSafe uses, accepts either casing.
        /// </summary>
        internal const string BOOL_TRUE = "true";
        internal const string BOOL_FALSE = "false";
    }
}
