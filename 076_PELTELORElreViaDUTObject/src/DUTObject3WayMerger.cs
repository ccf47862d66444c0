/*
 * Merges data unit type objects by accepting any object type that derives from DUTObject, then
 * handing the embedded-type check, the supported merge flags and both merge overloads to the
 * environment's generic embedded-object merger, so all merge behaviour lives there.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.DUTObject
{
    [TypeGuid("{fd078ed1-ea1d-45f3-8329-9201f9bd08e0}")]
	public class DUTObject3WayMerger : IObject3WayMerger
	{
		public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
		{
			// A null object type is rejected before the assignability check, and the embedded
			// types must also be accepted by the generic merger.
			return objectType != null
				&& typeof(DUTObject).IsAssignableFrom(objectType)
				&& APEnvironment.GenericEmbeddedObject3WayMerger.AcceptsObjectType(embeddedObjectTypes);
		}

		public MergeFlags GetSupportedMergeFlags(Type objectType, Type[] embeddedObjectTypes)
		{
			return APEnvironment.GenericEmbeddedObject3WayMerger.GetSupportedMergeFlags(embeddedObjectTypes);
		}

		public MergeResult Merge(MergeFlags flags, IObject destinationObject, IObject baseObject, IObject incomingObject)
		{
			return APEnvironment.GenericEmbeddedObject3WayMerger.Merge(flags, destinationObject, baseObject, incomingObject);
		}

		public MergeResult Merge(MergeFlags flags, IObject destinationObject, IObject baseObject, IObject incomingObject, IObject olderObject)
		{
			return APEnvironment.GenericEmbeddedObject3WayMerger.Merge(flags, destinationObject, baseObject, incomingObject, olderObject);
		}
	}
}
