/*
 * Registers a protocol category under the fieldbus category through the IDeviceCategory interface.
 * The category is identified by a static GUID and linked to its parent by the parent's GUID. Its
 * name, description and small icon come from the engine's resource manager, which is queried again
 * on each property read. No large icon is supplied.
 */
using System;
using System.Text;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceCategories
{
    /// <summary>
    /// Category for Modbus Protocol
    /// </summary>
    [TypeGuid("{1576EB36-7E49-400e-9BA2-919CDFACE5C0}")]
    public class ModbusCategory : PELTELOR.ElreVia.DeviceObject.IDeviceCategory
    {
        /// <summary>
        /// Must stay equal to the GUID in the TypeGuid attribute so the two cannot name different
        /// categories.
        /// </summary>
        internal static readonly Guid TYPEGUID = new Guid("{1576EB36-7E49-400e-9BA2-919CDFACE5C0}");
        /// <summary>
        /// Parent category
        /// </summary>
        public System.Guid ParentDeviceCategory
        {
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
            // Both text keys must exist in the Strings resources for the lookup to find them.
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Modbus_Desc"); }
        }

        /// <summary>
        /// Category name
        /// </summary>
        public string Name
        {
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Modbus_Name"); }
        }

        /// <summary>
        /// Small category Icon.
        /// </summary>
        public System.Drawing.Icon SmallIcon
        {
            // The icon is named by its full embedded resource path, which must follow any move of
            // the file.
            get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.DeviceCategories.Resources.Modbus_Small.ico"); }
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
