/*
 * Integer sort-flag constants for type nodes, with values 10, 20 and 80.
 */
namespace VisuUtilities
{
    internal static class TypeNodeSortFlags
    {
        public const int SORT_FLAG_ELEMENT_NAME = 10;
        public const int SORT_FLAG_ELEMENT_TYPE = 20;
        public const int SORT_FLAG_FRAME_REFERENCES = 80;
    }
}
