using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ApplicationObject;

namespace PELTELOR.ElreVia.VisualObject
{
	internal abstract class Relationships
	{
		#region methods

		/// <summary>
		/// Determines whether objects of a specified type can be children of this object.
		/// </summary>
		/// <param name="childObjectType">The type of the child object in question.</param>
		/// <returns>
		///	true - if objects of the specified type can be children.
		///	false - otherwise.
		/// </returns>
		public static bool AcceptsChildObject(System.Type childObjectType)
		{
			// Any child type is accepted; CheckRelationships limits only the parent.
			return true;
		}

		/// <summary>
		/// Determines whether this object can accept the specified object as a parent.
		/// </summary>
		/// <param name="parentObject">The parent object in question.</param>
		/// <returns>
		///	true - if the specified object can be a parent of this object.
		///	false - otherwise.
		/// </returns>
		public static bool AcceptsParentObject(IObject parentObject)
		{
         // A null parent means the object may be a root in the object manager, which is allowed.
         if ( parentObject == null )
            return true;

			return parentObject != null && ReflectionHelper.CheckImplementsInterface(parentObject, typeof(IApplicationObject).FullName);
		}

		/// <summary>
		/// Checks whether the specified objects conform to the relationship restrictions of this type.
		/// </summary>
		/// <param name="parentObject">The prospective parent object of this object. If parentObject == null this
		/// object should allow to become a new root object in the object manager.</param>
		/// <param name="childObjects">Objects that will become children of this object.</param>
		/// <param name="objectType">The type of objects to be checked.</param>
		/// <returns>&gt;=0 If objects conform to the restrictions.<br />
		/// -1 If none of the objects conform to the restrictions.<br />
		/// -2 If some of the objects conform to the restrictions.</returns>
		public static int CheckRelationships(IObject parentObject, IObject[] childObjects, Type objectType)
		{
			if (parentObject != null)
			{
				// Only types that implement IVisualObject are checked; a type that does not, under
				// a non-null parent, gives -1.
				if (ReflectionHelper.CheckImplementsInterface(objectType, typeof(IVisualObject).FullName))
				{
					if (!ReflectionHelper.CheckImplementsInterface(parentObject, typeof(IApplicationObject).FullName))
					{
						return -1;
					}
					return 0;
				}
			}
			else
			{
				// With no parent the object becomes a root, so 0 is returned whatever the type.
				return 0;
			}

			return -1;
		}

		#endregion
	}
}
