namespace PELTELOR.ElreVia.LibManObject
{
	using System.Collections.Generic;
	using PELTELOR.ElreVia.Core.Components;

	/// <summary>
	/// provides an object information about all PlaceholderResolutions in LibMan that have resolutions, that are older than PlaceholderLibrary-Requirements.
	/// </summary>
	[ReleasedInterface]
	public interface IRequiredLibraryProvider2 : IRequiredLibraryProvider
	{
		/// <summary>
		/// Collects the too old placeholders.
		/// </summary>
		/// <param name="iProjectHandle">The project handle.</param>
		/// <returns></returns>
		IEnumerable<ITooOldPlaceholderResolution> CollectTooOldPlaceholderResolutions(int iProjectHandle);
	}
}
