/*
 * Holds fixed column indexes and command strings for tabular text list data.
 */
namespace PELTELOR.ElreVia.TextList
{
    #region Constants

    internal static class TextListConstants
    {
        public const int COLUMNINDEX_TEXTLISTNAME = 0;
        public const int COLUMNINDEX_ID = 1;
        public const int COLUMNINDEX_DEFAULT = 2;
        /// <summary>
        /// Language columns start at index 3, after the name, ID and default columns.
        /// </summary>
        public const int COLUMNINDEX_LANGUAGES_START = 3;

        /// <summary>
        /// A second column layout, where index 2 holds one of the replacement command strings
        /// below.
        /// </summary>
        public const int COLUMNINDEX_DEFAULT_OLD = 0;
        public const int COLUMNINDEX_DEFAULT_NEW = 1;
        public const int COLUMNINDEX_REPLACEMENT_COMMAND = 2;

        public const string REPLACEMENT_COMMAND_REPLACE = "REPLACE";
        public const string REPLACEMENT_COMMAND_REPLACE_AND_REMOVE = "REPLACE_AND_REMOVE";
    };
    #endregion
}
