using System;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;

namespace PELTELOR.ElreVia.VisualEditor
{
	// The visualization library versions of the active profile (moved unchanged from Utilities.cs, which is out for
	// now with the editor view): the hotkeys editor reads the VisuElems version.
	public abstract partial class Utilities
	{
		public static Version GetCurrentVisuElemsVersion()
		{
			return GetCurrentVisuLibVersion("System", "VisuElems");
		}

		public static Version GetCurrentVisuElemBaseVersion()
		{
			return GetCurrentVisuLibVersion("System", "VisuElemBase");
		}

		private static Version GetCurrentVisuLibVersion(string company, string title)
		{
			IVisualizationProfile profile = APEnvironment.VisualizationProfileMgr.ActiveProfile;
			if (profile == null)
			{
				return null;
			}

			foreach (IVisualizationLibrary lib in profile.Libraries)
			{
				if (lib.Company.Equals(company, StringComparison.OrdinalIgnoreCase) &&
					lib.Title.Equals(title, StringComparison.OrdinalIgnoreCase))
				{
					return lib.Version;
				}
			}

			return null;
		}
	}
}
