/*
 * Exposes the smart coding switches as static bool properties stored under their own sub key of
 * the COMMON option root. Each getter gets its default from the form of its test: those written as
 * !HasValue || value stay on until a false is stored (pre-compile check, auto declare,
 * IntelliSense, auto format, symbol highlighting), while those written as HasValue && value stay
 * off until a true is stored.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.IECTextEditor
{
	abstract class SmartCodingOptionsHelper
	{


		const string ENABLE_AUTODECLARE			= "EnableAutoDeclare";
		const string ENABLE_INTELLISENSE		= "EnableIntelliSense";
		const string ENABLE_COOLINTELLISENSE	= "EnableCoolIntelliSense";
		const string ENABLE_INTELLISENSEWITHNAMESPACE = "EnableIntelliSenseWithNamespace";
		const string ENABLE_AUTOFORMAT			= "EnableAutoFormat";
		const string ENABLE_PRECOMCHECK			= "EnablePrecomCheck";
		const string ENABLE_HIGHLIGHTSYMBOLS	= "EnableSymbolHighlighting";

		const string ENABLE_LEGACY_AUTODECLARE	= "EnableLegacyAutoDeclare";

		/// <summary>
		/// Name of the sub key in the option storage where the smart coding option values are stored
		/// </summary>
		public const string SUB_KEY = @"{24F0D403-55B9-41af-A07F-8C46BDAEEF8E}";

		public static bool EnablePreCompileCheck
		{
			get
			{
				// The storage key EnablePrecomCheck differs from the property name; saved settings
				// are found only through the key string, so the string must stay as it is.
				return !OptionKey.HasValue(ENABLE_PRECOMCHECK, typeof(bool)) || (bool)OptionKey[ENABLE_PRECOMCHECK];
			}
			set
			{
				OptionKey[ENABLE_PRECOMCHECK] = value;
			}
		}

		public static bool EnableAutoDeclare
		{
			get
			{
				return !OptionKey.HasValue(ENABLE_AUTODECLARE, typeof(bool)) || (bool)OptionKey[ENABLE_AUTODECLARE];
			}
			set
			{
				OptionKey[ENABLE_AUTODECLARE] = value;
			}
		}

		/// <summary>
		/// Legacy auto declare uses a key separate from EnableAutoDeclare and defaults to off, so
		/// both can be on at once; this class does not make them exclusive.
		/// </summary>
		public static bool EnableLegacyAutoDeclare
		{
			get
			{
				return OptionKey.HasValue(ENABLE_LEGACY_AUTODECLARE, typeof(bool)) && (bool)OptionKey[ENABLE_LEGACY_AUTODECLARE];
			}
			set
			{
				OptionKey[ENABLE_LEGACY_AUTODECLARE] = value;
			}
		}

		public static bool EnableIntelliSense
		{
			get
			{
				return !OptionKey.HasValue(ENABLE_INTELLISENSE, typeof(bool)) || (bool)OptionKey[ENABLE_INTELLISENSE];
			}
			set
			{
				OptionKey[ENABLE_INTELLISENSE] = value;
			}
		}

		public static bool EnableCoolIntelliSense
		{
			get
			{
				return OptionKey.HasValue(ENABLE_COOLINTELLISENSE, typeof(bool)) && (bool)OptionKey[ENABLE_COOLINTELLISENSE];
			}
			set
			{
				OptionKey[ENABLE_COOLINTELLISENSE] = value;
			}
		}

		public static bool EnableIntelliSenseWithNamespace
		{
			get
			{
				return OptionKey.HasValue(ENABLE_INTELLISENSEWITHNAMESPACE, typeof(bool)) && (bool)OptionKey[ENABLE_INTELLISENSEWITHNAMESPACE];
			}
			set
			{
				OptionKey[ENABLE_INTELLISENSEWITHNAMESPACE] = value;
			}
		}

		public static bool EnableAutoFormat
		{
			get
			{
				return !OptionKey.HasValue(ENABLE_AUTOFORMAT, typeof(bool)) || (bool)OptionKey[ENABLE_AUTOFORMAT];
			}
			set
			{
				OptionKey[ENABLE_AUTOFORMAT] = value;
			}
		}

		public static bool HighlightSymbols
		{
			get
			{
				// Stored under EnableSymbolHighlighting, a key name that differs from this
				// property name.
				return !OptionKey.HasValue(ENABLE_HIGHLIGHTSYMBOLS, typeof(bool)) || (bool)OptionKey[ENABLE_HIGHLIGHTSYMBOLS];
			}
			set
			{
				OptionKey[ENABLE_HIGHLIGHTSYMBOLS] = value;
			}
		}

		static IOptionKey OptionKey
		{
			get
			{
				// As in the other helpers, the key is looked up again on every property access, so
				// each getter reads the storage twice.
				return APEnvironment.OptionStorage.GetRootKey(OptionRoot.COMMON).CreateSubKey(SUB_KEY);
			}
		}
	}
}
