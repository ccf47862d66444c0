/*
 * Builds the structured values that a GSDML import puts into a device description. Each public
 * method asks the builder for a new value of a named struct type, sets the components it knows
 * from the GSDML item or the given numbers, and returns the value for the caller to place. Some
 * type names depend on the data: the record length and the number of send clocks become part of
 * the name that is looked up. Some GSDML settings are turned into numbers first: reduction ratio
 * lists and real time classes become bit masks, and the PROFINET version string becomes an
 * integer.
 */
using System;
using System.Globalization;
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.GSDML;
using PELTELOR.ElreVia.ProfinetIO.RecordDataEditor;
using PELTELOR.ElreVia.ProfinetIO.Util;

namespace PELTELOR.ElreVia.ProfinetIO.Import
{
    /// <summary>
    /// The values of the struct types that TypeFactory and Types.cs create for a GSDML device (module, submodule,
    /// record data, F-parameter record, timing, interface, port, access point, system redundancy, RT class 3 and the
    /// PROFINET device's submodules), filled from the GSDML items and the converter's submodule data through
    /// ValueBuilderHelper. Components the description gives no value for keep their type's default.
    /// </summary>
    internal class ValueFactory
    {
        private readonly IBuilder builder;

        internal ValueFactory(IBuilder builder)
        {
            // Every value this factory makes is created through this builder.
            this.builder = builder;
        }

        private ValueBuilderHelper Create(string typeName)
        {
            // Each call creates a new value of the named type and wraps it in a helper so that
            // components can be added to it. Callers return the helper's BuilderValueType.
            return new ValueBuilderHelper(builder.CreateValueType(typeName));
        }

        private static string Bool(bool value)
        {
            // Boolean components are written as the IEC literals TRUE and FALSE. They are passed
            // as text straight to the builder value, not through the helper.
            return value ? "TRUE" : "FALSE";
        }

        /// <summary>
        /// This overload is for module types that carry a slot number. The overload below leaves
        /// SlotNumber out.
        /// </summary>
        internal IBuilderValueType CreateModuleValue(string typeName, uint moduleIdentNumber, ushort slotNumber, int numberOfSubmodules)
        {
            ValueBuilderHelper value = Create(typeName);
            value.AddElementValue("ModuleIdentNumber", moduleIdentNumber);
            value.AddElementValue("SlotNumber", slotNumber);
            value.AddElementValue("NumberOfSubModules", numberOfSubmodules);
            return value.BuilderValueType;
        }

        /// <summary>A module's value whose slot is given where it is plugged.</summary>
        internal IBuilderValueType CreateModuleValue(uint moduleIdentNumber, int numberOfSubmodules)
        {
            ValueBuilderHelper value = Create(Types.TModuleParameter);
            value.AddElementValue("ModuleIdentNumber", moduleIdentNumber);
            value.AddElementValue("NumberOfSubModules", numberOfSubmodules);
            return value.BuilderValueType;
        }

        internal IBuilderValueType CreateSubmoduleValue(string typeName, GsdSubmodule submodule)
        {
            ValueBuilderHelper value = Create(typeName);
            value.AddElementValue("SubmoduleIdentNumber", submodule.identNr);
            value.AddElementValue("SubslotNumber", submodule.subslotNumber);
            value.AddElementValue("API", submodule.api);
            value.BuilderValueType.AddElementValue("ProfisafeSupported", Bool(submodule.PROFIsafeSupported));
            // The record count comes from the submodule's own list, so recordData must not be null
            // here.
            value.AddElementValue("NumberOfRecordData", submodule.recordData.Count);
            value.AddElementValue("SubmoduleProperties", submodule.submoduleprop);
            value.AddElementValue("IOPS_Length", submodule.uiIOPS);
            value.AddElementValue("IOCS_Length", submodule.uiIOCS);
            return value.BuilderValueType;
        }

