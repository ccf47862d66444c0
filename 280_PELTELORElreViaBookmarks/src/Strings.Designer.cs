#define CODE_ANALYSIS

namespace PELTELOR.ElreVia.Bookmarks
{
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Resources;

    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0"), DebuggerNonUserCode]
    internal class Strings
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Strings()
        {
        }

        

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new ResourceManager("PELTELOR.ElreVia.Bookmarks.Strings", typeof(Strings).Assembly);
                }
                return resourceMan;
            }
        }


        internal static string BookmarkCommandCategoryDescription
        {
            get
            {
                return ResourceManager.GetString("BookmarkCommandCategoryDescription", resourceCulture);
            }
        }

        internal static string BookmarkCommandCategoryText
        {
            get
            {
                return ResourceManager.GetString("BookmarkCommandCategoryText", resourceCulture);
            }
        }

        internal static string BookmarksViewCaption
        {
            get
            {
                return ResourceManager.GetString("BookmarksViewCaption", resourceCulture);
            }
        }

        internal static string BookmarksViewFactoryDescription
        {
            get
            {
                return ResourceManager.GetString("BookmarksViewFactoryDescription", resourceCulture);
            }
        }

        internal static string BookmarksViewFactoryName
        {
            get
            {
                return ResourceManager.GetString("BookmarksViewFactoryName", resourceCulture);
            }
        }

        internal static string ClearBookmarksCommandDescription
        {
            get
            {
                return ResourceManager.GetString("ClearBookmarksCommandDescription", resourceCulture);
            }
        }

        internal static string ClearBookmarksCommandName
        {
            get
            {
                return ResourceManager.GetString("ClearBookmarksCommandName", resourceCulture);
            }
        }

        internal static string ClearBookmarksGlobalCommandDescription
        {
            get
            {
                return ResourceManager.GetString("ClearBookmarksGlobalCommandDescription", resourceCulture);
            }
        }

        internal static string ClearBookmarksGlobalCommandName
        {
            get
            {
                return ResourceManager.GetString("ClearBookmarksGlobalCommandName", resourceCulture);
            }
        }

        internal static string ClearBookmarksGlobalConfirm
        {
            get
            {
                return ResourceManager.GetString("ClearBookmarksGlobalConfirm", resourceCulture);
            }
        }

        internal static string ClearBookmarksSelected
        {
            get
            {
                return ResourceManager.GetString("ClearBookmarksSelected", resourceCulture);
            }
        }

        internal static string Column_BookmarkName
        {
            get
            {
                return ResourceManager.GetString("Column_BookmarkName", resourceCulture);
            }
        }

        internal static string Column_Object
        {
            get
            {
                return ResourceManager.GetString("Column_Object", resourceCulture);
            }
        }

        internal static string Column_Position
        {
            get
            {
                return ResourceManager.GetString("Column_Position", resourceCulture);
            }
        }

        internal static string DefaultBookmarkName
        {
            get
            {
                return ResourceManager.GetString("DefaultBookmarkName", resourceCulture);
            }
        }

        internal static string NextBookmarkCommandDescription
        {
            get
            {
                return ResourceManager.GetString("NextBookmarkCommandDescription", resourceCulture);
            }
        }

        internal static string NextBookmarkCommandName
        {
            get
            {
                return ResourceManager.GetString("NextBookmarkCommandName", resourceCulture);
            }
        }

        internal static string NextBookmarkGlobalCommandDescription
        {
            get
            {
                return ResourceManager.GetString("NextBookmarkGlobalCommandDescription", resourceCulture);
            }
        }

        internal static string NextBookmarkGlobalCommandName
        {
            get
            {
                return ResourceManager.GetString("NextBookmarkGlobalCommandName", resourceCulture);
            }
        }

        internal static string PreviousBookmarkCommandDescription
        {
            get
            {
                return ResourceManager.GetString("PreviousBookmarkCommandDescription", resourceCulture);
            }
        }

        internal static string PreviousBookmarkCommandName
        {
            get
            {
                return ResourceManager.GetString("PreviousBookmarkCommandName", resourceCulture);
            }
        }

        internal static string PreviousBookmarkGlobalCommandDescription
        {
            get
            {
                return ResourceManager.GetString("PreviousBookmarkGlobalCommandDescription", resourceCulture);
            }
        }

        internal static string PreviousBookmarkGlobalCommandName
        {
            get
            {
                return ResourceManager.GetString("PreviousBookmarkGlobalCommandName", resourceCulture);
            }
        }

        internal static string ToggleBookmarkCommandDescription
        {
            get
            {
                return ResourceManager.GetString("ToggleBookmarkCommandDescription", resourceCulture);
            }
        }

        internal static string ToggleBookmarkCommandName
        {
            get
            {
                return ResourceManager.GetString("ToggleBookmarkCommandName", resourceCulture);
            }
        }

        internal static string ViewBookmarksCommandDescription
        {
            get
            {
                return ResourceManager.GetString("ViewBookmarksCommandDescription", resourceCulture);
            }
        }

        internal static string ViewBookmarksCommandName
        {
            get
            {
                return ResourceManager.GetString("ViewBookmarksCommandName", resourceCulture);
            }
        }
    }
}
