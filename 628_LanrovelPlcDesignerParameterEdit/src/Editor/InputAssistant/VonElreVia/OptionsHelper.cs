using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Options;
using System.Collections;
using PELTELOR.ElreVia.InputAssistant;
using System.Drawing;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Components;

namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.InputAssistant.VonElreVia
{
    /// <summary>
    /// Helper for saving and loading options of Elrevia standard input assistant.
    /// </summary>
    abstract class OptionsHelper
    {
        // Option Structure
        private static readonly string SUB_KEY = "{92174B9E-275F-4a68-99F6-2EEA68E17CC2}";
        private static readonly string STRUCTURED_VIEW = "StructuredView";
        private static readonly string SHOW_DOCUMENTATION = "ShowDocumentation";
        private static readonly string INSERTWITHNAMESPACE = "InsertWithNamespace";
        private static readonly string WITH_ARGUMENTS = "WithArguments";
        private static readonly string WITH_ARGUMENTS_INDECLARATION = "WithArgumentsInDeclaration";
        private static readonly string SHOWORIGIN_COLUMN = "ShowOriginColumn";
        private static readonly string SHOWADDRESS_COLUMN = "ShowAddressColumn";
        private static readonly string SHOWTYPE_COLUMN = "ShowTypeColumn";
        private static readonly string SELECTED_CATEGORY = "SelectedCategory";
        private static readonly string SELECTED_CATEGORY_NAME = "SelectedCategoryName";
        private static readonly string SELECTED_ITEM = "SelectedItem";
        private static readonly string SELECTED_ITEMPATH = "SelectedItemPath";
        private static readonly string SELECTED_TAB = "SelectedTab";
        private static readonly string SELECTED_TEXTSEARCHFILTER = "SelectedTextSearchFilter";
        private static readonly string SORTED_COLUMN = "SortedColumn";
        private static readonly string SORT_ASCENDING = "SortAscending";
        private static readonly string DIALOG_SIZE = "DialogSize";
        private static readonly string COLUMN_WIDTHS = "ColumnWidths";

        public static readonly int nTABINDEX_TEXTSEARCH = 0;
        public static readonly int nTABINDEX_CATEGORIES = 1;

        //INT64 / UINT64 union
        private static Int64Union s_union64 = new Int64Union();
        private static char ITEMPATH_SEPARATOR = '/'; 
        #region Access

        /// <summary>
        /// The listview is switched into structured view, wenn true.
        /// </summary>
        public static bool StructuredView
        {
            get
            {
                if (!OptionKey.HasValue(STRUCTURED_VIEW, typeof(bool)))
                // option not yet stored: default value
                {
                    return true;
                }
                return (bool)OptionKey[STRUCTURED_VIEW];
            }

            set
            {
                OptionKey[STRUCTURED_VIEW] = value;
            }
        }

        /// <summary>
        /// The documentation field is shown, wenn true.
        /// </summary>
        public static bool ShowDocumentation
        {
            get
            {
                if (!OptionKey.HasValue(SHOW_DOCUMENTATION, typeof(bool)))
                // option not yet stored: default value
                {
                    return true;
                }
                return (bool)OptionKey[SHOW_DOCUMENTATION];
            }
            set { OptionKey[SHOW_DOCUMENTATION] = value; }
        }

        /// <summary>
        /// Size of Dialog
        /// </summary>
        public static Size DialogSize
        {
            // There is no default here, so callers must check HasDialogSize first; the unboxing
            // cast throws when the value is missing.
            get
            {
                // Width and height are stored in the two halves of the ulong; which half holds
                // which follows the union's field layout.
                s_union64.m_ulong = (ulong)OptionKey[DIALOG_SIZE];
                return new Size(s_union64.m_int0, s_union64.m_int1);
            }
            set
            {
                s_union64.m_int0 = value.Width;
                s_union64.m_int1 = value.Height;
                OptionKey[DIALOG_SIZE] = s_union64.m_ulong;
            }
        }

        /// <summary>
        /// The structure view is switched into namespace view with namespaces at top level, wenn true.
        /// </summary>
        public static bool InsertWithNamespace
        {
            get
            {
                if (!OptionKey.HasValue(INSERTWITHNAMESPACE, typeof(bool)))
                // option not yet stored: default value
                {
                    return false;
                }
                return (bool)OptionKey[INSERTWITHNAMESPACE];
            }

            set
            {
                OptionKey[INSERTWITHNAMESPACE] = value;
            }
        }

        /// <summary>
        /// The inserted parameter list will be placed after inserting a functionblock.
        /// </summary>
        /// <remarks>
        /// The Optionkey is defined locally to prevent conflicts with the input assistant
        /// </remarks>
        public static bool WithArgumentsInImplementation
        {
            get
            {
                if (!OptionKey.HasValue(WITH_ARGUMENTS, typeof(bool)))
                // option not yet stored: default value
                {
                    return true;
                }
            
                return (bool)OptionKey[WITH_ARGUMENTS];
            }
            set { OptionKey[WITH_ARGUMENTS] = value; }
        }

        /// <summary>
        /// The inserted parameter list will be placed after inserting a functionblock.
        /// </summary>
        /// <remarks>
        /// The Optionkey is defined locally to prevent conflicts with the input assistant
        /// </remarks>
        public static bool WithArgumentsInDeclaration
        {
            get
            {
                if (!OptionKey.HasValue(WITH_ARGUMENTS_INDECLARATION, typeof(bool)))
                // option not yet stored: default value
                {
                    return false;
                }

                return (bool)OptionKey[WITH_ARGUMENTS_INDECLARATION];
            }
            set { OptionKey[WITH_ARGUMENTS_INDECLARATION] = value; }
        }

        /// <summary>
        /// The address column is show if wenn true.
        /// </summary>
        public static bool ShowAddressColumn
        {
            get
            {
                if (!OptionKey.HasValue(SHOWADDRESS_COLUMN, typeof(bool)))
                // option not yet stored: default value
                {
                    return true;
                }

                return (bool)OptionKey[SHOWADDRESS_COLUMN];
            }

            set
            {
                OptionKey[SHOWADDRESS_COLUMN] = value;
            }
        }

        /// <summary>
        /// The orign column is show if wenn true.
        /// </summary>
        public static bool ShowOriginColumn
        {
            get
            {
                if (!OptionKey.HasValue(SHOWORIGIN_COLUMN, typeof(bool)))
                // option not yet stored: default value
                {
                    return true;
                }
                return (bool)OptionKey[SHOWORIGIN_COLUMN];
            }

            set
            {
                OptionKey[SHOWORIGIN_COLUMN] = value;
            }
        }

        /// <summary>
        /// The type column is shown if true.
        /// </summary>
        public static bool ShowTypeColumn
        {
            get
            {
                if (!OptionKey.HasValue(SHOWTYPE_COLUMN, typeof(bool)))
                    return true;

                return (bool)OptionKey[SHOWTYPE_COLUMN];
            }
            set
            {
                OptionKey[SHOWTYPE_COLUMN] = value;
            }
        }

        /// <summary>
        /// Gets or sets the Guid of the selected category
        /// </summary>
        public static Guid SelectedCategory
        {
            get
            {
                if (OptionKey.HasValue(SELECTED_CATEGORY, typeof(Guid)))
                {
                    return (Guid)OptionKey[SELECTED_CATEGORY];
                }
                return Guid.Empty;
            }
            set
            {
                OptionKey[SELECTED_CATEGORY] = value;
            }
        }

        /// <summary>
        /// Gets or sets the Selected category name
        /// </summary>
        public static string SelectedCategoryName
        {
            get
            {
                // A missing or non-string value reads back as empty, and setting null stores an
                // empty string.
                if (OptionKey.HasValue(SELECTED_CATEGORY_NAME, typeof(string)))
                {
                    return (string)OptionKey[SELECTED_CATEGORY_NAME];
                }
                return string.Empty;
            }
            set
            {
                if (value == null)
                    value = "";
                OptionKey[SELECTED_CATEGORY_NAME] = value;
            }
        }

        /// <summary>
        /// Gets or sets the Selected Filter Set for TextSearch
        /// </summary>
        public static Guid SelectedTextSearchFilter
        {
            get
            {
                if (OptionKey.HasValue(SELECTED_TEXTSEARCHFILTER, typeof(Guid)))
                {
                    return (Guid)OptionKey[SELECTED_TEXTSEARCHFILTER];
                }
                return Guid.Empty;
            }
            set
            {
                OptionKey[SELECTED_TEXTSEARCHFILTER] = value;
            }
        }


        /// <summary>
        /// Gets or sets the name of the selected item
        /// </summary>
        public static string SelectedItem
        {
            get
            {
                if (OptionKey.HasValue(SELECTED_ITEM, typeof(string)))
                {
                    return (string)OptionKey[SELECTED_ITEM];
                }
                return null;
            }
            set
            {
                if (value == null)
                    value = "";
                OptionKey[SELECTED_ITEM] = value;
            }
        }

        /// <summary>
        /// Splits on '/', so a path segment that itself contains '/' is read back as two segments.
        /// </summary>
        internal static IEnumerable<string> SelectedItemPath
        {
            get
            {
                if (OptionKey.HasValue(SELECTED_ITEMPATH, typeof(string)))
                {
                    return ((string)OptionKey[SELECTED_ITEMPATH]).Split(ITEMPATH_SEPARATOR);
                }
                return new string[] { };
            }
        }

        /// <summary>
        /// Gets or sets the Index of the visible Tabs (Text-Search or Category) 
        /// </summary>
        public static int SelectedTab
        {
            get
            {
                if (OptionKey.HasValue(SELECTED_TAB, typeof(int)))
                {
                    int nTab = (int)OptionKey[SELECTED_TAB];
                    // Any stored value other than the two known tab indices reads as the
                    // categories tab, and the setter stores invalid values the same way.
                    if (nTab == nTABINDEX_CATEGORIES || nTab == nTABINDEX_TEXTSEARCH)
                        return nTab;
                }
                return nTABINDEX_CATEGORIES;
            }
            set
            {
                if (value != nTABINDEX_CATEGORIES && value != nTABINDEX_TEXTSEARCH)
                    value = nTABINDEX_CATEGORIES;
                OptionKey[SELECTED_TAB] = value;
            }
        }

        /// <summary>
        /// Gets or sets the sorted column.
        /// </summary>
        public static InputAssistantItemModel.Columns SortedColumn
        {
            // Falls back to sorting by name when no column has been stored.
            get
            {
                if (OptionKey.HasValue(SORTED_COLUMN, typeof(InputAssistantItemModel.Columns)) && OptionKey[SORTED_COLUMN] != null)
                {
                    return (InputAssistantItemModel.Columns)OptionKey[SORTED_COLUMN];
                }
                return InputAssistantItemModel.Columns.NAME;
            }
            set
            {
                OptionKey[SORTED_COLUMN] = value;
            }
        }

        /// <summary>
        /// The Items in Input Assistant are sorted ascending, wenn true.
        /// </summary>
        public static bool SortAscending
        {
            get
            {
                if (!OptionKey.HasValue(SORT_ASCENDING, typeof(bool)))
                // option not yet stored: default value
                {
                    return true;
                }
                return (bool)OptionKey[SORT_ASCENDING];
            }

            set
            {
                OptionKey[SORT_ASCENDING] = value;
            }
        }
        #endregion //access

        /// <summary>
        /// Calls CreateSubKey on every access; this code relies on it returning the existing subkey
        /// when there is one.
        /// </summary>
        private static IOptionKey OptionKey
        {
            get
            {
                return (IOptionKey)APEnvironment.OptionStorage.GetRootKey(OptionRoot.HKCU_EXTERNAL).CreateSubKey(SUB_KEY);
            }
        }

        /// <summary>
        /// Gets a flag wether dialog size is saved already.
        /// </summary>
        /// <returns></returns>
        public static bool HasDialogSize()
        {
            return OptionKey.HasValue(DIALOG_SIZE, typeof(ulong));
        }

        /// <summary>
        /// Saves the column width
        /// </summary>
        /// <param name="column"></param>
        /// <param name="nWidth"></param>
        public static void SaveColumnWidth(InputAssistantItemModel.Columns column, int nWidth)
        {
            // Widths are kept in their own subkey, one value per column, named by the enum value's
            // text.
            IOptionKey widthKey = OptionKey.HasSubKey(COLUMN_WIDTHS) ? (IOptionKey)OptionKey.OpenSubKey(COLUMN_WIDTHS) : (IOptionKey)OptionKey.CreateSubKey(COLUMN_WIDTHS);
            widthKey[column.ToString()] = nWidth;
        }

        /// <summary>
        /// Gets the the currently saved column width. -1 if no width saved yet.
        /// </summary>
        /// <param name="column"></param>
        /// <returns></returns>
        public static int ReadColumnWidth(InputAssistantItemModel.Columns column)
        {
            if (OptionKey.HasSubKey(COLUMN_WIDTHS))
            {
                IOptionKey widthKey = (IOptionKey)OptionKey.OpenSubKey(COLUMN_WIDTHS);
                if (widthKey.HasValue(column.ToString(), typeof(int)))
                {
                    return (int)widthKey[column.ToString()];
                }
                return -1;
            }
            return -1;
        }

        /// <summary>
        /// Gets the filter of a specific category from the option storage
        /// </summary>
        /// <param name="category"></param>
        /// <returns></returns>
        public static Filter GetCategoryFilter(IInputAssistantCategory category)
        {
            if (category == null)
                return Filter.FilterNone;
            TypeGuidAttribute attr = TypeGuidAttribute.FromObject(category);
            if (attr != null && attr.Guid != Guid.Empty)
            {
                // The key is the category guid followed by "_Filter", so each category keeps its
                // own filter.
                string stKey = attr.Guid.ToString() + "_Filter";
                if (OptionKey.HasValue(stKey, typeof(Filter)))
                {
                    return (Filter)OptionKey[stKey];
                }
            }
            return Filter.FilterNone;
        }

        /// <summary>
        /// Sets the filter of a specific category to the option storage
        /// </summary>
        /// <param name="category"></param>
        /// <param name="filter"></param>
        public static void SetCategoryFilter(IInputAssistantCategory category, Filter filter)
        {
            if (category != null)
            {
                TypeGuidAttribute attr = TypeGuidAttribute.FromObject(category);
                if (attr != null && attr.Guid != Guid.Empty)
                {
                    string stKey = attr.Guid.ToString() + "_Filter";
                    OptionKey[stKey] = filter;
                }
            }
        }

        /// <summary>
        /// Joins the qualified names with '/', falling back to the plain name; an empty sequence
        /// stores an empty string.
        /// </summary>
        internal static void SetSelectedItemPath(IEnumerable<IInputAssistantItem> selectedItemPath)
        {
            LStringBuilder stb = new LStringBuilder();
            if (selectedItemPath.Any())
            {
                bool bSeperatorFlag = false;
                foreach (IInputAssistantItem item in selectedItemPath)
                {
                    if (bSeperatorFlag)
                        stb.Append(ITEMPATH_SEPARATOR);
                    stb.Append(string.IsNullOrEmpty(item.QualifiedName) ? item.Name : item.QualifiedName);
                    bSeperatorFlag = true;
                }
            }
            OptionKey[SELECTED_ITEMPATH] = stb.ToString();
        }
    }
}
