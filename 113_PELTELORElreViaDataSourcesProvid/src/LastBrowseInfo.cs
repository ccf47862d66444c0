using PELTELOR.ElreVia.DataSourcesObject.Provider;

namespace PELTELOR.ElreVia.DataSourcesProviderSymbolic
{
	/// <summary>
	/// Holds additional info obtained by variable browsing
	/// </summary>
	public class LastBrowseInfo
	{
		/// <summary>
		/// Both references are kept as given and are never replaced after construction.
		/// </summary>
		private readonly IVariablesAndDataTypes _varsAndTypes;
		private readonly CompatibilityBrowseInfo _optCompatibilityInfo;

		/// <summary>
		/// The compatibility info may be null; callers read it as optional.
		/// </summary>
		public LastBrowseInfo(IVariablesAndDataTypes varAndTypes, CompatibilityBrowseInfo optCompatibilityInfo)
		{
			_varsAndTypes = varAndTypes;
			_optCompatibilityInfo = optCompatibilityInfo;
		}

		/// <summary>
		/// Actual browse data
		/// </summary>
		internal IVariablesAndDataTypes VarsAndTypes
		{
			get { return _varsAndTypes; }

		}

		/// <summary>
		/// optional additional browse info (identifies source and "used style")
		/// </summary>
		internal CompatibilityBrowseInfo OptCompatibilityInfo
		{
			get { return _optCompatibilityInfo; }
		}
	}
}
