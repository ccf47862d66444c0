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
