/*
 * Defines string keys, grouped by static class, for painter margin and connector colours, for
 * constant and forced flags, and for an online value with its type.
 */
namespace PELTELOR.ElreVia.SafetyNWLEditor
{
    public static class NWLNetworkCellContentTypes
    {
        /// <summary>
        /// Declared static readonly rather than const, so other assemblies read the value at run
        /// time instead of compiling it in.
        /// </summary>
        public static readonly string       PAINTER_MARGIN_COLOR    = "PainterMarginColor";
    }

    /// <summary>
    /// Inhalttypen für die NWLMonitoringTextCell
    /// </summary>
    public static class ConnectorContentTypes
    {
        public static readonly string PAINTER_CONNECTOR_COLOR = "PainterConnectorColor";
    }

    public static class NWLMonitoringTextCellContentTypes
    {
        public static readonly string CONSTANT = "IsConstant";
        public static readonly string FORCED = "IsForced";
    }
    public static class OnlineValueContentTypes
    {
        public static readonly string ONLINE_VALUE = "OnlineValue";
        public static readonly string ONLINE_VALUE_TYPE = "OnlineValueType";
    }
}
