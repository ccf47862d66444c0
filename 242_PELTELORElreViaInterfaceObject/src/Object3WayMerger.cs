/*
 * Comparer and three-way merger for interface objects. Each class decides acceptance by type
 * checks and hands the actual work to the environment's generic embedded-object comparer or
 * merger. The comparer accepts types implementing IInterfaceObject with exactly one embedded type
 * assignable to IVarDeclObject. The merger accepts the concrete InterfaceObject class and its
 * subclasses and leaves the embedded-type check to the generic merger.
 */
namespace PELTELOR.ElreVia.InterfaceObject
{
	using System;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.ProjectCompare;
	using PELTELOR.ElreVia.VarDeclObject;

	/// <summary>
	/// used for comparing <see cref="InterfaceObject">InterfaceObject</see>s
	/// </summary>
	[TypeGuidAttribute ("{0C95D627-63A8-423d-9394-25655C6E3C01}")]
	public class InterfaceObjectComparer
		: IObjectComparer
	{
		#region IObjectComparer

		public bool AcceptsObjectType (Type objectType, Type[] embeddedObjectTypes)
		{
			// E.g. embedded types {IVarDeclObject} pass, while null, an empty array or two entries
			// fail.
			return objectType != null
				&& typeof (IInterfaceObject).IsAssignableFrom (objectType)
				&& embeddedObjectTypes != null && embeddedObjectTypes.Length == 1
				&& typeof (IVarDeclObject).IsAssignableFrom (embeddedObjectTypes[0]);
		}

		public bool CheckEquality (
			IObject leftObject,
			IObject rightObject,
			bool bIgnoreWhitespace,
			bool bIgnoreComments,
			bool bIgnoreProperties)
		{
			// All three ignore flags are passed on unchanged.
			return APEnvironment.GenericEmbeddedObjectComparer.CheckEquality (
				leftObject, rightObject, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties);
		}

		#endregion
	}

	/// <summary>
	/// used for merging <see cref="InterfaceObject">InterfaceObject</see>s
	/// </summary>
	[TypeGuidAttribute ("{12630ebd-4861-4320-8cf7-2473adebfc11}")]
	public class InterfaceObject3WayMerger
		: IObject3WayMerger
	{
		#region IObject3WayMerger

		public bool AcceptsObjectType (Type objectType, Type[] embeddedObjectTypes)
		{
			// This tests the concrete class, not the interface the comparer checks.
			return objectType != null
				&& typeof (InterfaceObject).IsAssignableFrom (objectType)
				&& APEnvironment.GenericEmbeddedObject3WayMerger.AcceptsObjectType (embeddedObjectTypes);
		}

		public MergeFlags GetSupportedMergeFlags(Type objectType, Type[] embeddedObjectTypes)
		{
			// objectType is ignored, so the supported flags depend only on the embedded types.
			return APEnvironment.GenericEmbeddedObject3WayMerger.GetSupportedMergeFlags (embeddedObjectTypes);
		}

		public MergeResult Merge (MergeFlags flags, IObject destinationObject, IObject baseObject, IObject incomingObject)
		{
			return APEnvironment.GenericEmbeddedObject3WayMerger.Merge (flags, destinationObject, baseObject, incomingObject);
		}

		public MergeResult Merge (MergeFlags flags, IObject destinationObject, IObject baseObject, IObject incomingObject, IObject olderObject)
		{
			// The overload with an older object forwards in the same way.
			return APEnvironment.GenericEmbeddedObject3WayMerger.Merge (flags, destinationObject, baseObject, incomingObject, olderObject);
		}

		#endregion
	}
}
