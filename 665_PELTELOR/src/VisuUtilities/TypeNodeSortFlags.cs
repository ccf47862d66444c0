/*
 * Three integer sort constants: element name 10, element type 20, frame references 80.
 */
namespace VisuUtilities
{
    static class TypeNodeSortFlags
    {
        public const int SORT_FLAG_ELEMENT_NAME =  10;
        public const int SORT_FLAG_ELEMENT_TYPE = 20;
        public const int SORT_FLAG_FRAME_REFERENCES = 80;
    }
}
