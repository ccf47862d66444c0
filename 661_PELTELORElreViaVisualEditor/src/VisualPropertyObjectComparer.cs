using System;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// Used to find and specify which properties are valid for visual view.
	/// Inside visualization properties are not supported yet,
	/// and thus error occurs (only exactly cause is unknown) while performing cross view
	/// if this comparer is not specified.
	/// </summary>
	[TypeGuid("{5622F359-C79F-4FB9-8DF3-DF6428803093}")]
	public class VisualPropertyObjectComparer : IObjectPropertyComparer
	{
		#region IObjectPropertyComparer Members

		public bool AcceptsObjectProperty(Guid propertyTypeGuid)
		{
			// Only the visualization property type is taken over by this comparer.
			return propertyTypeGuid == Guids.VisualPropertyGuid;
		}

		public bool CheckEquality(IObjectProperty leftProperty, IObjectProperty rightProperty, bool ignoreWhitespace, bool ignoreComments, bool ignoreProperties)
		{
			// Always reports equal, so visualization properties never show up as differences in a
			// compare.
			return true;
		}
		#endregion IObjectPropertyComparer Members
	}
}
