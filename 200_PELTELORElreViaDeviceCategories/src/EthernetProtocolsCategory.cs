/*
 * Describes one device category to the host through the IDeviceCategory interface. It reports its
 * own GUID, names the fieldbus category as its parent by that category's GUID, and reads its name,
 * description and small icon from resources through the engine's resource manager on every access,
 * with nothing cached. No instance state is kept.
 */
using System;
using System.Text;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceCategories
{
    /// <summary>
    /// Category for Ethernet Protocols
    /// </summary>
    [TypeGuid("{9D0B2194-A6D7-4EAC-BC33-FDDB49C8A102}")]
    public class EthernetProtocolsCategory : PELTELOR.ElreVia.DeviceObject.IDeviceCategory
    {
        /// <summary>
        /// Holds the same GUID string as the TypeGuid attribute above, so both identify this
        /// category.
        /// </summary>
        internal static readonly Guid TYPEGUID = new Guid("{9D0B2194-A6D7-4EAC-BC33-FDDB49C8A102}");
        /// <summary>
        /// Parent category
        /// </summary>
        public System.Guid ParentDeviceCategory
        {
            // Links this category to its parent by GUID, not by object reference.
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
            // The key must match an entry in the Strings resources.
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Eth_Desc"); }
        }

        /// <summary>
        /// Category name
        /// </summary>
        public string Name
        {
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Eth_Name"); }
        }

        /// <summary>
        /// Small category Icon.
        /// </summary>
        public System.Drawing.Icon SmallIcon
        {
            // The full embedded resource path is written out here, so moving or renaming the icon
            // file needs this string changed too.
            get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.DeviceCategories.Resources.Eth_Small.ico"); }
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
