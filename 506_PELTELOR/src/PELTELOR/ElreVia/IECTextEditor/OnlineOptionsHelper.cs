using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Options;


namespace PELTELOR.ElreVia.IECTextEditor
{
	/// <summary>
	/// Online display options. These live under the support features root, not the common root.
	/// </summary>
	abstract class OnlineOptionsHelper
	{

		/// <summary>
		/// Name of the sub key in the option storage where the online option values are stored
		/// </summary>
		public const string SUB_KEY = @"{EFD5A0D8-B437-41b2-87B6-1D745A74AD55}";

		public const string DISPLAY_MODE = "DisplayMode";

		/// <summary>
		/// The stored value is one of these ints. Other ints are returned without a check.
		/// </summary>
		public const int DISPLAYMODE_BINARY = 0;
		public const int DISPLAYMODE_DECIMAL = 1;
		public const int DISPLAYMODE_HEXADECIMAL = 2;

		public static int DisplayMode
		{
			get
			{
				if (OptionKey.HasValue(DISPLAY_MODE, typeof(int)))
					return (int)OptionKey[DISPLAY_MODE];
				// Decimal is used when nothing is stored.
				return (int)DISPLAYMODE_DECIMAL;
			}
			set
			{
				OptionKey[DISPLAY_MODE] = value;
			}
		}

		static IOptionKey OptionKey
		{
			get
			{
				return APEnvironment.OptionStorage.GetRootKey(OptionRoot.SUPPORT_FEATURES).CreateSubKey(SUB_KEY);
			}
		}
	}
}
