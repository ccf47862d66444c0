/*
 * Subclass of ObjectId whose type parameter only distinguishes the kind of object at compile time.
 * Equality is delegated entirely to the base comparison.
 */
namespace PELTELOR.ElreVia.Breakpoints
{
	using System;
	using PELTELOR.ElreVia.Core.Objects;

	class ObjectId<T> : ObjectId, IEquatable<ObjectId<T>>
	{
		public ObjectId(ObjectId value)
			: base(value.ProjectHandle, value.ObjectGuid, value.LibraryPath)
		{
		}

		public ObjectId(int projectHandle, Guid objectGuid) : base(projectHandle, objectGuid)
		{
		}

		public new bool Equals(ObjectId<T> other)
		{
			return base.Equals(other);
		}
	}
}
