using System;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.TextList
{
    /// <summary>
    /// Provides the feature setting for text lists.
    /// </summary>
    [TypeGuid("{CA8B1080-5BD2-4cdd-9F5A-0D01F9861154}")]
    public class TextListFeatureSettingProvider : IFeatureSettingProvider
    {
        /// <summary>
        /// GUID of the group provider the current instance belongs to.
        /// </summary>
        private static readonly Guid GUID_OBJECTTYPESGROUPPROVIDER = new Guid("{9F8DD862-5ACD-45e3-BC9E-44A56F3A2C2B}");

        #region IFeatureSettingProvider Members

        /// <summary>
        /// <para>Returns always the string <c>"text-list"</c>.</para>
        /// <para>See <see cref="IFeatureSettingProvider.Id"/>.</para>
        /// </summary>
        public string Id
        {
            // Fixed identifier under which this setting is stored and looked up, so changing it
            // detaches existing stored values.
            get { return "text-list"; }
        }

        /// <summary>
        /// <para>Returns the GUID of the group provider the current instance
        /// belongs to.</para>
        /// <para>See <see cref="IFeatureSettingProvider.GroupProvider"/>.</para>
        /// </summary>
        public Guid GroupProvider
        {
            // Places this setting in the object types group of the feature settings.
            get { return GUID_OBJECTTYPESGROUPPROVIDER; }
        }

        /// <summary>
        /// <para>Returns a name for feature setting.</para>
        /// <para>See <see cref="IFeatureSettingProvider.Name"/>.</para>
        /// </summary>
        public string Name
        {
            get { return Strings.TextListFeatureSettingProvider_Name; }
        }

        /// <summary>
        /// <para>Returns a description for feature setting.</para>
        /// <para>See <see cref="IFeatureSettingProvider.Description"/>.</para>
        /// </summary>
        public string Description
        {
            get { return Strings.TextListFeatureSettingProvider_Description; }
        }

        /// <summary>
        /// <para>Returns always <c>false</c>. Feature setting is switched off per default.</para>
        /// </summary>
        public bool DefaultValue
        {
            // Projects that never set this feature treat text lists as switched off.
            get { return false; }
        }

        /// <summary>
        /// <para>Returns always <see cref="FeatureSettingAccess.ReadWrite"/>.</para>
        /// <para>See <see cref="IFeatureSettingProvider.Access"/>.</para>
        /// </summary>
        public FeatureSettingAccess Access
        {
            get { return FeatureSettingAccess.ReadWrite; }
        }

        /// <summary>
        /// <para>Has no functionality. Just returns the given value <paramref name="bValue"/>.</para>
        /// <para>See <see cref="IFeatureSettingProvider.HookBeforeSet"/>.</para>
        /// </summary>
        public bool HookBeforeSet(bool bValue)
        {
            // Passing the value through unchanged means every requested value is accepted as is.
            return bValue;
        }

        /// <summary>
        /// <para>Has no functionality.</para>
        /// <para>See <see cref="IFeatureSettingProvider.HookAfterSet"/>.</para>
        /// </summary>
        public void HookAfterSet(bool bValue)
        {
        }

        /// <summary>
        /// <para>Has no functionality. Just returns the given value <paramref name="bValue"/>.</para>
        /// <para>See <see cref="IFeatureSettingProvider.HookGet"/>.</para>
        /// </summary>
        public bool HookGet(bool bValue)
        {
            // The stored value is reported without any adjustment.
            return bValue;
        }

        #endregion
    }
}
