using System;
using PELTELOR.ElreVia.DeviceObject;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
namespace PELTELOR.ElreVia.DeviceCategories
{
    /// <summary>
    /// This class defines a device category "SafteyModule" for devices of the category "Safety and Drive Sercos3 field bus I/O modules"
    /// </summary>
    /// <since>3.5.10.0</since>
    [TypeGuid("{3CF4BDCE-F919-48E0-81D4-4743581F4E3A}")]
    public class SafetySercos3ModuleCategory:AbstractDeviceCategory
    {
        /// <summary>
        /// Constructor of SafetyModual Category using the device category categore number
        /// </summary> 
        /// <since>3.5.10.0</since>
        public SafetySercos3ModuleCategory()
            : base(101072)
        {
        }
        /// <summary>
        /// The device category GUID of the parent category
        /// </summary>
        /// <since>3.5.10.0</since>
        public override Guid ParentDeviceCategory
        {
            // The parent GUID links this category under Sercos 3 in the device tree. It must equal
            // the TypeGuid attribute of Sercos3Category, which its TYPEGUID field repeats.
            get 
            {
                // Parent: Sercos 3
                return Sercos3Category.TYPEGUID;
            }
        }
        /// <summary>
        /// Returns the small icon of this device category or <c>null</c>, if no small icon is defined.
        /// </summary>
        /// <since>3.5.10.0</since>
        public override Icon SmallIcon
        {
            // Safety modules get their own icon instead of the Sercos icon that the parent uses,
            // so they can be told apart in the tree.
            get 
            {
                // The resource name is the full manifest name: the default namespace, the
                // Resources folder and the file name. Renaming or moving the icon file changes
                // that name, and then this string has to change with it.
                return APEnvironment.Engine.ResourceManager.GetIcon(
                    GetType(),
                    "PELTELOR.ElreVia.DeviceCategories.Resources.SafetyIos_Small.ico");
            }
        }

        
    }
} //end of namespace PELTELOR.ElreVia.DeviceCategories
