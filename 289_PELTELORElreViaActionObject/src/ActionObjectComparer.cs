/*
 * Fits action objects into project compare and three-way merge. Each class only decides which
 * object types it accepts and hands the real work to the shared generic embedded-object comparer
 * or merger from APEnvironment. The comparer checks the embedded types itself: it needs exactly
 * one, and it must be an implementation object. The merger leaves that check to the generic
 * merger.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.ActionObject
{
	#region Comparer
	[TypeGuid("{0E3A5F59-75C4-46f8-94A6-3932C72FA92F}")] //DO NOT CHANGE!
	
	public class ActionObjectComparer : IObjectComparer
	{
		#region IObjectComparer Members

		public bool AcceptsObjectType(System.Type objectType, System.Type[] embeddedObjectTypes)
		{
			// The null check comes first so IsAssignableFrom is never called on null. As an
			// example, an action type with embedded types [an IImplementationObject class] is
			// accepted, while the same type with two embedded types is rejected.
			return objectType != null
				&& typeof(IActionObject).IsAssignableFrom(objectType)
				&& embeddedObjectTypes.Length == 1
				&& typeof(ImplementationObject.IImplementationObject).IsAssignableFrom(embeddedObjectTypes[0]);
		}

		/////////////////////////////////////////////////////////////////////
		public bool CheckEquality(IObject leftObject, IObject rightObject, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
		{
            // The equality check is delegated in full, and the three ignore flags are passed on
            // unchanged.
            return APEnvironment.GenericEmbeddedObjectComparer.CheckEquality(leftObject, rightObject, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties);
		}
		#endregion
	}

	#endregion


	#region object merger
	[TypeGuid("{9A277009-C8B0-48BB-BE3E-D9495EB0FFE7}")] //DO NOT CHANGE!

	public class ActionObject3WayMerger : IObject3WayMerger
	{
		#region IObject3WayMerger Members

		public bool AcceptsObjectType(System.Type objectType, System.Type[] embeddedObjectTypes)
		{
			// Unlike the comparer, this accepts any embedded type list that the generic merger
			// accepts.
			return objectType != null
				&& typeof(ActionObject).IsAssignableFrom(objectType)
                && APEnvironment.GenericEmbeddedObject3WayMerger.AcceptsObjectType(embeddedObjectTypes);
		}

		/////////////////////////////////////////////////////////////////////
		public MergeFlags GetSupportedMergeFlags(System.Type objectType, System.Type[] embeddedObjectTypes)
		{
            return APEnvironment.GenericEmbeddedObject3WayMerger.GetSupportedMergeFlags(embeddedObjectTypes);
		}

		/////////////////////////////////////////////////////////////////////
		public MergeResult Merge(MergeFlags flags, IObject destinationObject, IObject baseObject, IObject incomingObject)
		{
            return APEnvironment.GenericEmbeddedObject3WayMerger.Merge(flags, destinationObject, baseObject, incomingObject);
		}

		/////////////////////////////////////////////////////////////////////
		public MergeResult Merge(MergeFlags flags, IObject destinationObject, IObject baseObject, IObject incomingObject, IObject olderObject)
		{
            // This overload also forwards the older version, which the generic merger receives as
            // its fifth argument.
            return APEnvironment.GenericEmbeddedObject3WayMerger.Merge(flags, destinationObject, baseObject, incomingObject, olderObject);
		}

		#endregion
	}
	#endregion

}
