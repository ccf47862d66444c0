using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.ObjectManager
{
	/// <summary>
	/// Provides feature group for object type features.
	/// </summary>
	[TypeGuid("{9F8DD862-5ACD-45e3-BC9E-44A56F3A2C2B}")]
	public class ObjectTypeFeatureGroupProvider : IFeatureGroupProvider
	{
		/// <summary>
		/// Gets the id of the feature group.
		/// </summary>
		public string Id
		{
			// Constant key, not localized; Name and Description below are looked up from string
			// resources on every read and not cached.
			get { return "create-object"; }
		}

		/// <summary>
		/// Gets the name of the feature group.
		/// </summary>
		public string Name
		{
			// Resource key must match an entry in the Strings resources.
			get { return APEnvironment.Engine.ResourceManager.GetString(Typeof.Strings, "ObjectTypeFeatureGroupProvider_Name"); }
		}

		/// <summary>
		/// Gets the description of the feature group.
		/// </summary>
		public string Description
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(Typeof.Strings, "ObjectTypeFeatureGroupProvider_Description"); }
		}
	}
}
