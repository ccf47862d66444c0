using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.InputAssistant
{
	/// <summary>
	/// Has static members for accessing the Input Assistant options.
	/// </summary>
	internal abstract class OptionsHelper
	{
        /// <summary>
        /// zero based tab index of Text Search
        /// </summary>
	    public static readonly int nTABINDEX_TEXTSEARCH = 0;
        /// <summary>
        /// zero based tab index of categories
        /// </summary>
	    public static readonly int nTABINDEX_CATEGORIES = 1;

		#region Option names / Option storing

		/// <summary>
		/// All options live under this fixed sub key of the current user's root, so changing it
		/// makes every previously stored setting unreadable and the defaults apply again.
		/// </summary>
		private static readonly string SUB_KEY = "{92174B9E-275F-4a68-99F6-2EEA68E17CC2}";
		/// <summary>
		/// These names are the stored value names; renaming one loses the value saved under the old
		/// name.
		/// </summary>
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
		
		#endregion

		#region Public properties

        /// <summary>
        /// A flag whether to use the structured or the list view.
        /// </summary>
        public static bool StructuredView
        {
            // Each getter falls back to its default when the value is missing or has a different
            // type, so a value stored with another type is ignored rather than cast.
            get { return (OptionKey.HasValue(STRUCTURED_VIEW, typeof(bool)) ? (bool)OptionKey[STRUCTURED_VIEW] : true); }
            set { OptionKey[STRUCTURED_VIEW] = value; }
        }

		/// <summary>
		/// A flag whether to show the item documentation.
		/// </summary>
		public static bool ShowDocumentation
		{
			get { return (OptionKey.HasValue(SHOW_DOCUMENTATION, typeof(bool)) ? (bool)OptionKey[SHOW_DOCUMENTATION] : true); }
			set { OptionKey[SHOW_DOCUMENTATION] = value; }
		}

        /// <summary>
        /// Determines wether a dialog size exists
        /// </summary>
        /// <returns>true if a size exists</returns>
        public static bool HasDialogSize()
        {
            return OptionKey.HasValue(DIALOG_SIZE, typeof(UInt64));
        }

        /// <summary>
        /// A single static union is shared by the DialogSize getter and setter, so concurrent calls
        /// from more than one thread could mix their halves.
        /// </summary>
        private static Int64Union s_union64;

        /// <summary>
        /// The stored size of the Input Assistant dialog
        /// </summary>
        public static Size DialogSize
        {
            // The getter reads the value without checking it, so callers must test HasDialogSize
            // first; a missing or non-UInt64 value makes the cast throw.
            get
            {
                s_union64.m_ulong = (UInt64)OptionKey[DIALOG_SIZE];
                return new Size(s_union64.m_int0, s_union64.m_int1);
            }
            set 
            {
                // Width goes into the first 32-bit half and Height into the second, and the getter
                // reads them back in the same order; swapping either side would transpose the
                // stored size.
                s_union64.m_int0 = value.Width;
                s_union64.m_int1 = value.Height;
                OptionKey[DIALOG_SIZE] = s_union64.m_ulong; 
            }
        }

		/// <summary>
		/// Insert with namespace
		/// </summary>
		public static bool InsertWithNamespace
		{
            // Unlike most flags here, this one defaults to false.
            get { return OptionKey.HasValue(INSERTWITHNAMESPACE, typeof(bool)) ? (bool)OptionKey[INSERTWITHNAMESPACE] : false; }
            set { OptionKey[INSERTWITHNAMESPACE] = value; }
		}

        /// <summary>
        /// A flag whether to show the copy the item with arguments into the implementation
        /// </summary>
        public static bool WithArgumentsInImplementation
        {
            // The property name says implementation, but the value is stored under the older
            // WithArguments name, so keep that name to preserve saved settings.
            get { return OptionKey.HasValue(WITH_ARGUMENTS, typeof(bool)) ? (bool)OptionKey[WITH_ARGUMENTS] : true; }
            set { OptionKey[WITH_ARGUMENTS] = value; }
        }

        /// <summary>
        /// A flag whether to show the copy the item with arguments into the declaration
        /// </summary>
        public static bool WithArgumentsInDeclaration
        {
            get { return OptionKey.HasValue(WITH_ARGUMENTS_INDECLARATION, typeof(bool)) ? (bool)OptionKey[WITH_ARGUMENTS_INDECLARATION] : false; }
            set { OptionKey[WITH_ARGUMENTS_INDECLARATION] = value; }
        }

		/// <summary>
		/// A flag whether to show the address part column.
		/// </summary>
		public static bool ShowAddressColumn
		{
			get { return (OptionKey.HasValue(SHOWADDRESS_COLUMN, typeof(bool)) ? (bool)OptionKey[SHOWADDRESS_COLUMN] : true); }
            set { OptionKey[SHOWADDRESS_COLUMN] = value; }
		}

		/// <summary>
		/// A flag whether to show the Origin column.
		/// </summary>
		public static bool ShowOriginColumn
		{
			get { return (OptionKey.HasValue(SHOWORIGIN_COLUMN, typeof(bool)) ? (bool)OptionKey[SHOWORIGIN_COLUMN] : true); }
			set { OptionKey[SHOWORIGIN_COLUMN] = value; }
		}

		/// <summary>
		/// A flag whether to show the Type column.
		/// </summary>
		public static bool ShowTypeColumn
		{
			get { return (OptionKey.HasValue(SHOWTYPE_COLUMN, typeof(bool)) ? (bool)OptionKey[SHOWTYPE_COLUMN] : true); }
			set { OptionKey[SHOWTYPE_COLUMN] = value; }
		}

		/// <summary>
		/// Save the given value to registry, associated with the given column.
		/// </summary>
		public static void SaveColumnWidth(InputAssistantItemModel.Columns column, int nWidth)
		{
			// The column widths are kept in their own sub key, created on first save, with one
			// value per column named after the enum member's ToString.
			IOptionKey optionKey;
			if (!OptionKey.HasSubKey(COLUMN_WIDTHS))
				optionKey = OptionKey.CreateSubKey(COLUMN_WIDTHS);
			else
				optionKey = OptionKey.OpenSubKey(COLUMN_WIDTHS);
			// Renaming an enum member changes the value name, so a width saved under the old name
			// is no longer found and ReadColumnWidth reports -1.
			optionKey[column.ToString()] = nWidth;
		}

		/// <summary>
		/// Read the column width assigned to the given column from registry. If no value is stored in the registry, returns -1.
		/// </summary>
		public static int ReadColumnWidth(InputAssistantItemModel.Columns column)
		{
			if (OptionKey.HasSubKey(COLUMN_WIDTHS))
			{
				IOptionKey optionKey = OptionKey.OpenSubKey(COLUMN_WIDTHS);
				if (optionKey.HasValue(column.ToString(), typeof(int)))
					return (int)optionKey[column.ToString()];
				else
					return -1;
			}
			// -1 signals that no width is stored, either because the sub key does not exist or
			// because this column has no int value in it.
			return -1;
		}

		/// <summary>
		/// The GUID of the category which is currently selected.
		/// </summary>
		public static Guid SelectedCategory
		{
			get
			{
				if (OptionKey.HasValue(SELECTED_CATEGORY, typeof(Guid)))
					return (Guid)OptionKey[SELECTED_CATEGORY];
				else
					return Guid.Empty;
			}
			set { OptionKey[SELECTED_CATEGORY] = value; }
		}

		/// <summary>
		/// This property stores the path name of the category returned by _cmd_GetInputAssistantCategories.
		/// </summary>
		public static string SelectedCategoryName
		{
			get
			{
				if (OptionKey.HasValue(SELECTED_CATEGORY_NAME, typeof(string)))
					return (string)OptionKey[SELECTED_CATEGORY_NAME];
				else
					return string.Empty;
			}
			set
			{
				// A null name is stored as an empty string, and the getter also returns empty when
				// nothing is stored, so null never comes back.
				if (value == null)
					value = "";
				OptionKey[SELECTED_CATEGORY_NAME] = value;
			}
		}

		/// <summary>
		/// The GUID of the category, which is currently selected within Text Search
		/// ( as every Filter implements IInputAssistantCategory )
		/// </summary>
		public static Guid SelectedTextSearchFilter
		{
			get
			{
				if (OptionKey.HasValue(SELECTED_TEXTSEARCHFILTER, typeof(Guid)))
					return (Guid)OptionKey[SELECTED_TEXTSEARCHFILTER];
				else
					return Guid.Empty;
			}
			set { OptionKey[SELECTED_TEXTSEARCHFILTER] = value; }
		}

		/// <summary>
		/// Get the Filter from the given IInputAssistantCategory
		/// </summary>
		public static Filter GetCategoryFilter(IInputAssistantCategory category)
		{
			if (category == null)
				return Filter.All;
			// The filter is keyed by the category type's GUID plus "_Filter", e.g.
			// "<guid>_Filter"; a category without a TypeGuidAttribute or with an empty GUID always
			// gets Filter.All and can never store one.
			TypeGuidAttribute attr = TypeGuidAttribute.FromObject(category);
			if ((attr != null) && (attr.Guid != Guid.Empty))
			{
				string stKey = attr.Guid.ToString() + "_Filter";
				if (OptionKey.HasValue(stKey, typeof(Filter)))
					return (Filter)OptionKey[stKey];
			}
			return Filter.All;
		}

		/// <summary>
		/// Set the Filter from the given IInputAssistantCategory
		/// </summary>
		public static void SetCategoryFilter(IInputAssistantCategory category, Filter filter)
		{
			if (category == null)
				return;
			TypeGuidAttribute attr = TypeGuidAttribute.FromObject(category);
			if ((attr != null) && (attr.Guid != Guid.Empty))
			{
				string stKey = attr.Guid.ToString() + "_Filter";
				OptionKey[stKey] = filter;
			}
		}
		
		/// <summary>
		/// The Identifier of the item (see IInputAssistantItem.Identifier) which is currently selected.
		/// </summary>
		public static string SelectedItem
		{
			get { return (OptionKey.HasValue(SELECTED_ITEM, typeof(string)) ? (string)OptionKey[SELECTED_ITEM] : null); }
			set
			{
				// Null is stored as an empty string, but the getter returns null only when no
				// value exists at all, so after clearing, callers see "" rather than null.
				if (value == null)
					value = "";
				OptionKey[SELECTED_ITEM] = value;
			}
		}

		/// <summary>
		/// The Identifiers of the items corresponsing to the current ItemTree selection, delimited by <see cref="ITEMPATH_SEPARATOR"/>
		/// </summary>
		internal static void SetSelectedItemPath(IEnumerable<IInputAssistantItem> selectedItemPath)
		{
			LStringBuilder stSelectedItemPath = new LStringBuilder();
			if (selectedItemPath.Any<IInputAssistantItem>())
			{
				// The flag is false for the first item and true afterwards, so the separator goes
				// only between names, e.g. "A/B/C".
				bool bFirstEntry = false;
				foreach (IInputAssistantItem item in selectedItemPath)
				{
					if (bFirstEntry)
						stSelectedItemPath.Append(ITEMPATH_SEPARATOR);
					// The qualified name is preferred and the plain name is used when it is null
					// or empty.
					stSelectedItemPath.Append(string.IsNullOrEmpty(item.QualifiedName)?item.Name:item.QualifiedName);
					bFirstEntry = true;
				}
			} 
			// An empty sequence stores an empty string, which reads back through SelectedItemPath
			// as one empty element, not as an empty sequence.
			OptionKey[SELECTED_ITEMPATH] = stSelectedItemPath.ToString();
		}

		internal static IEnumerable<string> SelectedItemPath
		{
			// Names that themselves contain '/' are split into extra segments when read back.
			get { return (OptionKey.HasValue(SELECTED_ITEMPATH, typeof(string)) ? ((string)OptionKey[SELECTED_ITEMPATH]).Split(ITEMPATH_SEPARATOR) : new string[0]); }
		}

		static char ITEMPATH_SEPARATOR = '/';

		/// <summary>
		/// The zero based index of the selected tab pane (0 - Text Search, 1 - Categories)
		/// </summary>
		public static int SelectedTab
		{
			get
			{
				if (OptionKey.HasValue(SELECTED_TAB, typeof(int)))
				{
					int nValue = (int)OptionKey[SELECTED_TAB];
					// Any stored index other than the two known tabs is treated as invalid and
					// Categories is returned; the setter clamps the same way, so only 0 or 1 is
					// ever stored.
					if ((nValue == nTABINDEX_CATEGORIES) || (nValue == nTABINDEX_TEXTSEARCH))
						return nValue;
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
		/// The Column the items are currently sorted after.
		/// </summary>
		public static InputAssistantItemModel.Columns SortedColumn
		{
            get
            {
                // A missing, mistyped or null value falls back to sorting by NAME.
                if (OptionKey.HasValue(SORTED_COLUMN, typeof(InputAssistantItemModel.Columns)) && OptionKey[SORTED_COLUMN] != null)
                    return (InputAssistantItemModel.Columns)OptionKey[SORTED_COLUMN];
                else
                    return InputAssistantItemModel.Columns.NAME;
            }
			set { OptionKey[SORTED_COLUMN] = value; }
		}

		/// <summary>
		/// The ascending order flag.
		/// </summary>
		public static bool SortAscending
		{
			get { return (OptionKey.HasValue(SORT_ASCENDING, typeof(bool)) ? (bool)OptionKey[SORT_ASCENDING] : true); }
			set { OptionKey[SORT_ASCENDING] = value; }
		}
		#endregion

		#region Private stuff

		/// <summary>
		/// Gets the option key that contains the option values of this component.
		/// </summary>
		private static IOptionKey OptionKey
		{
			// CreateSubKey runs on every property access, so the key is created on first use and
			// no reference is cached between calls.
			get { return APEnvironment.OptionStorage.GetRootKey(OptionRoot.CurrentUserInCurrentSystem).CreateSubKey(SUB_KEY); }
		}
		#endregion

	}
}
