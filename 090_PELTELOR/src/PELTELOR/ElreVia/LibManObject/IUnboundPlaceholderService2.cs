namespace PELTELOR.ElreVia.LibManObject
{
	#region Using Directives

	using System;
	using System.Collections.Generic;
	using PELTELOR.ElreVia.Core.Components;
	#endregion
	
	/// <summary>
	/// Extends IUnboundPlaceholderService.
	/// </summary>
	[ReleasedInterface]
	public interface IUnboundPlaceholderService2 : IUnboundPlaceholderService
	{
		/// <summary>
		/// Resolves the unbound placeholders recursively.
		/// </summary>
		/// <param name="projectHandle">The project handle.</param>
		/// <param name="objectGuid">The object GUID.</param>
		/// <param name="itemIds">The item ids.</param>
		/// <param name="filter">The filter.</param>
		void ResolveUnboundPlaceholdersRecursively(int projectHandle, Guid objectGuid, long[] itemIds, IList<string> filter);
	}
}
