namespace PELTELOR.ElreVia.LibManObject
{
	#region Using Directives

	using System;
	using System.Collections.Generic;
	using PELTELOR.ElreVia.Core.Components;

	#endregion

	/// <summary>
	/// Introduces object-centric, device-centric resolving of placeholders.
	/// </summary>
	[ReleasedInterface]
    public interface IPlaceholderLibManItem5 : IPlaceholderLibManItem4
    {
		/// <summary>
		/// Gets the device resolutions context.
		/// </summary>
		/// <param name="ctx">The library resolving context.</param>
		/// <returns>a dictionary containing the resolution for each device in the context</returns>
		IDictionary<Guid, string> GetDeviceResolutions(ILibraryResolutionContext ctx);
    }
}
