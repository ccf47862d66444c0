/*
 * Reads and writes each smart coding setting as a named value under one subkey of the current
 * user's option storage. Each getter first checks that a value of the expected type exists; if it
 * is missing or of another type, the getter returns a built-in default. Setters store the value
 * unconditionally. SmartCodingExportableOption exports this same subkey, so both classes depend on
 * SUB_KEY.
 */
using PELTELOR.ElreVia.Core;
using System;
using System.Linq;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.SmartCodingOptions
{
	/// <summary>
	/// Convenience wrapper for the option storage of this platform.
	/// </summary>
	internal abstract class OptionsHelper
	{

		/// <summary>
		/// These are value names inside SUB_KEY. Renaming one stops previously stored settings from
		/// being read, and the setting falls back to its default.
		/// </summary>
		private static readonly string ENABLE_AUTODECLARE = "EnableAutoDeclare";
		private static readonly string ENABLE_SHOWALLINSTANCEVARS = "ShowAllInstanceVars";
		private static readonly string ENABLE_INTELLISENSE = "EnableIntelliSense";
		private static readonly string ENABLE_COOLINTELLISENSE = "EnableCoolIntelliSense";
		private static readonly string ENABLE_INTELLISENSEWITHNAMESPACE = "EnableIntelliSenseWithNamespace";
		private static readonly string ENABLE_AUTOFORMAT = "EnableAutoFormat";
		private static readonly string ENABLE_AUTOCROSSREF = "EnableAutoCrossRef";
		/// <summary>
		/// The stored name differs from the property name EnablePreCompileCheck. Existing stored
		/// values are found by this name.
		/// </summary>
		private static readonly string ENABLE_PRECOMCHECK = "EnablePrecomCheck";
		private static readonly string ENABLE_SHOWSYSTEMSYMBOLS = "EnableShowSystemSymbols";
		private static readonly string ENABLE_HIGHLIGHTSYMBOLS = "EnableSymbolHighlighting";
        private static readonly string ENABLE_LEGACY_AUTODECLARE = "EnableLegacyAutoDeclare";
        private static readonly string MAX_DEGREE_OF_PARALLELISM = "MaxDegreeOfParallelism";
        /// <summary>
        /// SmartCodingExportableOption uses this as its export path.
        /// </summary>
        internal static readonly string SUB_KEY = "{24F0D403-55B9-41af-A07F-8C46BDAEEF8E}";

		public static bool ShowAllInstanceVars
		{
			get
			{
				// Defaults to false. The && short-circuits, so the cast runs only when a bool is
				// present.
				return OptionKey.HasValue(ENABLE_SHOWALLINSTANCEVARS, typeof(bool)) && (bool)OptionKey[ENABLE_SHOWALLINSTANCEVARS];
			}
			set
			{
				OptionKey[ENABLE_SHOWALLINSTANCEVARS] = value;
			}
		}

		public static bool EnableAutoDeclare
		{
			get
			{
				// Defaults to true when no bool is stored. The negated check short-circuits, so
				// the cast never sees a missing value.
				return !OptionKey.HasValue(ENABLE_AUTODECLARE, typeof(bool)) || (bool)OptionKey[ENABLE_AUTODECLARE];
			}
			set
			{
				OptionKey[ENABLE_AUTODECLARE] = value;
			}
		}

		public static bool EnableIntelliSense
		{
			get
			{
				// Defaults to true, following the same pattern as EnableAutoDeclare.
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
				// Defaults to false.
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
				// Defaults to false.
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
				// Defaults to true.
				return !OptionKey.HasValue(ENABLE_AUTOFORMAT, typeof(bool)) || (bool)OptionKey[ENABLE_AUTOFORMAT];
			}
			set
			{
				OptionKey[ENABLE_AUTOFORMAT] = value;
			}
		}

		public static bool EnableAutoCrossRef
		{
			get
			{
				// Defaults to true.
				return !OptionKey.HasValue(ENABLE_AUTOCROSSREF, typeof(bool)) || (bool)OptionKey[ENABLE_AUTOCROSSREF];
			}
			set
			{
				OptionKey[ENABLE_AUTOCROSSREF] = value;
			}
		}

		public static bool EnablePreCompileCheck
		{
			get
			{
				// Defaults to true.
				return !OptionKey.HasValue(ENABLE_PRECOMCHECK, typeof(bool)) || (bool)OptionKey[ENABLE_PRECOMCHECK];
			}
			set
			{
				OptionKey[ENABLE_PRECOMCHECK] = value;
			}
		}

		public static bool ShowSystemSymbols
		{
			get
			{
				// Defaults to false.
				return OptionKey.HasValue(ENABLE_SHOWSYSTEMSYMBOLS, typeof(bool)) && (bool)OptionKey[ENABLE_SHOWSYSTEMSYMBOLS];
			}
			set
			{
				OptionKey[ENABLE_SHOWSYSTEMSYMBOLS] = value;
			}
		}

		public static bool HighlightSymbols
		{
			get
			{
				// Defaults to true.
				return !OptionKey.HasValue(ENABLE_HIGHLIGHTSYMBOLS, typeof(bool)) || (bool)OptionKey[ENABLE_HIGHLIGHTSYMBOLS];
			}
			set
			{
				OptionKey[ENABLE_HIGHLIGHTSYMBOLS] = value;
			}
		}
        public static int MaxDegreeOfParallelism
        {
            get
            {
                // Only an int counts here. A value stored with another type falls through to the
                // computed default.
                if (OptionKey.HasValue(MAX_DEGREE_OF_PARALLELISM, typeof(int)))
                    return (int)OptionKey[MAX_DEGREE_OF_PARALLELISM];
                // The default is half the processors minus one, but at least 1. With integer
                // division, 8 processors give 3, 2 give max(1, 0) = 1, and 1 gives max(1, -1) = 1.
                return Math.Max(1, Environment.ProcessorCount / 2 - 1);
            }
            set
            {
                OptionKey[MAX_DEGREE_OF_PARALLELISM] = value;
            }
        }

		public static bool EnableLegacyAutoDeclare
		{
			get
			{
				// Defaults to false.
				return OptionKey.HasValue(ENABLE_LEGACY_AUTODECLARE, typeof(bool)) && (bool)OptionKey[ENABLE_LEGACY_AUTODECLARE];
			}
			set
			{
				OptionKey[ENABLE_LEGACY_AUTODECLARE] = value;
			}
		}
		
		#region Helpers...
		
		/// <summary>
		/// This is looked up again on every property access rather than cached. Each access fetches
		/// the current-user root and calls CreateSubKey with SUB_KEY.
		/// </summary>
		private static IOptionKey OptionKey
		{
			get
			{
				return APEnvironment.OptionStorage.GetRootKey(OptionRoot.CurrentUser).CreateSubKey(SUB_KEY);
			}
		}
		
		#endregion
	}
}
