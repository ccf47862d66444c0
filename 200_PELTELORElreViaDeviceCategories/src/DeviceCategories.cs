using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using System.Drawing;

namespace PELTELOR.ElreVia.DeviceCategories
{
    /// <summary>
    /// Base for every category: holds the category number and derives the localized name and
    /// description from it. Subclasses add a parent and an icon.
    /// </summary>
    public abstract class AbstractDeviceCategory : IDeviceCategory
    {
        #region Constructors

        /// <summary>
        /// The number is the key for resource lookups and must be unique among categories, or two
        /// categories would show the same text.
        /// </summary>
        protected AbstractDeviceCategory(int nCategory)
        {
            _nCategory = nCategory;
        }

        #endregion

        #region IDeviceCategory Members

        public int Category
        {
            get
            {
                return _nCategory;
            }
        }

        /// <summary>
        /// Guid.Empty means the category has no parent, so it sits at the top of the tree.
        /// </summary>
        public virtual Guid ParentDeviceCategory
        {
            get
            {
                return Guid.Empty;
            }
        }

        public string Description
        {
            get
            {
                // The resource key is the number plus a suffix, e.g. category 32 reads "32_Desc";
                // a missing entry gives whatever the resource manager returns for an unknown key.
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), Category.ToString() + "_Desc");
            }
        }

        public string Name
        {
            get
            {
                // Same scheme as Description with "_Name", e.g. category 1024 reads "1024_Name".
                // Renumbering a category means renaming both resource entries.
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), Category.ToString() + "_Name");
            }
        }

        /// <summary>
        /// Null means no icon; subclasses return an embedded resource instead.
        /// </summary>
        public virtual System.Drawing.Icon SmallIcon
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// No subclass shown overrides this, so every category here has no large icon.
        /// </summary>
        public virtual System.Drawing.Icon LargeIcon
        {
            get
            {
                return null;
            }
        }

        #endregion

        #region private data

        private int _nCategory;

        #endregion
    }
    /// <summary>
    /// The type GUID identifies the category to the host; other categories point at a parent
    /// through such a GUID, so it must not change once in use.
    /// </summary>
    [TypeGuidAttribute("{2d99e4ad-d0bf-453d-9a33-11b845daccf1}")]
    public class DPMasterCategory : AbstractDeviceCategory
    {
        /// <summary>
        /// Profibus categories occupy the 32–36 range.
        /// </summary>
        public DPMasterCategory() : base(32)
        { }

        public override Guid ParentDeviceCategory
        {
            get
            {
                return ProfibusCategory.TYPEGUID;
            }
        }

        public override Icon SmallIcon
        {
            get
            {
                // The icon name is the full manifest resource name; it has to match the embedded
                // file exactly, including case and namespace.
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DeviceCategories.Resources.Profibus_Small.ico");
            }
        }
    }

    /// <summary>
    /// Slave categories share the Profibus parent and icon with the master category.
    /// </summary>
    [TypeGuidAttribute("{666926e3-c11c-460e-8e0a-69cd3c5b5db8}")]
    public class DPSlaveCategory : AbstractDeviceCategory
    {
        public DPSlaveCategory() : base(33)
        { }

        public override Guid ParentDeviceCategory
        {
            get
            {
                return ProfibusCategory.TYPEGUID;
            }
        }

        public override Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DeviceCategories.Resources.Profibus_Small.ico");
            }
        }
    }

    /// <summary>
    /// Number 34 sits between the slave (33) and module (36) numbers; the gap at 35 is not used
    /// here.
    /// </summary>
    [TypeGuidAttribute("{4D6D4453-37CF-46a2-8DE7-AC7048AC2215}")]
    public class DPSlaveDeviceCategory : AbstractDeviceCategory
    {
        public DPSlaveDeviceCategory() : base(34)
        { }

        public override Guid ParentDeviceCategory
        {
            get
            {
                return ProfibusCategory.TYPEGUID;
            }
        }

        public override Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DeviceCategories.Resources.Profibus_Small.ico");
            }
        }
    }

    [TypeGuidAttribute("{6014210f-7813-4674-9b89-f077c2348657}")]
    public class DPModuleCategory : AbstractDeviceCategory
    {
        public DPModuleCategory() : base(36)
        { }

        public override Guid ParentDeviceCategory
        {
            get
            {
                return ProfibusCategory.TYPEGUID;
            }
        }

        public override Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DeviceCategories.Resources.Profibus_Small.ico");
            }
        }
    }

    /// <summary>
    /// EtherCAT categories occupy 64–68, all under the EtherCAT parent.
    /// </summary>
    [TypeGuidAttribute("{69076a21-0ccf-4946-8435-34f66a513857}")]
    public class EthercatMasterCategory : AbstractDeviceCategory
    {
        public EthercatMasterCategory() : base(64)
        { }

        public override Guid ParentDeviceCategory
        {
            get
            {
                return EthercatCategory.TYPEGUID;
            }
        }
        public override Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DeviceCategories.Resources.Ethercat_Small.ico");
            }
        }
    }

    /// <summary>
    /// Number 66 is both a master and a slave category, still under the EtherCAT parent.
    /// </summary>
    [TypeGuidAttribute("{DBC5090B-EAA1-45EA-A2C4-4D29AB2177A0}")]
    public class EthercatMasterSlaveCategory : AbstractDeviceCategory
    {
        public EthercatMasterSlaveCategory() : base(66)
        {
        }

        public override Guid ParentDeviceCategory
        {
            get
            {
                return EthercatCategory.TYPEGUID;
            }
        }

        public override Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DeviceCategories.Resources.Ethercat_Small.ico");
            }
        }
    }
    
      /// <summary>
      /// The CAN bus itself hangs directly under the fieldbus category, one level above CANopen.
      /// </summary>
      [TypeGuidAttribute("{C405C893-D4BA-4fd5-B3FB-7AA928EE4C4F}")]
    public class CANbusCategory : AbstractDeviceCategory
    {
        public CANbusCategory() : base(15)
        { }

        public override Guid ParentDeviceCategory
        {
            get
            {
                return FieldbusDeviceCategory.TYPEGUID;
            }
        }

        public override Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DeviceCategories.Resources.CAN_Small.ico");
            }
        }
    }

    /// <summary>
    /// CANopen categories occupy 16–19 and share the CANopen icon.
    /// </summary>
    [TypeGuidAttribute("{007344BA-25BD-4c14-A2B3-85B03D4F74AD}")]
    public class CANOpenCANbusManagerCategory : AbstractDeviceCategory
    {
        public CANOpenCANbusManagerCategory() : base(16)
        { }

        public override Guid ParentDeviceCategory
        {
            get
            {
                return CANopenCategory.TYPEGUID;
            }
        }

        public override Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DeviceCategories.Resources.CANopen_Small.ico");
            }
        }
    }

    [TypeGuidAttribute("{074DAD15-575C-4480-8A38-0AE769A08708}")]
    public class CANOpenLocalDeviceCategory : AbstractDeviceCategory
    {        
        public CANOpenLocalDeviceCategory() : base(17)
        { }

        public override Guid ParentDeviceCategory
        {
            get
            {
                return CANopenCategory.TYPEGUID;
            }
        }

        public override Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DeviceCategories.Resources.CANopen_Small.ico");
            }
        }
    }

    [TypeGuidAttribute("{91373C95-9BBE-4b23-A8E5-E9C3651076A7}")]
    public class CANOpenRemoteDeviceCategory : AbstractDeviceCategory
    {
        /// <summary>
        /// Exposed so that the safety remote device category can name this one as its parent; it
        /// must equal the TypeGuid attribute above.
        /// </summary>
        internal static readonly Guid TYPEGUID = new Guid("{91373C95-9BBE-4b23-A8E5-E9C3651076A7}");

        public CANOpenRemoteDeviceCategory() : base(18)
        { }

        public override Guid ParentDeviceCategory
        {
            get
            {
                return CANopenCategory.TYPEGUID;
            }
        }

        public override Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DeviceCategories.Resources.CANopen_Small.ico");
            }
    }
    }

    [TypeGuidAttribute("{08D06B3D-AA9A-457a-840B-DC6A2C65404D}")]
    public class CANOpenModuleCategory : AbstractDeviceCategory
    {
        public CANOpenModuleCategory() : base(19)
        { }

        public override Guid ParentDeviceCategory
        {
            get
            {
                return CANopenCategory.TYPEGUID;
            }
        }

        public override Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DeviceCategories.Resources.CANopen_Small.ico");
            }
        }
    }

    /// <summary>
    /// This is the only category shown whose parent is another leaf category here, making it a
    /// third level below CANopen.
    /// </summary>
    [TypeGuidAttribute("{4B1D7D3C-6EA9-4360-812F-C6CF4CEC1430}")]
    public class SafetyCANopenRemoteDeviceCategory : AbstractDeviceCategory
    {
        public SafetyCANopenRemoteDeviceCategory() : base(21)
        { }

        public override Guid ParentDeviceCategory
        {
            get
            {
                return CANOpenRemoteDeviceCategory.TYPEGUID;
            }
        }

        public override Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DeviceCategories.Resources.Safety_Small.ico");
            }
        }
    }

    /// <summary>
    /// J1939 categories use 24 and 25 and share one icon.
    /// </summary>
    [TypeGuidAttribute("{7A04622E-ABE6-445f-9D43-9AB749D86328}")]
    public class J1939ManagerCategory : AbstractDeviceCategory
    {
        public J1939ManagerCategory()
            : base(24)
        { }

        public override Guid ParentDeviceCategory
        {
            get
            {
                return J1939Category.TYPEGUID;
            }
        }

        public override Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DeviceCategories.Resources.SAE_Small.ico");
            }
        }
    }

    [TypeGuidAttribute("{201EA183-4ECD-4839-8180-6258DB6E64F8}")]
    public class J1939ECUCategory : AbstractDeviceCategory
    {
        public J1939ECUCategory()
            : base(25)
        { }

        public override Guid ParentDeviceCategory
        {
            get
            {
                return J1939Category.TYPEGUID;
            }
        }

        public override Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DeviceCategories.Resources.SAE_Small.ico");
            }
        }
    }

    [TypeGuidAttribute("{05f998a0-ce05-4592-8015-3c0a4771bae1}")]
    public class EthercatSlaveCategory : AbstractDeviceCategory
    {
        public EthercatSlaveCategory()
            : base(65)
        { }

        public override Guid ParentDeviceCategory
        {
            get
            {
                return EthercatCategory.TYPEGUID;
            }
        }
        public override Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DeviceCategories.Resources.Ethercat_Small.ico");
            }
        }
    }
    
    [TypeGuidAttribute("{B17B9F96-71B1-454f-B157-AA11828434E9}")]
    public class EthercatModuleCategory : AbstractDeviceCategory
    {
        public EthercatModuleCategory()
            : base(68)
        { }

        public override Guid ParentDeviceCategory
        {
            get
            {
                return EthercatCategory.TYPEGUID;
            }
        }
        public override Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DeviceCategories.Resources.Ethercat_Small.ico");
            }
        }
    }
    
      /// <summary>
      /// Top-level category with no parent and no icon; the PLC-based categories point to it
      /// through TYPEGUID.
      /// </summary>
      [TypeGuidAttribute("{9db59898-5ef5-4ba4-b529-181e1fab6cfa}")]
    public class PlcCategory : AbstractDeviceCategory
    {
        /// <summary>
        /// Must match the TypeGuid attribute, or the children would name a parent the host does not
        /// know.
        /// </summary>
        internal static readonly Guid TYPEGUID = new Guid("{9db59898-5ef5-4ba4-b529-181e1fab6cfa}");
        public PlcCategory()
            : base(4096)
        { }
    }

    /// <summary>
    /// Sercos III categories occupy 70–72.
    /// </summary>
    [TypeGuidAttribute("{00ACC6EC-D931-4354-998B-833855F2346E}")]
    public class Sercos3MasterCategory : AbstractDeviceCategory
    {
        public Sercos3MasterCategory() : base(70)
        { }

        public override Guid ParentDeviceCategory
        {
            get
            {
                return Sercos3Category.TYPEGUID;
            }
        }

        public override Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DeviceCategories.Resources.sercos_Small.ico");
            }
        }
    }

    [TypeGuidAttribute("{C0AFAA48-6796-46ed-A5F8-3EAF6A863021}")]
    public class Sercos3SlaveCategory : AbstractDeviceCategory
    {
        public Sercos3SlaveCategory() : base(71)
        { }

        public override Guid ParentDeviceCategory
        {
            get
            {
                return Sercos3Category.TYPEGUID;
            }
        }

        public override Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DeviceCategories.Resources.sercos_Small.ico");
            }
        }
    }

    [TypeGuidAttribute("{F77959F8-697B-4f66-81CA-5CC0F6A4A820}")]
    public class Sercos3ModulCategory : AbstractDeviceCategory
    {
        public Sercos3ModulCategory() : base(72)
        { }

        public override Guid ParentDeviceCategory
        {
            get
            {
                return Sercos3Category.TYPEGUID;
            }
        }

        public override Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DeviceCategories.Resources.sercos_Small.ico");
            }
        }
    }
    
    /// <summary>
    /// PROFINET IO categories occupy 80–87; the order of numbers doesn't follow the order of the
    /// classes.
    /// </summary>
    [TypeGuidAttribute("{2DE29802-DCF4-44c2-9F25-0FAD2E017F0F}")]
    public class ProfiNetIOMasterCategory : AbstractDeviceCategory
    {
        public ProfiNetIOMasterCategory() : base(80)
        { }

        public override Guid ParentDeviceCategory
        {
            get
            {
                return ProfiNetCategory.TYPEGUID;
            }
        }

        public override Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DeviceCategories.Resources.ProfiNetIO_Small.ico");
            }
        }
    }

    [TypeGuidAttribute("{67B6D1D4-0C40-445d-A903-97A44FF1DAB0}")]
    public class ProfiNetIOSlaveCategory : AbstractDeviceCategory
    {
        public ProfiNetIOSlaveCategory()
            : base(81){ }

        public override Guid ParentDeviceCategory
        {
            get
            {
                return ProfiNetCategory.TYPEGUID;
            }
        }

        public override Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DeviceCategories.Resources.ProfiNetIO_Small.ico");
            }
        }
    }

    [TypeGuidAttribute("{5080E214-1359-4138-AA4D-47DA6A8C22CB}")]
    public class ProfiNetIOModulCategory : AbstractDeviceCategory
    {
        public ProfiNetIOModulCategory()
            : base(82) { }

        public override Guid ParentDeviceCategory
        {
            get
            {
                return ProfiNetCategory.TYPEGUID;
            }
        }

        public override Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DeviceCategories.Resources.ProfiNetIO_Small.ico");
            }
        }
    }

    [TypeGuidAttribute("{A3710950-8E5E-421c-B8A1-894051E956C7}")]
    public class ProfiNetIOSubmoduleCategory : AbstractDeviceCategory
    {
        public ProfiNetIOSubmoduleCategory() : base(84)
        { }

        public override Guid ParentDeviceCategory
        {
            get
            {
                return ProfiNetCategory.TYPEGUID;
            }
        }

        public override Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DeviceCategories.Resources.ProfiNetIO_Small.ico");
            }
        }
    }

    [TypeGuidAttribute("{C5C20F87-6C91-44d5-9D17-5D9BE8F41226}")]
    public class ProfiNetIODeviceCategory : AbstractDeviceCategory
    {
        public ProfiNetIODeviceCategory() : base(83)
        { }

        public override Guid ParentDeviceCategory
        {
            get
            {
                return ProfiNetCategory.TYPEGUID;
            }
        }

        public override Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DeviceCategories.Resources.ProfiNetIO_Small.ico");
            }
        }
    }

    [TypeGuidAttribute("{4BD3341A-68FC-4dae-81AE-A43579E8870F}")]
    public class ProfiNetIODeviceModuleCategory : AbstractDeviceCategory
    {
        public ProfiNetIODeviceModuleCategory() : base(87)
        { }

        public override Guid ParentDeviceCategory
        {
            get
            {
                return ProfiNetCategory.TYPEGUID;
            }
        }

        public override Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DeviceCategories.Resources.ProfiNetIO_Small.ico");
            }
        }
    }

    /// <summary>
    /// Network adapter categories use a generic adapter icon rather than the fieldbus icon.
    /// </summary>
    [TypeGuidAttribute("{D89AD0B9-C3E7-4131-AB9B-0DABA235B0AE}")]
    public class ProfiNetIOEthernetCategory : AbstractDeviceCategory
    {
        public ProfiNetIOEthernetCategory()
            : base(85) 
         { }

        public override Guid ParentDeviceCategory
        {
            get
            {
                return ProfiNetCategory.TYPEGUID;
            }
        }

        public override Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DeviceCategories.Resources.NetworkAdapter.ico");
            }
        }
    }

    /// <summary>
    /// Number 109 puts the EtherNet/IP adapter outside the PROFINET block although it has the same
    /// icon.
    /// </summary>
    [TypeGuidAttribute("{C4C617CF-B9D6-4232-BEA1-2605AEA34C49}")]
    public class EtherNetIPEthernetCategory : AbstractDeviceCategory
    {
        public EtherNetIPEthernetCategory() : base(109)
        { }

        public override Guid ParentDeviceCategory
        {
            get
            {
                return EthernetIPCategory.TYPEGUID;
            }
        }

        public override Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DeviceCategories.Resources.NetworkAdapter.ico");
            }
        }
    }
    /// <summary>
    /// SoftMotion drive categories start at 1024; encoders start at 1152 and light variants at
    /// 1184.
    /// </summary>
    [TypeGuidAttribute("{C395357F-F2F0-43d7-8936-34CB88BA8A3F}")]
    public class SoftMotionVirtualCategory : AbstractDeviceCategory
    {
        public SoftMotionVirtualCategory() : base(1024)
        {
        }

        public override Guid ParentDeviceCategory
        {
            get
            {
                return SoftMotionCategory.TYPEGUID;
            }
        }

        public override Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DeviceCategories.Resources.SoftMotion_Virtual_Small.ico");
            }
        }
    }

    [TypeGuidAttribute("{551AF231-C1AC-4f4b-9D97-1FADCC21CC64}")]
    public class SoftMotionPosControlCategory : AbstractDeviceCategory
    {
        public SoftMotionPosControlCategory() : base(1025)
        { }

        public override Guid ParentDeviceCategory
        {
            get
            {
                return SoftMotionCategory.TYPEGUID;
            }
        }

        public override Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DeviceCategories.Resources.SoftMotion_PosControl_Small.ico");
            }
        }
    }

    [TypeGuidAttribute("{F6A0B33E-3008-41a4-86B8-3CAC321B409B}")]
    public class SoftMotionCANCategory : AbstractDeviceCategory
    {
        public SoftMotionCANCategory() : base(1026)
        { }

        public override Guid ParentDeviceCategory
        {
            get
            {
                return SoftMotionCategory.TYPEGUID;
            }
        }

        public override Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DeviceCategories.Resources.SoftMotion_CAN_Small.ico");
            }
        }
    }

    [TypeGuidAttribute("{8884BA05-455F-44b0-8E36-5435A2DCAF87}")]
    public class SoftMotionEtherCATCategory : AbstractDeviceCategory
    {
        public SoftMotionEtherCATCategory() : base(1027)
        { }

        public override Guid ParentDeviceCategory
        {
            get
            {
                return SoftMotionCategory.TYPEGUID;
            }
        }

        public override Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DeviceCategories.Resources.SoftMotion_EtherCAT_Small.ico");
            }
        }
    }

    [TypeGuidAttribute("{D941FA47-6E11-435f-AF19-F23B2900EDAB}")]
    public class SoftMotionSercosIIICategory : AbstractDeviceCategory
    {
        /// <summary>
        /// Number 1030 follows 1029 below; the class order differs from the numeric order.
        /// </summary>
        public SoftMotionSercosIIICategory() : base(1030)
        { }

        public override Guid ParentDeviceCategory
        {
            get
            {
                return SoftMotionCategory.TYPEGUID;
            }
        }

        public override Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DeviceCategories.Resources.SoftMotion_SercosIII_Small.ico");
            }
        }

    }

    [TypeGuidAttribute("{DEF5EDAD-D5FA-4075-AA24-654CBCF0146C}")]
    public class SoftMotionSpecificCategory : AbstractDeviceCategory
    {
        public SoftMotionSpecificCategory() : base(1029)
        { }

        public override Guid ParentDeviceCategory
        {
            get
            {
                return SoftMotionCategory.TYPEGUID;
            }
        }

        public override Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DeviceCategories.Resources.SoftMotion_Small.ico");
            }
        }

    }

    /// <summary>
    /// Every encoder variant shares one encoder icon.
    /// </summary>
    [TypeGuidAttribute("{E1DAEF24-7697-48ac-9205-7FE9855B1607}")]
    public class SoftMotionEncoderCategory : AbstractDeviceCategory
    {
        public SoftMotionEncoderCategory()
            :base(1152)
        {
        }

        public override Guid ParentDeviceCategory
        {
            get
            {
                return SoftMotionCategory.TYPEGUID;
            }
        }

        public override Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DeviceCategories.Resources.SoftMotion_Encoder_Small.ico");
            }
        }

    }

    [TypeGuidAttribute("{FAA4AF70-1096-45dd-BB7B-23AE0DB9645B}")]
    public class SoftMotionFixEncoderCategory : AbstractDeviceCategory
    {
        public SoftMotionFixEncoderCategory()
            : base(1153)
        {
        }

        public override Guid ParentDeviceCategory
        {
            get
            {
                return SoftMotionCategory.TYPEGUID;
            }
        }

        public override Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DeviceCategories.Resources.SoftMotion_Encoder_Small.ico");
            }
        }
    }

    [TypeGuidAttribute("{427C68DA-CC3C-4b47-983C-76F8DD7681FB}")]
    public class SoftMotionCANEncoderCategory : AbstractDeviceCategory
    {
        public SoftMotionCANEncoderCategory()
            : base(1154)
        {
        }

        public override Guid ParentDeviceCategory
        {
            get
            {
                return SoftMotionCategory.TYPEGUID;
            }
        }

        public override Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DeviceCategories.Resources.SoftMotion_Encoder_Small.ico");
            }
        }
    }

    [TypeGuidAttribute("{922DECD0-AC4A-42fc-96C2-FE15A2DB39B7}")]
    public class SoftMotionETCEncoderCategory : AbstractDeviceCategory
    {
        public SoftMotionETCEncoderCategory()
            : base(1155)
        {
        }

        public override Guid ParentDeviceCategory
        {
            get
            {
                return SoftMotionCategory.TYPEGUID;
            }
        }

        public override Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DeviceCategories.Resources.SoftMotion_Encoder_Small.ico");
            }
        }
    }

    /// <summary>
    /// Light variants reuse the icons of the matching full CAN and EtherCAT categories.
    /// </summary>
    [TypeGuidAttribute("{E6400FFA-7DA1-4295-8558-2BD41590A1DD}")]
    public class SoftMotionLightCANCategory : AbstractDeviceCategory
    {
        public SoftMotionLightCANCategory()
            : base(1184)
        { }

        public override Guid ParentDeviceCategory
        {
            get
            {
                return SoftMotionCategory.TYPEGUID;
            }
        }

        public override Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DeviceCategories.Resources.SoftMotion_CAN_Small.ico");
            }
        }
    }

    [TypeGuidAttribute("{CF4D95E0-7F23-476D-A791-6A00F95E9E93}")]
    public class SoftMotionLightEtherCATCategory : AbstractDeviceCategory
    {
        public SoftMotionLightEtherCATCategory() : base(1185)
        { }

        public override Guid ParentDeviceCategory
        {
            get
            {
                return SoftMotionCategory.TYPEGUID;
            }
        }

        public override Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DeviceCategories.Resources.SoftMotion_EtherCAT_Small.ico");
            }
        }
    }
    /// <summary>
    /// PLC-based categories use numbers above 4096 and have PlcCategory as their parent.
    /// </summary>
    [TypeGuidAttribute("{E9BD2749-FE49-4dc6-A821-B1F5661870EC}")]
    public class SoftMotionPlcCategory : AbstractDeviceCategory
    {
        public SoftMotionPlcCategory() : base(4102)
        {
        }

        public override Guid ParentDeviceCategory
        {
            get
            {
                return PlcCategory.TYPEGUID;
            }
        }
        public override Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DeviceCategories.Resources.SoftMotionPLC_Small.ico");
            }
        }
    }

    [TypeGuidAttribute("{2b37f7fb-81de-482f-aa59-01d60f8a179e}")]
    public class SafetyPlcCategory : AbstractDeviceCategory
    {
        public SafetyPlcCategory() : base(4098)
        {
        }

        public override Guid ParentDeviceCategory
        {
            get
            {
                return PlcCategory.TYPEGUID;
            }
        }
        public override Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DeviceCategories.Resources.Safety_Small.ico");
            }
        }
    }

    /// <summary>
    /// Safety variants add 101000 to the matching base number, e.g. 101033 for slave 33, with the
    /// same Profibus parent.
    /// </summary>
    [TypeGuidAttribute("{e9b6607b-bd94-4e3e-a5f5-101f16632f25}")]
    public class SafetyDPSlaveCategory : AbstractDeviceCategory
    {
        public SafetyDPSlaveCategory() : base(101033)
        { }

        public override Guid ParentDeviceCategory
        {
            get
            {
                return ProfibusCategory.TYPEGUID;
            }
        }

        public override Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DeviceCategories.Resources.SafetyIos_Small.ico");
            }
        }
    }

    [TypeGuidAttribute("{72910ca9-69af-46a1-8ce2-50a173a782e0}")]
    public class SafetyDPModuleCategory : AbstractDeviceCategory
    {
        public SafetyDPModuleCategory() : base(101036)
        { }

        public override Guid ParentDeviceCategory
        {
            get
            {
                return ProfibusCategory.TYPEGUID;
            }
        }

        public override Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DeviceCategories.Resources.SafetyIos_Small.ico");
            }
        }
    }
    /// <summary>
    /// Follows the same rule: 101084 matches the submodule number 84, under the PROFINET parent.
    /// </summary>
    [TypeGuidAttribute("{269DC436-C2F9-44EF-A9F3-77FB9C65B4F2}")]
    public class SafetyProfinetIOSubmoduleCategory : AbstractDeviceCategory
    {
        public SafetyProfinetIOSubmoduleCategory() : base(101084)
        { }

        public override Guid ParentDeviceCategory
        {
            get
            {
                return ProfiNetCategory.TYPEGUID;
            }
        }

        public override Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DeviceCategories.Resources.SafetyIos_Small.ico");
            }
        }
    }
}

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
