/*
 * Translates a parsed EtherCAT device's sync manager list into a parameter section of a device
 * description, using the builder and connector handed in by the caller. A header parameter carries
 * the sync manager count, and a "Sync" struct type with eight components is declared, each
 * component paired with a language string reference. Each ETCSM in dev.sm is then classified by
 * its sType and written as one "Sync" value under consecutive parameter IDs. Input and output sync
 * managers get their length from the bit sizes of the PDO entries that point at the sync manager's
 * position in dev.sm, not from the sync manager's own size.
 */
using System;
using System.Globalization;
using System.Linq;


namespace PELTELOR.ElreVia.Ethercat
{
    public partial class EthercatDeviceDescriptionConverter : DeviceEditorEthercat.IAdditionalEtherCATDevDescConverter, DeviceObject.IDeviceDescriptionConverter, DeviceObject.IDeviceDescriptionConverter4, DeviceObject.IDeviceDescriptionConverter3, DeviceObject.IDeviceDescriptionConverter2, DeviceObject.IDeviceDescriptionConverterMessages
    {
        /// <summary>
        /// Adds the sync section to connector and fills it; string refs and types go to builder, so
        /// the builder and connector must belong to the same description being built.
        /// </summary>
        internal void CreateSyncman(DeviceObject.DeviceDescriptionBuilder.IBuilder3 builder, DeviceObject.DeviceDescriptionBuilder.IBuilderConnector2 connector, ETCDevice dev)
        {
            // The section title and all later string refs use ETCConstants.LANG_E, so only that
            // language is registered here.
            DeviceObject.DeviceDescriptionBuilder.IBuilderStringRef sectionRef = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETERSECTION_SYNC, ETCConstants.ETC_PARAMETERSECTION_SYNC);
            DeviceObject.DeviceDescriptionBuilder.IBuilderParameterSection syncSection = connector.AddParameterSection(sectionRef);

            DeviceObject.DeviceDescriptionBuilder.IBuilderStringRef parAdrRef = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_SYNCMANPARAADR, ETCConstants.ETC_NAME_SYNCMANPARAADR);
            DeviceObject.DeviceDescriptionBuilder.IBuilderValueType adrValType = builder.CreateValueType(PREFIX_STD_DWORD);
            // The default of this first parameter is the device's sync manager count, so it holds
            // a count rather than an address even though it is built as a DWORD.
            adrValType.SetDefaultValue(dev.nNumberofSYNCMs.ToString());
            // This parameter takes the base ID ETC_SYNCMANPARAADR; every Sync parameter below is
            // numbered from it upward, so no other parameter in this section may use those
            // following IDs.
            DeviceObject.DeviceDescriptionBuilder.IBuilderParameter adrPar = syncSection.AddParameter((int)ETCConstants.ETC_SYNCMANPARAADR, PREFIX_STD_DWORD, parAdrRef, adrValType);
            adrPar.SetAttributeDownload(true);
            adrPar.SetDescription(parAdrRef);


            // ---------------------------------- Sync Manager -----------------------------------
            DeviceObject.DeviceDescriptionBuilder.IBuilderStringRef syncNameRef = builder.AddStringRef(ETCConstants.LANG_E, "Sync", "Sync ");
            // Struct type declared once and shared by every Sync parameter; element values below
            // are matched to these components by name.
            DeviceObject.DeviceDescriptionBuilder.IBuilderStructType syncType = builder.AddStructType("Sync");

