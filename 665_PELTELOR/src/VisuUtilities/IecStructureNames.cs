/*
 * Three type name strings; note that the combobox value is spelled VisuFbComboBoxArray, with a
 * capital B.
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
