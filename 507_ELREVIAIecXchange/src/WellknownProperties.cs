namespace ELREVIA.IecXchange
{
    /// <summary>
    /// Contains the list of well known library properties
    /// </summary>
    internal static class WellknownProperties
    {
        /// <summary>
        /// Property names as plain strings; lookups against library properties match on these exact
        /// spellings.
        /// </summary>
        internal const string TITLE = "Title";
        internal const string VERSION = "Version";
        internal const string AUTHOR = "Author";
        internal const string COMPANY = "Company";
        internal const string DESCRIPTION = "Description";
        internal const string RELEASED = "Released";
    }
}
