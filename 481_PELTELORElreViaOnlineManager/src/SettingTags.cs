/*
 * Holds integer tag identifiers for setting requests and replies. The TAGNEST_ constants (134 to
 * 138) name nested groups, while the smaller values name individual fields inside them.
 */
namespace PELTELOR.ElreVia.OnlineManager
{
	internal static class SettingTags 
	{
		public const int	TAG_GET_STRING_VALUE = 0x0081;
		/// <summary>
		/// Only this response tag is typed ushort. Every other constant here is int.
		/// </summary>
		public const ushort TAG_GET_STRING_RESPONSE = (ushort) 1;  

		public const int 	TAGNEST_SETTINGS	= 134;
		public const int 	TAGNEST_SETTING_INFO = 135;
		public const int 	TAG_SETTG_CATEGORY	= 32;
		public const int 	TAG_SETTG_RESULT	= 21;
		public const int 	TAG_SETTG_COMPONENT	= 16;
		public const int 	TAG_SETTG_KEY	= 17;
		public const int 	TAG_SETTG_DESCRIPTION	= 33;
		public const int 	TA_SETTG_FLGAS	= 34;
		public const int 	TAGNEST_SETTG_SETTING_SELECTABLE	= 136;
		public const int 	TAG_SETTG_SELECTED	= 35;
		public const int 	TAG_SETTG_NUM_OF_SETTINGS	= 36;
		public const int 	TAGNEST_SETTG_SETTING_SELECTABLE_ENTRY	= 137;
		public const int 	TAG_SETTG_SETTING_FLAGS	= 49;
		public const int 	TAG_SETTG_SETTING_NAME	= 50;
		public const int 	TAG_SETTG_SETTING_DESCRIPTION	= 51;
		public const int 	TAGNEST_SETTG_SETTING_EDITABLE	= 138;
		/// <summary>
		/// Integer and string values use 64 to 67, and each default tag directly follows the tag
		/// for its current value.
		/// </summary>
		public const int 	TAG_SETTG_SETTING_VALUE_INT	= 64;
		public const int 	TAG_SETTG_SETTING_DEFAULTVALUE_INT	= 65;
		public const int 	TAG_SETTG_SETTING_VALUE_STRING	= 66;
		public const int 	TAG_SETTG_SETTING_DEFAULTVALUE_STRING	= 67;
		public const int 	TAG_SETTG_INT_VALUE	= 18;
		public const int 	TAG_SETTG_STRING_VALUE	= 19;
	}
}