            DeviceObject.DeviceDescriptionBuilder.IBuilderStringRef nSMRef = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_SYNC_PHYSADDR, ETCConstants.ETC_NAME_SYNC_PHYSADDR);
            DeviceObject.DeviceDescriptionBuilder.IBuilderStringRef nSMLengthRef = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_SYNC_LENGTH, ETCConstants.ETC_NAME_SYNC_LENGTH);
            DeviceObject.DeviceDescriptionBuilder.IBuilderStringRef nSMFlagTypeRef = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_SYNC_FLAGTYPE, ETCConstants.ETC_NAME_SYNC_FLAGTYPE);
            DeviceObject.DeviceDescriptionBuilder.IBuilderStringRef nSMFlagEventRef = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_SYNC_FLAGEVENT, ETCConstants.ETC_NAME_SYNC_FLAGEVENT);
            DeviceObject.DeviceDescriptionBuilder.IBuilderStringRef nSMFlagCtrlRef = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_SYNC_FLAGCTRL, ETCConstants.ETC_NAME_SYNC_FLAGCTRL);
            DeviceObject.DeviceDescriptionBuilder.IBuilderStringRef nTypeRef = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_SYNC_TYPE, ETCConstants.ETC_NAME_SYNC_TYPE);
            DeviceObject.DeviceDescriptionBuilder.IBuilderStringRef nVirtualRef = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_SYNC_VIRTUAL, ETCConstants.ETC_NAME_SYNC_VIRTUAL);
            DeviceObject.DeviceDescriptionBuilder.IBuilderStringRef nOpOnlyRef = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_SYNC_OPONLY, ETCConstants.ETC_NAME_SYNC_OPONLY);

            // Component order here fixes the layout of the struct: address as WORD, length as
            // UINT, then six BYTE fields.
            syncType.AddComponent(ETCConstants.ETC_PARAMETER_SYNC_PHYSADDR, PREFIX_STD_WORD, null, nSMRef).SetDescription(nSMRef);
            syncType.AddComponent(ETCConstants.ETC_PARAMETER_SYNC_LENGTH, PREFIX_STD_UINT, null, nSMLengthRef).SetDescription(nSMLengthRef);
            syncType.AddComponent(ETCConstants.ETC_PARAMETER_SYNC_FLAGTYPE, PREFIX_STD_BYTE, null, nSMFlagTypeRef).SetDescription(nSMFlagTypeRef);
            syncType.AddComponent(ETCConstants.ETC_PARAMETER_SYNC_FLAGEVENT, PREFIX_STD_BYTE, null, nSMFlagEventRef).SetDescription(nSMFlagEventRef);
            syncType.AddComponent(ETCConstants.ETC_PARAMETER_SYNC_FLAGCTRL, PREFIX_STD_BYTE, null, nSMFlagCtrlRef).SetDescription(nSMFlagCtrlRef);
            syncType.AddComponent(ETCConstants.ETC_PARAMETER_SYNC_TYPE, PREFIX_STD_BYTE, null, nTypeRef).SetDescription(nTypeRef);

            // The VIRTUAL and OPONLY components get values only in the input/output branch; the
            // other branches leave them unset in their value.
            syncType.AddComponent(ETCConstants.ETC_PARAMETER_SYNC_VIRTUAL, PREFIX_STD_BYTE, null, nVirtualRef).SetDescription(nVirtualRef);
            syncType.AddComponent(ETCConstants.ETC_PARAMETER_SYNC_OPONLY, PREFIX_STD_BYTE, null, nOpOnlyRef).SetDescription(nOpOnlyRef);

            // ---------------------------------- Index-Size-Len -----------------------------------

            /*
             * new way to calculate Size 
             * because in some devices the sizes are not correct in SM-section.
             * ==> we take it from the PDO INPUT and Output VariableSring [bytes] <==
             */

            UInt32 nRet = ETCConstants.ETC_SYNCMANPARAADR;
            // i is the zero-based position of sm in dev.sm and advances for every entry, including
            // those that produce no parameter, so PDO entries must refer to that raw position.
            int i = 0;
            foreach (ETCSM sm in dev.sm)
            {
                // Catches every type outside the seven named ones, such as "CCIN"; sType must be
                // non-null here, as every test calls ToUpperInvariant on it.
                if (sm.sType.ToUpperInvariant() != "MBOXSTATE" && sm.sType.ToUpperInvariant() != "OUTPUTS" && sm.sType.ToUpperInvariant() != "INPUTS"
                    && sm.sType.ToUpperInvariant() != "MBOXIN" && sm.sType.ToUpperInvariant() != "MBOXOUT" && sm.sType.ToUpperInvariant() != "DYNAMICOUTPUTS" && sm.sType.ToUpperInvariant() != "DYNAMICINPUTS")
                {
                    // nRet is incremented before use, so the first Sync parameter gets base ID +
                    // 1, the next + 2, in the order they are added.
                    nRet++;
                    adrValType = builder.CreateValueType("Sync");
                    int nStart = 0;
                    // The start address is read as hex and written as decimal, e.g. "1000" becomes
                    // "4096"; text that does not parse as hex digits leaves nStart at 0.
                    int.TryParse(sm.sStartAddress, NumberStyles.HexNumber, null, out nStart);
                    adrValType.AddElementValue(ETCConstants.ETC_PARAMETER_SYNC_PHYSADDR, System.Convert.ToString(nStart));

                    // The length is copied as the raw sDefaultSize string without parsing, unlike
                    // the address and control byte.
                    adrValType.AddElementValue(ETCConstants.ETC_PARAMETER_SYNC_LENGTH, sm.sDefaultSize);

                    // ControlByte bzw. FlagWriteFlags 
                    int nFlagType = 0;
                    // Same hex rule as the address: an unparsable or missing control byte yields
                    // 0.
                    int.TryParse(sm.sControlByte, NumberStyles.HexNumber, null, out nFlagType);
                    adrValType.AddElementValue(ETCConstants.ETC_PARAMETER_SYNC_FLAGTYPE, System.Convert.ToString(nFlagType));
                    adrValType.AddElementValue(ETCConstants.ETC_PARAMETER_SYNC_FLAGEVENT, System.Convert.ToString(0));

                    // Enable flag
                    adrValType.AddElementValue(ETCConstants.ETC_PARAMETER_SYNC_FLAGCTRL, System.Convert.ToString(sm.sEnable));
                    // "CCIN" gets type 5; any other type reaching this branch gets type 4.
                    if (sm.sType.ToUpperInvariant() == "CCIN")
                    {
                        adrValType.AddElementValue(ETCConstants.ETC_PARAMETER_SYNC_TYPE, System.Convert.ToString(5));
                    }
                    else
                    {
                        adrValType.AddElementValue(ETCConstants.ETC_PARAMETER_SYNC_TYPE, System.Convert.ToString(4));
                    }

                    // The value is a fresh "Sync" value created for this sync manager, so earlier
                    // parameters keep their own values.
                    syncSection.AddParameter((int)nRet, "Sync", syncNameRef, adrValType);
                }

                // Mailbox branch: same fields as above, with type 3 for MBOXOUT and 2 for MBOXIN.
                if (sm.sStartAddress != null && sm.sType.ToUpperInvariant() == "MBOXOUT" || sm.sType.ToUpperInvariant() == "MBOXIN")
                {
                    nRet++;
                    adrValType = builder.CreateValueType("Sync");
                    int nStart = 0;
                    int.TryParse(sm.sStartAddress, NumberStyles.HexNumber, null, out nStart);
                    adrValType.AddElementValue(ETCConstants.ETC_PARAMETER_SYNC_PHYSADDR, System.Convert.ToString(nStart));

                    
                    // As in the first branch, the mailbox length is the unparsed sDefaultSize
                    // text.
                    adrValType.AddElementValue(ETCConstants.ETC_PARAMETER_SYNC_LENGTH, sm.sDefaultSize);

                    // ControlByte bzw. FlagWriteFlags 
                    int nFlagType = 0;
                    int.TryParse(sm.sControlByte, NumberStyles.HexNumber, null, out nFlagType);
                    adrValType.AddElementValue(ETCConstants.ETC_PARAMETER_SYNC_FLAGTYPE, System.Convert.ToString(nFlagType));
                    adrValType.AddElementValue(ETCConstants.ETC_PARAMETER_SYNC_FLAGEVENT, System.Convert.ToString(0));

                    // Enable flag
                    adrValType.AddElementValue(ETCConstants.ETC_PARAMETER_SYNC_FLAGCTRL, System.Convert.ToString(sm.sEnable));

                    // Only these two exact names reach this branch, so one of the two type
                    // assignments always applies.
                    if (sm.sType.ToUpperInvariant() == "MBOXOUT")
                    {
                        adrValType.AddElementValue(ETCConstants.ETC_PARAMETER_SYNC_TYPE, System.Convert.ToString(3));
                    }
                    if (sm.sType.ToUpperInvariant() == "MBOXIN")
                    {
                        adrValType.AddElementValue(ETCConstants.ETC_PARAMETER_SYNC_TYPE, System.Convert.ToString(2));
                    }
                    syncSection.AddParameter((int)nRet, "Sync", syncNameRef, adrValType);
                }

                // Suffix match, so "OUTPUTS", "DYNAMICOUTPUTS", "INPUTS", "DYNAMICINPUTS" and any
                // other name ending in either word land here.
                if (sm.sStartAddress != null && sm.sType.ToUpperInvariant().EndsWith("OUTPUTS") || sm.sType.ToUpperInvariant().EndsWith("INPUTS"))
                {
                    nRet++;
                    adrValType = builder.CreateValueType("Sync");
                    int nStart = 0;
                    int.TryParse(sm.sStartAddress, NumberStyles.HexNumber, null, out nStart);
                    adrValType.AddElementValue(ETCConstants.ETC_PARAMETER_SYNC_PHYSADDR, System.Convert.ToString(nStart));


                    // Outputs take their size from dev.rxpdo, inputs from dev.txpdo.
                    if (sm.sType.ToUpperInvariant().EndsWith("OUTPUTS"))
                    {
                        //try to calculate size based on the PDO Outputs
                        if (sm.sControlByte == null || sm.sControlByte == string.Empty)
                        {
                            // Writes "0" back into the ETCSM itself, so the device object keeps
                            // this change after the call; the parsed flag value would be 0 either
                            // way.
                            sm.sControlByte = "0";
                        }
                        int nFlagType1 = 0;
                        int.TryParse(sm.sControlByte, NumberStyles.HexNumber, null, out nFlagType1);
                        adrValType.AddElementValue(ETCConstants.ETC_PARAMETER_SYNC_FLAGTYPE, System.Convert.ToString(nFlagType1));

                        // Exact "OUTPUTS" gets type 1; any other name ending in OUTPUTS gets type
                        // 11.
                        if (sm.sType.ToUpperInvariant() == "OUTPUTS")
                        {
                            adrValType.AddElementValue(ETCConstants.ETC_PARAMETER_SYNC_TYPE, System.Convert.ToString(1));
                        }
                        else
                        {
                            adrValType.AddElementValue(ETCConstants.ETC_PARAMETER_SYNC_TYPE, System.Convert.ToString(11));
                        }

                        // Sums bit sizes of every RxPDO entry whose sDefault text equals this sync
                        // manager's index i; entries for other indices are ignored.
                        int nBits1 = 0;
                        foreach (RXTXPDO pdo1 in dev.rxpdo)
                        {
                            foreach (XMLPDOENTRY entry in pdo1.Entry)
                            {
                                if (entry.sDefault == i.ToString())
                                {
                                    int pdoSize1 = 0;
                                    // A size that is not a decimal integer counts as 0 bits.
                                    int.TryParse(entry.sSize, out pdoSize1);

                                    nBits1 += pdoSize1;
                                }
                            }
                        }

                        // Bits are rounded up to whole bytes, e.g. entries of 16, 8 and 1 bits
                        // give 25 bits, (25 + 7) / 8 = 4 bytes; no matching entries give length 0.
                        adrValType.AddElementValue(ETCConstants.ETC_PARAMETER_SYNC_LENGTH, System.Convert.ToString((nBits1 + 7) / 8));
                    }
                    else
                    {
                        if (sm.sControlByte == null || sm.sControlByte == string.Empty)
                        {
                            // Same write-back to the ETCSM as for outputs.
                            sm.sControlByte = "0";
                        }

                        //try to calculate size based on the PDO Inputs
                        int nFlagType = 0;
                        int.TryParse(sm.sControlByte, NumberStyles.HexNumber, null, out nFlagType);
                        adrValType.AddElementValue(ETCConstants.ETC_PARAMETER_SYNC_FLAGTYPE, System.Convert.ToString(nFlagType));

                        // Exact "INPUTS" gets type 0; any other name ending in INPUTS gets type
                        // 10.
                        if (sm.sType.ToUpperInvariant() == "INPUTS")
                        {
                            adrValType.AddElementValue(ETCConstants.ETC_PARAMETER_SYNC_TYPE, System.Convert.ToString(0));
                        }
                        else
                        {
                            adrValType.AddElementValue(ETCConstants.ETC_PARAMETER_SYNC_TYPE, System.Convert.ToString(10));
                        }

                        // Same bit sum as for outputs, taken from dev.txpdo entries whose sDefault
                        // equals i.
                        int nBits = 0;
                        foreach (RXTXPDO pdo in dev.txpdo)
                        {
                            foreach (XMLPDOENTRY entry in pdo.Entry)
                            {
                                if (entry.sDefault == i.ToString())
                                {
                                    int pdoSize = 0;
                                    int.TryParse(entry.sSize, out pdoSize);

                                    nBits += pdoSize;
                                }
                            }
                        }
                        // Same rounding: 9 bits become (9 + 7) / 8 = 2 bytes.
                        adrValType.AddElementValue(ETCConstants.ETC_PARAMETER_SYNC_LENGTH, System.Convert.ToString((nBits + 7) / 8));
                    }

                    // Unlike the other branches, this one sets the enable flag to a fixed 1
                    // instead of copying sm.sEnable.
                    adrValType.AddElementValue(ETCConstants.ETC_PARAMETER_SYNC_FLAGEVENT, System.Convert.ToString(0));

                    // Enable flag
                    adrValType.AddElementValue(ETCConstants.ETC_PARAMETER_SYNC_FLAGCTRL, System.Convert.ToString(1));

                    //automatically map datas?  
                    bool bValue = GetBoolValue(sm.sVirtual);
                    // sVirtual is converted by GetBoolValue and stored as "1" or "0".
                    adrValType.AddElementValue(ETCConstants.ETC_PARAMETER_SYNC_VIRTUAL, bValue ? (System.Convert.ToString(1)) : (System.Convert.ToString(0)));

                    //operational only?
                    adrValType.AddElementValue(ETCConstants.ETC_PARAMETER_SYNC_OPONLY, sm.bOpOnly ? (System.Convert.ToString(1)) : (System.Convert.ToString(0)));

                    // Only this branch fills all eight struct components.
                    syncSection.AddParameter((int)nRet, "Sync", syncNameRef, adrValType);
                }
                // Incremented after all three branch tests, so every branch taken for one sync
                // manager sees the same index.
                i++;
            }
        }

    }
}
