using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualStyles.Resources;

#pragma warning disable 1591 // Missing XML comment for publicly visible type or member.

namespace PELTELOR.ElreVia.VisualStyles
{
	/// <summary>
	/// <see cref="IFeatureSettingProvider"/> for visualization styles.
	/// </summary>
	[TypeGuidAttribute("{76C4DEA9-99B7-4228-8EBD-EE2C077E2E0D}")]
	public class EnableRepositoryDialogFeatureSettingsProvider : IFeatureSettingProvider
	{
		#region IFeatureSettingProvider Member

		/// <summary>
		/// Retrieves the id.
		/// </summary>
		public string Id
		{
			get
			{
				// Fixed identifier under which this setting is stored and looked up.
				return "enable-repository-dialog";
			}
		}

		/// <summary>
		/// Retrieves the type guid of the instance which provides the corresponding FeatureGroup this setting should belong to.
		/// </summary>
		public Guid GroupProvider
		{
			get
			{
				// Same group as the simplified handling setting.
				return FeatureGroupProvider.TypeGuid;
			}
		}

		/// <summary>
		/// Retrieves the name.
		/// </summary>
		public string Name
		{
			get
			{
				return Strings.EnableRepositoryDialogFeatureSettingsProvider_Name;
			}
		}

		/// <summary>
		/// Retrieves the description.
		/// </summary>
		public string Description
		{
			get
			{
				return Strings.EnableRepositoryDialogFeatureSettingsProvider_Description;
			}
		}

		/// <summary>
		/// Retrieves the default value.
		/// </summary>
		public bool DefaultValue
		{
			get
			{
				// The repository dialog is off by default, unlike simplified handling, which
				// defaults to true.
				return false;
			}
		}

		/// <summary>
		/// Retrieves the access capability.
		/// </summary>
		public FeatureSettingAccess Access
		{
			get
			{
				return FeatureSettingAccess.Writable;
			}
		}

		/// <summary>
		/// See <see cref="IFeatureSettingProvider.HookBeforeSet"/> for details.
		/// </summary>
		public bool HookBeforeSet(bool bValue)
		{
			// Passes the value through unchanged; there is no validation or side effect on set or
			// get.
			return bValue;
		}

		/// <summary>
		/// See <see cref="IFeatureSettingProvider.HookAfterSet"/> for details.
		/// </summary>
		public void HookAfterSet(bool bValue)
		{
		}

		/// <summary>
		/// See <see cref="IFeatureSettingProvider.HookGet"/> for details.
		/// </summary>
		public bool HookGet(bool bValue)
		{
			return bValue;
		}

		#endregion IFeatureSettingProvider Member
	}
}

#pragma warning restore 1591
