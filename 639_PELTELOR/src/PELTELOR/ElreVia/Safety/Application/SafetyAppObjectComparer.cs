using System;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.Safety.Application
{
	/// <summary>
	/// This class implements the IObjectComparer of ElreVia ProjectCompare extension for SafetyApplication objects.
	/// </summary>
	[TypeGuid("{97367668-CB99-4b85-A33E-9D8307052F83}")]
	public class SafetyAppObjectComparer : IObjectComparer
	{
		/// <summary>
		/// Initialize an instance of the class <see cref="SafetyAppObjectComparer"/>
		/// </summary>
		public SafetyAppObjectComparer()
		{
		}
		
		/// <summary>
		/// Returns whether the object type can be compared.
		/// </summary>
		/// <param name="objectType">The object type.</param>
		/// <param name="embeddedObjectTypes">Array with the embedded object types. If the array's length is 0, the object doesn't have embedded objects.</param>
		/// <returns><code>true</code> if the comparer handles objects of this type, <code>false</code> otherwise.</returns>
		public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
		{
			// Only safety application objects without embedded objects are accepted; a null array
			// counts the same as an empty one.
			bool value = (objectType!= null) && typeof(SafetyApplicationObject).IsAssignableFrom(objectType) && ((embeddedObjectTypes == null) || embeddedObjectTypes.Length == 0);
			return value;
		}
		
		/// <summary>
		/// Returns whether the objects are equal or not
		/// </summary>
		/// <param name="leftObject">The left object.</param>
		/// <param name="rightObject">The right object.</param>
		/// <param name="bIgnoreWhitespace">Ignore whitespaces.</param>
		/// <param name="bIgnoreComments">Ignore comments.</param>
		/// <param name="bIgnoreProperties">Ignore Properties.</param>
		/// <returns><code>true</code> if both objects have the same pin CRC.</returns>
		public bool CheckEquality(IObject leftObject, IObject rightObject, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
		{
			// check pin crc
			SafetyApplicationObject safetyObject1 = (SafetyApplicationObject)leftObject;
			// Both casts rely on AcceptsObjectType having admitted only SafetyApplicationObject;
			// any other type throws InvalidCastException.
			SafetyApplicationObject safetyObject2 = (SafetyApplicationObject)rightObject;

			// Equality rests only on the pin CRC, so the ignore flags have no effect and any
			// difference that leaves the CRC unchanged is not detected.
			bool value = (safetyObject1.PinCrc == safetyObject2.PinCrc);
			return value;
		}
	}
}
