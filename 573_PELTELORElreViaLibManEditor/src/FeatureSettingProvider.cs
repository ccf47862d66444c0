/*
 * Declares two boolean feature settings, enable-simplified-library-handling and
 * hide-system-libraries. Both sit in the library-management group through
 * FeatureGroupProvider.TypeGuid and both default to true. Their before-set and get hooks return
 * the value unchanged and the after-set hook does nothing, so a stored value reaches callers as it
 * is.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Options;
namespace PELTELOR.ElreVia.LibManEditor
{
	
	using ClassID = TypeGuidAttribute;

	[ClassID( "{37014AEC-A437-4a7c-A710-BB95B230506D}" )]
	public class EnableSimplifiedLibraryHandlingFeatureSettingProvider : IFeatureSettingProvider
	{
		#region IFeatureSettingProvider Members

		public string Id { get { return "enable-simplified-library-handling"; } }

		/// <summary>
		/// The link uses the group class's attribute GUID, so changing the group's Id string does
		/// not detach this setting.
		/// </summary>
		public Guid GroupProvider { get { return FeatureGroupProvider.TypeGuid; } }

        public string Name { get { return global::PELTELOR.ElreVia.LibManEditor.Strings.EnableSimplifiedLibraryHandlingFeatureSettingProvider_Name; } }

        public string Description { get { return global::PELTELOR.ElreVia.LibManEditor.Strings.EnableSimplifiedLibraryHandlingFeatureSettingProvider_Description; } }

		public bool DefaultValue { get { return true; } }

		/// <summary>
		/// default(FeatureSettingAccess) is the enum's zero value, used as it is rather than naming
		/// a member.
		/// </summary>
		public FeatureSettingAccess Access { get { return default( FeatureSettingAccess ); } }

		/// <summary>
		/// Returns its argument, so any value being set passes through unchanged.
		/// </summary>
		public bool HookBeforeSet( bool bValue )
		{
			return bValue;
		}

		public void HookAfterSet( bool bValue )
		{
		}

		public bool HookGet( bool bValue )
		{
			return bValue;
		}

		#endregion
	}

	/// <summary>
	/// Same shape as the class above; only the Id, ClassID and resource strings differ.
	/// </summary>
	[ClassID( "{ACF4E0B9-98CC-43ef-864F-5C8241E38669}" )]
	public class HideSystemLibrariesFeatureSettingsProvider : IFeatureSettingProvider
	{
		#region IFeatureSettingProvider Members

		public string Id { get { return "hide-system-libraries"; } }

		public Guid GroupProvider { get { return FeatureGroupProvider.TypeGuid; } }

		public string Name { get { return global::PELTELOR.ElreVia.LibManEditor.Strings.HideSystemLibrariesFeatureSettingsProvider_Name; } }

		public string Description { get { return global::PELTELOR.ElreVia.LibManEditor.Strings.HideSystemLibrariesFeatureSettingsProvider_Description; } }

		public bool DefaultValue { get { return true; } }

		public FeatureSettingAccess Access { get { return default( FeatureSettingAccess ); } }

		public bool HookBeforeSet( bool bValue )
		{
			return bValue;
		}

		public void HookAfterSet( bool bValue )
		{
		}

		public bool HookGet( bool bValue )
		{
			return bValue;
		}

		#endregion
	}
}
