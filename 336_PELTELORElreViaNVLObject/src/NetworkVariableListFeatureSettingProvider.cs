/*
 * Defines a boolean feature setting with the fixed id "network-variable-list". It is off by
 * default and grouped under a fixed object-types group GUID. Its hooks pass values through
 * unchanged.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Options;
using Strings = PELTELOR.ElreVia.NVLObject.Resources.Strings;

namespace PELTELOR.ElreVia.NVLObject
{
	/// <summary>
	/// The class is identified by the GUID constant declared at the bottom of the class.
	/// </summary>
	[TypeGuid(GuidString)]
	public class NetworkVariableListFeatureSettingProvider : IFeatureSettingProvider
	{
		public string Id { get { return "network-variable-list"; } }
		public Guid GroupProvider { get { return GUID_OBJECTTYPESGROUPPROVIDER; } }
		public string Name { get { return Strings.NetworkVariableListFeatureSettingProvider_Name; } }
		public string Description { get { return Strings.NetworkVariableListFeatureSettingProvider_Description; } }
		public bool DefaultValue { get { return false; } }
		public FeatureSettingAccess Access { get { return FeatureSettingAccess.Default; } }

		/// <summary>
		/// Returns the requested value unchanged, so a set applies as asked. HookGet likewise
		/// reports the stored value as is, and HookAfterSet does nothing.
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

		#region Guid

		const string GuidString = "{29DAA90D-4C1E-42d5-BA0C-938462514031}";
		private readonly static Guid GUID_OBJECTTYPESGROUPPROVIDER = new Guid("{9F8DD862-5ACD-45e3-BC9E-44A56F3A2C2B}");

		#endregion

	}
}
