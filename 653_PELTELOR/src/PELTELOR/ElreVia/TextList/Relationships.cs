using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ApplicationObject;


namespace PELTELOR.ElreVia.TextList
{
	/// <summary>
	/// Base class for text list relationship. Contains all allowed objects for text list, in different application types.
	/// </summary>
	abstract class Relationships
	{
		/// <summary>
		/// Every child object type is accepted
		/// </summary> 
		/// <param name="childObjectType">Type of the child object to insert</param>
		/// <returns>True if insert is allowed</returns>
		public static bool AcceptsChildObject(Type childObjectType)
		{
			return true;
		}
		
		
		/// <summary>
		/// A text list is allowed to be added into an application or an alarm configuration
		/// </summary> 
		/// <param name="parentObject">Parent to where to insert this new object</param>
		/// <returns>True if insert is allowed</returns>
		public static bool AcceptsParentObject(IObject parentObject)
		{
			// A null parent means insertion at project level, which is always allowed without a
			// device check.
			if (parentObject == null)
				return true;

			// Don't allow to create text list if the device does not support it
			if (Utilities.SupportsTextListByDevice(parentObject.MetaObject) == false)
				return false;

			// Accepts either an application or an alarm configuration parent.
			return ReflectionHelper.CheckImplementsInterface(parentObject, typeof(IApplicationObject).FullName) ||
				Utilities.IsAlarmConfigObject(parentObject);
		}

		/// <summary>
		/// Checks whether the given parent object accepts the children.
		/// </summary>
		/// <param name="parentObject">The parent object to check the children for</param>
		/// <param name="childObjects">Children, that are to insert into the project/application</param>
		/// <returns>-1 if the relationship is forbidden, otherwise the position where the next child may be inserted at the earliest</returns>
		public static int CheckRelationships(IObject parentObject, IObject[] childObjects)
		{
			// Returns 0, the earliest position, for a project-level, application or alarm configuration
			// parent; any other parent is forbidden with -1. The children are not inspected.
			if (parentObject != null)
			{
				if (ReflectionHelper.CheckImplementsInterface(parentObject, typeof(IApplicationObject).FullName) ||
					Utilities.IsAlarmConfigObject(parentObject))
					return 0;
			}
			else
				return 0;
			return -1;
		}
	}
}
