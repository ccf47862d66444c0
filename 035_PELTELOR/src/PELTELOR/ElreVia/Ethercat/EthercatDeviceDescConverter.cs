/*
 * Supporting types for an EtherCAT device description converter. Two nested helpers of the partial
 * converter class turn a type string into a builder value type, registering array types with the
 * builder on first use. The remaining classes hold device, module, slot, sync manager, FMMU, PDO,
 * mailbox and watchdog data, and two of them build cached identification strings. The ETCDevice
 * copy constructor shares its list and array references with the source instead of duplicating
 * them. A set of XmlSerializer-annotated classes describes a safety configuration, and ObjectNode
 * lets such an object sit in an XML DOM tree and be serialized only when the tree is written.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceDescriptionOverlay;
using PELTELOR.ElreVia.DeviceDescriptionTokens;
using PELTELOR.ElreVia.DeviceEditorEthercat;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;
using PELTELOR.ElreVia.DeviceObject.Tokens;
using PELTELOR.ElreVia.LogicalDeviceEntities;
using PELTELOR.ElreVia.ModularEthercatDevice;
using PELTELOR.ElreVia.Utilities;

using PELTELOR.ElreVia.Ethercat.EtherCATInfoClass;

namespace PELTELOR.ElreVia.Ethercat
{
    public partial class EthercatDeviceDescriptionConverter : IAdditionalEtherCATDevDescConverter
    {
        #region InOutType
        internal static partial class InOutType
        {
            #region fields
            internal static readonly LDictionary<string, int> _dictTypes = new LDictionary<string, int>();
            #endregion

            /// <summary>
            /// Returns an empty string when IsArrayType rejects the text, so callers can test for
            /// the non-array case. Otherwise it returns the IEC identifier built from stype. The
            /// array is registered with the builder only when that name is not yet known and the
            /// compiled type is an IArrayType, so repeated calls for the same text register it
            /// once. Each dimension bound must be a literal expression. For example, a
            /// two-dimensional type with bounds 0..3 and 1..2 leads to AddArrayType(name,
            /// elementType, 0, 3, 1, 2).
            /// </summary>
            internal static string CreateArrayType(string stype, IBuilder builder)
            {
                ICompiledType type;
                if (!IsArrayType(stype, out type))
                {
                    return string.Empty;
                }
                // The array registration calls and the name lookup come from IBuilder4, not from
                // the IBuilder interface the method receives.
                IBuilder4 builder2 = builder as IBuilder4;
                string strType = BuildIecIdentifier(stype);
                // Returning the existing name here means a type already registered, by this method
                // or otherwise, is reused and not added a second time.
                if (builder2.ContainsTypeName(strType))
                {
                    return strType;
                }
                IArrayType arrayType = type as IArrayType;
                // A compiled type that passes IsArrayType but is not an IArrayType is named but
                // not registered.
                if (arrayType == null)
                {
                    return strType;
                }
                ILiteralExpression lowerborder;
                ILiteralExpression upperborder;
                // Only one to three dimensions are supported. The dimension count selects how many
                // bound pairs are passed to AddArrayType.
                switch (arrayType.Dimensions.Length)
                {
                    case 1:
                        lowerborder = arrayType.Dimensions[0].LowerBorder as ILiteralExpression;
                        upperborder = arrayType.Dimensions[0].UpperBorder as ILiteralExpression;
                        if (lowerborder != null && upperborder != null)
                        {
                                // The element type is taken two levels down
                                // (type.BaseType.BaseType) and prefixed with the std namespace.
                                // Bounds are read as long and narrowed to int by the casts.
                                builder2.AddArrayType(strType, @"std:" + type.BaseType.BaseType,
                                    (int)lowerborder.LongValue, (int)upperborder.LongValue);
                        }
                        else
                        {
                            // Any bound that is not a literal, for example one given by a constant
                            // name, cannot be turned into a number here, so the whole type is
                            // rejected.
                            throw new ArgumentException(@"unknown type " + stype);
                        }
                        break;
                    case 2:
                        lowerborder = arrayType.Dimensions[0].LowerBorder as ILiteralExpression;
                        upperborder = arrayType.Dimensions[0].UpperBorder as ILiteralExpression;
                        ILiteralExpression lowerborder2 = arrayType.Dimensions[1].LowerBorder as ILiteralExpression;
                        ILiteralExpression upperborder2 = arrayType.Dimensions[1].UpperBorder as ILiteralExpression;
                        if (lowerborder != null && upperborder != null && lowerborder2 != null && upperborder2 != null)
                        {
                            builder2.AddArrayType(strType, @"std:" + type.BaseType.BaseType,
                                (int)lowerborder.LongValue, (int)upperborder.LongValue, (int)lowerborder2.LongValue, (int)upperborder2.LongValue);
                        }
                        else
                        {
                            throw new ArgumentException(@"unknown type " + stype);
                        }
                        break;
                    case 3:
                        lowerborder = arrayType.Dimensions[0].LowerBorder as ILiteralExpression;
                        upperborder = arrayType.Dimensions[0].UpperBorder as ILiteralExpression;
                        lowerborder2 = arrayType.Dimensions[1].LowerBorder as ILiteralExpression;
                        upperborder2 = arrayType.Dimensions[1].UpperBorder as ILiteralExpression;
                        ILiteralExpression lowerborder3 = arrayType.Dimensions[2].LowerBorder as ILiteralExpression;
                        ILiteralExpression upperborder3 = arrayType.Dimensions[2].UpperBorder as ILiteralExpression;
                        if (lowerborder != null && upperborder != null && lowerborder2 != null && upperborder2 != null && lowerborder3 != null && upperborder3 != null)
                        {
                            builder2.AddArrayType(strType, @"std:" + type.BaseType.BaseType,
                                (int)lowerborder.LongValue, (int)upperborder.LongValue, (int)lowerborder2.LongValue, (int)upperborder2.LongValue, (int)lowerborder3.LongValue, (int)upperborder3.LongValue);
                        }
                        else
                        {
                            throw new ArgumentException(@"unknown type " + stype);
                        }
                        break;
                    // Zero dimensions or more than three end here with the same ArgumentException
                    // as unresolved bounds.
                    default:
                        throw new ArgumentException(@"unknown type " + stype);
                }
                return strType;
            }

            /// <summary>
            /// Produces the value type for an input or output. Array types get the localTypes
            /// prefix and are registered through CreateArrayType. All other types get the std
            /// prefix plus ConvertTypes' result. The bit size comes from the compiled type that
            /// IsArrayType hands back: BIT and BOOL count as 1, and everything else is its byte
            /// size times 8, so a 4-byte type gives 32. When no compiled type is returned, iBitSize
            /// stays 0.
            /// </summary>
            internal static IBuilderValueType CreateInOutType(string stype, IBuilder builder, out string svalueType, out int iBitSize)
            {
                iBitSize = 0;
                ICompiledType typeCompiled;
                if (IsArrayType(stype, out typeCompiled))
                {
                    // IsArrayType has just accepted stype, so CreateArrayType takes its array
                    // branch here rather than returning its empty-string result.
                    svalueType = @"localTypes:" + CreateArrayType(stype, builder);
                }
                else
                {
                    svalueType = @"std:" + ConvertTypes(stype);
                }

                if (typeCompiled != null)
                {
                    if (typeCompiled.Class == TypeClass.BIT || typeCompiled.Class == TypeClass.BOOL)
                    {
                        iBitSize = 1;
                    }
                    else
                    {
                        iBitSize = typeCompiled.Size(null)*8;
                    }
                }

                return builder.CreateValueType(svalueType);
            }
        }
        #endregion


        #region base types
        internal static class BaseTypes
        {
            internal const string BaseeTypeUint = @"UINT";
            internal const string BaseTypeArray = @"ARRAY";
        }
        #endregion

        #region port type
        /// <summary>
        /// Holds a port's number, label and port type. The values are fixed in the constructor and
        /// exposed read-only.
        /// </summary>
        internal class PortData
        {
            private readonly string _stPortLabel;
            private readonly int _iPortNumber;
            private readonly InfoTypePortType _portType;

            internal PortData(int iPortNumber, string stPortLabel, InfoTypePortType portType)
            {
                this._iPortNumber = iPortNumber;
                this._stPortLabel = stPortLabel;
                this._portType = portType;
            }

            internal string PortLabel { get { return this._stPortLabel; } }
            internal int PortNumber { get { return this._iPortNumber; } }
            internal InfoTypePortType PortType { get { return this._portType; } }
        } 
        #endregion
    }

    /// <summary>
    /// Holds one module entry: its vendor and module type, hide and safety flags, CRC and
    /// identification values. It also builds a cached device id string from them.
    /// </summary>
    internal class ETCModule
    {
        #region fields
        internal EtherCATModuleClass.EtherCATModuleVendor Vendor;
        internal EtherCATModuleClass.ModuleType Module;
        internal bool bHide = false;
        internal bool bIsSafetyModule = false;
        internal string Crc32 = null;
        #endregion

        #region fields
        internal string sFileName = string.Empty;
        internal string stDeviceName = string.Empty;
        internal string stRevision = string.Empty;
        internal string stProductCode = string.Empty;
        /// <summary>
        /// uint.MaxValue marks "no common identification". CommonIdentification then yields an
        /// empty string; otherwise it yields an underscore plus the value in uppercase hex, so 26
        /// gives "_1A".
        /// </summary>
        internal uint uiCommonIdentification = uint.MaxValue;

        internal string IconFile { get; set; }
        internal ETCDevice etcDevice { get; set; }

        internal string CommonIdentification
        {
            get
            {
                if (uiCommonIdentification != uint.MaxValue)
                {
                    return @"_" + uiCommonIdentification.ToString(@"X");
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Cache for GetDeviceIdString. It stays null until the first call, and after that the
        /// stored string is returned even if Vendor, Module, bHide or the identification change.
        /// </summary>
        internal string _DeviceIdString = null;
        /// <summary>
        /// Copies name, product code and revision from the device and keeps a reference to it. The
        /// cached id string is not cleared, because it is built from Vendor and Module and not from
        /// these fields.
        /// </summary>
        internal void SetIdentification(ETCDevice device)
        {
            this.etcDevice = device;
            this.stDeviceName = device.sInstanceName;
            this.stProductCode = device.sProductCode;
            this.stRevision = device.sProductRevisionNo;
        }

        /// <summary>
        /// Builds the id as three parts joined by underscores. The vendor id is converted to
        /// uppercase hex. The module ident from GetStringValueHex is left-padded with zeros to at
        /// least 8 characters. The third part depends on bHide: a hidden module gives "0" plus
        /// CommonIdentification. A visible one gives ModuleClass followed by either
        /// CommonIdentification or an underscore and the module type's Value. The result is stored
        /// in _DeviceIdString and reused on later calls.
        /// </summary>
        internal string GetDeviceIdString()
        {
            if (this._DeviceIdString != null)
            {
                return this._DeviceIdString;
            }
            StringBuilder deviceId = new StringBuilder();
            int id;
            XMLFileHelper.GetHexValue(this.Vendor.Id, out id);
            deviceId.Append(id.ToString(@"X"));
            deviceId.Append(@"_");
            string stModuleIdent = EthercatDeviceDescriptionConverter.GetStringValueHex(this.Module.Type.ModuleIdent);
            // PadLeft only adds zeros, so an ident longer than 8 characters is kept whole.
            stModuleIdent = stModuleIdent.PadLeft(8, '0');
            deviceId.Append(stModuleIdent);
            deviceId.Append(@"_");
            if (this.bHide)
            {
                deviceId.Append(@"0");
                deviceId.Append(this.CommonIdentification);
            }
            else
            {
                stModuleIdent = this.Module.Type.ModuleClass;
                deviceId.Append(stModuleIdent);
                // CommonIdentification already starts with an underscore when set, so both
                // branches keep the same separator shape.
                if (!string.IsNullOrEmpty(this.CommonIdentification))
                {
                    deviceId.Append(this.CommonIdentification);
                }
                else
                {
                    deviceId.Append(@"_");
                    deviceId.Append(this.Module.Type.Value);
                }
            }
            this._DeviceIdString = deviceId.ToString();
            return this._DeviceIdString;
        } 
        #endregion
    }

    /// <summary>
    /// A device copy that carries the CRC, module ident and names of a safety module. Its
    /// constructors accept either of two module description classes, and both start from the
    /// shared-reference copy of ETCDevice.
    /// </summary>
    internal class ETCLogicalDevice : ETCDevice
    {
        internal string Crc32;
        internal string ModuleIdent;
        internal NameType[] Name;

        internal ETCLogicalDevice(ETCDevice original, EtherCATInfoDescriptionsModule safetyModule) : base(original)
        {
            this.Crc32 = safetyModule.Crc32;
            this.ModuleIdent = safetyModule.Type.ModuleIdent;
            // The name array is taken by reference from the module description, unlike the other
            // constructor, which builds new NameType objects.
            this.Name = safetyModule.Name; 
        }

        internal ETCLogicalDevice(ETCDevice original, EtherCATModuleClass.EtherCATModuleModule safetyModule) : base(original)
        {
            this.Crc32 = safetyModule.Crc32;
            this.ModuleIdent = safetyModule.Type.ModuleIdent;
            // When the module has no names, Name stays null. Otherwise each
            // EtherCATModuleClass.NameType is converted into a NameType with the same LcId and
            // Value, keeping the order.
            if (safetyModule.Name != null)
            {
                Name = new NameType[safetyModule.Name.Length];
                int i=0;
                foreach (EtherCATModuleClass.NameType n in safetyModule.Name)
                {
                    Name[i] = new NameType();
                    Name[i].LcId = n.LcId;
                    Name[i].Value = n.Value;
                    i++;
                }
            }
        }

        /// <summary>
        /// Hides ETCDevice.GetDeviceIdString rather than overriding it, so a call through an
        /// ETCDevice-typed reference runs the base version. It appends " FSoE" to the instance name
        /// and, when Crc32 is set, a space and the CRC: "Drive" with Crc32 "1234" gives "Drive FSoE
        /// 1234".
        /// </summary>
        internal string GetDeviceIdString()
        {
            string deviceId = sInstanceName +  @" FSoE";
            if (!string.IsNullOrEmpty(Crc32))
            {
                deviceId = deviceId + @" " + Crc32.ToString();
            }
            return deviceId;
        }
    }

    /// <summary>
    /// Holds everything gathered for one device: identity, sync managers, FMMUs, PDOs, mailbox,
    /// watchdog, supported mailbox protocols, slots and timeouts. It also builds the device id and
    /// version strings.
    /// </summary>
    internal class ETCDevice
    {
        #region global data

        internal string sID;
        internal string sVendorName;
        internal string sName;
        internal string sfullName;
        internal string sdevicePhys;

        /// <summary>
        /// Appended after an extra underscore by GetDeviceIdString when not empty. The copy
        /// constructor does not copy it.
        /// </summary>
        internal string stIdSuffix;

        internal bool bInvisible;
        internal Boolean bTimeLoopControlOnly;
        /// <summary>
        /// These untyped lists are shared by reference with any copy made through the copy
        /// constructor or Clone.
        /// </summary>
        internal ArrayList sm = new ArrayList();
        internal ArrayList fmmu = new ArrayList();
        internal ArrayList rxpdo = new ArrayList();
        internal ArrayList txpdo = new ArrayList();
        internal ArrayList mlbx = new ArrayList();
        internal ArrayList watchdog = new ArrayList();
        internal string sProductCode;
        internal Boolean bCheckProductCode;
        internal string sProductRevision;
        internal string sProductRevisionNo;
        internal string sSerialNo;
        internal string sTcSmClass;
        internal string sTcCfgModeSafeOp;
        internal int nNumberofFMMUs;
        internal int nNumberofSYNCMs;
        internal int nNumberofRxPDOs;
        internal int nNumberofTxPDOs;

        //dictionary, diagnostic file names
        internal string stDictionaryFile = string.Empty;
        internal string stDiagFile = string.Empty;

        internal uint uidefaultOutputBitsize;
        internal uint uidefaultInputBitsize;
        internal string sdefaultOutputDesc;
        internal string sOutpType;
        internal string sdefaultInputputDesc;
        internal string sFileName;
        internal Boolean bhasMailboxState;
        internal uint uiMlbxEntries;
        internal Boolean bHide;
        internal uint uiEepromByteSize;
        internal byte[] uiEepromConfigData;
        internal byte[] uiEepromBootstrap;
        internal bool bNoProductCheck;
        internal DeviceTypeTypeCheckRevisionNo RevisionCheck;

        // timeouts OP-PRE_OP-SAFE_OP
        internal uint uiPreOpTimeout = 3000;
        /// <summary>
        /// The timeouts start from these defaults and are not copied by the copy constructor, so a
        /// copy always starts from these values.
        /// </summary>
        internal uint uiSafeOpTimeout = 10000;
        internal uint uiMailboxTimeout = 1000;
        internal uint uiBackToInitTimeout = 5000;
        internal uint uiBackToSafeopTimeout = 200;

        //Infos zu Device und Modul auf Fensterebene
        internal List<ETCSlot> liSlotInfo = new List<ETCSlot>();
        internal List<ETCModulePdoGroup> liModulePdoGroup = new List<ETCModulePdoGroup>();
        internal List<string> liInfoReferences = new List<string>();

        internal EtherCATInfo ethercatInfo;
        internal EtherCATInfoDescriptionsDevice descriptionDevice;
        internal Boolean bIsSafety; // .device[n].descriptions.Safety
        internal Boolean bUseLrdLwr;
        internal Boolean bAssignToPDI;
        internal Boolean bSupportsSafeCRC;
        internal Boolean bHasCoE;
        internal Boolean bHasSoE;
        internal Boolean bHasFoE;
        internal Boolean bHasEoE;
        internal Boolean bHasAoE;
        internal Boolean bHasVoE;
        internal int iNbrChannels;
        internal Boolean bDownloadModuleIdentList;
        internal Boolean bDownloadModuleListTransitionInIp;
        
        internal List<EtherCATModuleClass.ModuleType> liSafetyModuleIds = new List<EtherCATModuleClass.ModuleType>();

        internal List<int> liProfileNumber = new List<int>();
        internal UInt32 uiMaxSlotCount;
        internal List<int> liAddInfo = new List<int>();
        internal bool xSeparateSu;

        internal string IconFile { get; set; }

        /// <summary>
        /// Same sentinel rule as in ETCModule: uint.MaxValue yields an empty CommonIdentification,
        /// and any other value yields an underscore plus uppercase hex.
        /// </summary>
        internal uint uiCommonIdentification = uint.MaxValue;
        internal string CommonIdentification
        {
            get
            {
                if (uiCommonIdentification != uint.MaxValue)
                {
                    return @"_" + uiCommonIdentification.ToString(@"X");
                }
                return string.Empty;
            }
        }
        #endregion

        #region ctor
        /// <summary>
        /// The placeholders give GetDeviceIdString and GetDeviceVersionString non-null strings to
        /// work on before real data is filled in.
        /// </summary>
        internal ETCDevice()
        {
            sID = @"unknown";
            sVendorName = @"unknown";
            sName = @"unknown";
            sProductCode = @"0";
            sProductRevisionNo = @"0";
        }

        /// <summary>
        /// Makes a shallow copy. Lists, arrays, the ethercatInfo object and descriptionDevice are
        /// shared with the source, so changing their contents through either instance affects both.
        /// Fields not assigned here, such as stIdSuffix, stVersion, the timeouts, bIsSafety,
        /// bUseLrdLwr, bAssignToPDI, uiEepromByteSize, uiEepromConfigData, liSafetyModuleIds and
        /// liAddInfo, keep their initial values in the copy.
        /// </summary>
        internal ETCDevice(ETCDevice original)
        {
            sID = original.sID;
            sVendorName = original.sVendorName;
            sName = original.sName;
            sInstanceName = original.sInstanceName;
            sfullName = original.sfullName;
            sdevicePhys = original.sdevicePhys;
            bInvisible = original.bInvisible;
            sm = original.sm;
            fmmu = original.fmmu;
            rxpdo = original.rxpdo;
            txpdo = original.txpdo;
            mlbx = original.mlbx;
            sProductCode = original.sProductCode;
            bCheckProductCode = original.bCheckProductCode;
            sProductRevision = original.sProductRevision;
            sProductRevisionNo = original.sProductRevisionNo;
            sSerialNo = original.sSerialNo;
            sTcSmClass = original.sTcSmClass;
            sTcCfgModeSafeOp = original.sTcCfgModeSafeOp;
            nNumberofFMMUs = original.nNumberofFMMUs;
            nNumberofSYNCMs = original.nNumberofSYNCMs;
            nNumberofRxPDOs = original.nNumberofRxPDOs;
            nNumberofTxPDOs = original.nNumberofTxPDOs;
            uidefaultInputBitsize = original.uidefaultInputBitsize;
            uidefaultOutputBitsize = original.uidefaultOutputBitsize;
            sdefaultInputputDesc = original.sdefaultInputputDesc;
            sdefaultOutputDesc = original.sdefaultOutputDesc;
            sOutpType = original.sOutpType;
            sFileName = original.sFileName;
            bhasMailboxState = original.bhasMailboxState;
            uiMlbxEntries = original.uiMlbxEntries;
            watchdog = original.watchdog;
            bHide = original.bHide;
            bNoProductCheck = original.bNoProductCheck;
            RevisionCheck = original.RevisionCheck;
            // When the source list is null or empty, the copy keeps its own new empty list instead
            // of sharing the source one. Only non-empty lists are shared.
            if (original.liInfoReferences != null && original.liInfoReferences.Count > 0)
            {
                liInfoReferences = original.liInfoReferences;
            }
            if (original.liSlotInfo != null && original.liSlotInfo.Count > 0)
            {
                liSlotInfo = original.liSlotInfo;
            }
            if (original.liModulePdoGroup != null && original.liModulePdoGroup.Count > 0)
            {
                liModulePdoGroup = original.liModulePdoGroup;
            }
            stDictionaryFile = original.stDictionaryFile;
            stDiagFile = original.stDiagFile;
            ethercatInfo = original.ethercatInfo;
            descriptionDevice = original.descriptionDevice;
            bSupportsSafeCRC = original.bSupportsSafeCRC;
            bDownloadModuleIdentList = original.bDownloadModuleIdentList;
            bDownloadModuleListTransitionInIp = original.bDownloadModuleListTransitionInIp;
            IconFile = original.IconFile;
            uiCommonIdentification = original.uiCommonIdentification;
            xSeparateSu = original.xSeparateSu;
            bTimeLoopControlOnly = original.bTimeLoopControlOnly;
            uiMaxSlotCount = original.uiMaxSlotCount;
            iNbrChannels = original.iNbrChannels;
            uiEepromBootstrap = original.uiEepromBootstrap;
            bHasAoE = original.bHasAoE;
            bHasSoE = original.bHasSoE;
            bHasCoE = original.bHasCoE;
            bHasFoE = original.bHasFoE;
            bHasEoE = original.bHasEoE;
            bHasVoE = original.bHasVoE;
            liProfileNumber = original.liProfileNumber;
        } 
        #endregion

        #region Clone
        /// <summary>
        /// Returns a new instance built by the copy constructor, with the same shared references
        /// and uncopied fields.
        /// </summary>
        internal ETCDevice Clone()
        {
            return new ETCDevice(this);
        }
        #endregion

        /// <summary>
        /// Joins sID, an underscore, the product code left-padded to 8 characters and the revision
        /// number left-padded to 8 characters, with no separator between the last two, then adds an
        /// underscore and stIdSuffix when set. For example sID "2", product code "1A" and revision
        /// "3" give "2_0000001A00000003".
        /// </summary>
        internal string GetDeviceIdString()
        {
            StringBuilder deviceId = new StringBuilder();
            deviceId.Append(this.sID);
            deviceId.Append(@"_");
            string stProductCode = this.sProductCode.PadLeft(8, '0');
            deviceId.Append(stProductCode);
            stProductCode = this.sProductRevisionNo.PadLeft(8, '0');
            deviceId.Append(stProductCode);
            if (!string.IsNullOrEmpty(this.stIdSuffix))
            {
                deviceId.Append(@"_");
                deviceId.Append(this.stIdSuffix);
            }
            return deviceId.ToString();
        }

        /// <summary>
        /// Used as the base text of ETCLogicalDevice's id string.
        /// </summary>
        internal string sInstanceName = string.Empty;
        internal string stVersion = string.Empty;

        /// <summary>
        /// Returns stVersion when set. Otherwise it takes the revision number text and removes the
        /// two characters at positions 2 and 3, so "12345678" becomes "125678". A revision shorter
        /// than four characters, such as the constructor's "0", makes StringBuilder.Remove throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        internal string GetDeviceVersionString()
        {
            if (!string.IsNullOrEmpty(this.stVersion))
            {
                return this.stVersion;
            }
            StringBuilder version = new StringBuilder();
            version.Append(this.sProductRevisionNo);
            version.Remove(2, 2);
            return version.ToString();
        }
    }

    /// <summary>
    /// Klasse mit allgemeinen Slotinfos aus Moduleclasses. Mehrere Slots können die gleiche ModuleClass referenzieren.
    /// </summary>
    internal class ETCModuleClass
    {
        internal XmlNode xnImage;
        internal string stClass = string.Empty;
        internal string stVendordID = string.Empty;
        internal List<EtherCATModuleClass.NameType> liNames = new List<EtherCATModuleClass.NameType>();
    }
    /// <summary>
    /// Klasse mit Slotinfos aus Object Index F030 bzw. Moduleclasses. Mehrere Slots können die gleiche ModuleClass referenzieren.
    /// </summary>
    internal class ETCSlot
    {
        internal XmlNode xnImage;
        internal uint uiMinInstances;
        internal uint uiMaxInstances;
        internal bool bHasDefault = false;
        internal UInt32 uiDefaultModuleIndent;
        internal ETCModule defaultModule;
        internal List<UInt32> liModuleIdent = new List<UInt32>();
        internal List<ETCModule> liModules = new List<ETCModule>();
        internal List<EtherCATModuleClass.NameType> liNames = new List<EtherCATModuleClass.NameType>();
        internal List<ETCModuleClass> liClasses = new List<ETCModuleClass>();
        /// <summary>
        /// Defaults to false, so slot support counts as absent until it is set to true.
        /// </summary>
        internal bool bUseSlots = false; // "TRUE" wenn slot support für Slot oder zugeordnete Modules angegeben ist.
    }

    /// <summary>
    /// Aus Moduleclasses
    /// </summary>
    internal class ETCModulePdoGroup
    {
        internal string stAlignment;
        internal string stRxPdo;
        internal string stTxPdo;
    }

    internal class ETCSM
    {
        /// <summary>
        /// All sync manager settings are kept as unparsed text, so any numeric use needs its own
        /// parsing.
        /// </summary>
        internal string sMinSize;
        internal string sMaxSize;
        internal string sDefaultSize;
        internal string sStartAddress;
        internal string sControlByte;
        internal string sEnable;
        internal string sVirtual;
        internal string sType;
        internal bool bOpOnly;
    }

    internal class ETCFMMU
    {
        internal bool bOpOnly;
        internal string sType;
        internal string sSm;
        internal string sSu;
    }

    internal class XMLPDOENTRY
    {
        internal string sIndex;
        internal string sSubIndex;
        internal string sSize;
        internal string sOffs;
        internal string sName;
        internal string sDataType;
        internal string sDefault;
        internal string sComment;
        internal string sSU;
        internal bool bDependOnSlot;
        internal bool bDependOnSlotGroup;
        /// <summary>
        /// Copies every field of the original into this instance. A field added to the class must
        /// also be added here, or clones will lose it.
        /// </summary>
        internal void Clone(XMLPDOENTRY original)
        {
            sIndex = original.sIndex;
            sSubIndex = original.sSubIndex;
            sSize = original.sSize;
            sOffs = original.sOffs;
            sName = original.sName;
            sDataType = original.sDataType;
            sDefault = original.sDefault;
            sComment = original.sComment;
            sSU = original.sSU;
            bDependOnSlot = original.bDependOnSlot;
            bDependOnSlotGroup = original.bDependOnSlotGroup;
        }
    }

    internal class RXTXPDO
    {
        internal int iPdoCount;
        internal int iPdoEntryCount;
        internal int iExcludeCount;
        internal PDOTYPE Type;
        internal uint uiIndex;
        internal string sName;
        internal string[] Exclude;
        internal XMLPDOENTRY[] Entry;
        internal bool bFixed;
        internal bool bMandatory;
        internal bool bVirtual;
        /// <summary>
        /// Starts at -1 rather than 0, and Clone carries the value over unchanged.
        /// </summary>
        internal int iSm = -1;
        internal int iSu;
        internal bool bDependOnSlot;
        internal bool bDependOnSlotGroup;
        internal bool bOverwrittenByModule = false;
        internal bool bSafetyPDOTypeMaster;
        internal bool bSafetyPDOTypeSlave;

        /// <summary>
        /// Copies the scalar fields and makes new Entry and Exclude arrays. Each entry is a new
        /// XMLPDOENTRY filled by its own Clone, so editing the copy's entries leaves the original's
        /// alone. When the original's arrays are null, this instance's arrays are left as they
        /// were, not set to null. The counts are copied as stored, not recomputed from the array
        /// lengths.
        /// </summary>
        internal void Clone(RXTXPDO original)
        {
            iPdoCount = original.iPdoCount;
            iPdoEntryCount = original.iPdoEntryCount;
            iExcludeCount = original.iExcludeCount;
            Type = original.Type;
            uiIndex = original.uiIndex;
            sName = original.sName;
            if (original.Entry != null)
            {
                Entry = new XMLPDOENTRY[original.Entry.Length];
                for (int i = 0; i < original.Entry.Length; i++)
                {
                    Entry[i] = new XMLPDOENTRY();
                    Entry[i].Clone(original.Entry[i]);
                }
            }

            if (original.Exclude != null)
            {
                Exclude = new string[original.Exclude.Length];
                for (int i = 0; i < original.Exclude.Length; i++)
                {
                    Exclude[i] = original.Exclude[i];
                }
            }
            bFixed = original.bFixed;
            bMandatory = original.bMandatory;
            bVirtual = original.bVirtual;
            iSm = original.iSm;
            iSu = original.iSu;
            bDependOnSlot = original.bDependOnSlot;
            bDependOnSlotGroup = original.bDependOnSlotGroup;
            bOverwrittenByModule = original.bOverwrittenByModule;
            bSafetyPDOTypeMaster = original.bSafetyPDOTypeMaster;
            bSafetyPDOTypeSlave = original.bSafetyPDOTypeSlave;
        }

    }

    internal class MLBX
    {
        internal string sDS402Channels;
        internal string sSdoInfo;
        internal string sPdoAssign;
        internal string sPdoConfig;
        internal XMLCOEINITCMDS[] CoeInitcomand;
        internal SOEINITCMDS[] SoeInitcomand;
        internal string stEDSFile;
        internal string sCompleteAccess;
        internal bool bIsSoE;
        internal bool bIsCoE;
    }

    internal class XMLCOEINITCMDS
    {
        /// <summary>
        /// Starts as "PS" for every new command and is kept unless assigned another value.
        /// </summary>
        internal string sTransition = @"PS";
        internal string sIndex;
        internal string sSubIndex;
        internal string sData;
        internal string sComment;
        internal bool bCompleteAccess;
    }

    internal class SOEINITCMDS
    {
        /// <summary>
        /// Same default transition text as the CoE init commands.
        /// </summary>
        internal string sTransition = @"PS";
        internal string sIDN;
        internal string sData;
        internal string sComment;
        internal int iChn;

    }

    internal class WATCHDOG
    {
        internal string stReg0400;
        internal string stReg0410;
        internal string stReg0420;
    }

    /// <summary>
    /// An XmlElement placeholder that holds an arbitrary object. When the node is written, the
    /// object is serialized with XmlSerializer instead of writing child nodes, which lets a
    /// serializable object be placed into a DOM tree without converting it first. The base element
    /// is named "xml" and belongs to its own new XmlDocument.
    /// </summary>
    internal class ObjectNode : XmlElement
    {
        private readonly object serializableObject;

        internal ObjectNode(object serializableObject)
            : base(string.Empty, "xml", string.Empty, new XmlDocument())
        {
            this.serializableObject = serializableObject;
        }

        public override void WriteTo(System.Xml.XmlWriter w)
        {
            // A serializer is created for the object's runtime type on every write. A type that
            // XmlSerializer cannot handle makes this constructor throw InvalidOperationException.
            XmlSerializer serializer = new XmlSerializer(this.serializableObject.GetType());
            serializer.Serialize(w, this.serializableObject);
        }

        /// <summary>
        /// The deep flag has no effect: the clone wraps the same object reference, so both nodes
        /// serialize the same instance.
        /// </summary>
        public override XmlNode CloneNode(bool deep)
        {
            return new ObjectNode(this.serializableObject);
        }

    }

    //Safety-config

    #region SafetyConfig didn't generate with xsd for some kind of reasons, this is all manualy created
    ///Root element
    [XmlType(AnonymousType = true)]
    [XmlRoot(ElementName = "safety_config", Namespace = "", IsNullable = false)]
    public class SafetyConfig
    {
        private int _connectorID;
        private MappingParameter _mappingParameter;
        private List<SafetyConfigParameter> _protocolParameters;
        private List<SafetyConfigParameter> _deviceParameters;

        [XmlAttribute("connectorID")]
        public int ConnectorID
        {
            get { return _connectorID; }
            set { _connectorID = value; }
        }

        [XmlElement(ElementName = "mapping_parameter_ids")]
        public MappingParameter MappingParameter
        {
            get { return _mappingParameter; }
            set { _mappingParameter = value; }
        }

        /// <summary>
        /// Getter-only, and the list stays null until the first AddProtocolParameter call. While it
        /// is null, the serializer writes no protocol_parameters element.
        /// </summary>
        [XmlArray("protocol_parameters")]
        [XmlArrayItem("safety_config_parameter", IsNullable = false)]
        public List<SafetyConfigParameter> ProtocolParameters
        {
            get { return _protocolParameters; }
        }

        [XmlArray("device_parameters")]
        [XmlArrayItem("safety_config_parameter", IsNullable = false)]
        public List<SafetyConfigParameter> DeviceParameters
        {
            get { return _deviceParameters; }
        }

        /// <summary>
        /// Creates the list on first use, so a config with no protocol parameters keeps a null
        /// list. The add methods are the only way to fill it, since the property has no setter.
        /// </summary>
        internal void AddProtocolParameter(SafetyConfigParameter param)
        {
            if (_protocolParameters == null)
            {
                _protocolParameters = new List<SafetyConfigParameter>();
            }
            _protocolParameters.Add(param);
        }

        /// <summary>
        /// Same lazy creation as AddProtocolParameter, for the device_parameters list.
        /// </summary>
        internal void AddDeviceParameter(SafetyConfigParameter param)
        {
            if (_deviceParameters == null)
            {
                _deviceParameters = new List<SafetyConfigParameter>();
            }
            _deviceParameters.Add(param);
        }
    }

    /// <summary>
    /// Both ranges are created up front, so Inputs and Outputs are non-null unless a caller assigns
    /// null.
    /// </summary>
    public class MappingParameter
    {
        private IdRange _inputRange = new IdRange();
        private IdRange _outputRange = new IdRange();
        
        [XmlElement(ElementName = "inputs")]
        public IdRange Inputs
        {
            get { return _inputRange; }
            set { _inputRange = value; }
        }


        [XmlElement(ElementName = "outputs")]
        public IdRange Outputs
        {
            get { return _outputRange; }
            set { _outputRange = value; }
        }
    }

    /// <summary>
    /// A start and end id written as the start_id and end_id attributes, both 0 until set.
    /// </summary>
    public class IdRange
    {
        private long _startId = 0;
        private long _endID = 0;

        [XmlAttribute("start_id")]
        public long StartID
        {
            get { return _startId; }
            set { _startId = value; }
        }

        [XmlAttribute("end_id")]
        public long EndID
        {
            get { return _endID; }
            set { _endID = value; }
        }
    }

    /// <summary>
    /// Each component is written as its own repeated component element directly under the
    /// parameter, without a wrapping list element, because the list carries XmlElement rather than
    /// XmlArray.
    /// </summary>
    public class SafetyConfigParameter
    {
        private List<Component> _components = new List<Component>();
        private int paramID;

        [XmlAttribute("paramID")]
        public int ParamID
        {
            get { return paramID; }
            set { paramID = value; }
        }

        [XmlElement(ElementName = "component")]
        public List<Component> Components
        {
            get { return _components; }
            set { _components = value; }
        }
    }

    /// <summary>
    /// Identified by its path attribute. Its sections are written as repeated param_section
    /// elements.
    /// </summary>
    public class Component
    {
        private string _path;
        private List<Section> _sections = new List<Section>();

        [XmlAttribute("path")]
        public string Path
        {
            get { return _path; }
            set { _path = value; }
        }

        [XmlElement(ElementName = "param_section")]
        public List<Section> Sections
        {
            get { return _sections; }
            set { _sections = value; }
        }
    }

    /// <summary>
    /// Offset and length are written as the bit_offset and bit_length attributes, and both are 0
    /// until set.
    /// </summary>
    public class Section
    {
        private uint offset;
        private uint length;

        [XmlAttribute("bit_offset")]
        public uint Offset
        {
            get { return offset; }
            set { offset = value; }
        }

        [XmlAttribute("bit_length")]
        public uint Length
        {
            get { return length; }
            set { length = value; }
        }
    } 
    #endregion
}
