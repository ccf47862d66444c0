using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.LibManObject
{
	/// <summary>
	/// Interface of custom library filters.
	/// </summary>
	[ReleasedInterface]
	public interface ILibraryFilterProvider
	{
		/// <summary>
		/// Determines whether a library entry in the library repository dialog shall be displayed or not.
		/// </summary>
		/// <param name="nProjectHandle">Handle of the project that hosts the library repository (default project for system libs and potential non-device dependent compiled libraries and the specific device project for device dependent libraries).</param>
		/// <param name="libManObjectGuid">GUID of the IManagedLibManItem that is about to be displayed.</param>
		/// <param name="stDisplayName">Display name of the library (<paremref name="libManObjectGuid"/> can be used to decide based on manifests).</param>
		/// <param name="bExpertMode">Value indicating whether the repository dialog is displayed in expert mode or not. When not in expert mode, no system libraries are expected to be provided by either <paremref name="libManObjectGuid"/> or <paremref name="stDisplayName"/>!</param>
		/// <returns>True to display the library entry in the list; false to hide it.</returns>
		bool DisplayLibrary(int nProjectHandle, Guid libManObjectGuid, string stDisplayName, bool bExpertMode);
	}
}
