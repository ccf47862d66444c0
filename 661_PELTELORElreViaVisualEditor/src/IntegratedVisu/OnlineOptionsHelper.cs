using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// The online display options, kept under the sub key that the IEC text editor (506) and the other online views
	/// read: the integrated visualization converts its values to IEC text in this display mode and rebuilds its
	/// converter when the sub key changes.
	/// </summary>
	internal static class OnlineOptionsHelper
	{
		/// <summary>Name of the sub key in the option storage where the online option values are stored.</summary>
		public const string SUB_KEY = "{EFD5A0D8-B437-41b2-87B6-1D745A74AD55}";

		public const string DISPLAY_MODE = "DisplayMode";

		/// <summary>The stored display mode; decimal where nothing is stored.</summary>
		public static DisplayMode DisplayMode
		{
			get
			{
				if (OptionKey.HasValue(DISPLAY_MODE, typeof(int)))
					return (DisplayMode)(int)OptionKey[DISPLAY_MODE];
				return DisplayMode.Decimal;
			}
		}

		private static IOptionKey OptionKey
		{
			get { return APEnvironment.OptionStorage.GetRootKey(OptionRoot.SUPPORT_FEATURES).CreateSubKey(SUB_KEY); }
		}
	}
}
