/*
 * Translates the fail-safe parameter description read from a GSDML device file into the editor's
 * F-parameter record, one F-parameter at a time. For each parameter it copies the Changeable and
 * Visible flags and maps the allowed-value list and the default from the GSDML enum or string form
 * to the editor's own value types. For numeric parameters it derives Min and Max from the parsed
 * allowed-value list through GetMinMax. Optional parameters raise a matching Specified flag only
 * when present. Parameters that exist only on the extended interfaces are filled only when the
 * target implements IFParameterRecordData2 or IFParameterRecordData3.
 */
namespace PELTELOR.ElreVia.ProfinetIO.ExternalConverter.GSDData
{
    using PELTELOR.ElreVia.ProfinetIO.ExternalConverter;
    using PELTELOR.ElreVia.ProfinetIO.RecordDataEditor;
    using System;
    
    /// <summary>
    /// Holds no state; all results are written into the record object passed by the caller. Calling
    /// InitFpar twice on the same record calls Add on the allowed-value collections again, because
    /// nothing here clears them first.
    /// </summary>
    internal static class GSDDataFactory
    {
        /// <summary>
        /// Fills fparData from fparam in a fixed order. The record must already hold its
        /// sub-objects (CheckiPar, Sil, CrcLength and so on), since this method only assigns their
        /// members and never creates them.
        /// </summary>
        internal static void InitFpar(IFParameterRecordData fparData, PELTELOR.ElreVia.ProfinetIO.GSDML.F_ParameterRecordDataT fparam)
        {
            // F_Check_iPar
            PELTELOR.ElreVia.ProfinetIO.GSDML.F_ParameterRecordDataTF_Check_iPar f_check_iPar = fparam.F_Check_iPar;
            // A missing element is replaced by a freshly constructed GSDML object, so the record
            // receives whatever Changeable, Visible, AllowedValues and DefaultValue that type's
            // constructor yields. The same substitution is used for F_SIL, F_CRC_Length,
            // F_Block_ID, F_Par_Version and F_WD_Time.
            if (f_check_iPar == null)
            {
                f_check_iPar = new PELTELOR.ElreVia.ProfinetIO.GSDML.F_ParameterRecordDataTF_Check_iPar();
            }
            fparData.CheckiPar.Changeable = f_check_iPar.Changeable;
            fparData.CheckiPar.Visible = f_check_iPar.Visible;
            // AllowedValues is a space-separated token list. Splitting on a single space turns
            // doubled spaces into empty tokens, which fail TryParse below and are skipped.
            string[] checkiParTokens = f_check_iPar.AllowedValues.Split(' ');
            for (int i = 0; i < checkiParTokens.Length; i++)
            {
                PELTELOR.ElreVia.ProfinetIO.GSDML.F_Check_iParEnumT parsedEnum;
                // Parsing is case-sensitive, so "check" is ignored while "Check" is accepted, and
                // tokens that name no enum member are dropped silently. Enum.TryParse also accepts
                // numeric strings, but a number matching neither case in the switch adds nothing.
                if (Enum.TryParse<PELTELOR.ElreVia.ProfinetIO.GSDML.F_Check_iParEnumT>(checkiParTokens[i].Trim(), false, out parsedEnum))
                {
                    switch (parsedEnum)
                    {
                        case PELTELOR.ElreVia.ProfinetIO.GSDML.F_Check_iParEnumT.Check:
                            fparData.CheckiPar.AllowedValues.Add(FCheckiParValue.Check);
                            break;
                        case PELTELOR.ElreVia.ProfinetIO.GSDML.F_Check_iParEnumT.NoCheck:
                            fparData.CheckiPar.AllowedValues.Add(FCheckiParValue.NoCheck);
                            break;
                    }
                }
            }
            // A default outside the handled cases leaves CheckiPar.DefaultValue as the record
            // already had it.
            switch (f_check_iPar.DefaultValue)
            {
                case PELTELOR.ElreVia.ProfinetIO.GSDML.F_Check_iParEnumT.Check:
                    fparData.CheckiPar.DefaultValue = FCheckiParValue.Check;
                    break;
                case PELTELOR.ElreVia.ProfinetIO.GSDML.F_Check_iParEnumT.NoCheck:
                    fparData.CheckiPar.DefaultValue = FCheckiParValue.NoCheck;
                    break;
            }
            // F_SIL
            PELTELOR.ElreVia.ProfinetIO.GSDML.F_ParameterRecordDataTF_SIL f_SIL = fparam.F_SIL;
            if (f_SIL == null)
            {
                f_SIL = new PELTELOR.ElreVia.ProfinetIO.GSDML.F_ParameterRecordDataTF_SIL();
            }
            fparData.Sil.Changeable = f_SIL.Changeable;
            fparData.Sil.Visible = f_SIL.Visible;

            // Tokens are handled as for F_Check_iPar: split on spaces, trimmed, parsed
            // case-sensitively, with unknown tokens skipped. For example, "SIL2 SIL3" calls Add
            // for SIL2 and then for SIL3.
            string[] silTokens = f_SIL.AllowedValues.Split(new char[] { ' ' });
            for (int i = 0; i < silTokens.Length; i++)
            {
                PELTELOR.ElreVia.ProfinetIO.GSDML.F_SIL_EnumT parsedEnum;
                if (Enum.TryParse<PELTELOR.ElreVia.ProfinetIO.GSDML.F_SIL_EnumT>(silTokens[i].Trim(), false, out parsedEnum))
                {
                    switch (parsedEnum)
                    {
                        case PELTELOR.ElreVia.ProfinetIO.GSDML.F_SIL_EnumT.SIL1:
                            fparData.Sil.AllowedValues.Add(FSILValue.SIL1);
                            break;
                        case PELTELOR.ElreVia.ProfinetIO.GSDML.F_SIL_EnumT.SIL2:
                            fparData.Sil.AllowedValues.Add(FSILValue.SIL2);
                            break;
                        case PELTELOR.ElreVia.ProfinetIO.GSDML.F_SIL_EnumT.SIL3:
                            fparData.Sil.AllowedValues.Add(FSILValue.SIL3);
                            break;
                        case PELTELOR.ElreVia.ProfinetIO.GSDML.F_SIL_EnumT.NoSIL:
                            fparData.Sil.AllowedValues.Add(FSILValue.NoSIL);
                            break;
                    }
                }
            }
            // The default is mapped separately from the allowed list, so it is copied even when it
            // does not appear among the allowed tokens.
            switch (f_SIL.DefaultValue)
            {
                case PELTELOR.ElreVia.ProfinetIO.GSDML.F_SIL_EnumT.SIL1:
                    fparData.Sil.DefaultValue = FSILValue.SIL1;
                    break;
                case PELTELOR.ElreVia.ProfinetIO.GSDML.F_SIL_EnumT.SIL2:
                    fparData.Sil.DefaultValue = FSILValue.SIL2;
                    break;
                case PELTELOR.ElreVia.ProfinetIO.GSDML.F_SIL_EnumT.SIL3:
                    fparData.Sil.DefaultValue = FSILValue.SIL3;
                    break;
                case PELTELOR.ElreVia.ProfinetIO.GSDML.F_SIL_EnumT.NoSIL:
                    fparData.Sil.DefaultValue = FSILValue.NoSIL;
                    break;
            }
            // F_CRC_Length
            PELTELOR.ElreVia.ProfinetIO.GSDML.F_ParameterRecordDataTF_CRC_Length f_CRC_Length = fparam.F_CRC_Length;
            if (f_CRC_Length == null)
            {
                f_CRC_Length = new PELTELOR.ElreVia.ProfinetIO.GSDML.F_ParameterRecordDataTF_CRC_Length();
            }
            fparData.CrcLength.Changeable = f_CRC_Length.Changeable;
            fparData.CrcLength.Visible = f_CRC_Length.Visible;
            // CRC length tokens contain hyphens and so cannot be parsed as enum names; they are
            // matched as literal strings instead.
            string[] crcLengthTokens = f_CRC_Length.AllowedValues.Split(new char[] { ' ' });
            for (int i = 0; i < crcLengthTokens.Length; i++)
            {
                // Unlike the enum-based lists above, these tokens are not trimmed, and the
                // comparison is exact and case-sensitive. Only "3-Byte-CRC" and "4-Byte-CRC" are
                // recognised.
                switch (crcLengthTokens[i])
                {
                    case "3-Byte-CRC":
                        fparData.CrcLength.AllowedValues.Add(FCRCLengthValue.Item3ByteCRC);
                        break;
                    case "4-Byte-CRC":
                        fparData.CrcLength.AllowedValues.Add(FCRCLengthValue.Item4ByteCRC);
                        break;
                }
            }
            // The default comes from the GSDML enum rather than a string. A value not covered here
            // leaves CrcLength.DefaultValue unchanged.
            switch (f_CRC_Length.DefaultValue)
            {
                case PELTELOR.ElreVia.ProfinetIO.GSDML.F_CRC_LengthEnumT.Item3ByteCRC:
                    fparData.CrcLength.DefaultValue = FCRCLengthValue.Item3ByteCRC;
                    break;
                case PELTELOR.ElreVia.ProfinetIO.GSDML.F_CRC_LengthEnumT.Item4ByteCRC:
                    fparData.CrcLength.DefaultValue = FCRCLengthValue.Item4ByteCRC;
                    break;
            }
            // F_Block_ID
            PELTELOR.ElreVia.ProfinetIO.GSDML.F_ParameterRecordDataTF_Block_ID f_Block_ID = fparam.F_Block_ID;
            if (f_Block_ID == null)
            {
                f_Block_ID = new PELTELOR.ElreVia.ProfinetIO.GSDML.F_ParameterRecordDataTF_Block_ID();
            }
            fparData.BlockID.Changeable = f_Block_ID.Changeable;
            fparData.BlockID.Visible = f_Block_ID.Visible;
            fparData.BlockID.DefaultValue = (ushort)f_Block_ID.DefaultValue;
            // The allowed-value text is parsed into a ValueList of UInt16 values. GetMinMax reads
            // only its first entry, so Min and Max stay unchanged when the list is null or empty.
            ValueList<ushort> blockIdAllowedValues = ValueList<ushort>.Create(f_Block_ID.AllowedValues, TypeCode.UInt16);
            
            {
                ushort min, max;
                // If the first entry is a range with bounds 0 and 7, Min becomes 0 and Max becomes
                // 7. If it is the single value 3, Min and Max both become 3, even when further
                // entries follow.
                if (GetMinMax(blockIdAllowedValues, out min, out max))
                {
                    fparData.BlockID.Min = min;
                    fparData.BlockID.Max = max;
                }
            }
            // F_Par_Version
            PELTELOR.ElreVia.ProfinetIO.GSDML.F_ParameterRecordDataTF_Par_Version f_Par_Version = fparam.F_Par_Version;
            if (f_Par_Version == null)
            {
                f_Par_Version = new PELTELOR.ElreVia.ProfinetIO.GSDML.F_ParameterRecordDataTF_Par_Version();
            }
            fparData.ParVersion.Changeable = f_Par_Version.Changeable;
            fparData.ParVersion.Visible = f_Par_Version.Visible;
            fparData.ParVersion.DefaultValue = (ushort)f_Par_Version.DefaultValue;
            ValueList<ushort> parVersionAllowedValues = ValueList<ushort>.Create(f_Par_Version.AllowedValues, TypeCode.UInt16);
            
            {
                ushort min, max;
                if (GetMinMax(parVersionAllowedValues, out min, out max))
                {
                    fparData.ParVersion.Min = min;
                    fparData.ParVersion.Max = max;
                }
            }
            // F_Source_Add
            fparData.SourceAdd.Changeable = fparam.F_Source_Add.Changeable;
            fparData.SourceAdd.Visible = fparam.F_Source_Add.Visible;
            fparData.SourceAdd.DefaultValue = fparam.F_Source_Add.DefaultValue;
            ValueList<ushort> sourceAddAllowedValues = ValueList<ushort>.Create(fparam.F_Source_Add.AllowedValues, TypeCode.UInt16);
            
            {
                ushort min, max;
                if (GetMinMax(sourceAddAllowedValues, out min, out max))
                {
                    fparData.SourceAdd.Min = min;
                    fparData.SourceAdd.Max = max;
                }
            }
            // F_Dest_Add
            fparData.DestAdd.Changeable = fparam.F_Dest_Add.Changeable;
            fparData.DestAdd.Visible = fparam.F_Dest_Add.Visible;
            fparData.DestAdd.DefaultValue = fparam.F_Dest_Add.DefaultValue;
            ValueList<ushort> destAddAllowedValues = ValueList<ushort>.Create(fparam.F_Dest_Add.AllowedValues, TypeCode.UInt16);
            
            {
                ushort min, max;
                if (GetMinMax(destAddAllowedValues, out min, out max))
                {
                    fparData.DestAdd.Min = min;
                    fparData.DestAdd.Max = max;
                }
            }
            // F_WD_Time
            PELTELOR.ElreVia.ProfinetIO.GSDML.F_ParameterRecordDataTF_WD_Time f_WD_Time = fparam.F_WD_Time;
            if (f_WD_Time == null)
            {
                f_WD_Time = new PELTELOR.ElreVia.ProfinetIO.GSDML.F_ParameterRecordDataTF_WD_Time();
            }
            fparData.WdTime.Changeable = f_WD_Time.Changeable;
            fparData.WdTime.Visible = f_WD_Time.Visible;
            fparData.WdTime.DefaultValue = f_WD_Time.DefaultValue;
            ValueList<ushort> wdTimeAllowedValues = ValueList<ushort>.Create(f_WD_Time.AllowedValues, TypeCode.UInt16);
            
            {
                ushort min, max;
                if (GetMinMax(wdTimeAllowedValues, out min, out max))
                {
                    fparData.WdTime.Min = min;
                    fparData.WdTime.Max = max;
                }
            }

            // optional
            // F_iPar_CRC
            if (fparam.F_iPar_CRC != null)
            {
                // F_iPar_CRC is optional. iParCRCSpecified is set only when the element exists;
                // otherwise the flag and the iParCRC values keep what the record already held.
                fparData.iParCRCSpecified = true;
                fparData.iParCRC.Changeable = fparam.F_iPar_CRC.Changeable;
                fparData.iParCRC.Visible = fparam.F_iPar_CRC.Visible;
                fparData.iParCRC.DefaultValue = fparam.F_iPar_CRC.DefaultValue;
                // iPar CRC values are 32-bit, so the list is parsed as UInt32 and GetMinMax is
                // used with uint.
                ValueList<uint> iParCrcAllowedValues = ValueList<uint>.Create(fparam.F_iPar_CRC.AllowedValues, TypeCode.UInt32);
                
                {
                    uint min, max;
                    if (GetMinMax(iParCrcAllowedValues, out min, out max))
                    {
                        fparData.iParCRC.Min = min;
                        fparData.iParCRC.Max = max;
                    }
                }
            }

            // F_Par_CRC
            fparData.ParCRC.Changeable = fparam.F_Par_CRC.Changeable;
            fparData.ParCRC.Visible = fparam.F_Par_CRC.Visible;
            fparData.ParCRC.DefaultValue = fparam.F_Par_CRC.DefaultValue;
            // F_Par_CRC is parsed as 16-bit values, unlike the 32-bit F_iPar_CRC above.
            ValueList<ushort> parCrcAllowedValues = ValueList<ushort>.Create(fparam.F_Par_CRC.AllowedValues, TypeCode.UInt16);
            
            {
                ushort min, max;
                if (GetMinMax(parCrcAllowedValues, out min, out max))
                {
                    fparData.ParCRC.Min = min;
                    fparData.ParCRC.Max = max;
                }
            }
            
            // The following parameters are written only when the record implements the extended
            // interface. A plain IFParameterRecordData receives none of them, and no error is
            // raised.
            IFParameterRecordData2 fparData2 = fparData as IFParameterRecordData2;
            if (fparData2 != null)
            {
                // F_SupportedParameters
                if (fparam.F_SupportedParameters != null)
                {
                    // Supported parameter names are separated by semicolons. Whitespace-only
                    // pieces are skipped and the rest are trimmed, so "F_Passivation;
                    // F_CRC_Seed;;" yields the two names.
                    string[] pars = fparam.F_SupportedParameters.Split(';');
                    foreach (string par in pars)
                    {
                        if (!String.IsNullOrWhiteSpace(par))
                        {
                            fparData2.SupportedParameters.Add(par.Trim());
                        }
                    }
                }
                // F_CRC_Seed
                if (fparam.F_CRC_Seed != null)
                {
                    // The Specified flag is set only when the element exists; an absent F_CRC_Seed
                    // leaves CrcSeedSpecified and CrcSeed as the record already had them.
                    fparData2.CrcSeedSpecified = true;

                    fparData2.CrcSeed.Changeable = fparam.F_CRC_Seed.Changeable;
                    fparData2.CrcSeed.Visible = fparam.F_CRC_Seed.Visible;
                    string[] allowedValues = fparam.F_CRC_Seed.AllowedValues.Split(new char[] { ' ' });
                    for (int i = 0; i < allowedValues.Length; i++)
                    {
                        // Only the literal token "CRC-Seed24/32" is recognised, and it maps to
                        // Value1. Every other token is ignored, so a list without it adds nothing
                        // to AllowedValues.
                        if (allowedValues[i] == "CRC-Seed24/32")
                        {
                            fparData2.CrcSeed.AllowedValues.Add(FCrcSeedValue.Value1);
                        }
                    }
                    // Only Value1 is handled; any other default leaves CrcSeed.DefaultValue
                    // unchanged.
                    switch (fparam.F_CRC_Seed.DefaultValue)
                    {
                        case PELTELOR.ElreVia.ProfinetIO.GSDML.F_CRC_SeedEnumT.Value1:
                            fparData2.CrcSeed.DefaultValue = FCrcSeedValue.Value1;
                            break;
                    }
                }
                // F_Passivation
                if (fparam.F_Passivation != null)
                {
                    fparData2.PassivationSpecified = true;

                    fparData2.Passivation.Changeable = fparam.F_Passivation.Changeable;
                    fparData2.Passivation.Visible = fparam.F_Passivation.Visible;
                    // Tokens are split on single spaces and compared exactly. "Device/Module" and
                    // "Channel" are the only accepted spellings, and untrimmed or differently
                    // cased tokens are dropped.
                    string[] passivations = fparam.F_Passivation.AllowedValues.Split(new char[] { ' ' });
                    for (int i = 0; i < passivations.Length; i++)
                    {
                        switch (passivations[i])
                        {
                            case "Device/Module":
                                fparData2.Passivation.AllowedValues.Add(FPassivationValue.DeviceModule);
                                break;
                            case "Channel":
                                fparData2.Passivation.AllowedValues.Add(FPassivationValue.Channel);
                                break;
                        }
                    }
                    switch (fparam.F_Passivation.DefaultValue)
                    {
                        case PELTELOR.ElreVia.ProfinetIO.GSDML.F_PassivationEnumT.DeviceModule:
                            fparData2.Passivation.DefaultValue = FPassivationValue.DeviceModule;
                            break;
                        case PELTELOR.ElreVia.ProfinetIO.GSDML.F_PassivationEnumT.Channel:
                            fparData2.Passivation.DefaultValue = FPassivationValue.Channel;
                            break;
                    }
                }                
            }

            // The IFParameterRecordData2 and IFParameterRecordData3 checks are independent.
            // WdTime2 can be filled even when the block above was skipped, as long as the record
            // implements IFParameterRecordData3.
            IFParameterRecordData3 fparData3 = fparData as IFParameterRecordData3;
            if (fparData3 != null)
            {
                PELTELOR.ElreVia.ProfinetIO.GSDML.F_ParameterRecordDataTF_WD_Time_2 f_WD_Time_2 = fparam.F_WD_Time_2;
                // F_WD_Time_2 is optional and, unlike F_WD_Time, gets no substituted default
                // object. When it is absent, WdTime2Specified and WdTime2 keep what the record
                // already held.
                if (f_WD_Time_2 != null)
                {
                    fparData3.WdTime2Specified = true;
                    
                    fparData3.WdTime2.Changeable = f_WD_Time_2.Changeable;
                    fparData3.WdTime2.Visible = f_WD_Time_2.Visible;
                    fparData3.WdTime2.DefaultValue = f_WD_Time_2.DefaultValue;
                    ValueList<ushort> wdTime2AllowedValues = ValueList<ushort>.Create(f_WD_Time_2.AllowedValues, TypeCode.UInt16);

                    {
                        ushort min, max;
                        if (GetMinMax(wdTime2AllowedValues, out min, out max))
                        {
                            fparData3.WdTime2.Min = min;
                            fparData3.WdTime2.Max = max;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reduces a parsed allowed-value list to one Min/Max pair by looking only at the first
        /// item. A single-value element gives that value for both bounds, while a range gives its
        /// own bounds. It returns true only when it produced such a pair.
        /// </summary>
        private static bool GetMinMax<T>(ValueList<T> allowedValues, out T min, out T max) where T : IConvertible
        {
            // A null list, a null Items collection or an empty Items collection all fall through
            // to the false result.
            if ((allowedValues != null) && (allowedValues.Items != null) && (allowedValues.Items.Count > 0))
            {
                // If the first item is neither an element nor a range, the method also returns
                // false.
                if (allowedValues.Items[0] is ValueList<T>.ValueListElement)
                {
                    min = ((ValueList<T>.ValueListElement)allowedValues.Items[0]).value;
                    max = ((ValueList<T>.ValueListElement)allowedValues.Items[0]).value;
                    return true;
                }
                else if (allowedValues.Items[0] is ValueList<T>.ValueListRange)
                {
                    min = ((ValueList<T>.ValueListRange)allowedValues.Items[0]).min;
                    max = ((ValueList<T>.ValueListRange)allowedValues.Items[0]).max;
                    return true;
                }
            }
            // On failure both outputs are default(T), which is 0 for the numeric types used here.
            // Callers ignore them because they assign Min and Max only when true is returned.
            min = default(T);
            max = default(T);
            
            return false;
        }
    }
}
