namespace PELTELOR.ElreVia.LibManObject
{
	#region Using Directives

	using System;
	using System.Collections.Generic;
	using PELTELOR.ElreVia.Core.Components;
	#endregion

	/// <summary>
	/// Definition of a combined object of a required library with a list of references, that belong to this required library.
	/// </summary>
	[ReleasedInterface]
	public interface IRequiredLibraryWithReferences
	{
		/// <summary>
		/// Gets or sets the required library.
		/// </summary>
		/// <value>The required library.</value>
		IRequiredLibrary RequiredLibrary { get; set; }
		/// <summary>
		/// Gets or sets the references.
		/// </summary>
		/// <value>The references.</value>
		IEnumerable<Guid> References { get; set; }
	}

}
