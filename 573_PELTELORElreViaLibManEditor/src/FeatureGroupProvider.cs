/*
 * Defines the feature-setting group with Id library-management, whose display name and description
 * come from the Strings resources; feature settings attach to it through TypeGuid.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.LibManEditor
{
	using ClassID = TypeGuidAttribute;

	[ClassID( "{F73F7CC2-7DA4-408f-8590-909EF6039810}" )]
	public class FeatureGroupProvider : IFeatureGroupProvider
	{
		#region IFeatureGroupProvider Members

		public string Id { get { return "library-management"; } }

		public string Name { get { return global::PELTELOR.ElreVia.LibManEditor.Strings.FeatureGroupProvider_Name; } }

		public string Description { get { return global::PELTELOR.ElreVia.LibManEditor.Strings.FeatureGroupProvider_Description; } }

		#endregion

		#region refrectionHelpers
		/// <summary>
		/// Reads the GUID from this class's ClassID attribute by reflection on every call. The [0]
		/// index assumes the attribute stays on the class.
		/// </summary>
		static internal Guid TypeGuid { get { return ( (ClassID)typeof( FeatureGroupProvider ).GetCustomAttributes( typeof( ClassID ), false )[0] ).Guid; } }
		#endregion
	}
}
