/*
 * Stores one per-user boolean option under a fixed subkey of the current-user option root; the
 * default is true.
 */
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.NavigatorControl
{
	internal abstract class SmartCodingOptionsHelper
	{
		private const string ENABLE_PRECOMCHECK = "EnablePrecomCheck";
		private const string SUB_KEY = "{24F0D403-55B9-41af-A07F-8C46BDAEEF8E}";

		/// <summary>
		/// Aktiviert/Deaktiviert das Precompile mit
		/// </summary>
		public static bool EnablePreCompileCheck
		{
			get
			{
				// A stored value of any type other than bool counts as absent.
				if (OptionKey.HasValue(ENABLE_PRECOMCHECK, typeof(bool)))
					return (bool)OptionKey[ENABLE_PRECOMCHECK];

				return true;
			}
			set { OptionKey[ENABLE_PRECOMCHECK] = value; }
		}
		/// <summary>
		/// The subkey is opened anew through CreateSubKey on every access.
		/// </summary>
		private static IOptionKey OptionKey
		{
			get { return APEnvironment.OptionStorage.GetRootKey(OptionRoot.HKCU).CreateSubKey(SUB_KEY); }
		}

	}
}