        /// <summary>A parameter record of its length's type (TParameterRecordData&lt;length&gt;): index, transfer sequence, length and its bytes.</summary>
        internal IBuilderValueType CreateRecordDataValue(RecordData record)
        {
            // The type name ends in the record length, written with the invariant culture. A
            // record of length 8 therefore uses TParameterRecordData followed by "8", and each
            // length needs its own struct type.
            ValueBuilderHelper value = Create(Types.TParameterRecordData + record.length.ToString(CultureInfo.InvariantCulture));
            value.AddElementValue("Index", record.index);
            value.AddElementValue("TransferSequence", record.transferSequence);
            value.AddElementValue("Length", record.length);
            // Without data bytes the RecordData component is not set and keeps its type's default.
            if (record.data != null && record.data.Length > 0)
                value.BuilderValueType.AddElementValue("RecordData", FormatUtil.CreateIECArrayHex(record.data));
            return value.BuilderValueType;
        }

        /// <summary>The F-parameter record: the CRC of its description, index, transfer sequence and the 16 parameter bytes.</summary>
        internal IBuilderValueType CreateFParameter(GsdFRecordData fRecordData)
        {
            ValueBuilderHelper value = Create(Types.TF_ParameterRecordData);
            value.AddElementValue("FParamDescCRC", fRecordData.f_ParamDescCRC);
            value.AddElementValue("Index", fRecordData.index);
            value.AddElementValue("TransferSequence", fRecordData.transferSequence);
            if (fRecordData.data != null && fRecordData.data.Length > 0)
            {
                // The F-parameter block is always 16 bytes. Shorter data is padded with zeros, so
                // 10 bytes leave bytes 10 to 15 at 0, and longer data is cut after byte 15.
                byte[] parameters = new byte[16];
                Array.Copy(fRecordData.data, parameters, Math.Min(16, fRecordData.data.Length));
                value.BuilderValueType.AddElementValue("FParameter", FormatUtil.CreateIECArrayHex(parameters));
            }
            return value.BuilderValueType;
        }

        /// <summary>The send clocks and reduction ratios; each ratio list is a mask whose bit i stands for the ratio 2^i (TimingProperties.Init reads it back).</summary>
        internal IBuilderValueType CreateTimingPropertiesValue(TimingProperties timing)
        {
            // A missing send clock list counts as empty. That selects the type with suffix _0 and
            // leaves SendClock unset.
            ushort[] sendClocks = timing.SendClockValues ?? new ushort[0];
            ValueBuilderHelper value = Create(Types.TimingPropertiesT + "_" + sendClocks.Length.ToString(CultureInfo.InvariantCulture));
            value.AddElementValue("ReductionRatio", ReductionMask(timing.ReductionValues));
            value.AddElementValue("ReductionRatioPow2", ReductionMask(timing.ReductionPow2Values));
            value.AddElementValue("ReductionRatioNonPow2", ReductionMask(timing.ReductionNonPow2Values));
            value.AddElementValue("PreferredSendClock", timing.PreferredSendClock);
            value.AddElementValue("SendClockCount", sendClocks.Length);
            if (sendClocks.Length > 0)
                value.BuilderValueType.AddElementValue("SendClock", "[" + string.Join(", ", Array.ConvertAll(sendClocks, s => s.ToString(CultureInfo.InvariantCulture))) + "]");
            return value.BuilderValueType;
        }

        internal static ushort ReductionMask(ushort[] ratios)
        {
            // A ratio sets a bit only when it is an exact power of two from 1 to 32768. Ratios 1,
            // 2 and 8 give 0x000B, a ratio such as 3 adds nothing, duplicates change nothing
            // because of the OR, and a null list gives 0.
            int mask = 0;
            if (ratios != null)
            {
                foreach (ushort ratio in ratios)
                {
                    for (int bit = 0; bit < 16; bit++)
                    {
                        if (ratio == (1 << bit))
                            mask |= 1 << bit;
                    }
                }
            }
            return (ushort)mask;
        }

        internal IBuilderValueType CreateInterfaceSubmoduleValue(DeviceAccessPointItemT dapItem, InterfaceSubmoduleItemT interfaceSubmodule)
        {
            ValueBuilderHelper value = Create(Types.TInterfaceSubmodule);
            value.AddElementValue("SupportedRT_Classes", RTClassMask(interfaceSubmodule));
            return value.BuilderValueType;
        }

