using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.OptionStorageWin;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
	/// <summary>
	/// Options for Smart Coding. Including:
	/// - Enable/Disable pre-compile check
	/// - Enable/Disable AutoDeclare
	/// - Enable/Disable IntelliSense
	/// - Enable/Disable Auto-Format
	/// - Enable/Disable automatic names for function blocks
	/// </summary>
	internal static class SmartCodingOptionsHelper
	{
		/// <summary>
		/// Property for Precom checck option
		/// </summary>
		public static bool EnablePreCompileCheck
		{
			get
			{
				// Each getter defaults to enabled when nothing is stored, except
				// EnableCoolIntelliSense, which defaults to false.
				return OptionKey.HasValue(ENABLE_PRECOMCHECK, typeof(bool)) ?  (bool) OptionKey[ENABLE_PRECOMCHECK] : true;
			}
			set
			{
				OptionKey[ENABLE_PRECOMCHECK] = value;
			}
		}

		/// <summary>
		/// Property for AutoDeclare
		/// </summary>
		public static bool EnableAutoDeclare
		{
			get
			{
				return OptionKey.HasValue(ENABLE_AUTODECLARE, typeof(bool)) ?  (bool) OptionKey[ENABLE_AUTODECLARE] : true;
			}
			set
			{
				OptionKey[ENABLE_AUTODECLARE] = value;
			}
		}

		/// <summary>
		/// Property for IntelliSense
		/// </summary>
		public static bool EnableIntelliSense
		{
			get
			{
				return OptionKey.HasValue(ENABLE_INTELLISENSE, typeof(bool)) ?  (bool) OptionKey[ENABLE_INTELLISENSE] : true;
			}
			set
			{
				OptionKey[ENABLE_INTELLISENSE] = value;
			}
		}

		/// <summary>
		/// Property for Cool IntelliSense
		/// </summary>
		public static bool EnableCoolIntelliSense
		{
			get
			{
				// Defaults to false unlike the other switches, so this feature is off until
				// explicitly turned on.
				return OptionKey.HasValue(ENABLE_COOLINTELLISENSE, typeof(bool)) ?  (bool) OptionKey[ENABLE_COOLINTELLISENSE] : false;
			}
			set
			{
				OptionKey[ENABLE_COOLINTELLISENSE] = value;
			}
		}

		/// <summary>
		/// Property for AutoFormat
		/// </summary>
		public static bool EnableAutoFormat
		{
			get
			{
				return OptionKey.HasValue(ENABLE_AUTOFORMAT, typeof(bool)) ?  (bool) OptionKey[ENABLE_AUTOFORMAT] : true;
			}
			set
			{
				OptionKey[ENABLE_AUTOFORMAT] = value;
			}
		}
		
		/// <summary>
		/// Property for automatic name of function blocks
		/// </summary>
		public static bool EnableFBAutoName
		{
			get
			{
				return OptionKey.HasValue(ENABLE_FBAUTONAME, typeof(bool)) ?  (bool) OptionKey[ENABLE_FBAUTONAME] : true;
			}
			set
			{
				OptionKey[ENABLE_FBAUTONAME] = value;
			}
		}
		
		/// <summary>
		/// IOptionkey for SmartCoding
		/// </summary>
		private static IOptionKey OptionKey
		{
			get
			{
				// Stored under the Tools root rather than the document root, so these switches
				// apply across documents instead of per document.
				return APEnvironment.OptionStorage.GetRootKey(OptionRoot.Tools).CreateSubKey(SUB_KEY);
			}
		}
			
		/// <summary>
		/// The value names are persisted strings; changing one makes existing user settings
		/// unreachable and resets that switch to its default.
		/// </summary>
		readonly private static string	SUB_KEY = "{24F0D403-55B9-41af-A07F-8C46BDAEEF8E}";
		readonly private static string	ENABLE_AUTODECLARE = "EnableAutoDeclare";
		readonly private static string	ENABLE_INTELLISENSE = "EnableIntelliSense";
		readonly private static string	ENABLE_COOLINTELLISENSE = "EnableCoolIntelliSense";
		readonly private static string	ENABLE_AUTOFORMAT = "EnableAutoFormat";
		/// <summary>
		/// The stored name carries a plural form that differs from the property name; both must
		/// stay as they are to keep saved settings.
		/// </summary>
		readonly private static string	ENABLE_FBAUTONAME = "EnableFBAutoNames";
		readonly private static string	ENABLE_PRECOMCHECK = "EnablePrecomCheck";
		
	}
}
