/*
 * Registers the project-archive feature group and one boolean, user-level setting under it with
 * the id "enable-advanced-settings". The setting defaults to false and finds its group through the
 * group's type GUID.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.ProjectArchive
{
	[TypeGuid("{675662B5-5AB6-49E7-8119-8D3343A48311}")]
	public class FeatureGroupProvider : IFeatureGroupProvider
	{
		#region IFeatureGroupProvider Members

		public string Id
		{
			get
			{
				return "project-archive";
			}
		}

		public string Name
		{
			get
			{
				return Properties.Resources.FeatureGroupProvider_Name;
			}
		}

		public string Description
		{
			get
			{
				return Properties.Resources.FeatureGroupProvider_Description;
			}
		}

		#endregion

		/// <summary>
		/// Reads the GUID from this class's own TypeGuid attribute by reflection on every access.
		/// The attribute must stay on the class, or indexing the empty result throws.
		/// </summary>
		internal static Guid TypeGuid
		{
			get
			{
				var attribute = (TypeGuidAttribute)typeof(FeatureGroupProvider).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0];
				return attribute.Guid;
			}
		}
	}

	[TypeGuid("{6773D050-CA28-45FF-8CF1-2E51C64E49AD}")]
	public class EnableAdvancedSettingsProvider : IFeatureSettingProvider
	{
		public string Id
		{
			get
			{
				return "enable-advanced-settings";
			}
		}

		public Guid GroupProvider
		{
			get
			{
				// Ties the setting to its group by the group's type GUID, not by its string id.
				return FeatureGroupProvider.TypeGuid;
			}
		}

		public string Name
		{
			get
			{
				return Properties.Resources.EnableAdvancedSettingsFeatureSettingsProvider_Name;
			}
		}

		public string Description
		{
			get
			{
				return Properties.Resources.EnableAdvancedSettingsFeatureProvider_Description;
			}
		}

		public bool DefaultValue
		{
			get
			{
				return false;
			}
		}

		public FeatureSettingAccess Access
		{
			get
			{
				return FeatureSettingAccess.User;
			}
		}

		/// <summary>
		/// The hooks pass the value through unchanged and do nothing after a set.
		/// </summary>
		public bool HookBeforeSet(bool bValue)
		{
			return bValue;
		}

		public void HookAfterSet(bool bValue)
		{
		}

		public bool HookGet(bool bValue)
		{
			return bValue;
		}
	}
}
