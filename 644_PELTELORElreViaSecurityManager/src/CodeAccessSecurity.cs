using PELTELOR.ElreVia.Core.Components;
using System;


#region Internal Class CodeAccessSecurity

internal static class CodeAccessSecurity
{
	#region Methods

	/// <summary>
	/// Checks a key flag for plug-in.
	/// </summary>
	/// <param name="plugInName">Name of the plug in.</param>
	/// <param name="stKeyFlag">Key flag</param>
	/// <returns>true if the key of the plug in has the required flag assigned; false otherwise.</returns>
	internal static bool CheckKeyFlagForPlugIn(PlugInName plugInName, String stKeyFlag)
	{
		PlugInInformation info = ComponentManager.Singleton.PlugInCache.GetPlugInInformation(plugInName);
		if (info != null) //plugin found
		{
			foreach (string feature in info.PlugInKeyFlagsFast) //Test all flags of feature
			{
				if (String.Equals(feature, stKeyFlag, StringComparison.OrdinalIgnoreCase))
				{
					return true;
				}
			}
		}
		return false;
	}

	#endregion
}

#endregion
