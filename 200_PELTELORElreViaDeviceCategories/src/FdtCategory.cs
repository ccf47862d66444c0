using System;
using System.Text;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceCategories
{
    /// <summary>
    /// Category for FDT devices
    /// </summary>
    [TypeGuid("{862B301C-8BB5-432e-82C0-7F13F3CC30CB}")]
    public class FdtCategory : PELTELOR.ElreVia.DeviceObject.IDeviceCategory
    {
        /// <summary>
        /// Keep identical to the TypeGuid attribute above; the two copies are maintained by hand.
        /// </summary>
        internal static readonly Guid TYPEGUID = new Guid("{862B301C-8BB5-432e-82C0-7F13F3CC30CB}");
        /// <summary>
        /// Parent category
        /// </summary>
        public System.Guid ParentDeviceCategory
        {
            // Nests FDT under the fieldbus group, like the other three categories here.
            get { return FieldbusDeviceCategory.TYPEGUID; }
        }

        /// <summary>
        /// Large category icon
        /// </summary>
        public System.Drawing.Icon LargeIcon
        {
            // Only the small icon is supplied; null here means no large icon for this category.
            get { return null; }
        }

        /// <summary>
        /// Category description
        /// </summary>
        public string Description
        {
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Fdt_Desc"); }
        }

        /// <summary>
        /// Category name
        /// </summary>
        public string Name
        {
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Fdt_Name"); }
        }

        /// <summary>
        /// Small category Icon.
        /// </summary>
        public System.Drawing.Icon SmallIcon
        {
            // The embedded resource path includes the namespace and Resources folder, so moving
            // the file breaks this lookup.
            get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.DeviceCategories.Resources.Fdt_Small.ico"); }
        }

        /// <summary>
        /// Category
        /// </summary>
        public int Category
        {
            // Same -1 value as the sibling categories.
            get { return -1; }
        }
    }
}
