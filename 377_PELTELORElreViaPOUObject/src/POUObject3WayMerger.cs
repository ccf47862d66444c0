/*
 * Three-way merges POU objects by passing every call to the environment's generic embedded-object
 * merger, adding only a type check of its own. AcceptsObjectType requires a non-null type
 * assignable to POUObject and embedded types that the generic merger accepts. The supported flags
 * and both Merge overloads are forwarded unchanged, and the five-argument overload also passes the
 * older object.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.POUObject
{
	[TypeGuid("{9ef8e786-0fee-43f9-b97f-13698b6a2702}")]
	public class POUObject3WayMerger : IObject3WayMerger 
	{
		#region IObject3WayMerger Members

		public bool AcceptsObjectType(System.Type objectType, System.Type[] embeddedObjectTypes)
		{
			// The null check runs first, so IsAssignableFrom is never given null.
			return
				objectType != null &&
				typeof(POUObject).IsAssignableFrom(objectType) &&
				APEnvironment.GenericEmbeddedObject3WayMerger.AcceptsObjectType(embeddedObjectTypes);
		}

		public MergeFlags GetSupportedMergeFlags(System.Type objectType, System.Type[] embeddedObjectTypes)
		{
			return APEnvironment.GenericEmbeddedObject3WayMerger.GetSupportedMergeFlags(embeddedObjectTypes);
		}

		public MergeResult Merge(MergeFlags flags, 
								IObject destinationObject, 
								IObject baseObject, 
								IObject incomingObject)
		{
			return APEnvironment.GenericEmbeddedObject3WayMerger.Merge(flags, destinationObject, baseObject, incomingObject);
		}

		public MergeResult Merge(MergeFlags flags,
			IObject destinationObject, 
			IObject baseObject, 
			IObject incomingObject, 
			IObject olderObject)
		{
			return APEnvironment.GenericEmbeddedObject3WayMerger.Merge(flags, destinationObject, baseObject, incomingObject, olderObject);
		}
		#endregion
	}
}
