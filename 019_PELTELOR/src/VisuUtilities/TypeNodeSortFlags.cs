namespace VisuUtilities
{
    /// <summary>
    /// Class containing the flags for sorting type variable nodes.
    /// </summary>
    internal static class TypeNodeSortFlags
    {
        /// <summary>
        /// The gaps between values leave room for new flags in between without renumbering.
        /// </summary>
        public const int SORT_FLAG_ELEMENT_NAME = 10;
        public const int SORT_FLAG_ELEMENT_TYPE = 20;
        public const int SORT_FLAG_FRAME_REFERENCES = 80;
    }
}
