using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ELREVIA.LadderEditor
{
    /// <summary>
    /// The ladder editor's options, declared by no part and written from its callers (the option page and the
    /// monitoring): kept in the user's option storage under the editor's type guid; each getter returns its default
    /// while no value of its type is stored. The defaults lie within the option page's ranges.
    /// </summary>
    internal static class OptionsHelper
    {
        private const string SUB_KEY = "{19C56ACD-13BE-4739-830A-F38189818524}";

        private const string SHOW_OPERAND_ADDRESSES = "ShowOperandAddresses";
        private const string SHOW_OPERAND_COMMENTS = "ShowOperandComments";
        private const string SHOW_OPERAND_SYMBOL_COMMENTS = "ShowOperandSymbolComments";
        private const string OPERAND_MAX_AVG_CHARS_PER_LINE = "OperandMaxAvgCharsPerLine";
        private const string OPERAND_MAX_LINE_COUNT = "OperandMaxLineCount";
        private const string SHOW_NETWORK_TITLE = "ShowNetworkTitle";
        private const string SHOW_NETWORK_COMMENT = "ShowNetworkComment";
        private const string SHOW_ICON = "ShowIcon";
        private const string MONITORING_FLOAT_PRECISION = "MonitoringFloatPrecision";
        private const string MONITORING_STRING_LENGTH = "MonitoringStringLength";
        private const string INSERT_BLOCKS_WITH_EN_ENO = "InsertBlocksWithEnEno";
        private const string SHOW_NETWORK_SEPARATORS = "ShowNetworkSeparators";
        private const string FEATURE_LINK_VIA_VARIABLE_DEFAULT_NAME = "FeatureLinkViaVariableDefaultName";

        internal static IOptionKey OptionKey
        {
            get { return APEnvironment.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(SUB_KEY); }
        }

        public static bool ShowOperandAddresses
        {
            get { return Get(SHOW_OPERAND_ADDRESSES, true); }
            set { OptionKey[SHOW_OPERAND_ADDRESSES] = value; }
        }

        public static bool ShowOperandComments
        {
            get { return Get(SHOW_OPERAND_COMMENTS, true); }
            set { OptionKey[SHOW_OPERAND_COMMENTS] = value; }
        }

        public static bool ShowOperandSymbolComments
        {
            get { return Get(SHOW_OPERAND_SYMBOL_COMMENTS, true); }
            set { OptionKey[SHOW_OPERAND_SYMBOL_COMMENTS] = value; }
        }

        public static int OperandMaxAvgCharsPerLine
        {
            get { return Get(OPERAND_MAX_AVG_CHARS_PER_LINE, 20); }
            set { OptionKey[OPERAND_MAX_AVG_CHARS_PER_LINE] = value; }
        }

        public static int OperandMaxLineCount
        {
            get { return Get(OPERAND_MAX_LINE_COUNT, 3); }
            set { OptionKey[OPERAND_MAX_LINE_COUNT] = value; }
        }

        public static bool ShowNetworkTitle
        {
            get { return Get(SHOW_NETWORK_TITLE, true); }
            set { OptionKey[SHOW_NETWORK_TITLE] = value; }
        }

        public static bool ShowNetworkComment
        {
            get { return Get(SHOW_NETWORK_COMMENT, true); }
            set { OptionKey[SHOW_NETWORK_COMMENT] = value; }
        }

        public static bool ShowNetworkSeparators
        {
            get { return Get(SHOW_NETWORK_SEPARATORS, true); }
            set { OptionKey[SHOW_NETWORK_SEPARATORS] = value; }
        }

        /// <summary>The variable name the link-via-variable command proposes first.</summary>
        public static string FeatureLinkViaVariableDefaultName
        {
            get { return OptionKey.HasValue(FEATURE_LINK_VIA_VARIABLE_DEFAULT_NAME, typeof(string)) ? (string)OptionKey[FEATURE_LINK_VIA_VARIABLE_DEFAULT_NAME] : "Link"; }
            set { OptionKey[FEATURE_LINK_VIA_VARIABLE_DEFAULT_NAME] = value; }
        }

        public static bool ShowIcon
        {
            get { return Get(SHOW_ICON, true); }
            set { OptionKey[SHOW_ICON] = value; }
        }

        /// <summary>Significant digits of a REAL or LREAL monitoring value (1..20 on the option page).</summary>
        public static int MonitoringFloatPrecision
        {
            get { return Get(MONITORING_FLOAT_PRECISION, 6); }
            set { OptionKey[MONITORING_FLOAT_PRECISION] = value; }
        }

        /// <summary>Characters of a string monitoring value shown before it is cut (0..80 on the option page).</summary>
        public static int MonitoringStringLength
        {
            get { return Get(MONITORING_STRING_LENGTH, 40); }
            set { OptionKey[MONITORING_STRING_LENGTH] = value; }
        }

        /// <summary>Whether a block dropped from the toolbox gets EN and ENO pins.</summary>
        public static bool InsertBlocksWithEnEno
        {
            get { return Get(INSERT_BLOCKS_WITH_EN_ENO, false); }
        }

        private static T Get<T>(string name, T defaultValue)
        {
            IOptionKey key = OptionKey;
            return key.HasValue(name, typeof(T)) ? (T)key[name] : defaultValue;
        }
    }
}
