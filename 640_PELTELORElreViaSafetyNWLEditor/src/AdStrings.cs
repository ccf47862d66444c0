/*
 * Forwards the names and descriptions for the safety network editor's command category, function
 * block category, POU editor factory and option editor to matching StringsSafety members, with no
 * caching or fallback.
 */
using PELTELOR.ElreVia.Safety;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
	/// <summary>
	/// Localized strings used by the editor.
	/// </summary>
	internal static class AdStrings
	{
		/// <summary>
		/// Each getter reads StringsSafety on every call, so callers get its current value each
		/// time.
		/// </summary>
		public static string CommandCategoryDescription
		{
			get
			{
				return StringsSafety.NWLCommandCategory_Description;
			}
		}
		
		
		public static string CommandCategoryName
		{
			get
			{
				return StringsSafety.NWLCommandCategory_Name;
			}
		}
		
		
		public static string FunctionBlocksCategoryDescription
		{
			get
			{
				return StringsSafety.NWLFunctionBlocksCategory_Description;
			}
		}
		
		
		public static string FunctionBlocksCategoryName
		{
			get
			{
				return StringsSafety.NWLFunctionBlocksCategory_Name;
			}
		}
		

		public static string POUEditorFactoryDescription
		{
			get
			{
				return StringsSafety.NWLPOUEditorFactory_Description;
			}
		}
		
		
		public static string POUEditorFactoryName
		{
			get
			{
				return StringsSafety.NWLPOUEditorFactory_Name;
			}
		}
		
		
		/// <summary>
		/// Unlike the pairs above, the option editor pair reads StringsSafety members without the
		/// NWL prefix.
		/// </summary>
		public static string OptionEditorDescription
		{
			get
			{
				return StringsSafety.OptionEditor_Description;
			}
		}
		
		
		public static string OptionEditorName
		{
			get
			{
				return StringsSafety.OptionEditor_Name;
			}
		}
	}
}
