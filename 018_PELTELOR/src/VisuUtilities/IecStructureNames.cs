/*
 * Holds three IEC structure type names as strings.
 */
namespace VisuUtilities
{
    static class IecStructureNames
    {
        public const string Font = "VisuStructFont";
        public const string VisuFbComboboxArray = "VisuFbComboBoxArray";
        public const string VisuFbElemTable = "VisuFbElemTable";
    }
}
