namespace VisuUtilities
{
    /// <summary>
    /// Class consisting the names of structures in iec visualization library.
    /// </summary>
    internal static class IecStructureNames
    {
        /// <summary>
        /// Type names from the IEC visualization library; they must match the library exactly.
        /// </summary>
        public const string Font = "VisuStructFont";
        public const string VisuFbComboboxArray = "VisuFbComboBoxArray";
        public const string VisuFbElemTable = "VisuFbElemTable";
    }
}
