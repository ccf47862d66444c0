using System.Resources;

namespace Lanrovel.AddIn.SafetyEditor
{
	/// <summary>
	/// The safety editor add-in's texts, declared by no part; from Resources.resx.
	/// </summary>
	internal static class Resources
	{
		private static readonly ResourceManager ResourceManager = new ResourceManager("Lanrovel.AddIn.SafetyEditor.Resources", typeof(Resources).Assembly);

		public static string SafetyEditor => ResourceManager.GetString("SafetyEditor");

		public static string CloseNotPossible => ResourceManager.GetString("CloseNotPossible");

		public static string Warning => ResourceManager.GetString("Warning");

		public static string PackageMissedSolution => ResourceManager.GetString("PackageMissedSolution");
	}
}
