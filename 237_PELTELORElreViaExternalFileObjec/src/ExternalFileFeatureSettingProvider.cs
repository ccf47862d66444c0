/*
 * Supplies a boolean feature setting with the id "external-file" that is off by default, can only
 * be changed at System access level, and sits under a fixed group provider. Its display name and
 * description are read from localized resources each time they are requested. All three hooks pass
 * the value through unchanged, so setting or reading it has no side effect here.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.ExternalFileObject
{
	[TypeGuid("{4336DC5F-6DAE-4611-B254-062B17780451}")]
	public class ExternalFileFeatureSettingProvider : IFeatureSettingProvider
	{
		#region IFeatureSettingProvider Members

		public string Id
		{
			get
			{
				return "external-file";
			}
		}

		public Guid GroupProvider
		{
            get { return GUID_OBJECTTYPESGROUPPROVIDER; }
		}

		public string Name
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ExternalFileFeatureSettingProvider_Name");
			}
		}

        /// <summary>
        /// A static readonly field is initialized before any instance exists, so GroupProvider
        /// above can return it even though it is declared later.
        /// </summary>
        private static readonly Guid GUID_OBJECTTYPESGROUPPROVIDER = new Guid("{9F8DD862-5ACD-45e3-BC9E-44A56F3A2C2B}");

        public string Description
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ExternalFileFeatureSettingProvider_Description");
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
				return FeatureSettingAccess.System;
			}
		}

		public bool HookBeforeSet(bool bValue)
		{
			return bValue;
		}

		public void HookAfterSet(bool bValue)
		{
			// do nothing
		}

		public bool HookGet(bool bValue)
		{
			return bValue;
		}

		#endregion
	}
}
