using System.Security;

namespace PELTELOR.ElreVia.DataSourcesObject
{
	/// <summary>
	/// Checks the key flags that the key of the calling plug-in grants (e.g. "PasswordAccess" to read
	/// stored passwords). The plug-ins here carry no keys, so no caller holds a flag and every
	/// assertion refuses.
	/// </summary>
	internal static class CodeAccessSecurity
	{
		internal static void AssertCallerHasKeyFlag(string stKeyFlag)
		{
			throw new SecurityException(string.Format("The key of the calling plug-in does not grant '{0}'.", stKeyFlag));
		}
	}
}
