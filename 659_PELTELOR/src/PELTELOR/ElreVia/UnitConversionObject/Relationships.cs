/*
 * Static placement rules for the object in the project tree, each testing the IApplicationObject
 * interface by full name through ReflectionHelper. Any child type is accepted, while a parent must
 * be null or an application.
 */
using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.UnitConversionObject
{
	abstract class Relationships
	{
		#region Relationship methods for the editor techology

		public static bool AcceptsChildObject(Type childObjectType)
		{
			return true;
		}

		public static bool AcceptsParentObject(IObject parentObject)
		{
			if (parentObject == null)
				return true;				// default project structure will be used

			if (parentObject != null)
			{
				if (ReflectionHelper.CheckImplementsInterface(parentObject, typeof(IApplicationObject).FullName))
					return true;
			}

			return false;
		}

		/// <summary>
		/// Returns 0 to allow and -1 to reject. A null parent gives 0; under an application, a type
		/// implementing IUnitConversionObject gives 0; every other combination with a non-null
		/// parent gives -1.
		/// </summary>
		public static int CheckRelationships(IObject parentObject, IObject[] childObjects, System.Type objectType)
		{
			if (parentObject != null)
			{
				if (ReflectionHelper.CheckImplementsInterface(objectType, typeof(IUnitConversionObject).FullName))
				{
					// Only allow objects in application
					//
					if (ReflectionHelper.CheckImplementsInterface(parentObject, typeof(IApplicationObject).FullName))
						return 0;
					else
						return -1;
				}
			}
			else
				return 0;

			return -1;
		}
		#endregion
	}
}
