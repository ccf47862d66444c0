using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceCategories
{
    /// <summary>
    /// This empty class serves only as the type key passed to GetString. The name strings such as
    /// "Fieldbus_Name" are looked up through this type, so renaming or moving it changes where they
    /// are found.
    /// </summary>
    internal class Strings
    {
    }

    #region general device categories
    /// <summary>
    /// Definition of the general device category "FieldbusDevice".
    /// </summary>
    /// <since>3.0.0.0</since>
    [TypeGuid("{8c798324-0957-4afd-8dd6-8d2d0752322d}")]
    public class FieldbusDeviceCategory : IDeviceCategory
    {
        /// <summary>
        /// This must be the same GUID as the TypeGuid attribute above. Child categories return this
        /// field as their parent, so a mismatch would detach them in the tree.
        /// </summary>
        internal static readonly Guid TYPEGUID = new Guid("{8c798324-0957-4afd-8dd6-8d2d0752322d}");

        /// <summary>
        /// Returns the parent device category GUID or an empty GUID if no parent device category is defined
        /// </summary>
        /// <since>2.3.9.60</since>
        public Guid ParentDeviceCategory
        {
            // Guid.Empty marks this as a root category.
            get { return Guid.Empty; }
        }

        /// <summary>
        /// Returns the large icon of this device category or <c>null</c> if no large icon is defined.
        /// </summary>
        /// <since>3.3.1.0</since>
        public Icon LargeIcon { get { return null; } }

        /// <summary>
        /// Returns the description of this device category
        /// </summary>
        /// <since>3.3.1.0</since>
        public string Description
        {
            // The resource keys follow the pattern "<Prefix>_Desc" and "<Prefix>_Name". A key must
            // exist in the resources looked up through the Strings type.
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Fieldbus_Desc"); }
        }

        /// <summary>
        /// Returns the name of this device category
        /// </summary>
        /// <since>3.3.1.0</since>
        public String Name
        {
            // The visible name is localized through the resource manager and never hard-coded.
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Fieldbus_Name"); }
        }

        /// <summary>
        /// Returns the small icon of this device category or <c>null</c>, if no small icon is
        /// defined.
        /// </summary>
        /// <since>3.3.1.0</since>
        public Icon SmallIcon { get { return null; } }

        /// <summary>
        /// Returns the defined category number (engineering device category number of CEStbDevice.hm2)
        /// </summary>
        /// <since>3.3.1.0</since>
        public int Category
        {
            // A value of -1 is returned here and by every other grouping category in this file
            // except HMIDeviceCategory. These categories pass no category number to a base class.
            get { return -1; }
        }
    }

    /// <summary>
    /// Definition of the general device category "LogicalDevice".
    /// </summary>
    /// <since>3.0.0.0</since>
    [TypeGuid("{899FA328-350A-4921-80C5-8FBB4A661FF0}")]
    public class LogicalDeviceCategory : IDeviceCategory
    {
        /// <summary>
        /// This must be the same GUID as the TypeGuid attribute. The logical device categories
        /// return it as their parent.
        /// </summary>
        internal static readonly Guid TYPEGUID = new Guid("{899FA328-350A-4921-80C5-8FBB4A661FF0}");

        /// <summary>
        /// Returns the parent device category GUID or an empty GUID if no parent device category is defined
        /// </summary>
        /// <since>2.3.9.60</since>
        public Guid ParentDeviceCategory
        {
            // Logical devices form their own root, separate from the fieldbus root.
            get { return Guid.Empty; }
        }

        /// <summary>
        /// Returns the large icon of this device category or <c>null</c> if no large icon is defined.
        /// </summary>
        /// <since>3.4.3.0</since>
        public Icon LargeIcon { get { return null; } }

        /// <summary>
        /// Returns the description of this device category
        /// </summary>
        /// <since>3.4.3.0</since>
        public string Description
        {
            // The LogicalDevice_Desc and LogicalDevice_Name keys must both exist in the string
            // resources.
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "LogicalDevice_Desc"); }
        }

        /// <summary>
        /// Returns the name of this device category
        /// </summary>
        /// <since>3.4.3.0</since>
        public String Name
        {
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "LogicalDevice_Name"); }
        }

        /// <summary>
        /// Returns the small icon of this device category or <c>null</c>, if no small icon is
        /// defined.
        /// </summary>
        /// <since>3.4.3.0</since>
        public Icon SmallIcon { get { return null; } }

        /// <summary>
        /// Returns the defined category number (engineering device category number of CEStbDevice.hm2)
        /// </summary>
        /// <since>3.4.3.0</since>
        public int Category
        {
            // -1, like the other grouping categories.
            get { return -1; }
        }
    }

    #endregion

    #region field bus device categories
    /// <summary>
    /// This class defines a device category "ProfibusDevice" for devices of the category "PROFIBUS master module".
    /// </summary>
    /// <since>3.0.0.0</since>
    [TypeGuid("{18d3c2db-0c47-4058-95f3-463b4b813259}")]
    public class ProfibusCategory : IDeviceCategory
    {
        /// <summary>
        /// This duplicates the TypeGuid attribute. Both strings must stay identical.
        /// </summary>
        internal static readonly Guid TYPEGUID = new Guid("{18d3c2db-0c47-4058-95f3-463b4b813259}");

        /// <summary>
        /// Returns the parent device category GUID of this device category.
        /// </summary>
        /// <since>3.3.1.0</since>
        public Guid ParentDeviceCategory
        {
            // PROFIBUS is one of the protocol categories placed under the fieldbus root.
            get { return FieldbusDeviceCategory.TYPEGUID; }
        }

        /// <summary>
        /// Returns the large icon of this device category or <c>null</c> if no large icon is defined.
        /// </summary>
        /// <since>3.3.1.0</since>
        public Icon LargeIcon { get { return null; } }

        /// <summary>
        /// Returns the description of this device category
        /// </summary>
        /// <since>3.3.1.0</since>
        public string Description
        {
            // The Profibus_Desc and Profibus_Name keys must both exist in the string resources.
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Profibus_Desc"); }
        }

        /// <summary>
        /// Returns the name of this device category
        /// </summary>
        /// <since>3.3.1.0</since>
        public String Name
        {
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Profibus_Name"); }
        }

        /// <summary>
        /// Returns the small icon of this device category or <c>null</c>, if no small icon is
        /// defined.
        /// </summary>
        /// <since>3.3.1.0</since>
        public Icon SmallIcon
        {
            get
            {
                // GetType() returns ProfibusCategory, whose assembly holds the embedded icon.
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(),
                    "PELTELOR.ElreVia.DeviceCategories.Resources.Profibus_Small.ico");
            }
        }

        /// <summary>
        /// Returns the defined category number (engineering device category number of CEStbDevice.hm2)
        /// </summary>
        /// <since>3.3.1.0</since>
        public int Category
        {
            // -1, like the other grouping categories.
            get { return -1; }
        }
    }

    /// <summary>
    /// This class defines a device category "CANopenDevice" for devices of the category "CANopen master".
    /// </summary>
    /// <since>3.0.0.0</since>
    [TypeGuid("{AAB7FC26-D5C3-40e7-8E73-30032D3B553C}")]
    public class CANopenCategory : IDeviceCategory
    {
        /// <summary>
        /// This duplicates the TypeGuid attribute. Both strings must stay identical.
        /// </summary>
        internal static readonly Guid TYPEGUID = new Guid("{AAB7FC26-D5C3-40e7-8E73-30032D3B553C}");

        /// <summary>
        /// Returns the parent device category GUID
        /// </summary>
        /// <since>3.3.1.0</since>
        public Guid ParentDeviceCategory
        {
            // CANopen is placed under the fieldbus root.
            get { return FieldbusDeviceCategory.TYPEGUID; }
        }

        /// <summary>
        /// Returns the large icon of this device category or <c>null</c> if no large icon is defined.
        /// </summary>
        /// <since>3.3.1.0</since>
        public Icon LargeIcon { get { return null; } }

        /// <summary>
        /// Returns the description of this device category
        /// </summary>
        /// <since>3.3.1.0</since>
        public string Description
        {
            // The CANopen_Desc and CANopen_Name keys must both exist in the string resources.
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CANopen_Desc"); }
        }

        /// <summary>
        /// Returns the name of this device category
        /// </summary>
        /// <since>3.3.1.0</since>
        public String Name
        {
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CANopen_Name"); }
        }

        /// <summary>
        /// Returns the small icon of this device category or <c>null</c>, if no small icon is
        /// defined.
        /// </summary>
        /// <since>3.3.1.0</since>
        public Icon SmallIcon
        {
            get
            {
                // The icon name is case-sensitive to the embedded resource name.
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(),
                    "PELTELOR.ElreVia.DeviceCategories.Resources.CANopen_Small.ico");
            }
        }

        /// <summary>
        /// Returns the defined category number (engineering device category number of CEStbDevice.hm2)
        /// </summary>
        /// <since>3.3.1.0</since>
        public int Category
        {
            // -1, like the other grouping categories.
            get { return -1; }
        }
    }

    /// <summary>
    /// This class defines a device category "J1939Device" for devices of the category "J1939 master".
    /// </summary>
    /// <since>3.0.0.0</since>
    [TypeGuid("{509AEF88-034F-434a-9C9E-FB00DF2AEEA2}")]
    public class J1939Category : IDeviceCategory
    {
        /// <summary>
        /// This duplicates the TypeGuid attribute. Both strings must stay identical.
        /// </summary>
        internal static readonly Guid TYPEGUID = new Guid("{509AEF88-034F-434a-9C9E-FB00DF2AEEA2}");

        /// <summary>
        /// Returns the parent device category GUID of this device category.
        /// </summary>
        /// <since>3.3.1.0</since>
        public Guid ParentDeviceCategory
        {
            // J1939 is placed under the fieldbus root.
            get { return FieldbusDeviceCategory.TYPEGUID; }
        }

        /// <summary>
        /// Returns the large icon of this device category or <c>null</c> if no large icon is defined.
        /// </summary>
        /// <since>3.3.1.0</since>
        public Icon LargeIcon { get { return null; } }

        /// <summary>
        /// Returns the description of this device category
        /// </summary>
        /// <since>3.3.1.0</since>
        public string Description
        {
            // The J1939_Desc and J1939_Name keys must both exist in the string resources.
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "J1939_Desc"); }
        }

        /// <summary>
        /// Returns the name of this device category
        /// </summary>
        /// <since>3.3.1.0</since>
        public String Name
        {
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "J1939_Name"); }
        }

        /// <summary>
        /// Returns the small icon of this device category or <c>null</c>, if no small icon is
        /// defined.
        /// </summary>
        /// <since>3.3.1.0</since>
        public Icon SmallIcon
        {
            get
            {
                // The icon file is named SAE_Small.ico, not after J1939. The string must match the
                // resource as it stands.
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(),
                    "PELTELOR.ElreVia.DeviceCategories.Resources.SAE_Small.ico");
            }
        }

        /// <summary>
        /// Returns the defined category number (engineering device category number of CEStbDevice.hm2)
        /// </summary>
        /// <since>3.3.1.0</since>
        public int Category
        {
            // -1, like the other grouping categories.
            get { return -1; }
        }

    }

    /// <summary>
    /// This class defines a device category "EthercatDevice" for devices of the category "EtherCAT master".
    /// </summary>
    /// <since>3.0.0.0</since>
    [TypeGuid("{0aba1613-054f-4e22-b9cf-880dcc3965c8}")]
    public class EthercatCategory : IDeviceCategory
    {
        /// <summary>
        /// This duplicates the TypeGuid attribute. Both strings must stay identical.
        /// </summary>
        internal static readonly Guid TYPEGUID = new Guid("{0aba1613-054f-4e22-b9cf-880dcc3965c8}");

        /// <summary>
        /// Returns the parent device category GUID of this device category.
        /// </summary>
        /// <since>3.3.1.0</since>
        public Guid ParentDeviceCategory
        {
            // EtherCAT is placed under the fieldbus root.
            get { return FieldbusDeviceCategory.TYPEGUID; }
        }

        /// <summary>
        /// Returns the large icon of this device category or <c>null</c> if no large icon is defined.
        /// </summary>
        /// <since>3.3.1.0</since>
        public Icon LargeIcon { get { return null; } }

        /// <summary>
        /// Returns the description of this device category
        /// </summary>
        /// <since>3.3.1.0</since>
        public string Description
        {
            // The Ethercat_Desc and Ethercat_Name keys must both exist in the string resources.
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Ethercat_Desc"); }
        }

        /// <summary>
        /// Returns the name of this device category
        /// </summary>
        /// <since>3.3.1.0</since>
        public String Name
        {
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Ethercat_Name"); }
        }

        /// <summary>
        /// Returns the small icon of this device category or <c>null</c>, if no small icon is
        /// defined.
        /// </summary>
        /// <since>3.3.1.0</since>
        public Icon SmallIcon
        {
            // Ethercat_Small.ico must exist as an embedded resource under this exact name.
            get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DeviceCategories.Resources.Ethercat_Small.ico"); }
        }

        /// <summary>
        /// Returns the defined category number (engineering device category number of CEStbDevice.hm2)
        /// </summary>
        /// <since>3.3.1.0</since>
        public int Category
        {
            // -1, like the other grouping categories.
            get { return -1; }
        }

    }

    /// <summary>
    /// This class defines a device category "Sercos3Device" for devices of the category "Sercos3 scanner module".
    /// </summary>
    /// <since>3.3.5.0</since>
    [TypeGuid("{C4D9F02C-F7B6-4e59-9F33-D2CD4E561ED9}")]
    public class Sercos3Category : IDeviceCategory
    {
        /// <summary>
        /// SafetySercos3ModuleCategory returns this GUID as its parent, so it must equal the
        /// TypeGuid attribute.
        /// </summary>
        internal static readonly Guid TYPEGUID = new Guid("{C4D9F02C-F7B6-4e59-9F33-D2CD4E561ED9}");

        /// <summary>
        /// returns the parent device category GUID
        /// </summary>
        /// <since>3.3.5.0</since>
        public Guid ParentDeviceCategory
        {
            // Sercos 3 is placed under the fieldbus root.
            get { return FieldbusDeviceCategory.TYPEGUID; }
        }

        /// <summary>
        /// returns the large icon of this device.
        /// </summary>
        /// <since>3.3.5.0</since>
        public Icon LargeIcon { get { return null; } }

        /// <summary>
        /// returns the description of this device category
        /// </summary>
        /// <since>3.3.5.0</since>
        public string Description
        {
            // The Sercos3_Desc and Sercos3_Name keys must both exist in the string resources.
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Sercos3_Desc"); }
        }

        /// <summary>
        /// returns the name of this device category
        /// </summary>
        /// <since>3.3.5.0</since>
        public String Name
        {
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Sercos3_Name"); }
        }

        /// <summary>
        /// Returns the small icon of this device category or <c>null</c>, if no small icon is
        /// defined.
        /// </summary>
        /// <since>3.3.5.0</since>
        public Icon SmallIcon
        {
            // The resource file name starts with a lowercase "sercos". The string must keep that
            // case.
            get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DeviceCategories.Resources.sercos_Small.ico"); }
        }

        /// <summary>
        /// Returns the defined category number (engineering device category number of CEStbDevice.hm2)
        /// </summary>
        /// <since>3.3.5.0</since>
        public int Category
        {
            // -1, like the other grouping categories.
            get { return -1; }
        }
    }

    /// <summary>
    /// This class defines a device category "ProfiNetDevice" for devices of the category "Profinet master".
    /// </summary>
    /// <since>3.4.3.0</since>
    [TypeGuid("{9774C22E-C5A3-4cec-A32C-885B3EAB1AF8}")]
    public class ProfiNetCategory : IDeviceCategory
    {
        /// <summary>
        /// This duplicates the TypeGuid attribute. Both strings must stay identical.
        /// </summary>
        internal static readonly Guid TYPEGUID = new Guid("{9774C22E-C5A3-4cec-A32C-885B3EAB1AF8}");

        /// <summary>
        /// Returns the parent device category GUID of this device category.
        /// </summary>
        /// <since>3.4.3.0</since>
        public Guid ParentDeviceCategory
        {
            // PROFINET is placed under the fieldbus root.
            get { return FieldbusDeviceCategory.TYPEGUID; }
        }

        /// <summary>
        /// Returns the large icon of this device category or <c>null</c> if no large icon is defined.
        /// </summary>
        /// <since>3.4.3.0</since>
        public Icon LargeIcon { get { return null; } }

        /// <summary>
        /// Returns the description of this device category
        /// </summary>
        /// <since>3.4.3.0</since>
        public string Description
        {
            // The resource keys use the "ProfiNetIO" prefix, not the class name.
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ProfiNetIO_Desc"); }
        }

        /// <summary>
        /// Returns the name of this device category
        /// </summary>
        /// <since>3.4.3.0</since>
        public String Name
        {
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ProfiNetIO_Name"); }
        }

        /// <summary>
        /// Returns the small icon of this device category or <c>null</c>, if no small icon is
        /// defined.
        /// </summary>
        /// <since>3.4.3.0</since>
        public Icon SmallIcon
        {
            // ProfiNetIO_Small.ico must exist as an embedded resource under this exact name.
            get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DeviceCategories.Resources.ProfiNetIO_Small.ico"); }
        }

        /// <summary>
        /// Returns the defined category number (engineering device category number of CEStbDevice.hm2)
        /// </summary>
        /// <since>3.4.3.0</since>
        public int Category
        {
            // -1, like the other grouping categories.
            get { return -1; }
        }

    }
    #endregion

    #region logical device categories
    /// <summary>
    /// This class defines a device category "SoftMotion" for the category "SoftMotion device".
    /// </summary>
    /// <since>3.4.3.0</since>
    [TypeGuid("{5735B7D0-1AB9-4f41-A2CA-07B12E1D078F}")]
    public class SoftMotionCategory : IDeviceCategory
    {
        /// <summary>
        /// This duplicates the TypeGuid attribute. Both strings must stay identical.
        /// </summary>
        internal static readonly Guid TYPEGUID = new Guid("{5735B7D0-1AB9-4f41-A2CA-07B12E1D078F}");

        /// <summary>
        /// Returns the parent device category GUID of this device category.
        /// </summary>
        /// <since>3.4.3.0</since>
        public Guid ParentDeviceCategory
        {
            // SoftMotion is a root category. DriveCategory is also a root, not a child of this
            // one.
            get { return Guid.Empty; }
        }

        /// <summary>
        /// Returns the large icon of this device category or <c>null</c> if no large icon is defined.
        /// </summary>
        /// <since>3.4.3.0</since>
        public Icon LargeIcon { get { return null; } }

        /// <summary>
        /// Returns the description of this device category
        /// </summary>
        /// <since>3.4.3.0</since>
        public string Description
        {
            // The SoftMotion_Desc and SoftMotion_Name keys must both exist in the string
            // resources.
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "SoftMotion_Desc"); }
        }

        /// <summary>
        /// Returns the name of this device category
        /// </summary>
        /// <since>3.4.3.0</since>
        public String Name
        {
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "SoftMotion_Name"); }
        }

        /// <summary>
        /// Returns the small icon of this device category or <c>null</c>, if no small icon is
        /// defined.
        /// </summary>
        /// <since>3.4.3.0</since>
        public Icon SmallIcon
        {
            // The same icon is returned by DriveCategory.
            get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DeviceCategories.Resources.SoftMotion_Small.ico"); }
        }

        /// <summary>
        /// Returns the defined category number (engineering device category number of CEStbDevice.hm2)
        /// </summary>
        /// <since>3.4.3.0</since>
        public int Category
        {
            // -1, like the other grouping categories.
            get { return -1; }
        }
    }

    /// <summary>
    /// This class defines a device category "PELTELOR,HMI,Running" for devices of the category "Running Device Image".
    /// </summary>
    /// <since>3.3.1.0</since>
    [TypeGuid("{99B0E97A-B2A0-4315-9D51-194337C54C44}")]
    public class HMIDeviceCategory : IDeviceCategory
    {
        /// <summary>
        /// This duplicates the TypeGuid attribute. Both strings must stay identical.
        /// </summary>
        internal static readonly Guid TYPEGUID = new Guid("{99B0E97A-B2A0-4315-9D51-194337C54C44}");

        /// <summary>
        /// Returns the parent device category GUID or an empty GUID if no parent device category is defined
        /// </summary>
        /// <since>3.3.1.0</since>
        public Guid ParentDeviceCategory
        {
            // The HMI category is a root with no parent.
            get { return Guid.Empty; }
        }

        /// <summary>
        /// Returns the large icon of this device category or <c>null</c> if no large icon is defined.
        /// </summary>
        /// <since>3.3.1.0</since>
        public Icon LargeIcon { get { return null; } }

        /// <summary>
        /// Returns the description of this device category
        /// </summary>
        /// <since>3.3.1.0</since>
        public string Description
        {
            // The HMI_Desc and HMI_Name keys must both exist in the string resources.
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "HMI_Desc"); }
        }

        /// <summary>
        /// Returns the name of this device category
        /// </summary>
        /// <since>3.3.1.0</since>
        public String Name
        {
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "HMI_Name"); }
        }

        /// <summary>
        /// Returns the small icon of this device category or <c>null</c>, if no small icon is
        /// defined.
        /// </summary>
        /// <since>3.3.1.0</since>
        public Icon SmallIcon
        {
            // ELREVIAHMIrunning.ico has no "_Small" suffix. The string must match the resource
            // exactly.
            get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DeviceCategories.Resources.ELREVIAHMIrunning.ico"); }
        }

        /// <summary>
        /// Returns the defined category number (engineering device category number of CEStbDevice.hm2)
        /// </summary>
        /// <since>3.3.1.0</since>
        public int Category
        {
            // This is the only IDeviceCategory in this file that returns a real category number
            // instead of -1. It must not clash with numbers that other categories pass to
            // AbstractDeviceCategory.
            get { return 4101; }
        }
    }

    /// <summary>
    /// This class defines a device category "DeviceNetMaster" for devices of the category "DeviceNet master".
    /// </summary>
    /// <since>3.3.0.80</since>
    [TypeGuid("{72FB8492-238F-43ee-8646-937FB22D5DAE}")]
    public class DeviceNetCategory : IDeviceCategory
    {
        /// <summary>
        /// The DeviceNet scanner and slave categories return this GUID as their parent, so it must
        /// equal the TypeGuid attribute.
        /// </summary>
        internal static readonly Guid TYPEGUID = new Guid("{72FB8492-238F-43ee-8646-937FB22D5DAE}");

        /// <summary>
        /// Returns the parent device category GUID
        /// </summary>
        /// <since>3.3.1.0</since>
        public Guid ParentDeviceCategory
        {
            // DeviceNet is placed under the fieldbus root.
            get { return FieldbusDeviceCategory.TYPEGUID; }
        }

        /// <summary>
        /// Returns the large icon of this device category or <c>null</c> if no large icon is defined.
        /// </summary>
        /// <since>3.3.1.0</since>
        public Icon LargeIcon { get { return null; } }

        /// <summary>
        /// Returns the description of this device category
        /// </summary>
        /// <since>3.3.1.0</since>
        public string Description
        {
            // The DeviceNet_Desc and DeviceNet_Name keys must both exist in the string resources.
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "DeviceNet_Desc"); }
        }

        /// <summary>
        /// Returns the name of this device category
        /// </summary>
        /// <since>3.3.1.0</since>
        public String Name
        {
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "DeviceNet_Name"); }
        }

        /// <summary>
        /// Returns the small icon of this device category or <c>null</c>, if no small icon is
        /// defined.
        /// </summary>
        /// <since>3.3.1.0</since>
        public Icon SmallIcon
        {
            // DeviceNet reuses the EtherNet/IP icon rather than having one of its own.
            get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DeviceCategories.Resources.EthernetIP_Small.ico"); }
        }

        /// <summary>
        /// Returns the defined category number(engineering device category number of CEStbDevice.hm2)
        /// </summary>
        /// <since>3.3.1.0</since>
        public int Category
        {
            // -1, like the other grouping categories.
            get { return -1; }
        }
    }

    /// <summary>
    /// This class defines a device category "EthernetIPMaster" for devices of the category "EthernetIP master".
    /// </summary>
    /// <since>3.3.0.80</since>
    [TypeGuid("{C77BBD93-FA03-489d-81B4-DD65B3A128D0}")]
    public class EthernetIPCategory : IDeviceCategory
    {
        /// <summary>
        /// The four EtherNet/IP subcategories return this GUID as their parent, so it must equal
        /// the TypeGuid attribute.
        /// </summary>
        internal static readonly Guid TYPEGUID = new Guid("{C77BBD93-FA03-489d-81B4-DD65B3A128D0}");

        /// <summary>
        /// Returns the parent device category GUID
        /// </summary>
        /// <since>3.3.1.0</since>
        public Guid ParentDeviceCategory
        {
            // EtherNet/IP is placed under the fieldbus root.
            get { return FieldbusDeviceCategory.TYPEGUID; }
        }

        /// <summary>
        /// returns the large icon of this device category or <c>null</c> if no large icon is defined.
        /// </summary>
        /// <since>3.3.1.0</since>
        public Icon LargeIcon { get { return null; } }

        /// <summary>
        /// returns the description of this device category
        /// </summary>
        /// <since>3.3.1.0</since>
        public string Description
        {
            // The EthernetIP_Desc and EthernetIP_Name keys must both exist in the string
            // resources.
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "EthernetIP_Desc"); }
        }

        /// <summary>
        /// returns the name of this device category
        /// </summary>
        /// <since>3.3.1.0</since>
        public String Name
        {
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "EthernetIP_Name"); }
        }

        /// <summary>
        /// returns the small icon of this device category or <c>null</c>, if no small icon is
        /// defined.
        /// </summary>
        /// <since>3.3.1.0</since>
        public Icon SmallIcon
        {
            // This icon is shared with the DeviceNet categories and all EtherNet/IP subcategories.
            get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DeviceCategories.Resources.EthernetIP_Small.ico"); }
        }

        /// <summary>
        /// returns the defined category number (engineering device category number of CEStbDevice.hm2)
        /// </summary>
        /// <since>3.3.1.0</since>
        public int Category
        {
            // -1, like the other grouping categories.
            get { return -1; }
        }
    }
    #endregion

}
