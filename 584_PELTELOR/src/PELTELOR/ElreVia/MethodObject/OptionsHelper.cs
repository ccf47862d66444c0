/*
 * Keeps the preferred language as a string in the user option storage. Reading checks the method
 * subkey first, then falls back to the POU subkey, and gives an empty string when neither holds a
 * string. Writing only ever updates the method subkey.
 */
using PELTELOR.ElreVia.Core.Options;
using System;

namespace PELTELOR.ElreVia.MethodObject
{
	internal abstract class OptionsHelper
	{
		public static string Language
		{
			get
			{
				if (OptionKey.HasValue(LANGUAGE, typeof(string)))
				{
					return ((string)OptionKey[LANGUAGE]);
				}
				else if (OptionKeyPOU.HasValue(LANGUAGE, typeof(string)))
				{
					return ((string)OptionKeyPOU[LANGUAGE]);
				}
				return String.Empty;
			}
			set
			{
				OptionKey[LANGUAGE] = value;
			}
		}

		#region Private

		/// <summary>
		/// CreateSubKey runs on every property access, so each read or write fetches the subkey
		/// anew.
		/// </summary>
		private static IOptionKey OptionKey
		{
			get { return APEnvironment.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(SUB_KEY); }
		}

		private static IOptionKey OptionKeyPOU
		{
			get { return APEnvironment.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(SUB_KEY_POU); }
		}

		private static readonly string LANGUAGE = "Language";
		private static readonly string SUB_KEY = "{18056FEF-E91C-42a2-B529-161882EA752E}";
		private static readonly string SUB_KEY_POU = "{91F4EF55-61BF-4caf-982C-521337499789}";

		#endregion
	}

}
