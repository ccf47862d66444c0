using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.PropertyObject
{
	internal abstract class OptionsHelper
	{
		private static readonly string LANGUAGE = "Language";

		// The sub key supports backward compatibility with projects (<= V3.5.10.x) that, unfortunately, stored the preselected language in project (not user) specific options
		private static readonly string SUB_KEY = "{DEF543F3-66D7-4fdc-B0EF-3897673DAC6B}";
		private static readonly string SUB_KEY_POU = "{91F4EF55-61BF-4caf-982C-521337499789}";

		public static string Language
		{
			get
			{
				// try reading first key
				if (OptionKey.HasValue(LANGUAGE, typeof(string)))
					return (string)OptionKey[LANGUAGE];
				// backward compatibility for projects that saved and read the language to/from the wrong pou-specific option key (in project specific user options instead of user options)
				if (OptionKeyPOU.HasValue(LANGUAGE, typeof(string)))
					return (string)OptionKeyPOU[LANGUAGE];
				// An empty string means no language was stored under either key.
				return string.Empty;
			}
			set
			{
				// Writes go only to the primary key, so the POU key is read but never updated.
				OptionKey[LANGUAGE] = value;									// save the option to the correct key
			}
		}

		private static IOptionKey OptionKey
		{
			get
			{
				return APEnvironment.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(SUB_KEY);
			}
		}

		private static IOptionKey OptionKeyPOU
		{
			get
			{
				return APEnvironment.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(SUB_KEY_POU);
			}
		}
	}
}
