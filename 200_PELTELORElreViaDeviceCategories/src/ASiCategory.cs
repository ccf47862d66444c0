using System;
using System.Text;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceCategories
{
    /// <summary>
    /// Category for ASi Protocol
    /// </summary>
    [TypeGuid("{ABE23532-3F0B-45bf-863C-6ACF62A9E530}")]
    public class ASiCategory : PELTELOR.ElreVia.DeviceObject.IDeviceCategory
    {
        /// <summary>
        /// Must equal the TypeGuid attribute string above; the two are written out separately and
        /// are not checked against each other.
        /// </summary>
        internal static readonly Guid TYPEGUID = new Guid("{ABE23532-3F0B-45bf-863C-6ACF62A9E530}");
        /// <summary>
        /// Parent category
        /// </summary>
        public System.Guid ParentDeviceCategory
        {
            // Places AS-Interface under the fieldbus group, alongside the other three categories
            // in this folder.
            get { return FieldbusDeviceCategory.TYPEGUID; }
        }

        /// <summary>
        /// Large category icon
        /// </summary>
        public System.Drawing.Icon LargeIcon
        {
            get { return null; }
        }

        /// <summary>
        /// Category description
        /// </summary>
        public string Description
        {
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ASi_Desc"); }
        }

        /// <summary>
        /// Category name
        /// </summary>
        public string Name
        {
            // The key ASi_Name must exist in the Strings resources for each localized culture.
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ASi_Name"); }
        }

        /// <summary>
        /// Small category Icon.
        /// </summary>
        public System.Drawing.Icon SmallIcon
        {
            // The full embedded resource path must change together with any rename of the icon
            // file or its folder.
            get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.DeviceCategories.Resources.ASi_Small.ico"); }
        }

        /// <summary>
        /// Category
        /// </summary>
        public int Category
        {
            get { return -1; }
        }
    }
}
