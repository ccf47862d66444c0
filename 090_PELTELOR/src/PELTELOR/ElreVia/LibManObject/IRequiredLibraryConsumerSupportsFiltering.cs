namespace PELTELOR.ElreVia.LibManObject
{
	#region Using Directives
	using System.Collections.Generic;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Objects;
	#endregion

	/// <summary>
	/// Filtering Capability of RequiredLibraryConsumers. This can be helpful if only subsets have to be considered
	/// </summary>
	[ReleasedInterface]
	public interface IRequiredLibraryConsumerSupportsFiltering
	{
		/// <summary>
		/// Gets the required libraries.
		/// </summary>
		/// <param name="objects">The objects.</param>
		/// <returns></returns>
		IEnumerable<IRequiredLibraryWithReferences> GetRequiredLibraries(IEnumerable<IMetaObjectStub> objects);
	}
}
