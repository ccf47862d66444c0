/*
 * Reads and writes the last chosen implementation language as a Guid string in option storage.
 * Reads try this page's own subkey first, then fall back to the POU subkey, and otherwise return
 * an empty string.
 */
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.ActionObject
{
	internal abstract class OptionsHelper
	{
        static readonly string LANGUAGE  = "Language";
        static readonly string SUB_KEY = "{48028425-E3F6-4a59-A820-FD01AF5444C2}";
        static readonly string SUB_KEY_POU = "{91F4EF55-61BF-4caf-982C-521337499789}";

		public static string Language
		{
			get
			{
				if (OptionKey.HasValue(LANGUAGE, typeof(string)))
				{
					return OptionKey[LANGUAGE] as string;
				}
				// Before a language has been saved here, the POU subkey's value is used, if it
				// holds one.
				if (OptionKeyPOU.HasValue(LANGUAGE, typeof(string)))
				{
					return OptionKeyPOU[LANGUAGE] as string;
				}
                return string.Empty;
			}
			set
			{
				// Writes go only to this page's own subkey, never to the POU subkey.
				OptionKey[LANGUAGE] = value;
			}
		}

		private static IOptionKey OptionKey
		{
			get
			{
				// The subkey is obtained again through CreateSubKey on every access.
				return APEnvironment.OptionStorage.GetRootKey(OptionRoot.AskAlways).CreateSubKey(SUB_KEY); 
			}
		}

		private static IOptionKey OptionKeyPOU
		{
			get
			{
				return APEnvironment.OptionStorage.GetRootKey(OptionRoot.AskAlways).CreateSubKey(SUB_KEY_POU);
			}
		}
	}
}
