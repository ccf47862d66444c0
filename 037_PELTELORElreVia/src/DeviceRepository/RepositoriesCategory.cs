/*
 * Registers a device-management feature group and two boolean feature settings that belong to it.
 * Each class carries a TypeGuid attribute. The settings point at the group through
 * FeatureGroupProvider.TypeGuid, which reads that attribute back from the group class. Simplified
 * device handling defaults to on and the repository dialog to off. Both are read-write, and their
 * hooks pass values through unchanged.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceRepository
{
	[PELTELOR.ElreVia.Core.Components.TypeGuid("{398CB3B5-CD61-4e3b-8FB0-DE23E9A4769A}")]
	public class FeatureGroupProvider : IFeatureGroupProvider
	{
		public string Id
		{
			get { return "device-management"; }
		}

		public string Name
		{
			get { return Strings.FeatureGroupProvider_Name; }
		}

		public string Description
		{
			get { return Strings.FeatureGroupProvider_Description; }
		}

		/// <summary>
		/// Reads the first TypeGuid attribute declared directly on the class, so the group's
		/// identity lives only in that attribute.
		/// </summary>
		internal static Guid TypeGuid
		{
			get
			{
				return ((PELTELOR.ElreVia.Core.Components.TypeGuidAttribute)typeof(FeatureGroupProvider)
					.GetCustomAttributes(typeof(PELTELOR.ElreVia.Core.Components.TypeGuidAttribute), false)[0]).Guid;
			}
		}
	}

	[PELTELOR.ElreVia.Core.Components.TypeGuid("{21F21860-E477-4c36-9257-56D5C38574A6}")]
	public class EnableSimplifiedDeviceHandlingFeatureSettingProvider : IFeatureSettingProvider
	{
		public string Id
		{
			get { return "enable-simplified-device-handling"; }
		}

		public Guid GroupProvider
		{
			get { return FeatureGroupProvider.TypeGuid; }
		}

		public string Name
		{
			get { return Strings.EnableSimplifiedDeviceHandlingFeatureSettingProvider_Name; }
		}

		public string Description
		{
			get { return Strings.EnableSimplifiedDeviceHandlingFeatureSettingProvider_Description; }
		}

		public bool DefaultValue
		{
			get { return true; }
		}

		public FeatureSettingAccess Access
		{
			get { return FeatureSettingAccess.ReadWrite; }
		}

		/// <summary>
		/// Returns the incoming value unchanged, so any value being set is accepted as is.
		/// </summary>
		public bool HookBeforeSet(bool bValue)
		{
			return bValue;
		}

		public void HookAfterSet(bool bValue)
		{
		}

		/// <summary>
		/// Returns the stored value unchanged to the reader.
		/// </summary>
		public bool HookGet(bool bValue)
		{
			return bValue;
		}
	}

	[PELTELOR.ElreVia.Core.Components.TypeGuid("{B9887316-5A29-4442-87C3-5DA9121AFFA8}")]
	public class EnableRepositoryDialogFeatureSettingsProvider : IFeatureSettingProvider
	{
		public string Id
		{
			get { return "enable-repository-dialog"; }
		}

		public Guid GroupProvider
		{
			get { return FeatureGroupProvider.TypeGuid; }
		}

		public string Name
		{
			get { return Strings.EnableRepositoryDialogFeatureSettingsProvider_Name; }
		}

		public string Description
		{
			get { return Strings.EnableRepositoryDialogFeatureSettingsProvider_Description; }
		}

		public bool DefaultValue
		{
			get { return false; }
		}

		public FeatureSettingAccess Access
		{
			get { return FeatureSettingAccess.ReadWrite; }
		}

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
