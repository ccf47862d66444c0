using System.Globalization;
using System.Resources;

namespace _3S.ElreVia.ObjectManagerUtilities
{
	/// <summary>
	/// The texts of the profile extension dialog, from Strings.resx.
	/// </summary>
	internal static class Strings
	{
		private static ResourceManager s_resourceManager;

		internal static ResourceManager ResourceManager
		{
			get
			{
				if (s_resourceManager == null)
					s_resourceManager = new ResourceManager("_3S.ElreVia.ObjectManagerUtilities.Strings", typeof(Strings).Assembly);
				return s_resourceManager;
			}
		}

		internal static CultureInfo Culture { get; set; }

		/// <summary>The dialog's explanation; {0} is the name of the profile the project is saved under.</summary>
		internal static string DataLossInfoText
		{
			get { return ResourceManager.GetString("DataLossInfoText", Culture); }
		}

		/// <summary>Appended to the profile name to suggest the name of a stored extended profile.</summary>
		internal static string ExtendedProfileSuffix
		{
			get { return ResourceManager.GetString("ExtendedProfileSuffix", Culture); }
		}
	}
}
