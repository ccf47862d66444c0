/*
 * Converts one parsed EtherCAT slave description (an ETCDevice) into a device description and
 * writes it to a stream, using a single builder obtained from APEnvironment. CreateSlaveDevice
 * first registers shared struct types, then the device identity, name, vendor and icon. It then
 * derives connectors from the physics string dev.sdevicePhys and module slots from dev.liSlotInfo.
 * Next it fills parameter sections on the slave connector: general settings, distributed clocks,
 * RxPDO and TxPDO layouts, FMMU and sync manager data, I/O channels, CoE and SoE init commands,
 * and file references. Helpers of the same partial class add to the same builder, local counters
 * carry state between these stages, and BuildDeviceDescription must come last.
 */
using System.Text;
using System.Xml;
using System.Globalization;
using System.IO;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Ethercat.EtherCATInfoClass;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditorEthercat;

namespace PELTELOR.ElreVia.Ethercat
{
    /// <summary>
    /// Converter for Ethercat XML device description files
    /// </summary>
    public partial class EthercatDeviceDescriptionConverter : IDeviceDescriptionConverter, IDeviceDescriptionConverter2, IDeviceDescriptionConverter3, IDeviceDescriptionConverter4 , IAdditionalEtherCATDevDescConverter, IDeviceDescriptionConverterMessages
    {
        /// <summary>
        /// Builds the device description for one ESI slave and writes it to the stream. Steps run
        /// in a fixed order: types and identity first, then connectors and module slots, then the
        /// parameter sections on the slave connector, then PDOs, channels, startup commands and
        /// file references. Most sections depend on builderConnector, which is only set when the
        /// physics string starts with Y, H or K or when a sub device exists.
        /// </summary>
        internal void CreateSlaveDevice(Stream stream, ETCDevice dev)
        {
            // Both are first filled as out values by CreateFMMU. The FMMU channel loop then resets
            // both to empty for every FMMU before reading them, so the values CreateFMMU returns
            // are never read by the channel code.
            string sSyncManager, sSyncUnit;

            // Every string ref, type, connector and parameter below is added to this one builder,
            // and nothing reaches the stream until BuildDeviceDescription is called on it at the
            // very end.
            IBuilder3 builder = APEnvironment.CreateDeviceDescriptionBuilder();
            // The namespaces are set before anything is added, so every string, type and file key
            // created afterwards in this method, or in the helpers it calls, is created after they
            // are in place.
            builder.SetStringsNamespace(PREFIX_LOCAL);
            builder.SetTypesNamespace(PREFIX_LOCAL_TYPES);
            builder.SetFilesNamespace(PREFIX_LOCAL);
            // This is an optional capability check. The import plugin version is recorded only
            // when the builder also implements IBuilder5, and otherwise this step is skipped
            // without error. The same "is, then cast" pattern is used for many optional builder
            // interfaces below.
            if (builder is IBuilder5)
            {
                (builder as IBuilder5).SetImportPluginVersion(EthercatImportVersion);
            }

            // Runs before the device name and description are chosen, since the name lookup below
            // reads dev.descriptionDevice.Sci and ImportSciDescription also works on SCI data.
            ImportSci(dev);

            #region AdditionalStructs
            // Sync manager struct: each component is built from three parts. These are an English
            // string ref for its display name, a value type carrying the default as text, and the
            // component's base type. The struct is registered once per description, so parameters
            // of this type elsewhere can refer to it by name.
            IBuilderStructType stStructSync = builder.AddStructType(ETCConstants.PREFIX_TSYNCMGR);
            IBuilderStringRef siRefParamSyncPA = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PREFX_PARAMETER_SYNC_PHYSADDR, ETCConstants.ETC_NAME_SYNC_PHYSADDR);
            IBuilderValueType settingTypeSyncPA = builder.CreateValueType(PREFIX_STD_DWORD);
            settingTypeSyncPA.SetDefaultValue("8000");
            stStructSync.AddComponent(PREFIX_PHYSICALADDRESS, PREFIX_STD_WORD, settingTypeSyncPA, siRefParamSyncPA);
            IBuilderStringRef siRefParamSyncLength = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PREFX_PARAMETER_SYNC_LENGTH, ETCConstants.ETC_NAME_SYNC_LENGTH);
            IBuilderValueType settingTypeSyncLength = builder.CreateValueType(PREFIX_STD_UINT);
            settingTypeSyncLength.SetDefaultValue("10");
            // Components are added in a fixed order. Physical address and length come first, then
            // the flag, sync-type, virtual and op-only bytes, each defaulting to the text given
            // just before it.
            stStructSync.AddComponent("length", PREFIX_STD_UINT, settingTypeSyncLength, siRefParamSyncLength);
            IBuilderStringRef siRefParamSyncFlagType = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PREFX_PARAMETER_SYNC_FLAGTYPE, ETCConstants.ETC_NAME_SYNC_FLAGTYPE);
            IBuilderValueType settingTypeSyncFlagType = builder.CreateValueType(PREFIX_STD_BYTE);
            settingTypeSyncFlagType.SetDefaultValue("0");
            stStructSync.AddComponent("flagtypedir", PREFIX_STD_BYTE, settingTypeSyncFlagType, siRefParamSyncFlagType);
            IBuilderStringRef siRefParamSyncFlagEvent = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PREFX_PARAMETER_SYNC_FLAGEVENT, ETCConstants.ETC_NAME_SYNC_FLAGEVENT);
            IBuilderValueType settingTypeSyncFlagEvent = builder.CreateValueType(PREFIX_STD_BYTE);
            settingTypeSyncFlagEvent.SetDefaultValue("0");
            stStructSync.AddComponent("flagevent", PREFIX_STD_BYTE, settingTypeSyncFlagEvent, siRefParamSyncFlagEvent);
            IBuilderStringRef siRefParamSyncFlagCtrl = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PREFX_PARAMETER_SYNC_FLAGCTRL, ETCConstants.ETC_NAME_SYNC_FLAGCTRL);
            IBuilderValueType settingTypeSyncFlagCtrl = builder.CreateValueType(PREFIX_STD_BYTE);
            settingTypeSyncFlagCtrl.SetDefaultValue("0");
            stStructSync.AddComponent("flagctrl", PREFIX_STD_BYTE, settingTypeSyncFlagCtrl, siRefParamSyncFlagCtrl);
            IBuilderStringRef siRefParamSyncFlagSynctype = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PREFX_PARAMETER_SYNC_RESERVED, ETCConstants.ETC_NAME_SYNC_TYPE);
            IBuilderValueType settingTypeSyncFlagSynctype = builder.CreateValueType(PREFIX_STD_BYTE);
            settingTypeSyncFlagSynctype.SetDefaultValue("0");
            stStructSync.AddComponent("synctype", PREFIX_STD_BYTE, settingTypeSyncFlagSynctype, siRefParamSyncFlagSynctype);
            IBuilderStringRef siRefParamSyncFlagVirtual = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PREFX_PARAMETER_SYNC_VIRTUAL, ETCConstants.ETC_NAME_SYNC_VIRTUAL);
            IBuilderValueType settingTypeSyncFlagVirtual = builder.CreateValueType(PREFIX_STD_BYTE);
            settingTypeSyncFlagVirtual.SetDefaultValue("0");
            stStructSync.AddComponent("syncvirtual", PREFIX_STD_BYTE, settingTypeSyncFlagVirtual, siRefParamSyncFlagVirtual);
            IBuilderStringRef siRefParamSyncFlagOpOnly = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PREFX_PARAMETER_SYNC_OPONLY, ETCConstants.ETC_NAME_SYNC_OPONLY);
            IBuilderValueType settingTypeSyncFlagOpOnly = builder.CreateValueType(PREFIX_STD_BYTE);
            settingTypeSyncFlagOpOnly.SetDefaultValue("0");
            stStructSync.AddComponent("syncoponly", PREFIX_STD_BYTE, settingTypeSyncFlagOpOnly, siRefParamSyncFlagOpOnly);

            // FMMU struct: the variable settingTypeSyncPA is reassigned for every component, and
            // each component receives the result of its own CreateValueType call, so no two
            // components share a value type object.
            IBuilderStructType stStructFmmu = builder.AddStructType(ETCConstants.PREFIX_TFMMU);
            IBuilderStringRef siRefParamMmuLocalLogStartAddr = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PREFX_ETC_PARAMETER_MMU_GLOBSTARTADR, ETCConstants.ETC_NAME_MMU_GLOBSTARTADR);
            settingTypeSyncPA = builder.CreateValueType(PREFIX_STD_DWORD);
            settingTypeSyncPA.SetDefaultValue("8000");
            // The start address and flags are typed as DWORD, the length and physical start as
            // UINT, and the bit fields and access as BYTE. Each default is passed as plain decimal
            // text.
            stStructFmmu.AddComponent(PREFIX_GLOBALSTARTADDR, PREFIX_STD_DWORD, settingTypeSyncPA, siRefParamMmuLocalLogStartAddr);
            IBuilderStringRef siRefParamMmuLength = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PREFX_ETC_PARAMETER_MMU_LENGTH, ETCConstants.ETC_NAME_MMU_LENGTH);
            settingTypeSyncPA = builder.CreateValueType(PREFIX_STD_UINT);
            settingTypeSyncPA.SetDefaultValue("1");
            stStructFmmu.AddComponent("length", PREFIX_STD_UINT, settingTypeSyncPA, siRefParamMmuLength);
            IBuilderStringRef siRefParamMmuStartBit = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PREFX_ETC_PARAMETER_MMU_STARTBIT, ETCConstants.ETC_NAME_MMU_STARTBIT);
            settingTypeSyncPA = builder.CreateValueType(PREFIX_STD_BYTE);
            settingTypeSyncPA.SetDefaultValue("0");
            stStructFmmu.AddComponent("startbit", PREFIX_STD_BYTE, settingTypeSyncPA, siRefParamMmuStartBit);
            IBuilderStringRef siRefParamMmuEndBit = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PREFX_ETC_PARAMETER_MMU_ENDBIT, ETCConstants.ETC_NAME_MMU_ENDBIT);
            settingTypeSyncPA = builder.CreateValueType(PREFIX_STD_BYTE);
            settingTypeSyncPA.SetDefaultValue("3");
            stStructFmmu.AddComponent("endbit", PREFIX_STD_BYTE, settingTypeSyncPA, siRefParamMmuEndBit);
            IBuilderStringRef siRefParamMmuPhysStAddr = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PREFX_ETC_PARAMETER_MMU_PHYSSTARTADR, ETCConstants.ETC_NAME_MMU_PHYSSTARTADR);
            settingTypeSyncPA = builder.CreateValueType(PREFIX_STD_UINT);
            settingTypeSyncPA.SetDefaultValue("3840");
            stStructFmmu.AddComponent("physstartadr", PREFIX_STD_UINT, settingTypeSyncPA, siRefParamMmuPhysStAddr);
            IBuilderStringRef siRefParamMmuStartLogStBit = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PREFX_ETC_PARAMETER_MMU_LOGICALSTARTBIT, ETCConstants.ETC_NAME_MMU_LOGICALSTARTBIT);
            settingTypeSyncPA = builder.CreateValueType(PREFIX_STD_BYTE);
            settingTypeSyncPA.SetDefaultValue("0");
            stStructFmmu.AddComponent("logstartbit", PREFIX_STD_BYTE, settingTypeSyncPA, siRefParamMmuStartLogStBit);
            IBuilderStringRef siRefParamMmuAccess = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PREFX_ETC_PARAMETER_MMU_ACCESS, ETCConstants.ETC_NAME_MMU_ACCESS);
            settingTypeSyncPA = builder.CreateValueType(PREFIX_STD_BYTE);
            settingTypeSyncPA.SetDefaultValue("2");
            stStructFmmu.AddComponent("access", PREFIX_STD_BYTE, settingTypeSyncPA, siRefParamMmuAccess);
            IBuilderStringRef siRefParamMmuFlags = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PREFX_ETC_PARAMETER_MMU_FLAGS, ETCConstants.ETC_NAME_MMU_FLAGS);
            settingTypeSyncPA = builder.CreateValueType(PREFIX_STD_DWORD);
            settingTypeSyncPA.SetDefaultValue("0");
            stStructFmmu.AddComponent("flags", PREFIX_STD_DWORD, settingTypeSyncPA, siRefParamMmuFlags);
            #endregion AdditionalStructs

            // A missing version string falls back to "Revision=16#" followed by the revision
            // number.
            String sVersion;
            if(!string.IsNullOrEmpty(dev.stVersion))
            {
                sVersion = dev.stVersion;
            }
            else
            {
                // Example: with no stVersion and sProductRevisionNo "00010000", sVersion becomes
                // "Revision=16#00010000". The revision text is appended as it stands, without
                // parsing or padding.
                sVersion = "Revision=16#";
                sVersion += dev.sProductRevisionNo;
            }

            // The identification pairs the device id string from GetDeviceIdString with the
            // version text chosen above. It is handed to CreateDevice2 further down, so it must
            // exist before the device itself is created.
            IBuilderDeviceIdentification devIdent = builder.CreateDeviceIdentification(65,
                dev.GetDeviceIdString(), sVersion);

            IBuilderStringRef siRefDeviceName = null;
            // The device name is taken from the SCI name first, then the ESI name, then dev.sName.
            if (dev.descriptionDevice?.Sci?.Name != null)
            {
                // CreateNameType can return null, and that is why each later step tests
                // siRefDeviceName again. A null result from the SCI name lets the ESI name be
                // tried, and a null result there lets dev.sName be used.
                siRefDeviceName = CreateNameType(builder, "devicename", string.Empty, dev.descriptionDevice.Sci.Name);
            }
            if (siRefDeviceName == null)
            {
                if (dev.descriptionDevice?.Name != null)
                {
                    siRefDeviceName = CreateNameType(builder, "devicename", string.Empty, dev.descriptionDevice.Name);
                }
            }
            if(siRefDeviceName == null)
            {
                // This last-resort entry uses the single English text in dev.sName under the same
                // "devicename" key, so exactly one name string ref is registered whichever path is
                // taken.
                siRefDeviceName = builder.AddStringRef(ETCConstants.LANG_E, "devicename", dev.sName);
            }
            // The instance name string ref is passed to CreateDeviceInfo as its last argument
            // below.
            IBuilderStringRef siRefInstanceName = builder.AddStringRef(ETCConstants.LANG_E, "instancename", dev.sInstanceName);
            // Example: for sFileName "dir/Slave.xml" and sName "Dev", the text becomes "EtherCAT
            // Slave imported from Slave XML: Slave.xml Device: Dev. ". Path.GetFileName drops the
            // directory part.
            string sDescription = "EtherCAT Slave imported from Slave XML: ";
            sDescription += System.IO.Path.GetFileName(dev.sFileName);
            sDescription += " Device: ";
            sDescription = sDescription + dev.sName + ". ";

            // sDescription is passed by reference, so whatever ImportSciDescription leaves in it
            // is the text used below, both as the CreateNameType base and as the plain fallback.
            ImportSciDescription(dev, ref sDescription);

            IBuilderStringRef siRefDescription;
            if (dev.descriptionDevice?.Comment != null)
            {
                // The ESI comment is preferred as the description source. The prepared
                // sDescription is passed along with it to CreateNameType.
                siRefDescription = CreateNameType(builder, "typedevicedescription", sDescription, dev.descriptionDevice.Comment);
            }
            else
            {
                // This dereferences descriptionDevice without a null check, unlike the checks
                // above.
                siRefDescription = CreateNameType(builder, "typedevicedescription", sDescription, dev.descriptionDevice.Name);
            }
            // When CreateNameType yields null, the description falls back to the prepared
            // sDescription as one English string.
            if(siRefDescription == null)
            {
                siRefDescription = builder.AddStringRef(ETCConstants.LANG_E, "typedevicedescription", sDescription);
            }

            string vendor = dev.sVendorName.Replace(" ", "");
            // The string key uses the vendor name with spaces removed and every other
            // non-alphanumeric character replaced by 'a'.
            vendor = System.Text.RegularExpressions.Regex.Replace(vendor, "[^a-zA-Z0-9]", "a");
            // Example: vendor name "My Vendor-X" first becomes "MyVendor-X" and then the key
            // "MyVendoraX". The displayed text stays the original "My Vendor-X", so only the key
            // is changed.
            IBuilderStringRef siRefVendor = builder.AddStringRef(ETCConstants.LANG_E, vendor, dev.sVendorName);

            // iconFile stays null unless the ESI names an icon or the safety branch below produces
            // one. A null icon is passed through to CreateDeviceInfo unchanged.
            IBuilderFileRef iconFile = null;
            if (!string.IsNullOrEmpty(dev.IconFile))
            {
                // Both flags are false for a vendor icon. The safety branch below calls the same
                // helper with its last flag set to true.
                iconFile = BuildDeviceIcon(builder, dev.IconFile, false, false);
            }

            // A safety device without its own icon gets the embedded safety icon. A failure is
            // only traced, and the device is then built without an icon.
            if(dev.bIsSafety && iconFile == null)
            {
                //Safety device without icon
                try
                {
                    // The embedded resource icon is first written out by CreateDeviceIconFile, and
                    // the path it returns is what BuildDeviceIcon receives.
                    String path = CreateDeviceIconFile(APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.Ethercat.Safety.Safety.ico"), "Safety.ico");
                    iconFile = BuildDeviceIcon(builder, path, false, true);
                }
                catch (Exception e)
                {
                    // Only the exception message is traced. iconFile stays null in that case, and
                    // device creation continues.
                    System.Diagnostics.Trace.TraceError(e.Message);
                }
            }

            // builderInfo gathers name, description, vendor, the ESI Type value, icon and instance
            // name. It is also the object that receives the file references added at the end of
            // the method.
            IBuilderDeviceInfo builderInfo = builder.CreateDeviceInfo(siRefDeviceName, siRefDescription, siRefVendor, dev.descriptionDevice.Type.Value, null, iconFile, siRefInstanceName);
            // AddSubCategory receives the vendor string ref as well, so the category can reuse the
            // vendor entry already registered.
            AddSubCategory(builder, builderInfo, dev, siRefVendor);

            // The hide flag is passed both to CreateDevice2 and to SetHideVersion, so a hidden
            // device is hidden in both places.
            IBuilderDevice2 builderDevice = builder.CreateDevice2(dev.bHide, devIdent, builderInfo);
            SetHideVersion(builderDevice, dev.bHide);

            SortedList<int, PortData> liPorts;

            // Collect all port numbers in description file
            liPorts = FillPortList(dev);

            // Add a slot adapter to the device
            IBuilderSlotAdapter builderPortSlotAdapter = builderDevice.CreateSlotAdapter(1, false);

            // Add the first port to the device
            IBuilderConnector2 builderConnector = null;
            // bHasSubDevice steers the choice of the module-type slave connector further down.
            bool bHasSubDevice = false;

            // Only a physics string with three or more ports can describe a sub device.
            if (dev.sdevicePhys.Length > 2)
            {
                // Example: "YY" is too short and never reaches CheckSubDevice, so bHasSubDevice
                // stays false. "YYK" does reach it.
                bHasSubDevice = CheckSubDevice(dev);
            }

            // A leading Y gives the standard EtherCAT slave connector, and a leading H gives the
            // fast variant. Both use connector id 1.
            if (dev.sdevicePhys.ToUpperInvariant().StartsWith("Y") || dev.sdevicePhys.ToUpperInvariant().StartsWith("H"))
            {
                if (dev.sdevicePhys.ToUpperInvariant().StartsWith("Y"))
                {
                    // The two branches differ only in the interface name. Role, explicit flag,
                    // host path and connector id are set the same way right after.
                    builderConnector = builderDevice.AddConnector(65, INTERFACE_COMMON_ETHC, builderPortSlotAdapter) as IBuilderConnector2;
                }
                else
                {
                    builderConnector = builderDevice.AddConnector(65, INTERFACE_COMMON_ETHCFAST, builderPortSlotAdapter) as IBuilderConnector2;
                }
                // This connector is the one every parameter section below hangs off. The module
                // connectors created later use the Master role and host path 1 instead.
                builderConnector.SetConnectorRole((ConnectorRole)ConnectorRole.Slave);
                builderConnector.SetExplicit(false);
                builderConnector.SetHostPath(-1);
                builderConnector.SetConnectorId(1);

                if (dev?.descriptionDevice?.SubDevice != null && dev.sdevicePhys.Length > 2)
                {
                    // The length test keeps this to physics strings with three or more ports, the
                    // same threshold used for CheckSubDevice above.
                    CreateSubDeviceConnector(builderDevice, dev);   
                }

                // A K port adds an E-Bus connector, unless any sub device reports its own sub
                // devices.
                if (dev.sdevicePhys.ToUpperInvariant().Contains("K"))
                {
                    // bHasSub is combined with |=, so a single sub device whose HasSubDevice
                    // returns true is enough to skip the E-Bus connector.
                    bool bHasSub = false;
                    if (dev?.descriptionDevice?.SubDevice != null)
                    {
                        foreach (DeviceTypeSubDevice subDevice in dev.descriptionDevice.SubDevice)
                        {
                            bHasSub |= HasSubDevice(subDevice);
                        }
                    }
                    if (!bHasSub)
                    {
                        CreateEBusConnector(dev, builderDevice, builder);
                    }
                }
                else if (dev.sdevicePhys.ToUpperInvariant() == "YY")
                {
                    if ( dev?.descriptionDevice?.SubDevice != null)
                    {
                        foreach (DeviceTypeSubDevice subDevice in dev.descriptionDevice.SubDevice)
                        {
                            // _devdescbuilders holds the descriptions this converter already
                            // knows. Entries that are not ETCDevice are skipped by the as-cast and
                            // null test.
                            foreach (object loopDescDev in this._devdescbuilders)
                            {
                                ETCDevice subDev = loopDescDev as ETCDevice;
                                if (subDev != null && subDevice.ProductCode != null && subDevice.RevisionNo != null)
                                {
                                    // Example: hex text "1A" is padded to "0000001A". Both sides
                                    // are padded the same way, so values that differ only in
                                    // leading zeros compare equal.
                                    string productCode = GetStringValueHex(subDev.descriptionDevice.Type.ProductCode).PadLeft(8, '0');
                                    string revNo = GetStringValueHex(subDev.descriptionDevice.Type.RevisionNo).PadLeft(8, '0');
                                    string productCode2 = GetStringValueHex(subDevice.ProductCode).PadLeft(8, '0');
                                    string revNo2 = GetStringValueHex(subDevice.RevisionNo).PadLeft(8, '0');
                                    // For a "YY" device, a registered device becomes a dependent
                                    // device only when it has the same physics and matching
                                    // product code and revision, compared as 8-digit hex. The
                                    // inner loop stops at the first match for each sub device.
                                    if (String.Compare(subDev.sdevicePhys, dev.sdevicePhys, StringComparison.InvariantCultureIgnoreCase) == 0)
                                    {
                                        if (String.Compare(productCode, productCode2, StringComparison.InvariantCultureIgnoreCase) == 0
                                            && String.Compare(revNo, revNo2, StringComparison.InvariantCultureIgnoreCase) == 0)
                                        {
                                            if (builderDevice is IBuilderDependentDevice)
                                            {
                                                //found matching device
                                                IBuilderDeviceIdentification devIdentDependent = builder.CreateDeviceIdentification(65, subDev.GetDeviceIdString(), "Revision=16#" + subDev.sProductRevisionNo);
                                                (builderDevice as IBuilderDependentDevice2).AddDependentDevice(devIdentDependent, true);
                                            }
                                            // The break leaves only the inner loop, so the outer
                                            // loop still tries the next sub device of the ESI.
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }

                }
            }

            // A K-first or sub-device slave gets a module-type slave connector instead. If the
            // block above also ran, this replaces builderConnector and adds a second connector
            // with id 1.
            if (bHasSubDevice || dev.sdevicePhys.ToUpperInvariant().StartsWith("K"))
            {
                // The ModuleSubDevice interface is chosen when sub devices were detected or the
                // ESI lists any. Otherwise the plain module interface is used.
                if (bHasSubDevice || dev?.descriptionDevice?.SubDevice != null)
                {
                    builderConnector = builderDevice.AddConnector(65, "Common.Ethercat.ModuleSubDevice", builderPortSlotAdapter) as IBuilderConnector2;
                }
                else
                {
                    builderConnector = builderDevice.AddConnector(65, INTERFACE_COMMON_ETHC_MODULE, builderPortSlotAdapter) as IBuilderConnector2;
                }
                // This connector has the same role, host path and id as the Y/H slave connector
                // above, and it becomes the target for all later parameter sections.
                builderConnector.SetConnectorRole((ConnectorRole)ConnectorRole.Slave);
                builderConnector.SetExplicit(false);
                builderConnector.SetHostPath(-1);
                builderConnector.SetConnectorId(1);

                // Only mixed strings such as "KY" or "KH" reach this test, since it lies inside
                // the K-first or sub-device block.
                if (dev.sdevicePhys.ToUpperInvariant().Contains("Y") || dev.sdevicePhys.ToUpperInvariant().Contains("H"))
                {
                    // With no ports, or only port 2, a hidden master port is added. Its port
                    // number is the 1-based position of the first Y or H, for example "KY" gives
                    // 2.
                    if (liPorts.Count == 0 || (liPorts.Count == 1 && liPorts.ContainsKey(2)))
                    {
                        // A separate variable adapter carries the hidden master port connector. It
                        // uses connector id 2 and host path 1, so it sits between the slave
                        // connector id 1 and module connectors from 3.
                        IBuilderVarAdapter builderFixedVarAdapter = builderDevice.CreateVarAdapter();
                        IBuilderConnector2 c2 = builderDevice.AddConnector(67, INTERFACE_COMMON_ETHC, builderFixedVarAdapter) as IBuilderConnector2;
                        c2.SetConnectorRole((ConnectorRole)ConnectorRole.Master);
                        c2.SetHostPath(1);
                        c2.SetConnectorId(2);

                        // Hiding is optional. Without IBuilderConnector4, the port still exists
                        // but shows on the status page.
                        if (c2 is IBuilderConnector4)
                        {
                            (c2 as IBuilderConnector4).SetHideInStatusPage(true); //hide virtual port
                        }

                        // The initial 1 is always overwritten, because this block is only reached
                        // when the string contains Y or H.
                        int portnr = 1;
                        if (dev.sdevicePhys.ToUpperInvariant().Contains("Y"))
                        {
                            portnr = dev.sdevicePhys.ToUpperInvariant().IndexOf("Y") + 1; //position of port Y
                        }
                        else
                        {
                            portnr = dev.sdevicePhys.ToUpperInvariant().IndexOf("H") + 1; //position of port H
                        }
                        // The port number is stored as a WORD parameter with no offline or online
                        // access and is not downloaded, so it only carries the computed position.
                        IBuilderValueType builderValueType5 = builder.CreateValueType(PREFIX_STD_WORD);
                        builderValueType5.SetDefaultValue(Convert.ToString(portnr));

                        IBuilderStringRef siDisplayedText6 = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_PORTNUMBER, ETCConstants.ETC_NAME_PORTNUMBER);
                        IBuilderParameter builderParameter6 = c2.AddParameter((int)ETCConstants.ETC_PORTNUMBER, PREFIX_STD_WORD, siDisplayedText6, builderValueType5);
                        builderParameter6.SetAttributeOfflineAccess((AccessRight)AccessRight.NoAccess);
                        builderParameter6.SetAttributeOnlineAccess((AccessRight)AccessRight.NoAccess);
                        builderParameter6.SetAttributeDownload(false);
                    }
                }


                // Three or more K ports add an E-Bus connector in addition to the module
                // connector.
                if (dev.sdevicePhys.ToUpperInvariant().Count(k => k == 'K') >= 3)
                {
                    // This E-Bus connector is added in addition to the module-type slave
                    // connector, unlike the Y/H path where the E-Bus connector depends on the
                    // sub-device test.
                    CreateEBusConnector(dev, builderDevice, builder);
                }
            }


            // When no physics rule matched, builderConnector is still null, and everything below,
            // including the final BuildDeviceDescription call, is skipped.
            if (builderConnector != null)
            {
                // CheckIoLinkSpecial decides the special case, and CreateIoLinkSpecial reports
                // through isIOLink whether the device is IO-Link. An IO-Link device gets no module
                // slots below.
                bool bSpecial = CheckIoLinkSpecial(dev);
                bool isIOLink;
                CreateIoLinkSpecial(dev, builder, builderDevice, builderConnector, bSpecial, out isIOLink);

                // Add slots for module outputs inputs
                if (dev.liSlotInfo.Count > 0 && !isIOLink)
                {
                    // nId numbers the module connectors, and siInterfaceName is one shared display
                    // name given to every module connector.
                    int nId = 3;
                    IBuilderStringRef siInterfaceName = builder.AddStringRef(ETCConstants.LANG_E, "EtherCATModule", "Module");

                    bool bInvisibleModules = false;
                    // A module ident of 0 anywhere marks invisible modules. Every slot then also
                    // accepts the interface ending in "0".
                    foreach (ETCSlot etcInfo in dev.liSlotInfo)
                    {
                        // Breaking here stops at the first zero ident. The outer break then ends
                        // the scan, so one zero anywhere is enough.
                        foreach (uint module in etcInfo.liModuleIdent)
                        {
                            if (module == 0)
                            {
                                bInvisibleModules = true;
                                break;
                            }
                        }
                        if (bInvisibleModules)
                        {
                            break;
                        }
                    }
                    foreach (ETCSlot etcInfo in dev.liSlotInfo)
                    {
                        IBuilderAdapter builderSlotAdapter = null;
                        // Example: sID "2" gives the prefix "Ethercat_2_Module_". Module classes
                        // and idents are appended to it to form interface names.
                        string interfaceName = "Ethercat_" + dev.sID + "_Module_"; //for human readable interface name from module class
                        // A new list is made for each slot, so interfaces of one slot never show
                        // up on another slot's connector.
                        List<string> existingIfaces = new List<string>();
                        // bVarAdapter stays false unless the single-slot rule below applies, and
                        // in that case the whole fixed or slot adapter construction is skipped.
                        bool bVarAdapter = false;

                        // A slot with no idents, or an optional one (min 0, max > 0), becomes a
                        // variable adapter only when it is the device's single slot and slots are
                        // not used.
                        if (etcInfo.liModuleIdent.Count == 0 || (etcInfo.uiMinInstances == 0 && etcInfo.uiMaxInstances > 0))
                        {
                            if (!etcInfo.bUseSlots && dev.liSlotInfo.Count == 1)
                            {
                                // Add Variable Adapter if no fixed modules
                                IBuilderVarAdapter builderFixVarAdapter = builderDevice.CreateVarAdapter();
                                // Example: a lone slot with min 0 and max 4, and bUseSlots false,
                                // gives a variable adapter that accepts up to 4 modules.
                                builderFixVarAdapter.SetMax((int)etcInfo.uiMaxInstances);
                                builderSlotAdapter = builderFixVarAdapter;
                                bVarAdapter = true;
                            }
                        }

                        if (!bVarAdapter)
                        {
                            IBuilderModuleList modulelist = null;

                            if (etcInfo.defaultModule != null)
                            {
                                // Add the "default" module
                                IBuilderModule builderModuleDefault = builderDevice.CreateModule(68, etcInfo.defaultModule.GetDeviceIdString(), "0");
                                modulelist = builderDevice.CreateModuleList(builderModuleDefault);

                                // The first Add runs unconditionally because the list is still
                                // empty here, and the CommonIdentification variant is added only
                                // if different.
                                if (!string.IsNullOrEmpty(etcInfo.defaultModule.Module.Type.ModuleClass))
                                {
                                    String interfImp = interfaceName + etcInfo.defaultModule.Module.Type.ModuleClass;
                                    existingIfaces.Add(interfImp);
                                    interfImp += dev.CommonIdentification;
                                    if (!existingIfaces.Contains(interfImp))
                                    {
                                        existingIfaces.Add(interfImp);
                                    }
                                }
                                // The default module is repeated so the list holds uiMaxInstances
                                // entries.
                                if (etcInfo.uiMaxInstances > 1)
                                {
                                    // Example: uiMaxInstances 3 gives the default module plus two
                                    // more, 3 entries in all. With uiMaxInstances 0 or 1, the list
                                    // holds only the first one.
                                    for (int k = 1; k < etcInfo.uiMaxInstances; k++)
                                    {
                                        modulelist.AddModule(builderDevice.CreateModule(68, etcInfo.defaultModule.GetDeviceIdString(), "0"));
                                    }
                                }
                            }

                            // Exactly one fixed instance with one ident and a default module gives
                            // a fixed adapter. Every other case gives a slot adapter with at least
                            // 1 slot.
                            if (etcInfo.uiMinInstances == 1 && etcInfo.uiMaxInstances == 1 && etcInfo.liModuleIdent.Count == 1 && etcInfo.defaultModule != null)
                            {
                                // Add adapter for fixed module
                                builderSlotAdapter = builderDevice.CreateFixedAdapter(modulelist);
                            }
                            else
                            {
                                // Add a slot adapter
                                int maxInstances = (int)etcInfo.uiMaxInstances;
                                if (maxInstances == 0)
                                {
                                    maxInstances = 1;
                                }
                                IBuilderSlotAdapter builderSlotAdapter2;
                                // The IBuilderDeviceModuleElements5 overload takes an extra 1u
                                // argument. Older builders fall back to the two-argument call with
                                // the same count and flag.
                                if(builderDevice is IBuilderDeviceModuleElements5)
                                {
                                    builderSlotAdapter2 = (builderDevice as IBuilderDeviceModuleElements5).CreateSlotAdapter(maxInstances, true, 1u);
                                }
                                else
                                {
                                    builderSlotAdapter2 = builderDevice.CreateSlotAdapter(maxInstances, true);
                                }

                                // The slot is hidden only when all idents are 0. The loop breaks
                                // on the first nonzero ident. An empty ident list leaves the slot
                                // visible.
                                if(builderSlotAdapter2 is IBuilderSlotAdapter3)
                                {
                                    // Example: idents {0, 0} hide the slot, while idents {0, 5}
                                    // leave it visible because the 5 resets the flag and breaks
                                    // out.
                                    bool hiddenmodululCand = false;
                                    foreach (uint module in etcInfo.liModuleIdent)
                                    {
                                        if (module == 0)
                                        {
                                            hiddenmodululCand = true;
                                        }
                                        else
                                        {
                                            hiddenmodululCand = false;
                                            break;
                                        }
                                    }
                                    if(hiddenmodululCand)
                                    {
                                        (builderSlotAdapter2 as IBuilderSlotAdapter3).SetHidden(true);
                                    }
                                }
                                if (builderSlotAdapter2 is IBuilderSlotAdapter2 && etcInfo.liNames.Count > 0)
                                {
                                    String name = string.Empty;
                                    // The loop does not break, so if several names carry LCID
                                    // 1033, the last one wins.
                                    foreach (EtherCATModuleClass.NameType n in etcInfo.liNames)
                                    {
                                        // The English name (LCID 1033) is preferred, and the first
                                        // name is the fallback. With several instances, slots are
                                        // numbered from _1.
                                        if (n.LcId == "1033")
                                        {
                                            name = n.Value;
                                        }
                                    }
                                    if (string.IsNullOrEmpty(name))
                                    {
                                        name = etcInfo.liNames[0].Value;
                                    }
                                    // Example: name "Slot" with maxInstances 3 gives "Slot_1",
                                    // "Slot_2", "Slot_3". With one instance, the plain "Slot" is
                                    // used.
                                    if (maxInstances > 1)
                                    {
                                        for (int i = 0; i < maxInstances; i++)
                                        {
                                            (builderSlotAdapter2 as IBuilderSlotAdapter2).AddSlotName(name + "_" + (i+1).ToString());
                                        }
                                    }
                                    else
                                    {
                                        (builderSlotAdapter2 as IBuilderSlotAdapter2).AddSlotName(name);
                                    }
                                }

                                // Without a default module, modulelist is null, and the slot
                                // adapter is left with no module list.
                                if(etcInfo.defaultModule != null)
                                {
                                    builderSlotAdapter2.SetModuleList(modulelist);
                                }
                                builderSlotAdapter = builderSlotAdapter2;
                            }
                        }

                        // Each ident is matched to the first module of the slot whose ModuleIdent
                        // parses to the same value and whose class is set, so the interface name
                        // uses that module's class.
                        foreach (uint uiMod in etcInfo.liModuleIdent)
                        {
                            String identInterface = null;
                            foreach (ETCModule module in etcInfo.liModules)
                            {
                                if (!string.IsNullOrEmpty(module.Module.Type.ModuleClass))
                                {
                                    UInt32 moduleIdent;
                                    // GetHexValue turns the module's hex ident text into a number
                                    // so it can be compared with the numeric idents of the slot.
                                    XMLFileHelper.GetHexValue(module.Module.Type.ModuleIdent, out moduleIdent);
                                    if (uiMod == moduleIdent)
                                    {
                                        identInterface = interfaceName + module.Module.Type.ModuleClass;
                                        break;
                                    }
                                }
                            }
                            if (string.IsNullOrEmpty(identInterface))
                            {
                                // Without a matching class, the ident is appended in decimal.
                                // Example: ident 0x1234 with sID "2" gives
                                // "Ethercat_2_Module_4660".
                                identInterface = interfaceName + uiMod.ToString();
                            }
                            // Each interface name is listed both plain and with the common
                            // identification appended. Duplicates are skipped, and the first entry
                            // becomes the main connector interface.
                            if (!existingIfaces.Contains(identInterface))
                            {
                                existingIfaces.Add(identInterface);
                            }
                            identInterface += dev.CommonIdentification;
                            if (!existingIfaces.Contains(identInterface))
                            {
                                existingIfaces.Add(identInterface);
                            }
                        }

                        foreach (ETCModuleClass etcModClass in etcInfo.liClasses)
                        {
                            String ifClass;
                            if (!string.IsNullOrEmpty(etcModClass.stVendordID))
                            {
                                // The vendor id hex text loses its leading zeros. Example: if
                                // GetStringValueHex returns "00000002", the class interface starts
                                // "Ethercat_2_Module_".
                                string vid = GetStringValueHex(etcModClass.stVendordID).TrimStart('0');
                                ifClass = "Ethercat_" + vid + "_Module_" + etcModClass.stClass;
                            }
                            else
                            {
                                // Without a vendor id, the class uses the device's own prefix, the
                                // same as class interfaces derived from modules.
                                ifClass = interfaceName + etcModClass.stClass;
                            }
                            if (!existingIfaces.Contains(ifClass))
                            {
                                existingIfaces.Add(ifClass);
                            }
                            ifClass += dev.CommonIdentification;
                            if (!existingIfaces.Contains(ifClass))
                            {
                                existingIfaces.Add(ifClass);
                            }
                        }

                        if (bInvisibleModules)
                        {
                            // With invisible modules, "<prefix>0" and its CommonIdentification
                            // form are accepted, so a slot can hold the module with ident 0.
                            String ifClass = interfaceName + "0";
                            if (!existingIfaces.Contains(ifClass))
                            {
                                existingIfaces.Add(ifClass);
                            }
                            ifClass += dev.CommonIdentification;
                            if (!existingIfaces.Contains(ifClass))
                            {
                                existingIfaces.Add(ifClass);
                            }
                        }

                        // A slot that produced no interface names gets no connector, and nId is
                        // not advanced for it, so module connector ids stay consecutive.
                        if (existingIfaces.Count > 0)
                        {
                            IBuilderConnector2 builderModuleConnect = null;
                            // existingIfaces[0] becomes the connector's main interface. The rest
                            // are attached as additional interfaces only when the connector
                            // supports IBuilderConnector4.
                            builderModuleConnect = builderDevice.AddConnector(67, existingIfaces[0], builderSlotAdapter) as IBuilderConnector2;
                            if (builderModuleConnect is IBuilderConnector4)
                            {
                                for (int i = 1; i < existingIfaces.Count; i++)
                                {
                                    (builderModuleConnect as IBuilderConnector4).AddAdditionalInterface(existingIfaces[i]);
                                }
                            }

                            builderModuleConnect.SetConnectorRole((ConnectorRole)ConnectorRole.Master);
                            builderModuleConnect.SetExplicit(false);
                            builderModuleConnect.SetHostPath(1);
                            // Module connector ids start at 3. Ids 1 and 2 are taken by the slave
                            // and master port connectors.
                            builderModuleConnect.SetConnectorId(nId);
                            builderModuleConnect.SetInterfaceName(siInterfaceName);
                            if (builderModuleConnect is IBuilderConnector4)
                            {
                                (builderModuleConnect as IBuilderConnector4).SetHideInStatusPage(true); //hide module connector
                            }
                            nId++;
                        }
                    }
                }

                if (builderConnector != null)
                {
                    // The required library is declared through the slave connector's extended
                    // driver info, so it is bound to the slave and not to each module connector.
                    IBuilderLib builderLib = ((IBuilderExtendedDriverInfo3)builderConnector.SetExtendedDriverInfo(false)).AddRequiredLib("IODrvEtherCAT", "ELREVIA", "3.1.2.0", "IODrvEtherCAT", "IODrvEtherCAT");
                    IBuilderFB fbinst;
                    if (builderLib is IBuilderLib2)
                    {
                        // The FB instance is named by the "$(DeviceName)" placeholder. With
                        // IBuilderLib2, the overload also receives the extra "ETCSlave_Diag" name.
                        fbinst = (builderLib as IBuilderLib2).AddFBInstance("ETCSlave", "ETCSlave_Diag", "$(DeviceName)");
                    }
                    else
                    {
                        fbinst = builderLib.AddFBInstance("ETCSlave", "$(DeviceName)");
                    }
                    // The FB instance is given "Initialize" as its initialize method.
                    fbinst.SetInitialize("Initialize");

                    IBuilderStringRef builderStringRef6 = builder.AddStringRef(ETCConstants.LANG_E, "EtherCAT", "EtherCAT");
                    // The slave connector's interface display name is set here to the English text
                    // "EtherCAT".
                    builderConnector.SetInterfaceName(builderStringRef6);
                }


                // builderParameterSection0 is the general section. Besides the identity and check
                // parameters here, it later receives the FMMU data from CreateFMMU and the map
                // parameters after the channel loops.
                IBuilderStringRef siRefParamSectionGeneral = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETERSECTION_GENERAL + "_Section", ETCConstants.ETC_PARAMETERSECTION_GENERAL);
                IBuilderParameterSection builderParameterSection0 = builderConnector.AddParameterSection(siRefParamSectionGeneral);

                IBuilderStringRef siRefParamIdentPar = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_IDENTITYPARA, ETCConstants.ETC_NAME_IDENTITYPARA);

                IBuilderValueType builderValueType1 = builder.CreateValueType(PREFIX_STD_DWORD);
                builderValueType1.SetDefaultValue("4");

                // The identity parameter is downloaded and uses its own string ref both as name
                // and as description.
                IBuilderParameter builderParameter1 = builderParameterSection0.AddParameter((int)ETCConstants.ETC_IDENTITYPARA, PREFIX_STD_DWORD, siRefParamIdentPar, builderValueType1);
                builderParameter1.SetAttributeDownload(true);
                builderParameter1.SetDescription(siRefParamIdentPar);

                IBuilderStringRef siRefParamVID = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_VENDORIDSLAVE, ETCConstants.ETC_NAME_VENDORIDSLAVE);

                IBuilderValueType builderValueType2 = builder.CreateValueType(PREFIX_STD_DWORD);
                UInt64 val;
                // The vendor id is hex text. On a parse failure TryParse leaves val at 0, so the
                // default becomes "0".
                UInt64.TryParse(dev.sID, System.Globalization.NumberStyles.HexNumber, null, out val);
                // Example: sID "1A" parses to 26, so the default becomes "26". Convert.ToString
                // writes it back in decimal.
                builderValueType2.SetDefaultValue(Convert.ToString(val));

                IBuilderParameter builderParameter2 = builderParameterSection0.AddParameter((int)ETCConstants.ETC_VENDORIDSLAVE, PREFIX_STD_DWORD, siRefParamVID, builderValueType2);
                builderParameter2.SetAttributeDownload(true);
                builderParameter2.SetDescription(siRefParamVID);


                IBuilderStringRef siRefParamProductCode = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_PRODUCTCODESLAVE, ETCConstants.ETC_NAME_PRODUCTCODESLAVE);

                IBuilderValueType builderValueType3 = builder.CreateValueType(PREFIX_STD_DWORD);
                // val is reused here. TryParse sets it again on success or failure, so nothing
                // carries over from the vendor id.
                UInt64.TryParse(dev.sProductCode, System.Globalization.NumberStyles.HexNumber, null, out val);
                builderValueType3.SetDefaultValue(Convert.ToString(val));

                // A missing product code overrides the parsed value with an explicit 0.
                if (dev.sProductCode == null)
                {
                    builderValueType3 = builder.CreateValueType(PREFIX_STD_DWORD);
                    builderValueType3.SetDefaultValue("0");
                }

                // The revision value type only gets a default when RevisionCheck is not Default,
                // and only in that case is it used, in the revision parameter below.
                IBuilderValueType builderValueType0ForProd = builder.CreateValueType(PREFIX_STD_BOOL);
                IBuilderValueType builderValueType0ForVendor = builder.CreateValueType(PREFIX_STD_BOOL);
                IBuilderValueType builderValueType0ForRevision = builder.CreateValueType(PREFIX_STD_BYTE);
                // Without a product check neither the vendor nor the product is checked.
                // bNoProductCheck turns off only the product check.
                if (dev.bCheckProductCode == false)
                {
                    builderValueType0ForProd.SetDefaultValue("FALSE");
                    builderValueType0ForVendor.SetDefaultValue("FALSE");
                }
                else
                {
                    if (dev.bNoProductCheck)
                    {
                        builderValueType0ForProd.SetDefaultValue("FALSE");
                    }
                    else
                    {
                        builderValueType0ForProd.SetDefaultValue("TRUE");
                    }
                    builderValueType0ForVendor.SetDefaultValue("TRUE");
                }
                // Revision check modes map to codes 0..7, and the parameter is only added when the
                // mode is not Default.
                if (dev.RevisionCheck != DeviceTypeTypeCheckRevisionNo.Default)
                {
                    switch (dev.RevisionCheck)
                    {
                        case DeviceTypeTypeCheckRevisionNo.EQ:
                            // Example: RevisionCheck EQ_OR_G gives the text "1", which becomes the
                            // BYTE default of the revision check parameter.
                            builderValueType0ForRevision.SetDefaultValue("0");
                            break;
                        case DeviceTypeTypeCheckRevisionNo.EQ_OR_G:
                            builderValueType0ForRevision.SetDefaultValue("1");
                            break;
                        case DeviceTypeTypeCheckRevisionNo.LW_EQ:
                            builderValueType0ForRevision.SetDefaultValue("2");
                            break;
                        case DeviceTypeTypeCheckRevisionNo.LW_EQ_HW_EQ_OR_G:
                            builderValueType0ForRevision.SetDefaultValue("3");
                            break;
                        case DeviceTypeTypeCheckRevisionNo.HW_EQ:
                            builderValueType0ForRevision.SetDefaultValue("4");
                            break;
                        case DeviceTypeTypeCheckRevisionNo.HW_EQ_LW_EQ_OR_G:
                            builderValueType0ForRevision.SetDefaultValue("5");
                            break;
                        case DeviceTypeTypeCheckRevisionNo.L24_EQ:
                            builderValueType0ForRevision.SetDefaultValue("6");
                            break;
                        case DeviceTypeTypeCheckRevisionNo.L24_EQ_H8_EQ_OR_G:
                            builderValueType0ForRevision.SetDefaultValue("7");
                            break;
                    }
                }

                // The product code parameter takes builderValueType3, which by now is either the
                // parsed value or the explicit "0" replacement.
                IBuilderParameter builderParameter31 = builderParameterSection0.AddParameter((int)ETCConstants.ETC_PRODUCTCODESLAVE, PREFIX_STD_DWORD, siRefParamProductCode, builderValueType3);
                builderParameter31.SetAttributeDownload(true);
                builderParameter31.SetDescription(siRefParamProductCode);


                IBuilderStringRef builderStringRef2R = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_PRODUCTCODECHECK, ETCConstants.ETC_NAME_PRODUCTCODECHECK);

                // Whether this check is active comes from the FALSE/TRUE default chosen above.
                IBuilderParameter builderParameter32 = builderParameterSection0.AddParameter((int)ETCConstants.ETC_CHECKPRODUCTID, PREFIX_STD_BOOL, builderStringRef2R, builderValueType0ForProd);
                builderParameter32.SetAttributeDownload(true);
                builderParameter32.SetDescription(builderStringRef2R);

                IBuilderStringRef builderStringRef2V = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_VENDORCODECHECK, ETCConstants.ETC_NAME_VENDORCODECHECK);

                IBuilderParameter builderParameter33 = builderParameterSection0.AddParameter((int)ETCConstants.ETC_CHECKVENDORID, PREFIX_STD_BOOL, builderStringRef2V, builderValueType0ForVendor);
                builderParameter33.SetAttributeDownload(true);

                if (dev.RevisionCheck != DeviceTypeTypeCheckRevisionNo.Default)
                {
                    IBuilderStringRef builderStringRef2Rev = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_REVISIONCODECHECK, ETCConstants.ETC_NAME_REVISIONCODECHECK);

                    // The revision check parameter is stored as a BYTE and downloaded, and it
                    // exists only for non-default revision modes.
                    builderParameter33 = builderParameterSection0.AddParameter((int)ETCConstants.ETC_CHECKREVISIONNBR, PREFIX_STD_BYTE, builderStringRef2Rev, builderValueType0ForRevision);
                    builderParameter33.SetAttributeDownload(true);
                }

                // builderParameter33 may be the revision parameter by now, so the vendor
                // description can land on it instead of the vendor check.
                builderParameter33.SetDescription(builderStringRef2V);

                if (dev.bInvisible == true)
                {
                    IBuilderValueType builderValueType0Invisible = builder.CreateValueType(PREFIX_STD_BOOL);
                    builderValueType0Invisible.SetDefaultValue("TRUE");

                    IBuilderStringRef builderStringRef20Visible = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_INVISIBLE, ETCConstants.ETC_NAME_INVISIBLE);

                    // The invisible flag is always "TRUE" when present. It is read-only both
                    // offline and online, but it is still downloaded.
                    IBuilderParameter builderParameter33Invisible = builderParameterSection0.AddParameter((int)ETCConstants.ETC_INVISIBLE, PREFIX_STD_BOOL, builderStringRef20Visible, builderValueType0Invisible);
                    builderParameter33Invisible.SetAttributeDownload(true);
                    builderParameter33Invisible.SetAttributeOfflineAccess((AccessRight)AccessRight.Read);
                    builderParameter33Invisible.SetAttributeOnlineAccess((AccessRight)AccessRight.Read);
                }

                IBuilderStringRef builderStringRef3 = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_REVNUMBEROFSLAVE, ETCConstants.ETC_NAME_REVNUMBEROFSLAVE);

                IBuilderValueType builderValueType4 = builder.CreateValueType(PREFIX_STD_DWORD);
                UInt32 val2;
                // Example: revision text "00010000" parses as hex to 65536, and that decimal value
                // becomes the default.
                UInt32.TryParse(dev.sProductRevisionNo, System.Globalization.NumberStyles.HexNumber, null, out val2);
                builderValueType4.SetDefaultValue(Convert.ToString(val2));

                IBuilderParameter builderParameter4 = builderParameterSection0.AddParameter((int)ETCConstants.ETC_REVNUMBEROFSLAVE, PREFIX_STD_DWORD, builderStringRef3, builderValueType4);
                builderParameter4.SetAttributeDownload(true);
                builderParameter4.SetDescription(builderStringRef3);

                IBuilderStringRef builderStringRefSerial = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_SERIALOFSLAVE, ETCConstants.ETC_NAME_SERIALOFSLAVE);
                IBuilderValueType builderValueType5 = builder.CreateValueType(PREFIX_STD_DWORD);
                Int32 valint = 0;
                // The serial number is parsed as a signed Int32, so hex values above 0x7FFFFFFF
                // fail and default to 0.
                Int32.TryParse(dev.sSerialNo, System.Globalization.NumberStyles.HexNumber, null, out valint);
                // Example: serial text "0000000A" gives 10. Text that fails to parse leaves the 0
                // set above.
                builderValueType5.SetDefaultValue(Convert.ToString(valint));

                IBuilderParameter builderParameter5 = builderParameterSection0.AddParameter((int)ETCConstants.ETC_SERIALOFSLAVE, PREFIX_STD_DWORD, builderStringRefSerial, builderValueType5);
                builderParameter5.SetAttributeDownload(true);
                builderParameter5.SetDescription(builderStringRefSerial);

                IBuilderStringRef siRefParamPhysAdrInAddr = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_PHYSADRPARAADR, ETCConstants.ETC_NAME_PHYSADRPARAADR);

                IBuilderValueType builderValueType6 = builder.CreateValueType(PREFIX_STD_DWORD);

                // Both address parameters start at "0" and are downloaded. They are not derived
                // from the ESI.
                builderValueType6.SetDefaultValue("0");

                IBuilderParameter builderParameter6 = builderParameterSection0.AddParameter((int)ETCConstants.ETC_PHYSADRPARAADR, PREFIX_STD_DWORD, siRefParamPhysAdrInAddr, builderValueType6);
                builderParameter6.SetAttributeDownload(true);
                builderParameter6.SetDescription(siRefParamPhysAdrInAddr);


                IBuilderStringRef siRefParamAutoIncAddrInAddr = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_AUTOINCPARAADR, ETCConstants.ETC_NAME_AUTOINCPARAADR);

                IBuilderValueType builderValueType7 = builder.CreateValueType(PREFIX_STD_DWORD);

                builderValueType7.SetDefaultValue("0");

                IBuilderParameter builderParameter7 = builderParameterSection0.AddParameter((int)ETCConstants.ETC_AUTOINCPARAADR, PREFIX_STD_DWORD, siRefParamAutoIncAddrInAddr, builderValueType7);
                builderParameter7.SetAttributeDownload(true);
                builderParameter7.SetDescription(siRefParamAutoIncAddrInAddr);

                // The LRD/LWR and PDI parameters are added only when the flag is set, and their
                // default is then always "TRUE".
                if (dev.bUseLrdLwr)
                {
                    IBuilderStringRef siRefParamLrdLwr = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_USELRDLWR, ETCConstants.ETC_NAME_USELRDLWR);
                    IBuilderValueType builderValueType8 = builder.CreateValueType(PREFIX_STD_BOOL);
                    builderValueType8.SetDefaultValue("TRUE");
                    IBuilderParameter builderParameter8 = builderParameterSection0.AddParameter((int)ETCConstants.ETC_USELRDLWR, PREFIX_STD_BOOL, siRefParamLrdLwr, builderValueType8);
                    builderParameter8.SetAttributeDownload(true);
                    builderParameter8.SetDescription(siRefParamLrdLwr);
                }
                if (dev.bAssignToPDI)
                {
                    IBuilderStringRef siNotSupportedSub = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_ASSIGNTOPDI, ETCConstants.ETC_NAME_ASSIGNTOPDI);
                    IBuilderValueType builderValueType8 = builder.CreateValueType(PREFIX_STD_BOOL);
                    builderValueType8.SetDefaultValue("TRUE");
                    IBuilderParameter builderParameter8 = builderParameterSection0.AddParameter((int)ETCConstants.ETC_ASSIGNTOPDI, PREFIX_STD_BOOL, siNotSupportedSub, builderValueType8);
                    builderParameter8.SetAttributeDownload(true);
                    builderParameter8.SetDescription(siNotSupportedSub);
                }
                // ModulePdoGroup is written only when the ESI specifies it. Unlike most general
                // parameters, it is read-write offline.
                if (dev.descriptionDevice.Type.ModulePdoGroupSpecified)
                {
                    IBuilderStringRef siModulePDOGroup = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_MODULEPDOGROUP, ETCConstants.ETC_NAME_MODULEPDOGROUP);
                    IBuilderValueType builderModulePDOGroup = builder.CreateValueType(PREFIX_STD_DINT);
                    builderModulePDOGroup.SetDefaultValue(Convert.ToString(dev.descriptionDevice.Type.ModulePdoGroup));
                    IBuilderParameter paramModulePDOGroup = builderParameterSection0.AddParameter((int)ETCConstants.ETC_MODULE_MODULEPDOGROUP, PREFIX_STD_DINT, siModulePDOGroup, builderModulePDOGroup);
                    paramModulePDOGroup.SetAttributeOfflineAccess((AccessRight)AccessRight.ReadWrite);
                    paramModulePDOGroup.SetAttributeDownload(true);
                }

                if (dev.sdevicePhys.Length > 1)
                {
                    // Example: physics "YHY" gives port B a default of 150 and port C 1000. A
                    // physics string of length 1 adds none of the three DL parameters.
                    IBuilderStringRef siDLPortBDistance = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_DLTIMEPORTB, ETCConstants.ETC_DESCR_DLTIMEPORTB);

                    IBuilderValueType settingTypeDLPortBDistance = builder.CreateValueType(PREFIX_STD_UINT);
                    // The second, third and fourth physics characters set the DL delay default for
                    // ports B, C and D: H gives 150, Y gives 1000, and anything else gives 0.
                    switch (dev.sdevicePhys.ToUpperInvariant()[1])
                    {
                        case 'H':
                            settingTypeDLPortBDistance.SetDefaultValue("150");
                            break;
                        case 'Y':
                            settingTypeDLPortBDistance.SetDefaultValue("1000");
                            break;
                        case 'X':
                        default:
                            settingTypeDLPortBDistance.SetDefaultValue("0");
                            break;
                    }
                    IBuilderParameter paramDLPortBDistance = builderParameterSection0.AddParameter((int)ETCConstants.ETC_SLAVE_DLTIMEPORTB, PREFIX_STD_UINT, siDLPortBDistance, settingTypeDLPortBDistance);
                    paramDLPortBDistance.SetAttributeDownload(true);
                    paramDLPortBDistance.SetDescription(siDLPortBDistance);
                }

                // Each DL parameter only exists when the physics string is long enough to have
                // that port, so "YY" gets port B only.
                if (dev.sdevicePhys.Length > 2)
                {
                    IBuilderStringRef siDLPortCDistance = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_DLTIMEPORTC, ETCConstants.ETC_DESCR_DLTIMEPORTC);

                    IBuilderValueType settingTypeDLPortCDistance = builder.CreateValueType(PREFIX_STD_UINT);
                    switch (dev.sdevicePhys.ToUpperInvariant()[2])
                    {
                        case 'H':
                            settingTypeDLPortCDistance.SetDefaultValue("150");
                            break;
                        case 'Y':
                            settingTypeDLPortCDistance.SetDefaultValue("1000");
                            break;
                        case 'X':
                        default:
                            settingTypeDLPortCDistance.SetDefaultValue("0");
                            break;
                    }
                    IBuilderParameter paramDLPortCDistance = builderParameterSection0.AddParameter((int)ETCConstants.ETC_SLAVE_DLTIMEPORTC, PREFIX_STD_UINT, siDLPortCDistance, settingTypeDLPortCDistance);
                    paramDLPortCDistance.SetAttributeDownload(true);
                    paramDLPortCDistance.SetDescription(siDLPortCDistance);
                }
                if (dev.sdevicePhys.Length > 3)
                {
                    IBuilderStringRef siDLPortDDistance = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_DLTIMEPORTD, ETCConstants.ETC_DESCR_DLTIMEPORTD);

                    IBuilderValueType settingTypeDLPortDDistance = builder.CreateValueType(PREFIX_STD_UINT);
                    switch (dev.sdevicePhys.ToUpperInvariant()[3])
                    {
                        case 'H':
                            settingTypeDLPortDDistance.SetDefaultValue("150");
                            break;
                        case 'Y':
                            settingTypeDLPortDDistance.SetDefaultValue("1000");
                            break;
                        case 'X':
                        default:
                            settingTypeDLPortDDistance.SetDefaultValue("0");
                            break;
                    }
                    IBuilderParameter paramDLPortDDistance = builderParameterSection0.AddParameter((int)ETCConstants.ETC_SLAVE_DLTIMEPORTD, PREFIX_STD_UINT, siDLPortDDistance, settingTypeDLPortDDistance);
                    paramDLPortDDistance.SetAttributeDownload(true);
                    paramDLPortDDistance.SetDescription(siDLPortDDistance);
                }


                string sVendorURL = string.Empty;

                // The vendor URL, comment and description URL parameters are all read-only and not
                // downloaded. Each one appears only when its ESI field exists.
                if (dev?.ethercatInfo?.Vendor != null)
                {
                    EtherCATInfoVendor vendr = dev.ethercatInfo.Vendor;
                    if (vendr?.URL != null)
                    {
                        // Only the first vendor URL becomes the value and the help URL. A later
                        // device URL overrides it in sVendorURL.
                        sVendorURL = vendr.URL[0].Value;
                        if (!string.IsNullOrEmpty(sVendorURL))
                        {
                            IBuilderStringRef builderVendorURL = builder.AddStringRef(ETCConstants.LANG_E, "VendorURL", "Vendor URL");
                            // The description string ref is built from the whole URL list, while
                            // the value holds only the first URL.
                            IBuilderStringRef builderVendorURLDescription = CreateNameType(builder, "vendorURLDescription", string.Empty, vendr.URL);

                            IBuilderValueType builderValueTypeVendorURL = builder.CreateValueType(PREFIX_STD_STRING);
                            // STRING defaults are written as quoted literals. Example: URL text x
                            // becomes 'x'. The same quoting is used for the comment and
                            // description URL.
                            builderValueTypeVendorURL.SetDefaultValue("'" + vendr.URL[0].Value + "'");

                            IBuilderParameter builderParameterVendorURL = builderParameterSection0.AddParameter((int)ETCConstants.ETC_VENDORURL, PREFIX_STD_STRING, builderVendorURL, builderValueTypeVendorURL);
                            builderParameterVendorURL.SetAttributeOfflineAccess((AccessRight)AccessRight.Read);
                            builderParameterVendorURL.SetAttributeDownload(false);
                            builderParameterVendorURL.SetDescription(builderVendorURLDescription);
                        }
                    }

                    if (vendr?.Comment != null)
                    {
                        IBuilderStringRef builderVendorURLComment = builder.AddStringRef(ETCConstants.LANG_E, "VendorComment", "Vendor comment");
                        IBuilderStringRef builderVendorURLCommentDescription = CreateNameType(builder, "vendorCommentDescription", string.Empty, vendr.Comment);
                        // Unlike the URL block, the comment parameter is added only when
                        // CreateNameType returns a string ref.
                        if (builderVendorURLCommentDescription != null)
                        {
                            IBuilderValueType builderValueTypeVendorURLComment = builder.CreateValueType(PREFIX_STD_STRING);
                            builderValueTypeVendorURLComment.SetDefaultValue("'" + vendr.Comment[0].Value + "'");

                            IBuilderParameter builderParameterVendorURLComment = builderParameterSection0.AddParameter((int)ETCConstants.ETC_VENDORCOMMENT, PREFIX_STD_STRING, builderVendorURLComment, builderValueTypeVendorURLComment);
                            builderParameterVendorURLComment.SetAttributeOfflineAccess((AccessRight)AccessRight.Read);
                            builderParameterVendorURLComment.SetAttributeDownload(false);
                            builderParameterVendorURLComment.SetDescription(builderVendorURLCommentDescription);
                        }
                    }

                    if (vendr?.DescriptionURL != null)
                    {
                        IBuilderStringRef builderVendorDescriptionURL = builder.AddStringRef(ETCConstants.LANG_E, "VendorDescriptionURL", "Vendor description URL");

                        IBuilderValueType builderValueTypeVendorDescriptionURL = builder.CreateValueType(PREFIX_STD_STRING);
                        // DescriptionURL is used as a whole value, not indexed like URL and
                        // Comment.
                        builderValueTypeVendorDescriptionURL.SetDefaultValue("'" + vendr.DescriptionURL + "'");

                        IBuilderParameter builderParameterVendorDescriptionURL = builderParameterSection0.AddParameter((int)ETCConstants.ETC_VENDORDESCRIPTIONURL, PREFIX_STD_STRING, builderVendorDescriptionURL, builderValueTypeVendorDescriptionURL);
                        builderParameterVendorDescriptionURL.SetAttributeOfflineAccess((AccessRight)AccessRight.Read);
                        builderParameterVendorDescriptionURL.SetAttributeDownload(false);
                    }

                }

                if (dev.descriptionDevice != null)
                {
                    EtherCATInfoDescriptionsDevice devDesc = dev.descriptionDevice;

                    if (devDesc.URL != null)
                    {
                        // The device URL replaces sVendorURL, so the help URL set below prefers
                        // the device URL whenever the ESI has one.
                        sVendorURL = devDesc.URL[0].Value;

                        IBuilderStringRef builderDeviceURL = builder.AddStringRef(ETCConstants.LANG_E, "DeviceURL", "Device URL");
                        IBuilderStringRef builderDeviceURLDescription = CreateNameType(builder, "deviceURLDescription", string.Empty, devDesc.URL);

                        IBuilderValueType builderValueTypeDeviceURL = builder.CreateValueType(PREFIX_STD_STRING);
                        builderValueTypeDeviceURL.SetDefaultValue("'" + devDesc.URL[0].Value + "'");

                        IBuilderParameter builderParameterDeviceURL = builderParameterSection0.AddParameter((int)ETCConstants.ETC_DEVICEURL, PREFIX_STD_STRING, builderDeviceURL, builderValueTypeDeviceURL);
                        builderParameterDeviceURL.SetAttributeOfflineAccess((AccessRight)AccessRight.Read);
                        builderParameterDeviceURL.SetAttributeDownload(false);
                        builderParameterDeviceURL.SetDescription(builderDeviceURLDescription);
                    }

                    if (devDesc.Comment != null)
                    {
                        IBuilderStringRef builderDeviceURLComment = builder.AddStringRef(ETCConstants.LANG_E, "DeviceCommment", "Device comment");
                        // The comment parameter takes its value from the first comment entry and
                        // its description from all entries through CreateNameType.
                        IBuilderStringRef builderDeviceURLCommentDescription = CreateNameType(builder, "deviceCommentescription", string.Empty, devDesc.Comment);

                        IBuilderValueType builderValueTypeDeviceURLComment = builder.CreateValueType(PREFIX_STD_STRING);
                        builderValueTypeDeviceURLComment.SetDefaultValue("'" + devDesc.Comment[0].Value + "'");

                        IBuilderParameter builderParameterDeviceURLComment = builderParameterSection0.AddParameter((int)ETCConstants.ETC_DEVICECOMMENT, PREFIX_STD_STRING, builderDeviceURLComment, builderValueTypeDeviceURLComment);
                        builderParameterDeviceURLComment.SetAttributeOfflineAccess((AccessRight)AccessRight.Read);
                        builderParameterDeviceURLComment.SetAttributeDownload(false);
                        builderParameterDeviceURLComment.SetDescription(builderDeviceURLCommentDescription);
                    }
                }

                // The cast assumes the device builder supports IBuilderDevice4. Otherwise this
                // throws a NullReferenceException.
                if (!string.IsNullOrEmpty(sVendorURL))
                {
                    (builderDevice as IBuilderDevice4).SetOnlineHelpUrl(sVendorURL);
                }




                #region MailboxCapabilities

                // The Profiles array component is added only when profiles exist. The value below
                // uses the same condition, so the struct and its value always agree.
                IBuilderStructType stStructMBX = builder.AddStructType("MailboxCapabilities");
                IBuilderStringRef siCoEREfRef = builder.AddStringRef(ETCConstants.LANG_E, "HasCoE", "HasCoE");
                stStructMBX.AddComponent("HasCoE", PREFIX_STD_BOOL, null, siCoEREfRef);
                IBuilderStringRef siSoEREfRef = builder.AddStringRef(ETCConstants.LANG_E, "HasSoE", "HasSoE");
                stStructMBX.AddComponent("HasSoE", PREFIX_STD_BOOL, null, siSoEREfRef);
                IBuilderStringRef siAoEREfRef = builder.AddStringRef(ETCConstants.LANG_E, "HasAoE", "HasAoE");
                stStructMBX.AddComponent("HasAoE", PREFIX_STD_BOOL, null, siAoEREfRef);
                IBuilderStringRef siEoEREfRef = builder.AddStringRef(ETCConstants.LANG_E, "HasEoE", "HasEoE");
                stStructMBX.AddComponent("HasEoE", PREFIX_STD_BOOL, null, siEoEREfRef);
                IBuilderStringRef siFoEREfRef = builder.AddStringRef(ETCConstants.LANG_E, "HasFoE", "HasFoE");
                stStructMBX.AddComponent("HasFoE", PREFIX_STD_BOOL, null, siFoEREfRef);
                IBuilderStringRef siVoEREfRef = builder.AddStringRef(ETCConstants.LANG_E, "HasVoE", "HasVoE");
                stStructMBX.AddComponent("HasVoE", PREFIX_STD_BOOL, null, siVoEREfRef);
                IBuilderStringRef siNbrOfChan = builder.AddStringRef(ETCConstants.LANG_E, "NbrChannels", "NbrChannels");
                stStructMBX.AddComponent("NbrChannels", PREFIX_STD_USINT, null, siNbrOfChan);

                if (dev.liProfileNumber.Count > 0)
                {
                    IBuilderStringRef siRefProfiles = builder.AddStringRef(ETCConstants.LANG_E, "Profiles", "Profiles");
                    // The array length equals the profile count. Example: two profiles give a WORD
                    // array of two elements.
                    stStructMBX.AddComponent("Profiles", StdTypes.BuildArrayType("WORD", dev.liProfileNumber.Count), null, siRefProfiles);
                }

                IBuilderStringRef siMbxRefParamMbxCapab = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_MAILBOXCAPABILITIES, ETCConstants.ETC_NAME_MAILBOXCAPABILITIES);

                // builderValueType9 is reused below as the value type of the optional download and
                // slot-count parameters. The capabilities parameter uses the struct value instead.
                IBuilderValueType builderValueType9 = builder.CreateValueType(PREFIX_STD_DINT);
                IBuilderValueType builderValueType9Struct = builder.CreateValueType("MailboxCapabilities");

                // Convert.ToString on a bool yields "True" or "False", so these element values are
                // not upper-cased like the DC flags further down.
                builderValueType9Struct.AddElementValue("HasCoE", Convert.ToString(dev.bHasCoE));
                builderValueType9Struct.AddElementValue("HasSoE", Convert.ToString(dev.bHasSoE));
                builderValueType9Struct.AddElementValue("HasAoE", Convert.ToString(dev.bHasAoE));
                builderValueType9Struct.AddElementValue("HasFoE", Convert.ToString(dev.bHasFoE));
                builderValueType9Struct.AddElementValue("HasEoE", Convert.ToString(dev.bHasEoE));
                builderValueType9Struct.AddElementValue("HasVoE", Convert.ToString(dev.bHasVoE));
                builderValueType9Struct.AddElementValue("NbrChannels", Convert.ToString(dev.iNbrChannels));

                if (dev.liProfileNumber.Count > 0)
                {
                    StringBuilder profiles = new StringBuilder();
                    string profileArray;
                    for (int i = 0; i < dev.liProfileNumber.Count; i++)
                    {
                        if (profiles.Length > 0)
                        {
                            profiles.Append(",");
                        }
                        // Example: profiles 5001 and 5002 give "[5001,5002]". The comma is added
                        // before every element except the first.
                        profiles.Append(Convert.ToString(dev.liProfileNumber[i]));
                    }
                    profileArray = "[" + profiles.ToString() + "]";
                    builderValueType9Struct.AddElementValue("Profiles", profileArray);
                }

                // The capabilities parameter is read-only offline and not downloaded.
                IBuilderParameter builderParameter9 = builderParameterSection0.AddParameter((int)ETCConstants.ETC_MAILBOXCAPABILITIES, "MailboxCapabilities", siMbxRefParamMbxCapab, builderValueType9Struct);
                builderParameter9.SetAttributeOfflineAccess((AccessRight)AccessRight.Read);
                builderParameter9.SetAttributeDownload(false);

                #endregion MailboxCapabilities

                if (dev.bDownloadModuleIdentList)
                {
                    IBuilderStringRef siDownloadSlotConfig = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_DOWNLOADMODULEIDENTLIST, ETCConstants.ETC_NAME_DOWNLOADMODULEIDENTLIST);

                    builderValueType9 = builder.CreateValueType(PREFIX_STD_BOOL);
                    // These two parameters are only added when their flag is true, so their
                    // default is always the text "True".
                    builderValueType9.SetDefaultValue(Convert.ToString(dev.bDownloadModuleIdentList));

                    builderParameter9 = builderParameterSection0.AddParameter((int)ETCConstants.ETC_DOWNLOADSLOTCONFIG, PREFIX_STD_BOOL, siDownloadSlotConfig, builderValueType9);
                    builderParameter9.SetAttributeOfflineAccess((AccessRight)AccessRight.Read);
                    builderParameter9.SetAttributeDownload(false);
                }
                if (dev.bDownloadModuleListTransitionInIp)
                {
                    IBuilderStringRef siDownloadSlotConfig = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_DOWNLOADMODULEIDENTLISTTRANSITIONINIP, ETCConstants.ETC_NAME_DOWNLOADMODULEIDENTLISTTRANSITIONINIP);

                    builderValueType9 = builder.CreateValueType(PREFIX_STD_BOOL);
                    builderValueType9.SetDefaultValue(Convert.ToString(dev.bDownloadModuleListTransitionInIp));

                    builderParameter9 = builderParameterSection0.AddParameter((int)ETCConstants.ETC_DOWNLOADSLOTCONFIGTRANSITIONINIP, PREFIX_STD_BOOL, siDownloadSlotConfig, builderValueType9);
                    builderParameter9.SetAttributeOfflineAccess((AccessRight)AccessRight.Read);
                    builderParameter9.SetAttributeDownload(false);
                }
                if (dev.uiMaxSlotCount > 0)
                {
                    IBuilderStringRef siMaxSlots = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_MAXSLOTCOUNT, ETCConstants.ETC_NAME_MAXSLOTCOUNT);

                    builderValueType9 = builder.CreateValueType(PREFIX_STD_WORD);
                    // uiMaxSlotCount goes in as a WORD and is only written when above zero.
                    builderValueType9.SetDefaultValue(Convert.ToString(dev.uiMaxSlotCount));

                    builderParameter9 = builderParameterSection0.AddParameter((int)ETCConstants.ETC_MAXSLOTCOUNT, PREFIX_STD_WORD, siMaxSlots, builderValueType9);
                    builderParameter9.SetAttributeOfflineAccess((AccessRight)AccessRight.Read);
                    builderParameter9.SetAttributeDownload(false);
                }

                // Diag string from slave
                IBuilderStringRef builderStringRefParamDiagString = builder.AddStringRef(ETCConstants.LANG_E, "DiagString", "Diag String");

                settingTypeSyncPA = builder.CreateValueType(PREFIX_STD_STRING255);
                settingTypeSyncPA.SetDefaultValue("");

                // The diagnostic string has no offline access and is downloaded. Marking it
                // DiagOpen ties it to the acknowledge flag that follows.
                IBuilderParameter2 paramDiagString = (IBuilderParameter2)builderParameterSection0.AddParameter((int)ETCConstants.ETC_SLAVEDIAGSTRING, PREFIX_STD_STRING255, builderStringRefParamDiagString, settingTypeSyncPA);
                paramDiagString.SetAttributeOfflineAccess((AccessRight)AccessRight.NoAccess);
                paramDiagString.SetAttributeDownload(true);
                (paramDiagString as IBuilderParameter2).SetAttributeDiag((DiagType)(DiagType.DiagOpen));

                // Diag ACK slave
                IBuilderStringRef builderStringRefParamDiagAck = builder.AddStringRef(ETCConstants.LANG_E, "DiagAck", "Diag Acknowledge");

                settingTypeSyncPA = builder.CreateValueType(PREFIX_STD_BOOL);
                settingTypeSyncPA.SetDefaultValue("FALSE");

                // The acknowledge flag starts FALSE and is marked DiagAcknowledge, pairing it with
                // the diagnostic string above.
                IBuilderParameter2 paramDiagAck = (IBuilderParameter2)builderParameterSection0.AddParameter((int)ETCConstants.ETC_SLAVEDIAGSTRINGACK, PREFIX_STD_BOOL, builderStringRefParamDiagAck, settingTypeSyncPA);
                paramDiagAck.SetAttributeOfflineAccess((AccessRight)AccessRight.NoAccess);
                paramDiagAck.SetAttributeDownload(true);
                (paramDiagAck as IBuilderParameter2).SetAttributeDiag((DiagType)(DiagType.DiagAcknowledge));

                IBuilderStringRef siRefParamPreOpTO;
                siRefParamPreOpTO = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_PREOPTIMEOUT, ETCConstants.ETC_NAME_PREOPTIMEOUT);
                settingTypeSyncPA = builder.CreateValueType(PREFIX_STD_DWORD);
                // Each timeout default is the device value in decimal and goes to the parameter id
                // named in its AddParameter call.
                settingTypeSyncPA.SetDefaultValue(dev.uiPreOpTimeout.ToString());
                IBuilderParameter paramPreOpTimeout = builderParameterSection0.AddParameter((int)ETCConstants.ETC_INITPREOPTIMEOUT, PREFIX_STD_DWORD, siRefParamPreOpTO, settingTypeSyncPA);
                paramPreOpTimeout.SetAttributeDownload(true);
                paramPreOpTimeout.SetDescription(siRefParamPreOpTO);

                IBuilderStringRef siRefParamSafeOpTO;
                siRefParamSafeOpTO = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_SAFEOPTIMEOUT, ETCConstants.ETC_NAME_SAFEOPTIMEOUT);
                settingTypeSyncPA = builder.CreateValueType(PREFIX_STD_DWORD);
                settingTypeSyncPA.SetDefaultValue(dev.uiSafeOpTimeout.ToString());
                IBuilderParameter paramSafeOpTimeout = builderParameterSection0.AddParameter((int)ETCConstants.ETC_PREOPOPTIMEOUT, PREFIX_STD_DWORD, siRefParamSafeOpTO, settingTypeSyncPA);
                paramSafeOpTimeout.SetAttributeDownload(true);
                paramSafeOpTimeout.SetDescription(siRefParamSafeOpTO);

                IBuilderStringRef siRefParamMbxTO;
                siRefParamMbxTO = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_MAILBOXTIMEOUT, ETCConstants.ETC_NAME_MAILBOXTIMEOUT);
                settingTypeSyncPA = builder.CreateValueType(PREFIX_STD_DWORD);
                settingTypeSyncPA.SetDefaultValue(dev.uiMailboxTimeout.ToString());
                IBuilderParameter paramMbxTimeout = builderParameterSection0.AddParameter((int)ETCConstants.ETC_SDOTIMEOUT, PREFIX_STD_DWORD, siRefParamMbxTO, settingTypeSyncPA);
                paramMbxTimeout.SetAttributeDownload(true);
                paramMbxTimeout.SetDescription(siRefParamMbxTO);

                IBuilderStringRef siRefParamInitTO;
                siRefParamInitTO = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_BACKTOINITTIMEOUT, ETCConstants.ETC_NAME_BACKTOINITTIMEOUT);

                settingTypeSyncPA = builder.CreateValueType(PREFIX_STD_DWORD);
                settingTypeSyncPA.SetDefaultValue(dev.uiBackToInitTimeout.ToString());

                IBuilderParameter paramInitTimeout = builderParameterSection0.AddParameter((int)ETCConstants.ETC_BACKTOINITTIMEOUT, PREFIX_STD_DWORD, siRefParamInitTO, settingTypeSyncPA);
                paramInitTimeout.SetAttributeDownload(true);
                paramInitTimeout.SetDescription(siRefParamInitTO);

                IBuilderStringRef siRefParamSafeTO;
                siRefParamSafeTO = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_BACKTOSAFEOPTIMEOUT, ETCConstants.ETC_NAME_BACKTOSAFEOPTIMEOUT);

                settingTypeSyncPA = builder.CreateValueType(PREFIX_STD_DWORD);
                settingTypeSyncPA.SetDefaultValue(dev.uiBackToSafeopTimeout.ToString());

                IBuilderParameter paramSafeOpBackTimeout = builderParameterSection0.AddParameter((int)ETCConstants.ETC_BACKTOSAFEOPTIMEOUT, PREFIX_STD_DWORD, siRefParamSafeTO, settingTypeSyncPA);
                paramSafeOpBackTimeout.SetAttributeDownload(true);
                paramSafeOpBackTimeout.SetDescription(siRefParamSafeTO);


                if (dev.uiEepromBootstrap != null)
                {
                    // The array bound is length minus one. An empty bootstrap would give
                    // ARRAY[0..-1].
                    string parArray = string.Format("std:ARRAY[0..{0}] OF BYTE", dev.uiEepromBootstrap.Length - 1);
                    IBuilderStringRef siBootstrap = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_BOOTSTRAP, ETCConstants.ETC_NAME_BOOTSTRAP);
                    IBuilderValueType builderValueType10 = builder.CreateValueType(parArray);

                    StringBuilder boots = new StringBuilder();
                    string bootstrap;
                    for (int j = 0; j < dev.uiEepromBootstrap.Length; j++)
                    {
                        if (boots.Length > 0)
                        {
                            boots.Append(",");
                        }
                        // ToString("X") writes uppercase hex without padding. Example: bytes 0x00,
                        // 0x0A, 0x10 give "[16#0,16#A,16#10]" with type ARRAY[0..2] OF BYTE.
                        boots.Append("16#" + dev.uiEepromBootstrap[j].ToString("X"));
                    }
                    bootstrap = "[" + boots.ToString() + "]";
                    builderValueType10.SetDefaultValue(bootstrap);

                    // The parameter type is the same array type string used to create the value
                    // type, so the two must stay identical.
                    IBuilderParameter builderParameter10 = builderParameterSection0.AddParameter((int)ETCConstants.ETC_EEPROMBOOTSTRAP, parArray, siBootstrap, builderValueType10);
                    builderParameter10.SetAttributeDownload(true);
                    builderParameter10.SetDescription(siBootstrap);
                }

                #region MLBX
                // Only the first mailbox entry is read, here and in the later mailbox-based
                // sections.
                if (dev.mlbx.Count > 0) //there should only be maximum one mailbox section
                {
                    MLBX mlbx = (MLBX)dev.mlbx[0];
                    IBuilderStringRef siGeneralRef = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_PDOASSIGN, ETCConstants.ETC_DESCR_PDOASSIGN);
                    IBuilderValueType settingTypeGeneral = builder.CreateValueType(PREFIX_STD_BOOL);
                    // A null flag text is treated as FALSE without calling GetBoolValue. The same
                    // pattern is used for PDO config and complete access.
                    if (mlbx.sPdoAssign != null && GetBoolValue(mlbx.sPdoAssign) == true)
                    {
                        settingTypeGeneral.SetDefaultValue("TRUE");
                    }
                    else
                    {
                        settingTypeGeneral.SetDefaultValue("FALSE");
                    }
                    IBuilderParameter paramGeneral = builderParameterSection0.AddParameter((int)ETCConstants.ETC_PDOASSIGN, PREFIX_STD_BOOL, siGeneralRef, settingTypeGeneral);
                    paramGeneral.SetAttributeDownload(true);
                    paramGeneral.SetDescription(siGeneralRef);

                    siGeneralRef = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_PDOCONFIG, ETCConstants.ETC_DESCR_PDOCONFIG);
                    settingTypeGeneral = builder.CreateValueType(PREFIX_STD_BOOL);
                    if (mlbx.sPdoConfig != null && GetBoolValue(mlbx.sPdoConfig) == true)
                    {
                        settingTypeGeneral.SetDefaultValue("TRUE");
                    }
                    else
                    {
                        settingTypeGeneral.SetDefaultValue("FALSE");
                    }
                    paramGeneral = builderParameterSection0.AddParameter((int)ETCConstants.ETC_PDOCONFIG, PREFIX_STD_BOOL, siGeneralRef, settingTypeGeneral);
                    paramGeneral.SetAttributeDownload(true);
                    paramGeneral.SetDescription(siGeneralRef);

                    siGeneralRef = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_COMPLETEACCESS, ETCConstants.ETC_DESCR_COMPLETEACCESS);
                    settingTypeGeneral = builder.CreateValueType(PREFIX_STD_BOOL);
                    if (mlbx.sCompleteAccess != null && GetBoolValue(mlbx.sCompleteAccess) == true)
                    {
                        settingTypeGeneral.SetDefaultValue("TRUE");
                    }
                    else
                    {
                        settingTypeGeneral.SetDefaultValue("FALSE");
                    }
                    paramGeneral = builderParameterSection0.AddParameter((int)ETCConstants.ETC_COMPLETEACCESS, PREFIX_STD_BOOL, siGeneralRef, settingTypeGeneral);
                    paramGeneral.SetAttributeDownload(true);
                    paramGeneral.SetDescription(siGeneralRef);
                }
                #endregion MLBX


                #region Watchdog
                if (dev.watchdog.Count > 0) //there should only be maximum one watchdog section
                {
                    WATCHDOG watchdog = (WATCHDOG)dev.watchdog[0];
                    // An empty or null register value is skipped, and a present value is passed as
                    // the WORD default text as it stands, without parsing.
                    if (watchdog.stReg0400 != null && watchdog.stReg0400 != string.Empty)
                    {
                        IBuilderStringRef siWatchdogRef = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_WATCHDOG_REG0400, ETCConstants.ETC_NAME_WATCHDOG_REG0400);
                        IBuilderValueType settingTypeGeneral = builder.CreateValueType(PREFIX_STD_WORD);
                        settingTypeGeneral.SetDefaultValue(watchdog.stReg0400);
                        IBuilderParameter paramGeneral = builderParameterSection0.AddParameter((int)ETCConstants.ETC_WATCHDOG_REG0400, PREFIX_STD_WORD, siWatchdogRef, settingTypeGeneral);
                        paramGeneral.SetAttributeDownload(true);
                        paramGeneral.SetDescription(siWatchdogRef);
                    }
                    if (watchdog.stReg0410 != null && watchdog.stReg0410 != string.Empty)
                    {
                        IBuilderStringRef siWatchdogRef = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_WATCHDOG_REG0410, ETCConstants.ETC_NAME_WATCHDOG_REG0410);
                        IBuilderValueType settingTypeGeneral = builder.CreateValueType(PREFIX_STD_WORD);
                        settingTypeGeneral.SetDefaultValue(watchdog.stReg0410);
                        IBuilderParameter paramGeneral = builderParameterSection0.AddParameter((int)ETCConstants.ETC_WATCHDOG_REG0410, PREFIX_STD_WORD, siWatchdogRef, settingTypeGeneral);
                        paramGeneral.SetAttributeDownload(true);
                        paramGeneral.SetDescription(siWatchdogRef);
                    }
                    if (watchdog.stReg0420 != null && watchdog.stReg0420 != string.Empty)
                    {
                        IBuilderStringRef siWatchdogRef = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_WATCHDOG_REG0420, ETCConstants.ETC_NAME_WATCHDOG_REG0420);
                        IBuilderValueType settingTypeGeneral = builder.CreateValueType(PREFIX_STD_WORD);
                        settingTypeGeneral.SetDefaultValue(watchdog.stReg0420);
                        IBuilderParameter paramGeneral = builderParameterSection0.AddParameter((int)ETCConstants.ETC_WATCHDOG_REG0420, PREFIX_STD_WORD, siWatchdogRef, settingTypeGeneral);
                        paramGeneral.SetAttributeDownload(true);
                        paramGeneral.SetDescription(siWatchdogRef);
                    }
                }
                #endregion Watchdog


                #region DCSubSection
                // The DC section is always created, even for devices without distributed clock
                // data. In that case it holds only the cycle and enable parameters with their
                // defaults.
                IBuilderStringRef siRefParamSectionDC = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETERSECTION_DC, ETCConstants.ETC_PARAMETERSECTION_DC);
                IBuilderParameterSection builderDCParameterSection = builderConnector.AddParameterSection(siRefParamSectionDC);

                bool active = false;
                bool dcEnabled = false;
                bool sync0Enabled = false;
                bool sync1Enabled = false;
                string sync0Timing = string.Empty;
                string sync1Timing = string.Empty;
                string shift0Timing = string.Empty;
                string shift1Timing = string.Empty;
                // These counters hold times in the same unit as the division by 1000 below. The
                // Nano fields keep the raw value only for times that are not whole multiples.
                UInt32 sync0 = 0;
                UInt32 sync0Nano = 0;
                UInt32 sync1 = 0;
                UInt32 sync1Nano = 0;
                UInt32 shift0 = 0;
                UInt32 shift1 = 0;
                byte CyclicUnitCntrl = 0;
                bool shiftInputBased = false;
                // Any failure while reading the DC settings is traced and leaves the defaults in
                // place: DC inactive, all times 0, all enables false. The cycle and enable
                // parameters below are still always added.
                if (dev.descriptionDevice != null && dev.ethercatInfo != null)
                {
                    try
                    {
                        // The helper rereads the device from dev.ethercatInfo to obtain
                        // DistributedClockSettings. The try around it covers the whole DC read.
                        XMLFileHelper helper = new XMLFileHelper(dev.ethercatInfo);
                        helper.ReadDescriptionDevice(dev.descriptionDevice);
                        List<DistributedClockItem> dcSettings = helper.DistributedClockSettings;
                        if (dcSettings.Count > 0)
                        {
                            active = true;
                            // Only the first distributed-clock entry is used. Further entries are
                            // ignored.
                            DistributedClockItem item = dcSettings[0];
                            dcEnabled = item.bDCEnabled;
                            sync0Enabled = item.bSync0Enabled;
                            sync1Enabled = item.bSync1Enabled;
                            // This call runs before the PDO and channel loops further down, so any
                            // change it makes to dev is already visible there.
                            ChangeOversamplingDataDev(dev, item);
                            if (item.bSync0FactorSpecified)
                            {
                                if (item.iSync0Factor == 0)
                                {
                                    int factor = item.iCycleTimeSync0Factor;
                                    if (factor >= 0)
                                    {
                                        // Example: iSync0Factor 0 and cycle factor 1 give "x 1".
                                        // The next branch applies only when the cycle factor is 0
                                        // and the time is not.
                                        sync0Timing = "x " + factor.ToString();
                                    }
                                    else
                                    {
                                        // A negative factor means a divisor of the cycle time.
                                        // Example: -4 becomes "/ 4", and 2 becomes "x 2".
                                        sync0Timing = "/ " + (factor * -1).ToString();
                                    }
                                }
                                else if (item.iCycleTimeSync0Factor == 0) //use nanosec
                                {
                                    sync0Timing = string.Empty;
                                    // An explicit cycle time in nanoseconds is stored in
                                    // microseconds. The raw nanosecond value is kept only when it
                                    // is not a whole microsecond. Example: 1500 ns gives sync0 = 1
                                    // and sync0Nano = 1500, but 2000 ns gives sync0 = 2 and
                                    // sync0Nano = 0.
                                    sync0 = (UInt32)item.iSync0Factor / 1000;
                                    if (item.iSync0Factor % 1000 != 0)
                                    {
                                        sync0Nano = (UInt32)item.iSync0Factor;
                                    }
                                }
                                else
                                {
                                    // When both the time and the cycle factor are nonzero, the
                                    // time itself is shown as the factor. Example: 2 gives "x 2".
                                    sync0Timing = "x " + item.iSync0Factor.ToString();
                                }
                            }
                            else
                            {
                                // With no factor specified, the value is treated as a time.
                                // Example: 1000000 gives sync0 = 1000, and any remainder below
                                // 1000 is dropped.
                                sync0 = (UInt32)item.iSync0Factor / 1000;
                            }

                            if (item.bSync1FactorSpecified)
                            {
                                if (item.iSync1Factor == 0)
                                {
                                    int factor = item.iCycleTimeSync1Factor;
                                    if (factor >= 0)
                                    {
                                        sync1Timing = "x " + factor.ToString();
                                    }
                                    else
                                    {
                                        sync1Timing = "/ " + (factor * -1).ToString();
                                    }
                                }
                                else if (item.iCycleTimeSync1Factor == 0) //use nanosec
                                {
                                    sync1Timing = string.Empty;
                                    sync1 = (UInt32)item.iSync1Factor / 1000;
                                    if (item.iSync1Factor % 1000 != 0)
                                    {
                                        sync1Nano = (UInt32)item.iSync1Factor;
                                    }
                                }
                                else
                                {
                                    sync1Timing = "x " + item.iSync1Factor.ToString();
                                }
                            }
                            else
                            {
                                // Same rule as for Sync0: without a factor, only the whole part of
                                // the division by 1000 is kept.
                                sync1 = (UInt32)item.iSync1Factor / 1000;
                            }

                            if (item.bShiftTime0FactorSpecified)
                            {
                                int factor = item.iShiftTimeSync0Factor;
                                if (factor > 0)
                                {
                                    shift0Timing = "x " + factor.ToString();
                                }
                                else
                                {
                                    // For shift factors, zero takes this branch and yields "/ 0",
                                    // while the cycle factors above treat zero as "x 0".
                                    shift0Timing = "/ " + (factor * -1).ToString();
                                }
                            }
                            else
                            {
                                // Example: iShiftTimeSync0 250500 gives shift0 = 250. No Nano
                                // value is kept for shift times.
                                shift0 = (UInt32)(item.iShiftTimeSync0 / 1000);
                            }

                            if (item.bShiftTime1FactorSpecified)
                            {
                                int factor = item.iShiftTimeSync1Factor;
                                if (factor > 0)
                                {
                                    shift1Timing = "x " + factor.ToString();
                                }
                                else
                                {
                                    shift1Timing = "/ " + (factor * -1).ToString();
                                }
                            }
                            else
                            {
                                shift1 = (UInt32)(item.iShiftTimeSync1 / 1000);
                            }
                            CyclicUnitCntrl = item.byCyclicUnitControl;
                            shiftInputBased = item.bShiftTimeSync0InputBase;
                        }
                    }
                    catch (Exception e)
                    {
                        System.Diagnostics.Trace.TraceError(e.Message);
                    }
                }

                if (active)
                {
                    // The DCSetting parameter is hidden, with no offline or online access, and is
                    // not downloaded. It only starts at 0.
                    IBuilderStringRef siRefParamDCSyncSetting = builder.AddStringRef(ETCConstants.LANG_E, "DCSetting", "DCSetting");
                    IBuilderValueType settingTypeDCSyncSetting = builder.CreateValueType(PREFIX_STD_WORD);
                    settingTypeDCSyncSetting.SetDefaultValue("0");
                    IBuilderParameter paramDCSyncSetting01 = builderDCParameterSection.AddParameter((int)ETCConstants.ETC_DC_SETTING, PREFIX_STD_WORD, siRefParamDCSyncSetting, settingTypeDCSyncSetting);
                    paramDCSyncSetting01.SetAttributeOfflineAccess((AccessRight)AccessRight.NoAccess);
                    paramDCSyncSetting01.SetAttributeOnlineAccess((AccessRight)AccessRight.NoAccess);
                    paramDCSyncSetting01.SetAttributeDownload(false);

                    // The factor parameter is written whenever a factor string or a cycle time
                    // exists. With only a time, the factor string is empty ('').
                    if (!string.IsNullOrEmpty(sync0Timing) || sync0 != 0)
                    {
                        IBuilderStringRef siRefParamSync0Factor = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_DC_SYNC0CYCLEFACTOR, ETCConstants.ETC_NAME_DC_SYNC0_FACTOR);
                        settingTypeDCSyncSetting = builder.CreateValueType(PREFIX_STD_STRING);
                        // Example: sync0Timing "x 1" becomes the STRING literal 'x 1'. Factor
                        // parameters are never downloaded.
                        settingTypeDCSyncSetting.SetDefaultValue("'" + sync0Timing + "'");
                        IBuilderParameter paramDCSync0Factor = builderDCParameterSection.AddParameter((int)ETCConstants.ETC_DC_SYNC0CYCLEFACTOR, PREFIX_STD_STRING, siRefParamSync0Factor, settingTypeDCSyncSetting);
                        paramDCSync0Factor.SetAttributeDownload(false);
                    }

                    if (!string.IsNullOrEmpty(sync1Timing) || sync1 != 0)
                    {
                        IBuilderStringRef siRefParamSync1Factor = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_DC_SYNC1CYCLEFACTOR, ETCConstants.ETC_NAME_DC_SYNC1_FACTOR);
                        settingTypeDCSyncSetting = builder.CreateValueType(PREFIX_STD_STRING);
                        settingTypeDCSyncSetting.SetDefaultValue("'" + sync1Timing + "'");
                        IBuilderParameter paramDCSync1Factor = builderDCParameterSection.AddParameter((int)ETCConstants.ETC_DC_SYNC1CYCLEFACTOR, PREFIX_STD_STRING, siRefParamSync1Factor, settingTypeDCSyncSetting);
                        paramDCSync1Factor.SetAttributeDownload(false);
                    }

                    // This condition tests sync0, not shift0, so the shift-factor parameter
                    // appears whenever a Sync0 cycle time exists, even with an empty factor
                    // string.
                    if (!string.IsNullOrEmpty(shift0Timing) || sync0 != 0)
                    {
                        IBuilderStringRef siRefParamShift0Factor = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_DC_SYNC0SHIFTFACTOR, ETCConstants.ETC_NAME_DC_SHIFT0_FACTOR);
                        settingTypeDCSyncSetting = builder.CreateValueType(PREFIX_STD_STRING);
                        settingTypeDCSyncSetting.SetDefaultValue("'" + shift0Timing + "'");
                        IBuilderParameter paramDCShift0Factor = builderDCParameterSection.AddParameter((int)ETCConstants.ETC_DC_SYNC0SHIFTFACTOR, PREFIX_STD_STRING, siRefParamShift0Factor, settingTypeDCSyncSetting);
                        paramDCShift0Factor.SetAttributeDownload(false);
                    }

                    if (!string.IsNullOrEmpty(shift1Timing) || sync1 != 0)
                    {
                        IBuilderStringRef siRefParamShift1Factor = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_DC_SYNC1SHIFTFACTOR, ETCConstants.ETC_NAME_DC_SHIFT1_FACTOR);
                        settingTypeDCSyncSetting = builder.CreateValueType(PREFIX_STD_STRING);
                        settingTypeDCSyncSetting.SetDefaultValue("'" + shift1Timing + "'");
                        IBuilderParameter paramDCShift1Factor = builderDCParameterSection.AddParameter((int)ETCConstants.ETC_DC_SYNC1SHIFTFACTOR, PREFIX_STD_STRING, siRefParamShift1Factor, settingTypeDCSyncSetting);
                        paramDCShift1Factor.SetAttributeDownload(false);
                    }

                    if (!string.IsNullOrEmpty(shift0Timing) || shift0 != 0)
                    {
                        IBuilderStringRef siRefParamShift0 = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_DC_SYNC0SHIFTTIME, ETCConstants.ETC_NAME_DC_SYNC0SHIFTTIME);
                        settingTypeDCSyncSetting = builder.CreateValueType(PREFIX_STD_DWORD);
                        settingTypeDCSyncSetting.SetDefaultValue(shift0.ToString());
                        // The shift time parameter is created without SetAttributeDownload or a
                        // description. When only a factor string exists, its default is "0".
                        builderDCParameterSection.AddParameter((int)ETCConstants.ETC_DC_SYNC0SHIFTTIME, PREFIX_STD_DWORD, siRefParamShift0, settingTypeDCSyncSetting);
                    }

                    if (!string.IsNullOrEmpty(shift1Timing) || shift1 != 0)
                    {
                        IBuilderStringRef siRefParamShift1 = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_DC_SYNC1SHIFTTIME, ETCConstants.ETC_NAME_DC_SYNC1SHIFTTIME);
                        settingTypeDCSyncSetting = builder.CreateValueType(PREFIX_STD_DWORD);
                        settingTypeDCSyncSetting.SetDefaultValue(shift1.ToString());
                        builderDCParameterSection.AddParameter((int)ETCConstants.ETC_DC_SYNC1SHIFTTIME, PREFIX_STD_DWORD, siRefParamShift1, settingTypeDCSyncSetting);
                    }

                    // The cyclic unit control byte is written only when nonzero, and is not
                    // downloaded.
                    if (CyclicUnitCntrl != 0)
                    {
                        IBuilderStringRef siRefParamCyclicUnitCntrl = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_DC_CYCLICUNITCONTROL, ETCConstants.ETC_NAME_DC_CYCLICUNITCONTROL);
                        settingTypeDCSyncSetting = builder.CreateValueType(PREFIX_STD_BYTE);
                        settingTypeDCSyncSetting.SetDefaultValue(CyclicUnitCntrl.ToString());
                        IBuilderParameter paramDCSyncUnitCtrl = builderDCParameterSection.AddParameter((int)ETCConstants.ETC_DC_CYCLICUNITCONTROL, PREFIX_STD_BYTE, siRefParamCyclicUnitCntrl, settingTypeDCSyncSetting);
                        paramDCSyncUnitCtrl.SetAttributeDownload(false);
                    }

                    if (shiftInputBased)
                    {
                        IBuilderStringRef siRefParamShiftInputbased = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_DC_SYNC0SHIFTINPUTBASED, ETCConstants.ETC_NAME_DC_SYNC0SHIFTINPUTBASED);
                        settingTypeDCSyncSetting = builder.CreateValueType(PREFIX_STD_BOOL);
                        // bool.ToString() gives "True" here, unlike the upper-cased "TRUE" used
                        // for the other DC flags.
                        settingTypeDCSyncSetting.SetDefaultValue(shiftInputBased.ToString());
                        IBuilderParameter paramDCSyncInputBased = builderDCParameterSection.AddParameter((int)ETCConstants.ETC_DC_SYNC0SHIFTINPUTBASED, PREFIX_STD_BOOL, siRefParamShiftInputbased, settingTypeDCSyncSetting);
                        paramDCSyncInputBased.SetAttributeDownload(true);
                    }
                }

                IBuilderStringRef siRefParamDCSyncSyncCycleTime = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_DC_SYNC0CYCLETIME, ETCConstants.ETC_NAME_DC_SYNC0CYCLETIME);

                IBuilderValueType settingTypeDCSyncCycleTime = builder.CreateValueType(PREFIX_STD_DWORD);
                // The Sync0 cycle time parameter is always added. Without DC data, its default is
                // "0".
                settingTypeDCSyncCycleTime.SetDefaultValue(sync0.ToString());

                IBuilderParameter paramDCSync0Cycle = builderDCParameterSection.AddParameter((int)ETCConstants.ETC_DC_SYNC0CYCLETIME, PREFIX_STD_DWORD, siRefParamDCSyncSyncCycleTime, settingTypeDCSyncCycleTime);
                paramDCSync0Cycle.SetAttributeDownload(true);
                paramDCSync0Cycle.SetDescription(siRefParamDCSyncSyncCycleTime);

                if (sync0Nano != 0)
                {
                    settingTypeDCSyncCycleTime = builder.CreateValueType(PREFIX_STD_DWORD);
                    settingTypeDCSyncCycleTime.SetDefaultValue(sync0Nano.ToString());

                    // The nanosecond parameter reuses the cycle-time string ref, so it shows the
                    // same name and description as the cycle time.
                    paramDCSync0Cycle = builderDCParameterSection.AddParameter((int)ETCConstants.ETC_DC_SYNC0CYCLETIMENANOSECONDS, PREFIX_STD_DWORD, siRefParamDCSyncSyncCycleTime, settingTypeDCSyncCycleTime);
                    paramDCSync0Cycle.SetAttributeDownload(true);
                    paramDCSync0Cycle.SetDescription(siRefParamDCSyncSyncCycleTime);
                }

                siRefParamDCSyncSyncCycleTime = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_DC_ENABLE, ETCConstants.ETC_NAME_DC_ENABLE);

                settingTypeDCSyncCycleTime = builder.CreateValueType(PREFIX_STD_BOOL);
                // Example: dcEnabled true gives "TRUE". The upper-casing keeps BOOL defaults in
                // the same spelling as the rest of the file.
                settingTypeDCSyncCycleTime.SetDefaultValue(dcEnabled.ToString().ToUpperInvariant());

                IBuilderParameter paramDCActive = builderDCParameterSection.AddParameter((int)ETCConstants.ETC_DC_ENABLE, PREFIX_STD_BOOL, siRefParamDCSyncSyncCycleTime, settingTypeDCSyncCycleTime);
                paramDCActive.SetAttributeDownload(true);
                paramDCActive.SetDescription(siRefParamDCSyncSyncCycleTime);

                if (dev.bTimeLoopControlOnly)
                {
                    siRefParamDCSyncSyncCycleTime = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_DC_TIMELOOPCONTROLONLY, ETCConstants.ETC_NAME_DC_TIMELOOPCONTROLONLY);
                    settingTypeDCSyncCycleTime = builder.CreateValueType(PREFIX_STD_BOOL);
                    settingTypeDCSyncCycleTime.SetDefaultValue(dev.bTimeLoopControlOnly.ToString().ToUpperInvariant());
                    IBuilderParameter paramDCHasTLC = builderDCParameterSection.AddParameter((int)ETCConstants.ETC_DC_TIMELOOPCONTROLONLY, PREFIX_STD_BOOL, siRefParamDCSyncSyncCycleTime, settingTypeDCSyncCycleTime);
                    paramDCHasTLC.SetAttributeDownload(true);
                    paramDCHasTLC.SetDescription(siRefParamDCSyncSyncCycleTime);
                }

                siRefParamDCSyncSyncCycleTime = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_DC_ENABLE_SYNC0, ETCConstants.ETC_NAME_DC_SYNC0_ENABLE);

                settingTypeDCSyncCycleTime = builder.CreateValueType(PREFIX_STD_BOOL);
                settingTypeDCSyncCycleTime.SetDefaultValue(sync0Enabled.ToString().ToUpperInvariant());

                IBuilderParameter paramDCSync0Enable = builderDCParameterSection.AddParameter((int)ETCConstants.ETC_ENABLE_SYNC0, PREFIX_STD_BOOL, siRefParamDCSyncSyncCycleTime, settingTypeDCSyncCycleTime);
                paramDCSync0Enable.SetAttributeDownload(true);
                paramDCSync0Enable.SetDescription(siRefParamDCSyncSyncCycleTime);

                siRefParamDCSyncSyncCycleTime = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_DC_ENABLE_SYNC1, ETCConstants.ETC_NAME_DC_SYNC1_ENABLE);

                settingTypeDCSyncCycleTime = builder.CreateValueType(PREFIX_STD_BOOL);
                settingTypeDCSyncCycleTime.SetDefaultValue(sync1Enabled.ToString().ToUpperInvariant());

                IBuilderParameter paramDCSync1Enable = builderDCParameterSection.AddParameter((int)ETCConstants.ETC_ENABLE_SYNC1, PREFIX_STD_BOOL, siRefParamDCSyncSyncCycleTime, settingTypeDCSyncCycleTime);
                paramDCSync1Enable.SetAttributeDownload(true);
                paramDCSync1Enable.SetDescription(siRefParamDCSyncSyncCycleTime);

                siRefParamDCSyncSyncCycleTime = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_DC_SYNC1CYCLETIME, ETCConstants.ETC_NAME_DC_SYNC1CYCLETIME);

                settingTypeDCSyncCycleTime = builder.CreateValueType(PREFIX_STD_DWORD);
                // Sync1 follows Sync0: the cycle time is always added, and a separate nanosecond
                // parameter is added only when sync1Nano is set.
                settingTypeDCSyncCycleTime.SetDefaultValue(sync1.ToString());

                IBuilderParameter paramDCSync1Cycle = builderDCParameterSection.AddParameter((int)ETCConstants.ETC_DC_SYNC1CYCLETIME, PREFIX_STD_DWORD, siRefParamDCSyncSyncCycleTime, settingTypeDCSyncCycleTime);
                paramDCSync1Cycle.SetAttributeDownload(true);
                paramDCSync1Cycle.SetDescription(siRefParamDCSyncSyncCycleTime);

                if (sync1Nano != 0)
                {
                    settingTypeDCSyncCycleTime = builder.CreateValueType(PREFIX_STD_DWORD);
                    settingTypeDCSyncCycleTime.SetDefaultValue(sync1Nano.ToString());

                    paramDCSync1Cycle = builderDCParameterSection.AddParameter((int)ETCConstants.ETC_DC_SYNC1CYCLETIMENANOSECONDS, PREFIX_STD_DWORD, siRefParamDCSyncSyncCycleTime, settingTypeDCSyncCycleTime);
                    paramDCSync1Cycle.SetAttributeDownload(true);
                    paramDCSync1Cycle.SetDescription(siRefParamDCSyncSyncCycleTime);
                }
                #endregion DCSubSection

                // The PDO struct types must be registered before the PDO value types below are
                // created from them.
                CreatePdoStructs(builder);

                // The global adaption setting is the starting value. The mailbox flags can only
                // switch it on, never off.
                bool bAllPdoParameters = EtherCATAdaption.CreateAllPdoParameters;
                bool bHasAssignParam = false;
                bool bHasConfigParam = false;
                if (dev.mlbx.Count > 0) //there should only be maximum one mailbox section
                {
                    MLBX mlbx = (MLBX)dev.mlbx[0];
                    if (mlbx.sPdoAssign != null && GetBoolValue(mlbx.sPdoAssign) == true)
                    {
                        // PDO assign or PDO config in the mailbox forces all PDO parameters,
                        // including the unassigned ones. With SoE, PDO config also marks the
                        // assignment as downloadable.
                        bHasAssignParam = true;
                        bAllPdoParameters = true;
                    }
                    if (mlbx.sPdoConfig != null && GetBoolValue(mlbx.sPdoConfig) == true)
                    {
                        if (dev.bHasSoE == true)
                        {
                            bHasAssignParam = true;
                        }
                        bHasConfigParam = true;
                        bAllPdoParameters = true;
                    }
                }

                // These string refs are registered once. The PDO sections below reuse
                // siDisplayedText1 for every PDO header and siDisplayedText3 for every exclude
                // array.
                IBuilderStringRef siDisplayedText1 = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_PDO_TYPE_RXTX, ETCConstants.ETC_PARAMETER_PDO_TYPE_RXTX);
                builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_PDO_ENTRY, ETCConstants.ETC_PARAMETER_PDO_ENTRY);
                IBuilderStringRef siDisplayedText3 = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_PDO_EXCLUDE, ETCConstants.ETC_PARAMETER_PDO_EXCLUDE);
                builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_PDO_NUMBEROFEXCLUDES, ETCConstants.ETC_PARAMETER_PDO_NUMBEROFEXCLUDES);
                builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_PDO_NUMBEROFENTRIES, ETCConstants.ETC_PARAMETER_PDO_NUMBEROFENTRIES);

                // nEntry and nInfo are block bases for the current RxPDO. They advance by one
                // increment per emitted PDO, so skipped PDOs consume no ids.
                int nEntry = (int)ETCConstants.ETC_RXPDO_ENTRIES;
                int nInfo = (int)ETCConstants.ETC_RXPDO_INFOENTRIES;

                IBuilderStringRef siDisplayedText5 = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETERSECTION_RX, ETCConstants.ETC_PARAMETERSECTION_RX);
                IBuilderParameterSection subsection = builderConnector.AddParameterSection(siDisplayedText5);

                int nPdoSections = 0;
                foreach (RXTXPDO item in dev.rxpdo)
                {
                    // PDOs without a sync manager (iSm < 0) are listed only when all PDO
                    // parameters are requested. The counting loop here and the emitting loop below
                    // must use the same condition so the Rx count matches the sections.
                    if (bAllPdoParameters || (item.iSm >= 0))
                    {
                        nPdoSections++;
                    }
                }
                IBuilderStringRef siDisplayedTextRx = builder.AddStringRef(ETCConstants.LANG_E, "Parameter_NumberOfRx", "Number of RxPDOs of the Slave");
                IBuilderValueType builderValueType12 = builder.CreateValueType(PREFIX_STD_DWORD);
                // This count uses the same filter as the emitting loop, so it equals the number of
                // Rx sections created below.
                builderValueType12.SetDefaultValue(nPdoSections.ToString());
                IBuilderParameter builderParameter12 = subsection.AddParameter((int)ETCConstants.ETC_NORXPDO, PREFIX_STD_DWORD, siDisplayedTextRx, builderValueType12);
                builderParameter12.SetAttributeDownload(true);
                builderParameter12.SetDescription(siDisplayedTextRx);

                int nCount = 1;
                foreach (RXTXPDO item in dev.rxpdo)
                {
                    if (bAllPdoParameters || item.iSm >= 0)
                    {
                        // Sections are named by appending the running number. Example: the third
                        // emitted PDO gets ETC_PARAMETERSECTION_RX + "3".
                        IBuilderStringRef builderStringRef2 = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETERSECTION_RX + nCount.ToString(), ETCConstants.ETC_PARAMETERSECTION_RX + nCount.ToString());
                        IBuilderParameterSection builderParameterSection = subsection.AddParameterSection(builderStringRef2);
                        nCount++;
                        string name = null;

                        int cnt = 0;
                        cnt = item.iExcludeCount;
                        if (cnt > 0)
                        {
                            name = StdTypes.BuildArrayType("UINT", cnt);
                            builderValueType12 = builder.CreateValueType(name);
                            StringBuilder exclString = new StringBuilder();
                            exclString.Append("[");
                            for (int j = 0; j < cnt; j++)
                            {
                                // Example: two excludes give "[a,b]". The comma is written only
                                // while more elements follow, so there is no trailing comma.
                                exclString.Append(Convert.ToString(item.Exclude[j]));
                                if (cnt > j + 1)
                                {
                                    exclString.Append(",");
                                }
                            }
                            exclString.Append("]");
                            builderValueType12.SetDefaultValue(exclString.ToString());
                            // The exclude array sits at id nEntry + 1. Entry count starts at 1, so
                            // the first entry goes to nEntry + 2 and the two do not collide.
                            builderParameter12 = builderParameterSection.AddParameter(nEntry + 1, name, siDisplayedText3, builderValueType12);
                            builderParameter12.SetAttributeOfflineAccess((AccessRight)AccessRight.ReadWrite);
                            builderParameter12.SetAttributeDownload(false);

                        }

                        int count = 1;
                        foreach (XMLPDOENTRY pdoItem in item.Entry)
                        {
                            IBuilderStringRef builderStringRef4;
                            if (!string.IsNullOrEmpty(pdoItem.sName))
                            {
                                string name2 = pdoItem.sName;
                                name2 = BuildStringIdentifier(name2);
                                // Example: entry "Status" at position 3 gives a key built from
                                // "Status" by BuildStringIdentifier plus "RX3". Unnamed entries
                                // use the generic entry key with the same suffix.
                                name2 = name2 + "RX" + count.ToString();
                                builderStringRef4 = builder.AddStringRef(ETCConstants.LANG_E, name2, pdoItem.sName);
                            }
                            else
                            {
                                string name2 = ETCConstants.ETC_PARAMETER_PDO_ENTRY;
                                string name3 = name2 + "RX" + count.ToString();
                                builderStringRef4 = builder.AddStringRef(ETCConstants.LANG_E, name3, name2);
                            }
                            string size = pdoItem.sSize;
                            // A size that does not fit the data type only shows an error. The
                            // entry is still added with its original values.
                            if(!InOutType.CheckDataTypeLength(pdoItem))
                            {
                                string errorString = string.Format(Strings.ErrorTypeMismatch, pdoItem.sDataType, size);
                                ShowError(errorString);
                            }
                            IBuilderParameterSection builderParameterSection2 = builderParameterSection.AddParameterSection(builderStringRef4);

                            builderValueType12 = builder.CreateValueType(ETCConstants.ETC_PARAMETER_PDO_ENTRY);
                            builderValueType12.AddElementValue(ETCConstants.ETC_PARAMETER_ENTRY_INDEX, pdoItem.sIndex);
                            builderValueType12.AddElementValue(ETCConstants.ETC_PARAMETER_ENTRY_SUBINDEX, pdoItem.sSubIndex);
                            builderValueType12.AddElementValue(ETCConstants.ETC_PARAMETER_ENTRY_SIZE, pdoItem.sSize);
                            builderValueType12.AddElementValue(ETCConstants.ETC_PARAMETER_ENTRY_OFFSET, pdoItem.sOffs);
                            builderValueType12.AddElementValue(ETCConstants.ETC_PARAMETER_ENTRY_DEPENDONSLOT, XmlConvert.ToString(pdoItem.bDependOnSlot));
                            builderValueType12.AddElementValue(ETCConstants.ETC_PARAMETER_ENTRY_DEPENDONSLOTGROUP, XmlConvert.ToString(pdoItem.bDependOnSlotGroup));
                            // The entry record holds index, subindex, size, offset and the
                            // slot-dependence flags. It is downloaded when all PDO parameters or
                            // the config flag apply.
                            builderParameter12 = builderParameterSection2.AddParameter(nEntry + count + 1, ETCConstants.ETC_PARAMETER_PDO_ENTRY, builderStringRef4, builderValueType12);
                            builderParameter12.SetAttributeOfflineAccess((AccessRight)AccessRight.ReadWrite);
                            builderParameter12.SetAttributeDownload(bAllPdoParameters | bHasConfigParam);

                            builderValueType12 = builder.CreateValueType(ETCConstants.ETC_PARAMETER_PDO_INFO);
                            builderValueType12.AddElementValue(ETCConstants.ETC_PARAMETER_ENTRY_NAME, "'" + pdoItem.sName + "'");
                            builderValueType12.AddElementValue(ETCConstants.ETC_PARAMETER_ENTRY_DATATYPE, "'" + pdoItem.sDataType + "'");
                            builderValueType12.AddElementValue(ETCConstants.ETC_PARAMETER_ENTRY_DEFAULT, "'" + pdoItem.sDefault + "'");
                            builderValueType12.AddElementValue(ETCConstants.ETC_PARAMETER_ENTRY_COMMENT, "'" + pdoItem.sComment + "'");
                            // The info record uses the nInfo block with the same offset as the
                            // entry record, so entry k and its info always share the same position
                            // in their blocks.
                            builderParameter12 = builderParameterSection2.AddParameter(nInfo + count + 1, ETCConstants.ETC_PARAMETER_PDO_INFO, builderStringRef4, builderValueType12);
                            builderParameter12.SetAttributeOfflineAccess((AccessRight)AccessRight.ReadWrite);
                            builderParameter12.SetAttributeDownload(false);
                            //Catch0xfe
                            if ((count & 0xffff) == 0xfe)
                            {
                                // Entry parameter ids are nEntry + count + 1, so the low word of
                                // count must never reach 0xFF. When it hits 0xFE, count jumps to
                                // the next 0x10000 block. Example: count 0xFE becomes 0x10000 and
                                // then increments to 0x10001. This keeps entry ids away from the
                                // PDO header slot of the next block.
                                count = (count & 0xffff00) + 0x10000;
                            }
                            count++;
                        }

                        builderValueType12 = builder.CreateValueType(ETCConstants.ETC_PARAMETER_PDO_TYPE_RXTX);
                        builderValueType12.AddElementValue(ETCConstants.ETC_PARAMETER_PDO_NUMBEROFEXCLUDES, Convert.ToString(item.iExcludeCount));
                        builderValueType12.AddElementValue(ETCConstants.ETC_PARAMETER_PDO_NUMBEROFENTRIES, Convert.ToString(item.iPdoEntryCount));
                        string temp;
                        temp = "16#";
                        // The index is written as lowercase hex. Example: 0x1A00 gives "16#1a00".
                        temp += string.Format("{0:x}", item.uiIndex);
                        builderValueType12.AddElementValue(ETCConstants.ETC_PARAMETER_PDO_INDEX, temp);
                        builderValueType12.AddElementValue(ETCConstants.ETC_PARAMETER_PDO_NAME, "'" + item.sName + "'");
                        builderValueType12.AddElementValue(ETCConstants.ETC_PARAMETER_PDO_FIXED, Convert.ToString(item.bFixed));
                        builderValueType12.AddElementValue(ETCConstants.ETC_PARAMETER_PDO_MANDATORY, Convert.ToString(item.bMandatory));
                        builderValueType12.AddElementValue(ETCConstants.ETC_PARAMETER_PDO_VIRTUAL, Convert.ToString(item.bVirtual));
                        //match sync manager to fmmu to have the right io type
                        builderValueType12.AddElementValue(ETCConstants.ETC_PARAMETER_PDO_SM, Convert.ToString(item.iSm));
                        builderValueType12.AddElementValue(ETCConstants.ETC_PARAMETER_PDO_SU, Convert.ToString(item.iSu));
                        builderValueType12.AddElementValue(ETCConstants.ETC_PARAMETER_ENTRY_DEPENDONSLOT, XmlConvert.ToString(item.bDependOnSlot));
                        builderValueType12.AddElementValue(ETCConstants.ETC_PARAMETER_ENTRY_DEPENDONSLOTGROUP, XmlConvert.ToString(item.bDependOnSlotGroup));
                        builderValueType12.AddElementValue(ETCConstants.ETC_PARAMETER_ENTRY_OVERWRITTENBYMODULE, XmlConvert.ToString(item.bOverwrittenByModule));
                        builderValueType12.AddElementValue(ETCConstants.ETC_PARAMETER_ENTRY_SAFETYPDOTYPEMASTER, XmlConvert.ToString(item.bSafetyPDOTypeMaster));
                        builderValueType12.AddElementValue(ETCConstants.ETC_PARAMETER_ENTRY_SAFETYPDOTYPESLAVE, XmlConvert.ToString(item.bSafetyPDOTypeSlave));

                        // The PDO header sits at offset 0 of the block. It is written after its
                        // entries, but its id still comes before theirs.
                        builderParameter12 = builderParameterSection.AddParameter(nEntry, ETCConstants.ETC_PARAMETER_PDO_TYPE_RXTX, siDisplayedText1, builderValueType12);
                        builderParameter12.SetAttributeOfflineAccess((AccessRight)AccessRight.ReadWrite);
                        builderParameter12.SetAttributeDownload(bAllPdoParameters | bHasAssignParam);

                        // Each emitted PDO takes a fixed block of parameter ids. Within the block,
                        // offset 0 is the PDO header, offset 1 is the exclude array, and offsets
                        // from 2 upward are the entries.
                        nEntry += (int)ETCConstants.ETX_RXPDO_INCREMENT;
                        nInfo += (int)ETCConstants.ETX_RXPDO_INCREMENT;
                    }
                }

                // TxPDOs use their own bases, so Rx and Tx ids never share a block even though
                // both advance by the same increment.
                int nTXEntry = (int)ETCConstants.ETC_TXPDO_ENTRIES;
                int nTXInfo = (int)ETCConstants.ETC_TXPDO_INFOENTRIES;

                IBuilderStringRef siDisplayedText6 = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETERSECTION_TX, ETCConstants.ETC_PARAMETERSECTION_TX);
                IBuilderParameterSection subsection2 = builderConnector.AddParameterSection(siDisplayedText6);

                nPdoSections = 0;
                foreach (RXTXPDO item in dev.txpdo)
                {
                    if (bAllPdoParameters || (item.iSm >= 0))
                    {
                        nPdoSections++;
                    }
                }
                IBuilderStringRef siDisplayedTextTx = builder.AddStringRef(ETCConstants.LANG_E, "Parameter_NumberOfTx", "Number of TxPDOs of the Slave");
                builderValueType12 = builder.CreateValueType(PREFIX_STD_DWORD);
                builderValueType12.SetDefaultValue(nPdoSections.ToString());
                // As with Rx, the Tx count filter matches the emitting loop below.
                builderParameter12 = subsection2.AddParameter((int)ETCConstants.ETC_NOTXPDO, PREFIX_STD_DWORD, siDisplayedTextTx, builderValueType12);
                builderParameter12.SetAttributeDownload(true);
                builderParameter12.SetDescription(siDisplayedTextTx);

                nCount = 1;
                foreach (RXTXPDO item in dev.txpdo)
                {
                    if (bAllPdoParameters || item.iSm >= 0)
                    {
                        IBuilderStringRef builderStringRefTx = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETERSECTION_TX + nCount.ToString(), ETCConstants.ETC_PARAMETERSECTION_TX + nCount.ToString());
                        IBuilderParameterSection builderParameterSection3 = subsection2.AddParameterSection(builderStringRefTx);
                        nCount++;
                        string name = null;

                        int cnt = 0;
                        cnt = item.iExcludeCount;
                        if (cnt > 0)
                        {
                            name = StdTypes.BuildArrayType("UINT", cnt);
                            builderValueType12 = builder.CreateValueType(name);
                            StringBuilder exclString = new StringBuilder();
                            exclString.Append("[");
                            for (int j = 0; j < cnt; j++)
                            {
                                exclString.Append(Convert.ToString(item.Exclude[j]));
                                if (cnt > j + 1)
                                {
                                    exclString.Append(",");
                                }
                            }
                            exclString.Append("]");
                            builderValueType12.SetDefaultValue(exclString.ToString());
                            builderParameter12 = builderParameterSection3.AddParameter(nTXEntry + 1, name, siDisplayedText3, builderValueType12);
                            builderParameter12.SetAttributeOfflineAccess((AccessRight)AccessRight.ReadWrite);
                            builderParameter12.SetAttributeDownload(false);
                        }

                        int count = 1;
                        foreach (XMLPDOENTRY pdoItem in item.Entry)
                        {
                            IBuilderStringRef builderStringRef4;
                            if (!string.IsNullOrEmpty(pdoItem.sName))
                            {
                                string name2 = pdoItem.sName;
                                name2 = BuildStringIdentifier(name2);
                                // Tx keys end in "TX" plus the position, so an Rx entry and a Tx
                                // entry with the same name still get different keys.
                                name2 = name2 + "TX" + count.ToString();
                                builderStringRef4 = builder.AddStringRef(ETCConstants.LANG_E, name2, pdoItem.sName);
                            }
                            else
                            {
                                string name2 = ETCConstants.ETC_PARAMETER_PDO_ENTRY;
                                string name3 = name2 + "TX" + count.ToString();
                                builderStringRef4 = builder.AddStringRef(ETCConstants.LANG_E, name3, name2);
                            }

                            // A failed entry section, for example from a duplicate name, is traced
                            // and skipped. The TX entry is then omitted, but count still advances
                            // so later ids stay stable.
                            IBuilderParameterSection builderParameterSection4 = null;
                            try
                            {
                                builderParameterSection4 = builderParameterSection3.AddParameterSection(builderStringRef4);
                            }
                            catch (Exception e)
                            {
                                System.Diagnostics.Trace.TraceError(e.Message);
                            }
                            if (builderParameterSection4 != null)
                            {
                                string size = pdoItem.sSize;
                                if(!InOutType.CheckDataTypeLength(pdoItem))
                                {
                                    string errorString = string.Format(Strings.ErrorTypeMismatch, pdoItem.sDataType, size);
                                    ShowError(errorString);
                                }

                                builderValueType12 = builder.CreateValueType(ETCConstants.ETC_PARAMETER_PDO_ENTRY);
                                builderValueType12.AddElementValue(ETCConstants.ETC_PARAMETER_ENTRY_INDEX, pdoItem.sIndex);
                                builderValueType12.AddElementValue(ETCConstants.ETC_PARAMETER_ENTRY_SUBINDEX, pdoItem.sSubIndex);
                                builderValueType12.AddElementValue(ETCConstants.ETC_PARAMETER_ENTRY_SIZE, pdoItem.sSize);
                                builderValueType12.AddElementValue(ETCConstants.ETC_PARAMETER_ENTRY_OFFSET, pdoItem.sOffs);
                                builderValueType12.AddElementValue(ETCConstants.ETC_PARAMETER_ENTRY_DEPENDONSLOT, XmlConvert.ToString(pdoItem.bDependOnSlot));
                                builderValueType12.AddElementValue(ETCConstants.ETC_PARAMETER_ENTRY_DEPENDONSLOTGROUP, XmlConvert.ToString(pdoItem.bDependOnSlotGroup));
                                // Tx entry and info ids follow the Rx scheme: nTXEntry + count + 1
                                // and nTXInfo + count + 1.
                                builderParameter12 = builderParameterSection4.AddParameter(nTXEntry + count + 1, ETCConstants.ETC_PARAMETER_PDO_ENTRY, builderStringRef4, builderValueType12);
                                builderParameter12.SetAttributeOfflineAccess((AccessRight)AccessRight.ReadWrite);
                                builderParameter12.SetAttributeDownload(bAllPdoParameters | bHasConfigParam);

                                builderValueType12 = builder.CreateValueType(ETCConstants.ETC_PARAMETER_PDO_INFO);
                                builderValueType12.AddElementValue(ETCConstants.ETC_PARAMETER_ENTRY_NAME, "'" + pdoItem.sName + "'");
                                builderValueType12.AddElementValue(ETCConstants.ETC_PARAMETER_ENTRY_DATATYPE, "'" + pdoItem.sDataType + "'");
                                builderValueType12.AddElementValue(ETCConstants.ETC_PARAMETER_ENTRY_DEFAULT, "'" + pdoItem.sDefault + "'");
                                builderValueType12.AddElementValue(ETCConstants.ETC_PARAMETER_ENTRY_COMMENT, "'" + pdoItem.sComment + "'");
                                builderParameter12 = builderParameterSection4.AddParameter(nTXInfo + count + 1, ETCConstants.ETC_PARAMETER_PDO_INFO, builderStringRef4, builderValueType12);
                                builderParameter12.SetAttributeOfflineAccess((AccessRight)AccessRight.ReadWrite);
                                builderParameter12.SetAttributeDownload(false);
                            }
                            //Catch0xfe
                            if ((count & 0xffff) == 0xfe)
                            {
                                // Same 0xFE skip as in the RxPDO loop, so TxPDO entry ids follow
                                // the same numbering scheme.
                                count = (count & 0xffff00) + 0x10000;
                            }
                            count++;
                        }

                        builderValueType12 = builder.CreateValueType(ETCConstants.ETC_PARAMETER_PDO_TYPE_RXTX);
                        builderValueType12.AddElementValue(ETCConstants.ETC_PARAMETER_PDO_NUMBEROFEXCLUDES, Convert.ToString(item.iExcludeCount));
                        builderValueType12.AddElementValue(ETCConstants.ETC_PARAMETER_PDO_NUMBEROFENTRIES, Convert.ToString(item.iPdoEntryCount));
                        {
                            string temp;
                            temp = "16#";
                            temp += string.Format("{0:x}", item.uiIndex);
                            builderValueType12.AddElementValue(ETCConstants.ETC_PARAMETER_PDO_INDEX, temp);
                            builderValueType12.AddElementValue(ETCConstants.ETC_PARAMETER_PDO_NAME, "'" + item.sName + "'");
                            builderValueType12.AddElementValue(ETCConstants.ETC_PARAMETER_PDO_FIXED, Convert.ToString(item.bFixed));
                            builderValueType12.AddElementValue(ETCConstants.ETC_PARAMETER_PDO_MANDATORY, Convert.ToString(item.bMandatory));
                            builderValueType12.AddElementValue(ETCConstants.ETC_PARAMETER_PDO_VIRTUAL, Convert.ToString(item.bVirtual));
                            //match sync manager to fmmu to have the right io type
                            builderValueType12.AddElementValue(ETCConstants.ETC_PARAMETER_PDO_SM, Convert.ToString(item.iSm));
                            builderValueType12.AddElementValue(ETCConstants.ETC_PARAMETER_PDO_SU, Convert.ToString(item.iSu));
                            builderValueType12.AddElementValue(ETCConstants.ETC_PARAMETER_ENTRY_DEPENDONSLOT, XmlConvert.ToString(item.bDependOnSlot));
                            builderValueType12.AddElementValue(ETCConstants.ETC_PARAMETER_ENTRY_DEPENDONSLOTGROUP, XmlConvert.ToString(item.bDependOnSlotGroup));
                            builderValueType12.AddElementValue(ETCConstants.ETC_PARAMETER_ENTRY_OVERWRITTENBYMODULE, XmlConvert.ToString(item.bOverwrittenByModule));
                            builderValueType12.AddElementValue(ETCConstants.ETC_PARAMETER_ENTRY_SAFETYPDOTYPEMASTER, XmlConvert.ToString(item.bSafetyPDOTypeMaster));
                            builderValueType12.AddElementValue(ETCConstants.ETC_PARAMETER_ENTRY_SAFETYPDOTYPESLAVE, XmlConvert.ToString(item.bSafetyPDOTypeSlave));
                            // The Tx header is downloaded on the same assign rule as Rx headers.
                            builderParameter12 = builderParameterSection3.AddParameter(nTXEntry, ETCConstants.ETC_PARAMETER_PDO_TYPE_RXTX, siDisplayedText1, builderValueType12);
                            builderParameter12.SetAttributeOfflineAccess((AccessRight)AccessRight.ReadWrite);
                            builderParameter12.SetAttributeDownload(bAllPdoParameters | bHasAssignParam);

                            nTXEntry += (int)ETCConstants.ETX_RXPDO_INCREMENT;
                            nTXInfo += (int)ETCConstants.ETX_RXPDO_INCREMENT;
                        }
                    }
                }

					// Create Fmmu
                int fmmuOutputs, fmmuInputs;
                // CreateFMMU adds the FMMU data to the general section and reports how many output
                // and input FMMUs exist. The channel loops use those counts to choose sync
                // managers.
                CreateFMMU(builder, builderConnector, builderParameterSection0, dev, out sSyncManager, out sSyncUnit, out fmmuOutputs, out fmmuInputs);
                // CreateSyncman adds the sync manager data to the slave connector.
                CreateSyncman(builder, builderConnector, dev);


                // Array types are created for entries of every PDO, including PDOs without a sync
                // manager, before CreateInOutType needs them for channels.
                foreach (object item in dev.rxpdo)
                {
                    foreach (XMLPDOENTRY pdoItem in ((RXTXPDO)item).Entry)
                    {
                        if (!string.IsNullOrEmpty(pdoItem.sDataType))
                        {
                            if (InOutType.IsArrayType(pdoItem.sDataType))
                            {
                                InOutType.CreateArrayType(pdoItem.sDataType, builder);
                            }
                        }
                    }
                }
                foreach (object item in dev.txpdo)
                {
                    foreach (XMLPDOENTRY pdoItem in ((RXTXPDO)item).Entry)
                    {
                        if (!string.IsNullOrEmpty(pdoItem.sDataType))
                        {
                            if (InOutType.IsArrayType(pdoItem.sDataType))
                            {
                                InOutType.CreateArrayType(pdoItem.sDataType, builder);
                            }
                        }
                    }
                }

                // Both counters span all FMMUs and PDOs. They give channel ids and, at the end,
                // the totals for the map parameters.
                int outputpos = 0;
                int inputpos = 0;

                foreach (ETCFMMU item in dev.fmmu)
                {
                    // The reset happens per FMMU, not per PDO, so a sync manager chosen for one
                    // PDO carries into the next PDO of the same FMMU unless reassigned.
                    sSyncManager = string.Empty;
                    sSyncUnit = string.Empty;

                    if (item.sSu != null)
                    {
                        sSyncUnit = item.sSu;
                    }

                    if (item.sType.Length != 0)
                    {
                        // An FMMU type ending in OUTPUTS or starting with OUT maps RxPDO entries
                        // to output channels. The INPUTS block below does the same for TxPDOs.
                        if (item.sType.ToUpperInvariant().EndsWith("OUTPUTS") || (item.sType.ToUpperInvariant().StartsWith("OUT")))
                        {
                            //write the elements as outputs
                            uint baseIndex = ETCConstants.ETC_OUT;

                            // Every RxPDO is visited once per output FMMU, and each visit gets its
                            // own channel section from CreateChannelSection.
                            foreach (RXTXPDO childPdo in dev.rxpdo)
                            {
                                int fmmuNr = dev.fmmu.IndexOf(item);
                                IBuilderParameterSection paramSect = CreateChannelSection(builder, builderConnector, fmmuNr, childPdo, dev.bHasSoE);

                                uint uiBitPos;
                                int rest;

                                //use sync manager defined in fmmu
                                if (item.sSm != null)
                                {
                                    sSyncManager = item.sSm;
                                }
                                else //use sync manager defined in pdo
                                {
                                    // With several output FMMUs and no sync unit, each FMMU must
                                    // pick its own sync manager. A single one simply uses the
                                    // PDO's sync manager.
                                    if (fmmuOutputs > 1 && childPdo.iSm >= 0 && string.IsNullOrEmpty(sSyncUnit))
                                    {
                                        int count = 0;
                                        foreach (ETCFMMU i in dev.fmmu)
                                        {
                                            // Example: FMMU types "Outputs", "Outputs", "Inputs"
                                            // give a count of 2, so FindSMForFMMU picks the sync
                                            // manager for this FMMU.
                                            if (i.sType.ToUpperInvariant().StartsWith("OUT") || (i.sType.ToUpperInvariant() == "DYNAMICOUTPUTS"))
                                            {
                                                count++;
                                            }
                                        }
                                        if (count > 1)
                                        {
                                            sSyncManager = FindSMForFMMU(dev, item);
                                        }
                                        else
                                        {
                                            sSyncManager = childPdo.iSm.ToString();
                                        }
                                    }
                                }

                                uiBitPos = 0;
                                rest = 0;
                                // uiBitPos tracks the bit position inside the PDO for the
                                // alignment test, and rest tracks bits already covered by a wider
                                // channel. Both start at 0 for each PDO.
                                foreach (XMLPDOENTRY entryItem in childPdo.Entry)
                                {
                                    bool writeVar = false;
                                    // sDefault is compared to the sync manager number here.
                                    // Entries match by sDefault when a sync manager is known, by
                                    // sync unit when only that is given, and all match when
                                    // neither is given.
                                    if (entryItem.sDefault == sSyncManager)
                                    {
                                        writeVar = true;
                                    }

                                    if (string.IsNullOrEmpty(sSyncManager))
                                    {
                                        if (!string.IsNullOrEmpty(sSyncUnit))
                                        {
											// Fmmu with sub index given: ignore sync manager info of PDOs
                                            if (entryItem.sSU == sSyncUnit)
                                            {
                                                writeVar = true;
                                            }
                                        }
                                        else
                                        {
                                            writeVar = true;
                                        }
                                    }

                                    // Entries with an empty sDefault add no channel and do not
                                    // advance uiBitPos.
                                    if (!string.IsNullOrEmpty(entryItem.sDefault))
                                    {
                                        uint uiloc;
                                        if (writeVar == true)
                                        {
                                            string sDataType = entryItem.sDataType;
                                            string tmpName = entryItem.sName;
                                            string chanselName = tmpName;
                                            int size = 1;
                                            AccessRight axFlag = AccessRight.ReadWrite;
                                            bool bIsSafetyChannel = false;
                                            if (dev.bIsSafety)
                                            {
                                                bIsSafetyChannel = IsSafetyChannel(dev, childPdo);
                                                if (bIsSafetyChannel)
                                                {
                                                    // Safety channels get no offline or online access
                                                    // and are marked as logical parameters.
                                                    axFlag = AccessRight.NoAccess;
                                                }
                                            }

                                            // Define prefix for programs implementing this ESI
                                            if (!string.IsNullOrEmpty(tmpName) && !string.IsNullOrEmpty(sDataType))
                                            {
                                                // A named, typed entry gives one channel. BIT
                                                // entries instead take their bit count from sSize.
                                                // Example: a 4-bit BIT entry gives 4 channels under
                                                // one name key.
                                                tmpName = BuildStringIdentifier("ChannelOut" + tmpName);
                                                if (sDataType == "BIT")
                                                {
                                                    Int32.TryParse(entryItem.sSize, out size);
                                                }
                                            }
                                            else
                                            { 
                                                //dummy outputs                                                
                                                axFlag = AccessRight.NoAccess;
                                                // Example: with 5 output channels already made, the
                                                // gap becomes "DummyOut5" and is shown as "---".
                                                tmpName = "DummyOut" + outputpos.ToString();
                                                chanselName = "---";
                                                Int32.TryParse(entryItem.sSize, out size);
                                                // A preceding channel whose type was wider than its
                                                // entry has already covered the following padding
                                                // bits. Those gap entries are consumed from rest
                                                // instead of creating channels.
                                                if (rest > 0)
                                                {
                                                    rest -= size;
                                                    // The continue also skips the uiBitPos update at the
                                                    // end of the entry, so consumed gap bits are not
                                                    // added to the alignment position.
                                                    continue;
                                                }
                                                if(sDataType == null)
                                                {
                                                    // An unnamed gap entry that is byte aligned and 8,
                                                    // 16 or 32 bits wide becomes one channel of that
                                                    // width. Any other gap becomes size single BIT
                                                    // channels.
                                                    if(uiBitPos % 8 == 0)
                                                    {
                                                        // Example: an aligned 16-bit gap gives one INT_TYPE
                                                        // channel, and an aligned 12-bit gap gives 12 BIT
                                                        // channels. An 8-bit gap at bit 4 gives 8 BIT
                                                        // channels.
                                                        switch(size)
                                                        {
                                                            case 8:
                                                                sDataType = "USINT";
                                                                size = size / 8;
                                                                break;
                                                            case 16:
                                                                sDataType = INT_TYPE;
                                                                size = size / 16;
                                                                break;
                                                            case 32:
                                                                sDataType = "DWORD";
                                                                size = size / 32;
                                                                break;
                                                            default:
                                                                sDataType = "BIT";
                                                                break;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        sDataType = "BIT";
                                                    }
                                                }
                                                else
                                                { 
                                                    int unitSize;
                                                    InOutType.ConvertTypes(sDataType, out unitSize, false);
                                                    // A typed gap is split into channels of its unit
                                                    // size. Example: 32 bits of a 16-bit type gives 2
                                                    // channels.
                                                    size = size / unitSize;
                                                }
                                            }

                                            for (int i = 0; i < size; i++)
                                            {
                                                string SysType;
                                                int datatypeSize = 0;
                                                IBuilderStringRef siChannelName = builder.AddStringRef(ETCConstants.LANG_E, tmpName, chanselName);
                                                // CreateInOutType returns the value type, the type
                                                // name and the type size in one call. Only types
                                                // with the std prefix get the default "0".
                                                settingTypeSyncPA = InOutType.CreateInOutType(sDataType, builder, out SysType, out datatypeSize);
                                                if (SysType.StartsWith(PREFIX_STD))
                                                {
                                                    settingTypeSyncPA.SetDefaultValue("0");
                                                }
                                                // Output channel ids run consecutively from ETC_OUT
                                                // + 1 across all FMMUs and PDOs. outputpos is the
                                                // number of output channels when the loop ends.
                                                IBuilderParameter paramChannel = paramSect.AddParameter((int)(baseIndex + outputpos + 1), SysType, siChannelName, settingTypeSyncPA);
                                                paramChannel.SetAttributeOfflineAccess(axFlag);
                                                paramChannel.SetAttributeOnlineAccess(axFlag);
                                                paramChannel.SetAttributeDownload(true);
                                                paramChannel.SetAttributeChannel((ChannelType)ChannelType.Output);
                                                paramChannel.SetDescription(siChannelName);
                                                // The logical parameter flag is set only when the
                                                // builder parameter supports IBuilderParameter4.
                                                if (bIsSafetyChannel && paramChannel is IBuilderParameter4)
                                                {
                                                    (paramChannel as IBuilderParameter4).SetLogicalParameter(true);
                                                }

                                                int entrySize = 0;
                                                Int32.TryParse(entryItem.sSize, out entrySize);
                                                // Example: a 16-bit type in an 8-bit entry sets rest
                                                // to 8, so the next 8-bit gap is consumed. rest is
                                                // overwritten, not added to.
                                                if (datatypeSize > entrySize)
                                                {
                                                    rest = datatypeSize - entrySize;
                                                }
                                                outputpos++;
                                            }
                                        }

                                        // Every entry with a non-empty sDefault advances uiBitPos,
                                        // whether or not it produced a channel.
                                        if(uint.TryParse(entryItem.sSize, out uiloc))
                                        {
                                            uiBitPos += uiloc;
                                        }
                                    }
                                }
                            }
                        }
                        if (item.sType.ToUpperInvariant().EndsWith("INPUTS") || (item.sType.ToUpperInvariant().StartsWith("IN")))
                        {
                            //write the elements as inputs
                            uint baseIndex = ETCConstants.ETC_INP;

                            // Inputs follow the output logic with TxPDOs, the ETC_INP base,
                            // inputpos and the "DummyIn" names.
                            foreach (RXTXPDO childPdo in dev.txpdo)
                            {
                                int fmmuNr = dev.fmmu.IndexOf(item);
                                IBuilderParameterSection paramSect = CreateChannelSection(builder, builderConnector, fmmuNr, childPdo, dev.bHasSoE);
                                uint uiBitPos;
                                int rest;

                                //use sync manager defined in fmmu
                                if (item.sSm != null)
                                {
                                    sSyncManager = item.sSm;
                                }
                                else //use sync manager defined in pdo
                                {
                                    // Example: two FMMUs whose types start with IN give count 2,
                                    // so FindSMForFMMU chooses. A single one uses the PDO's own
                                    // sync manager.
                                    if (fmmuInputs > 1 && childPdo.iSm >= 0 && string.IsNullOrEmpty(sSyncUnit))
                                    {
                                        int count = 0;
                                        foreach (ETCFMMU i in dev.fmmu)
                                        {
                                            if (i.sType.ToUpperInvariant().StartsWith("IN") || (i.sType.ToUpperInvariant() == "DYNAMICINPUTS"))
                                            {
                                                count++;
                                            }
                                        }
                                        if (count > 1)
                                        {
                                            sSyncManager = FindSMForFMMU(dev, item);
                                        }
                                        else
                                        {
                                            sSyncManager = childPdo.iSm.ToString();
                                        }
                                    }
                                }

                                uiBitPos = 0;
                                rest = 0;
                                foreach (XMLPDOENTRY entryItem in childPdo.Entry)
                                {
                                    bool writeVar = false;
                                    // Same matching rules as for outputs: the sync manager via
                                    // sDefault, else the sync unit, else all entries.
                                    if (entryItem.sDefault == sSyncManager)
                                    {
                                        writeVar = true;
                                    }

                                    if (string.IsNullOrEmpty(sSyncManager))
                                    {
                                        if (!string.IsNullOrEmpty(sSyncUnit))
                                        {
                                            // Fmmu with sub index given: ignore sync manager info of PDOs
                                            if (entryItem.sSU == sSyncUnit)
                                            {
                                                writeVar = true;
                                            }
                                        }
                                        else
                                        {
                                            writeVar = true;
                                        }
                                    }

                                    if (!string.IsNullOrEmpty(entryItem.sDefault))
                                    {
                                        uint uiloc;
                                        if (writeVar == true)
                                        {
                                            string sDataType = entryItem.sDataType;
                                            string tmpName = entryItem.sName;
                                            string chanselName = tmpName;
                                            int size = 1;
                                            bool bIsSafetyChannel = false;
                                            AccessRight axFlag = AccessRight.ReadWrite;
                                            if (dev.bIsSafety)
                                            {
                                                bIsSafetyChannel = IsSafetyChannel(dev, childPdo);
                                                if (bIsSafetyChannel)
                                                {
                                                    axFlag = AccessRight.NoAccess;
                                                }
                                            }

                                            // Define prefix for programs implementing this ESI
                                            if (!string.IsNullOrEmpty(tmpName) && !string.IsNullOrEmpty(sDataType))
                                            {
                                                tmpName = BuildStringIdentifier("ChannelIn" + tmpName);
                                                if (sDataType == "BIT")
                                                {
                                                    Int32.TryParse(entryItem.sSize, out size);
                                                }
                                            }
                                            else
                                            { 
                                                //dummy inputs
                                                
                                                axFlag = AccessRight.NoAccess;
                                                // Example: with 3 input channels already made, the
                                                // next gap channel is "DummyIn3".
                                                tmpName = "DummyIn" + inputpos.ToString();
                                                chanselName = "---";
                                                Int32.TryParse(entryItem.sSize, out size);
                                                if (rest > 0)
                                                {
                                                    rest -= size;
                                                    continue;
                                                }
                                                if (sDataType == null)
                                                { 
                                                    if (uiBitPos % 8 == 0)
                                                    {
                                                        switch (size)
                                                        {
                                                            case 8:
                                                                sDataType = "USINT";
                                                                size = size / 8;
                                                                break;
                                                            case 16:
                                                                sDataType = INT_TYPE;
                                                                size = size / 16;
                                                                break;
                                                            case 32:
                                                                sDataType = "DWORD";
                                                                size = size / 32;
                                                                break;
                                                            default:
                                                                sDataType = "BIT";
                                                                break;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        sDataType = "BIT";
                                                    }
                                                }
                                                else
                                                {
                                                    int unitSize;
                                                    InOutType.ConvertTypes(sDataType, out unitSize, false);
                                                    // Example: a typed 32-bit gap of an 8-bit unit type
                                                    // gives 4 input channels.
                                                    size = size / unitSize;
                                                }
                                            }

                                            for (int i = 0; i < size; i++)
                                            {
                                                string SysType;
                                                int datatypeSize = 0;
                                                IBuilderStringRef siChannelName = builder.AddStringRef(ETCConstants.LANG_E, tmpName, chanselName);
                                                settingTypeSyncPA = InOutType.CreateInOutType(sDataType, builder, out SysType, out datatypeSize);
                                                if (SysType.StartsWith(PREFIX_STD))
                                                {
                                                    settingTypeSyncPA.SetDefaultValue("0");
                                                }
                                                // Input channel ids run consecutively from ETC_INP +
                                                // 1, with their own counter separate from the
                                                // outputs.
                                                IBuilderParameter paramChannel = paramSect.AddParameter((int)(baseIndex + inputpos + 1), SysType, siChannelName, settingTypeSyncPA);
                                                paramChannel.SetAttributeOfflineAccess(axFlag);
                                                paramChannel.SetAttributeOnlineAccess(axFlag);
                                                paramChannel.SetAttributeDownload(true);
                                                paramChannel.SetAttributeChannel((ChannelType)ChannelType.Input);
                                                paramChannel.SetDescription(siChannelName);
                                                if (bIsSafetyChannel && paramChannel is IBuilderParameter4)
                                                {
                                                    (paramChannel as IBuilderParameter4).SetLogicalParameter(true);
                                                }

                                                int entrySize = 0;
                                                Int32.TryParse(entryItem.sSize, out entrySize);
                                                if (datatypeSize > entrySize)
                                                {
                                                    rest = datatypeSize - entrySize;
                                                }
                                                inputpos++;
                                            }
                                        }
                                        // As for outputs, uiBitPos advances for every entry with a
                                        // non-empty sDefault, and consumed gaps skip it through
                                        // the continue.
                                        if(uint.TryParse(entryItem.sSize, out uiloc))
                                        {
                                            uiBitPos += uiloc;
                                        }

                                    }
                                }
                            }
                        }
                    }
                }

                // Map parameters are only added when at least one channel exists, and both the
                // count and info parameters hold the channel total.
                if (outputpos > 0)
                {
                    // Map output
                    IBuilderStringRef builderStringRef9 = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_MAPNUMBEROFOUTPUTS, ETCConstants.ETC_NAME_MAPNUMBEROFOUTPUTS);

                    builderValueType12 = builder.CreateValueType(PREFIX_STD_DWORD);
                    // The count and info parameters both hold outputpos. The address, length,
                    // start bit and end bit that follow are fixed defaults and are not derived
                    // from channels.
                    builderValueType12.SetDefaultValue(Convert.ToString(outputpos));

                    builderParameter12 = builderParameterSection0.AddParameter((int)ETCConstants.ETC_MAPNUMBEROFOUTPUTS, PREFIX_STD_DWORD, builderStringRef9, builderValueType12);
                    builderParameter12.SetAttributeOfflineAccess((AccessRight)AccessRight.ReadWrite);
                    builderParameter12.SetAttributeDownload(true);
                    builderParameter12.SetDescription(builderStringRef9);

                    IBuilderStringRef builderStringRef10 = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_OUTPUTINFO, ETCConstants.ETC_NAME_NUMBEROFOUTPUTINFO);

                    builderValueType12 = builder.CreateValueType(PREFIX_STD_DWORD);
                    builderValueType12.SetDefaultValue(Convert.ToString(outputpos));

                    builderParameter12 = builderParameterSection0.AddParameter((int)ETCConstants.ETC_MAPNUMBEROFOUTPUTINFOS, PREFIX_STD_DWORD, builderStringRef10, builderValueType12);
                    builderParameter12.SetAttributeOfflineAccess((AccessRight)AccessRight.ReadWrite);
                    builderParameter12.SetAttributeDownload(true);
                    builderParameter12.SetDescription(builderStringRef10);

                    IBuilderStringRef builderStringRef11 = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_PHYSADDROF1OUTPUT, ETCConstants.ETC_NAME_PHYADDOF1OUTPUT);

                    builderValueType12 = builder.CreateValueType(PREFIX_STD_DWORD);
                    builderValueType12.SetDefaultValue("3840");

                    builderParameter12 = builderParameterSection0.AddParameter((int)ETCConstants.ETC_PHYSICALADDRESSOF1_OUTPUT, PREFIX_STD_DWORD, builderStringRef11, builderValueType12);
                    builderParameter12.SetAttributeOfflineAccess((AccessRight)AccessRight.ReadWrite);
                    builderParameter12.SetAttributeDownload(true);
                    builderParameter12.SetDescription(builderStringRef11);

                    IBuilderStringRef builderStringRef12 = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_LENGTHOF1OUTPUT, ETCConstants.ETC_NAME_LENGTHOF1OUTPUT);

                    builderValueType12 = builder.CreateValueType(PREFIX_STD_DWORD);
                    builderValueType12.SetDefaultValue("1");

                    builderParameter12 = builderParameterSection0.AddParameter((int)ETCConstants.ETC_LENGTHFIRSTOUTPUT, PREFIX_STD_DWORD, builderStringRef12, builderValueType12);
                    builderParameter12.SetAttributeOfflineAccess((AccessRight)AccessRight.ReadWrite);
                    builderParameter12.SetAttributeDownload(true);
                    builderParameter12.SetDescription(builderStringRef12);

                    IBuilderStringRef builderStringRef13 = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_STARTBITOF1OUTPUT, ETCConstants.ETC_NAME_STARTBITOFFIRSTOUTPUT);

                    builderValueType12 = builder.CreateValueType(PREFIX_STD_DWORD);
                    builderValueType12.SetDefaultValue("0");

                    builderParameter12 = builderParameterSection0.AddParameter((int)ETCConstants.ETC_STARTBITFIRSTOUTPUT, PREFIX_STD_DWORD, builderStringRef13, builderValueType12);
                    builderParameter12.SetAttributeOfflineAccess((AccessRight)AccessRight.ReadWrite);
                    builderParameter12.SetAttributeDownload(true);
                    builderParameter12.SetDescription(builderStringRef13);

                    IBuilderStringRef builderStringRef14 = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_ENDBITOF1OUTPUT, ETCConstants.ETC_NAME_ENDBITOFFIRSTOUTPUT);

                    builderValueType12 = builder.CreateValueType(PREFIX_STD_DWORD);
                    builderValueType12.SetDefaultValue("7");

                    builderParameter12 = builderParameterSection0.AddParameter((int)ETCConstants.ETC_ENDBITFIRSTOUTPUT, PREFIX_STD_DWORD, builderStringRef14, builderValueType12);
                    builderParameter12.SetAttributeOfflineAccess((AccessRight)AccessRight.ReadWrite);
                    builderParameter12.SetAttributeDownload(true);
                    builderParameter12.SetDescription(builderStringRef14);
                }
                if (inputpos > 0)
                {
                    // Map input
                    IBuilderStringRef builderStringRef15 = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_MAPNUMBEROFINPUTS, ETCConstants.ETC_NAME_MAPNUMBEROFINPUTS);

                    builderValueType12 = builder.CreateValueType(PREFIX_STD_DWORD);
                    // The input map mirrors the output map, using inputpos and its own ids with
                    // the same fixed defaults.
                    builderValueType12.SetDefaultValue(Convert.ToString(inputpos));

                    builderParameter12 = builderParameterSection0.AddParameter((int)ETCConstants.ETC_MAPNUMBEROFINPUTS, PREFIX_STD_DWORD, builderStringRef15, builderValueType12);
                    builderParameter12.SetAttributeOfflineAccess((AccessRight)AccessRight.ReadWrite);
                    builderParameter12.SetAttributeDownload(true);
                    builderParameter12.SetDescription(builderStringRef15);

                    IBuilderStringRef builderStringRef16 = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_INPUTINFO, ETCConstants.ETC_NAME_NUMBEROFINPUTINFO);

                    builderValueType12 = builder.CreateValueType(PREFIX_STD_DWORD);
                    builderValueType12.SetDefaultValue(Convert.ToString(inputpos));

                    builderParameter12 = builderParameterSection0.AddParameter((int)ETCConstants.ETC_MAPNUMBEROFINPUTSINFOS, PREFIX_STD_DWORD, builderStringRef16, builderValueType12);
                    builderParameter12.SetAttributeOfflineAccess((AccessRight)AccessRight.ReadWrite);
                    builderParameter12.SetAttributeDownload(true);
                    builderParameter12.SetDescription(builderStringRef16);

                    IBuilderStringRef builderStringRef17 = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_PHYSADDROF1INPUT, ETCConstants.ETC_NAME_PHYADDOF1INPUT);

                    builderValueType12 = builder.CreateValueType(PREFIX_STD_DWORD);
                    builderValueType12.SetDefaultValue("3840");

                    builderParameter12 = builderParameterSection0.AddParameter((int)ETCConstants.ETC_PHYSICALADDRESSOF1_INPUT, PREFIX_STD_DWORD, builderStringRef17, builderValueType12);
                    builderParameter12.SetAttributeOfflineAccess((AccessRight)AccessRight.ReadWrite);
                    builderParameter12.SetAttributeDownload(true);
                    builderParameter12.SetDescription(builderStringRef17);

                    IBuilderStringRef builderStringRef18 = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_LENGTHOF1INPUT, ETCConstants.ETC_NAME_LENGTHOF1INPUT);

                    builderValueType12 = builder.CreateValueType(PREFIX_STD_DWORD);
                    builderValueType12.SetDefaultValue("1");

                    builderParameter12 = builderParameterSection0.AddParameter((int)ETCConstants.ETC_LENGTHFIRSTINPUT, PREFIX_STD_DWORD, builderStringRef18, builderValueType12);
                    builderParameter12.SetAttributeOfflineAccess((AccessRight)AccessRight.ReadWrite);
                    builderParameter12.SetAttributeDownload(true);
                    builderParameter12.SetDescription(builderStringRef18);

                    IBuilderStringRef builderStringRef19 = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_STARTBITOF1INPUT, ETCConstants.ETC_NAME_STARTBITOFFIRSTINPUT);

                    builderValueType12 = builder.CreateValueType(PREFIX_STD_DWORD);
                    builderValueType12.SetDefaultValue("0");

                    builderParameter12 = builderParameterSection0.AddParameter((int)ETCConstants.ETC_STARTBITFIRSTINPUT, PREFIX_STD_DWORD, builderStringRef19, builderValueType12);
                    builderParameter12.SetAttributeOfflineAccess((AccessRight)AccessRight.ReadWrite);
                    builderParameter12.SetAttributeDownload(true);
                    builderParameter12.SetDescription(builderStringRef19);

                    IBuilderStringRef builderStringRef20 = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_ENDBITOF1INPUT, ETCConstants.ETC_NAME_ENDBITOFFIRSTINPUT);

                    builderValueType12 = builder.CreateValueType(PREFIX_STD_DWORD);
                    builderValueType12.SetDefaultValue("7");

                    builderParameter12 = builderParameterSection0.AddParameter((int)ETCConstants.ETC_ENDBITFIRSTINPUT, PREFIX_STD_DWORD, builderStringRef20, builderValueType12);
                    builderParameter12.SetAttributeOfflineAccess((AccessRight)AccessRight.ReadWrite);
                    builderParameter12.SetAttributeDownload(true);
                    builderParameter12.SetDescription(builderStringRef20);
                }

                // The SDO struct types must exist before the SDO value types below are created
                // from them.
                CreateSdoStructs(builder, false);

                #region SDO
                if (dev.mlbx.Count > 0) //there should only be maximum one mailbox section
                {
                    MLBX mlbx = (MLBX)dev.mlbx[0];
                    if (mlbx.bIsCoE)
                    {
                        // A CoE device with no init commands still gets an SDO section with a
                        // count of 0.
                        if (mlbx.CoeInitcomand == null || mlbx.CoeInitcomand.Length == 0)
                        {
                            //add the empty section - if we have any init commands the section is added with them
                            IBuilderStringRef siDisplayedSDOSection = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETERSECTION_SDO, ETCConstants.ETC_PARAMETERSECTION_SDO);
                            IBuilderParameterSection secSDO = builderConnector.AddParameterSection(siDisplayedSDOSection);
                            IBuilderStringRef siNumberOfSDOCmds = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_SDO_CONFIG, ETCConstants.ETC_NAME_NUMBER_OF_SDO_CONFIGS);
                            builderValueType12 = builder.CreateValueType(PREFIX_STD_UINT);
                            builderValueType12.SetDefaultValue("0");
                            builderParameter12 = secSDO.AddParameter((int)ETCConstants.ETC_NUMBER_OF_SDO_ADDRESS, PREFIX_STD_UINT, siNumberOfSDOCmds, builderValueType12);
                            builderParameter12.SetAttributeDownload(true);
                            builderParameter12.SetDescription(siNumberOfSDOCmds);
                        }
                    }

                    // fc parses IEC literal text into numbers, and tc formats numbers back as IEC
                    // integer literals for the struct values.
                    if (mlbx.CoeInitcomand != null && mlbx.CoeInitcomand.Length > 0)
                    {
                        IConverterFromIEC fc = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
                        IConverterToIEC tc = (IConverterToIEC)APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.NoLibraryFB);

                        IBuilderStringRef siDisplayedSDOSection = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETERSECTION_SDO, ETCConstants.ETC_PARAMETERSECTION_SDO);
                        IBuilderParameterSection secSDO = builderConnector.AddParameterSection(siDisplayedSDOSection);
                        IBuilderStringRef siNumberOfSDOCmds = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_SDO_CONFIG, ETCConstants.ETC_NAME_NUMBER_OF_SDO_CONFIGS);
                        string number = Convert.ToString(mlbx.CoeInitcomand.Length);
                        builderValueType12 = builder.CreateValueType(PREFIX_STD_UINT);
                        builderValueType12.SetDefaultValue(number);
                        builderParameter12 = secSDO.AddParameter((int)ETCConstants.ETC_NUMBER_OF_SDO_ADDRESS, PREFIX_STD_UINT, siNumberOfSDOCmds, builderValueType12);
                        builderParameter12.SetAttributeDownload(true);
                        builderParameter12.SetDescription(siNumberOfSDOCmds);
                        for (int i = 0; i < mlbx.CoeInitcomand.Length; i++)
                        {
                            string value;
                            UInt32 Index = 0;
                            UInt16 Subindex = 0;
                            UInt32 Value = 0;
                            UInt16 size = 0;
                            // A malformed index, subindex or data string is traced. The command is
                            // still emitted with the values parsed so far, and the rest stay 0.
                            try
                            {
                                value = mlbx.CoeInitcomand[i].sIndex;
                                // Example: "#x1C12" becomes "16#1C12", which the IEC converter can
                                // parse.
                                value = value.Replace("#x", "16#");
                                ConvertHelper.ConvertToUInt32(fc, value, out Index);
                                value = mlbx.CoeInitcomand[i].sSubIndex;
                                value = value.Replace("#x", "16#");
                                UInt16 temp;
                                ConvertHelper.ConvertToUInt16(fc, value, out temp);
                                Subindex = temp;
                                value = mlbx.CoeInitcomand[i].sData;
                                // size is in bits, with one hex digit per 4 bits. Example: data
                                // "E803" gives size 16.
                                size = (UInt16)(value.Length * 4);
                                // For complete access, Value stays 0. The data then only reaches
                                // the device through the byte-array parameter added below.
                                if (mlbx.CoeInitcomand[i].bCompleteAccess == false)
                                {
                                    string data2 = "";
                                    for (int j = 0; j < value.Length; j += 2)
                                    {
                                        if (value.Length > j + 1)
                                        {
                                            // Non-complete-access data is stored little endian in
                                            // the ESI file, so byte pairs are reversed before
                                            // parsing. Example: "E803" becomes "03E8", which gives
                                            // 1000. An odd trailing nibble is taken as a single
                                            // digit.
                                            data2 = value.Substring(j, 2) + data2;
                                        }
                                        else
                                        {
                                            data2 = value.Substring(j, 1) + data2;
                                        }
                                    }
                                    data2 = "16#" + data2;
                                    ConvertHelper.ConvertToUInt32(fc, data2, out Value);
                                }
                            }
                            catch (Exception e)
                            {
                                System.Diagnostics.Trace.TraceError(e.Message);
                            }
                            builderValueType12 = builder.CreateValueType(ETCConstants.CAN_STRUCT_SDO);
                            // The index is written as a UINT literal and the subindex as a USINT
                            // literal, both through tc.
                            builderValueType12.AddElementValue(ETCConstants.CAN_PARAMETER_SDO_INDEX, tc.GetInteger(Index, TypeClass.UINT));
                            builderValueType12.AddElementValue(ETCConstants.CAN_PARAMETER_SDO_SUBINDEX, tc.GetInteger((Subindex), TypeClass.USINT));
                            builderValueType12.AddElementValue(ETCConstants.CAN_PARAMETER_SDO_VALUE, Convert.ToString(Value));
                            builderValueType12.AddElementValue(ETCConstants.CAN_PARAMETER_SDO_SIZE, Convert.ToString(size));
                            builderValueType12.AddElementValue(ETCConstants.CAN_PARAMETER_SDO_ABORTIFERROR, "FALSE");
                            builderValueType12.AddElementValue(ETCConstants.CAN_PARAMETER_SDO_JUMPTOLINE, "FALSE");
                            builderValueType12.AddElementValue(ETCConstants.CAN_PARAMETER_SDO_LINE, Convert.ToString(0));
                            builderValueType12.AddElementValue(ETCConstants.CAN_PARAMETER_SDO_COMPLETE, Convert.ToString(mlbx.CoeInitcomand[i].bCompleteAccess));
                            byte trans = 0;
                            // Transition codes map to 0..4. An unknown or null code falls through
                            // with trans left at 0, which is the same value as "PS".
                            switch (mlbx.CoeInitcomand[i].sTransition)
                            {
                                case "PS":
                                    trans = 0;
                                    break;
                                case "SO":
                                    trans = 1;
                                    break;
                                case "SP":
                                    trans = 2;
                                    break;
                                case "OP":
                                    trans = 3;
                                    break;
                                case "OS":
                                    trans = 4;
                                    break;
                            }
                            builderValueType12.AddElementValue(ETCConstants.CAN_PARAMETER_SDO_TRANSITION, Convert.ToString(trans));
                            string sCommandName = mlbx.CoeInitcomand[i].sComment;
                            if (sCommandName == null || sCommandName == string.Empty)
                            {
                                // Example: the first command without a comment is named
                                // "Command_0".
                                sCommandName = string.Format("Command_{0}", i);
                            }
                            IBuilderStringRef siCommandName = builder.AddStringRef(ETCConstants.LANG_E, "Name" + i.ToString(), sCommandName);
                            // Command i goes to ETC_SDO_START_ADDRESS + i, so ids follow the order
                            // of the ESI's init commands.
                            builderParameter12 = secSDO.AddParameter((int)ETCConstants.ETC_SDO_START_ADDRESS + i, ETCConstants.CAN_STRUCT_SDO, siCommandName, builderValueType12);
                            if (mlbx.CoeInitcomand[i].sComment != null && mlbx.CoeInitcomand[i].sComment != "")
                            {
                                IBuilderStringRef builderStringRef1 = builder.AddStringRef(ETCConstants.LANG_E, "Comment" + i.ToString(), mlbx.CoeInitcomand[i].sComment);
                                builderParameter12.SetDescription(builderStringRef1);
                            }
                            builderParameter12.SetAttributeDownload(true);

                            // Values wider than 32 bits, or complete-access writes, do not fit the
                            // DWORD value field. They get an additional byte-array parameter at
                            // the extended address with the same index i.
                            if (mlbx.CoeInitcomand[i].bCompleteAccess == true || size > 32)
                            {
                                value = mlbx.CoeInitcomand[i].sData;
                                StringBuilder data = new StringBuilder();
                                for (int j = 0; j < value.Length; j += 2)
                                {
                                    if (data.Length > 0)
                                    {
                                        data.Append(",");
                                    }
                                    // Example: data "E8030000" gives [16#E8,16#03,16#00,16#00] in
                                    // file order. Unlike Value, the byte pairs are not reversed.
                                    data.Append("16#" + value.Substring(j, 2));
                                }
                                string bootstrap;
                                bootstrap = "[" + data.ToString() + "]";
                                // The array bound is the byte count minus one. Example: 8 hex
                                // digits give ARRAY[0..3].
                                string parArray = string.Format("std:ARRAY[0..{0}] OF BYTE", (value.Length / 2) - 1);
                                builderValueType12 = builder.CreateValueType(parArray);
                                builderValueType12.SetDefaultValue(bootstrap);

                                builderParameter12 = secSDO.AddParameter((int)ETCConstants.ETC_SDO_START_ADDRESS_EXTENDED + i, parArray, siCommandName, builderValueType12);
                                builderParameter12.SetAttributeDownload(true);
                            }
                        }
                    }
                }
                #endregion SDO

                // The IDN struct types must exist before the SoE value types below.
                CreateIdnStructs(builder);

                #region SERCOS
                if (dev.mlbx.Count > 0) //there should only be maximum one mailbox section
                {
                    MLBX mlbx = (MLBX)dev.mlbx[0];

                    if (mlbx.SoeInitcomand != null && mlbx.SoeInitcomand.Length > 0)
                    {
                        IConverterFromIEC fc = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
                        IConverterToIEC tc = (IConverterToIEC)APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.NoLibraryFB);

                        IBuilderStringRef siDisplayedIDNSection = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETERSECTION_IDN, ETCConstants.ETC_PARAMETERSECTION_IDN);
                        IBuilderParameterSection secSDO = builderConnector.AddParameterSection(siDisplayedIDNSection);
                        IBuilderStringRef siNumberOfIDNCmds = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_IDN_CONFIG, ETCConstants.ETC_NAME_NUMBER_OF_IDN_CONFIGS);
                        string number = Convert.ToString(mlbx.SoeInitcomand.Length);
                        builderValueType12 = builder.CreateValueType(PREFIX_STD_UINT);
                        builderValueType12.SetDefaultValue(number);
                        builderParameter12 = secSDO.AddParameter((int)ETCConstants.ETC_NUMBER_OF_IDN_ADDRESS, PREFIX_STD_UINT, siNumberOfIDNCmds, builderValueType12);
                        builderParameter12.SetAttributeDownload(true);
                        builderParameter12.SetDescription(siNumberOfIDNCmds);
                        for (int i = 0; i < mlbx.SoeInitcomand.Length; i++)
                        {
                            string value;
                            UInt32 IDN = 0;
                            UInt32 Value = 0;
                            UInt16 size = 0;
                            try
                            {
                                value = mlbx.SoeInitcomand[i].sIDN;
                                // Example: an IDN "#x0024" becomes "16#0024" before parsing.
                                value = value.Replace("#x", "16#");
                                ConvertHelper.ConvertToUInt32(fc, value, out IDN);
                                value = mlbx.SoeInitcomand[i].sData;
                                size = (UInt16)(value.Length * 4);
                                // SoE data of up to 32 bits is packed into Value with byte order
                                // reversed. Unlike the CoE path, the loop takes two characters at
                                // a time, so an odd-length string would throw inside the try and
                                // leave Value at 0.
                                if (size <= 32)
                                {
                                    string data2 = "";
                                    for (int j = 0; j < value.Length; j += 2)
                                    {
                                        // Example: data "0A00" becomes "000A" and then Value 10.
                                        data2 = value.Substring(j, 2) + data2;
                                    }
                                    data2 = "16#" + data2;
                                    ConvertHelper.ConvertToUInt32(fc, data2, out Value);
                                }
                            }
                            catch (Exception e)
                            {
                                System.Diagnostics.Trace.TraceError(e.Message);
                            }
                            builderValueType12 = builder.CreateValueType(ETCConstants.SERCOS_STRUCT_IDN);
                            // The IDN is written as a UINT literal, and the channel number iChn is
                            // copied as it stands.
                            builderValueType12.AddElementValue(ETCConstants.SERCOS_PARAMETER_SOE_IDN, tc.GetInteger(IDN, TypeClass.UINT));
                            builderValueType12.AddElementValue(ETCConstants.SERCOS_PARAMETER_SOE_VALUE, Convert.ToString(Value));
                            builderValueType12.AddElementValue(ETCConstants.SERCOS_PARAMETER_SOE_SIZE, Convert.ToString(size));
                            builderValueType12.AddElementValue(ETCConstants.SERCOS_PARAMETER_SOE_ABORTIFERROR, "FALSE");
                            builderValueType12.AddElementValue(ETCConstants.SERCOS_PARAMETER_SOE_JUMPTOLINE, "FALSE");
                            builderValueType12.AddElementValue(ETCConstants.SERCOS_PARAMETER_SOE_LINE, Convert.ToString(0));
                            builderValueType12.AddElementValue(ETCConstants.SERCOS_PARAMETER_SOE_CHN, Convert.ToString(mlbx.SoeInitcomand[i].iChn));
                            byte trans = 0;
                            switch (mlbx.SoeInitcomand[i].sTransition)
                            {
                                case "PS":
                                    trans = 0;
                                    break;
                                case "SO":
                                    trans = 1;
                                    break;
                                case "SP":
                                    trans = 2;
                                    break;
                                case "OP":
                                    trans = 3;
                                    break;
                                case "OS":
                                    trans = 4;
                                    break;
                            }
                            builderValueType12.AddElementValue(ETCConstants.SERCOS_PARAMETER_SOE_TRANSITION, Convert.ToString(trans));
                            string sCommandName = mlbx.SoeInitcomand[i].sComment;
                            if (sCommandName == null || sCommandName == string.Empty)
                            {
                                sCommandName = string.Format("Command_{0}", i);
                            }
                            IBuilderStringRef siCommandName = builder.AddStringRef(ETCConstants.LANG_E, "Name" + i.ToString(), sCommandName);
                            // Command i goes to ETC_IDN_START_ADDRESS + i. The parameter keeps the
                            // name chosen above even when only a byte array follows.
                            builderParameter12 = secSDO.AddParameter((int)ETCConstants.ETC_IDN_START_ADDRESS + i, ETCConstants.SERCOS_STRUCT_IDN, siCommandName, builderValueType12);
                            if (mlbx.SoeInitcomand[i].sComment != null && mlbx.SoeInitcomand[i].sComment != "")
                            {
                                IBuilderStringRef builderStringRef1 = builder.AddStringRef(ETCConstants.LANG_E, "Comment" + i.ToString(), mlbx.SoeInitcomand[i].sComment);
                                builderParameter12.SetDescription(builderStringRef1);
                            }
                            builderParameter12.SetAttributeDownload(true);
                            // Longer SoE data is also emitted as a byte array at the extended IDN
                            // address.
                            if (size > 32)
                            {
                                value = mlbx.SoeInitcomand[i].sData;
                                StringBuilder data = new StringBuilder();
                                for (int j = 0; j < value.Length; j += 2)
                                {
                                    if (data.Length > 0)
                                    {
                                        data.Append(",");
                                    }
                                    data.Append("16#" + value.Substring(j, 2));
                                }
                                string bootstrap = "[" + data.ToString() + "]";
                                // Example: 12 hex digits give ARRAY[0..5] OF BYTE with six 16#
                                // elements.
                                string parArray = string.Format("std:ARRAY[0..{0}] OF BYTE", (value.Length / 2) - 1);
                                builderValueType12 = builder.CreateValueType(parArray);
                                builderValueType12.SetDefaultValue(bootstrap);

                                builderParameter12 = secSDO.AddParameter((int)ETCConstants.ETC_IDN_START_ADDRESS_EXTENDED + i, parArray, siCommandName, builderValueType12);
                                builderParameter12.SetAttributeDownload(true);
                            }
                        }
                    }
                }
                #endregion SERCOS

                // The ESI file itself is always referenced under the common XML key. The
                // dictionary, diag and EDS files are added only when named.
                IBuilderFileRef builderStringRef21 = builder.AddFileRef(null, PREFIX_LOCAL, "XMLFile", dev.sFileName);

                builderInfo.AddFileRef(ETCConstants.FILEKEY_COMMON_XML, builderStringRef21);

                if ( !string.IsNullOrEmpty(dev.stDictionaryFile) )
                {
                    builderStringRef21 = builder.AddFileRef(null, PREFIX_LOCAL, "XMLDictFile", dev.stDictionaryFile);

                    builderInfo.AddFileRef(ETCConstants.FILEKEY_COMMON_XML_DICT, builderStringRef21);
                }

                if(!string.IsNullOrEmpty(dev.stDiagFile))
                {
                    builderStringRef21 = builder.AddFileRef(null, PREFIX_LOCAL, "XMLDiagFile", dev.stDiagFile);

                    builderInfo.AddFileRef(ETCConstants.FILEKEY_COMMON_XML_DIAG, builderStringRef21);
                }

                if (dev.mlbx.Count > 0) //there should only be maximum one mailbox section
                {
                    String stEDSFile = string.Empty;
                    try
                    {
                        // The try covers reading the EDS name from the first mailbox entry. A
                        // failure is traced, and no EDS reference is added.
                        stEDSFile = ((MLBX)dev.mlbx[0]).stEDSFile;
                    }
                    catch (Exception e)
                    {
                        System.Diagnostics.Trace.TraceError(e.Message);
                    }
                    if (stEDSFile != null && stEDSFile != string.Empty)
                    {
                        // Only the file name is kept, so any directory in stEDSFile is dropped
                        // from the reference.
                        String stFileName = Path.GetFileName(stEDSFile);
                        builderStringRef21 = builder.AddFileRef(null, PREFIX_LOCAL, "EDSFile", stFileName);

                        builderInfo.AddFileRef(ETCConstants.FILEKEY_COMMON_EDS, builderStringRef21);
                    }

                }

                // DoStarTopology receives the port list built near the start and runs after all
                // other elements, just before the build.
                DoStarTopology(builder, builderDevice, dev, liPorts);


                // The description is only written when a slave connector exists. Otherwise nothing
                // is written to the stream.
                builder.BuildDeviceDescription(stream);
            }
        }
    }
}
