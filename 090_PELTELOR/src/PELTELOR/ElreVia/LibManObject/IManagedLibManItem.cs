using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.External;

namespace PELTELOR.ElreVia.LibManObject
{
	/// <summary>
	/// Interface of a single managed library item.
	/// </summary>
	[ReleasedInterface]
	public interface IManagedLibManItem : ILibManItem, IGenericObject, IArchivable, ICloneable, IComparable
    {
        /// <summary>
        /// Gets the managed library this item refers to (may be <c>null</c> if library does not reside in SLM).
        /// </summary>
        IManagedLibrary ManagedLibrary { get; }
    }

	/// <summary>
	/// Interface of a single managed library item.
	/// </summary>
	[ReleasedInterface]
	public interface IManagedLibManItem2 : IManagedLibManItem
	{
		/// <summary>
		/// Gets the managed library this item refers to (may be <c>null</c> if library does not reside in SLM) using the specified library resolution context.
		/// </summary>
		/// <param name="ctx">Library resolution context</param>
		/// <returns>Managed library</returns>
		/// <remarks>The managed library instance is only available as long as the context is not closed.</remarks>
		IManagedLibrary GetManagedLibrary(ILibraryResolutionContext ctx);
	}
}
