using System;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.RecipeManObject
{
	/// <summary>
	/// Provider for the feature setting that determines whether the recipe manager
	/// plugin is enabled or not.
	/// </summary>
	[TypeGuid("{E0FEE4CF-613F-4982-B578-B9ED6298A010}")]
	public class RecipeManagerFeatureSettingProvider : IFeatureSettingProvider
	{
		/// <summary>
		/// Gets the group where this feature setting is categorized in.
		/// </summary>
		public Guid GroupProvider { get { return GUID_OBJECTTYPESGROUPPROVIDER; } }
		/// <summary>
		/// Group under which the host lists this feature setting.
		/// </summary>
		private static readonly Guid GUID_OBJECTTYPESGROUPPROVIDER = new Guid("{9F8DD862-5ACD-45e3-BC9E-44A56F3A2C2B}");

		/// <summary>
		/// Gets the unique id of this feature setting.
		/// </summary>
		public string Id { get { return "recipe-manager"; } }

		/// <summary>
		/// Gets the name of this feature setting.
		/// </summary>
		public string Name { get { return Strings.RecipeManagerFeatureSettingProvider_Name; } }

		/// <summary>
		/// Gets the description of this feature setting.
		/// </summary>
		public string Description { get { return Strings.RecipeManagerFeatureSettingProvider_Description; } }

		/// <summary>
		/// Gets the default value of this feature setting.
		/// </summary>
		public bool DefaultValue { get { return false; } }

		/// <summary>
		/// Returns the enum's zero value, the same as not setting any access flag.
		/// </summary>
		public FeatureSettingAccess Access
		{
			get { return default(FeatureSettingAccess); }
		}

		/// <summary>
		/// Called before the setting is changed.
		/// </summary>
		/// <param name="bValue">value of the feature setting</param>
		/// <returns>modified setting</returns>
		public bool HookBeforeSet(bool bValue)
		{
			// Passes the value through unchanged; the setting is stored exactly as requested.
			return bValue;
		}

		/// <summary>
		/// Called after the setting has been changed.
		/// </summary>
		/// <param name="bValue">value of the feature setting</param>
		public void HookAfterSet(bool bValue)
		{
		}

		/// <summary>
		/// Gets the setting and returns a modified setting.
		/// </summary>
		/// <param name="bValue">value of the feature setting</param>
		/// <returns>modified setting</returns>
		public bool HookGet(bool bValue)
		{
			// Passes the stored value through unchanged.
			return bValue;
		}
	}
}
