using System;

namespace PELTELOR.ElreVia.RepTool
{
    /// <summary>
    /// Constants for ProjectInfoObject.
    /// </summary>
    public static class ProjectInfoConstants
    {
        /// <summary>Title</summary>
        public const string TITLE = "Title";
        /// <summary>Version</summary>
        public const string VERSION = "Version";
        /// <summary>Author</summary>
        public const string AUTHOR = "Author";
        /// <summary>Company</summary>
        public const string COMPANY = "Company";
        /// <summary>Description</summary>
        public const string DESCRIPTION = "Description";
        /// <summary>Default Namespace</summary>
        public const string DEFAULTNAMESPACE = "DefaultNamespace";
        /// <summary>Library Categories</summary>
        public const string LIBRARYCATEGORIES = "LibraryCategories";
        /// <summary>Library Category Ids</summary>
        public const string LIBRARYCATEGORYIDS = "LibraryCategoryIds";
        /// <summary>Released</summary>
        public const string RELEASED = "Released";
    }
}
