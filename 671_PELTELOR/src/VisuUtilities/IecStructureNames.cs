namespace VisuUtilities
{
    internal static class IecStructureNames
    {
        /// <summary>
        /// FrameParameterAssignment compares the child type name with this value to detect fonts.
        /// </summary>
        public const string Font = "VisuStructFont";

        /// <summary>Data type of the member <see cref="HtmlVisuElems.ToolTips"/></summary>
        public const string VisuFbComboboxArray = "VisuFbComboBoxArray";

        /// <summary>Data type of the member <see cref="HtmlVisuElems.DisplayTable"/></summary>
        public const string VisuFbElemTable = "VisuFbElemTable";
    }
}
