using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.LibManObject
{
	/// <summary>
	/// Interface for an empty object that stands in for an original object.
	/// </summary>
    [ReleasedInterface]
	public interface IEmptyObject : IObject
	{
		/// <summary>
		/// The Original Type of the object before the empty object was created
		/// </summary>
		Guid OriginalObjectTypeGuid
		{
			get;
		}

		/// <summary>
		/// The embedded original types of the object before the empty object was created
		/// </summary>
		Guid[] OriginalEmbeddedObjectTypeGuids
		{
			// Listed together with OriginalObjectTypeGuid, because one object can combine a main
			// type with embedded types.
			get;
		}
	}
}
