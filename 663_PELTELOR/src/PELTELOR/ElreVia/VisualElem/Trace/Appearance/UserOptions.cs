namespace PELTELOR.ElreVia.VisualElem.Trace.Appearance
{
	using PELTELOR.ElreVia.Core.Options;

	/// <summary>Traceplot options saved in system.</summary>
	internal static class UserOptions
	{
		/// <summary>Storage for Option "Default appearance".</summary>
		internal static IAppearanceSettings DefaultAppearance
		{
			get
			{
				// Returns null both when nothing is stored and when the stored value is not
				// appearance settings, so callers must handle null.
				if (OptionKey.HasValue(TRACE_DEFAULTAPPEARANCE, typeof(IAppearanceSettings)))
				{
					return (IAppearanceSettings)OptionKey[TRACE_DEFAULTAPPEARANCE];
				}
				return null;
			}
			set
			{
				OptionKey[TRACE_DEFAULTAPPEARANCE] = value;
			}
		}

		/// <summary>OptionStorage</summary>
		private static IOptionKey OptionKey
		{
			get
			{
				// Resolved on every access, creating the subkey under the user root when it does
				// not exist yet.
				return APEnvironment.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(SUB_KEY);
			}
		}

		/// <summary>Option key for default appearance settings name.</summary>
		private static readonly string TRACE_DEFAULTAPPEARANCE = "DefaultAppearance";
	
		/// <summary>Traceplot subkey in option storage.</summary>
		private static readonly string SUB_KEY = "{B0BEB7B7-835C-492D-930B-F30C8CDDF0F7}";
	}
}
