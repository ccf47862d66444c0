/*
 * Keeps fold expansion states as string values under an ExpansionStates subkey of a fixed
 * user-level key, one value per persistence string. ExpansionStateTracker writes, reads, lists and
 * prunes them through these methods.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.TextEditorBase
{
	static class ProjectOptionsHelper
	{
		public static void StoreExpansionState(string persistenceString, string expansionState)
		{
			OptionKey.CreateSubKey(EXPANSION_STATES)[persistenceString] = expansionState;
		}

		public static void RemoveExpansionState(string persistenceString)
		{
			// Deleting only when a string value is present makes removing an absent entry a no-op,
			// so callers can call it freely from catch blocks.
			if (OptionKey.CreateSubKey(EXPANSION_STATES).HasValue(persistenceString, typeof(string)))
        	{
      			OptionKey.CreateSubKey(EXPANSION_STATES).DeleteValue(persistenceString);
        	}
		}

		public static string GetExpansionState(string persistenceString)
		{
			if (OptionKey.CreateSubKey(EXPANSION_STATES).HasValue(persistenceString, typeof(string)))
			{
				return (string) OptionKey.CreateSubKey(EXPANSION_STATES)[persistenceString];
			}
			else
			{
				// Null, not an empty string, means nothing is stored; ExpansionStateTracker checks
				// for it.
				return null;
			}
		}

		public static string[] GetExpansionStatePersistenceStrings()
		{
			return OptionKey.CreateSubKey(EXPANSION_STATES).ValueNames;
		}

		private static IOptionKey OptionKey
		{
			get { return APEnvironment.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(SUB_KEY); }
		}
		
		private static readonly string EXPANSION_STATES = "ExpansionStates";

		private static readonly string SUB_KEY = "{54F452C6-6C14-492B-B6E2-513EC256C1C4}";
	}
}
