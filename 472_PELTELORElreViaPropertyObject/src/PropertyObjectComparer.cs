/*
 * Lets project compare handle property objects whose only embedded object is a declaration;
 * equality checking, with its whitespace, comment and property switches, goes straight to the
 * generic embedded object comparer.
 */
using System;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.PropertyObject
{
	#region auto generated Guid
	[TypeGuid("{0EFC3C40-23F9-4d94-B1A4-494AD1110DBC}")]
	#endregion
	public class PropertyObjectComparer : IObjectComparer
	{
		#region IObjectComparer Members

		public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
		{
			// Requires exactly one embedded type; a property with any other set of embedded
			// objects is not accepted here.
			return objectType != null &&
				typeof(IPropertyObject).IsAssignableFrom(objectType) &&
				embeddedObjectTypes.Length == 1 &&
				typeof(IVarDeclObject).IsAssignableFrom(embeddedObjectTypes[0]);
		}

		public bool CheckEquality(IObject leftObject, IObject rightObject, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
		{
			return APEnvironment.GenericEmbeddedObjectComparer.CheckEquality(leftObject, rightObject, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties);
		}

		#endregion
	}
}
