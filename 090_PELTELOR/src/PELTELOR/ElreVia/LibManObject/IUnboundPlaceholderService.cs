namespace PELTELOR.ElreVia.LibManObject
{
	#region Using Directives

	using System;
	using System.Collections.Generic;
	using PELTELOR.ElreVia.Core.Components;

	#endregion
	
	/// <summary>
	/// Collection of methods to provide property for handling placeholder unresolved situations
	/// </summary>
	[ReleasedInterface]
	public interface IUnboundPlaceholderService
	{
		/// <summary>
		/// Proposes the unbound placeholder resolution.
		/// </summary>
		/// <param name="projectHandle">The project handle.</param>
		/// <param name="appObjectGuid">The app object GUID.</param>
		/// <param name="placeholderName">Name of the placeholder.</param>
		/// <param name="proposedResolution">The proposed resolution.</param>
		/// <returns><c>true</c> if succeeded</returns>
		bool ProposeUnboundPlaceholderResolution(int projectHandle, Guid appObjectGuid, string placeholderName, string proposedResolution);

		/// <summary>
		/// Resolves the unbound placeholders recursively.
		/// </summary>
		/// <param name="projectHandle">The project handle.</param>
		/// <param name="objectGuid">The object GUID.</param>
		/// <param name="lmi">The library manager item.</param>
		/// <param name="filter">The filter.</param>
		void ResolveUnboundPlaceholdersRecursively(int projectHandle, Guid objectGuid, ILibManItem lmi, IList<string> filter);

		/// <summary>
		/// Finds the newest candidates for placeholder.
		/// </summary>
		/// <param name="placeholder">The placeholder.</param>
		/// <returns>a list of candidates</returns>
		IEnumerable<string> FindNewestCandidatesForPlaceholder(IPlaceholderLibManItem4 placeholder);

		/// <summary>
		/// Finds the newest resolvable candidates for an unitialized placeholder (only given placeholder name).
		/// </summary>
		/// <param name="placeholderName">Name of the placeholder.</param>
		/// <returns></returns>
		IEnumerable<string> FindNewestCandidatesForPlaceholderUsingNameOnly(string placeholderName);
	}
}
