namespace VisuUtilities
{
    /// <summary>
    /// The lower bits select the primary sort order and the higher bits add further criteria.
    /// Values from both groups can be combined.
    /// </summary>
    internal static class TypeNodeSortFlags
    {
        // Lower bits:

        // sort a visualement list according to the alphabetical order (of element-names)
        public const int SORT_FLAG_ELEMENT_NAME = 0x000A; 

        // sort a visualement list according to the element types. The element-type order is from the constructor of the visualement.
        public const int SORT_FLAG_ELEMENT_TYPE = 0x0014; 


        // Higher bits:
        // additional sort criterion, to sort after types etc. 

        // the referenced visualments are sorted behind the frame-references 
        // only used for the access order
        public const int SORT_FLAG_FRAME_REFERENCES = 0x0050;

    }
}
