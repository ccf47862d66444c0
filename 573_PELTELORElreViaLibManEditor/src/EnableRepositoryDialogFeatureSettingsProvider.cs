/*
 * Supplies a boolean feature setting that is off by default and grouped under the feature group
 * provider's GUID; its hooks pass values through unchanged on both set and get.
 */
using System;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.LibManEditor
{
    [Core.Components.TypeGuid("{938D4A79-81EC-4a83-8363-AB558A1A1594}")]
    public class EnableRepositoryDialogFeatureSettingsProvider : IFeatureSettingProvider
    {
        #region IFeatureSettingProvider Members

        public string Id => "enable-repository-dialog";

        public Guid GroupProvider => FeatureGroupProvider.TypeGuid;
        public string Name => Strings.EnableRepositoryDialogFeatureSettingsProvider_Name;

        public string Description => Strings.EnableRepositoryDialogFeatureSettingsProvider_Description;

        public bool DefaultValue => false;

        public FeatureSettingAccess Access => default(FeatureSettingAccess);

        /// <summary>
        /// Returning the incoming value unchanged lets every set keep the requested value.
        /// </summary>
        public bool HookBeforeSet(bool bValue)
        {
            return bValue;
        }

        public void HookAfterSet(bool bValue)
        {
        }

        /// <summary>
        /// Reads return the stored value as is.
        /// </summary>
        public bool HookGet(bool bValue)
        {
            return bValue;
        }
        #endregion
    }
}
