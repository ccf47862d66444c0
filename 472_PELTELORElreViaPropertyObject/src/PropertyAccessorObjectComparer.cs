/*
 * Lets project compare handle property accessor objects. It claims an object only when the object
 * type and its embedded object types match one of two fixed shapes, and it hands the actual
 * comparison to the generic embedded object comparer.
 */
using System;
using System.Xml.Schema;
using System.Xml.Serialization;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.ImplementationObject;

namespace PELTELOR.ElreVia.PropertyObject
{
	#region auto generated Guid
	[TypeGuid("{17117834-A5B8-48c3-895C-3E528D6712D1}")]
	#endregion
	public class PropertyAccessorObjectComparer : IObjectComparer
	{
		#region IObjectComparer Members

		public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
		{
			// A null type or a null embedded list gives false instead of an exception.
			if (objectType == null || embeddedObjectTypes == null)
				return false;

			// Accessor shape: exactly two embedded objects, a declaration first and an
			// implementation second; the order matters.
			if (typeof(IPropertyAccessorObject).IsAssignableFrom(objectType) &&
				embeddedObjectTypes.Length == 2 &&
				typeof(IVarDeclObject).IsAssignableFrom(embeddedObjectTypes[0]) &&
				typeof(IImplementationObject).IsAssignableFrom(embeddedObjectTypes[1]))
			{
				return true;
			}

			// Interface accessor shape: exactly one embedded declaration and no implementation.
			if (typeof(IInterfacePropertyAccessorObject).IsAssignableFrom(objectType) &&
				embeddedObjectTypes.Length == 1 &&
				typeof(IVarDeclObject).IsAssignableFrom(embeddedObjectTypes[0]))
			{
				return true;
			}

			return false;
		}

		public bool CheckEquality(IObject leftObject, IObject rightObject, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
		{
			return APEnvironment.GenericEmbeddedObjectComparer.CheckEquality(leftObject, rightObject, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties);
		}

		#endregion
	}
}
