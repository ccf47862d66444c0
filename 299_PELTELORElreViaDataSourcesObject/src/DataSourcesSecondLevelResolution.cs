/*
 * Resolves library placeholder names through a fixed table. A known name yields a "name, version
 * (vendor)" string, its default namespace and an info text; a null or unknown name yields null
 * with both out values null.
 */
namespace PELTELOR.ElreVia.DataSourcesObject
{
	using System;
	using System.Collections.Generic;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.TargetSettings;
	using PELTELOR.ElreVia.Core.LanguageModel;

	[TypeGuid("{DE3154BB-4586-40F0-98B0-8E8C15B7342B}")]
	public class DataSourcesSecondLevelResolution : ISecondLevelPlaceholderResolution2
	{
		public string ResolvePlaceholder(ITargetSettings tarset, Guid typeGuidFirstLevelResolver, string stPlaceholderName, string stDefaultLibrary, out string stDefaultNamespace, out string stResolutionInfo)
		{
			stDefaultNamespace = null;
			stResolutionInfo = null;
			if (stPlaceholderName == null)
				return null;

			Tuple<string, string, string, string> tupleResolution;
			if (s_dictResolutions.TryGetValue(stPlaceholderName, out tupleResolution)) {
				stDefaultNamespace = tupleResolution.Item4;
				// The info text reports the version of the assembly that contains this resolver.
				stResolutionInfo = string.Format(Strings.LibResolutionByDataSources, GetType().Assembly.GetName().Version);
				return string.Format("{0}, {1} ({2})", tupleResolution.Item1, tupleResolution.Item2, tupleResolution.Item3);
			}

			return null;
		}

		/// <summary>
		/// Same lookup; the resolution info is dropped.
		/// </summary>
		public string ResolvePlaceholder(ITargetSettings tarset, Guid typeGuidFirstLevelResolver, string stPlaceholderName, string stDefaultLibrary, out string stDefaultNamespace)
		{
			string info;
			return this.ResolvePlaceholder(tarset, typeGuidFirstLevelResolver, stPlaceholderName, stDefaultLibrary, out stDefaultNamespace, out info);
		}

		/// <summary>
		/// Tuple items are the library name, version string, vendor and default namespace. Keys use
		/// the default case-sensitive string comparer.
		/// </summary>
		readonly Dictionary<string, Tuple<string, string, string, string>> s_dictResolutions = new Dictionary<string, Tuple<string, string, string, string>> {
			{"Datasources", new Tuple<string, string, string, string>("Datasources", (new Version(4, 3, 0, 0)).ToString(), "Example Vendor Ltd", "Datasources")},
			{"CDSV3ProtocolUtils", new Tuple<string, string, string, string>("CDSV3ProtocolUtils", (new Version(4, 1, 0, 0)).ToString(), "Example Vendor Ltd", "CDSV3ProtocolUtils")}
		};
	}
}
