using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.RecipeManObject
{
	[TypeGuid("{664F7D4A-C031-46CA-9E48-E8A8239AE038}")]
	public class RecipeManagerSecondLevelResolution : ISecondLevelPlaceholderResolution2
	{
		/// <summary>
		/// Item1, Item2 and Item3 build the returned text and Item4 becomes the default namespace;
		/// keys match case-sensitively under the default string comparer.
		/// </summary>
		private readonly Dictionary<string, Tuple<string, string, string, string>> s_dictResolutions = new Dictionary<string, Tuple<string, string, string, string>>
		{
			{
				"RecipeManagement",
				new Tuple<string, string, string, string>("Recipe Management", "4.7.0.0", "System", "RecipeManagement")
			}
		};

		public string ResolvePlaceholder(ITargetSettings tarset, Guid typeGuidFirstLevelResolver, string stPlaceholderName, string stDefaultLibrary, out string stDefaultNamespace, out string stResolutionInfo)
		{
			stDefaultNamespace = null;
			stResolutionInfo = null;
			if (stPlaceholderName == null)
			{
				return null;
			}
			Tuple<string, string, string, string> tuple;
			if (s_dictResolutions.TryGetValue(stPlaceholderName, out tuple))
			{
				stDefaultNamespace = tuple.Item4;
				// The info text carries this assembly's own version, not the version stored in the
				// tuple.
				stResolutionInfo = string.Format(Strings.LibResolutionByRecipes, base.GetType().Assembly.GetName().Version);
				return tuple.Item1 + ", " + tuple.Item2 + " (" + tuple.Item3 + ")";
			}
			return null;
		}

		public string ResolvePlaceholder(ITargetSettings tarset, Guid typeGuidFirstLevelResolver, string stPlaceholderName, string stDefaultLibrary, out string stDefaultNamespace)
		{
			string result;
			return ResolvePlaceholder(tarset, typeGuidFirstLevelResolver, stPlaceholderName, stDefaultLibrary, out stDefaultNamespace, out result);
		}
	}
}