        /// <summary>The real time classes of the interface as a mask: bit 0 class 1, bit 1 class 2, bit 2 class 3.</summary>
        internal static byte RTClassMask(InterfaceSubmoduleItemT interfaceSubmodule)
        {
            if (interfaceSubmodule == null)
                return 0;
            // Without a SupportedRT_Classes list, the single SupportedRT_Class is used, and 1 is
            // shifted by that enum's numeric value.
            string classes = interfaceSubmodule.SupportedRT_Classes;
            if (string.IsNullOrEmpty(classes))
                return (byte)(1 << (int)interfaceSubmodule.SupportedRT_Class);
            byte mask = 0;
            // Entries are split on semicolons and spaces and matched by their last character only.
            // "RT_CLASS_1;RT_CLASS_3" gives 0x01 | 0x04 = 5, and entries that end in any other
            // character are ignored.
            foreach (string item in classes.Split(new[] { ';', ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (item.EndsWith("1", StringComparison.Ordinal)) mask |= 0x01;
                else if (item.EndsWith("2", StringComparison.Ordinal)) mask |= 0x02;
                else if (item.EndsWith("3", StringComparison.Ordinal)) mask |= 0x04;
            }
            return mask;
        }

        internal IBuilderValueType CreatePortSubmoduleValue(PortSubmoduleItemBaseT portSubmodule)
        {
            return Create(Types.TPortSubmodule).BuilderValueType;
        }

        internal IBuilderValueType CreateRTClass3Value(InterfaceSubmoduleItemTRT_Class3Properties properties)
        {
            return Create(Types.RT_Class3Properties).BuilderValueType;
        }

        internal IBuilderValueType CreateSRValue(DeviceAccessPointItemTSystemRedundancy systemRedundancy)
        {
            return Create(Types.TSystemRedundancyInfo).BuilderValueType;
        }

        /// <summary>The access point: its IOxS requirement, PROFINET version (V2.31 is 231) and number of submodules.</summary>
        internal IBuilderValueType CreateDapValue(DeviceAccessPointItemT dapItem)
        {
            ValueBuilderHelper value = Create(Types.TDeviceAccessPointInfo);
            value.BuilderValueType.AddElementValue("IOXS_Required", Bool(dapItem.IOXS_Required));
            value.AddElementValue("PNIO_Version", PNIOVersion(dapItem.PNIO_Version));
            return value.BuilderValueType;
        }

        internal static ushort PNIOVersion(string version)
        {
            if (string.IsNullOrEmpty(version))
                return 0;
            // Only a leading V is trimmed and the dots are dropped. So "V2.3" gives 23, not 230.
            string digits = version.TrimStart('V', 'v').Replace(".", string.Empty);
            ushort number;
            // NumberStyles.None rejects signs, spaces and any leftover letters, and a number above
            // 65535 fails to parse. Such versions give 0, the same as a missing one.
            return ushort.TryParse(digits, NumberStyles.None, CultureInfo.InvariantCulture, out number) ? number : (ushort)0;
        }

        /// <summary>A submodule of a PROFINET device (PNDeviceSubmoduleType2) with its provided and consumed data lengths.</summary>
        internal IBuilderValueType CreatePNDeviceSubmoduleValue(ushort subslotNumber, uint moduleIdentNumber, uint submoduleIdentNumber, int inputBytes, int outputBytes, uint api)
        {
            ValueBuilderHelper value = Create(TypeFactory.PNDeviceSubmoduleType2);
            value.AddElementValue("SubslotNumber", subslotNumber);
            value.AddElementValue("ModuleId", moduleIdentNumber);
            value.AddElementValue("SubmoduleId", submoduleIdentNumber);
            // Input bytes are the data the device provides and output bytes are the data it
            // consumes, so input maps to ProvidedDataLen and output to ConsumedDataLen.
            value.AddElementValue("ProvidedDataLen", inputBytes);
            value.AddElementValue("ConsumedDataLen", outputBytes);
            value.AddElementValue("API", api);
            return value.BuilderValueType;
        }
    }
}
